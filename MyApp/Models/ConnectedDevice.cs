using Android.Bluetooth;
using System.Collections.ObjectModel;
using System.Net.Sockets;

namespace MyApp.Models
{
    /// <summary>
    /// The unit the app is talking to: its link (Bluetooth or Wi-Fi socket), the paired devices
    /// offered on the connect screen, and the tables read from it.
    /// </summary>
    public class ConnectedDevice
    {
        public ObservableCollection<BluetoothDevice> DeviceList { get; set; }
        public int SelectedDeviceIndex { get; set; }
        public bool IsBluetooth { get; set; }
        public BluetoothAdapter mBluetoothAdapter { get; set; }
        public BluetoothSocket btSocket { get; set; }
        public Socket wifiSocket { get; set; }
        public Product ProductDetails { get; set; }
        public SetupTable SetupTableData { get; set; }
        public LimitTable LimitTableData { get; set; }
        public byte[] LimitTableByteArray { get; set; }
    }
}
