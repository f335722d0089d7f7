/*
 * Tests SensorsPage by building it over in-memory setup and limit tables, driving its buttons and
 * dialog controls on the headless UI thread, and comparing the recorded writes in call order. Open
 * replaces the process-wide Application.Current and App.SharedConnectedDevice, so every test here
 * changes global state; the shared xUnit collection keeps such tests from running in parallel.
 */
using MyApp.Models;
using MyApp.ViewModels;
using MyApp.Views;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace MyApp.Tests
{
    [Collection("SharedConnectedDevice")]
    public class SensorsPageTests
    {
        // A SensorsPage on the UI thread over the given tables, recording its three-part writes.
        static SensorsPage Open(SetupTable setup, LimitTable limits, List<byte[]> writes)
        {
            Forms.Init(null, null);
            SensorsPage page = null;
            HeadlessScreen.UiThread.Invoke(() =>
            {
                Application.Current = new Application();
                // The three colour keys are in place before the page's constructor runs.
                Application.Current.Resources = new ResourceDictionary { { "Primary", Color.Red }, { "LightHeaderLabelColor", Color.Red }, { "DarkHeaderLabelColor", Color.White } };
                App.SharedConnectedDevice = new ConnectedDevice { SetupTableData = setup, LimitTableData = limits };
                // Each write callback stores its three bytes as one array, so the list keeps call
                // order and can be compared whole.
                page = new SensorsPage(() => { }, (a, b, c) => writes.Add(new[] { a, b, c }), new BaseViewModel(), () => { }, () => { });
            });
            return page;
        }

        [Fact]
        public void TpsCalibrationStartsThenSavesThroughThreePartWrites()
        {
            var writes = new List<byte[]>();
            var page = Open(new SetupTable(), new LimitTable(), writes);
            // Taps and clicks run inside one UI-thread call, so the assertions inside see each
            // step's visible result before the next action.
            HeadlessScreen.UiThread.Invoke(() =>
            {
                var open = page.FindByName<Image>("activeSensorsTPSButton");
                ((TapGestureRecognizer)open.GestureRecognizers[0]).SendTapped(open);
                Assert.True(page.FindByName<ContentView>("tpsCalibrationDialog").IsVisible);
                var calibrate = page.FindByName<Button>("tpsCalibrateButton");
                // The first click starts calibration, recorded as 230,112,1, and relabels the
                // button to Save; the second saves, recorded as 230,112,3, and closes the dialog.
                calibrate.SendClicked();
                Assert.Equal("Save", calibrate.Text);
                calibrate.SendClicked();
                Assert.False(page.FindByName<ContentView>("tpsCalibrationDialog").IsVisible);
            });
            Assert.Equal(new[] { new byte[] { 230, 112, 1 }, new byte[] { 230, 112, 3 } }, writes);
        }

        [Fact]
        public void AltitudeZeroOffsetIsWrittenAtItsOwnSetupByte()
        {
            var writes = new List<byte[]>();
            var page = Open(new SetupTable { AltitudeSensorCalibrateZeroOffset = 120 }, new LimitTable { AltitudeSensorCalibrateZeroOffsetMax = 100 }, writes);
            HeadlessScreen.UiThread.Invoke(() =>
            {
                var open = page.FindByName<Image>("activeSensorsAltitudeButton");
                ((TapGestureRecognizer)open.GestureRecognizers[0]).SendTapped(open);
                Assert.True(page.FindByName<ContentView>("altitudeCalibrationDialog").IsVisible);
                // Setting the stepper value alone is enough to produce the second write, with no
                // save button involved.
                page.FindByName<Stepper>("altitudeCalibrationZeroOffsetNumericUpDown").Value = 7;
            });
            // The out-of-range offset is clamped to its maximum on opening, then the user's change is written.
            Assert.Equal(new[] { new byte[] { 230, 216, 100 }, new byte[] { 230, 216, 7 } }, writes);
            // No write may target byte 165; the offset goes only to byte 216.
            Assert.DoesNotContain(writes, w => w[1] == 165);
        }

        [Fact]
        public void FuelCalibrationClampsAndWritesTheFuelGainNotTheAirCalibration()
        {
            var writes = new List<byte[]>();
            var setup = new SetupTable { FuelPressureMode = 1, FuelSensorCalibrateRangeGain = 120, AirTemperatureSensorCalibratePercentage = 30 };
            var page = Open(setup, new LimitTable { FuelSensorCalibrateRangeGainMax = 100 }, writes);
            HeadlessScreen.UiThread.Invoke(() =>
            {
                var open = page.FindByName<Image>("activeSensorsFuelPressureButton");
                ((TapGestureRecognizer)open.GestureRecognizers[0]).SendTapped(open);
            });
            // Opening clamps the stored gain of 120 to the maximum of 100 and makes exactly one
            // write; the air-temperature percentage stays at 30.
            Assert.Equal(new[] { new byte[] { 230, 90, 100 } }, writes);
            Assert.Equal((100, 30), (setup.FuelSensorCalibrateRangeGain, setup.AirTemperatureSensorCalibratePercentage));
        }
    }
}
