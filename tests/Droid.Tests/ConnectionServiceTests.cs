/*
 * Drives ConnectionService's table reads and serial writes against an in-process EcuUnit.Unit,
 * reached through the Bluetooth stub. BLUETOOTH_BONDED maps a device name to the unit's loopback
 * port, and the constructor opens an RFCOMM socket to it before each test; Dispose closes that
 * socket and stops the unit. Tests check table sizes and chosen bytes, that a three-byte 0xE6
 * write changes the next setup read, that 0xF7 copies RAM into flash, and that a silent or stopped
 * unit gives null.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net.Sockets;
using Android.Bluetooth;
using MyApp.Droid;
using MyApp.Models;
using Xunit;

namespace Droid.Tests
{
    public class ConnectionServiceTests : IDisposable
    {
        readonly EcuUnit.Unit unit = new EcuUnit.Unit();
        readonly ConnectionService service = new ConnectionService();
        readonly ConnectedDevice device;

        public ConnectionServiceTests()
        {
            unit.Start(0);
            // The setting has the form name=host:port and is built from the port the unit reports
            // after Start.
            Environment.SetEnvironmentVariable("BLUETOOTH_BONDED", "ECU Unit=127.0.0.1:" + unit.Port);
            // The setting lists one device, so the first bonded device is the unit.
            BluetoothDevice bt = BluetoothAdapter.DefaultAdapter.BondedDevices.First();
            bt.FetchUuidsWithSdp();
            BluetoothSocket socket = bt.CreateRfcommSocketToServiceRecord(bt.GetUuids()[0].Uuid);
            // Wait blocks the constructor until the link is up, so every test starts connected.
            socket.ConnectAsync().Wait();
            device = new ConnectedDevice { IsBluetooth = true, btSocket = socket };
        }

        public void Dispose()
        {
            device.btSocket.Close();
            unit.Stop();
        }

        [Fact]
        public void ReadsTablesAndFrame()
        {
            unit.LoadCredits(7);
            byte[] id = service.ReadProductTable(device);
            Assert.Equal(49, id.Length);
            // After LoadCredits(7), bytes 2 and 3 of the 49-byte product table read 1 and 7, and
            // byte 13 of the real-time frame below reads 7.
            Assert.Equal(new byte[] { 1, 7 }, new[] { id[2], id[3] });
            Assert.Equal(1, service.ReadSetupDataTable(device)[169]);
            Assert.Equal(512, service.ReadLimitTable(device).Length);
            byte[] frame = service.ReadRealTimeTable(device);
            Assert.Equal(15, frame.Length);
            Assert.Equal(7, frame[13]);
        }

        [Fact]
        public void ThreePartWriteChangesNextSetupRead()
        {
            // Writes 60 at offset 84; the unit answers with the command byte 0xE6 alone, and the
            // next setup read shows 60 at index 84.
            Assert.Equal(new byte[] { 0xE6 }, service.WriteToSerial(new byte[] { 0xE6, 84, 60 }, device, 200));
            Assert.Equal(60, service.ReadSetupDataTable(device)[84]);
        }

        [Fact]
        public void FlashCommitStoresRam()
        {
            service.WriteToSerial(new byte[] { 0xE6, 84, 61 }, device, 200);
            // A write reaches RAM only, so flash keeps its old byte until the 0xF7 commit, which
            // is given a longer 3000 ms timeout.
            Assert.NotEqual(61, unit.Flash[84]);
            Assert.Equal(new byte[] { 0xF7 }, service.WriteToSerial(new byte[] { 0xF7 }, device, 3000));
            Assert.Equal(61, unit.Flash[84]);
        }

        [Fact]
        public void SilentUnitGivesNullWithinTimeout()
        {
            unit.Silent = true;
            Stopwatch watch = Stopwatch.StartNew();
            Assert.Null(service.WriteToSerial(new byte[] { 0xE6, 84, 60 }, device, 200));
            Assert.Null(service.ReadRealTimeTable(device));
            // The two failed calls together must take 2 to 3.5 s, even though the write was given
            // only 200 ms.
            Assert.InRange(watch.ElapsedMilliseconds, 2000, 3500);
            unit.Silent = false;
            // The same device reads again once the unit answers, so a timeout leaves the link
            // usable.
            Assert.Equal(15, service.ReadRealTimeTable(device).Length);
        }

        [Fact]
        public void DroppedLinkGivesNull()
        {
            unit.Stop();
            // With the unit stopped the link drops, and the read gives null instead of throwing.
            Assert.Null(service.ReadRealTimeTable(device));
        }

        [Fact]
        public void ReadsOverWifiSocket()
        {
            Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            socket.Connect("127.0.0.1", unit.Port);
            // Closing the Bluetooth socket leaves the TCP socket as the only way the product table
            // can arrive.
            device.btSocket.Close();
            Assert.Equal(49, service.ReadProductTable(new ConnectedDevice { IsBluetooth = false, wifiSocket = socket }).Length);
            socket.Close();
        }
    }
}
