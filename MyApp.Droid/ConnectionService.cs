using MyApp.Models;
using MyApp.Services;
using System;
using System.IO;
using System.Net.Sockets;

namespace MyApp.Droid
{
    /// <summary>
    /// Talks to the unit over the Bluetooth socket's streams, or over the Wi-Fi socket when the
    /// device is not Bluetooth. Every call drops stale input, sends one request and blocks until the
    /// whole reply, the timeout or a dropped link. Timeouts and dropped links return null.
    /// Requests: [1] ID table (49 bytes), [2] setup table (2048), [3] limit table (512),
    /// [4] real-time frame (15); writes are answered with their first byte (see DeviceHelper).
    /// </summary>
    public class ConnectionService : IConnectionService
    {
        const int ReadTimeout = 2000;
        // After the first reply byte of a write, the reply is complete once the link is quiet this long.
        const int WriteQuietTime = 20;
        static readonly object linkLock = new object();

        public byte[] ReadProductTable(ConnectedDevice connectedDevice) => Request(connectedDevice, new byte[] { 0x01 }, 49, ReadTimeout);
        public byte[] ReadSetupDataTable(ConnectedDevice connectedDevice) => Request(connectedDevice, new byte[] { 0x02 }, 2048, ReadTimeout);
        public byte[] ReadLimitTable(ConnectedDevice connectedDevice) => Request(connectedDevice, new byte[] { 0x03 }, 512, ReadTimeout);
        public byte[] ReadRealTimeTable(ConnectedDevice connectedDevice) => Request(connectedDevice, new byte[] { 0x04 }, 15, ReadTimeout);

        public byte[] WriteToSerial(byte[] cmdData, ConnectedDevice connectedDevice, int timeout) => Request(connectedDevice, cmdData, 0, timeout);

        /// <summary>
        /// expected 0 means "whatever arrives": the reply ends when the link goes quiet after its first byte.
        /// </summary>
        byte[] Request(ConnectedDevice device, byte[] request, int expected, int timeout)
        {
            try
            {
                lock (linkLock)
                {
                    Func<byte[], int, int, int, int> receive;
                    if (device.IsBluetooth)
                    {
                        Stream input = device.btSocket.InputStream;
                        receive = (buffer, offset, count, wait) => ReceiveFromStream(input, buffer, offset, count, wait);
                        Drain(receive);
                        device.btSocket.OutputStream.Write(request, 0, request.Length);
                        device.btSocket.OutputStream.Flush();
                    }
                    else
                    {
                        Socket socket = device.wifiSocket;
                        receive = (buffer, offset, count, wait) => ReceiveFromSocket(socket, buffer, offset, count, wait);
                        Drain(receive);
                        socket.Send(request);
                    }

                    byte[] reply = new byte[expected > 0 ? expected : 4096];
                    int received = 0;
                    DateTime deadline = DateTime.Now.AddMilliseconds(timeout);
                    while (received < reply.Length)
                    {
                        int wait = (int)(deadline - DateTime.Now).TotalMilliseconds;
                        if (expected == 0 && received > 0)
                            wait = WriteQuietTime;
                        int n = wait > 0 ? receive(reply, received, reply.Length - received, wait) : 0;
                        if (n < 0)
                            return null;
                        if (n == 0)
                            break;
                        received += n;
                    }
                    if (received == 0 || (expected > 0 && received < expected))
                        return null;
                    Array.Resize(ref reply, received);
                    return reply;
                }
            }
            catch (Exception)
            {
                // A closed or missing socket is a failed poll, not a crash.
                return null;
            }
        }

        static void Drain(Func<byte[], int, int, int, int> receive)
        {
            byte[] stale = new byte[4096];
            while (receive(stale, 0, stale.Length, 1) > 0) { }
        }

        /// <summary>
        /// Returns the count read, 0 when nothing arrived within wait ms, -1 when the link is closed.
        /// </summary>
        static int ReceiveFromStream(Stream input, byte[] buffer, int offset, int count, int wait)
        {
            input.ReadTimeout = Math.Max(1, wait);
            try
            {
                int n = input.Read(buffer, offset, count);
                return n > 0 ? n : -1;
            }
            catch (IOException ex) when (ex.InnerException is SocketException se && (se.SocketErrorCode == SocketError.TimedOut || se.SocketErrorCode == SocketError.WouldBlock))
            {
                return 0;
            }
        }

        static int ReceiveFromSocket(Socket socket, byte[] buffer, int offset, int count, int wait)
        {
            if (!socket.Poll(wait * 1000, SelectMode.SelectRead))
                return 0;
            int n = socket.Receive(buffer, offset, count, SocketFlags.None);
            return n > 0 ? n : -1;
        }
    }
}
