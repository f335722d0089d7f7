/*
 * Checks DeviceHelper's conversions between the unit's byte tables and the SetupTable, LimitTable
 * and Product models, plus the map file text and the classification frame. Each test places its
 * bytes by hand at fixed offsets, so a change to any table layout fails an assert here.
 * SampleSetup is shared by the round-trip test and the map file test.
 */
using MyApp.Helpers;
using MyApp.Models;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace MyApp.Tests
{
    public class DeviceHelperTests
    {
        static byte[] SampleSetup()
        {
            byte[] data = new byte[DeviceHelper.SetupTableLength];
            data[0] = 5;                                   // TimingSensor
            data[84] = 72;                                 // NormalRPMLimit (rpm/100)
            data[169] = 1;                                 // EnableAndroidCommunication
            data[216] = 9;                                 // AltitudeSensorCalibrateZeroOffset
            Encoding.ASCII.GetBytes("Corolla").CopyTo(data, 185);
            data[236] = 1; data[237] = 2; data[238] = 3;   // MapPassword
            // Each byte holds its own index, so the assert on entry 200 shows that the matrix is
            // read in order from offset 928.
            for (int i = 0; i < 256; i++)
                data[928 + i] = (byte)i;                   // TimingMatrixData
            data[1528 + 8] = 4; data[1528 + 10] = 77;      // GP3 TypeID, HighLimit
            data[1649] = 6;                                // Coil1PinIndex
            data[1747] = 2;                                // failSafeValue
            return data;
        }

        [Fact]
        public void SetupTableIsReadAtItsOffsetsAndWrittenBack()
        {
            byte[] data = SampleSetup();
            SetupTable setup = DeviceHelper.ReadSetupTableFromByteArray(data);

            Assert.Equal(5, setup.TimingSensor);
            Assert.Equal(72, setup.NormalRPMLimit);
            Assert.True(setup.EnableAndroidCommunication);
            Assert.Equal(9, setup.AltitudeSensorCalibrateZeroOffset);
            Assert.Equal("Corolla", setup.VehicleModel);
            Assert.Equal("", setup.VehicleName);
            Assert.Equal(new byte[] { 1, 2, 3 }, setup.MapPassword);
            Assert.Equal(256, setup.TimingMatrixData.Length);
            Assert.Equal(200, setup.TimingMatrixData[200]);
            Assert.Equal(4, setup.GP3.TypeID);
            Assert.Equal(77, setup.GP3.HighLimit);
            Assert.Equal(6, setup.Coil1PinIndex);
            Assert.Equal(2, setup.failSafeValue);

            // The frame is the download command byte followed by the table. Because every field is
            // read back unchanged, the frame must match the input byte for byte.
            byte[] frame = DeviceHelper.CreateSetupTableByteArray(setup, false);
            Assert.Equal(DeviceHelper.SetupDownloadCommand, frame[0]);
            Assert.Equal(data, frame.Skip(1).ToArray());
        }

        [Fact]
        public void LimitBytesAreScaledToDisplayUnitsAndTheSentinelIsKept()
        {
            byte[] data = new byte[DeviceHelper.LimitTableLength];
            // Each limit field takes two bytes: its minimum at twice its offset and its maximum
            // right after.
            void Pair(int offset, byte min, byte max) { data[2 * offset] = min; data[2 * offset + 1] = max; }
            Pair(15, 20, 80);     // FuelCutRPM: x100
            Pair(42, 5, 200);     // MaxInjectionTime: tenths
            Pair(16, 0, 250);     // FuelCutVacuum: hundredths
            Pair(47, 0, 90);      // LaunchControlTiming: raw - 30
            Pair(145, 180, 220);  // INJ1TrimValue: 200 = 100 %
            Pair(107, 0, 255);    // FuelCutTPS: percent
            Pair(2, 0, 3);        // IgnitionCoilType: raw
            Pair(84, 255, 255);   // NormalRPMLimit: not applicable

            LimitTable limits = DeviceHelper.ReadLimitTableFromByteArray(data);

            // Worked values: RPM 20 and 80 become 2000 and 8000, injection time 5 and 200 become
            // 0.5 and 20, launch timing 0 and 90 become -30 and 60, trim 180 and 220 become 90 and
            // 110, and TPS 255 becomes 100.
            Assert.Equal((2000d, 8000d), (limits.FuelCutRPMMin, limits.FuelCutRPMMax));
            Assert.Equal((0.5, 20d), (limits.MaxInjectionTimeMin, limits.MaxInjectionTimeMax));
            Assert.Equal((0d, 2.5), (limits.FuelCutVacuumMin, limits.FuelCutVacuumMax));
            Assert.Equal((-30d, 60d), (limits.LaunchControlTimingMin, limits.LaunchControlTimingMax));
            Assert.Equal((90d, 110d), (limits.INJ1TrimValueMin, limits.INJ1TrimValueMax));
            Assert.Equal((0d, 100d), (limits.FuelCutTPSMin, limits.FuelCutTPSMax));
            Assert.Equal((0d, 3d), (limits.IgnitionCoilTypeMin, limits.IgnitionCoilTypeMax));
            // A pair of 255 bytes comes back as 255 rather than being scaled, so the
            // not-applicable marker survives the conversion.
            Assert.Equal((255d, 255d), (limits.NormalRPMLimitMin, limits.NormalRPMLimitMax));
        }

        [Fact]
        public void IdTableGivesTheCalculatedValues()
        {
            byte[] id = new byte[DeviceHelper.ProductTableLength];
            id[0] = 2; id[1] = 1;                 // hardware release low, high
            id[2] = 1; id[3] = 7;                 // release, credits
            id[8] = 1; id[9] = 1;                 // software 1, protocol 1
            id[11] = 1; id[12] = 3;               // customer code
            id[13] = 10; id[14] = 20; id[15] = 30; id[16] = 40;
            id[17] = 1; id[18] = 2; id[19] = 3; id[20] = 4;
            id[27] = 4;                           // device features: bit 2

            Product product = DeviceHelper.ReadProductInfoDataFromByteArray(id);

            // Two-byte values take the higher-numbered byte as the high byte: 1 * 256 + 3 = 259
            // for the customer code, and 1 * 256 + 2 = 258 for the hardware release.
            Assert.Equal(259, product.CalculatedCustomerCode);
            Assert.Equal(258, product.CalculatedHardwareReleaseID);
            // The serial number pads each of bytes 13 to 16 to three digits, and the board serial
            // pads bytes 17 to 20 to two digits, joined by spaces.
            Assert.Equal("010 020 030 040", product.CalculatedSerialNo);
            Assert.Equal("01 02 03 04", product.CalculatedBoardSerialNo);
            Assert.Equal(7, product.Credits);
            Assert.True(DeviceHelper.GetBit(product.DeviceFeatures, 2));
            Assert.False(DeviceHelper.GetBit(product.DeviceFeatures, 1));
            // A zeroed 48-byte array is refused with InvalidDataException instead of being read.
            Assert.Throws<InvalidDataException>(() => DeviceHelper.ReadProductInfoDataFromByteArray(new byte[48]));
        }

        [Fact]
        public void MapFileHoldsTheIdThenTheSetupBytesAndTooFewAreRefused()
        {
            // Code page 1252 needs this provider on .NET Core and later; without it, GetEncoding
            // throws.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            byte[] id = new byte[DeviceHelper.ProductTableLength];
            // Byte 0xE9 is above 127, so the assert also covers a non-ASCII byte passing through
            // the file text.
            id[2] = 1; id[5] = 0xE9;
            string file = Encoding.GetEncoding(1252).GetString(id.Concat(SampleSetup()).ToArray());

            Assert.Equal(id, DeviceHelper.ReadProductDataFromFile(file));
            Assert.Equal(SampleSetup(), DeviceHelper.ReadSetupDataFromFile(file));
            // A 2000-character prefix is shorter than the id plus the setup bytes, whose offsets
            // reach 1747, so it is refused.
            Assert.Throws<InvalidDataException>(() => DeviceHelper.ReadSetupDataFromFile(file.Substring(0, 2000)));
        }

        [Fact]
        public void ClassificationFrameCarriesThePortalLocksAndTheCustomerCode()
        {
            Product product = new Product { CustomerHighByte = 0, CustomerLowByte = 3, DeviceSerialNumber1 = 8, DeviceSerialNumber0 = 9 };
            PortalDevice portal = new PortalDevice { FirmwareTypeLocked = 2, FirmwareNumberLocked = 4, DeviceTypeID = 1, DeviceStatusTypeID = 5 };

            // After the leading 6 come the four portal fields in the order set above, then the
            // customer code high and low bytes, then serial numbers 1 and 0.
            Assert.Equal(new byte[] { 6, 2, 4, 1, 5, 0, 3, 8, 9 }, DeviceHelper.BuildClassification(portal, product, false));
            portal.ForceCustomerCodeZero = true;
            // ForceCustomerCodeZero clears index 6, the customer code low byte, which is 3
            // otherwise.
            Assert.Equal(0, DeviceHelper.BuildClassification(portal, product, false)[6]);
            Assert.Null(DeviceHelper.BuildClassification(null, product, false));
        }
    }
}
