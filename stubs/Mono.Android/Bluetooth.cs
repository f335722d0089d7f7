// Stands in for Android.Bluetooth, Android.OS.ParcelUuid, Java.Util.UUID and Java.IO.IOException (Mono.Android):
// paired devices come from the setting BLUETOOTH_BONDED; an RFCOMM socket is a TCP connection on this machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace Java.Util
{
    public class UUID
    {
        readonly string value;
        UUID(string value) { this.value = value; }
        public static UUID FromString(string name) { return new UUID(Guid.Parse(name).ToString()); }
        public override string ToString() { return value; }
    }
}

namespace Java.IO
{
    public class IOException : Exception
    {
        public IOException(string message, Exception inner = null) : base(message, inner) { }
    }
}

namespace Android.OS
{
    public class ParcelUuid
    {
        public ParcelUuid(Java.Util.UUID uuid) { Uuid = uuid; }
        public Java.Util.UUID Uuid { get; }
        public override string ToString() { return Uuid.ToString(); }
    }
}

namespace Android.Bluetooth
{
    public class BluetoothAdapter
    {
        static readonly BluetoothAdapter adapter = new BluetoothAdapter();
        public static BluetoothAdapter DefaultAdapter => adapter;

        public ICollection<BluetoothDevice> BondedDevices
        {
            get
            {
                string setting = System.Environment.GetEnvironmentVariable("BLUETOOTH_BONDED") ?? "ECU Unit=127.0.0.1:35000";
                List<BluetoothDevice> devices = new List<BluetoothDevice>();
                foreach (string entry in setting.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
                {
                    int eq = entry.LastIndexOf('=');
                    if (eq > 0)
                        devices.Add(new BluetoothDevice(entry.Substring(0, eq).Trim(), entry.Substring(eq + 1).Trim()));
                }
                return devices;
            }
        }

        /// <summary>
        /// Does nothing and always returns true, whereas Android returns false when the adapter is
        /// off.
        /// </summary>
        public bool CancelDiscovery() { return true; }
    }

    public class BluetoothDevice
    {
        internal static readonly Java.Util.UUID SerialPort = Java.Util.UUID.FromString("00001101-0000-1000-8000-00805F9B34FB");
        bool fetched;

        internal BluetoothDevice(string name, string address) { Name = name; Address = address; }
        public string Name { get; }
        public string Address { get; }

        /// <summary>
        /// Marks the UUIDs as fetched at once and sends no ACTION_UUID broadcast, unlike Android,
        /// where the SDP query finishes in the background.
        /// </summary>
        public bool FetchUuidsWithSdp() { fetched = true; return true; }

        public Android.OS.ParcelUuid[] GetUuids()
        {
            return fetched ? new[] { new Android.OS.ParcelUuid(SerialPort) } : null;
        }

        public BluetoothSocket CreateRfcommSocketToServiceRecord(Java.Util.UUID uuid)
        {
            // Refuses any service other than the serial port when the socket is created, whereas
            // Android creates the socket anyway and only fails on connecting.
            if (uuid.ToString() != SerialPort.ToString())
                throw new Java.IO.IOException("service " + uuid + " not offered by " + Name);
            return new BluetoothSocket(this);
        }

        public override string ToString() { return Address; }
    }

    public class BluetoothSocket : IDisposable
    {
        readonly TcpClient client = new TcpClient();
        NetworkStream stream;

        internal BluetoothSocket(BluetoothDevice device) { RemoteDevice = device; }
        internal BluetoothDevice RemoteDevice { get; }
        public bool IsConnected => stream != null && client.Connected;
        public Stream InputStream => stream;
        public Stream OutputStream => stream;

        public async Task ConnectAsync()
        {
            int colon = RemoteDevice.Address.LastIndexOf(':');
            try
            {
                await client.ConnectAsync(RemoteDevice.Address.Substring(0, colon), int.Parse(RemoteDevice.Address.Substring(colon + 1)));
                stream = client.GetStream();
            }
            catch (Exception e) when (e is SocketException || e is ObjectDisposedException || e is FormatException || e is ArgumentException)
            {
                throw new Java.IO.IOException("read failed, socket might closed or timeout", e);
            }
        }

        public void Close() { stream = null; client.Close(); }
        public void Dispose() { Close(); }
    }
}
