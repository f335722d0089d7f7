/*
 * Shows and edits an air-temperature sensor's settings for the device in
 * App.SharedConnectedDevice. Current values come from its SetupTableData and allowed ranges from
 * its LimitTableData. buildPage sets the sensor checkbox, calibration button and credit label from
 * those tables, and runs again when a ReloadPage message arrives while the page is shown. User
 * edits update SetupTableData and pass three bytes to the write callback given by the page's
 * creator. The loadCompleted flag stays false while code fills controls, so change handlers only
 * send writes for user edits.
 */
using MyApp.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Microsoft.AppCenter.Crashes;

namespace MyApp.Views.Sensors
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AirSensorPage : ContentPage
    {
        /// <summary>
        /// Last size seen, compared in OnSizeAllocated so UpdateLayout runs only when the size
        /// actually changes.
        /// </summary>
        double width;
        double height;
        /// <summary>
        /// False while buildPage or the calibration dialog fill controls, so the change handlers
        /// skip writing; it starts false, so nothing is written before the first build finishes.
        /// </summary>
        bool loadCompleted;
        /// <summary>
        /// Supplied by the page's creator and called without a null check, so each one must be
        /// given.
        /// </summary>
        Action FlashWriteCallback;
        Action<byte, byte, byte> ThreePartWriteCallback;
        Action BuildMenuCallback;

        public AirSensorPage(Action flashWriteCallback, Action<byte, byte, byte> threePartWriteCallback, BaseViewModel vm, Action buildMenuCallback)
        {
            try
            {
                InitializeComponent();
                FlashWriteCallback = flashWriteCallback;
                ThreePartWriteCallback = threePartWriteCallback;
                BuildMenuCallback = buildMenuCallback;
                // Before the first layout pass Width and Height are both -1, so width > height is
                // false and UpdateLayout picks the narrow column set until OnSizeAllocated reports
                // the real size.
                width = Width;
                height = Height;
                // Must be set before UpdateLayout and buildPage, which cast it to BaseViewModel; a
                // null or other type makes them throw and log.
                BindingContext = vm;
                UpdateLayout();

                // buildPage is queued on the main thread, so it runs after the constructor has
                // returned and the page object is fully set up.
                Device.BeginInvokeOnMainThread(() =>
                {
                    buildPage();
                });
            }
            catch (Exception exc)
            {
                // Errors are reported to App Center and swallowed, as in most methods below, so a
                // failure leaves the page open in whatever state it reached.
                Crashes.TrackError(exc);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Removed again in OnDisappearing, so ReloadPage messages rebuild the page only while
            // it is shown; any sender matches and the argument is ignored.
            MessagingCenter.Subscribe<object, object>(this, "ReloadPage",
            (sender, args) =>
            {
                // Cleared before the rebuild so the checkbox reset in buildPage does not trigger a
                // device write; buildPage sets it true again when done.
                loadCompleted = false;
                Device.BeginInvokeOnMainThread(() =>
                {
                    buildPage();
                });
            });
        }

        protected override void OnDisappearing()
        {
            try
            {
                MessagingCenter.Unsubscribe<object, object>(this, "ReloadPage");
            }
            catch (Exception exc)
            {
                Crashes.TrackError(exc);
            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            try
            {
                base.OnSizeAllocated(width, height);

                // Layout can be reported repeatedly with the same size; comparing with the stored
                // values keeps the view model from being reset on every pass.
                if (this.width != width || this.height != height)
                {
                    this.width = width;
                    this.height = height;

                    UpdateLayout();
                }
            }
            catch (Exception exc)
            {
                Crashes.TrackError(exc);
            }
        }

        void UpdateLayout()
        {
            try
            {
                var vm = (BaseViewModel)BindingContext;

                // Wider than tall gets the wide columns; square or taller gets narrow centered
                // ones. Example: 800×400 gives 200/100 and Start, 400×800 gives 115/50 and Center.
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
            catch (Exception exc)
            {
                Crashes.TrackError(exc);
            }
        }

        public void buildPage()
        {
            try
            {
                // Used only for Brand.CreditLabelIsVisible, which decides whether the credit label
                // may show when the sensor is on.
                var vm = (BaseViewModel)BindingContext;

                // AirTemp
                activeSensorsAirTempCheckBox.IsChecked = false;
                // Controls start from one default state (unchecked, enabled, visible) so a rebuild
                // clears what an earlier build set; the branches below only change what differs.
                activeSensorsAirTempCheckBox.IsEnabled = true;
                activeSensorsAirTempCheckBox.IsVisible = true;
                activeSensorsAirTempButton.IsEnabled = true;

                // Both mode limits at 255 hide the checkbox, the button and the credit label
                // altogether.
                if ((App.SharedConnectedDevice.LimitTableData.AirTempSensorModeMin == 255) && (App.SharedConnectedDevice.LimitTableData.AirTempSensorModeMax == 255))
                {
                    activeSensorsAirTempCheckBox.IsVisible = false;
                    activeSensorsAirTempButton.IsVisible = false;
                    creditLabel.IsVisible = false;
                }
                else if ((App.SharedConnectedDevice.LimitTableData.AirTempSensorModeMin == App.SharedConnectedDevice.LimitTableData.AirTempSensorModeMax) && (App.SharedConnectedDevice.LimitTableData.AirTempSensorModeMin == 0))
                {
                    // Both mode limits at 0 keep the checkbox visible but unchecked and disabled,
                    // with the button hidden.
                    activeSensorsAirTempCheckBox.IsEnabled = false;
                    activeSensorsAirTempButton.IsVisible = false;
                    creditLabel.IsVisible = false;
                }
                else
                {
                    // The stored mode sets the checkbox: modes 1 and 2 look the same (checked,
                    // button shown), and a value outside 0 to 2 keeps the unchecked default.
                    switch (App.SharedConnectedDevice.SetupTableData.AirTempSensorMode)
                    {
                        case 0:
                            activeSensorsAirTempCheckBox.IsChecked = false;
                            activeSensorsAirTempButton.IsVisible = false;
                            creditLabel.IsVisible = false;
                            break;
                        case 1:
                            activeSensorsAirTempCheckBox.IsChecked = true;
                            activeSensorsAirTempButton.IsVisible = true;
                            creditLabel.IsVisible = vm.Brand.CreditLabelIsVisible;
                            break;
                        case 2:
                            activeSensorsAirTempCheckBox.IsChecked = true;
                            activeSensorsAirTempButton.IsVisible = true;
                            creditLabel.IsVisible = vm.Brand.CreditLabelIsVisible;
                            break;
                    }

                    // Equal limits allow just one mode, so the checkbox is locked; for modes 1 and
                    // 2 the calibration button stays enabled.
                    if (App.SharedConnectedDevice.LimitTableData.AirTempSensorModeMin == App.SharedConnectedDevice.LimitTableData.AirTempSensorModeMax)
                    {
                        switch (App.SharedConnectedDevice.LimitTableData.AirTempSensorModeMin)
                        {
                            case 0:
                                activeSensorsAirTempCheckBox.IsEnabled = false;
                                activeSensorsAirTempButton.IsEnabled = false;
                                creditLabel.IsVisible = false;
                                break;
                            case 1:
                                activeSensorsAirTempCheckBox.IsEnabled = false;
                                activeSensorsAirTempButton.IsEnabled = true;
                                creditLabel.IsVisible = vm.Brand.CreditLabelIsVisible;
                                break;
                            case 2:
                                activeSensorsAirTempCheckBox.IsEnabled = false;
                                activeSensorsAirTempButton.IsEnabled = true;
                                creditLabel.IsVisible = vm.Brand.CreditLabelIsVisible;
                                break;
                        }
                    }

                    // Must come after the checkbox is set, since it reads IsChecked and may hide
                    // the button again when both calibration limits are 255.
                    SetAirTemperatureSensorLayout();
                }

                // Only after this do handlers write; an exception above leaves it false, so user
                // edits go unsent until a later rebuild succeeds.
                loadCompleted = true;
            }
            catch (Exception exc)
            {
                Crashes.TrackError(exc);
            }
        }

        void flashWrite_Tapped(System.Object sender, System.EventArgs e)
        {
            // No try/catch here, so an exception from the callback is not logged by this page.
            FlashWriteCallback();
        }

        public void SetAirTemperatureSensorLayout()
        {
            try
            {
                var vm = (BaseViewModel)BindingContext;
                // Air Temp
                if (activeSensorsAirTempCheckBox.IsChecked == true)
                {
                    // Both calibration limits at 255 hide the button even while the sensor is on.
                    if ((App.SharedConnectedDevice.LimitTableData.AirTemperatureSensorCalibratePercentageMax == 255) && (App.SharedConnectedDevice.LimitTableData.AirTemperatureSensorCalibratePercentageMin == 255))
                    {
                        activeSensorsAirTempButton.IsVisible = false;
                    }
                    else
                    {
                        activeSensorsAirTempButton.IsVisible = true;
                    }
                    // The credit label follows the sensor being on, whatever the button's
                    // visibility.
                    creditLabel.IsVisible = vm.Brand.CreditLabelIsVisible;
                }
                else
                {
                    activeSensorsAirTempButton.IsVisible = false;
                    creditLabel.IsVisible = false;
                }
            }
            catch (Exception exc)
            {
                Crashes.TrackError(exc);
            }
        }

        void activeSensorsAirTempButton_Tapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                // Off while the dialog is filled, so setting Value below fires no write from the
                // ValueChanged handlers; the writes needed here are sent explicitly.
                loadCompleted = false;

                // An out-of-range stored percentage is replaced by the nearest limit, which is
                // shown, stored and written. Example: stored 20, minimum 30 gives a display of
                // 3.0, stored 30, written 30.
                if (App.SharedConnectedDevice.SetupTableData.AirTemperatureSensorCalibratePercentage < App.SharedConnectedDevice.LimitTableData.AirTemperatureSensorCalibratePercentageMin)
                {
                    airNTCResistanceValueNumericUpDown.Value = (Convert.ToDouble(App.SharedConnectedDevice.LimitTableData.AirTemperatureSensorCalibratePercentageMin) / 10);
                    // Reading back ×10 through Convert.ToInt32 rounds to the nearest whole number,
                    // absorbing floating-point error from the /10 and ×10 round trip.
                    App.SharedConnectedDevice.SetupTableData.AirTemperatureSensorCalibratePercentage = Convert.ToInt32(airNTCResistanceValueNumericUpDown.Value * 10);
                    // The (byte) cast keeps only the low eight bits, so the written value matches
                    // the stored one only within 0 to 255.
                    ThreePartWriteCallback(230, 50, (byte)App.SharedConnectedDevice.SetupTableData.AirTemperatureSensorCalibratePercentage);
                }
                else if (App.SharedConnectedDevice.SetupTableData.AirTemperatureSensorCalibratePercentage > App.SharedConnectedDevice.LimitTableData.AirTemperatureSensorCalibratePercentageMax)
                {
                    airNTCResistanceValueNumericUpDown.Value = (Convert.ToDouble(App.SharedConnectedDevice.LimitTableData.AirTemperatureSensorCalibratePercentageMax) / 10);
                    App.SharedConnectedDevice.SetupTableData.AirTemperatureSensorCalibratePercentage = Convert.ToInt32(airNTCResistanceValueNumericUpDown.Value * 10);
                    ThreePartWriteCallback(230, 50, (byte)App.SharedConnectedDevice.SetupTableData.AirTemperatureSensorCalibratePercentage);
                }
                else
                {
                    // Shown in tenths: a stored 37 displays as 3.7.
                    airNTCResistanceValueNumericUpDown.Value = Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.AirTemperatureSensorCalibratePercentage) / 10;
                }
                // Equal limits lock the control; otherwise the limits, in tenths, become its
                // range.
                if (App.SharedConnectedDevice.LimitTableData.AirTemperatureSensorCalibratePercentageMin == App.SharedConnectedDevice.LimitTableData.AirTemperatureSensorCalibratePercentageMax)
                {
                    airNTCResistanceValueNumericUpDown.IsEnabled = false;
                }
                else
                {
                    airNTCResistanceValueNumericUpDown.Minimum = (Convert.ToDouble(App.SharedConnectedDevice.LimitTableData.AirTemperatureSensorCalibratePercentageMin) / 10);
                    airNTCResistanceValueNumericUpDown.Maximum = (Convert.ToDouble(App.SharedConnectedDevice.LimitTableData.AirTemperatureSensorCalibratePercentageMax) / 10);
                }

                // Hot calibration offset
                if ((App.SharedConnectedDevice.LimitTableData.AirTempHotCalibrationMin == 255) && (App.SharedConnectedDevice.LimitTableData.AirTempHotCalibrationMax == 255))
                {
                    // Both hot limits at 255 hide the hot calibration control.
                    airHotCalibrationValveNumericUpDown.IsVisible = false;
                }
                else
                {
                    airHotCalibrationValveNumericUpDown.IsVisible = true;
                    // Hot calibration is stored with an offset of 100: stored 95 shows as -5, and
                    // limits 90 to 110 give a range of -10 to 10.
                    airHotCalibrationValveNumericUpDown.Minimum = (App.SharedConnectedDevice.LimitTableData.AirTempHotCalibrationMin - 100);
                    airHotCalibrationValveNumericUpDown.Maximum = (App.SharedConnectedDevice.LimitTableData.AirTempHotCalibrationMax - 100);

                    // An out-of-range stored value is replaced on screen by the nearest limit and
                    // written with 100 added back; Convert.ToByte throws, and the error is logged,
                    // if that sum falls outside 0 to 255.
                    if (App.SharedConnectedDevice.SetupTableData.AirTempHotCalibration < App.SharedConnectedDevice.LimitTableData.AirTempHotCalibrationMin)
                    {
                        airHotCalibrationValveNumericUpDown.Value = (App.SharedConnectedDevice.LimitTableData.AirTempHotCalibrationMin - 100);
                        ThreePartWriteCallback(230, 219, Convert.ToByte(airHotCalibrationValveNumericUpDown.Value + 100));
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.AirTempHotCalibration > App.SharedConnectedDevice.LimitTableData.AirTempHotCalibrationMax)
                    {
                        airHotCalibrationValveNumericUpDown.Value = (App.SharedConnectedDevice.LimitTableData.AirTempHotCalibrationMax - 100);
                        ThreePartWriteCallback(230, 219, Convert.ToByte(airHotCalibrationValveNumericUpDown.Value + 100));
                    }
                    else
                    {
                        airHotCalibrationValveNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.AirTempHotCalibration - 100;
                    }
                }
                // Shown only after every value and range is set.
                airCalibrationDialog.IsVisible = true;

                // Turned back on so edits made in the open dialog are written.
                loadCompleted = true;
            }
            catch (Exception exc)
            {
                Crashes.TrackError(exc);
            }
        }

        void activeSensorsAirTempCheckBox_CheckedChanged(System.Object sender, Xamarin.Forms.CheckedChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    // Convert.ToByte sends 1 when checked and 0 when not, and the same number is
                    // stored, so unchecking and rechecking leaves mode 1 even if it was 2.
                    ThreePartWriteCallback(230, 7, Convert.ToByte(activeSensorsAirTempCheckBox.IsChecked));
                    App.SharedConnectedDevice.SetupTableData.AirTempSensorMode = Convert.ToInt16(activeSensorsAirTempCheckBox.IsChecked);
                    SetAirTemperatureSensorLayout();
                    // The owner is told after the page's own layout has been updated for the new
                    // mode.
                    BuildMenuCallback();
                }
            }
            catch (Exception exc)
            {
                Crashes.TrackError(exc);
            }
        }

        void airNTCResistanceNumericUpDown_ValueChanged(System.Object sender, Xamarin.Forms.ValueChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    // Converts the display back to stored units; Convert.ToInt32 on a decimal
                    // rounds to nearest, so 4.2 stores and writes 42.
                    App.SharedConnectedDevice.SetupTableData.AirTemperatureSensorCalibratePercentage = Convert.ToInt32(Convert.ToDecimal(airNTCResistanceValueNumericUpDown.Value * 10));
                    ThreePartWriteCallback(230, 50, (byte)App.SharedConnectedDevice.SetupTableData.AirTemperatureSensorCalibratePercentage);
                }
            }
            catch (Exception exc)
            {
                Crashes.TrackError(exc);
            }
        }

        void airHotCalibrationValveNumericUpDown_ValueChanged(System.Object sender, Xamarin.Forms.ValueChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    // Adds the 100 offset back: a display of -3 is stored and written as 97.
                    App.SharedConnectedDevice.SetupTableData.AirTempHotCalibration = Convert.ToInt32(airHotCalibrationValveNumericUpDown.Value + 100);
                    ThreePartWriteCallback(230, 219, (byte)App.SharedConnectedDevice.SetupTableData.AirTempHotCalibration);
                }
            }
            catch (Exception exc)
            {
                Crashes.TrackError(exc);
            }
        }
        
        void doneAirCalibration_Tapped(object sender, System.EventArgs e)
        {
            // Each change was already written as it happened, so closing the dialog sends nothing
            // and undoes nothing.
            airCalibrationDialog.IsVisible = false;
        }

        void closeAirCalibration_Tapped(object sender, System.EventArgs e)
        {
            // Same as Done: hiding the dialog leaves written values in place.
            airCalibrationDialog.IsVisible = false;
        }
    }
}
