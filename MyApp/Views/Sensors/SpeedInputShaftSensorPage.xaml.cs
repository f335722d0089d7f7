/*
 * A settings page for one speed sensor on the connected device. It reads the sensor's current
 * setup values and their allowed limits from App.SharedConnectedDevice, and uses them to show,
 * hide, enable and range-limit a checkbox, a pulses-per-revolution spinner and a calibration
 * dialog. When the user edits a value, the page stores it in the shared setup table and sends it
 * through a write callback supplied by whoever creates the page; flash write, offline mode, exit
 * and menu rebuilds go to other injected callbacks. The loadCompleted flag keeps changes made
 * while the page is filling its own controls from being sent to the device.
 */
using System;
using Microsoft.AppCenter.Crashes;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Infragistics.XF.Gauges;
using Button = Xamarin.Forms.Button;
using Image = Xamarin.Forms.Image;
using Label = Xamarin.Forms.Label;
using ListView = Xamarin.Forms.ListView;
using MyApp.ViewModels;
using static MyApp.Models.Data;

namespace MyApp.Views.Sensors
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SpeedInputShaftSensorPage : ContentPage
    {
        /// <summary>
        /// Last size that UpdateLayout was run for, so OnSizeAllocated can skip repeat calls with
        /// unchanged dimensions.
        /// </summary>
        double width;
        double height;
        /// <summary>
        /// False while buildPage or the calibration dialog setup is assigning control values, so
        /// the change handlers ignore those programmatic changes; true once user edits should be
        /// written.
        /// </summary>
        bool loadCompleted;
        Action FlashWriteCallback;
        /// <summary>
        /// Called here as (msgFunction.msgSetup, setupDataItem id, new value, false) for every
        /// single-item setup write this page makes.
        /// </summary>
        Action<byte, byte, byte, bool> ThreePartWriteCallback;
        Action BuildMenuCallback;
        Action ExitCallback;
        Action OfflineModeCallback;

        public SpeedInputShaftSensorPage(Action flashWriteCallback, Action<byte, byte, byte, bool> threePartWriteCallback, BaseViewModel vm, Action buildMenuCallback, Action exitCallback, Action offlineModeCallback)
        {
            try
            {
                // Must run before anything touches the XAML controls or BindingContext.
                InitializeComponent();

                FlashWriteCallback = flashWriteCallback;
                ThreePartWriteCallback = threePartWriteCallback;
                BuildMenuCallback = buildMenuCallback;
                ExitCallback = exitCallback;
                OfflineModeCallback = offlineModeCallback;

                // Before the first layout pass, Width and Height still hold Xamarin.Forms' unset
                // size, so the first UpdateLayout usually takes the narrow branch until
                // OnSizeAllocated reports real dimensions.
                width = Width;
                height = Height;

                // Set before UpdateLayout, which casts BindingContext to BaseViewModel and writes
                // column settings onto it.
                BindingContext = vm;
                UpdateLayout();

                // Posted to the main thread so the controls are filled after the constructor
                // returns; loadCompleted is still false here, so that fill sends nothing to the
                // device.
                Device.BeginInvokeOnMainThread(() => { buildPage(); });
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            //Magic code to update the page when it needs it
            MessagingCenter.Subscribe<object, object>(this, "ReloadPage", (sender, args) => {
                loadCompleted = false;
                Device.BeginInvokeOnMainThread(() => { buildPage(); });
            });
        }

        protected override void OnDisappearing()
        {
            try
            {
                MessagingCenter.Unsubscribe<object, object>(this, "ReloadPage");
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
                // Size allocation can repeat with the same values; the column settings only change
                // when the size actually differs. Example: going from 400x800 to 800x400 makes
                // width > height and switches to the 200/100 "Start" layout.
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
        /// Picks table column widths and value alignment on the view model from the page's cached
        /// orientation: wide (landscape) gets 200/100 with start alignment, anything else,
        /// including a square or unset size, gets 115/50 centred.
        /// </summary>
        private void UpdateLayout()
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

        /// <summary>
        /// Fills the sensor controls from the device's limit and setup tables. The active-state
        /// limits decide visibility and whether the user may change the state, the pulses limits
        /// decide the spinner's range, and SetSpeedInputShaftSensorLayout then makes visibility
        /// agree with the checkbox. It ends by setting loadCompleted so later edits are written.
        /// </summary>
        public void buildPage()
        {
            try
            {
                // Reset to unchecked first so a setup value matching no case below leaves the
                // sensor shown as off. Visibility is reset too, because a previous rebuild may
                // have hidden the checkbox.
                activeSensorsSpeedCheckBox.IsChecked = false;
                activeSensorsSpeedCheckBox.IsVisible = true;

                // A limit pair of 255/255 means the device has no active setting for this sensor,
                // so the checkbox, the calibration button and the pulses control are hidden and
                // nothing else is set up.
                if (App.SharedConnectedDevice.LimitTableData.SpeedInputShaftSensorActiveMin == 255 && App.SharedConnectedDevice.LimitTableData.SpeedInputShaftSensorActiveMax == 255)
                {
                    activeSensorsSpeedCheckBox.IsVisible = false;
                    activeSensorsSpeedButton.IsVisible = false;
                    speedInputShaftSensorPulsesRevolutionNumericUpDown.IsVisible = false;
                }
                else
                {
                    // A 0/0 limit pair is treated like the 255 pair above: the whole active-state
                    // group is hidden and left unconfigured, but the pulses block below still
                    // runs.
                    if (App.SharedConnectedDevice.LimitTableData.SpeedInputShaftSensorActiveMin == App.SharedConnectedDevice.LimitTableData.SpeedInputShaftSensorActiveMax && App.SharedConnectedDevice.LimitTableData.SpeedInputShaftSensorActiveMin == 0)
                    {
                        activeSensorsSpeedCheckBox.IsVisible = false;
                        activeSensorsSpeedButton.IsVisible = false;
                        speedInputShaftSensorPulsesRevolutionNumericUpDown.IsVisible = false;
                    }
                    else
                    {
                        // Both ON variants show as checked with the calibration button and the
                        // pulses spinner visible; an unknown value leaves the checkbox unchecked
                        // and visibility as it was.
                        switch (App.SharedConnectedDevice.SetupTableData.SpeedInputShaftSensorActive)
                        {
                            case (int)ActiveSensorSpeedOnOff.SENSOR_OFF:
                                activeSensorsSpeedCheckBox.IsChecked = false;
                                activeSensorsSpeedButton.IsVisible = false;
                                speedInputShaftSensorPulsesRevolutionNumericUpDown.IsVisible = false;
                                break;

                            case (int)ActiveSensorSpeedOnOff.SENSOR_ON:
                                activeSensorsSpeedCheckBox.IsChecked = true;
                                activeSensorsSpeedButton.IsVisible = true;
                                speedInputShaftSensorPulsesRevolutionNumericUpDown.IsVisible = true;
                                break;

                            case (int)ActiveSensorSpeedOnOff.SENSOR_ON_HALL:
                                activeSensorsSpeedCheckBox.IsChecked = true;
                                activeSensorsSpeedButton.IsVisible = true;
                                speedInputShaftSensorPulsesRevolutionNumericUpDown.IsVisible = true;
                                break;

                            default:
                                break;
                        }

                        // Equal limits mean the active state is fixed, so the checkbox is locked.
                        // The calibration button stays usable only when the fixed value is
                        // SENSOR_ON; for any other fixed value its IsEnabled is left as it was.
                        if (App.SharedConnectedDevice.LimitTableData.SpeedInputShaftSensorActiveMin == App.SharedConnectedDevice.LimitTableData.SpeedInputShaftSensorActiveMax)
                        {
                            activeSensorsSpeedCheckBox.IsEnabled = false;

                            switch (App.SharedConnectedDevice.LimitTableData.SpeedInputShaftSensorActiveMin)
                            {
                                case (int)ActiveSensorSpeedOnOff.SENSOR_OFF:
                                    activeSensorsSpeedButton.IsEnabled = false;
                                    break;

                                case (int)ActiveSensorSpeedOnOff.SENSOR_ON:
                                    activeSensorsSpeedButton.IsEnabled = true;
                                    break;

                                default:
                                    break;
                            };
                        }
                        else
                        {
                            activeSensorsSpeedCheckBox.IsEnabled = true;
                            activeSensorsSpeedButton.IsEnabled = true;
                        }
                    }

                    if (App.SharedConnectedDevice.LimitTableData.SpeedInputShaftSensorPulsesPerRevolutionMin == 255 && App.SharedConnectedDevice.LimitTableData.SpeedInputShaftSensorPulsesPerRevolutionMax == 255)
                    {
                        speedInputShaftSensorPulsesRevolutionNumericUpDown.IsVisible = false;
                    }
                    else
                    {
                        // The current value is applied before the range. When the limits are equal
                        // the spinner is only disabled, and its Minimum and Maximum keep whatever
                        // they had before.
                        speedInputShaftSensorPulsesRevolutionNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.SpeedInputShaftSensorPulsesPerRevolution;

                        if (App.SharedConnectedDevice.LimitTableData.SpeedInputShaftSensorPulsesPerRevolutionMin == App.SharedConnectedDevice.LimitTableData.SpeedInputShaftSensorPulsesPerRevolutionMax)
                        {
                            speedInputShaftSensorPulsesRevolutionNumericUpDown.IsEnabled = false;
                        }
                        else
                        {
                            speedInputShaftSensorPulsesRevolutionNumericUpDown.IsEnabled = true;
                            speedInputShaftSensorPulsesRevolutionNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.SpeedInputShaftSensorPulsesPerRevolutionMin;
                            speedInputShaftSensorPulsesRevolutionNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.SpeedInputShaftSensorPulsesPerRevolutionMax;
                        }
                    }

                    // Runs on every path except the 255/255 case and recomputes visibility from
                    // the checkbox. In the 0/0 case the checkbox is still unchecked from the reset
                    // above, so the button and spinner end up hidden.
                    SetSpeedInputShaftSensorLayout();
                }

                loadCompleted = true;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Shows the calibration button and pulses spinner only while the checkbox is checked. The
        /// spinner is still kept hidden when its limits are the 255/255 pair, matching buildPage.
        /// </summary>
        public void SetSpeedInputShaftSensorLayout()
        {
            try
            {
                if (activeSensorsSpeedCheckBox.IsChecked)
                {
                    activeSensorsSpeedButton.IsVisible = true;
                    if (App.SharedConnectedDevice.LimitTableData.SpeedInputShaftSensorPulsesPerRevolutionMin == 255 && App.SharedConnectedDevice.LimitTableData.SpeedInputShaftSensorPulsesPerRevolutionMax == 255)
                    {
                        speedInputShaftSensorPulsesRevolutionNumericUpDown.IsVisible = false;
                    }
                    else
                    {
                        speedInputShaftSensorPulsesRevolutionNumericUpDown.IsVisible = true;
                    }
                }
                else
                {
                    activeSensorsSpeedButton.IsVisible = false;
                    speedInputShaftSensorPulsesRevolutionNumericUpDown.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Opens the calibration dialog after forcing the stored calibration percentage into the
        /// device's limits. Any correction is saved to the setup table and written to the device.
        /// </summary>
        private void activeSensorsSpeedButton_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Suppresses speedCalibrationValveNumericUpDown_ValueChanged while the value and
                // range are assigned below, so only the explicit out-of-range corrections are
                // written.
                loadCompleted = false;
                // The range is first widened to cover both its old bounds and the limits, so the
                // Value assignment is not clamped by a stale range. Example: range 0..50, limits
                // 20..80, stored 95 gives range 0..80, value 80, stored and written as 80, then
                // range 20..80.
                speedCalibrationValveNumericUpDown.Maximum = Math.Max(speedCalibrationValveNumericUpDown.Maximum, App.SharedConnectedDevice.LimitTableData.SpeedInputShaftSensorCalibrationPercentageMax);
                speedCalibrationValveNumericUpDown.Minimum = Math.Min(speedCalibrationValveNumericUpDown.Minimum, App.SharedConnectedDevice.LimitTableData.SpeedInputShaftSensorCalibrationPercentageMin);
                if (App.SharedConnectedDevice.SetupTableData.SpeedInputShaftSensorCalibrationPercentage < App.SharedConnectedDevice.LimitTableData.SpeedInputShaftSensorCalibrationPercentageMin)
                {
                    speedCalibrationValveNumericUpDown.Value = App.SharedConnectedDevice.LimitTableData.SpeedInputShaftSensorCalibrationPercentageMin;
                    App.SharedConnectedDevice.SetupTableData.SpeedInputShaftSensorCalibrationPercentage = Convert.ToInt32(speedCalibrationValveNumericUpDown.Value);
                    ThreePartWriteCallback((byte)msgFunction.msgSetup, (byte)setupDataItem.SpeedInputShaftSensorCalibrationPercentage, (byte)App.SharedConnectedDevice.SetupTableData.SpeedInputShaftSensorCalibrationPercentage, false);
                }
                else if (App.SharedConnectedDevice.SetupTableData.SpeedInputShaftSensorCalibrationPercentage > App.SharedConnectedDevice.LimitTableData.SpeedInputShaftSensorCalibrationPercentageMax)
                {
                    speedCalibrationValveNumericUpDown.Value = App.SharedConnectedDevice.LimitTableData.SpeedInputShaftSensorCalibrationPercentageMax;
                    App.SharedConnectedDevice.SetupTableData.SpeedInputShaftSensorCalibrationPercentage = Convert.ToInt32(speedCalibrationValveNumericUpDown.Value);
                    ThreePartWriteCallback((byte)msgFunction.msgSetup, (byte)setupDataItem.SpeedInputShaftSensorCalibrationPercentage, (byte)App.SharedConnectedDevice.SetupTableData.SpeedInputShaftSensorCalibrationPercentage, false);
                }
                else
                {
                    speedCalibrationValveNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.SpeedInputShaftSensorCalibrationPercentage;
                }

                // With equal limits the spinner is disabled and keeps the widened range from
                // above; otherwise the range narrows to exactly the limits.
                if (App.SharedConnectedDevice.LimitTableData.SpeedInputShaftSensorCalibrationPercentageMin == App.SharedConnectedDevice.LimitTableData.SpeedInputShaftSensorCalibrationPercentageMax)
                {
                    speedCalibrationValveNumericUpDown.IsEnabled = false;
                }
                else
                {
                    speedCalibrationValveNumericUpDown.IsEnabled = true;
                    speedCalibrationValveNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.SpeedInputShaftSensorCalibrationPercentageMin;
                    speedCalibrationValveNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.SpeedInputShaftSensorCalibrationPercentageMax;
                }

                speedCalibrationDialog.IsVisible = true;

                loadCompleted = true;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void activeSensorsSpeedCheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                // Skipped while buildPage is filling the controls, so only user taps write the
                // active state.
                if (loadCompleted)
                {
                    if (activeSensorsSpeedCheckBox.IsChecked)
                    {
                        // Checking always writes SENSOR_ON, never SENSOR_ON_HALL, and the local
                        // setup table gets 1 or 0 to match what was sent.
                        ThreePartWriteCallback((byte)msgFunction.msgSetup, (byte)setupDataItem.SpeedInputShaftSensorActive, (byte)ActiveSensorSpeedOnOff.SENSOR_ON, false);
                        App.SharedConnectedDevice.SetupTableData.SpeedInputShaftSensorActive = 1;
                    }
                    else
                    {
                        ThreePartWriteCallback((byte)msgFunction.msgSetup, (byte)setupDataItem.SpeedInputShaftSensorActive, (byte)ActiveSensorSpeedOnOff.SENSOR_OFF, false);
                        App.SharedConnectedDevice.SetupTableData.SpeedInputShaftSensorActive = 0;
                    }

                    SetSpeedInputShaftSensorLayout();

                    // Lets the page's owner rebuild its menu after the active state changes.
                    BuildMenuCallback();
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void speedInputShaftSensorPulsesRevolutionNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                // Only user edits are written. The setup table is updated before the conversion to
                // a byte, so a value above 255 makes Convert.ToByte throw after the table has
                // changed; the catch logs it and nothing is sent.
                if (loadCompleted)
                {
                    App.SharedConnectedDevice.SetupTableData.SpeedInputShaftSensorPulsesPerRevolution = Convert.ToInt32(speedInputShaftSensorPulsesRevolutionNumericUpDown.Value);
                    ThreePartWriteCallback((byte)msgFunction.msgSetup, (byte)setupDataItem.SpeedInputShaftSensorPulsesPerRevolution, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.SpeedInputShaftSensorPulsesPerRevolution), false);
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Only hides the dialog. Each calibration change has already been written as it was made,
        /// so closing sends nothing and reverts nothing.
        /// </summary>
        private void doneSpeedCalibration_Tapped(object sender, EventArgs e)
        {
            try
            {
                speedCalibrationDialog.IsVisible = false;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void speedCalibrationValveNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                // Ignored while activeSensorsSpeedButton_Tapped sets up the dialog; afterwards
                // each spinner change updates the setup table and is written at once.
                if (loadCompleted)
                {
                    App.SharedConnectedDevice.SetupTableData.SpeedInputShaftSensorCalibrationPercentage = Convert.ToInt32(speedCalibrationValveNumericUpDown.Value);
                    ThreePartWriteCallback((byte)msgFunction.msgSetup, (byte)setupDataItem.SpeedInputShaftSensorCalibrationPercentage, (byte)App.SharedConnectedDevice.SetupTableData.SpeedInputShaftSensorCalibrationPercentage, false);
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Behaves exactly like doneSpeedCalibration_Tapped, with no cancel or rollback of written
        /// values.
        /// </summary>
        private void closeSpeedCalibration_Tapped(object sender, EventArgs e)
        {
            try
            {
                speedCalibrationDialog.IsVisible = false;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Unlike the other handlers this has no try/catch, so an exception from the callback
        /// reaches the event's raiser.
        /// </summary>
        void flashWrite_Tapped(System.Object sender, System.EventArgs e)
        {
            FlashWriteCallback();
        }

        /// <summary>
        /// Offline mode is handled entirely by the page's owner through the injected callback.
        /// </summary>
        void OfflineMode_Clicked(System.Object sender, System.EventArgs e)
        {
            try
            {
                OfflineModeCallback();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Exit is handled by the injected callback; any exception it throws is only logged.
        /// </summary>
        void ExitThread_Clicked(System.Object sender, System.EventArgs e)
        {
            try
            {
                ExitCallback();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
    }
}
