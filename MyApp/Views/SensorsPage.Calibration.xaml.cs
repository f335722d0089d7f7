/*
 * Runs the calibration dialogs of the sensors page for fuel pressure, throttle position (TPS) and
 * altitude. Taps and value changes update App.SharedConnectedDevice.SetupTableData and pass a
 * three-byte command to ThreePartWriteCallback. updateTPSRealTimeValue receives live TPS readings
 * and tracks the lowest and highest values shown in the TPS dialog. The Calibrate/Save button and
 * that reading handler share three fields: calibrationStarted, updateMinValue and
 * calibrationStartTime. Each handler catches its own exceptions and reports them to App Center
 * Crashes instead of letting them reach the UI.
 */
namespace MyApp.Views
{    
    using System;
    using System.Linq;
    using MyApp.Models;
    using Newtonsoft.Json;
    using Xamarin.Essentials;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;        
    
    public partial class SensorsPage : ContentPage
    {
        #region Fuel Pressure Callbacks
        /// <summary>
        /// Only hides the dialog; nothing is written to the device or the setup table here.
        /// </summary>
        private void doneFuelPresCalibration_Tapped(object sender, EventArgs e) //Fuel Pressure
        {
            fuelPressureCalibrationDialog.IsVisible = false;
        }
        #endregion

        #region TPS Callbacks        
        private void tpsCalibrationPolarity_Tapped(object sender, EventArgs e)
        {
            try
            {
                // A stored 0 becomes 1, and any other value, not only 1, becomes 0; each branch
                // keeps the label, arrow image, cached setup value and device write in step.
                if (App.SharedConnectedDevice.SetupTableData.TPSOperation == 0)//Is Falling
                {
                    tpsPolarityLabel.Text = "[Rising]";
                    tpsPolarityImageButton.Source = "icon_greenarrowup.png";
                    App.SharedConnectedDevice.SetupTableData.TPSOperation = 1;//Make Rising
                    this.ThreePartWriteCallback(0xE6, 0x4B, 0x01);
                }
                else
                {
                    tpsPolarityLabel.Text = "[Falling]";
                    tpsPolarityImageButton.Source = "icon_greenarrowdown.png";
                    App.SharedConnectedDevice.SetupTableData.TPSOperation = 0;//Make Falling
                    this.ThreePartWriteCallback(0xE6, 0x4B, 0x00);
                }                      
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Does nothing unless the TPS dialog is open, and posts the work to the main thread
        /// because it reads and writes labels.
        /// </summary>
        public void updateTPSRealTimeValue(double value)
        {
            if (tpsCalibrationDialog.IsVisible)
            {
                MainThread.BeginInvokeOnMainThread(() => {
                    try
                    {
                        // This is the first sample after the start time has passed: the labels are
                        // reset to min 100.0% and max 0.0% so that the next sample replaces both,
                        // and this sample itself is dropped.
                        if(updateMinValue)
                        {
                            if (DateTime.Now.TimeOfDay > calibrationStartTime.TimeOfDay)
                            {
                                minLabel.Text = "100.0%";
                                maxLabel.Text = "0.0%";
                                updateMinValue = false;
                                return;
                            }
                        }
                        if(updateMinValue == false && calibrationStarted)
                        {
                            // Example: after the reset, a reading of 12.3 gives min 12.3% (below
                            // 100) and max 12.3% (above 0); a later reading of 80 leaves min alone
                            // and raises max to 80.0%.
                            if (DateTime.Now.TimeOfDay > calibrationStartTime.TimeOfDay)
                            {
                                // The running extreme lives only in the label text, so it is
                                // parsed back by turning the percent sign into a space and
                                // trimming, e.g. "12.3%" becomes 12.3.
                                var localMin = Convert.ToDouble(minLabel.Text.ToString().Replace('%', ' ').Trim());
                                if (value < localMin)
                                {
                                    minLabel.Text = value.ToString("N1") + "%";
                                }
                                var localMax = Convert.ToDouble(maxLabel.Text.ToString().Replace('%', ' ').Trim());
                                if (value > localMax)
                                {
                                    maxLabel.Text = value.ToString("N1") + "%";
                                }
                                // The labels are hidden on Save and shown again here once tracking
                                // produces values.
                                if (minLabel.IsVisible == false)
                                {
                                    minLabel.IsVisible = true;
                                    maxLabel.IsVisible = true;
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                    }
                });                
            }
        }
        private void tpsCalibrateButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The first press starts calibration and relabels the button Save; a later press
                // sends the other command value and closes the dialog.
                if(calibrationStarted==false)
                {                    
                    updateMinValue = true;
                    minLabel.Text = "0.0%";
                    maxLabel.Text = "0.0%";
                    this.ThreePartWriteCallback(0xE6, 0x70, Convert.ToByte(1));
                    //New Calibration was Started as of 500ms from now
                    calibrationStartTime = DateTime.Now.AddSeconds(0.5);
                    tpsCalibrateButton.Text = "Save";
                    calibrationStarted = true;
                }
                else
                {
                    // Hiding the labels here is undone by updateTPSRealTimeValue the next time it
                    // tracks a value.
                    minLabel.IsVisible = false;
                    maxLabel.IsVisible = false;
                    this.ThreePartWriteCallback(0xE6, 0x70, Convert.ToByte(3));
                    tpsCalibrateButton.Text = "Calibrate";
                    tpsCalibrationDialog.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }
        #endregion
        private void OfflineMode_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Any exception thrown by OfflineModeCallback is logged rather than rethrown.
                this.OfflineModeCallback();
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }

        private void ExitThread_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Any exception thrown by ExitCallback is logged rather than rethrown.
                this.ExitCallback();
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }

        #region Altitude Callbacks        
        private void closeAltitudeCalibration_Tapped(object sender, EventArgs e)
        {
            altitudeCalibrationDialog.IsVisible = false;
        }
        #endregion

        #region Altitude Calibration Events

        private void altitudeCalibrationRangeGainNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                // Changes made before loadCompleted is set are neither stored in the setup table
                // nor written to the device.
                if (loadCompleted)
                {
                    // The up-down value is rounded to an int for the cached setup value, and that
                    // int is cast to byte for the write.
                    App.SharedConnectedDevice.SetupTableData.AltitudeSensorCalibrateRangeGain = Convert.ToInt32(altitudeCalibrationRangeGainNumericUpDown.Value);
                    this.ThreePartWriteCallback(0xE6, 0x6C, (byte)App.SharedConnectedDevice.SetupTableData.AltitudeSensorCalibrateRangeGain);
                }
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }

        private void altitudeCalibrationZeroOffsetNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    // Follows the same pattern as the range gain handler, with a different second
                    // command byte.
                    App.SharedConnectedDevice.SetupTableData.AltitudeSensorCalibrateZeroOffset = Convert.ToInt32(altitudeCalibrationZeroOffsetNumericUpDown.Value);
                    this.ThreePartWriteCallback(0xE6, 0xD8, (byte)App.SharedConnectedDevice.SetupTableData.AltitudeSensorCalibrateZeroOffset);
                }
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }

        private void doneAltitudeCalibration_Tapped(object sender, EventArgs e)
        {
            // Behaves the same as closeAltitudeCalibration_Tapped and only hides the dialog.
            altitudeCalibrationDialog.IsVisible = false;
        }
        #endregion
    }
}
