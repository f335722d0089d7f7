// Stands in for the paired ECU unit (a V1.1 ECU reached over Bluetooth RFCOMM): a TCP server on 127.0.0.1.
using System;

namespace EcuUnit
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = 35000;
            int i = Array.IndexOf(args, "--port");
            if (i >= 0 && i + 1 < args.Length) port = int.Parse(args[i + 1]);
            var unit = new Unit();
            unit.Start(port);
            Console.WriteLine("ECU unit listening on 127.0.0.1:" + unit.Port + " (Ctrl+C to stop)");
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }
    }
}
