using MyApp.Helpers;
using MyApp.Models;
using MyApp.ViewModels;
using System;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace MyApp.Tests
{
    [Collection("SharedConnectedDevice")]
    public class GraphTests
    {
        // Every table filled with one value; after an optional curve selection, tune-up taps on the
        // first point (mode "Easy Tune Off") send that page's table write: [code, table with the
        // first entry changed as the page's scale gives].
        [Theory]
        [InlineData("AirTempGraphPage", null, 208, 18, 20, 1, 21)]
        [InlineData("AirTempGraphPage", "timingImage_Tapped", 207, 18, 20, 1, 21)]
        [InlineData("ChargeVoltageGraphPage", null, 201, 21, 20, 1, 21)]
        [InlineData("WaterTempCompGraphPage", null, 213, 18, 20, 1, 21)]
        [InlineData("WaterTempGraphPage", null, 211, 18, 20, 1, 21)]
        [InlineData("FuelGraphPage", null, 227, 32, 20, 1, 21)]
        [InlineData("FuelGraphPage", "wot_Tapped", 223, 32, 20, 1, 21)]
        [InlineData("CruiseTimingGraphPage", null, 219, 32, 20, 1, 21)]
        [InlineData("CruiseTimingGraphPage", "highPressure_Tapped", 218, 32, 20, 1, 21)]
        [InlineData("InjectionDegreesGraphPage", null, 204, 15, 3, 5, 4)]
        [InlineData("InjectionDegreesGraphPage", "injectionDegreesSecondary_Tapped", 196, 15, 3, 5, 4)]
        [InlineData("FuelLoadGraphPage", null, 228, 64, 20, 1, 21)]
        [InlineData("FuelLoadGraphPage", "micro", 222, 32, 20, 1, 21)]
        [InlineData("DynamicTimingGraphPage", null, 217, 32, 20, 1, 21)]
        [InlineData("TPSGraphPage", null, 202, 32, 20, 1, 21)]
        [InlineData("LambdaTargetVoltsManPresGraphPage", null, 205, 32, 20, 1, 21)]
        [InlineData("LambdaTargetVoltsRPMCompGraphPage", null, 203, 32, 20, 1, 21)]
        [InlineData("FuelSetpointGraphPage", null, 214, 32, 20, 1, 21)]
        [InlineData("FuelPressureGraphPage", null, 199, 32, 20, 1, 21)]
        [InlineData("TrailingDegreeGraphPage", null, 216, 32, 20, 1, 21)]
        public void TuneUpSendsTheSelectedTable(string pageName, string select, byte code, int length, byte fill, int taps, byte first)
        {
            var setup = new SetupTable { RPMRange = 140, MapScale = 10, FuelSensorValue = 50, MaxTrailingDegrees = 60 };
            if (select == "micro")
                setup.FuelTuningMode = setup.MicroFuelingType = 2;
            byte[] sent = Tune(pageName, setup, fill, select == "micro" ? null : select, taps);

            byte[] table = Enumerable.Repeat(fill, length).ToArray();
            table[0] = first;
            Assert.Equal(new[] { code }.Concat(table).ToArray(), sent);
        }

        // Boost mode charts the micro table on a 0-500 axis and stores it unscaled, so a point tuned
        // past 255 (six steps of 0.1 from 255) cannot be stored, and the stored table keeps its
        // values.
        [Fact]
        public void FuelLoadMicroTableTunedPastAByteKeepsTheStoredTable()
        {
            var setup = new SetupTable { RPMRange = 140, MapScale = 10, FuelTuningMode = 4, MicroFuelingType = 2 };
            Tune("FuelLoadGraphPage", setup, 255, "microImage_Tapped", 6);
            Assert.Equal(Enumerable.Repeat((byte)255, 32), setup.MicroFuelVacuumCorrectionChartData);
        }

        // Gear 2's low downshift point moved right (or left) takes the downshift curve's start with
        // it, and the new RPM is written to the gear's block.
        [Theory]
        [InlineData("tuneRight_Tapped", 16)]
        [InlineData("tuneLeft_Tapped", 14)]
        public void GearShiftLowDownshiftMovesTheCurvesStart(string handler, int rpm)
        {
            Forms.Init(null, null);
            var writes = new System.Collections.Generic.List<int[]>();
            GearData Gear() => new GearData { DLR = 15, DLT = 10, DLMR = 17, DLMT = 20, DMR = 19, DMT = 30, DMHR = 21, DMHT = 40, DHR = 23, DHT = 50,
                ULR = 25, ULT = 10, ULMR = 27, ULMT = 20, UMR = 29, UMT = 30, UMHR = 31, UMHT = 40, UHR = 33, UHT = 50 };
            var setup = new SetupTable { EngineMaxRPM = 70, Gear1Data = Gear(), Gear2Data = Gear() };
            App.SharedConnectedDevice = new ConnectedDevice { SetupTableData = setup, LimitTableData = new LimitTable() };
            HeadlessScreen.UiThread.Invoke(() =>
            {
                Application.Current = new Application();
                foreach (string key in new[] { "Primary", "LightHeaderLabelColor", "DarkHeaderLabelColor", "LightBackgroundColor", "DarkBackgroundColor" })
                    Application.Current.Resources[key] = Color.Gray;
                var page = new MyApp.Views.Graphs.GearShiftProfileGraphPage(() => { }, (a, b, c, d) => writes.Add(new int[] { a, b, c }), new BaseViewModel(), s => { }, () => { }, () => { });
                page.FindByName<Stepper>("transmissionGraphGearNumericUpDown").Value = 2;
                page.FindByName<Picker>("tunePointPicker").SelectedItem = "Downshift - Low";
                typeof(MyApp.Views.Graphs.GearShiftProfileGraphPage).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(page, new object[] { null, EventArgs.Empty });
                var down = (System.Collections.Generic.List<ChartDataPoint>)page.FindByName<Infragistics.XamarinForms.Controls.Charts.XamDataChart>("chart").Series[0].ItemsSource;
                Assert.Equal((double)rpm, down[1].X);
                Assert.Equal(down[1].X, down[0].X);
            });
            Assert.Equal(new[] { 233, 64, rpm }, writes.Last());
            Assert.Equal(rpm, setup.Gear2Data.DLR);
        }

        // Every table filled with one value; after an optional curve selection, tune-up taps on the
        // first point (mode "Easy Tune Off"); returns the page's table write, or null.
        static byte[] Tune(string pageName, SetupTable setup, byte fill, string select, int taps)
        {
            Forms.Init(null, null);
            foreach (var array in DeviceHelper.SetupArrays)
                typeof(SetupTable).GetProperty(array.Name).SetValue(setup, Enumerable.Repeat(fill, array.Length).ToArray());
            App.SharedConnectedDevice = new ConnectedDevice { SetupTableData = setup, LimitTableData = new LimitTable() };
            byte[] sent = null;
            Type type = typeof(BaseViewModel).Assembly.GetType("MyApp.Views.Graphs." + pageName);
            Page page = null;
            HeadlessScreen.UiThread.Invoke(() =>
            {
                Application.Current = new Application();
                foreach (string key in new[] { "Primary", "LightHeaderLabelColor", "DarkHeaderLabelColor", "LightBackgroundColor", "DarkBackgroundColor" })
                    Application.Current.Resources[key] = Color.Gray;
                Action flash = () => { }, none = () => { };
                Action<byte[]> graphWrite = p => sent = p;
                Action<string> setActive = s => { };
                page = (Page)(pageName == "FuelLoadGraphPage"
                    ? Activator.CreateInstance(type, flash, (Action<byte, byte, byte>)((a, b, c) => { }), graphWrite, new BaseViewModel(), setActive, none, none)
                    : Activator.CreateInstance(type, flash, graphWrite, new BaseViewModel(), setActive, none, none));
            });
            void Call(string handler) => HeadlessScreen.UiThread.Invoke(() =>
                type.GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(page, new object[] { null, EventArgs.Empty }));
            if (select != null)
                Call(select);
            for (int i = 0; i < taps; i++)
                Call("tuneUp_Tapped");
            HeadlessScreen.UiThread.WaitIdle();
            return sent;
        }
    }
}
