/*
 * Shows and edits a brake switch setting held in
 * App.SharedConnectedDevice.SetupTableData.BrakeSwitch. A value of 0 leaves the checkbox cleared,
 * while 1 and 2 select one of two directions, shown by an arrow icon and a label suffix. The
 * constructor stores the caller's callbacks, binds the view model, sizes the columns and queues
 * buildPage, which uses the device's limit table to decide which controls appear and then sets the
 * loadCompleted flag that both edit handlers require. Each confirmed edit sends the new value
 * through ThreePartWriteCallback, updates the shared setup table and redraws via
 * SetBrakeSwitchLayout. While the page is visible, a "ReloadPage" message rebuilds it, and most
 * methods report exceptions to App Center Crashes instead of rethrowing them.
 */
using MyApp.ViewModels;
using Microsoft.AppCenter.Crashes;
using System;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyApp.Views.Sensors
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BrakeSwitchSensorPage : ContentPage
    {
        /// <summary>
        /// Holds the last size used for layout, so OnSizeAllocated can tell a real change from a
        /// repeat call.
        /// </summary>
        double width = 0;
        double height = 0;
        /// <summary>
        /// Cleared only while a cancelled checkbox edit is being reverted, so the CheckedChanged
        /// that the revert raises is not handled as a new edit.
        /// </summary>
        bool handleSelection = true;
        /// <summary>
        /// Stays false until buildPage finishes, so the IsChecked and visibility changes made while
        /// building do not trigger the write handlers.
        /// </summary>
        bool loadCompleted = false;
        Action FlashWriteCallback = null;
        /// <summary>
        /// This page always passes 0xE6, 28, the new BrakeSwitch value and false.
        /// </summary>
        Action<byte, byte, byte, bool> ThreePartWriteCallback = null;
        Action BuildMenuCallback = null;
        Action ExitCallback = null;
        Action OfflineModeCallback = null;

        public BrakeSwitchSensorPage(Action flashWriteCallback, Action<byte, byte, byte, bool> threePartWriteCallback, BaseViewModel vm, Action buildMenuCallback, Action exitCallback, Action offlineModeCallback)
        {
            try
            {
                this.InitializeComponent();
                FlashWriteCallback = flashWriteCallback;
                ThreePartWriteCallback = threePartWriteCallback;
                BuildMenuCallback = buildMenuCallback;
                ExitCallback = exitCallback;
                OfflineModeCallback = offlineModeCallback;
                // Before the first layout, Width and Height hold the same value, so width > height
                // is false and the UpdateLayout call below takes the portrait branch until
                // OnSizeAllocated supplies the real size.
                this.width = this.Width;
                this.height = this.Height;
                // Must come before UpdateLayout, which casts BindingContext to BaseViewModel and
                // writes column settings into it.
                this.BindingContext = vm;
                this.UpdateLayout();

                // Queued to the main thread, so the page is built after the constructor returns;
                // handlers stay inactive until then because loadCompleted is still false.
                Device.BeginInvokeOnMainThread(() =>
                {
                    this.buildPage();
                });
            }
            catch (Exception exc)
            {
                Crashes.TrackError(exc);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Subscribed here and removed in OnDisappearing, so a reload happens only while the
            // page is shown; the sender and arguments are ignored.
            MessagingCenter.Subscribe<object, object>(this, "ReloadPage", (sender, args) =>
            {
                // Reset before the rebuild is queued so that events raised while buildPage sets
                // the controls are ignored by both handlers.
                this.loadCompleted = false;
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
                base.OnSizeAllocated(width, height); // Required
                // Layout is redone only when the size really changes, for example from 480x800 to
                // 800x480, which switches to the wide columns.
                if (this.width != width || this.height != height)
                {
                    this.width = width;
                    this.height = height;
                    this.UpdateLayout();
                }
            }
            catch (Exception exc)
            {
                Crashes.TrackError(exc);
            }
        }

        private void UpdateLayout()
        {
            try
            {
                var vm = (BaseViewModel)BindingContext;
                // Wider than tall gives 200/100 columns with start alignment; portrait or square
                // gives 115/50 with centred values.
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
                // Returns the controls to a known state first, so a rebuild after "ReloadPage"
                // does not keep visibility or check state from the last build.
                activeSensorsBrakeSwitchCheckbox.IsChecked = false;
                activeSensorsBrakeSwitchCheckbox.IsVisible = true;
                activeSensorsBrakeSwitchButton.IsEnabled = true;
                // A limit pair of 255/255 hides the checkbox and the direction button; the setup
                // value below is not read and the layout is not refreshed in that case.
                if (App.SharedConnectedDevice.LimitTableData.BrakeSwitchMin == 255 && App.SharedConnectedDevice.LimitTableData.BrakeSwitchMax == 255)
                {
                    this.activeSensorsBrakeSwitchCheckbox.IsVisible = false;
                    this.activeSensorsBrakeSwitchButton.IsVisible = false;
                }
                else
                {
                    // Both limits at 0 update the label through SetBrakeSwitchLayout and then hide
                    // both controls; hiding comes after that call because it may set the button
                    // visible again.
                    if (App.SharedConnectedDevice.LimitTableData.BrakeSwitchMin == App.SharedConnectedDevice.LimitTableData.BrakeSwitchMax && App.SharedConnectedDevice.LimitTableData.BrakeSwitchMin == 0)
                    {
                        SetBrakeSwitchLayout();
                        this.activeSensorsBrakeSwitchCheckbox.IsVisible = false;
                        this.activeSensorsBrakeSwitchButton.IsVisible = false;
                    }
                    else
                    {
                        // 0 clears the checkbox and hides the button; 1 and 2 check it and show
                        // the button; any other value keeps the reset state from above.
                        switch (App.SharedConnectedDevice.SetupTableData.BrakeSwitch)
                        {
                            case 0:
                                activeSensorsBrakeSwitchCheckbox.IsChecked = false;
                                this.activeSensorsBrakeSwitchButton.IsVisible = false;
                                break;
                            case 1:
                                activeSensorsBrakeSwitchCheckbox.IsChecked = true;
                                this.activeSensorsBrakeSwitchButton.IsVisible = true;
                                break;
                            case 2:
                                activeSensorsBrakeSwitchCheckbox.IsChecked = true;
                                this.activeSensorsBrakeSwitchButton.IsVisible = true;
                                break;
                            default:
                                break;
                        }

                        // Equal limits that are neither 0/0 nor 255/255, such as 1/1, keep the
                        // checkbox usable but disable the direction button.
                        if (App.SharedConnectedDevice.LimitTableData.BrakeSwitchMin == App.SharedConnectedDevice.LimitTableData.BrakeSwitchMax)
                        {
                            this.activeSensorsBrakeSwitchCheckbox.IsEnabled = true;
                            this.activeSensorsBrakeSwitchButton.IsEnabled = false;
                        }

                        SetBrakeSwitchLayout();
                    }
                }

                // Skipped if anything above throws, which leaves both handlers inactive until a
                // later rebuild succeeds.
                loadCompleted = true;
            }
            catch (Exception exc)
            {
                Crashes.TrackError(exc);
            }
        }

        public void SetBrakeSwitchLayout()
        {
            try
            {
                // Only the button and label change here; the checkbox is left as it is. A value of
                // 1 shows the down arrow, 2 shows the up arrow, and anything else hides the
                // button.
                switch (App.SharedConnectedDevice.SetupTableData.BrakeSwitch)
                {
                    case 1:
                        this.activeSensorsBrakeSwitchButton.IsVisible = true;
                        this.activeSensorsBrakeSwitchButton.Source = "icon_greenarrowdown.png";
                        this.activeSensorsBrakeSwitchLabel.Text = "Brake Switch - [Failing]";
                        break;
                    case 2:
                        this.activeSensorsBrakeSwitchButton.IsVisible = true;
                        this.activeSensorsBrakeSwitchButton.Source = "icon_greenarrowup.png";
                        this.activeSensorsBrakeSwitchLabel.Text = "Brake Switch - [Rising]";
                        break;
                    default:
                        this.activeSensorsBrakeSwitchButton.IsVisible = false;
                        this.activeSensorsBrakeSwitchLabel.Text = "Brake Switch";
                        break;
                }
            }
            catch (Exception exc)
            {
                Crashes.TrackError(exc);
            }
        }

        private void activeSensorsBrakeSwitchButton_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Taps before the first completed build are dropped.
                if (loadCompleted)
                {
                    if (handleSelection)
                    {
                        // The dialog runs asynchronously, so this handler returns and reaches the
                        // handleSelection reset below before the user answers.
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            if (await this.DisplayAlert("WARNING", "The setting you are about to change will alter the Input or Output positions of your connections which may damage the ECU or your components on the engine. It is strongly advised to disconnect the output connectors from the ECU and confirm that wiring on your Engine correlates to the connections printed from the GP Layout in the software. If you don't want to change the setting on the device then click the CANCEL button. If you like to change the setting in the software, click the OK button.", "Ok", "Cancel") == true)
                            {
                                // Toggles between 1 and 2; any other stored value, including 0,
                                // becomes 1. The device write is sent before the local table
                                // changes.
                                if (App.SharedConnectedDevice.SetupTableData.BrakeSwitch == 1)
                                {
                                    ThreePartWriteCallback.Invoke(0xE6, 28, 2, false);
                                    App.SharedConnectedDevice.SetupTableData.BrakeSwitch = 2;
                                }
                                else
                                {
                                    ThreePartWriteCallback.Invoke(0xE6, 28, 1, false);
                                    App.SharedConnectedDevice.SetupTableData.BrakeSwitch = 1;
                                }
                            }
                            // Runs after both OK and Cancel, so the icon and label always match
                            // the stored value.
                            SetBrakeSwitchLayout();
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

        /// <summary>
        /// Raised both by the user and by code that sets IsChecked; loadCompleted and
        /// handleSelection tell the two apart.
        /// </summary>
        private void activeSensorsBrakeSwitchCheckbox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    if (handleSelection)
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            if (await this.DisplayAlert("WARNING", "The setting you are about to change will alter the Input or Output positions of your connections which may damage the ECU or your components on the engine. It is strongly advised to disconnect the output connectors from the ECU and confirm that wiring on your Engine correlates to the connections printed from the GP Layout in the software. If you don't want to change the setting on the device then click the CANCEL button. If you like to change the setting in the software, click the OK button.", "Ok", "Cancel") == true)
                            {
                                // IsChecked already holds the user's new state here. Checking
                                // always writes 1, so an earlier direction of 2 is not kept, and
                                // clearing writes 0.
                                if (this.activeSensorsBrakeSwitchCheckbox.IsChecked == true)
                                {
                                    ThreePartWriteCallback.Invoke(0xE6, 28, 1, false);
                                    App.SharedConnectedDevice.SetupTableData.BrakeSwitch = 1;
                                }
                                else
                                {
                                    ThreePartWriteCallback.Invoke(0xE6, 28, 0, false);
                                    App.SharedConnectedDevice.SetupTableData.BrakeSwitch = 0;
                                }
                                // The menu is rebuilt only after a confirmed change.
                                BuildMenuCallback.Invoke();
                            }
                            else
                            {
                                // Blocks the handler before the check state is restored from the
                                // stored value, so the CheckedChanged raised by that revert skips
                                // instead of showing the warning again.
                                handleSelection = false;
                                switch (App.SharedConnectedDevice.SetupTableData.BrakeSwitch)
                                {
                                    case 0:
                                        activeSensorsBrakeSwitchCheckbox.IsChecked = false;
                                        this.activeSensorsBrakeSwitchButton.IsVisible = false;
                                        break;
                                    case 1:
                                        activeSensorsBrakeSwitchCheckbox.IsChecked = true;
                                         this.activeSensorsBrakeSwitchButton.IsVisible = true;
                                        break;
                                    case 2:
                                        activeSensorsBrakeSwitchCheckbox.IsChecked = true;
                                         this.activeSensorsBrakeSwitchButton.IsVisible = true;
                                        break;
                                    default:
                                        break;
                                }
                            }
                            // Redraws the icon and label from the stored value after either
                            // choice.
                            SetBrakeSwitchLayout();
                        });
                    }
                    // Runs right after the dialog is queued, not after it is answered.
                    handleSelection = true;
                }
            }
            catch (Exception exc)
            {
                Crashes.TrackError(exc);
            }
        }

        private void flashWrite_Tapped(object sender, EventArgs e)
        {
            // Hands the tap straight to the flash-write callback from the constructor, with no
            // exception handling in this method.
            FlashWriteCallback.Invoke();
        }

        private void OfflineMode_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Offline mode is handled entirely by the caller's callback; a failure there is
                // only reported to Crashes.
                OfflineModeCallback.Invoke();
            }
            catch (Exception exc)
            {
                Crashes.TrackError(exc);
            }
        }

        private void ExitThread_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Exit is left to the caller's callback; an exception from it is reported to
                // Crashes and not rethrown.
                ExitCallback.Invoke();
            }
            catch (Exception exc)
            {
                Crashes.TrackError(exc);
            }
        }
    }
}
