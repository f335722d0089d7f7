/*
 * Shows the connected device's transmission setup values in eight numeric up/down controls and
 * sends the user's edits back to the device. buildPage reads the limit table and the setup table
 * from App.SharedConnectedDevice to decide whether each control is hidden, locked or bounded, and
 * what value it shows. Each control's ValueChanged handler then stores the new value in the setup
 * table and passes it, as a byte, to the write callback supplied by whoever created the page. The
 * loadCompleted flag keeps values set during building from being written back, and a "ReloadPage"
 * message rebuilds the page while it is visible. Most methods catch exceptions and report them to
 * App Center Crashes instead of letting them propagate.
 */
using System;

using MyApp.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Microsoft.AppCenter.Crashes;
using Xamarin.CommunityToolkit.UI.Views;
using Microsoft.AppCenter.Analytics;
using Color = Xamarin.Forms.Color;

namespace MyApp.Views.Features
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TransmissionConfigurationPage : ContentPage
    {
        /// <summary>
        /// The last size that UpdateLayout was applied for. OnSizeAllocated compares the new size
        /// against these values, so the view model's column settings change only when the size
        /// really changes.
        /// </summary>
        double width;
        double height;

        /// <summary>
        /// False while the controls are being filled, which stops the ValueChanged handlers from
        /// writing anything. buildPage sets it true only after all eight controls are set up. A
        /// "ReloadPage" message clears it before rebuilding. If buildPage throws part-way, it stays
        /// false and later edits are not written.
        /// </summary>
        bool loadCompleted = false;
        bool handleSelection = true;

        /// <summary>
        /// These actions come from the page's creator and are held until a button or a value change
        /// fires them. The page does not talk to the device for these actions itself.
        /// </summary>
        private Action FlashWriteCallback;
        /// <summary>
        /// The value-change handlers call this with 0xE6, a byte that differs for each field, the
        /// new value as a byte, and false.
        /// </summary>
        private Action<byte,byte,byte,bool> ThreePartWriteCallback;
        private Action ExitCallback;
        private Action OfflineModeCallback;

        /// <summary>
        /// Stores the callbacks, binds the view model and applies a first column layout. Filling
        /// the controls is posted to the main thread, so it runs after the constructor returns
        /// rather than inside it.
        /// </summary>
        public TransmissionConfigurationPage(Action flashWriteCallback, Action<byte, byte, byte, bool> threePartWriteCallback, BaseViewModel vm, Action exitCallback, Action offlineModeCallback)
        {
            try
            {
                InitializeComponent();

                FlashWriteCallback = flashWriteCallback;
                ThreePartWriteCallback = threePartWriteCallback;
                ExitCallback = exitCallback;
                OfflineModeCallback = offlineModeCallback;

                // No layout pass has run yet, so Xamarin reports -1 for both sizes. Equal sizes
                // take the narrow branch in UpdateLayout, and the first real OnSizeAllocated sees
                // a changed size.
                width = Width;
                height = Height;

                // This must come before UpdateLayout, which casts BindingContext to BaseViewModel.
                BindingContext = vm;

                UpdateLayout();

                // buildPage is queued rather than called directly, so it runs on the UI thread
                // once construction has finished.
                Device.BeginInvokeOnMainThread(() =>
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
            // The handler clears loadCompleted before rebuilding, so values reloaded into the
            // controls raise ValueChanged without being sent to the device. The subscription is
            // made on every appearance and removed in OnDisappearing, so only a visible page
            // reacts.
            MessagingCenter.Subscribe<object, object>(this, "ReloadPage", (sender, args) => { loadCompleted = false; Device.BeginInvokeOnMainThread(() => { buildPage(); }); });
        }

        protected override void OnDisappearing()
        {
            try
            {
                // Removes the subscription made in OnAppearing, so a hidden page does not rebuild
                // when the message is sent.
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
                // Layout can be allocated many times at the same size. This check keeps those
                // repeat calls from resetting the view model's column properties each time.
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
        /// A wider-than-tall size uses 200/100 and "Start" alignment. Any other size, including a
        /// square one such as 400×400 or the initial -1×-1, uses 115/50 and "Center". If
        /// BindingContext is not a BaseViewModel, the cast throws and the error is only reported.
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
        /// All eight controls follow the same rule. If the limit table's min and max are both 255,
        /// the control is hidden. If min equals max, the control shows the stored setup value but
        /// is disabled. Otherwise it shows the stored value and takes its bounds from the limit
        /// table. Can run more than once, through the "ReloadPage" message.
        /// </summary>
        public void buildPage()
        {
            try
            {
                // Visibility and enabled state are restored first, so a reload does not keep
                // controls hidden or locked by the previous device's limits.
                numberOfGearsNumericUpDown.IsVisible = true;
                numberOfGearsNumericUpDown.IsEnabled = true;
                torqueConverterStallSpeedNumericUpDown.IsVisible = true;
                torqueConverterStallSpeedNumericUpDown.IsEnabled = true;
                maximumSpeedNumericUpDown.IsVisible = true;
                maximumSpeedNumericUpDown.IsEnabled = true;
                tpsLockupHighNumericUpDown.IsVisible = true;
                tpsLockupHighNumericUpDown.IsEnabled = true;
                tpsLockupLowNumericUpDown.IsVisible = true;
                tpsLockupLowNumericUpDown.IsEnabled = true;
                shiftSolenoidsNumericUpDown.IsVisible = true;
                shiftSolenoidsNumericUpDown.IsEnabled = true;
                dutyControlSolenoidsNumericUpDown.IsVisible = true;
                dutyControlSolenoidsNumericUpDown.IsEnabled = true;
                oilTempGraphCountNumericUpDown.IsVisible = true;
                oilTempGraphCountNumericUpDown.IsEnabled = true;

                // Example: a min and max of 255 and 255 hides the control and leaves its value
                // unchanged. A min and max of 4 and 4 shows the value but disables the control and
                // sets no bounds. A min of 3 and max of 6 makes it editable between 3 and 6.
                if (App.SharedConnectedDevice.LimitTableData.NumberOfGearsMin == 255 && App.SharedConnectedDevice.LimitTableData.NumberOfGearsMax == 255)
                {
                    numberOfGearsNumericUpDown.IsVisible = false;
                }
                else
                {
                    // This assignment happens while loadCompleted is false, so the ValueChanged
                    // event it raises does not write to the device.
                    numberOfGearsNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.NumberOfGears;
                    if (App.SharedConnectedDevice.LimitTableData.NumberOfGearsMin == App.SharedConnectedDevice.LimitTableData.NumberOfGearsMax)
                    {
                        numberOfGearsNumericUpDown.IsEnabled = false;
                    }
                    else
                    {
                        numberOfGearsNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.NumberOfGearsMin;
                        numberOfGearsNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.NumberOfGearsMax;
                    }

                }

                if (App.SharedConnectedDevice.LimitTableData.TorqueConverterStallSpeedMin == 255 && App.SharedConnectedDevice.LimitTableData.TorqueConverterStallSpeedMax == 255)
                {
                    torqueConverterStallSpeedNumericUpDown.IsVisible = false;
                }
                else
                {
                    // The setup table stores stall speed in hundreds, so a stored 25 is shown as
                    // 2500. The ValueChanged handler divides by 100 to reverse this.
                    torqueConverterStallSpeedNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.TorqueConverterStallSpeed * 100;
                    if (App.SharedConnectedDevice.LimitTableData.TorqueConverterStallSpeedMin == App.SharedConnectedDevice.LimitTableData.TorqueConverterStallSpeedMax)
                    {
                        torqueConverterStallSpeedNumericUpDown.IsEnabled = false;
                    }
                    else
                    {
                        // The limit table already holds RPM, the same units as the Value just
                        // above.
                        torqueConverterStallSpeedNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.TorqueConverterStallSpeedMin;
                        torqueConverterStallSpeedNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.TorqueConverterStallSpeedMax;
                    }

                }

                if (App.SharedConnectedDevice.LimitTableData.MaximumSpeedMin == 255 && App.SharedConnectedDevice.LimitTableData.MaximumSpeedMax == 255)
                {
                    maximumSpeedNumericUpDown.IsVisible = false;
                }
                else
                {
                    maximumSpeedNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.MaximumSpeed;
                    if (App.SharedConnectedDevice.LimitTableData.MaximumSpeedMin == App.SharedConnectedDevice.LimitTableData.MaximumSpeedMax)
                    {
                        maximumSpeedNumericUpDown.IsEnabled = false;
                    }
                    else
                    {
                        maximumSpeedNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.MaximumSpeedMin;
                        maximumSpeedNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.MaximumSpeedMax;
                    }

                }

                if (App.SharedConnectedDevice.LimitTableData.LockupTPSHighPercentageMin == 255 && App.SharedConnectedDevice.LimitTableData.LockupTPSHighPercentageMax == 255)
                {
                    tpsLockupHighNumericUpDown.IsVisible = false;
                }
                else
                {
                    tpsLockupHighNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.LockupTPSHighPercentage;
                    if (App.SharedConnectedDevice.LimitTableData.LockupTPSHighPercentageMin == App.SharedConnectedDevice.LimitTableData.LockupTPSHighPercentageMax)
                    {
                        tpsLockupHighNumericUpDown.IsEnabled = false;
                    }
                    else
                    {
                        tpsLockupHighNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.LockupTPSHighPercentageMin;
                        tpsLockupHighNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.LockupTPSHighPercentageMax;
                    }

                }

                if (App.SharedConnectedDevice.LimitTableData.LockupTPSLowPercentageMin == 255 && App.SharedConnectedDevice.LimitTableData.LockupTPSLowPercentageMax == 255)
                {
                    tpsLockupLowNumericUpDown.IsVisible = false;
                }
                else
                {
                    tpsLockupLowNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.LockupTPSLowPercentage;
                    if (App.SharedConnectedDevice.LimitTableData.LockupTPSLowPercentageMin == App.SharedConnectedDevice.LimitTableData.LockupTPSLowPercentageMax)
                    {
                        tpsLockupLowNumericUpDown.IsEnabled = false;
                    }
                    else
                    {
                        tpsLockupLowNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.LockupTPSLowPercentageMin;
                        tpsLockupLowNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.LockupTPSLowPercentageMax;
                    }

                }

                if (App.SharedConnectedDevice.LimitTableData.NumberOfShiftSolenoidsMin == 255 && App.SharedConnectedDevice.LimitTableData.NumberOfShiftSolenoidsMax == 255)
                {
                    shiftSolenoidsNumericUpDown.IsVisible = false;
                }
                else
                {
                    shiftSolenoidsNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.NumberOfShiftSolenoids;
                    if (App.SharedConnectedDevice.LimitTableData.NumberOfShiftSolenoidsMin == App.SharedConnectedDevice.LimitTableData.NumberOfShiftSolenoidsMax)
                    {
                        shiftSolenoidsNumericUpDown.IsEnabled = false;
                    }
                    else
                    {
                        shiftSolenoidsNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.NumberOfShiftSolenoidsMin;
                        shiftSolenoidsNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.NumberOfShiftSolenoidsMax;
                    }

                }

                // This control is filled from the NumberOfLinePressureGraphs limits and setup
                // value.
                if (App.SharedConnectedDevice.LimitTableData.NumberOfLinePressureGraphsMin == 255 && App.SharedConnectedDevice.LimitTableData.NumberOfLinePressureGraphsMax == 255)
                {
                    dutyControlSolenoidsNumericUpDown.IsVisible = false;
                }
                else
                {
                    dutyControlSolenoidsNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.NumberOfLinePressureGraphs;
                    if (App.SharedConnectedDevice.LimitTableData.NumberOfLinePressureGraphsMin == App.SharedConnectedDevice.LimitTableData.NumberOfLinePressureGraphsMax)
                    {
                        dutyControlSolenoidsNumericUpDown.IsEnabled = false;
                    }
                    else
                    {
                        dutyControlSolenoidsNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.NumberOfLinePressureGraphsMin;
                        dutyControlSolenoidsNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.NumberOfLinePressureGraphsMax;
                    }

                }

                if (App.SharedConnectedDevice.LimitTableData.NumberOfOilTemperatureGraphsMin == 255 && App.SharedConnectedDevice.LimitTableData.NumberOfOilTemperatureGraphsMax == 255)
                {
                    oilTempGraphCountNumericUpDown.IsVisible = false;
                }
                else
                {
                    oilTempGraphCountNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.NumberOfOilTemperatureGraphs;
                    if (App.SharedConnectedDevice.LimitTableData.NumberOfOilTemperatureGraphsMin == App.SharedConnectedDevice.LimitTableData.NumberOfOilTemperatureGraphsMax)
                    {
                        oilTempGraphCountNumericUpDown.IsEnabled = false;
                    }
                    else
                    {
                        oilTempGraphCountNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.NumberOfOilTemperatureGraphsMin;
                        oilTempGraphCountNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.NumberOfOilTemperatureGraphsMax;
                    }

                }

                // This is reached only when every block above has finished without an exception.
                // Only after this do the ValueChanged handlers send edits to the device.
                loadCompleted = true;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
        /// <summary>
        /// Passes the tap to the creator's flash-write callback. The page itself sends nothing to
        /// the device here.
        /// </summary>
        private void flashWrite_Tapped(object sender, EventArgs e)
        {
            FlashWriteCallback.Invoke();
        }

        /// <summary>
        /// The creator's callback decides what offline mode does. This page only passes the click
        /// on and reports any exception.
        /// </summary>
        private void OfflineMode_Clicked(object sender, EventArgs e)
        {
            try
            {
                OfflineModeCallback.Invoke();

            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Leaving the page is handled by the creator's callback, which receives no arguments.
        /// </summary>
        private void ExitThread_Clicked(object sender, EventArgs e)
        {
            try
            {
                ExitCallback.Invoke();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// All eight handlers follow this pattern. They ignore changes until loadCompleted is true,
        /// then update the shared setup table first and then call the write callback.
        /// Convert.ToByte throws OverflowException for values outside 0 to 255. In that case the
        /// setup table already holds the new value, the callback is not called, and the exception
        /// is only reported.
        /// </summary>
        void numberOfGearsNumericUpDown_ValueChanged(Object sender, ValueChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    // Convert.ToInt32 on a double rounds to the nearest whole number, with ties
                    // going to the even number, so 4.5 becomes 4 and 5.5 becomes 6.
                    App.SharedConnectedDevice.SetupTableData.NumberOfGears = Convert.ToInt32(numberOfGearsNumericUpDown.Value);
                    ThreePartWriteCallback(0xE6, 0x01, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.NumberOfGears), false);
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        void torqueConverterStallSpeedNumericUpDown_ValueChanged(Object sender, ValueChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    // Undoes the ×100 scaling used for display. For example, 2540 / 100 = 25.4
                    // gives 25, 2550 gives 25.5, which rounds to 26, and 2650 gives 26.5, which
                    // rounds to 26.
                    App.SharedConnectedDevice.SetupTableData.TorqueConverterStallSpeed = Convert.ToInt32(torqueConverterStallSpeedNumericUpDown.Value / 100);
                    // The byte carries the value in hundreds, so only displayed speeds up to 25500
                    // (stored 255) pass Convert.ToByte.
                    ThreePartWriteCallback(0xE6, 0x04, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.TorqueConverterStallSpeed), false);
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        void maximumSpeedNumericUpDown_ValueChanged(Object sender, ValueChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    App.SharedConnectedDevice.SetupTableData.MaximumSpeed = Convert.ToInt32(maximumSpeedNumericUpDown.Value);
                    // Same pattern as the gears handler, with 0x16 as the field byte. The value is
                    // written unscaled.
                    ThreePartWriteCallback(0xE6, 0x16, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.MaximumSpeed), false);
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        void tpsLockupHighNumericUpDown_ValueChanged(Object sender, ValueChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    App.SharedConnectedDevice.SetupTableData.LockupTPSHighPercentage = Convert.ToInt32(tpsLockupHighNumericUpDown.Value);
                    // The high lockup percentage uses field byte 0x06 and is written unscaled.
                    ThreePartWriteCallback(0xE6, 0x06, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.LockupTPSHighPercentage), false);
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        void tpsLockupLowNumericUpDown_ValueChanged(Object sender, ValueChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    App.SharedConnectedDevice.SetupTableData.LockupTPSLowPercentage = Convert.ToInt32(tpsLockupLowNumericUpDown.Value);
                    // The low lockup percentage uses its own field byte, 0x12. Nothing here checks
                    // it against the high value.
                    ThreePartWriteCallback(0xE6, 0x12, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.LockupTPSLowPercentage), false);
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        void shiftSolenoidsNumericUpDown_ValueChanged(Object sender, ValueChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    App.SharedConnectedDevice.SetupTableData.NumberOfShiftSolenoids = Convert.ToInt32(shiftSolenoidsNumericUpDown.Value);
                    // Same write pattern as the other handlers, with 0x05 as the field byte.
                    ThreePartWriteCallback(0xE6, 0x05, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.NumberOfShiftSolenoids), false);
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        void dutyControlSolenoidsNumericUpDown_ValueChanged(Object sender, ValueChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    App.SharedConnectedDevice.SetupTableData.NumberOfLinePressureGraphs = Convert.ToInt32(dutyControlSolenoidsNumericUpDown.Value);
                    // Although the control's name refers to solenoids, this writes
                    // NumberOfLinePressureGraphs, matching the fields buildPage reads for this
                    // control, using field byte 0x30.
                    ThreePartWriteCallback(0xE6, 0x30, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.NumberOfLinePressureGraphs), false);
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        void oilTempGraphCountNumericUpDown_ValueChanged(Object sender, ValueChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    App.SharedConnectedDevice.SetupTableData.NumberOfOilTemperatureGraphs = Convert.ToInt32(oilTempGraphCountNumericUpDown.Value);
                    // The last handler, with the same gating and order as the others, using field
                    // byte 0x27 for the oil temperature graph count.
                    ThreePartWriteCallback(0xE6, 0x27, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.NumberOfOilTemperatureGraphs), false);
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
    }
}
