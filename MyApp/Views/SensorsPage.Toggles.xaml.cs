/*
 * Event handlers for the sensor page's checkboxes and buttons turn each UI change into a write to
 * the connected device and a matching update of App.SharedConnectedDevice.SetupTableData, and
 * usually a redraw of that sensor's layout. Every write goes through ThreePartWriteCallback with
 * 230 as the first argument, a second argument that picks the setting, and the new mode as the
 * third. Every handler except the altitude button returns early unless the shared loadCompleted
 * flag is true, so changes the code makes while the flag is false write nothing. handleSelection
 * lets the cam handlers skip their warning when they restore a checkbox themselves. Several
 * settings pair a main checkbox for mode 0 or 1 with a second checkbox or button for mode 1 or 2.
 */
using System;
using Xamarin.Forms;
using Microsoft.AppCenter.Crashes;

namespace MyApp.Views
{
    public partial class SensorsPage : ContentPage
    {
        /// <summary>
        /// Toggles CrankTDCSensorMode between 1 and 2 using second argument 20. Any other stored
        /// value, including 0, becomes 1. The device write comes before the setup-table update, so
        /// if ThreePartWriteCallback throws, the stored mode and the layout are left as they were.
        /// </summary>
        void activeSensorsTriggerButton_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    if (App.SharedConnectedDevice.SetupTableData.CrankTDCSensorMode == 1)
                    {
                        // Example: stored 1 writes (230, 20, 2) and stores 2. A second tap writes
                        // (230, 20, 1) and stores 1.
                        ThreePartWriteCallback(230, 20, 2);
                        App.SharedConnectedDevice.SetupTableData.CrankTDCSensorMode = 2;
                    }
                    else
                    {
                        ThreePartWriteCallback(230, 20, 1);
                        App.SharedConnectedDevice.SetupTableData.CrankTDCSensorMode = 1;
                    }
                    // Reached only when the toggle was applied. With loadCompleted false, nothing
                    // is written or redrawn.
                    SetTriggerSensorLayout();
                }
            }
            catch (Exception ex)
            {
                // TrackError reports the handled exception to App Center Crashes and the handler
                // returns, keeping whatever steps had already run.
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Same 1 and 2 toggle as the trigger button, applied to CamHomeSensorMode with second
        /// argument 21. The home checkbox uses that same argument for 0 and 1.
        /// </summary>
        void activeSensorsHomeButtonImage_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    if (App.SharedConnectedDevice.SetupTableData.CamHomeSensorMode == 1)
                    {
                        // Example: stored 1 writes (230, 21, 2) and stores 2. Stored 0 or 2 writes
                        // 1.
                        ThreePartWriteCallback(230, 21, 2);
                        App.SharedConnectedDevice.SetupTableData.CamHomeSensorMode = 2;
                    }
                    else
                    {
                        ThreePartWriteCallback(230, 21, 1);
                        App.SharedConnectedDevice.SetupTableData.CamHomeSensorMode = 1;
                    }
                    SetHomeSensorLayout();
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Asks for confirmation before toggling Cam1LevelInputMode between 1 and 2 with second
        /// argument 115. The dialog runs in a lambda queued with Device.BeginInvokeOnMainThread, so
        /// this method returns, and its handleSelection reset runs, before the user answers. The
        /// write, the stored-mode change and SetCam1SensorLayout all happen later inside the
        /// lambda.
        /// </summary>
        void activeSensorsCam1Button_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    if (handleSelection)
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            // DisplayAlert returns true for the accept button ("Ok") and false for
                            // "Cancel". Nothing is written until this await completes.
                            bool answer = await DisplayAlert("WARNING", "The setting you are about to change will alter the Input or Output positions of your connections which may damage the ECU or your components on the engine. It is strongly advised to disconnect the output connectors from the ECU and confirm that wiring on your Engine correlates to the connections printed from the GP Layout in the software. If you don't want to change the setting on the device then click the CANCEL button. If you like to change the setting in the software, click the OK button.", "Ok", "Cancel");
                            if (answer == true)
                            {
                                // Stored 1 becomes 2, while 0 or 2 becomes 1. From 0, the button
                                // therefore turns the input on rather than off.
                                if (App.SharedConnectedDevice.SetupTableData.Cam1LevelInputMode == 1)
                                {
                                    ThreePartWriteCallback(230, 115, 2);
                                    App.SharedConnectedDevice.SetupTableData.Cam1LevelInputMode = 2;
                                }
                                else
                                {
                                    ThreePartWriteCallback(230, 115, 1);
                                    App.SharedConnectedDevice.SetupTableData.Cam1LevelInputMode = 1;
                                }
                            }
                            else
                            {
                                // Nothing was changed, so the next call of this handler asks
                                // again.
                                handleSelection = true;
                            }
                            // Runs after either answer, so the layout is redrawn even when the
                            // user cancelled.
                            SetCam1SensorLayout();
                        });
                    }
                    // Runs on every call, so only the change raised by a checkbox restore skips
                    // the warning.
                    handleSelection = true;
                }
            }
            catch (Exception ex)
            {
                // Catches only what is thrown before the lambda is queued. The dialog and the
                // writes run later, outside this try block.
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Same confirmation and 1 and 2 toggle as the Cam1 button, applied to Cam2LevelInputMode
        /// with second argument 116.
        /// </summary>
        void activeSensorsCam2Button_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    if (handleSelection)
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            bool answer = await DisplayAlert("WARNING", "The setting you are about to change will alter the Input or Output positions of your connections which may damage the ECU or your components on the engine. It is strongly advised to disconnect the output connectors from the ECU and confirm that wiring on your Engine correlates to the connections printed from the GP Layout in the software. If you don't want to change the setting on the device then click the CANCEL button. If you like to change the setting in the software, click the OK button.", "Ok", "Cancel");
                            if (answer == true)
                            {
                                if (App.SharedConnectedDevice.SetupTableData.Cam2LevelInputMode == 1)
                                {
                                    // Example: stored 1 writes (230, 116, 2) and stores 2. Stored
                                    // 0 or 2 writes 1.
                                    ThreePartWriteCallback(230, 116, 2);
                                    App.SharedConnectedDevice.SetupTableData.Cam2LevelInputMode = 2;
                                }
                                else
                                {
                                    ThreePartWriteCallback(230, 116, 1);
                                    App.SharedConnectedDevice.SetupTableData.Cam2LevelInputMode = 1;
                                }
                            }
                            else
                            {
                                // Nothing was changed, so the next call of this handler asks
                                // again.
                                handleSelection = true;
                            }
                            // Redraws after either answer, as the Cam1 button handler does.
                            SetCam2SensorLayout();
                        });
                    }
                    // Same unconditional reset as in the Cam1 button handler. It runs before the
                    // queued dialog is answered.
                    handleSelection = true;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Ticking writes mode 1 with second argument 5. Unticking first clears the show-graph box.
        /// If that box was ticked, its handler runs at once and writes (230, 5, 1). Only then does
        /// this handler write (230, 5, 0), so both the device and the setup table end at 0.
        /// </summary>
        void activeSensorsTPSCheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    if (activeSensorsTPSCheckBox.IsChecked)
                    {
                        ThreePartWriteCallback(230, 5, 1);
                        App.SharedConnectedDevice.SetupTableData.TPSSensorMode = 1;
                    }
                    else
                    {
                        // Must come before the 0 write. In the other order, the graph handler's
                        // write of 1 would be the last one.
                        activeSensorsTPSShowGraphCheckbox.IsChecked = false;
                        ThreePartWriteCallback(230, 5, 0);
                        App.SharedConnectedDevice.SetupTableData.TPSSensorMode = 0;
                    }
                    SetTpsSensorLayout();
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Moves TPSSensorMode between 1 (unticked) and 2 (ticked) with second argument 5, and does
        /// not redraw the layout. Unlike the lambda graph handler, it does not check the main TPS
        /// box.
        /// </summary>
        void activeSensorsTPSShowGraphCheckbox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    if (activeSensorsTPSShowGraphCheckbox.IsChecked)
                    {
                        ThreePartWriteCallback(230, 5, 2);
                        App.SharedConnectedDevice.SetupTableData.TPSSensorMode = 2;
                    }
                    else
                    {
                        ThreePartWriteCallback(230, 5, 1);
                        App.SharedConnectedDevice.SetupTableData.TPSSensorMode = 1;
                    }
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Ticking writes mode 1 with second argument 9, then unticks the filtered box while
        /// loadCompleted is cleared. The filtered handler therefore returns early instead of
        /// writing (230, 9, 1) a second time. Unticking writes 0 and leaves the filtered box as it
        /// is.
        /// </summary>
        void activeSensorsMapCheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    if (activeSensorsMapCheckBox.IsChecked)
                    {
                        ThreePartWriteCallback(230, 9, 1);
                        App.SharedConnectedDevice.SetupTableData.MapSensorMode = 1;
                        // Cleared only around the one assignment and restored straight after,
                        // because every loadCompleted-guarded handler here stays silent while it
                        // is false.
                        loadCompleted = false;
                        activeSensorsMapFilteredCheckbox.IsChecked = false;
                        loadCompleted = true;
                    }
                    else
                    {
                        ThreePartWriteCallback(230, 9, 0);
                        App.SharedConnectedDevice.SetupTableData.MapSensorMode = 0;
                    }
                    // Redraws for both the ticked and the unticked case.
                    SetMapSensorLayout();
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Moves MapSensorMode between 1 (unticked) and 2 (ticked) with second argument 9, without
        /// redrawing the layout.
        /// </summary>
        void activeSensorsMapFilteredCheckbox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    if (activeSensorsMapFilteredCheckbox.IsChecked)
                    {
                        ThreePartWriteCallback(230, 9, 2);
                        App.SharedConnectedDevice.SetupTableData.MapSensorMode = 2;
                    }
                    else
                    {
                        ThreePartWriteCallback(230, 9, 1);
                        App.SharedConnectedDevice.SetupTableData.MapSensorMode = 1;
                    }
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Fills the altitude calibration dialog from the setup table, clamping stored values into
        /// the limit table's range, then shows the dialog. This handler does not check
        /// loadCompleted. It sets the flag to false for the whole method so that guarded handlers
        /// ignore the control changes made here, and sets it back just before returning.
        /// </summary>
        void activeSensorsAltitudeButton_Tapped(object sender, EventArgs e)
        {
            try
            {
                loadCompleted = false;

                // Example: with limits 10 and 50, a stored gain of 4 is shown as 10, stored as 10
                // and written as (230, 108, 10). A stored 60 becomes 50 the same way. A stored 30
                // is only shown, with no write.
                if (App.SharedConnectedDevice.SetupTableData.AltitudeSensorCalibrateRangeGain < App.SharedConnectedDevice.LimitTableData.AltitudeSensorCalibrateRangeGainMin)
                {
                    altitudeCalibrationRangeGainNumericUpDown.Value = App.SharedConnectedDevice.LimitTableData.AltitudeSensorCalibrateRangeGainMin;
                    // Reads the value back through the control and Convert.ToInt32, so the table
                    // holds the number the control displays.
                    App.SharedConnectedDevice.SetupTableData.AltitudeSensorCalibrateRangeGain = Convert.ToInt32(altitudeCalibrationRangeGainNumericUpDown.Value);
                    ThreePartWriteCallback(230, 108, (byte)App.SharedConnectedDevice.SetupTableData.AltitudeSensorCalibrateRangeGain);
                }
                else if (App.SharedConnectedDevice.SetupTableData.AltitudeSensorCalibrateRangeGain > App.SharedConnectedDevice.LimitTableData.AltitudeSensorCalibrateRangeGainMax)
                {
                    altitudeCalibrationRangeGainNumericUpDown.Value = App.SharedConnectedDevice.LimitTableData.AltitudeSensorCalibrateRangeGainMax;
                    App.SharedConnectedDevice.SetupTableData.AltitudeSensorCalibrateRangeGain = Convert.ToInt32(altitudeCalibrationRangeGainNumericUpDown.Value);
                    ThreePartWriteCallback(230, 108, (byte)App.SharedConnectedDevice.SetupTableData.AltitudeSensorCalibrateRangeGain);
                }
                else
                {
                    // An in-range value is only displayed. The device already holds it, so no
                    // write is needed.
                    altitudeCalibrationRangeGainNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.AltitudeSensorCalibrateRangeGain;
                }
                altitudeCalibrationRangeGainNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.AltitudeSensorCalibrateRangeGainMin;
                altitudeCalibrationRangeGainNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.AltitudeSensorCalibrateRangeGainMax;

                // When both zero-offset limits read 255, the control is hidden and its value and
                // range are left unchanged.
                if ((App.SharedConnectedDevice.LimitTableData.AltitudeSensorCalibrateZeroOffsetMin == 255 && App.SharedConnectedDevice.LimitTableData.AltitudeSensorCalibrateZeroOffsetMax == 255))
                {
                    altitudeCalibrationZeroOffsetNumericUpDown.IsVisible = false;
                }
                else
                {
                    // Same clamp as the gain above, written with second argument 216.
                    if (App.SharedConnectedDevice.SetupTableData.AltitudeSensorCalibrateZeroOffset < App.SharedConnectedDevice.LimitTableData.AltitudeSensorCalibrateZeroOffsetMin)
                    {
                        altitudeCalibrationZeroOffsetNumericUpDown.Value = App.SharedConnectedDevice.LimitTableData.AltitudeSensorCalibrateZeroOffsetMin;
                        App.SharedConnectedDevice.SetupTableData.AltitudeSensorCalibrateZeroOffset = Convert.ToInt32(altitudeCalibrationZeroOffsetNumericUpDown.Value);
                        ThreePartWriteCallback(230, 216, (byte)App.SharedConnectedDevice.SetupTableData.AltitudeSensorCalibrateZeroOffset);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.AltitudeSensorCalibrateZeroOffset > App.SharedConnectedDevice.LimitTableData.AltitudeSensorCalibrateZeroOffsetMax)
                    {
                        altitudeCalibrationZeroOffsetNumericUpDown.Value = App.SharedConnectedDevice.LimitTableData.AltitudeSensorCalibrateZeroOffsetMax;
                        App.SharedConnectedDevice.SetupTableData.AltitudeSensorCalibrateZeroOffset = Convert.ToInt32(altitudeCalibrationZeroOffsetNumericUpDown.Value);
                        ThreePartWriteCallback(230, 216, (byte)App.SharedConnectedDevice.SetupTableData.AltitudeSensorCalibrateZeroOffset);
                    }
                    else
                    {
                        altitudeCalibrationZeroOffsetNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.AltitudeSensorCalibrateZeroOffset;
                    }

                    altitudeCalibrationZeroOffsetNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.AltitudeSensorCalibrateZeroOffsetMin;
                    altitudeCalibrationZeroOffsetNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.AltitudeSensorCalibrateZeroOffsetMax;
                }

                // The dialog becomes visible only after both values and ranges are set.
                altitudeCalibrationDialog.IsVisible = true;
                loadCompleted = true;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Clears the compensate box first. If that box was ticked, its handler runs at once, hides
        /// the aspiration combo box and writes (230, 101, 1). This handler's own write of 1 or 0
        /// with second argument 101 then comes last and sets the final AltitudeSelectionType.
        /// </summary>
        void activeSensorsAltitudeCheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    activeSensorsAltitudeCompensateCheckbox.IsChecked = false;

                    if (activeSensorsAltitudeCheckBox.IsChecked)
                    {
                        ThreePartWriteCallback(230, 101, 1);
                        App.SharedConnectedDevice.SetupTableData.AltitudeSelectionType = 1;
                    }
                    else
                    {
                        ThreePartWriteCallback(230, 101, 0);
                        App.SharedConnectedDevice.SetupTableData.AltitudeSelectionType = 0;
                    }
                    SetAltitudeSensorLayout();
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Mode 2 needs both this box and the altitude box ticked. Any other combination hides the
        /// aspiration combo box and writes 1. That is why an altitude uncheck passes through 1
        /// before the altitude handler writes 0.
        /// </summary>
        void activeSensorsAltitudeCompensateCheckbox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    if (activeSensorsAltitudeCompensateCheckbox.IsChecked && activeSensorsAltitudeCheckBox.IsChecked)
                    {
                        // The aspiration combo box is shown only when its limits do not both read
                        // 255, even though mode 2 is written either way.
                        if ((App.SharedConnectedDevice.LimitTableData.AspirationTypeIDMin == 255 && App.SharedConnectedDevice.LimitTableData.AspirationTypeIDMax == 255))
                        {
                            aspirationTypeComboBox.IsVisible = false; ;
                        }
                        else
                        {
                            aspirationTypeComboBox.IsVisible = true;
                        }
                        ThreePartWriteCallback(230, 101, 2);
                        App.SharedConnectedDevice.SetupTableData.AltitudeSelectionType = 2;
                    }
                    else
                    {
                        aspirationTypeComboBox.IsVisible = false;
                        ThreePartWriteCallback(230, 101, 1);
                        App.SharedConnectedDevice.SetupTableData.AltitudeSelectionType = 1;
                    }
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Convert.ToByte and Convert.ToInt16 map true to 1 and false to 0. This box therefore
        /// writes mode 1 or 0 with second argument 6 and stores the same number.
        /// </summary>
        void activeSensorsWaterTempCheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    ThreePartWriteCallback(230, 6, Convert.ToByte(activeSensorsWaterTempCheckBox.IsChecked));
                    App.SharedConnectedDevice.SetupTableData.WaterTempSensorMode = Convert.ToInt16(activeSensorsWaterTempCheckBox.IsChecked);

                    SetWaterCompensationSensorLayout();
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Same true-to-1, false-to-0 conversion as the water temperature box, with second argument
        /// 7 and AirTempSensorMode.
        /// </summary>
        void activeSensorsAirTempCheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    ThreePartWriteCallback(230, 7, Convert.ToByte(activeSensorsAirTempCheckBox.IsChecked));
                    App.SharedConnectedDevice.SetupTableData.AirTempSensorMode = Convert.ToInt16(activeSensorsAirTempCheckBox.IsChecked);
                    SetAirTemperatureSensorLayout();
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Same pattern as the TPS box, with second argument 88 and FuelPressureMode.
        /// </summary>
        void activeSensorsFuelPressureCheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    if (activeSensorsFuelPressureCheckBox.IsChecked)
                    {
                        ThreePartWriteCallback(230, 88, 1);
                        App.SharedConnectedDevice.SetupTableData.FuelPressureMode = 1;
                    }
                    else
                    {
                        // Clearing the graph box before writing 0 lets its handler's write of 1
                        // happen first, so 0 is the final value.
                        activeSensorsFuelPressureShowGraphCheckBox.IsChecked = false;
                        ThreePartWriteCallback(230, 88, 0);
                        App.SharedConnectedDevice.SetupTableData.FuelPressureMode = 0;
                    }
                    SetFuelPressureSensorLayout();
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Moves FuelPressureMode between 1 and 2 with second argument 88, without a layout redraw.
        /// </summary>
        void activeSensorsFuelPressureShowGraphCheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    if (activeSensorsFuelPressureShowGraphCheckBox.IsChecked)
                    {
                        ThreePartWriteCallback(230, 88, 2);
                        App.SharedConnectedDevice.SetupTableData.FuelPressureMode = 2;
                    }
                    else
                    {
                        ThreePartWriteCallback(230, 88, 1);
                        App.SharedConnectedDevice.SetupTableData.FuelPressureMode = 1;
                    }
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Same pattern as the TPS box, with second argument 22 and BatterySensorMode.
        /// </summary>
        void activeSensorsBatteryCheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    if (activeSensorsBatteryCheckBox.IsChecked)
                    {
                        ThreePartWriteCallback(230, 22, 1);
                        App.SharedConnectedDevice.SetupTableData.BatterySensorMode = 1;
                    }
                    else
                    {
                        // Must come before the 0 write: the graph handler writes 1 and redraws,
                        // and this handler then writes 0 and redraws again.
                        activeSensorsBatteryShowGraphCheckBox.IsChecked = false;
                        ThreePartWriteCallback(230, 22, 0);
                        App.SharedConnectedDevice.SetupTableData.BatterySensorMode = 0;
                    }
                    SetBatterySensorLayout();
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Moves BatterySensorMode between 1 and 2 with second argument 22. Unlike the TPS and fuel
        /// pressure graph handlers, this one also redraws the layout.
        /// </summary>
        void activeSensorsBatteryShowGraphCheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    if (activeSensorsBatteryShowGraphCheckBox.IsChecked)
                    {
                        ThreePartWriteCallback(230, 22, 2);
                        App.SharedConnectedDevice.SetupTableData.BatterySensorMode = 2;
                    }
                    else
                    {
                        ThreePartWriteCallback(230, 22, 1);
                        App.SharedConnectedDevice.SetupTableData.BatterySensorMode = 1;
                    }
                    SetBatterySensorLayout();
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Same pattern as the TPS box, with second argument 8 and LambdaSensorMode.
        /// </summary>
        void activeSensorsLambdaCheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    if (activeSensorsLambdaCheckBox.IsChecked)
                    {
                        ThreePartWriteCallback(230, 8, 1);
                        App.SharedConnectedDevice.SetupTableData.LambdaSensorMode = 1;
                    }
                    else
                    {
                        // The graph handler this sets off writes 1, hides lambdaConfigurationGroup
                        // and redraws. This handler then writes 0 and redraws again.
                        activeSensorsLambdaShowGraphCheckBox.IsChecked = false;
                        ThreePartWriteCallback(230, 8, 0);
                        App.SharedConnectedDevice.SetupTableData.LambdaSensorMode = 0;
                    }
                    SetLambdaSensorLayout();
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Mode 2 needs both this box and the main lambda box ticked, and only then is
        /// lambdaConfigurationGroup shown. When reached because the main box was unticked, that box
        /// is already unticked, so this handler takes the branch that writes 1.
        /// </summary>
        void activeSensorsLambdaShowGraphCheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    if (activeSensorsLambdaShowGraphCheckBox.IsChecked && activeSensorsLambdaCheckBox.IsChecked)
                    {
                        lambdaConfigurationGroup.IsVisible = true;
                        ThreePartWriteCallback(230, 8, 2);
                        App.SharedConnectedDevice.SetupTableData.LambdaSensorMode = 2;
                    }
                    else
                    {
                        lambdaConfigurationGroup.IsVisible = false;
                        ThreePartWriteCallback(230, 8, 1);
                        App.SharedConnectedDevice.SetupTableData.LambdaSensorMode = 1;
                    }
                    SetLambdaSensorLayout();
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Writes the tick as 1 or 0 with second argument 14 and stores the same number in
        /// POTSelectionType.
        /// </summary>
        void activeSensorsTuningPotCheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    ThreePartWriteCallback(230, 14, Convert.ToByte(activeSensorsTuningPotCheckBox.IsChecked));
                    App.SharedConnectedDevice.SetupTableData.POTSelectionType = Convert.ToInt16(activeSensorsTuningPotCheckBox.IsChecked);

                    SetTuningPotSensorLayout();
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Writes 1 or 0 with second argument 20, the same argument the trigger button moves
        /// between 1 and 2. Unticking writes 0 and then clears the trigger test box, whose handler
        /// writes (230, 74, 0) and stores false. The order does not matter here because the two
        /// writes use different second arguments.
        /// </summary>
        void activeSensorsTriggerCheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    if (activeSensorsTriggerCheckBox.IsChecked)
                    {
                        ThreePartWriteCallback(230, 20, 1);
                        App.SharedConnectedDevice.SetupTableData.CrankTDCSensorMode = 1;
                    }
                    else
                    {
                        ThreePartWriteCallback(230, 20, 0);
                        App.SharedConnectedDevice.SetupTableData.CrankTDCSensorMode = 0;
                        activeSensorsTriggerTestCheckBox.IsChecked = false;
                    }
                    SetTriggerSensorLayout();
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Writes the tick as 1 or 0 with second argument 74, but stores the bool itself in
        /// CrankTDCSensorTestMode.
        /// </summary>
        void activeSensorsTriggerTestCheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    ThreePartWriteCallback(230, 74, Convert.ToByte(activeSensorsTriggerTestCheckBox.IsChecked));
                    App.SharedConnectedDevice.SetupTableData.CrankTDCSensorTestMode = activeSensorsTriggerTestCheckBox.IsChecked;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Writes 1 or 0 with second argument 21; the home button moves that same setting between 1
        /// and 2. Ticking shows homeTeethGroupBox unless HomeTeethMin and HomeTeethMax both read
        /// 255. Unticking always hides it.
        /// </summary>
        void activeSensorsHomeCheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    if (activeSensorsHomeCheckBox.IsChecked)
                    {
                        if ((App.SharedConnectedDevice.LimitTableData.HomeTeethMax == 255 && App.SharedConnectedDevice.LimitTableData.HomeTeethMin == 255))
                        {
                            homeTeethGroupBox.IsVisible = false;
                        }
                        else
                        {
                            homeTeethGroupBox.IsVisible = true;
                        }
                        ThreePartWriteCallback(230, 21, 1);
                        App.SharedConnectedDevice.SetupTableData.CamHomeSensorMode = 1;
                    }
                    else
                    {
                        homeTeethGroupBox.IsVisible = false;
                        ThreePartWriteCallback(230, 21, 0);
                        App.SharedConnectedDevice.SetupTableData.CamHomeSensorMode = 0;
                    }
                    SetHomeSensorLayout();
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Confirms, then writes 1 for ticked or 0 for unticked with second argument 115. On Cancel
        /// the box has already changed, so it is put back from the stored Cam1LevelInputMode with
        /// handleSelection false. That IsChecked change raises this event again, and the nested
        /// call skips the dialog and sets handleSelection back to true.
        /// </summary>
        void activeSensorsCam1CheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    if (handleSelection)
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            bool answer = await DisplayAlert("WARNING", "The setting you are about to change will alter the Input or Output positions of your connections which may damage the ECU or your components on the engine. It is strongly advised to disconnect the output connectors from the ECU and confirm that wiring on your Engine correlates to the connections printed from the GP Layout in the software. If you don't want to change the setting on the device then click the CANCEL button. If you like to change the setting in the software, click the OK button.", "Ok", "Cancel");
                            if (answer == true)
                            {
                                // Reads the box's current state after the dialog, not the state at
                                // the time of the event.
                                if (activeSensorsCam1CheckBox.IsChecked)
                                {
                                    ThreePartWriteCallback(230, 115, 1);
                                    App.SharedConnectedDevice.SetupTableData.Cam1LevelInputMode = 1;
                                }
                                else
                                {
                                    ThreePartWriteCallback(230, 115, 0);
                                    App.SharedConnectedDevice.SetupTableData.Cam1LevelInputMode = 0;
                                }
                            }
                            else
                            {
                                handleSelection = false;
                                // Modes 1 and 2 both mean the input is on, so both tick the box
                                // and show the Cam1 button that toggles between them. Mode 0
                                // unticks the box and hides the button. Example: stored 2, user
                                // unticks and cancels, so the box is ticked again, the button
                                // stays visible and the mode stays 2.
                                switch (App.SharedConnectedDevice.SetupTableData.Cam1LevelInputMode)
                                {
                                    case 0:
                                        activeSensorsCam1CheckBox.IsChecked = false;
                                        activeSensorsCam1Button.IsVisible = false;
                                        break;

                                    case 1:
                                        activeSensorsCam1CheckBox.IsChecked = true;
                                        activeSensorsCam1Button.IsVisible = true;
                                        break;

                                    case 2:
                                        activeSensorsCam1CheckBox.IsChecked = true;
                                        activeSensorsCam1Button.IsVisible = true;
                                        break;
                                }
                            }
                            // Runs after both OK and Cancel, after any restore above.
                            SetCam1SensorLayout();
                        });
                    }
                    // Runs before the queued dialog is answered, for the same reason as in the
                    // Cam1 button handler.
                    handleSelection = true;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
    }
}
