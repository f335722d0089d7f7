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
            Forms.Init(null, null);
            var writes = new List<byte[]>();
            var setup = new SetupTable { FuelPressureMode = 1, FuelSensorCalibrateRangeGain = 95, FuelSensorCalibrateZeroOffset = 0, AltitudeSensorCalibrateRangeGain = 50, AltitudeSensorCalibrateZeroOffset = 30 };
            var limits = new LimitTable { FuelSensorCalibrateRangeGainMax = 90, FuelSensorCalibrateZeroOffsetMin = 10, FuelSensorCalibrateZeroOffsetMax = 20 };
            FuelPressureSensorPage page = null;
            HeadlessScreen.UiThread.Invoke(() =>
            {
                Application.Current = new Application();
                Application.Current.Resources = new ResourceDictionary { { "Primary", Color.Red }, { "LightHeaderLabelColor", Color.Red }, { "DarkHeaderLabelColor", Color.White } };
                App.SharedConnectedDevice = new ConnectedDevice { SetupTableData = setup, LimitTableData = limits };
                page = new FuelPressureSensorPage(() => { }, (a, b, c) => writes.Add(new[] { a, b, c }), new BaseViewModel(), () => { });
            });
            HeadlessScreen.UiThread.Invoke(() =>
            {
                // The page builds its screen in code, so the button is a private field, not a XAML name.
                var open = (Image)typeof(FuelPressureSensorPage).GetField("activeSensorsFuelPressureButton", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page);
                ((TapGestureRecognizer)open.GestureRecognizers[0]).SendTapped(open);
            });
            Assert.Equal(new[] { new byte[] { 230, 90, 90 }, new byte[] { 230, 61, 10 } }, writes);
            Assert.Equal((90, 10, 50, 30), (setup.FuelSensorCalibrateRangeGain, setup.FuelSensorCalibrateZeroOffset, setup.AltitudeSensorCalibrateRangeGain, setup.AltitudeSensorCalibrateZeroOffset));
        }
    }
}
