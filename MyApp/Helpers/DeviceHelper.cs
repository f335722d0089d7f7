/*
 * Converts between the unit's raw byte tables and the Product, SetupTable and LimitTable models by
 * reflection, mapping each model property to a fixed byte offset through the order in which the
 * properties are declared. SetupScalars supplies the offset of every plain setup byte and is
 * shared by the setup reader, the setup writer and the limit reader, so the three stay aligned
 * only while SetupTable keeps its property order. Strings, arrays, GP outputs and pin bytes are
 * placed from the offset tables and constants declared here. Received tables or map-file text go
 * in and models or write frames come out, and input that is too short throws InvalidDataException.
 */
using MyApp.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Xamarin.Forms;

namespace MyApp.Helpers
{
    /// <summary>
    /// Reads the unit's tables into the models and builds the frames written back to it.
    ///
    /// ID table (49 bytes): Product's fields in declaration order, one byte each (HardwareReleaseLowID,
    /// HardwareReleaseHighID, ProductReleaseID, Credits, ... RandomCode0, DeviceFeatures), then zeros.
    ///
    /// Setup table (2048 bytes):
    ///   0..169    one byte per SetupTable scalar, in declaration order (TimingSensor .. EnableAndroidCommunication)
    ///   170..184  VehicleName, 185..199 VehicleModel, 200..214 EngineTypeDescription (ASCII, 0-padded)
    ///   215..221  MapSensorCalibrateZeroOffset .. EngineRapidFireFrequency, in declaration order
    ///   236..238  MapPassword
    ///   256..     the chart and matrix arrays in declaration order (SetupArrays below: offset, length,
    ///             table-write code), GP1..GP10 (4 bytes each: TypeID, LowLimit, HighLimit, PinIndex,
    ///             written as GP register 0x47 + 4*(n-1) + k), the coil, injector and anti-lag pins,
    ///             CamExhaustMatrixData and failSafeValue.
    ///
    /// Limit table (512 bytes): a raw (min, max) byte pair for each setup offset 0..255, in the setup
    /// byte's own units. LimitTable holds display units: RPM x100, tenths /10, vacuum /100, timing
    /// raw-30, injector trim raw/2 (200 = 100 %), throttle positions raw/2.55 (%). A 255/255 pair
    /// means "not applicable" and stays 255/255, as the callers test for it.
    ///
    /// Requests: [0x01] ID table, [0x02] setup table, [0x03] limit table, [0x04] real-time frame (15 bytes),
    /// [0x05, 2048 setup bytes] full download, [0x06, 8 bytes] classification (answered with 249).
    /// </summary>
    public static class DeviceHelper
    {
        /// <summary>
        /// These are minimum lengths for CheckLength; a longer array is accepted and its extra
        /// bytes are ignored.
        /// </summary>
        public const int ProductTableLength = 49;
        public const int SetupTableLength = 2048;
        public const int LimitTableLength = 512;
        public const byte SetupDownloadCommand = 0x05;
        public const byte ClassificationCommand = 0x06;
        /// <summary>
        /// 1528 = 1496 + 32, the byte after FuelPressureCorrectionChartData; ten 4-byte outputs end
        /// at 1567, just before CamIntakeMatrixData at 1568.
        /// </summary>
        public const int GPOutputsOffset = 1528;
        /// <summary>
        /// By the summary's formula, GP2's HighLimit (k = 2) is register 0x47 + 4 + 2 = 0x4D.
        /// </summary>
        public const byte GPFirstRegister = 0x47;

        /// <summary>
        /// The setup table's arrays: name, offset, length and the code of its table write.
        /// </summary>
        public static readonly (string Name, int Offset, int Length, byte Code)[] SetupArrays =
        {
            ("ManifoldVSFuelPressureChartData", 256, 64, 228),
            ("LowCompensationPressureChartData", 320, 32, 227),
            ("LowCruiseCompensationPressureChartData", 352, 32, 226),
            ("CruiseCompensationPressureChartData", 384, 32, 225),
            ("HighCruiseCompensationPressureChartData", 416, 32, 224),
            ("WOTCompensationPressureChartData", 448, 32, 223),
            ("MicroFuelVacuumCorrectionChartData", 480, 32, 222),
            ("FuelMatrixData", 512, 256, 221),
            ("TimingChartData", 768, 32, 217),
            ("ManifoldPressureChartDataLowData", 800, 32, 219),
            ("ManifoldPressureChartDataHighData", 832, 32, 218),
            ("TrailingDegreesChartData", 864, 32, 216),
            ("FuelPressureSetPointChartData", 896, 32, 214),
            ("TimingMatrixData", 928, 256, 215),
            ("WaterTemperatureFuelChartData", 1184, 18, 213),
            ("WaterTemperatureTimingChartData", 1202, 18, 212),
            ("WaterPrimeChartData", 1220, 18, 211),
            ("WaterAccTPSChartData", 1238, 18, 210),
            ("WaterAccMAPChartData", 1256, 18, 209),
            ("WaterStartEnrichmentChartData", 1274, 18, 206),
            ("AirTemperatureFuelChartData", 1292, 18, 208),
            ("AirTemperatureTimingChartData", 1310, 18, 207),
            ("LambdaManifoldPressureChartData", 1328, 32, 205),
            ("LambdaRPMCompensationChartData", 1360, 32, 203),
            ("InjectionDegreesPrimaryChartData", 1392, 15, 204),
            ("InjectionDegreesSecondaryChartData", 1407, 15, 196),
            ("TPSCompensationChartData", 1422, 32, 202),
            ("ChargeVoltageFuelCompesationChartData", 1454, 21, 201),
            ("ChargeVoltageTimingCompesationChartData", 1475, 21, 200),
            ("FuelPressureCorrectionChartData", 1496, 32, 199),
            ("CamIntakeMatrixData", 1568, 81, 198),
            ("CamExhaustMatrixData", 1666, 81, 197),
        };

        /// <summary>
        /// Each string gets 15 bytes (170 + 15 = 185, 185 + 15 = 200), so the three fill 170..214
        /// with no gap and meet the scalars that resume at 215.
        /// </summary>
        static readonly (string Name, int Offset, int Length)[] SetupStrings =
        {
            ("VehicleName", 170, 15), ("VehicleModel", 185, 15), ("EngineTypeDescription", 200, 15)
        };

        const int MapPasswordOffset = 236;
        /// <summary>
        /// 1649 = 1568 + 81, the first byte after CamIntakeMatrixData; CamExhaustMatrixData starts
        /// at 1666, which leaves 17 bytes (1649..1665) for the pin properties.
        /// </summary>
        const int PinsOffset = 1649;
        /// <summary>
        /// 1747 = 1666 + 81, the first byte after CamExhaustMatrixData.
        /// </summary>
        const int FailSafeOffset = 1747;

        /// <summary>
        /// ToDisplay matches these names exactly against a setup scalar's name and tests the lists
        /// in the order declared here, so a name placed in two lists takes the first list's
        /// scaling.
        /// </summary>
        static readonly string[] HundredsLimits = { "FuelCutRPM", "LambdaLowRPMLimit", "AcceleratorPumpVacuumMaxRPM", "AcceleratorPumpTPSMaxRPM",
            "CamIntakeRPMResolution", "CamExhaustRPMResolution", "IdleControlTargetRPM", "TachoOutputPulsesPerRPM", "LaunchControlRPMLimiter",
            "TimingGraphSplit", "RPMRange", "NormalRPMLimit", "HighTemperatureRPMLimit", "LambdaRPMHighLimit", "FuelMatrixRPMResolution",
            "TimingMatrixRPMResolution", "VVTICam1RPMHigh", "VVTICam1RPMLow", "VVTICam2RPMHigh", "VVTICam2RPMLow", "VVTIIntakeRPMHigh",
            "VVTIIntakeRPMLow", "AntiLagMinimumRPM", "LowWaterTempRPMLimit" };
        /// <summary>
        /// For example, raw 125 is shown as 12.5.
        /// </summary>
        static readonly string[] TenthsLimits = { "AcceleratorPumpVacuumPercentageEnrichment", "AcceleratorPumpTPSPercentageEnrichment",
            "MaxInjectionTime", "PostStartEnrichment", "MicroFuelingInjectionTimeLimit", "CoilChargeTimeHigh", "CoilChargeTimeLow", "FuelOffset", "MapScale" };
        /// <summary>
        /// For example, raw 85 is shown as 0.85.
        /// </summary>
        static readonly string[] HundredthsLimits = { "FuelCutVacuum", "AntiLagMapVacuumCutOff" };
        /// <summary>
        /// Raw 30 is shown as 0 and raw 10 as -20.
        /// </summary>
        static readonly string[] TimingLimits = { "LaunchControlTiming", "AntiLagSparkTiming" };
        /// <summary>
        /// Raw 255 is shown as 100 and raw 128 as Math.Round(50.2) = 50.
        /// </summary>
        static readonly string[] PercentLimits = { "FuelCutTPS", "IdleActiveTPS", "VTechTPS", "VVTICam1TPS", "VVTICam2TPS", "VVTIIntakeTPS", "AntiLagTPSCutOff" };

        static PropertyInfo[] Declared(Type type)
        {
            // Metadata-token order is used as declaration order, which every offset mapping in
            // this class depends on. Only public properties are returned.
            return type.GetProperties().OrderBy(p => p.MetadataToken).ToArray();
        }

        /// <summary>
        /// The scalar setup members with their offsets (0..169 and 215..221).
        /// </summary>
        static IEnumerable<(PropertyInfo Property, int Offset)> SetupScalars()
        {
            PropertyInfo[] props = Declared(typeof(SetupTable));
            // Declared properties 0..169 map one to one onto offsets 0..169.
            for (int i = 0; i < 170; i++)
                yield return (props[i], i);
            // Declared properties 170..172 are skipped, and 173..179 go to offsets 215..221 (173 +
            // 42 = 215). SetupTable needs at least 180 public properties, or the indexing throws.
            for (int i = 173; i < 180; i++)
                yield return (props[i], i + 42);
        }

        static void SetNumber(object target, PropertyInfo property, int value)
        {
            // Any nonzero byte reads as true.
            if (property.PropertyType == typeof(bool))
                property.SetValue(target, value != 0);
            else
                property.SetValue(target, Convert.ChangeType(value, property.PropertyType));
        }

        static byte GetNumber(object source, PropertyInfo property)
        {
            object value = property.GetValue(source);
            // Booleans become 1 or 0, which mirrors SetNumber's nonzero test.
            if (value is bool b)
                return (byte)(b ? 1 : 0);
            // unchecked keeps only the low 8 bits, so 300 is written as 44 and -1 as 255 instead
            // of throwing.
            return unchecked((byte)Convert.ToInt32(value));
        }

        static void CheckLength(byte[] data, int length, string table)
        {
            // A null buffer is reported as holding 0 bytes.
            if (data == null || data.Length < length)
                throw new InvalidDataException("The " + table + " table holds " + (data == null ? 0 : data.Length) + " bytes; " + length + " are needed.");
        }

        public static Product ReadProductInfoDataFromByteArray(byte[] data)
        {
            CheckLength(data, ProductTableLength, "ID");
            Product product = new Product();
            PropertyInfo[] props = Declared(typeof(Product));
            // The first 28 declared Product properties take bytes 0..27; bytes 28..48 count toward
            // the length check but are not read here.
            for (int i = 0; i < 28; i++)
                SetNumber(product, props[i], data[i]);

            // The high byte times 256 plus the low byte: high 1 and low 44 give 300.
            product.CalculatedCustomerCode = product.CustomerHighByte * 256 + product.CustomerLowByte;
            product.CalculatedHardwareReleaseID = product.HardwareReleaseHighID * 256 + product.HardwareReleaseLowID;
            // The most significant byte comes first, each padded to three digits: bytes 3 = 1, 2 =
            // 22, 1 = 133 and 0 = 4 give "001 022 133 004".
            product.CalculatedSerialNo = string.Join(" ", new[] { product.DeviceSerialNumber3, product.DeviceSerialNumber2, product.DeviceSerialNumber1, product.DeviceSerialNumber0 }.Select(b => b.ToString("D3")));
            // Board bytes are padded to two digits only, so 5 shows as 05 while 123 keeps three
            // digits.
            product.CalculatedBoardSerialNo = string.Join(" ", new[] { product.BoardSerialNumber3, product.BoardSerialNumber2, product.BoardSerialNumber1, product.BoardSerialNumber0 }.Select(b => b.ToString("D2")));
            // Software version 3, protocol 12 and program 7 give "V3.12 (7)".
            product.FirmwareName = "V" + product.SoftwareVersion + "." + product.ProtocolVersion + " (" + product.FirmwareProgramNo + ")";
            return product;
        }

        public static SetupTable ReadSetupTableFromByteArray(byte[] data)
        {
            CheckLength(data, SetupTableLength, "setup");
            SetupTable setup = new SetupTable();
            foreach (var (property, offset) in SetupScalars())
                SetNumber(setup, property, data[offset]);

            // TrimEnd drops only the trailing zero padding; a zero inside the 15 bytes stays in
            // the string.
            foreach (var (name, offset, length) in SetupStrings)
                typeof(SetupTable).GetProperty(name).SetValue(setup, Encoding.ASCII.GetString(data, offset, length).TrimEnd('\0'));

            setup.MapPassword = data.Skip(MapPasswordOffset).Take(3).ToArray();
            // Each array is a fresh copy of its slot, so later edits to the model do not change
            // data.
            foreach (var (name, offset, length, code) in SetupArrays)
                typeof(SetupTable).GetProperty(name).SetValue(setup, data.Skip(offset).Take(length).ToArray());

            for (int n = 1; n <= 10; n++)
            {
                // GP1 reads bytes 1528..1531 and GP10 reads bytes 1564..1567.
                int offset = GPOutputsOffset + 4 * (n - 1);
                GPOutput output = new GPOutput { TypeID = data[offset], LowLimit = data[offset + 1], HighLimit = data[offset + 2], PinIndex = data[offset + 3] };
                // The outputs are found by the names GP1..GP10; if a name is missing, GetProperty
                // returns null and the SetValue call throws.
                typeof(SetupTable).GetProperty("GP" + n).SetValue(setup, output);
            }

            PropertyInfo[] pins = PinProperties();
            // The pins are read in declaration order from consecutive bytes starting at 1649.
            for (int i = 0; i < pins.Length; i++)
                SetNumber(setup, pins[i], data[PinsOffset + i]);
            setup.failSafeValue = data[FailSafeOffset];
            return setup;
        }

        /// <summary>
        /// Coil1PinIndex .. AntiLagPinIndex, the scalars between the two cam matrices.
        /// </summary>
        static PropertyInfo[] PinProperties()
        {
            // SkipWhile stops at CamIntakeMatrixData, Skip(1) drops it, and TakeWhile ends before
            // CamExhaustMatrixData. If CamIntakeMatrixData is absent, the result is empty.
            return Declared(typeof(SetupTable)).SkipWhile(p => p.Name != "CamIntakeMatrixData").Skip(1).TakeWhile(p => p.Name != "CamExhaustMatrixData").ToArray();
        }

        /// <summary>
        /// Builds the setup table's 2048 bytes, preceded by the full-download command unless
        /// tableOnly is set.
        /// </summary>
        public static byte[] CreateSetupTableByteArray(SetupTable setup, bool tableOnly)
        {
            // The array starts zeroed, so every byte that no step below writes (padding, gaps,
            // null arrays, null GP outputs) is sent as 0.
            byte[] data = new byte[SetupTableLength];
            foreach (var (property, offset) in SetupScalars())
                data[offset] = GetNumber(setup, property);

            foreach (var (name, offset, length) in SetupStrings)
            {
                // A null string is written as empty, and Encoding.ASCII replaces characters above
                // 127 with '?'.
                byte[] text = Encoding.ASCII.GetBytes((string)typeof(SetupTable).GetProperty(name).GetValue(setup) ?? "");
                // Text longer than 15 bytes is cut at 15; shorter text leaves zero padding behind
                // it, which the reader's TrimEnd removes.
                Array.Copy(text, 0, data, offset, Math.Min(length, text.Length));
            }

            CopyInto(setup.MapPassword, data, MapPasswordOffset, 3);
            foreach (var (name, offset, length, code) in SetupArrays)
                CopyInto((byte[])typeof(SetupTable).GetProperty(name).GetValue(setup), data, offset, length);

            for (int n = 1; n <= 10; n++)
            {
                GPOutput output = (GPOutput)typeof(SetupTable).GetProperty("GP" + n).GetValue(setup);
                // A null output leaves its four bytes zero.
                if (output == null)
                    continue;
                int offset = GPOutputsOffset + 4 * (n - 1);
                data[offset] = (byte)output.TypeID;
                data[offset + 1] = (byte)output.LowLimit;
                data[offset + 2] = (byte)output.HighLimit;
                data[offset + 3] = (byte)output.PinIndex;
            }

            PropertyInfo[] pins = PinProperties();
            // The pins are written in the same declaration order and from the same offset 1649
            // that the reader uses.
            for (int i = 0; i < pins.Length; i++)
                data[PinsOffset + i] = GetNumber(setup, pins[i]);
            data[FailSafeOffset] = (byte)setup.failSafeValue;

            // With the command prefix the frame is 2049 bytes long and starts with 0x05.
            return tableOnly ? data : new[] { SetupDownloadCommand }.Concat(data).ToArray();
        }

        static void CopyInto(byte[] source, byte[] target, int offset, int length)
        {
            // A null source writes nothing. A short source fills only the start of its slot, and a
            // long one is cut to length so that it cannot overwrite the next field.
            if (source != null)
                Array.Copy(source, 0, target, offset, Math.Min(length, source.Length));
        }

        public static LimitTable ReadLimitTableFromByteArray(byte[] data)
        {
            CheckLength(data, LimitTableLength, "limit");
            LimitTable limits = new LimitTable();
            // Limits are read only for the setup scalars, so the string offsets 170..214 get none;
            // for offsets 215..221 the pairs sit at bytes 430..443.
            foreach (var (property, offset) in SetupScalars())
            {
                string name = property.Name;
                PropertyInfo min = typeof(LimitTable).GetProperty(name + "Min");
                PropertyInfo max = typeof(LimitTable).GetProperty(name + "Max");
                // Scalars that lack either a Min or a Max property on LimitTable are skipped.
                if (min == null || max == null)
                    continue;

                // The pair for offset k is bytes 2k and 2k + 1; for example, offset 3 reads bytes
                // 6 and 7.
                byte rawMin = data[2 * offset], rawMax = data[2 * offset + 1];
                bool notApplicable = rawMin == 255 && rawMax == 255;
                // The 255/255 marker bypasses ToDisplay, so a field scaled in hundreds reports 255
                // rather than 25500.
                min.SetValue(limits, Convert.ChangeType(notApplicable ? 255 : ToDisplay(name, rawMin), min.PropertyType));
                max.SetValue(limits, Convert.ChangeType(notApplicable ? 255 : ToDisplay(name, rawMax), max.PropertyType));
            }
            return limits;
        }

        static double ToDisplay(string name, byte raw)
        {
            // For example, FuelCutRPM raw 70 gives 7000.
            if (HundredsLimits.Contains(name))
                return raw * 100;
            if (TenthsLimits.Contains(name))
                return raw / 10.0;
            if (HundredthsLimits.Contains(name))
                return raw / 100.0;
            // For example, LaunchControlTiming raw 40 gives 10.
            if (TimingLimits.Contains(name))
                return raw - 30;
            if (PercentLimits.Contains(name))
                return Math.Round(raw / 2.55);
            // Names that start with INJ and end with TrimValue halve the raw byte, so 200 gives
            // 100.
            if (name.StartsWith("INJ") && name.EndsWith("TrimValue"))
                return raw / 2.0;
            // Any name not matched above keeps its raw value.
            return raw;
        }

        /// <summary>
        /// The classification frame: the command, the portal's firmware locks and device type and
        /// status, the customer code (zero when forced) and the low serial bytes. Null without a
        /// portal record or a product.
        /// </summary>
        public static byte[] BuildClassification(PortalDevice portalDevice, Product product, bool forceCustomerCodeZero)
        {
            if (portalDevice == null || product == null)
                return null;

            // Either the caller's flag or the portal's flag zeroes both customer bytes.
            bool zeroCustomer = forceCustomerCodeZero || portalDevice.ForceCustomerCodeZero;
            // Nine bytes: the 0x06 command followed by eight data bytes, and only the two low
            // serial bytes are sent.
            return new byte[]
            {
                ClassificationCommand,
                (byte)portalDevice.FirmwareTypeLocked,
                (byte)portalDevice.FirmwareNumberLocked,
                (byte)portalDevice.DeviceTypeID,
                (byte)portalDevice.DeviceStatusTypeID,
                (byte)(zeroCustomer ? 0 : product.CustomerHighByte),
                (byte)(zeroCustomer ? 0 : product.CustomerLowByte),
                product.DeviceSerialNumber1,
                product.DeviceSerialNumber0
            };
        }

        /// <summary>
        /// A map file holds the 49 ID-table bytes, then the 2048 setup-table bytes, one character
        /// per byte (read as Windows-1252).
        /// </summary>
        public static byte[] ReadProductDataFromFile(string fileContents)
        {
            return FileBytes(fileContents, 0, ProductTableLength);
        }

        public static byte[] ReadSetupDataFromFile(string fileContents)
        {
            // The setup bytes follow the ID table, as characters 49..2096 of the file.
            return FileBytes(fileContents, ProductTableLength, SetupTableLength);
        }

        static byte[] FileBytes(string fileContents, int start, int length)
        {
            // Code page 1252 maps each character to one byte, so character i becomes byte i; a
            // null text is treated as empty and then fails the length check.
            byte[] bytes = Encoding.GetEncoding(1252).GetBytes(fileContents ?? "");
            // The text must hold at least start + length characters, which is 2097 for the setup
            // slice.
            CheckLength(bytes, start + length, "map file's");
            return bytes.Skip(start).Take(length).ToArray();
        }

        public static bool GetBit(byte value, int bit)
        {
            // Bit 0 is the least significant bit: value 0x05 has bits 0 and 2 set.
            return (value & (1 << bit)) != 0;
        }

        /// <summary>
        /// Shows which driver output a pin index drives.
        /// </summary>
        public static void DetermeGPDriverOutput(int pinIndex, Label label)
        {
            // For example, pin 3 shows "Driver Output 3".
            label.Text = "Driver Output " + pinIndex;
            label.IsVisible = true;
        }
    }
}
