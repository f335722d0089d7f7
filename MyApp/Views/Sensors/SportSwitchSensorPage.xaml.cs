/*
 * Shows one sport switch setting for the connected device and lets the user turn it on or off and
 * flip its direction, with each change confirmed through a warning dialog. The constructor stores
 * its owner's callbacks, binds the view model and queues buildPage. buildPage reads the shared
 * device's limit and setup tables to set the checkbox and arrow, and SetSportSwitchLayout then
 * sets the arrow image and label text from the stored value. The handlers share two flags:
 * loadCompleted keeps control changes made during a build from counting as user edits, and
 * handleSelection lets a restore after a cancel pass without a second dialog. While the page is
 * shown, a ReloadPage message clears loadCompleted and rebuilds the page.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MyApp.ViewModels;
using System;
using System.Linq;
using Microsoft.AppCenter.Crashes;

namespace MyApp.Views.Sensors
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SportSwitchSensorPage : ContentPage
    {
        #region Field Data
        /// <summary>
        /// Last size seen, so OnSizeAllocated recomputes the columns only when the size actually
        /// changes.
        /// </summary>
        private double width;
        private double height;
        /// <summary>
        /// False until buildPage finishes; the change handlers ignore events while it is false, so
        /// setting IsChecked during a build never opens the warning dialog.
        /// </summary>
        bool loadCompleted = false;
        private Action FlashWriteCallback;
        /// <summary>
        /// Writes a setting to the device; the handlers pass the same first two bytes, the new
        /// sport switch value of 0, 1 or 2, and false.
        /// </summary>
        private Action<byte, byte, byte, bool> ThreePartWriteCallback;
        private Action BuildMenuCallback;
        private Action ExitCallback;
        private Action OfflineModeCallback;
        /// <summary>
        /// When false, the next CheckedChanged skips the dialog; a cancel clears it just before
        /// restoring the checkbox.
        /// </summary>
        bool handleSelection = true;

        #endregion
        public SportSwitchSensorPage(Action flashWriteCallback, Action<byte, byte, byte, bool> threePartWriteCallback, BaseViewModel vm, Action buildMenuCallback, Action exitCallback, Action offlineModeCallback)
        {
            try
            {
                InitializeComponent();
                FlashWriteCallback = flashWriteCallback;
                ThreePartWriteCallback = threePartWriteCallback;
                BuildMenuCallback = buildMenuCallback;
                ExitCallback = exitCallback;
                OfflineModeCallback = offlineModeCallback;
                // This runs before any layout pass, so the page has no real size yet; with equal
                // values, width > height is false and UpdateLayout picks the narrow columns until
                // OnSizeAllocated reports the real size.
                this.width = this.Width;
                this.height = this.Height;
                this.BindingContext = vm;
                // Must follow the BindingContext assignment, because UpdateLayout casts
                // BindingContext to BaseViewModel.
                UpdateLayout();
                // Queued instead of called directly, so buildPage runs on the main thread after
                // the constructor returns; loadCompleted is still false then, so its IsChecked
                // change does not prompt.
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
            // Subscribed on each appearance and removed in OnDisappearing, so a ReloadPage message
            // rebuilds the page only while it is on screen.
            MessagingCenter.Subscribe<object, object>(this, "ReloadPage", (sender, args) =>
            {
                // Cleared first so the IsChecked changes that buildPage makes are not taken as
                // user edits; buildPage sets it back to true at its end.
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
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            try
            {
                base.OnSizeAllocated(width, height); //must be called
                // This can be called several times for one size, and the check limits UpdateLayout
                // to real changes; for example, rotating from 400x800 to 800x400 switches to the
                // 200/100 column set.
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

        private void UpdateLayout()
        {
            try
            {
                BaseViewModel vm = (BaseViewModel)BindingContext;
                // Landscape gets wider columns and start-aligned values; a square size takes the
                // portrait branch.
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
                // Reset on each build, so a SportSwitch value outside 0 to 2 leaves the checkbox
                // unchecked, and a rebuild clears an arrow disabled by an earlier build.
                activeSensorsSportSwitchCheckbox.IsChecked = false;
                activeSensorsSportSwitchCheckbox.IsVisible = true;
                activeSensorsSportSwitchButton.IsEnabled = true;
                // A 255/255 limit pair hides the enable checkbox and the arrow. The labels bound
                // to their IsVisible hide with them.
                if (App.SharedConnectedDevice.LimitTableData.SportSwitchMin == 255 && App.SharedConnectedDevice.LimitTableData.SportSwitchMax == 255)
                {
                    activeSensorsSportSwitchCheckbox.IsVisible = false;
                    activeSensorsSportSwitchButton.IsVisible = false;
                }
                else
                {
                    // A 0/0 limit pair also hides both controls; any other pair shows the checkbox
                    // with the stored value.
                    if (App.SharedConnectedDevice.LimitTableData.SportSwitchMin == App.SharedConnectedDevice.LimitTableData.SportSwitchMax && App.SharedConnectedDevice.LimitTableData.SportSwitchMin == 0)
                    {
                        activeSensorsSportSwitchCheckbox.IsVisible = false;
                        activeSensorsSportSwitchButton.IsVisible = false;
                    }
                    else
                    {
                        // 0 leaves the checkbox unchecked and hides the arrow, while 1 and 2 check
                        // it and show the arrow; the arrow's direction comes from
                        // SetSportSwitchLayout.
                        switch (App.SharedConnectedDevice.SetupTableData.SportSwitch)
                        {
                            case 0:
                                activeSensorsSportSwitchCheckbox.IsChecked = false;
                                activeSensorsSportSwitchButton.IsVisible = false;
                                break;
                            case 1:
                                activeSensorsSportSwitchCheckbox.IsChecked = true;
                                activeSensorsSportSwitchButton.IsVisible = true;
                                break;
                            case 2:
                                activeSensorsSportSwitchCheckbox.IsChecked = true;
                                activeSensorsSportSwitchButton.IsVisible = true;
                                break;
                        }
                        // Equal non-zero limits allow only turning the switch on or off, so the
                        // arrow that flips between 1 and 2 is disabled.
                        if (App.SharedConnectedDevice.LimitTableData.SportSwitchMin == App.SharedConnectedDevice.LimitTableData.SportSwitchMax)
                        {
                            activeSensorsSportSwitchCheckbox.IsEnabled = true;
                            activeSensorsSportSwitchButton.IsEnabled = false;
                        }
                    }

                    // Runs for every limit pair other than 255/255 and sets the arrow's final
                    // visibility, image and label from the stored value.
                    SetSportSwitchLayout();
                }
                // Reached only when no step above threw; after an exception, the handlers keep
                // ignoring events until a rebuild succeeds.
                loadCompleted = true;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        public void SetSportSwitchLayout()
        {
            try
            {
                // 1 shows the down arrow and 2 the up arrow; any other value, 0 included, hides
                // the arrow and shows the plain label.
                switch (App.SharedConnectedDevice.SetupTableData.SportSwitch)
                {
                    case 1:
                        activeSensorsSportSwitchButton.IsVisible = true;
                        activeSensorsSportSwitchButton.Source = "icon_greenarrowdown.png";
                        activeSensorsSportSwitchLabel.Text = "Sport Switch - [Failing]";
                        break;
                    case 2:
                        activeSensorsSportSwitchButton.IsVisible = true;
                        activeSensorsSportSwitchButton.Source = "icon_greenarrowup.png";
                        activeSensorsSportSwitchLabel.Text = "Sport Switch - [Rising]";
                        break;
                    default:
                        activeSensorsSportSwitchButton.IsVisible = false;
                        activeSensorsSportSwitchLabel.Text = "Sport Switch";
                        break;
                }                
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void activeSensorsSportSwitchButton_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Taps that arrive before a build finishes are dropped without a dialog.
                if (loadCompleted)
                {
                    if (handleSelection)
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            if (await DisplayAlert("WARNING", "The setting you are about to change will alter the Input or Output positions of your connections which may damage the ECU or your components on the engine. It is strongly advised to disconnect the output connectors from the ECU and confirm that wiring on your Engine correlates to the connections printed from the GP Layout in the software. If you don't want to change the setting on the device then click the CANCEL button. If you like to change the setting in the software, click the OK button.", "Ok", "Cancel"))
                            {
                            // Flips the direction: a stored 1 is written as 2, and any other value
                            // is written as 1, with the shared setup table set to match right
                            // after the callback.
                            if (App.SharedConnectedDevice.SetupTableData.SportSwitch == 1)
                            {
                                ThreePartWriteCallback.Invoke(230, 23, 2, false);
                                App.SharedConnectedDevice.SetupTableData.SportSwitch = 2;
                            }
                            else
                            {
                                ThreePartWriteCallback.Invoke(230, 23, 1, false);
                                App.SharedConnectedDevice.SetupTableData.SportSwitch = 1;
                            }
                            }
                            else
                            {
                                handleSelection = true;
                            }
                            // Runs after either answer, so the arrow and label match the stored
                            // value whichever button was pressed.
                            SetSportSwitchLayout();
                        });
                    }
                    // This runs before the queued dialog is answered. A cancel here leaves the flag
                    // true, so the next tap is handled.
                    handleSelection = true;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void activeSensorsSportSwitchCheckbox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    if (handleSelection)
                    {                        
                        // The dialog is awaited on the main thread, so this handler returns at
                        // once and the checkbox already shows the new state while the user
                        // decides.
                        Device.BeginInvokeOnMainThread(async () =>
                        {                           
                            if (await DisplayAlert("WARNING", "The setting you are about to change will alter the Input or Output positions of your connections which may damage the ECU or your components on the engine. It is strongly advised to disconnect the output connectors from the ECU and confirm that wiring on your Engine correlates to the connections printed from the GP Layout in the software. If you don't want to change the setting on the device then click the CANCEL button. If you like to change the setting in the software, click the OK button.", "Ok", "Cancel"))
                            {
                                // Reads the checkbox as the user left it: checked writes 1 and
                                // unchecked writes 0, so turning the switch on starts at direction
                                // 1.
                                if (activeSensorsSportSwitchCheckbox.IsChecked)
                                {
                                    ThreePartWriteCallback.Invoke(230, 23, 1, false);
                                    App.SharedConnectedDevice.SetupTableData.SportSwitch = 1;
                                }
                                else
                                {
                                    ThreePartWriteCallback.Invoke(230, 23, 0, false);
                                    App.SharedConnectedDevice.SetupTableData.SportSwitch = 0;
                                }
                                // Lets the owner rebuild its menu after an on/off change; the
                                // arrow's direction toggle does not call this.
                                BuildMenuCallback.Invoke();
                            }
                            else
                            {
                                // Cleared before restoring the checkbox, because the IsChecked
                                // change below raises CheckedChanged again; that pass sees the
                                // flag false, skips the dialog and sets it back to true.
                                handleSelection = false;
                                switch (App.SharedConnectedDevice.SetupTableData.SportSwitch)
                                {
                                    case 0:
                                        activeSensorsSportSwitchCheckbox.IsChecked = false;
                                        activeSensorsSportSwitchButton.IsVisible = false;
                                        break;
                                    case 1:
                                        activeSensorsSportSwitchCheckbox.IsChecked = true;
                                        activeSensorsSportSwitchButton.IsVisible = true;
                                        break;
                                    case 2:
                                        activeSensorsSportSwitchCheckbox.IsChecked = true;
                                        activeSensorsSportSwitchButton.IsVisible = true;
                                        break;
                                }
                            }
                            SetSportSwitchLayout();
                        });
                    }
                    // Runs right after the dialog is queued, before it is answered, so it matters
                    // only for the pass that skipped the dialog.
                    handleSelection = true;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void flashWrite_Tapped(object sender, EventArgs e)
        {
            FlashWriteCallback.Invoke();
        }

        private void OfflineMode_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Offline handling is left to the owner; an exception from the callback is
                // reported and not rethrown.
                OfflineModeCallback.Invoke();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void ExitThread_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Exiting is left to the owner; an exception from the callback is reported and not
                // rethrown.
                ExitCallback.Invoke();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
    }

}
