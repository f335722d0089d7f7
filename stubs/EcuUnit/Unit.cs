// Stands in for the paired ECU unit: ID table, RAM and flash setup tables, limit table and a live engine,
// answering the requests of MyApp/Helpers/DeviceHelper.cs one client at a time. Credits come only from LoadCredits.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace EcuUnit
{
    public class Unit
    {
        // table-write code -> (setup offset, length)
        static readonly Dictionary<int, (int Offset, int Length)> Tables = new Dictionary<int, (int, int)>
        {
            [228] = (256, 64), [227] = (320, 32), [226] = (352, 32), [225] = (384, 32), [224] = (416, 32), [223] = (448, 32),
            [222] = (480, 32), [221] = (512, 256), [217] = (768, 32), [219] = (800, 32), [218] = (832, 32), [216] = (864, 32),
            [214] = (896, 32), [215] = (928, 256), [213] = (1184, 18), [212] = (1202, 18), [211] = (1220, 18), [210] = (1238, 18),
            [209] = (1256, 18), [206] = (1274, 18), [208] = (1292, 18), [207] = (1310, 18), [205] = (1328, 32), [203] = (1360, 32),
            [204] = (1392, 15), [196] = (1407, 15), [202] = (1422, 32), [201] = (1454, 21), [200] = (1475, 21), [199] = (1496, 32),
            [198] = (1568, 81), [197] = (1666, 81),
        };

        readonly byte[] id = new byte[49];
        readonly byte[] ram = new byte[2048];
        readonly byte[] flash = new byte[2048];
        readonly byte[] limits = new byte[512];
        readonly Stopwatch clock = Stopwatch.StartNew();
        readonly object sync = new object();
        TcpListener listener;
        TcpClient client;
        byte status;

        public int Port { get; private set; }
        /// <summary>When set, the unit keeps reading requests but answers none (the link stays open).</summary>
        public bool Silent { get; set; }
        /// <summary>When set, the unit answers reads but echoes no write (for tests of the app's write retries).</summary>
        public bool IgnoreWrites { get; set; }
        public byte[] Flash { get { lock (sync) return (byte[])flash.Clone(); } }
        public byte[] Ram { get { lock (sync) return (byte[])ram.Clone(); } }

        public Unit()
        {
            // A V1.1 ECU: hardware release 1, product release 1, software/protocol 1.1, customer code 3, no credits.
            byte[] fields = { 1, 0, 1, 0, 1, 1, 1, 1, 1, 1, 1, 0, 3, 0, 12, 34, 56, 0, 0, 7, 21, 0, 0 };
            fields.CopyTo(id, 0);
            new Random().NextBytes(new Span<byte>(id, 23, 4));
            string file = Path.Combine(AppContext.BaseDirectory, "UnitData.txt");
            foreach (string line in File.ReadAllLines(file))
            {
                string[] p = line.Split(' ');
                if (p.Length != 3 || line.StartsWith("#")) continue;
                Convert.FromHexString(p[2]).CopyTo(p[0] == "setup" ? flash : limits, Convert.ToInt32(p[1], 16));
            }
            flash.CopyTo(ram, 0);
        }

        public void LoadCredits(byte credits)
        {
            lock (sync) id[3] = credits;
        }

        public void Start(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(AcceptLoop) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener?.Stop();
            client?.Close();
        }

        void AcceptLoop()
        {
            try
            {
                while (true)
                {
                    client = listener.AcceptTcpClient();
                    try { Serve(client.GetStream()); }
                    catch (IOException) { }
                    catch (ObjectDisposedException) { }
                    client.Close();
                }
            }
            catch (SocketException) { }
            catch (InvalidOperationException) { }
        }

        void Serve(NetworkStream stream)
        {
            byte[] buf = new byte[2049];
            while (true)
            {
                if (!ReadExactly(stream, buf, 0, 1)) return;
                int length = RequestLength(buf[0]);
                if (length == 0) continue;
                if (!ReadExactly(stream, buf, 1, length - 1)) return;
                byte[] reply = Answer(buf, length);
                if (!Silent && !(IgnoreWrites && buf[0] > 0x04)) stream.Write(reply, 0, reply.Length);
            }
        }

        static bool ReadExactly(Stream stream, byte[] buf, int offset, int count)
        {
            while (count > 0)
            {
                int n = stream.Read(buf, offset, count);
                if (n <= 0) return false;
                offset += n; count -= n;
            }
            return true;
        }

        static int RequestLength(byte first)
        {
            switch (first)
            {
                case 0x01: case 0x02: case 0x03: case 0x04: case 0xF7: return 1;
                case 0x05: return 2049;
                case 0x06: return 9;
                case 0xE6: case 0xEC: return 3;
                default: return Tables.TryGetValue(first, out var t) ? t.Length + 1 : 0;
            }
        }

        byte[] Answer(byte[] req, int length)
        {
            lock (sync)
            {
                switch (req[0])
                {
                    case 0x01: return (byte[])id.Clone();
                    case 0x02: return (byte[])ram.Clone();
                    case 0x03: return (byte[])limits.Clone();
                    case 0x04: return Frame();
                    case 0x05:
                        // full download: RAM takes the bytes and the unit restarts (flash unchanged)
                        Array.Copy(req, 1, ram, 0, 2048);
                        status = 250;
                        break;
                    case 0x06:
                        // classification: firmware type/number, status and customer code as sent
                        id[4] = req[1]; id[5] = req[2]; id[6] = req[4]; id[11] = req[5]; id[12] = req[6];
                        return new byte[] { 249 };
                    case 0xE6: ram[req[1]] = req[2]; break;
                    case 0xEC:
                        int gp = req[1] - 0x47;
                        if (gp >= 0 && gp < 40) ram[1528 + gp] = req[2];
                        break;
                    case 0xF7: Array.Copy(ram, flash, 2048); break;
                    default:
                        Array.Copy(req, 1, ram, Tables[req[0]].Offset, length - 1);
                        break;
                }
                return new[] { req[0] };
            }
        }

        // The engine: a 10 s cycle (idle, rev up, hold, back to idle) while it warms up; rpm capped by NormalRPMLimit,
        // where the unit reports its RPM limiter (status 9).
        byte[] Frame()
        {
            double t = clock.Elapsed.TotalSeconds;
            double phase = t % 10 / 10;
            double throttle = phase < 0.4 ? 0 : phase < 0.55 ? (phase - 0.4) / 0.15 : phase < 0.7 ? 1 : phase < 0.8 ? (0.8 - phase) / 0.1 : 0;
            double limit = Math.Max(10, (int)ram[84]) * 100;
            double demand = 900 + throttle * 7000;
            if (demand >= limit && status == 0)
                status = 9;
            double rpm = Math.Min(limit, demand) + 30 * Math.Sin(t * 3);
            double water = 20 + 70 * (1 - Math.Exp(-t / 120));
            double map = 0.35 + 0.6 * throttle;
            double mapScale = Math.Max(1, (int)ram[83]) / 10.0;
            byte[] f = new byte[15];
            f[0] = B(rpm / 100);
            f[1] = B(map / mapScale * 255);
            f[2] = B(throttle * 255);
            f[3] = B(100 - 14 * throttle + 2 * Math.Sin(t));
            f[4] = B(water + 40);
            f[5] = B(25 + 5 * throttle + water / 20 + 40);
            f[6] = 128;
            f[7] = B(t < 2 ? 124 : 141);
            f[8] = B(25 + 95 * throttle);
            f[9] = status;
            f[10] = 232;
            f[11] = B(0.6 * 255 + 10 * throttle);
            f[12] = B(12 + 20 * throttle);
            f[13] = id[3];
            status = 0;
            return f;
        }

        static byte B(double v) => (byte)Math.Max(0, Math.Min(255, Math.Round(v)));
    }
}
