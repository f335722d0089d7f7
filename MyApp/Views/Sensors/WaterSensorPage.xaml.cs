/*
 * Shows and edits a connected device's water temperature sensor settings. It reads limits and
 * current values from App.SharedConnectedDevice and sends each change through callbacks supplied
 * by the page's creator. buildPage sets the checkbox, calibration button and credit label from the
 * limit and setup tables. The calibration dialog clamps stored values into the limits and fills
 * its pickers. The loadCompleted flag gates every change handler, so values set by code during a
 * build are not written back to the device, and the view model's column widths follow the page's
 * orientation.
 */
using System;
using MyApp.ViewModels;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using MyApp.Helpers;

namespace MyApp.Views.Sensors
{
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class WaterSensorPage : Xamarin.Forms.ContentPage
    {
        /// <summary>
        /// Last size seen by OnSizeAllocated; UpdateLayout compares width to height to choose the
        /// landscape or portrait column settings.
        /// </summary>
        private double width;
        private double height;
        /// <summary>
        /// Stays false while controls are being filled by code, and the CheckedChanged and
        /// ValueChanged handlers only write when it is true. If buildPage or the dialog setup
        /// throws before its end, the flag stays false and user edits are ignored until a later
        /// build succeeds.
        /// </summary>
        private bool loadCompleted = false;
        Action FlashWriteCallback;
        /// <summary>
        /// Every write here passes 230 as the first byte, and each setting has its own second byte:
        /// 6 for the sensor mode, 44 for the resistance percentage and 218 for hot calibration. The
        /// third byte is the value.
        /// </summary>
        Action<byte, byte, byte> ThreePartWriteCallback;
        Action BuildMenuCallback;

        /// <summary>
        /// Width and Height are read before the page has been laid out, so the first UpdateLayout
        /// may apply the portrait settings until OnSizeAllocated reports the real size. The binding
        /// context must be set before UpdateLayout and buildPage, which both cast it to
        /// BaseViewModel.
        /// </summary>
        public WaterSensorPage(Action flashWriteCallback, Action<byte, byte, byte> threePartWriteCallback, BaseViewModel vm, Action buildMenuCallback)
        {
            try
            {
                InitializeComponent();
                FlashWriteCallback = flashWriteCallback;
                ThreePartWriteCallback = threePartWriteCallback;
                BuildMenuCallback = buildMenuCallback;
                width = Width;
                height = Height;
                BindingContext = vm;
                UpdateLayout();

                // Queued rather than called directly, so the build runs after the constructor has
                // returned.
                Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                {
                    buildPage();
                });
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // A ReloadPage message rebuilds the controls from the device tables. Clearing
            // loadCompleted first keeps the rebuild's own checkbox change from being written back.
            // Paired with the unsubscribe in OnDisappearing, so reloads only happen while the page
            // is shown.
            Xamarin.Forms.MessagingCenter.Subscribe<object, object>(this, "ReloadPage", (sender, args) =>
            {
                loadCompleted = false;
                Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                {
                    buildPage();
                });
            });
        }

        protected override void OnDisappearing()
        {
            try
            {
                Xamarin.Forms.MessagingCenter.Unsubscribe<object, object>(this, "ReloadPage");
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            try
            {
                base.OnSizeAllocated(width, height);

                // The view model is only touched when the size actually differs from the last one
                // stored.
                if (this.width != width || this.height != height)
                {
                    this.width = width;
                    this.height = height;

                    UpdateLayout();
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// A page wider than tall gets 200/100 columns with start-aligned values. Otherwise,
        /// including a square page, it gets 115/50 with centered values.
        /// </summary>
        void UpdateLayout()
        {
            try
            {
                var vm = (BaseViewModel)BindingContext;

                if (width > height)
                {
                    vm.NameColumnWidth = 200;
                    vm.ValueColumnWidth = 100;
                    vm.ValueColumnHorizontalTextAlignment = "Start";
                }
                else
                {
                    vm.NameColumnWidth = 115;
                    vm.ValueColumnWidth = 50;
                    vm.ValueColumnHorizontalTextAlignment = "Center";
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        public void buildPage()
        {
            try
            {
                var vm = (BaseViewModel)BindingContext;

                // Reset to an unchecked, enabled, visible checkbox so a rebuild does not keep
                // state from an earlier device or mode.
                activeSensorsWaterTempCheckBox.IsChecked = false;
                activeSensorsWaterTempCheckBox.IsEnabled = true;
                activeSensorsWaterTempCheckBox.IsVisible = true;
                activeSensorsWaterTempButton.IsEnabled = true;


                // When both mode limits are 255, the whole sensor row is hidden. When both are 0,
                // the checkbox is shown but unchecked and disabled. In every other case the
                // current mode decides.
                if (App.SharedConnectedDevice.LimitTableData.WaterTempSensorModeMin == 255 && App.SharedConnectedDevice.LimitTableData.WaterTempSensorModeMax == 255)
                {
                    activeSensorsWaterTempCheckBox.IsVisible = false;
                    activeSensorsWaterTempButton.IsVisible = false;
                    creditLabel.IsVisible = false;
                }
                else if (App.SharedConnectedDevice.LimitTableData.WaterTempSensorModeMin == App.SharedConnectedDevice.LimitTableData.WaterTempSensorModeMax && App.SharedConnectedDevice.LimitTableData.WaterTempSensorModeMin == 0)
                {
                    activeSensorsWaterTempCheckBox.IsEnabled = false;
                    activeSensorsWaterTempButton.IsVisible = false;
                    creditLabel.IsVisible = false;
                }
                else
                {

                    // Modes 1 and 2 both show as checked with the calibration button. A mode
                    // outside 0 to 2 leaves the checkbox unchecked and keeps the button and label
                    // visibility from before.
                    switch (App.SharedConnectedDevice.SetupTableData.WaterTempSensorMode)
                    {
                        case 0:
                            activeSensorsWaterTempCheckBox.IsChecked = false;
                            activeSensorsWaterTempButton.IsVisible = false;
                            creditLabel.IsVisible = false;
                            break;
                        case 1:
                            activeSensorsWaterTempCheckBox.IsChecked = true;
                            activeSensorsWaterTempButton.IsVisible = true;
                            creditLabel.IsVisible = vm.Brand.CreditLabelIsVisible;
                            break;
                        case 2:
                            activeSensorsWaterTempCheckBox.IsChecked = true;
                            activeSensorsWaterTempButton.IsVisible = true;
                            creditLabel.IsVisible = vm.Brand.CreditLabelIsVisible;
                            break;
                    }

                    // When the limits allow only one mode, the user cannot change it, so the
                    // checkbox and button are disabled but stay visible as set above.
                    if (App.SharedConnectedDevice.LimitTableData.WaterTempSensorModeMin == App.SharedConnectedDevice.LimitTableData.WaterTempSensorModeMax)
                    {
                        switch (App.SharedConnectedDevice.LimitTableData.WaterTempSensorModeMin)
                        {
                            case 0:
                                activeSensorsWaterTempCheckBox.IsEnabled = false;
                                activeSensorsWaterTempButton.IsEnabled = false;
                                creditLabel.IsVisible = false;
                                break;
                            case 1:
                                activeSensorsWaterTempCheckBox.IsEnabled = false;
                                activeSensorsWaterTempButton.IsEnabled = false;
                                creditLabel.IsVisible = vm.Brand.CreditLabelIsVisible;
                                break;
                            case 2:
                                activeSensorsWaterTempCheckBox.IsEnabled = false;
                                activeSensorsWaterTempButton.IsEnabled = false;
                                creditLabel.IsVisible = vm.Brand.CreditLabelIsVisible;
                                break;
                        }
                    }
                }

                // Set last so the IsChecked change made above does not trigger a write.
                loadCompleted = true;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Hands the tap straight to the caller's flash write callback; no state on this page
        /// changes.
        /// </summary>
        void flashWrite_Tapped(System.Object sender, System.EventArgs e)
        {
            FlashWriteCallback();

        }

        /// <summary>
        /// Called after the user toggles the checkbox. When checked, the calibration button hides
        /// only if both calibration-percentage limits are 255, and the credit label follows the
        /// brand setting. When unchecked, both are hidden.
        /// </summary>
        public void SetWaterCompensationSensorLayout()
        {
            try
            {
                if (activeSensorsWaterTempCheckBox.IsChecked)
                {
                    if (App.SharedConnectedDevice.LimitTableData.WaterTemperatureSensorCalibratePercentageMax == 255 && App.SharedConnectedDevice.LimitTableData.WaterTemperatureSensorCalibratePercentageMin == 255)
                    {
                        activeSensorsWaterTempButton.IsVisible = false;
                    }
                    else
                    {
                        activeSensorsWaterTempButton.IsVisible = true;
                    }

                    var vm = (BaseViewModel)BindingContext;
                    creditLabel.IsVisible = vm.Brand.CreditLabelIsVisible;
                }
                else
                {
                    activeSensorsWaterTempButton.IsVisible = false;
                    creditLabel.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        void activeSensorsWaterTempButton_Tapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                // Cleared while the pickers are filled so their ValueChanged handlers do not send
                // the values set here. The clamped writes below are sent explicitly instead.
                loadCompleted = false;

                // The stored percentage is in tenths, and the picker shows it divided by 10. For
                // example, with limits 50 to 150 and a stored 30, the picker shows 5.0, the stored
                // value becomes 50 and 50 is written. A value already in range is only displayed.
                if (App.SharedConnectedDevice.SetupTableData.WaterTemperatureSensorCalibratePercentage < App.SharedConnectedDevice.LimitTableData.WaterTemperatureSensorCalibratePercentageMin)
                {
                    waterNTCResistanceValueNumericUpDown.Value = Convert.ToDouble(App.SharedConnectedDevice.LimitTableData.WaterTemperatureSensorCalibratePercentageMin) / 10;
                    App.SharedConnectedDevice.SetupTableData.WaterTemperatureSensorCalibratePercentage = Convert.ToInt32(waterNTCResistanceValueNumericUpDown.Value * 10);
                    ThreePartWriteCallback(230, 44, (byte)App.SharedConnectedDevice.SetupTableData.WaterTemperatureSensorCalibratePercentage);
                }
                else if (App.SharedConnectedDevice.SetupTableData.WaterTemperatureSensorCalibratePercentage > App.SharedConnectedDevice.LimitTableData.WaterTemperatureSensorCalibratePercentageMax)
                {
                    waterNTCResistanceValueNumericUpDown.Value = Convert.ToDouble(App.SharedConnectedDevice.LimitTableData.WaterTemperatureSensorCalibratePercentageMax) / 10;
                    App.SharedConnectedDevice.SetupTableData.WaterTemperatureSensorCalibratePercentage = Convert.ToInt32(waterNTCResistanceValueNumericUpDown.Value * 10);
                    ThreePartWriteCallback(230, 44, (byte)App.SharedConnectedDevice.SetupTableData.WaterTemperatureSensorCalibratePercentage);

                }
                else
                {
                    waterNTCResistanceValueNumericUpDown.Value = Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.WaterTemperatureSensorCalibratePercentage) / 10;
                }

                // Equal limits leave a single allowed value, so the picker is disabled instead of
                // being given a range.
                if (App.SharedConnectedDevice.LimitTableData.WaterTemperatureSensorCalibratePercentageMin == App.SharedConnectedDevice.LimitTableData.WaterTemperatureSensorCalibratePercentageMax)
                {
                    waterNTCResistanceValueNumericUpDown.IsEnabled = false;
                }
                else
                {
                    waterNTCResistanceValueNumericUpDown.Minimum = Convert.ToDouble(App.SharedConnectedDevice.LimitTableData.WaterTemperatureSensorCalibratePercentageMin) / 10;
                    waterNTCResistanceValueNumericUpDown.Maximum = Convert.ToDouble(App.SharedConnectedDevice.LimitTableData.WaterTemperatureSensorCalibratePercentageMax) / 10;
                }

                // The hot calibration picker shows the stored byte minus 100, so it can go
                // negative. For example, limits 80 to 120 give a range of -20 to 20. A stored 150
                // is above 120, so the picker shows 20 and 120 is written.
                if (App.SharedConnectedDevice.LimitTableData.WaterTempHotCalibrationMin == 255 && App.SharedConnectedDevice.LimitTableData.WaterTempHotCalibrationMax == 255)
                {
                    waterHotCalibrationValveNumericUpDown.IsVisible = false;
                }
                else
                {
                    waterHotCalibrationValveNumericUpDown.IsVisible = true;
                    waterHotCalibrationValveNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.WaterTempHotCalibrationMin - 100;
                    waterHotCalibrationValveNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.WaterTempHotCalibrationMax - 100;

                    if (App.SharedConnectedDevice.SetupTableData.WaterTempHotCalibration < App.SharedConnectedDevice.LimitTableData.WaterTempHotCalibrationMin)
                    {
                        waterHotCalibrationValveNumericUpDown.Value = App.SharedConnectedDevice.LimitTableData.WaterTempHotCalibrationMin - 100;
                        ThreePartWriteCallback(230, 218, Convert.ToByte(waterHotCalibrationValveNumericUpDown.Value + 100));
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.WaterTempHotCalibration > App.SharedConnectedDevice.LimitTableData.WaterTempHotCalibrationMax)
                    {
                        waterHotCalibrationValveNumericUpDown.Value = App.SharedConnectedDevice.LimitTableData.WaterTempHotCalibrationMax - 100;
                        ThreePartWriteCallback(230, 218, Convert.ToByte(waterHotCalibrationValveNumericUpDown.Value + 100));
                    }
                    else
                    {
                        waterHotCalibrationValveNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.WaterTempHotCalibration - 100;
                    }

                }

                // Shown only once every value has been set, and then edits are allowed again.
                waterCalibrationDialog.IsVisible = true;
                loadCompleted = true;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        void activeSensorsWaterTempCheckBox_CheckedChanged(System.Object sender, Xamarin.Forms.CheckedChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    // The checkbox is written as 1 or 0 before the setup table is updated to
                    // match. Then the row layout and the menu are rebuilt from the new mode.
                    ThreePartWriteCallback(230, 6, Convert.ToByte(activeSensorsWaterTempCheckBox.IsChecked));
                    App.SharedConnectedDevice.SetupTableData.WaterTempSensorMode = Convert.ToInt16(activeSensorsWaterTempCheckBox.IsChecked);
                    SetWaterCompensationSensorLayout();
                    BuildMenuCallback();
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        void waterNTCResistanceNumericUpDown_ValueChanged(System.Object sender, Xamarin.Forms.ValueChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    // Multiplying in decimal keeps the product exact, so a picker value of 2.3
                    // becomes 23 before Convert.ToInt32 rounds it.
                    App.SharedConnectedDevice.SetupTableData.WaterTemperatureSensorCalibratePercentage = Convert.ToInt32(Convert.ToDecimal(waterNTCResistanceValueNumericUpDown.Value) * 10);

                    ThreePartWriteCallback(230, 44, (byte)App.SharedConnectedDevice.SetupTableData.WaterTemperatureSensorCalibratePercentage);
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        void waterHotCalibrationValveNumericUpDown_ValueChanged(System.Object sender, Xamarin.Forms.ValueChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {

                    // Adds back the 100 removed for display, so a picker value of -5 is stored and
                    // written as 95.
                    App.SharedConnectedDevice.SetupTableData.WaterTempHotCalibration = Convert.ToInt32(waterHotCalibrationValveNumericUpDown.Value + 100);
                    ThreePartWriteCallback(230, 218, (byte)App.SharedConnectedDevice.SetupTableData.WaterTempHotCalibration);
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Only hides the dialog, because each value was already written when it changed; the close
        /// button does the same.
        /// </summary>
        void doneWaterCalibration_Tapped(System.Object sender, System.EventArgs e)
        {
            waterCalibrationDialog.IsVisible = false;
        }

        void closeWaterCalibration_Tapped(System.Object sender, System.EventArgs e)
        {
            waterCalibrationDialog.IsVisible = false;
        }
    }
}
