/*
 * Shows and edits a connected device's low range switch setting and its transfer box ratio
 * percentage. The constructor stores the write and navigation callbacks, binds the view model and
 * queues buildPage on the main thread. buildPage reads limits and setup values from
 * App.SharedConnectedDevice to decide which controls are shown, enabled and filled. A switch
 * change must be confirmed in a dialog before it goes out through ThreePartWriteCallback and is
 * copied into the shared setup data; a ratio edit is written at once. The loadCompleted and
 * handleSelection flags stop control updates made by the code itself from being treated as user
 * edits.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MyApp.ViewModels;

using Microsoft.AppCenter.Crashes;

namespace MyApp.Views.Sensors
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LowRangeSwitchSensorPage : ContentPage
    {
        /// <summary>
        /// Called by flashWrite_Tapped. Unlike the other handlers, that call has no try/catch
        /// around it.
        /// </summary>
        Action FlashWriteCallback;
        /// <summary>
        /// Every write from this page passes three bytes and false. The first two bytes pick the
        /// setting and the third carries the new value, which is also stored in SetupTableData.
        /// </summary>
        Action<byte, byte, byte, bool> ThreePartWriteCallback;
        /// <summary>
        /// Called only after the user confirms a checkbox change, not after an arrow-button change.
        /// </summary>
        private Action BuildMenuCallback;
        private Action ExitCallback;
        private Action OfflineModeCallback;

        /// <summary>
        /// Gates every change handler. It stays false until buildPage has finished filling the
        /// controls, so setting IsChecked or Value during a build does not send a write. If
        /// buildPage throws before the end, it stays false and user input is ignored.
        /// </summary>
        bool loadCompleted = false;
        /// <summary>
        /// Set to false just before a cancelled checkbox change is put back, so the CheckedChanged
        /// event that the revert raises is skipped instead of showing the dialog again.
        /// </summary>
        bool handleSelection = true;

        /// <summary>
        /// Last size seen by OnSizeAllocated, compared against new sizes so the column settings are
        /// only reapplied when the size really changes.
        /// </summary>
        double width;
        double height;

        public LowRangeSwitchSensorPage(Action flashWriteCallback, Action<byte, byte, byte, bool> threePartWriteCallback, BaseViewModel vm, Action buildMenuCallback, Action exitCallback, Action offlineModeCallback)
        {
            try
            {
                InitializeComponent();

                FlashWriteCallback = flashWriteCallback;
                ThreePartWriteCallback = threePartWriteCallback;

                BuildMenuCallback = buildMenuCallback;
                ExitCallback = exitCallback;
                OfflineModeCallback = offlineModeCallback;

                // These values are taken before the page has been given a real size. Equal values
                // fall into the portrait branch of UpdateLayout.
                width = Width;
                height = Height;

                BindingContext = vm;
                // Called after BindingContext is set because UpdateLayout casts BindingContext to
                // BaseViewModel and writes the column settings into it.
                UpdateLayout();

                // Queued, so buildPage runs after the constructor returns and after the named
                // controls from InitializeComponent exist.
                Device.BeginInvokeOnMainThread(() =>
                {
                    buildPage();
                });
            }
            catch (Exception exc)
            {
                // Errors are reported to App Center and not rethrown, so the page can still be
                // created when part of the setup failed.
                Crashes.TrackError(exc);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Listens for the message from any sender. loadCompleted is cleared first so the
            // control changes made during the rebuild do not trigger writes before buildPage sets
            // it again.
            MessagingCenter.Subscribe<object, object>(this, "ReloadPage", (sender, args) =>
            {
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
                // This pairs with the subscription made in OnAppearing.
                MessagingCenter.Unsubscribe<object, object>(this, "ReloadPage");
            }
            catch (Exception exc)
            {
                // A failure here is reported and not rethrown, so leaving the page still goes
                // ahead.
                Crashes.TrackError(exc);
            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            try
            {
                base.OnSizeAllocated(width, height);

                // Example: a change from 480x800 to 800x480 runs UpdateLayout again, now with the
                // landscape widths. The same size allocated twice does nothing.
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

                // A square size (equal width and height) counts as portrait.
                if (width > height)
                {
                    //
                    // Landscape mode
                    //
                    vm.NameColumnWidth = 200;
                    vm.ValueColumnWidth = 100;
                    // The alignment is passed as a string, which the XAML binding is expected to
                    // turn into a text alignment.
                    vm.ValueColumnHorizontalTextAlignment = "Start";
                }
                else
                {
                    //
                    // Portrait mode
                    //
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
                // Starts from unchecked, so a LowRangeSwitch value other than 0, 1 or 2 leaves the
                // box unchecked. Button and ratio visibility then stay as they were before.
                activeSensorsLowRangeSwitchCheckbox.IsChecked = false;
                activeSensorsLowRangeSwitchCheckbox.IsVisible = true;

                // When both limits are 255, all three controls are hidden and
                // SetLowRangeSwitchLayout is skipped. loadCompleted is still set at the end.
                if (App.SharedConnectedDevice.LimitTableData.LowRangeSwitchMin == 255 && App.SharedConnectedDevice.LimitTableData.LowRangeSwitchMax == 255)
                {
                    activeSensorsLowRangeSwitchCheckbox.IsVisible = false;
                    activeSensorsLowRangeSwitchButton.IsVisible = false;
                    transferboxRatioNumericUpDown.IsVisible = false;
                }
                else
                {
                    // Equal limits of 0 also hide the controls. SetLowRangeSwitchLayout still runs
                    // afterwards and can show the button and ratio again if the setup value is 1
                    // or 2.
                    if (App.SharedConnectedDevice.LimitTableData.LowRangeSwitchMin == App.SharedConnectedDevice.LimitTableData.LowRangeSwitchMax && App.SharedConnectedDevice.LimitTableData.LowRangeSwitchMin == 0)
                    {
                        activeSensorsLowRangeSwitchCheckbox.IsVisible = false;
                        activeSensorsLowRangeSwitchButton.IsVisible = false;
                        transferboxRatioNumericUpDown.IsVisible = false;
                    }
                    else
                    {
                        // Values 1 and 2 are treated the same here. The direction between them is
                        // shown by SetLowRangeSwitchLayout through the icon and label.
                        switch (App.SharedConnectedDevice.SetupTableData.LowRangeSwitch)
                        {
                            case 0:
                                {
                                    activeSensorsLowRangeSwitchCheckbox.IsChecked = false;
                                    activeSensorsLowRangeSwitchButton.IsVisible = false;
                                    transferboxRatioNumericUpDown.IsVisible = false;
                                }
                                break;
                            case 1:
                                {
                                    activeSensorsLowRangeSwitchCheckbox.IsChecked = true;
                                    activeSensorsLowRangeSwitchButton.IsVisible = true;
                                    transferboxRatioNumericUpDown.IsVisible = true;
                                }
                                break;
                            case 2:
                                {
                                    activeSensorsLowRangeSwitchCheckbox.IsChecked = true;
                                    activeSensorsLowRangeSwitchButton.IsVisible = true;
                                    transferboxRatioNumericUpDown.IsVisible = true;
                                }
                                break;
                        }

                        // Equal limits get past the checks above only when they are neither 0 nor
                        // 255. When the limits differ, neither enabled state is changed here.
                        if (App.SharedConnectedDevice.LimitTableData.LowRangeSwitchMin == App.SharedConnectedDevice.LimitTableData.LowRangeSwitchMax)
                        {
                            activeSensorsLowRangeSwitchCheckbox.IsEnabled = true;

                            switch (App.SharedConnectedDevice.LimitTableData.LowRangeSwitchMin)
                            {
                                case 0:
                                    {
                                        activeSensorsLowRangeSwitchButton.IsEnabled = false;
                                    }
                                    break;
                                case 1:
                                    {
                                        activeSensorsLowRangeSwitchButton.IsEnabled = true;
                                    }
                                    break;
                                case 2:
                                    {
                                        activeSensorsLowRangeSwitchButton.IsEnabled = true;
                                    }
                                    break;
                            }
                        }

                        if (App.SharedConnectedDevice.LimitTableData.TransferBoxRatioPercentageMin == 255 && App.SharedConnectedDevice.LimitTableData.TransferBoxRatioPercentageMax == 255)
                        {
                            transferboxRatioNumericUpDown.IsVisible = false;
                        }
                        else
                        {
                            // Setting Value raises ValueChanged, but that handler writes nothing
                            // while loadCompleted is still false.
                            transferboxRatioNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.TransferBoxRatioPercentage;

                            // Equal limits mean the ratio cannot be changed, so the control shows
                            // the stored value but is disabled. Otherwise the limits become its
                            // allowed range.
                            if (App.SharedConnectedDevice.LimitTableData.TransferBoxRatioPercentageMin == App.SharedConnectedDevice.LimitTableData.TransferBoxRatioPercentageMax)
                            {
                                transferboxRatioNumericUpDown.IsEnabled = false;
                            }
                            else
                            {
                                transferboxRatioNumericUpDown.IsEnabled = true;
                                transferboxRatioNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.TransferBoxRatioPercentageMin;
                                transferboxRatioNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.TransferBoxRatioPercentageMax;
                            }
                        }
                    }

                    // Runs after every branch above, so its visibility choices for the button and
                    // ratio control override theirs.
                    SetLowRangeSwitchLayout();
                }

                loadCompleted = true;
            }
            catch (Exception exc)
            {
                Crashes.TrackError(exc);
            }
        }

        public void SetLowRangeSwitchLayout()
        {
            try
            {
                // Only 1 and 2 show the direction button: 1 shows the down arrow with the negative
                // label and 2 shows the up arrow with the positive label. Any other value hides
                // the button and the ratio control and shows the plain label.
                switch (App.SharedConnectedDevice.SetupTableData.LowRangeSwitch)
                {
                    case 1:
                        {
                            activeSensorsLowRangeSwitchButton.IsVisible = true;
                            activeSensorsLowRangeSwitchButton.Source = "icon_greenarrowdown.png";
                            activeSensorsLowRangeSwitchLabel.Text = "Low Range Switch - [Negative]";

                            // The ratio control is shown with either direction unless both of its
                            // limits are 255.
                            if (App.SharedConnectedDevice.LimitTableData.TransferBoxRatioPercentageMin == 255 && App.SharedConnectedDevice.LimitTableData.TransferBoxRatioPercentageMax == 255)
                            {
                                transferboxRatioNumericUpDown.IsVisible = false;
                            }
                            else
                            {
                                transferboxRatioNumericUpDown.IsVisible = true;
                            }
                        }
                        break;
                    case 2:
                        {
                            activeSensorsLowRangeSwitchButton.IsVisible = true;
                            activeSensorsLowRangeSwitchButton.Source = "icon_greenarrowup.png";
                            activeSensorsLowRangeSwitchLabel.Text = "Low Range Switch - [Positive]";

                            if (App.SharedConnectedDevice.LimitTableData.TransferBoxRatioPercentageMin == 255 && App.SharedConnectedDevice.LimitTableData.TransferBoxRatioPercentageMax == 255)
                            {
                                transferboxRatioNumericUpDown.IsVisible = false;
                            }
                            else
                            {
                                transferboxRatioNumericUpDown.IsVisible = true;
                            }
                        }
                        break;
                    default:
                        {
                            activeSensorsLowRangeSwitchButton.IsVisible = false;
                            activeSensorsLowRangeSwitchLabel.Text = "Low Range Switch";

                            transferboxRatioNumericUpDown.IsVisible = false;
                        }
                        break;
                }
            }
            catch (Exception exc)
            {
                Crashes.TrackError(exc);
            }
        }

        void activeSensorsLowRangeSwitchButton_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Taps are ignored until buildPage has completed.
                if (loadCompleted)
                {
                    if (handleSelection)
                    {
                        // The dialog is awaited inside the queued action, so this handler returns
                        // and resets handleSelection before the user answers.
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            var answer = await DisplayAlert("WARNING", "The setting you are about to change will alter the Input or Output positions of your connections which may damage the ECU or your components on the engine. It is strongly advised to disconnect the output connectors from the ECU and confirm that wiring on your Engine correlates to the connections printed from the GP Layout in the software. If you don't want to change the setting on the device then click the CANCEL button. If you like to change the setting in the software, click the OK button.", "Ok", "Cancel");

                            if (answer)
                            {
                                // Toggles the direction. A current value of 1 becomes 2, and any
                                // other value, including 0, becomes 1. The device is written first
                                // and the shared setup data updated after.
                                if (App.SharedConnectedDevice.SetupTableData.LowRangeSwitch == 1)
                                {
                                    ThreePartWriteCallback(0xE6, 0x18, 0x02, false);
                                    App.SharedConnectedDevice.SetupTableData.LowRangeSwitch = 2;
                                }
                                else
                                {
                                    ThreePartWriteCallback(0xE6, 0x18, 0x01, false);
                                    App.SharedConnectedDevice.SetupTableData.LowRangeSwitch = 1;
                                }
                            }
                            else
                            {
                                handleSelection = true;
                            }

                            // Runs after both OK and Cancel, so the icon and label always match
                            // the stored value.
                            SetLowRangeSwitchLayout();
                        });
                    }

                    handleSelection = true;
                }
            }
            catch (Exception exc)
            {
                Crashes.TrackError(exc);
            }
        }

        void activeSensorsLowRangeSwitchCheckbox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    if (handleSelection)
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            var answer = await DisplayAlert("WARNING", "The setting you are about to change will alter the Input or Output positions of your connections which may damage the ECU or your components on the engine. It is strongly advised to disconnect the output connectors from the ECU and confirm that wiring on your Engine correlates to the connections printed from the GP Layout in the software. If you don't want to change the setting on the device then click the CANCEL button. If you like to change the setting in the software, click the OK button.", "Ok", "Cancel");

                            if (answer)
                            {
                                // Checking the box always selects 1, even when the value was 2
                                // before it was last cleared. Clearing it writes 0.
                                if (activeSensorsLowRangeSwitchCheckbox.IsChecked)
                                {
                                    ThreePartWriteCallback(0xE6, 0x18, 0x01, false);
                                    App.SharedConnectedDevice.SetupTableData.LowRangeSwitch = 1;
                                }
                                else
                                {
                                    ThreePartWriteCallback(0xE6, 0x18, 0x00, false);
                                    App.SharedConnectedDevice.SetupTableData.LowRangeSwitch = 0;
                                }

                                // Called only after a confirmed change, once the new value is
                                // stored in the shared setup data.
                                BuildMenuCallback();
                            }
                            else
                            {
                                // The revert below sets IsChecked back, which raises
                                // CheckedChanged again at once. With handleSelection false, that
                                // nested call skips the dialog and sets the flag back to true.
                                // Example: the user clears the box while the value is 1, presses
                                // Cancel, and the box is checked again without a second dialog or
                                // write.
                                handleSelection = false;

                                switch (App.SharedConnectedDevice.SetupTableData.LowRangeSwitch)
                                {
                                    case 0:
                                        {
                                            activeSensorsLowRangeSwitchCheckbox.IsChecked = false;
                                            activeSensorsLowRangeSwitchButton.IsVisible = false;
                                        }
                                        break;
                                    case 1:
                                        {
                                            activeSensorsLowRangeSwitchCheckbox.IsChecked = true;
                                            activeSensorsLowRangeSwitchButton.IsVisible = true;
                                        }
                                        break;
                                    case 2:
                                        {
                                            activeSensorsLowRangeSwitchCheckbox.IsChecked = true;
                                            activeSensorsLowRangeSwitchButton.IsVisible = true;
                                        }
                                        break;
                                }
                            }

                            SetLowRangeSwitchLayout();
                        });
                    }

                    // Runs right after the dialog is queued, so the flag is true again by the time
                    // the user answers.
                    handleSelection = true;
                }
            }
            catch (Exception exc)
            {
                Crashes.TrackError(exc);
            }
        }

        void transferboxRatioNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    // Convert.ToInt32 rounds the double to the nearest integer, with halves going
                    // to the even number, for example 42.5 becomes 42. The shared value is updated
                    // before the write.
                    App.SharedConnectedDevice.SetupTableData.TransferBoxRatioPercentage = Convert.ToInt32(transferboxRatioNumericUpDown.Value);
                    // Convert.ToByte throws for values outside 0 to 255. The error is then
                    // reported and no write is sent, but the shared setup value already holds the
                    // new number.
                    ThreePartWriteCallback(0xE6, 0x19, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.TransferBoxRatioPercentage), false);
                }
            }
            catch (Exception exc)
            {
                Crashes.TrackError(exc);
            }
        }

        void flashWrite_Tapped(object sender, EventArgs e)
        {
            FlashWriteCallback();
        }

        void OfflineMode_Clicked(object sender, EventArgs e)
        {
            try
            {
                OfflineModeCallback();
            }
            catch (Exception exc)
            {
                Crashes.TrackError(exc);
            }
        }

        void ExitThread_Clicked(object sender, EventArgs e)
        {
            try
            {
                ExitCallback();
            }
            catch (Exception exc)
            {
                Crashes.TrackError(exc);
            }
        }
    }
}
