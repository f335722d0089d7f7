using MyApp.Models;
using MyApp.ViewModels;
using MyApp.Views.Sensors;
using System.Collections.Generic;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace MyApp.Tests
{
    [Collection("SharedConnectedDevice")]
    public class SensorTests
    {
        // Opening the fuel calibration pulls stored fuel values outside the fuel limits to the nearest
        // limit and writes them back (90 gain, 61 zero offset); the altitude calibration is not touched.
        [Fact]
        public void FuelCalibrationClampsTheFuelValuesToTheFuelLimits()
        {
            var writes = new List<byte[]>();
            var setup = new SetupTable { FuelPressureMode = 1, FuelSensorCalibrateRangeGain = 95, FuelSensorCalibrateZeroOffset = 0, AltitudeSensorCalibrateRangeGain = 50, AltitudeSensorCalibrateZeroOffset = 30 };
            var limits = new LimitTable { FuelSensorCalibrateRangeGainMax = 90, FuelSensorCalibrateZeroOffsetMin = 10, FuelSensorCalibrateZeroOffsetMax = 20 };
            var page = Build(setup, limits, () => new FuelPressureSensorPage(() => { }, (a, b, c) => writes.Add(new[] { a, b, c }), new BaseViewModel(), () => { }));
            HeadlessScreen.UiThread.Invoke(() =>
            {
                // The page builds its screen in code, so the button is a private field, not a XAML name.
                var open = (Image)typeof(FuelPressureSensorPage).GetField("activeSensorsFuelPressureButton", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page);
                ((TapGestureRecognizer)open.GestureRecognizers[0]).SendTapped(open);
            });
            Assert.Equal(new[] { new byte[] { 230, 90, 90 }, new byte[] { 230, 61, 10 } }, writes);
            Assert.Equal((90, 10, 50, 30), (setup.FuelSensorCalibrateRangeGain, setup.FuelSensorCalibrateZeroOffset, setup.AltitudeSensorCalibrateRangeGain, setup.AltitudeSensorCalibrateZeroOffset));
        }

        // A page built on the UI thread over the given tables.
        static T Build<T>(SetupTable setup, LimitTable limits, System.Func<T> create) where T : Page
        {
            Forms.Init(null, null);
            T page = null;
            HeadlessScreen.UiThread.Invoke(() =>
            {
                Application.Current = new Application();
                Application.Current.Resources = new ResourceDictionary { { "Primary", Color.Red }, { "LightHeaderLabelColor", Color.Red }, { "DarkHeaderLabelColor", Color.White } };
                App.SharedConnectedDevice = new ConnectedDevice { SetupTableData = setup, LimitTableData = limits };
                page = create();
            });
            HeadlessScreen.UiThread.WaitIdle();
            return page;
        }

        // Mode limits of 0..1 leave the graph mode (2) out of reach: the graph box stays hidden with the sensor on.
        [Fact]
        public void FuelPressureGraphBoxStaysHiddenWhenTheModeStopsAtOne()
        {
            var page = Build(new SetupTable { FuelPressureMode = 1 }, new LimitTable { FuelPressureModeMin = 0, FuelPressureModeMax = 1 },
                () => new FuelPressureSensorPage(() => { }, (a, b, c) => { }, new BaseViewModel(), () => { }));
            var graph = (CheckBox)typeof(FuelPressureSensorPage).GetField("activeSensorsFuelPressureShowGraphCheckBox", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page);
            Assert.False(graph.IsVisible);
        }

        // With the sensor type not offered (255/255), the temperature and gear rows still show the unit's values.
        [Fact]
        public void OilTemperatureRowsAreFilledWhenTheTypePickerIsHidden()
        {
            var page = Build(new SetupTable { OverheatTemperature = 130, HighTemperatureMaxGear = 3 }, new LimitTable { OilTemperature1SensorTypeIDMin = 255, OilTemperature1SensorTypeIDMax = 255 },
                () => new OilTemperature1SensorPage(() => { }, (a, b, c, d) => { }, new BaseViewModel(), () => { }, () => { }, () => { }));
            Assert.Equal((90.0, 3.0), (page.FindByName<Stepper>("overheatTemperatureNumericUpDown").Value, page.FindByName<Stepper>("highTemperatureMaxGearNumericUpDown").Value));
        }

        // A reload that moves the dual map from software (maps 1..4) to a hardware input shows the unit's map number.
        [Fact]
        public void DualMapReloadShowsAMapNumberOutsideTheSoftwareRange()
        {
            var setup = new SetupTable { DualMapSwitch = 1, DualMapLocation = 0, MapNumber = 2 };
            var page = Build(setup, new LimitTable(), () => new DualMapSwitchSensorPage(() => { }, (a, b, c) => { }, new BaseViewModel(), () => { }));
            setup.DualMapLocation = 1;
            setup.MapNumber = 7;
            HeadlessScreen.UiThread.Invoke(page.buildPage);
            HeadlessScreen.UiThread.WaitIdle();
            Assert.Equal(7, page.FindByName<Stepper>("mapNoNumericUpDown").Value);
        }
    }
}
