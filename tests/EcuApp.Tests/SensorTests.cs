/*
 * Runs each test as one launch through InApp. Each launch walks two or three sensor pages from
 * MainPage's Sensors menu, drives their check boxes, steppers, pickers and calibration dialogs,
 * and reads the unit's RAM or flash through Byte. A value past a stepper's range is shown at the
 * limit, and the unit gets the limit's byte. Tapping connectionStatusImage commits RAM to flash,
 * which the tests confirm by reading Flash. On return to the menu, a sensor's icon is
 * icon_done.png when the sensor was left on and icon_close.png when it was left off.
 */
using System;
using Xunit;

namespace EcuApp.Tests
{
    /// <summary>The per-sensor pages opened from MainPage's Sensors menu, two or three pages a launch.</summary>
    [Collection("app")]
    public class SensorTests
    {
        // Waits (up to 5 s) for the unit's RAM or flash byte to take the value; returns what it holds.
        static int Byte(AppSession app, int offset, int value, bool flash = false)
        {
            byte[] table = null;
            // Re-reads the chosen table on each of up to 20 passes; if the byte never takes the
            // value, the last byte read is returned, so the caller's assertion shows it.
            for (int i = 0; i < 20; i++)
            {
                table = flash ? app.Unit.Flash : app.Unit.Ram;
                if (table[offset] == value) break;
                app.Run("wait 0.25");
            }
            return table[offset];
        }

        // Connects, runs the steps, then exits from MainPage (answering Exit if asked) so that its poll
        // thread has ended before the next launch shares the app's statics.
        static void InApp(Action<AppSession> steps)
        {
            using var app = new AppSession(5);
            app.Connect();
            // The cleanup below runs even when a step fails, so a failed test still ends on
            // ConnectPage.
            try { steps(app); }
            finally
            {
                string screen = app.Run("show");
                // Up to four backs climb out of a dialog or sensor page to MainPage.
                for (int i = 0; i < 4 && !screen.Contains("== MyApp.Views.MainPage"); i++) screen = app.Run("back");
                // One more back from MainPage either exits at once or asks first; the Exit alert
                // is answered, and then the test waits up to 5 s for ConnectPage.
                if (app.Run("back").Contains("ALERT \"Exit\"")) app.Run("answer Exit");
                app.WaitFor("== MyApp.Views.ConnectPage", 5);
            }
        }

        [Fact]
        public void AirAndWaterCalibrateDisableAndSaveToFlash()
        {
            InApp(app =>
            {
                Assert.Contains("== MyApp.Views.Sensors.AirSensorPage", app.Run("tap Air Temperature Sensor"));
                Assert.Contains("airCalibrationDialog", app.Run("tap activeSensorsAirTempButton"));
                // Air resistance is stored times ten: 12.5 becomes byte 125.
                app.Run("set airNTCResistanceValueNumericUpDown 12.5");
                Assert.Equal(125, Byte(app, 50, 125));
                // 40 is held at 25.5, the top limit, stored as 255.
                Assert.Contains("airNTCResistanceValueNumericUpDown Stepper \"25.5\"", app.Run("set airNTCResistanceValueNumericUpDown 40"));
                Assert.Equal(255, Byte(app, 50, 255));
                // The hot calibration is stored as shown + 100: -10 becomes 90.
                app.Run("set airHotCalibrationValveNumericUpDown -10");
                Assert.Equal(90, Byte(app, 219, 90));
                // Done closes the dialog; unticking the sensor clears byte 7.
                app.Run("tap icon_done.png", "check activeSensorsAirTempCheckBox off");
                Assert.Equal(0, Byte(app, 7, 0));
                app.Run("tap connectionStatusImage");
                Assert.Equal(0, Byte(app, 7, 0, true));
                // The same commit also stored the calibration byte 219.
                Assert.Equal(90, app.Unit.Flash[219]);
                Assert.Contains("airSensorMenuItemIcon Image \"icon_close.png\"", app.Run("back"));

                Assert.Contains("== MyApp.Views.Sensors.WaterSensorPage", app.Run("tap Water Temperature Sensor"));
                app.Run("tap activeSensorsWaterTempButton", "set waterNTCResistanceValueNumericUpDown 8");
                // Water resistance is stored times ten: 8 becomes 80.
                Assert.Equal(80, Byte(app, 44, 80));
                // 200 is held at 155, stored as 155 + 100 = 255, the same offset of 100 used for
                // the air sensor.
                Assert.Contains("waterHotCalibrationValveNumericUpDown Stepper \"155\"", app.Run("set waterHotCalibrationValveNumericUpDown 200"));
                Assert.Equal(255, Byte(app, 218, 255));
                app.Run("tap icon_done.png", "check activeSensorsWaterTempCheckBox off");
                Assert.Equal(0, Byte(app, 6, 0));
                Assert.Contains("waterSensorMenuItemIcon Image \"icon_close.png\"", app.Run("back"));
            });
        }

        [Fact]
        public void AltitudeAndFuelPressureKeepTheirOwnCalibration()
        {
            InApp(app =>
            {
                Assert.Contains("== MyApp.Views.Sensors.AltitudeSensorPage", app.Run("tap Altitude Sensor"));
                app.Run("check activeSensorsAltitudeCheckBox on");
                Assert.Equal(1, Byte(app, 101, 1));
                Assert.Contains("altitudeCalibrationDialog", app.Run("tap activeSensorsAltitudeButton"));
                // 300 is held at 255, which is also the byte stored.
                Assert.Contains("altitudeCalibrationRangeGainNumericUpDown Stepper \"255\"", app.Run("set altitudeCalibrationRangeGainNumericUpDown 300"));
                Assert.Equal(255, Byte(app, 108, 255));
                app.Run("set altitudeCalibrationRangeGainNumericUpDown 80", "set altitudeCalibrationZeroOffsetNumericUpDown 7");
                Assert.Equal(80, Byte(app, 108, 80));
                Assert.Equal(7, Byte(app, 216, 7));
                Assert.Equal(20, app.Unit.Ram[165]); // AntiLagFuelEnrichment untouched
                app.Run("tap icon_done.png", "check activeSensorsAltitudeManualCheckbox on");
                // Ticking manual altitude changes byte 101 from 1 to 3.
                Assert.Equal(3, Byte(app, 101, 3));
                app.Run("set altitudeManualNumericUpDown 3");
                // After manual altitude 3 is set, byte 168 reads 255.
                Assert.Equal(255, Byte(app, 168, 255));
                Assert.Contains("altitudeSensorMenuItemIcon Image \"icon_done.png\"", app.Run("back"));

                Assert.Contains("== MyApp.Views.Sensors.FuelPressureSensorPage", app.Run("tap Fuel Pressure Sensor"));
                app.Run("check activeSensorsFuelPressureCheckBox on", "check activeSensorsFuelPressureShowGraphCheckBox on");
                // Ticking the sensor and its graph box together makes byte 88 read 2.
                Assert.Equal(2, Byte(app, 88, 2));
                string dialog = app.Run("tap activeSensorsFuelPressureButton");
                Assert.Contains("fuelCalibrationRangeGainNumericUpDown Stepper \"100\"", dialog);
                // The dialog shows the gain at 100 and a live fuel pressure reading.
                Assert.Contains("Fuel Pressure: ", dialog);
                app.Run("set fuelCalibrationZeroOffsetNumericUpDown 5", "tap icon_done.png");
                Assert.Equal(5, Byte(app, 61, 5));
                app.Run("tap connectionStatusImage");
                Assert.Equal(5, Byte(app, 61, 5, true));
                // One commit stores every change made since launch, so flash also holds the
                // altitude page's 80 and 7 and byte 88's 2.
                Assert.Equal(new byte[] { 2, 80, 7 }, new[] { app.Unit.Flash[88], app.Unit.Flash[108], app.Unit.Flash[216] });
                Assert.Contains("fuelpressureSensorMenuItemIcon Image \"icon_done.png\"", app.Run("back"));
            });
        }

        [Fact]
        public void MapAndDualMapSwitch()
        {
            InApp(app =>
            {
                Assert.Contains("== MyApp.Views.Sensors.MapSensorPage", app.Run("tap MAP Sensor"));
                Assert.Contains("mapCalibrationDialog", app.Run("tap activeSensorsMapButton"));
                app.Run("set mapCalibrationZeroOffsetNumericUpDown 9");
                Assert.Equal(9, Byte(app, 215, 9));
                Assert.Equal(30, app.Unit.Ram[164]); // AntiLagSparkTiming untouched
                app.Run("set mapCalibrationRangeGainNumericUpDown 120", "tap icon_done.png");
                // The range gain is sent once the dialog is closed with Done, and then reads 120.
                Assert.Equal(120, Byte(app, 52, 120));
                // 9 is held at 7, stored times ten as 70.
                Assert.Contains("engineConfigurationMapRangeNumericUpDown Stepper \"7\"", app.Run("set engineConfigurationMapRangeNumericUpDown 9"));
                Assert.Equal(70, Byte(app, 83, 70));
                app.Run("check activeSensorsMapFilteredCheckbox on");
                // Byte 9 reads 0 when off, 1 when on, and 2 when on and filtered.
                Assert.Equal(2, Byte(app, 9, 2));
                app.Run("check activeSensorsMapCheckBox off");
                Assert.Equal(0, Byte(app, 9, 0));
                // Ticked again, the sensor is unfiltered, and the Filtered box shows it.
                Assert.Contains("activeSensorsMapFilteredCheckbox CheckBox \"off\"", app.Run("check activeSensorsMapCheckBox on"));
                Assert.Equal(1, Byte(app, 9, 1));
                app.Run("check activeSensorsMapCheckBox off");
                Assert.Equal(0, Byte(app, 9, 0));
                Assert.Contains("mapSensorMenuItemIcon Image \"icon_close.png\"", app.Run("back"));

                Assert.Contains("== MyApp.Views.Sensors.DualMapSwitchSensorPage", app.Run("tap Dual Map Switch"));
                // Ticking the dual map switch raises a WARNING alert; once it is answered Ok, byte
                // 13 becomes 1.
                Assert.Contains("ALERT \"WARNING\"", app.Run("check activeSensorsDualMapSwitchCheckBox on"));
                app.Run("answer Ok");
                Assert.Equal(1, Byte(app, 13, 1));
                // 9 is held at 4, which is also the byte stored.
                Assert.Contains("mapNoNumericUpDown Stepper \"4\"", app.Run("set mapNoNumericUpDown 9"));
                Assert.Equal(4, Byte(app, 73, 4));
                app.Run("pick dualMapLocationComboBox Cam Home Input");
                // "Cam Home Input" is stored as 2 at byte 158.
                Assert.Equal(2, Byte(app, 158, 2));
                app.Run("tap connectionStatusImage");
                Assert.Equal(2, Byte(app, 158, 2, true));
                // Flash also holds the MAP page's zero offset 9 and range 70, committed together
                // with the dual map bytes.
                Assert.Equal(new byte[] { 1, 9, 70 }, new[] { app.Unit.Flash[13], app.Unit.Flash[215], app.Unit.Flash[83] });
                Assert.Contains("dualMapSwitchSensorMenuItemIcon Image \"icon_done.png\"", app.Run("back"));
            });
        }

        [Fact]
        public void CamsAndPot()
        {
            InApp(app =>
            {
                Assert.Contains("== MyApp.Views.Sensors.Cam1SensorPage", app.Run("tap Cam 1 Sensor"));
                // Ticking the box asks for confirmation; Ok sets byte 115 to 1.
                app.Run("check activeSensorsCam1CheckBox on", "answer Ok");
                Assert.Equal(1, Byte(app, 115, 1));
                app.Run("tap activeSensorsCam1Button");
                // The button's question, answered Ok, turns the orientation to Rising, and byte
                // 115 then reads 2.
                Assert.Contains("Orientation - [Rising]", app.Run("answer Ok"));
                Assert.Equal(2, Byte(app, 115, 2));
                Assert.Contains("cam1SensorMenuItemIcon Image \"icon_done.png\"", app.Run("back"));

                Assert.Contains("== MyApp.Views.Sensors.Cam2SensorPage", app.Run("tap Cam 2 Sensor"));
                app.Run("check activeSensorsCam2CheckBox on");
                // Cancel leaves Cam 2 unticked; only after Ok does byte 116 read 1.
                Assert.Contains("activeSensorsCam2CheckBox CheckBox \"off\"", app.Run("answer Cancel"));
                app.Run("check activeSensorsCam2CheckBox on", "answer Ok");
                Assert.Equal(1, Byte(app, 116, 1));
                app.Run("tap connectionStatusImage");
                Assert.Equal(1, Byte(app, 116, 1, true));
                // The commit also stored Cam 1's byte 115 as 2.
                Assert.Equal(2, app.Unit.Flash[115]);
                Assert.Contains("cam2SensorMenuItemIcon Image \"icon_done.png\"", app.Run("back"));

                // POT's page hides its picker while the POT is off; the TPS Sensor page turns it on.
                app.Run("tap TPS Sensor", "check activeSensorsTuningPotCheckBox on", "back");
                // Ticking the POT box on the TPS page sets byte 14 to 1.
                Assert.Equal(1, Byte(app, 14, 1));
                Assert.Contains("== MyApp.Views.Sensors.POTSensorPage", app.Run("tap POT"));
                // Picking type 2 needs an Ok before byte 14 reads 2.
                app.Run("pick tuningPOTTypeComboBox 2", "answer Ok");
                Assert.Equal(2, Byte(app, 14, 2));
                // 300 is held at 255, which is also the byte stored.
                Assert.Contains("potRegisterNumericUpDown Stepper \"255\"", app.Run("set potRegisterNumericUpDown 300"));
                Assert.Equal(255, Byte(app, 98, 255));
            });
        }
    }
}
