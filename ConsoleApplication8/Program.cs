using System;
using System.Linq;
using System.IO;

namespace ConsoleApplication8
{
    class Program
    {
        /// <summary>
        /// Sends one framed message, reads one framed reply and appends it with a timestamp to the
        /// log file, sends a second framed message, then blocks on Console.Read.
        /// </summary>
        static void Main(string[] args)
        {
            string sendStr = "say hello from native app.";
            OpenStandardStreamOut(sendStr);
            log2file("demo's client enter while  has received:" + OpenStandardStreamIn()+ ","+DateTime.Now);
            OpenStandardStreamOut("Received to Native App  first");
             Console.Read();
        }

        private static void log2file(String s)
        {          
            // FileMode.Append creates the file if it is missing and adds each line at its end.
            FileStream fs = new FileStream("d:\\test.log", FileMode.Append);
            StreamWriter sw = new StreamWriter(fs); 
            sw.WriteLine(s);
            sw.Close();
            fs.Close();
        }


        private static string OpenStandardStreamIn()
        {
            Stream sm = Console.OpenStandardInput();
            int length = 0;
            byte[] lengthBytes = new byte[4];
            sm.Read(lengthBytes, 0, 4);
            // The 4-byte prefix is read in the machine's byte order and gives the count of bytes
            // that follow.
            length = System.BitConverter.ToInt32(lengthBytes, 0);
            string stringData = "";
            for (int i = 0; i < length; i++)
            {
                // Each byte becomes one char, so a length of 5 means five ReadByte calls.
                stringData += (char)sm.ReadByte();
            }
            return stringData;
        }

        private static void OpenStandardStreamOut(String stringData)
        {
            stringData = "{\"text\":\"" +stringData + "\"}";
            int length = stringData.Length;
            Stream sm = Console.OpenStandardOutput();
            // The character count is written low byte first, so a length of 300 (0x12C) gives the
            // bytes 2C 01 00 00.
            sm.WriteByte((byte)(length & 0xFF));
            sm.WriteByte((byte)((length >> 8) & 0xFF));
            sm.WriteByte((byte)((length >> 16) & 0xFF));
            sm.WriteByte((byte)((length >> 24) & 0xFF));
            Console.Write(stringData);
        }
    }
}
