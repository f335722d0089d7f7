/*
 * Shows and edits the output-shaft speed sensor settings of the device held in
 * App.SharedConnectedDevice: LimitTableData decides which controls are shown or enabled and their
 * ranges, and SetupTableData supplies the current values. The constructor stores the callbacks it
 * is given, binds the view model, sets the column widths and queues buildPage on the main thread.
 * buildPage fills the controls and then sets loadCompleted, which every change handler checks
 * before writing, so values set by code are not sent back to the device. User edits update
 * SetupTableData and go out through ThreePartWriteCallback. While the page is shown, a
 * "ReloadPage" message rebuilds it, and flash write, offline mode, exit and menu rebuild are left
 * to the caller's callbacks.
 */
using System;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using MyApp.ViewModels;
using Xamarin.CommunityToolkit.Behaviors;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyApp.Views.Sensors
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SpeedOutputShaftSensorPage : ContentPage
    {
        /// <summary>
        /// Last size applied to the column layout; OnSizeAllocated compares against it so
        /// UpdateLayout runs only when the size really changes.
        /// </summary>
        private double width;
        private double height;
        /// <summary>
        /// Gate for the change handlers: while false, setting IsChecked or Value from code raises
        /// their events but nothing is written to the device or to SetupTableData.
        /// </summary>
        private bool loadCompleted = false;
        /// <summary>
        /// Callbacks supplied by the creator of the page; the page calls them and never replaces
        /// them after construction.
        /// </summary>
        private Action FlashWriteCallback;
        private Action<byte, byte, byte, bool> ThreePartWriteCallback;
        private Action BuildMenuCallback;
        private Action ExitCallback;
        private Action OfflineModeCallback;


        public SpeedOutputShaftSensorPage(Action flashWriteCallback, Action<byte, byte, byte, bool> threePartWriteCallback, BaseViewModel vm, Action buildMenuCallback, Action exitCallback, Action offlineModeCallback)
        {
            try
            {
                InitializeComponent();
                this.FlashWriteCallback = flashWriteCallback;
                this.ThreePartWriteCallback = threePartWriteCallback;
                this.BuildMenuCallback = buildMenuCallback;
                this.ExitCallback = exitCallback;
                this.OfflineModeCallback = offlineModeCallback;
                // Until a size has been allocated these two values are equal, so width > height is
                // false and UpdateLayout applies the portrait widths until OnSizeAllocated reports
                // the real size.
                width = this.Width;
                height = this.Height;
                // BindingContext must be set before UpdateLayout, which casts it to BaseViewModel;
                // a null view model makes that call throw, and the exception is only tracked.
                this.BindingContext = vm;
                this.UpdateLayout();
                // buildPage is queued rather than called directly, so it runs on the main thread
                // after the constructor returns; loadCompleted is still false then, so the values
                // it sets are not written back.
                Device.BeginInvokeOnMainThread(() =>
                {
                    this.buildPage();
                });

            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The subscription lives only while the page is visible. The reload clears
            // loadCompleted first so that the controls buildPage resets do not trigger writes.
            MessagingCenter.Subscribe<object, object>(this, "ReloadPage", (sender, args) =>
            {
                loadCompleted = false;
                Device.BeginInvokeOnMainThread(() =>
                {
                    this.buildPage();
                });
            });
        }

        protected override void OnDisappearing()
        {
            try
            {
                // Pairs with the Subscribe in OnAppearing, so a hidden page does not rebuild
                // itself on "ReloadPage".
                MessagingCenter.Unsubscribe<object, object>(this, "ReloadPage");
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            try
            {
                base.OnSizeAllocated(width, height);
                // Size callbacks can repeat with the same values; the check avoids pushing
                // identical widths into the view model each time.
                if (this.width != width || this.height != height)
                {
                    this.width = width;
                    this.height = height;
                    this.UpdateLayout();
                }
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
            }
        }

        private void UpdateLayout()
        {
            try
            {
                // Values pushed to the view model are presumably bound by the XAML columns. For
                // example, 800 by 400 is landscape and gives 200/100 with Start alignment, while
                // 400 by 800 gives 115/50 with Center alignment; equal sides count as portrait.
                BaseViewModel vm = (BaseViewModel)this.BindingContext;

                // portrait or landscape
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
            catch (Exception e)
            {
                Crashes.TrackError(e);
            }
        }

        public void buildPage()
        {
            try
            {
                // Resetting first means any path below that does not check the box leaves it
                // unchecked, which later makes SetSpeedOutputShaftSensorLayout hide the button and
                // pulses control.
                activeSensorsSpeedCheckBox.IsChecked = false;
                activeSensorsSpeedCheckBox.IsVisible = true;
                // When both active limits are 255, the checkbox, the calibrate button and the
                // pulses control are hidden and none of the rest of this page's setup runs,
                // including the pulses range and SetSpeedOutputShaftSensorLayout.
                if (App.SharedConnectedDevice.LimitTableData.SpeedOutputShaftSensorActiveMin == 255 && App.SharedConnectedDevice.LimitTableData.SpeedOutputShaftSensorActiveMax == 255)
                {
                    activeSensorsSpeedCheckBox.IsVisible = false;
                    activeSensorsSpeedButton.IsVisible = false;
                    speedOutputShaftSensorPulsesRevolutionNumericUpDown.IsVisible = false;
                }
                else
                {
                // if active min and max are both zero then hide the checkbox, the calibrate button and the pulse per revolution number.
                if (App.SharedConnectedDevice.LimitTableData.SpeedOutputShaftSensorActiveMin == App.SharedConnectedDevice.LimitTableData.SpeedOutputShaftSensorActiveMax && App.SharedConnectedDevice.LimitTableData.SpeedOutputShaftSensorActiveMin == 0)
                {
                    activeSensorsSpeedCheckBox.IsVisible = false;
                    activeSensorsSpeedButton.IsVisible = false;
                    speedOutputShaftSensorPulsesRevolutionNumericUpDown.IsVisible = false;
                }
                else
                {
                    // Setup values 1 and 2 both show the sensor as active. Any other value matches
                    // no case, so the box stays unchecked from the reset above and visibility is
                    // left to SetSpeedOutputShaftSensorLayout.
                    switch (App.SharedConnectedDevice.SetupTableData.SpeedOutputShaftSensorActive)
                    {
                        case 0:
                            activeSensorsSpeedCheckBox.IsChecked = false;
                            activeSensorsSpeedButton.IsVisible = false;
                            speedOutputShaftSensorPulsesRevolutionNumericUpDown.IsVisible = false;
                            break;
                        case 1:
                            activeSensorsSpeedCheckBox.IsChecked = true;
                            activeSensorsSpeedButton.IsVisible = true;
                            speedOutputShaftSensorPulsesRevolutionNumericUpDown.IsVisible = true;
                            break;
                        case 2:
                            activeSensorsSpeedCheckBox.IsChecked = true;
                            activeSensorsSpeedButton.IsVisible = true;
                            speedOutputShaftSensorPulsesRevolutionNumericUpDown.IsVisible = true;
                            break;
                    }

                    // Equal limits that reach this point are neither both 0 nor both 255, so the
                    // active state is fixed and the user cannot toggle it. The calibrate button is
                    // enabled only when that fixed value is 1; other values leave IsEnabled as it
                    // was.
                    if (App.SharedConnectedDevice.LimitTableData.SpeedOutputShaftSensorActiveMin == App.SharedConnectedDevice.LimitTableData.SpeedOutputShaftSensorActiveMax)
                    {
                        activeSensorsSpeedCheckBox.IsEnabled = false;
                        switch (App.SharedConnectedDevice.LimitTableData.SpeedOutputShaftSensorActiveMin)
                        {
                            case 0:
                                activeSensorsSpeedButton.IsEnabled = false;
                                break;

                            case 1:
                                activeSensorsSpeedButton.IsEnabled = true;
                                break;
                        }
                    }
                    else
                    {
                        activeSensorsSpeedCheckBox.IsEnabled = true;
                    }
                }

                // This block also runs after the both-zero case above; there the box is unchecked,
                // so the SetSpeedOutputShaftSensorLayout call that follows hides the pulses
                // control again whatever this block sets.
                if (App.SharedConnectedDevice.LimitTableData.SpeedOutputShaftSensorPulsesPerRevolutionMin == 255 && App.SharedConnectedDevice.LimitTableData.SpeedOutputShaftSensorPulsesPerRevolutionMax == 255)
                {
                    speedOutputShaftSensorPulsesRevolutionNumericUpDown.IsVisible = false;
                }
                else
                {
                    this.speedOutputShaftSensorPulsesRevolutionNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.SpeedOutputShaftSensorPulsesPerRevolution;
                    // With equal limits the control is disabled and its Minimum and Maximum are
                    // left as they were; only a real range is copied onto the control.
                    if (App.SharedConnectedDevice.LimitTableData.SpeedOutputShaftSensorPulsesPerRevolutionMin == App.SharedConnectedDevice.LimitTableData.SpeedOutputShaftSensorPulsesPerRevolutionMax)
                    {
                        this.speedOutputShaftSensorPulsesRevolutionNumericUpDown.IsEnabled = false;
                    }
                    else
                    {
                        this.speedOutputShaftSensorPulsesRevolutionNumericUpDown.IsEnabled = true;
                        this.speedOutputShaftSensorPulsesRevolutionNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.SpeedOutputShaftSensorPulsesPerRevolutionMin;
                        this.speedOutputShaftSensorPulsesRevolutionNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.SpeedOutputShaftSensorPulsesPerRevolutionMax;
                    }
                }
                    // Visibility is settled last from the checkbox state, after the pulses limits
                    // have been applied.
                    this.SetSpeedOutputShaftSensorLayout();
                }
                // Reached after either branch, so the change handlers start writing only once the
                // page has been filled.
                this.loadCompleted = true;
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
            }
        }

        public void SetSpeedOutputShaftSensorLayout()
        {
            try
            {
                // Only visibility is changed here; enabled state and values stay as buildPage left
                // them. It runs after buildPage and after every user toggle of the checkbox.
                if (activeSensorsSpeedCheckBox.IsChecked)
                {
                    activeSensorsSpeedButton.IsVisible = true;
                    if (App.SharedConnectedDevice.LimitTableData.SpeedOutputShaftSensorPulsesPerRevolutionMin == 255 && App.SharedConnectedDevice.LimitTableData.SpeedOutputShaftSensorPulsesPerRevolutionMax == 255)
                    {
                        speedOutputShaftSensorPulsesRevolutionNumericUpDown.IsVisible = false;
                    }
                    else
                    {
                        speedOutputShaftSensorPulsesRevolutionNumericUpDown.IsVisible = true;
                    }
                }
                else
                {
                    speedOutputShaftSensorPulsesRevolutionNumericUpDown.IsVisible = false;
                    activeSensorsSpeedButton.IsVisible = false;
                }
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
            }
        }

        /// <summary>
        /// Prepares and opens the calibration dialog. loadCompleted is cleared so that setting
        /// Value here does not also trigger the ValueChanged write.
        /// </summary>
        private void activeSensorsSpeedButton_Tapped(object sender, EventArgs e)
        {
            try
            {
                this.loadCompleted = false;
                // The range is first widened to include the device limits so that the clamped
                // value set below falls inside it. The exact limits are applied only afterwards.
                this.speedCalibrationValveNumericUpDown.Maximum = Math.Max(this.speedCalibrationValveNumericUpDown.Maximum, App.SharedConnectedDevice.LimitTableData.SpeedOutputShaftSensorCalibrationPercentageMax);
                this.speedCalibrationValveNumericUpDown.Minimum = Math.Min(this.speedCalibrationValveNumericUpDown.Minimum, App.SharedConnectedDevice.LimitTableData.SpeedOutputShaftSensorCalibrationPercentageMin);
                // A stored percentage outside the limits is clamped and the clamped value is
                // written to the device at once. For example, with limits 20 to 80 and a stored
                // 95, Value becomes 80, SetupTableData holds 80 and the write is (230, 57, 80). A
                // value in range is only shown, not written.
                if (App.SharedConnectedDevice.SetupTableData.SpeedOutputShaftSensorCalibrationPercentage < App.SharedConnectedDevice.LimitTableData.SpeedOutputShaftSensorCalibrationPercentageMin)
                {
                    this.speedCalibrationValveNumericUpDown.Value = App.SharedConnectedDevice.LimitTableData.SpeedOutputShaftSensorCalibrationPercentageMin;
                    App.SharedConnectedDevice.SetupTableData.SpeedOutputShaftSensorCalibrationPercentage = Convert.ToInt32(this.speedCalibrationValveNumericUpDown.Value);
                    // The (byte) cast keeps only the low 8 bits in the default unchecked context,
                    // so only percentages from 0 to 255 go out unchanged.
                    ThreePartWriteCallback((byte)230, (byte)57, (byte)App.SharedConnectedDevice.SetupTableData.SpeedOutputShaftSensorCalibrationPercentage, false);
                }
                else if (App.SharedConnectedDevice.SetupTableData.SpeedOutputShaftSensorCalibrationPercentage > App.SharedConnectedDevice.LimitTableData.SpeedOutputShaftSensorCalibrationPercentageMax)
                {
                    this.speedCalibrationValveNumericUpDown.Value = App.SharedConnectedDevice.LimitTableData.SpeedOutputShaftSensorCalibrationPercentageMax;
                    App.SharedConnectedDevice.SetupTableData.SpeedOutputShaftSensorCalibrationPercentage = Convert.ToInt32(this.speedCalibrationValveNumericUpDown.Value);
                    ThreePartWriteCallback((byte)230, (byte)57, (byte)App.SharedConnectedDevice.SetupTableData.SpeedOutputShaftSensorCalibrationPercentage, false);
                }
                else
                {
                    this.speedCalibrationValveNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.SpeedOutputShaftSensorCalibrationPercentage;
                }

                // Equal minimum and maximum leave nothing to choose, so the control is disabled
                // and its range is only widened to hold that value.
                if (App.SharedConnectedDevice.LimitTableData.SpeedOutputShaftSensorCalibrationPercentageMin == App.SharedConnectedDevice.LimitTableData.SpeedOutputShaftSensorCalibrationPercentageMax)
                {
                    this.speedCalibrationValveNumericUpDown.IsEnabled = false;
                }
                else
                {
                    this.speedCalibrationValveNumericUpDown.IsEnabled = true;
                    this.speedCalibrationValveNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.SpeedOutputShaftSensorCalibrationPercentageMin;
                    this.speedCalibrationValveNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.SpeedOutputShaftSensorCalibrationPercentageMax;
                }
                // loadCompleted is set again only after the dialog is visible, so from then on
                // user changes to the percentage are written.
                speedCalibrationDialog.IsVisible = true;
                this.loadCompleted = true;
            }
            catch (Exception exe)
            {
                Crashes.TrackError(exe);
            }
        }

        private void activeSensorsSpeedCheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                // Programmatic changes made during buildPage arrive here with loadCompleted false
                // and are ignored.
                if (this.loadCompleted)
                {
                    // active speed sensor checkbox
                    if (activeSensorsSpeedCheckBox.IsChecked)
                    {
                        // The device is written before SetupTableData is updated; both use 1 for
                        // checked and 0 for unchecked, whatever the earlier value was (for example
                        // 2).
                        ThreePartWriteCallback((byte)230, (byte)55, (byte)1, false);
                        App.SharedConnectedDevice.SetupTableData.SpeedOutputShaftSensorActive = 1;
                    }
                    else
                    {
                        ThreePartWriteCallback((byte)230, (byte)55, (byte)0, false);
                        App.SharedConnectedDevice.SetupTableData.SpeedOutputShaftSensorActive = 0;
                    }

                    this.SetSpeedOutputShaftSensorLayout();
                    // The menu is rebuilt by the caller because it may depend on whether the
                    // sensor is active.
                    this.BuildMenuCallback();
                }
            }
            catch (Exception exe)
            {
                Crashes.TrackError(exe);
            }
        }

        private void speedOutputShaftSensorPulsesRevolutionNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                if (this.loadCompleted)
                {
                    // Each change of the value is written straight away; there is no separate
                    // confirm step.
                    App.SharedConnectedDevice.SetupTableData.SpeedOutputShaftSensorPulsesPerRevolution = Convert.ToInt32(speedOutputShaftSensorPulsesRevolutionNumericUpDown.Value);
                    // Convert.ToByte throws OverflowException for values above 255 or below 0. By
                    // then SetupTableData is already updated, and the exception is only tracked,
                    // so nothing is written.
                    ThreePartWriteCallback((byte)230, (byte)56, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.SpeedOutputShaftSensorPulsesPerRevolution), false);
                }
            }
            catch (Exception exe)
            {
                Crashes.TrackError(exe);
            }
        }

        private void doneSpeedCalibration_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Done and close both only hide the dialog; any change has already been written by
                // the ValueChanged handler.
                speedCalibrationDialog.IsVisible = false;
            }
            catch (Exception exe)
            {
                Crashes.TrackError(exe);
            }
        }

        private void speedCalibrationValveNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                if (this.loadCompleted)
                {
                    // Uses the same 230, 57 write as the clamping in
                    // activeSensorsSpeedButton_Tapped, so every calibration change reaches the
                    // device the same way.
                    App.SharedConnectedDevice.SetupTableData.SpeedOutputShaftSensorCalibrationPercentage = Convert.ToInt32(this.speedCalibrationValveNumericUpDown.Value);
                    ThreePartWriteCallback((byte)230, (byte)57, (byte)App.SharedConnectedDevice.SetupTableData.SpeedOutputShaftSensorCalibrationPercentage, false);
                }
            }
            catch (Exception exe)
            {
                Crashes.TrackError(exe);
            }
        }

        private void closeSpeedCalibration_Tapped(object sender, EventArgs e)
        {
            try
            {
                speedCalibrationDialog.IsVisible = false;
            }
            catch (Exception exe)
            {
                Crashes.TrackError(exe);
            }
        }

        void flashWrite_Tapped(System.Object sender, System.EventArgs e)
        {
            // Unlike the other handlers this one has no try/catch, so an exception from the
            // callback is not tracked here and propagates to the caller of the event.
            this.FlashWriteCallback();
        }

        private void OfflineMode_Clicked(object sender, EventArgs e)
        {
            try
            {
                // What offline mode does is left entirely to the callback passed to the
                // constructor.
                this.OfflineModeCallback();
            }
            catch (Exception exe)
            {
                Crashes.TrackError(exe);
            }
        }

        private void ExitThread_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Leaving the page is handled by the callback passed to the constructor; the page
                // only tracks any exception it throws.
                this.ExitCallback();
            }
            catch (Exception exe)
            {
                Crashes.TrackError(exe);
            }
        }
    }
}
