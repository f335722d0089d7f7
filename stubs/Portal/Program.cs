// Stands in for the vendor portal (device lookup, classification, document browser) as an HTTP server on 127.0.0.1.
// It knows no device and refuses every classification; documents are the files of a folder of this machine.
// API (all paths relative to http://127.0.0.1:<port>/; <dir> is a folder relative to the files folder, "" = its root):
//   GET  api/device?serial=..&board=..&hardwareType=..  -> 404 (no device known)
//   POST api/classify  (JSON {deviceID, serial, softwareDetails}) -> {"Success":false,"Message":"..."}
//   GET  api/list?dir=<dir>              -> JSON array of {Description, Path (absolute URL of the file or folder), IsFile}
//   GET  api/search?dir=<dir>&text=<t>   -> same shape: entries under dir (recursive) whose name contains t, any case
//   GET  files/<relative path>           -> the file's bytes
using System;
using System.IO;

namespace Portal
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = 35080;
            string files = Path.Combine(Directory.GetCurrentDirectory(), "files");
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--port") port = int.Parse(args[i + 1]);
                if (args[i] == "--files") files = args[i + 1];
            }
            var server = new PortalServer(files);
            server.Start(port);
            Console.WriteLine("Portal listening on " + server.BaseUrl + ", files from " + server.FilesRoot + " (Ctrl+C to stop)");
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }
    }
}
