/*
 * Contract for reading a connected device's tables as raw bytes and sending raw command bytes over
 * serial.
 */
using MyApp.Models;

namespace MyApp.Services
{
    public interface IConnectionService
    {
        byte[] ReadProductTable(ConnectedDevice connectedDevice);
        byte[] ReadRealTimeTable(ConnectedDevice connectedDevice);
        byte[] ReadSetupDataTable(ConnectedDevice connectedDevice);
        byte[] ReadLimitTable(ConnectedDevice connectedDevice);
        /// <summary>
        /// Takes a timeout alongside the command; its unit is left to the implementation.
        /// </summary>
        byte[] WriteToSerial(byte[] cmdData, ConnectedDevice connectedDevice, int timeout);
    }
}
