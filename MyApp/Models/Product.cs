/*
 * Holds one set of device readings as properties: release and firmware numbers, counters, customer
 * values, and the device serial, board serial and random code, each split into four bytes numbered
 * 3 down to 0. The Calculated fields are plain settable properties that nothing in this class
 * derives from the byte fields, so they hold only what a caller assigns and are 0 or null
 * otherwise.
 */
namespace MyApp.Models
{
    public class Product
    {
        public short HardwareReleaseLowID { get; set; }
        public short HardwareReleaseHighID { get; set; }
        public short ProductReleaseID { get; set; }
        public short Credits { get; set; }
        public short FirmwareTypeLocked { get; set; }
        public short FirmwareNumberLocked { get; set; }
        public short DeviceHardwareStatus { get; set; }
        public short FirmwareProgramNo { get; set; }
        public short SoftwareVersion { get; set; }
        public int ProtocolVersion { get; set; }
        public short FirmwareVersion { get; set; }
        /// <summary>
        /// Typed short, so the type itself does not limit these to 0 through 255.
        /// </summary>
        public short CustomerHighByte { get; set; }
        public short CustomerLowByte { get; set; }
        public byte DeviceSerialNumber3 { get; set; }
        public byte DeviceSerialNumber2 { get; set; }
        public byte DeviceSerialNumber1 { get; set; }
        public byte DeviceSerialNumber0 { get; set; }
        public byte BoardSerialNumber3 { get; set; }
        public byte BoardSerialNumber2 { get; set; }
        public byte BoardSerialNumber1 { get; set; }
        public byte BoardSerialNumber0 { get; set; }
        public short SponsorCounter { get; set; }
        public short StartStatus { get; set; }
        public byte RandomCode3 { get; set; }
        public byte RandomCode2 { get; set; }
        public byte RandomCode1 { get; set; }
        public byte RandomCode0 { get; set; }
        public byte DeviceFeatures { get; set; }

        public string FirmwareName { get; set; }

        public int CalculatedCustomerCode { get; set; }
        public string CalculatedSerialNo { get; set; }
        public string CalculatedBoardSerialNo { get; set; }
        public int CalculatedHardwareReleaseID { get; set; }
    }
}
