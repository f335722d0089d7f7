/*
 * Runs built programs as child processes and checks what they produce. The native messaging host
 * gets one length-prefixed JSON frame on stdin and must answer with two frames and write a log
 * file. The Python example's stdout is searched for lines from both sides of the interop. The
 * picture app runs under a virtual X server, where the screen is captured repeatedly and pixels of
 * the expected colour are counted.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Xunit;

public class ProgramTests
{
    static Process Start(string file, string dir, params string[] args)
    {
        var psi = new ProcessStartInfo(file) { WorkingDirectory = dir, RedirectStandardInput = true, RedirectStandardOutput = true };
        foreach (var a in args) psi.ArgumentList.Add(a);
        return Process.Start(psi);
    }

    static string TempDir() => Directory.CreateTempSubdirectory("smallprograms").FullName;

    /// <summary>
    /// The prefix is four bytes in the machine's byte order, and json.Length counts characters,
    /// which equals the byte count only because the text is ASCII; "{\"text\":\"ping\"}" gets a
    /// prefix of 15.
    /// </summary>
    static byte[] Frame(string json) => BitConverter.GetBytes(json.Length).Concat(Encoding.ASCII.GetBytes(json)).ToArray();

    [Fact]
    public void NativeMessagingHostGreetsLogsAndReplies()
    {
        string dir = TempDir();
        using var p = Start("dotnet", dir, Path.Combine(AppContext.BaseDirectory, "ConsoleApplication8.dll"));
        p.StandardInput.BaseStream.Write(Frame("{\"text\":\"ping\"}"));
        // Closing stdin ends the host's input, so it can finish and close stdout, and the CopyTo
        // below returns.
        p.StandardInput.Close();
        var output = new MemoryStream();
        p.StandardOutput.BaseStream.CopyTo(output);
        Assert.True(p.WaitForExit(30000));
        Assert.Equal(Frame("{\"text\":\"say hello from native app.\"}").Concat(Frame("{\"text\":\"Received to Native App  first\"}")), output.ToArray());
        // Where the colon and backslash are ordinary file-name characters, this combines into a
        // file inside the temporary working directory.
        Assert.StartsWith("demo's client enter while  has received:{\"text\":\"ping\"},", File.ReadAllText(Path.Combine(dir, "d:\\test.log")));
        Directory.Delete(dir, true);
    }

    [Fact]
    public void PythonExampleCallsBothClassesAndGetsCalledBack()
    {
        using var p = Start("dotnet", AppContext.BaseDirectory, "PythonExample.dll");
        string output = p.StandardOutput.ReadToEnd();
        Assert.True(p.WaitForExit(30000));
        Assert.Contains("Python: MyConsoleClass returned 123", output);
        Assert.Contains(".NET: Got message: hello from Python", output);
        Assert.Contains("Python: callback got 12345 This is a callback!", output);
    }

    [Fact]
    public void PictureWindowShowsAzulUnderXvfb()
    {
        string exe = typeof(ProgramTests).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().Single(a => a.Key == "ResourcesApp").Value;
        string dir = TempDir();
        // $0 is the exe passed after the script, and $! is the background mono process. The
        // screenshot is written to s.tmp and then renamed, so the test never reads a half-written
        // shot.xwd. The loop ends once the test creates the stop file.
        using var p = Start("xvfb-run", dir, "-a", "-s", "-screen 0 640x480x24", "sh", "-c",
            "mono \"$0\" & while [ ! -e stop ] && sleep 1; do xwd -root -silent -out s.tmp && mv s.tmp shot.xwd; done; kill $!", exe);
        int blue = 0;
        for (int i = 0; i < 60 && blue < 40000; i++)
        {
            Thread.Sleep(1000);
            if (File.Exists(Path.Combine(dir, "shot.xwd"))) blue = AzulPixels(File.ReadAllBytes(Path.Combine(dir, "shot.xwd")));
        }
        File.Create(Path.Combine(dir, "stop")).Dispose();
        p.WaitForExit(30000);
        Directory.Delete(dir, true);
        Assert.True(blue >= 40000, $"{blue} pixels of the picture's colour");
    }

    // Counts pixels near #1E90FF in an XWD screenshot of a 24-bit screen (32 bits a pixel, blue byte first).
    static int AzulPixels(byte[] xwd)
    {
        uint H(int i) => (uint)(xwd[4 * i] << 24 | xwd[4 * i + 1] << 16 | xwd[4 * i + 2] << 8 | xwd[4 * i + 3]);
        // XWD header words are big-endian: word 0 is the header size and word 19 is the colour
        // count, and each colormap entry is 12 bytes, so pixel data starts after both.
        int at = (int)(H(0) + H(19) * 12), n = 0;
        for (; at + 3 < xwd.Length; at += 4)
            if (Math.Abs(xwd[at + 2] - 0x1E) < 16 && Math.Abs(xwd[at + 1] - 0x90) < 16 && xwd[at] > 0xF0) n++;
        return n;
    }
}
