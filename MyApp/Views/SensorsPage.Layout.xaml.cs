/*
 * Sets the visibility, labels and icons of the sensors page's controls from the connected device's
 * limit table and setup table, both reached through App.SharedConnectedDevice, and opens the
 * per-sensor calibration dialogs. Each Set…Layout method reads one sensor's check box or setup
 * mode and shows or hides that sensor's extra controls. The calibration tap handlers clamp a
 * stored setup value into its limit range, send any corrected value to the device through
 * ThreePartWriteCallback, and then show a dialog. Those handlers share the loadCompleted flag with
 * the TPS handler, and every method except flashWrite_Tapped reports exceptions to App Center
 * Crashes and swallows them.
 */
using System;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;
using Microsoft.AppCenter.Analytics;
using Infragistics.XF.Gauges;

namespace MyApp.Views
{
    public partial class SensorsPage : ContentPage
    {
        /// <summary>
        /// Shows or hides the TPS graph option, the TPS calibration button and the idle-control
        /// group, depending on whether the TPS check box is ticked and on the device limits.
        /// </summary>
        public void SetTpsSensorLayout()
        {
            try
            {
                if (activeSensorsTPSCheckBox.IsChecked)
                {
                    // The graph check box is shown only when TPSSensorModeMax is exactly 2. For
                    // example, a maximum of 1 or 3 hides it.
                    if (App.SharedConnectedDevice.LimitTableData.TPSSensorModeMax == 2) { activeSensorsTPSShowGraphCheckbox.IsVisible = true; }
                    else { activeSensorsTPSShowGraphCheckbox.IsVisible = false; }

                    activeSensorsTPSButton.IsVisible = true;

                    // Taken as a whole, this test shows the idle-control group when
                    // IdleControlTypeIDMax is not 255 or when it differs from
                    // IdleControlTypeIDMin. A Min of 255 with a Max of 255 is the only pair that
                    // hides it.
                    if ((App.SharedConnectedDevice.LimitTableData.IdleControlTypeIDMin == App.SharedConnectedDevice.LimitTableData.IdleControlTypeIDMin && App.SharedConnectedDevice.LimitTableData.IdleControlTypeIDMax != 255) || (App.SharedConnectedDevice.LimitTableData.IdleControlTypeIDMax != App.SharedConnectedDevice.LimitTableData.IdleControlTypeIDMin))
                    { idleControlGroupBox.IsVisible = true; }
                    else { idleControlGroupBox.IsVisible = false; }

                }
                else
                {
                    // With TPS unticked, all three dependent controls are hidden without reading
                    // the limit table.
                    activeSensorsTPSShowGraphCheckbox.IsVisible = false;
                    idleControlGroupBox.IsVisible = false;
                    activeSensorsTPSButton.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                // The exception is reported and swallowed, so any visibility already set before
                // the failure stays as it is.
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Ties the filtered-MAP option's visibility directly to the MAP check box and reads
        /// nothing from the device.
        /// </summary>
        public void SetMapSensorLayout()
        {
            try
            {
                if (activeSensorsMapCheckBox.IsChecked)
                {
                    activeSensorsMapFilteredCheckbox.IsVisible = true;
                }
                else
                {
                    activeSensorsMapFilteredCheckbox.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Shows the lambda configuration group whenever lambda is ticked. The graph option is
        /// shown as well unless the limits are exactly Min 0 and Max 1; Min 1 with Max 1, or Min 0
        /// with Max 2, both show it.
        /// </summary>
        public void SetLambdaSensorLayout()
        {
            try
            {
                if (activeSensorsLambdaCheckBox.IsChecked)
                {
                    lambdaConfigurationGroup.IsVisible = true;
                    // The graph option stays hidden while the limits keep the mode within 0..1.
                    activeSensorsLambdaShowGraphCheckBox.IsVisible = !(App.SharedConnectedDevice.LimitTableData.LambdaSensorModeMin == 0 && App.SharedConnectedDevice.LimitTableData.LambdaSensorModeMax == 1);
                }
                else
                {
                    lambdaConfigurationGroup.IsVisible = false;
                    activeSensorsLambdaShowGraphCheckBox.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Shows the water-temperature calibration button only when the sensor is ticked and its
        /// calibrate-percentage limits are not both 255.
        /// </summary>
        public void SetWaterCompensationSensorLayout()
        {
            try
            {
                if (activeSensorsWaterTempCheckBox.IsChecked)
                {
                    // Both limits must equal 255 to hide the button. A Min of 255 with a Max of
                    // 100 still shows it.
                    if (App.SharedConnectedDevice.LimitTableData.WaterTemperatureSensorCalibratePercentageMax == 255 && App.SharedConnectedDevice.LimitTableData.WaterTemperatureSensorCalibratePercentageMin == 255) 
                    { activeSensorsWaterTempButton.IsVisible = false; }
                    else { activeSensorsWaterTempButton.IsVisible = true; }
                }
                else
                {
                    activeSensorsWaterTempButton.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Applies the same rule as the water-temperature layout, using the air-temperature
        /// calibrate-percentage limits and button.
        /// </summary>
        public void SetAirTemperatureSensorLayout()
        {
            try
            {
                if (activeSensorsAirTempCheckBox.IsChecked)
                {
                    // Hidden only when both air limits are 255. If only one of them is 255, the
                    // button stays visible.
                    if (App.SharedConnectedDevice.LimitTableData.AirTemperatureSensorCalibratePercentageMax == 255 && App.SharedConnectedDevice.LimitTableData.AirTemperatureSensorCalibratePercentageMin == 255)
                    { activeSensorsAirTempButton.IsVisible = false; }
                    else { activeSensorsAirTempButton.IsVisible = true; }
                }
                else
                {
                    activeSensorsAirTempButton.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Sets the fuel pressure group, calibration button and graph option. Whether the fuel
        /// check box is itself visible is checked before whether it is ticked.
        /// </summary>
        public void SetFuelPressureSensorLayout()
        {
            try
            {
                // A hidden fuel check box hides every dependent control, even if its IsChecked is
                // still true.
                if(activeSensorsFuelPressureCheckBox.IsVisible == false)
                {
                    fuelSensorGroupBox.IsVisible = false;
                    activeSensorsFuelPressureButton.IsVisible = false;
                    activeSensorsFuelPressureShowGraphCheckBox.IsVisible = false;
                }
                else if (activeSensorsFuelPressureCheckBox.IsChecked)
                {
                    if (activeSensorsFuelPressureCheckBox.IsVisible == true)
                    {
                        fuelSensorGroupBox.IsVisible = true;
                        // As with the temperature sensors, the calibration button is hidden only
                        // when both range-gain limits are 255.
                        if (App.SharedConnectedDevice.LimitTableData.FuelSensorCalibrateRangeGainMax == 255 && App.SharedConnectedDevice.LimitTableData.FuelSensorCalibrateRangeGainMin == 255)
                        { activeSensorsFuelPressureButton.IsVisible = false; }
                        else { activeSensorsFuelPressureButton.IsVisible = true; }

                        // The graph option stays hidden while the limits keep the mode within 0..1.
                        activeSensorsFuelPressureShowGraphCheckBox.IsVisible = !(App.SharedConnectedDevice.LimitTableData.FuelPressureModeMin == 0 && App.SharedConnectedDevice.LimitTableData.FuelPressureModeMax == 1);
                    }
                    else
                    {
                        fuelSensorGroupBox.IsVisible = false;
                        fuelSensorGroupBox.IsVisible = false;
                        activeSensorsFuelPressureButton.IsVisible = false;
                        activeSensorsFuelPressureShowGraphCheckBox.IsVisible = false;
                    }
                }
                else
                {
                    // An unticked but visible fuel check box hides the same three controls as the
                    // hidden case.
                    fuelSensorGroupBox.IsVisible = false;
                    activeSensorsFuelPressureButton.IsVisible = false;
                    activeSensorsFuelPressureShowGraphCheckBox.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Reads only SetupTableData.POTSelectionType, not a check box. The tuning-pot type combo
        /// box and register control appear only for the value 1.
        /// </summary>
        public void SetTuningPotSensorLayout()
        {
            try
            {
                // Any value other than 1, including 0, hides both controls.
                if(App.SharedConnectedDevice.SetupTableData.POTSelectionType == 1)
                {
                    tuningPOTTypeComboBox.IsVisible = true;
                    potRegisterNumericUpDown.IsVisible = true;
                }
                else
                {
                    tuningPOTTypeComboBox.IsVisible = false;
                    potRegisterNumericUpDown.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Sets the crank trigger row from SetupTableData.CrankTDCSensorMode, picking the arrow
        /// icon and the edge text on the label.
        /// </summary>
        public void SetTriggerSensorLayout()
        {
            try
            {
                switch (App.SharedConnectedDevice.SetupTableData.CrankTDCSensorMode)
                {
                    // Mode 1 shows the down-arrow icon and the "[Falling]" label; mode 2 shows the
                    // up-arrow icon and "[Rising]".
                    case 1:
                        activeSensorsTriggerTestCheckBox.IsVisible = true;
                        activeSensorsTriggerButton.IsVisible = true;
                        activeSensorsTriggerButton.Source = "icon_greenarrowdown.png";
                        activeSensorsTriggerLabel.Text = "Crank(TDC) - [Falling]";
                        break;
                    case 2:
                        activeSensorsTriggerTestCheckBox.IsVisible = true;
                        activeSensorsTriggerButton.IsVisible = true;
                        activeSensorsTriggerButton.Source = "icon_greenarrowup.png";
                        activeSensorsTriggerLabel.Text = "Crank(TDC) - [Rising]";
                        break;
                    // Any other mode hides the test check box and the button and restores the
                    // plain label. The button's image source is left as it was, but it is not
                    // visible.
                    default:
                        activeSensorsTriggerTestCheckBox.IsVisible = false;
                        activeSensorsTriggerButton.IsVisible = false;
                        activeSensorsTriggerLabel.Text = "Crank (TDC)";
                        break;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Sets the altitude compensation option and the aspiration-type combo box while the
        /// altitude sensor is ticked.
        /// </summary>
        public void SetAltitudeSensorLayout()
        {
            try
            {
                if (activeSensorsAltitudeCheckBox.IsChecked)
                {
                    // The compensate check box appears only when AltitudeSelectionTypeMax is
                    // exactly 2.
                    if (App.SharedConnectedDevice.LimitTableData.AltitudeSelectionTypeMax == 2)
                    { activeSensorsAltitudeCompensateCheckbox.IsVisible = true; }
                    else
                    { activeSensorsAltitudeCompensateCheckbox.IsVisible = false; }

                    // Unlike the other limit checks, a single aspiration limit equal to 255 is
                    // enough to hide the combo box.
                    if (App.SharedConnectedDevice.LimitTableData.AspirationTypeIDMin == 255 || App.SharedConnectedDevice.LimitTableData.AspirationTypeIDMax == 255)
                    { aspirationTypeComboBox.IsVisible = false; }
                    else 
                    { aspirationTypeComboBox.IsVisible = true; }
                }
                else
                {
                    aspirationTypeComboBox.IsVisible = false;
                    activeSensorsAltitudeCompensateCheckbox.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Controls only the battery graph option. While battery is ticked, it uses the same Min 0
        /// / Max 1 rule as lambda and fuel pressure.
        /// </summary>
        public void SetBatterySensorLayout()
        {
            try
            {
                if (activeSensorsBatteryCheckBox.IsChecked)
                {
                    // The graph option stays hidden while the limits keep the mode within 0..1.
                    activeSensorsBatteryShowGraphCheckBox.IsVisible = !(App.SharedConnectedDevice.LimitTableData.BatterySensorModeMin == 0 && App.SharedConnectedDevice.LimitTableData.BatterySensorModeMax == 1);
                }
                else
                {
                    activeSensorsBatteryShowGraphCheckBox.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Sets the cam home row's edge icon, its label and the home-teeth group from the home
        /// check box, CamHomeSensorMode and the home-teeth limits.
        /// </summary>
        public void SetHomeSensorLayout()
        {
            try
            {
                if (activeSensorsHomeCheckBox.IsChecked)
                {
                    // Modes 1 and 2 choose falling or rising. For any other mode, neither branch
                    // runs, so the icon and label keep whatever values they last had.
                    if (App.SharedConnectedDevice.SetupTableData.CamHomeSensorMode == 1)
                    {
                        activeSensorsHomeButton.Source = "icon_greenarrowdown.png";
                        activeSensorsHomeLabel.Text = "Cam (Home) - [Falling]";
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.CamHomeSensorMode == 2)
                    {
                        activeSensorsHomeButton.Source = "icon_greenarrowup.png";
                        activeSensorsHomeLabel.Text = "Cam (Home) - [Rising]";
                    }

                    // The home button is made visible whenever the box is ticked, whatever
                    // CamHomeSensorMode holds.
                    activeSensorsHomeButton.IsVisible = true;

                    // The home-teeth group is hidden only when both HomeTeeth limits are 255.
                    if (App.SharedConnectedDevice.LimitTableData.HomeTeethMax == 255 && App.SharedConnectedDevice.LimitTableData.HomeTeethMin == 255)
                    { homeTeethGroupBox.IsVisible = false; }
                    else { homeTeethGroupBox.IsVisible = true; }
                }
                else
                {
                    // Unticking resets the label to its plain text and hides both the button and
                    // the teeth group.
                    activeSensorsHomeButton.IsVisible = false;
                    activeSensorsHomeLabel.Text = "Cam (Home)";
                    homeTeethGroupBox.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Same mode-to-icon mapping as the crank trigger row, read from Cam1LevelInputMode: 1 is
        /// falling, 2 is rising, and anything else hides the button.
        /// </summary>
        public void SetCam1SensorLayout()
        {
            try
            {
                switch (App.SharedConnectedDevice.SetupTableData.Cam1LevelInputMode)
                {
                    case 1:
                        activeSensorsCam1Button.IsVisible = true;
                        activeSensorsCam1Button.Source = "icon_greenarrowdown.png";
                        activeSensorsCam1Label.Text = "Cam 1 - [Falling]";
                        break;
                    case 2:
                        activeSensorsCam1Button.IsVisible = true;
                        activeSensorsCam1Button.Source = "icon_greenarrowup.png";
                        activeSensorsCam1Label.Text = "Cam 1 - [Rising]";
                        break;
                    default:
                        activeSensorsCam1Button.IsVisible = false;
                        activeSensorsCam1Label.Text = "Cam 1";
                        break;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Same as the Cam 1 layout, but reads Cam2LevelInputMode and updates the Cam 2 button and
        /// label.
        /// </summary>
        public void SetCam2SensorLayout()
        {
            try
            {
                switch (App.SharedConnectedDevice.SetupTableData.Cam2LevelInputMode)
                {
                    case 1:
                        activeSensorsCam2Button.IsVisible = true;
                        activeSensorsCam2Button.Source = "icon_greenarrowdown.png";
                        activeSensorsCam2Label.Text = "Cam 2 - [Falling]";
                        break;
                    case 2:
                        activeSensorsCam2Button.IsVisible = true;
                        activeSensorsCam2Button.Source = "icon_greenarrowup.png";
                        activeSensorsCam2Label.Text = "Cam 2 - [Rising]";
                        break;
                    default:
                        activeSensorsCam2Button.IsVisible = false;
                        activeSensorsCam2Label.Text = "Cam 2";
                        break;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Forwards the tap straight to FlashWriteCallback, with no loadCompleted check and no
        /// exception handler of its own.
        /// </summary>
        void flashWrite_Tapped(System.Object sender, System.EventArgs e)
        {
            FlashWriteCallback();
        }

        /// <summary>
        /// Opens the TPS calibration dialog and resets its calibration state so that every opening
        /// starts from the "Calibrate" step.
        /// </summary>
        void activeSensorsTPSButton_Tapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                // The tap is ignored while loadCompleted is false. The other calibration handlers
                // clear this flag while they fill their dialogs and set it again when they finish.
                if(loadCompleted == true)
                {
                    tpsCalibrateButton.Text = "Calibrate";
                    calibrationStarted = false;
                    updateMinValue = false;

                    minLabel.IsVisible = false;
                    maxLabel.IsVisible = false;

                    // TPSOperation 1 shows falling and 0 shows rising. Any other value leaves the
                    // polarity label and icon as they were.
                    if (App.SharedConnectedDevice.SetupTableData.TPSOperation == 1)
                    {
                        tpsPolarityLabel.Text = "[Falling]";
                        tpsPolarityImageButton.Source = "icon_greenarrowdown.png";
                    }
                    else if(App.SharedConnectedDevice.SetupTableData.TPSOperation == 0)
                    {
                        tpsPolarityLabel.Text = "[Rising]";
                        tpsPolarityImageButton.Source = "icon_greenarrowup.png";
                    }
                    // The start time is recorded just before the dialog is shown, so it marks the
                    // moment this calibration session opened.
                    calibrationStartTime = DateTime.Now;
                    tpsCalibrationDialog.IsVisible = true;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Loads the MAP range-gain and zero-offset values into the calibration dialog. Each value
        /// is clamped into its limit range, and the device is updated when clamping changes it.
        /// </summary>
        void activeSensorsMapButton_Tapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                // loadCompleted stays false until the dialog is shown. If an exception is thrown
                // first, the catch does not restore it, and the TPS button then ignores taps.
                loadCompleted = false;
                // Clamping example: with limits 10..50 and a stored gain of 60, the control shows
                // 50, the setup table stores 50 and 50 is written. A stored value of 30 is only
                // displayed, and nothing is sent.
                if (App.SharedConnectedDevice.SetupTableData.MapSensorCalibrateRangeGain < App.SharedConnectedDevice.LimitTableData.MapSensorCalibrateRangeGainMin)
                {
                    mapCalibrationRangeGainNumericUpDown.Value = App.SharedConnectedDevice.LimitTableData.MapSensorCalibrateRangeGainMin;
                    App.SharedConnectedDevice.SetupTableData.MapSensorCalibrateRangeGain = Convert.ToInt32(mapCalibrationRangeGainNumericUpDown.Value);
                    // The value is cast to byte in an unchecked context, so only its low 8 bits
                    // are sent. A limit of 300 would be written as 44.
                    ThreePartWriteCallback(0xE6, 0x34, (byte)App.SharedConnectedDevice.SetupTableData.MapSensorCalibrateRangeGain);
                }
                else if (App.SharedConnectedDevice.SetupTableData.MapSensorCalibrateRangeGain > App.SharedConnectedDevice.LimitTableData.MapSensorCalibrateRangeGainMax)
                {
                    mapCalibrationRangeGainNumericUpDown.Value = App.SharedConnectedDevice.LimitTableData.MapSensorCalibrateRangeGainMax;
                    App.SharedConnectedDevice.SetupTableData.MapSensorCalibrateRangeGain = Convert.ToInt32(mapCalibrationRangeGainNumericUpDown.Value);
                    ThreePartWriteCallback(0xE6, 0x34, (byte)App.SharedConnectedDevice.SetupTableData.MapSensorCalibrateRangeGain);
                }
                else
                {
                    // A value that is already in range is only displayed and is not written back
                    // to the device.
                    mapCalibrationRangeGainNumericUpDown.Value = (double)App.SharedConnectedDevice.SetupTableData.MapSensorCalibrateRangeGain;
                }
                // The gain control's bounds are applied after its value is set, and they are set
                // whatever the limits are.
                mapCalibrationRangeGainNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.MapSensorCalibrateRangeGainMin;
                mapCalibrationRangeGainNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.MapSensorCalibrateRangeGainMax;


                // When both zero-offset limits are 255, the control is hidden and no clamping or
                // write happens for the offset.
                if (App.SharedConnectedDevice.LimitTableData.MapSensorCalibrateZeroOffsetMin == 255 && App.SharedConnectedDevice.LimitTableData.MapSensorCalibrateZeroOffsetMax == 255)
                {
                    mapCalibrationZeroOffsetNumericUpDown.IsVisible = false;
                }
                else
                {
                    if (App.SharedConnectedDevice.SetupTableData.MapSensorCalibrateZeroOffset < App.SharedConnectedDevice.LimitTableData.MapSensorCalibrateZeroOffsetMin)
                    {
                        mapCalibrationZeroOffsetNumericUpDown.Value = App.SharedConnectedDevice.LimitTableData.MapSensorCalibrateZeroOffsetMin;
                        App.SharedConnectedDevice.SetupTableData.MapSensorCalibrateZeroOffset = Convert.ToInt32(mapCalibrationZeroOffsetNumericUpDown.Value);
                        ThreePartWriteCallback(0xE6, 0xD7, (byte)App.SharedConnectedDevice.SetupTableData.MapSensorCalibrateZeroOffset);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.MapSensorCalibrateZeroOffset > App.SharedConnectedDevice.LimitTableData.MapSensorCalibrateZeroOffsetMax)
                    {
                        mapCalibrationZeroOffsetNumericUpDown.Value = App.SharedConnectedDevice.LimitTableData.MapSensorCalibrateZeroOffsetMax;
                        App.SharedConnectedDevice.SetupTableData.MapSensorCalibrateZeroOffset = Convert.ToInt32(mapCalibrationZeroOffsetNumericUpDown.Value);
                        ThreePartWriteCallback(0xE6, 0xD7, (byte)App.SharedConnectedDevice.SetupTableData.MapSensorCalibrateZeroOffset);
                    }
                    else
                    {
                        mapCalibrationZeroOffsetNumericUpDown.Value = (double)App.SharedConnectedDevice.SetupTableData.MapSensorCalibrateZeroOffset;
                    }
                    mapCalibrationZeroOffsetNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.MapSensorCalibrateZeroOffsetMin;
                    mapCalibrationZeroOffsetNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.MapSensorCalibrateZeroOffsetMax;
                }


                // The dialog is shown only after both controls are filled, and then the flag is
                // restored.
                mapCalibrationDialog.IsVisible = true;
                loadCompleted = true;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Loads and clamps the water-temperature calibrate percentage in the same way as the MAP
        /// gain, using a different second argument to ThreePartWriteCallback.
        /// </summary>
        void activeSensorsWaterTempButton_Tapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                // Cleared during loading and restored at the end; a failure part way through
                // leaves it false.
                loadCompleted = false;
                if (App.SharedConnectedDevice.SetupTableData.WaterTemperatureSensorCalibratePercentage < App.SharedConnectedDevice.LimitTableData.WaterTemperatureSensorCalibratePercentageMin)
                {
                    waterCalibrationValveNumericUpDown.Value = App.SharedConnectedDevice.LimitTableData.WaterTemperatureSensorCalibratePercentageMin;
                    App.SharedConnectedDevice.SetupTableData.WaterTemperatureSensorCalibratePercentage = Convert.ToInt32(waterCalibrationValveNumericUpDown.Value);
                    ThreePartWriteCallback(0xE6, 0x2C, (byte)App.SharedConnectedDevice.SetupTableData.WaterTemperatureSensorCalibratePercentage);
                }
                else if (App.SharedConnectedDevice.SetupTableData.WaterTemperatureSensorCalibratePercentage > App.SharedConnectedDevice.LimitTableData.WaterTemperatureSensorCalibratePercentageMax)
                {
                    waterCalibrationValveNumericUpDown.Value = App.SharedConnectedDevice.LimitTableData.WaterTemperatureSensorCalibratePercentageMax;
                    App.SharedConnectedDevice.SetupTableData.WaterTemperatureSensorCalibratePercentage = Convert.ToInt32(waterCalibrationValveNumericUpDown.Value);
                    ThreePartWriteCallback(0xE6, 0x2C, (byte)App.SharedConnectedDevice.SetupTableData.WaterTemperatureSensorCalibratePercentage);
                }
                else
                {
                    waterCalibrationValveNumericUpDown.Value = (double)App.SharedConnectedDevice.SetupTableData.WaterTemperatureSensorCalibratePercentage;
                }

                // With equal limits, the control is disabled and its Minimum and Maximum are not
                // updated. The clamp above has already forced the value to that single limit, so
                // Min = Max = 40 stores and writes 40 whenever the stored value differs.
                if (App.SharedConnectedDevice.LimitTableData.WaterTemperatureSensorCalibratePercentageMin == App.SharedConnectedDevice.LimitTableData.WaterTemperatureSensorCalibratePercentageMax)
                {
                    waterCalibrationValveNumericUpDown.IsEnabled = false;
                }
                else
                {
                    waterCalibrationValveNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.WaterTemperatureSensorCalibratePercentageMin;
                    waterCalibrationValveNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.WaterTemperatureSensorCalibratePercentageMax;
                }

                // The dialog is shown after the value and the bounds or enabled state are set.
                waterCalibrationDialog.IsVisible = true;
                loadCompleted = true;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Mirrors the water-temperature handler for the air-temperature calibrate percentage, its
        /// control and its dialog.
        /// </summary>
        void activeSensorsAirTempButton_Tapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                loadCompleted = false;
                if (App.SharedConnectedDevice.SetupTableData.AirTemperatureSensorCalibratePercentage < App.SharedConnectedDevice.LimitTableData.AirTemperatureSensorCalibratePercentageMin)
                {
                    airCalibrationValveNumericUpDown.Value = App.SharedConnectedDevice.LimitTableData.AirTemperatureSensorCalibratePercentageMin;
                    App.SharedConnectedDevice.SetupTableData.AirTemperatureSensorCalibratePercentage = Convert.ToInt32(airCalibrationValveNumericUpDown.Value);
                    ThreePartWriteCallback(0xE6, 0x32, (byte)App.SharedConnectedDevice.SetupTableData.AirTemperatureSensorCalibratePercentage);
                }
                else if (App.SharedConnectedDevice.SetupTableData.AirTemperatureSensorCalibratePercentage > App.SharedConnectedDevice.LimitTableData.AirTemperatureSensorCalibratePercentageMax)
                {
                    airCalibrationValveNumericUpDown.Value = App.SharedConnectedDevice.LimitTableData.AirTemperatureSensorCalibratePercentageMax;
                    App.SharedConnectedDevice.SetupTableData.AirTemperatureSensorCalibratePercentage = Convert.ToInt32(airCalibrationValveNumericUpDown.Value);
                    ThreePartWriteCallback(0xE6, 0x32, (byte)App.SharedConnectedDevice.SetupTableData.AirTemperatureSensorCalibratePercentage);
                }
                else
                {
                    airCalibrationValveNumericUpDown.Value = (double)App.SharedConnectedDevice.SetupTableData.AirTemperatureSensorCalibratePercentage;
                }

                // Equal air limits disable the control instead of setting its bounds.
                if (App.SharedConnectedDevice.LimitTableData.AirTemperatureSensorCalibratePercentageMin == App.SharedConnectedDevice.LimitTableData.AirTemperatureSensorCalibratePercentageMax)
                {
                    airCalibrationValveNumericUpDown.IsEnabled = false;
                }
                else
                {
                    airCalibrationValveNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.AirTemperatureSensorCalibratePercentageMin;
                    airCalibrationValveNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.AirTemperatureSensorCalibratePercentageMax;
                }

                airCalibrationDialog.IsVisible = true;
                loadCompleted = true;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Mirrors the temperature handlers for the fuel sensor's range gain, using the range-gain
        /// limits that SetFuelPressureSensorLayout also checks.
        /// </summary>
        void activeSensorsFuelPressureButton_Tapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                loadCompleted = false;
                // The stored gain is compared with the limits first. If it is out of range, the
                // nearest limit is displayed, saved and sent to the device.
                if (App.SharedConnectedDevice.SetupTableData.FuelSensorCalibrateRangeGain < App.SharedConnectedDevice.LimitTableData.FuelSensorCalibrateRangeGainMin)
                {
                    fuelCalibrationValveNumericUpDown.Value = App.SharedConnectedDevice.LimitTableData.FuelSensorCalibrateRangeGainMin;
                    App.SharedConnectedDevice.SetupTableData.FuelSensorCalibrateRangeGain = Convert.ToInt32(fuelCalibrationValveNumericUpDown.Value);
                    ThreePartWriteCallback(0xE6, 0x5A, (byte)App.SharedConnectedDevice.SetupTableData.FuelSensorCalibrateRangeGain);
                }
                else if (App.SharedConnectedDevice.SetupTableData.FuelSensorCalibrateRangeGain > App.SharedConnectedDevice.LimitTableData.FuelSensorCalibrateRangeGainMax)
                {
                    fuelCalibrationValveNumericUpDown.Value = App.SharedConnectedDevice.LimitTableData.FuelSensorCalibrateRangeGainMax;
                    App.SharedConnectedDevice.SetupTableData.FuelSensorCalibrateRangeGain = Convert.ToInt32(fuelCalibrationValveNumericUpDown.Value);
                    ThreePartWriteCallback(0xE6, 0x5A, (byte)App.SharedConnectedDevice.SetupTableData.FuelSensorCalibrateRangeGain);
                }
                else
                {
                    fuelCalibrationValveNumericUpDown.Value = (double)App.SharedConnectedDevice.SetupTableData.FuelSensorCalibrateRangeGain;
                }

                // Equal range-gain limits disable the control and leave its bounds untouched.
                if (App.SharedConnectedDevice.LimitTableData.FuelSensorCalibrateRangeGainMin == App.SharedConnectedDevice.LimitTableData.FuelSensorCalibrateRangeGainMax)
                {
                    fuelCalibrationValveNumericUpDown.IsEnabled = false;
                }
                else
                {
                    fuelCalibrationValveNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.FuelSensorCalibrateRangeGainMin;
                    fuelCalibrationValveNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.FuelSensorCalibrateRangeGainMax;
                }

                // The fuel pressure dialog opens only after the control is prepared, and
                // loadCompleted is set again so the TPS handler accepts taps.
                fuelPressureCalibrationDialog.IsVisible = true;
                loadCompleted = true;
            }
            catch (Exception ex)
            {
                // Errors are reported to App Center and swallowed. The dialog may not have been
                // shown and loadCompleted may still be false.
                Crashes.TrackError(ex);
            }
        }
    }
}
