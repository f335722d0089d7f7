/*
 * A settings page for the connected device's second-gear-start setting: a checkbox turns it on or
 * off, and a tappable arrow switches between two active modes. The page reads the limit table and
 * setup table on App.SharedConnectedDevice to decide which controls to show, check or lock. Each
 * user change goes through ThreePartWriteCallback, updates the setup table in memory, and redraws
 * the label and arrow. The loadCompleted flag keeps checkbox changes made while the page is being
 * built from turning into writes. A "ReloadPage" message rebuilds the page while it is shown, and
 * size changes switch the column layout between landscape and portrait values.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net.Http;
using Newtonsoft.Json;
using Microsoft.AppCenter.Crashes;

namespace MyApp.Views.Sensors
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SecondGearStartSensorPage : ContentPage
    {
        /// <summary>
        /// The last size seen by OnSizeAllocated. UpdateLayout compares these two to choose
        /// landscape or portrait column values.
        /// </summary>
        double width = 0;
        double height = 0;
        /// <summary>
        /// False while buildPage is setting control state, and true once it finishes. Both user
        /// handlers do nothing while it is false.
        /// </summary>
        bool loadCompleted = false;
        System.Action FlashWriteCallback;
        /// <summary>
        /// Called with two fixed bytes and the new setting value. On this page the final argument
        /// is always false.
        /// </summary>
        System.Action<byte, byte, byte, bool> ThreePartWriteCallback;
        System.Action BuildMenuCallback;
        System.Action ExitCallback;
        System.Action OfflineModeCallback;

        public SecondGearStartSensorPage(System.Action flashWriteCallback, System.Action<byte, byte, byte, bool> threePartWriteCallback, ViewModels.BaseViewModel vm, System.Action buildMenuCallback, System.Action exitCallback, System.Action offlineModeCallback)
        {
            try
            {
                InitializeComponent();
                FlashWriteCallback = flashWriteCallback;
                ThreePartWriteCallback = threePartWriteCallback;
                BuildMenuCallback = buildMenuCallback;
                ExitCallback = exitCallback;
                OfflineModeCallback = offlineModeCallback;

                // These are the page's sizes before any size is allocated. OnSizeAllocated
                // replaces them once real sizes arrive and runs UpdateLayout again.
                width = this.Width;
                height = this.Height;

                BindingContext = vm;
                UpdateLayout();
                // Queued on the main thread rather than called inline, so the build runs after
                // construction returns.
                Device.BeginInvokeOnMainThread(() =>
                {
                    buildPage();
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
            // Subscribing here and unsubscribing in OnDisappearing means reload messages only
            // rebuild the page while it is on screen.
            MessagingCenter.Subscribe<Object, Object>(this, "ReloadPage", (sender, args) =>
            {
                // Cleared before the rebuild so the IsChecked changes that buildPage makes do not
                // reach the write in the CheckedChanged handler.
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
                MessagingCenter.Unsubscribe<Object, Object>(this, "ReloadPage");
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
                // Repeated calls with the same size are skipped, so the view model is only updated
                // when the size really changes.
                if (this.width != width || this.height != height)
                {
                    this.width = width;
                    this.height = height;
                    UpdateLayout();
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
                var vm = (ViewModels.BaseViewModel)this.BindingContext;
                // Strictly wider than tall counts as landscape. For example, 800x400 gives columns
                // of 200 and 100 with Start alignment, while 400x800 or a square 500x500 gives 115
                // and 50 with Center alignment.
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
                // Every build starts from unchecked, visible and enabled. This means a branch
                // below only has to change what differs from that starting state.
                activeSensorsSecondGearStartCheckbox.IsChecked = false;
                activeSensorsSecondGearStartCheckbox.IsVisible = true;
                activeSensorsSecondGearStartCheckbox.IsEnabled = true;
                activeSensorsSecondGearStartButton.IsEnabled = true;
                // Both limits at 255 hide the checkbox and the mode arrow. The Enable label
                // follows the checkbox by binding.
                if (App.SharedConnectedDevice.LimitTableData.SecondGearStartMin == 255 && App.SharedConnectedDevice.LimitTableData.SecondGearStartMax == 255)
                {
                    activeSensorsSecondGearStartCheckbox.IsVisible = false;
                    activeSensorsSecondGearStartButton.IsVisible = false;
                }
                else if (App.SharedConnectedDevice.LimitTableData.SecondGearStartMin == App.SharedConnectedDevice.LimitTableData.SecondGearStartMax && App.SharedConnectedDevice.LimitTableData.SecondGearStartMin == 0)
                {
                    // Both limits at 0 hide the controls in the same way as both at 255.
                    activeSensorsSecondGearStartCheckbox.IsVisible = false;
                    activeSensorsSecondGearStartButton.IsVisible = false;
                }
                else
                {
                    // Setup value 0 means off, so the box is unchecked with no arrow. Values 1 and
                    // 2 are the two active modes, so the box is checked with the arrow shown. Any
                    // other value matches no case and leaves the box unchecked.
                    switch (App.SharedConnectedDevice.SetupTableData.SecondGearStart)
                    {
                        case 0:
                            {
                                activeSensorsSecondGearStartCheckbox.IsChecked = false;
                                activeSensorsSecondGearStartButton.IsVisible = false;
                            }
                            break;
                        case 1:
                            {
                                activeSensorsSecondGearStartCheckbox.IsChecked = true;
                                activeSensorsSecondGearStartButton.IsVisible = true;
                            }
                            break;
                        case 2:
                            {
                                activeSensorsSecondGearStartCheckbox.IsChecked = true;
                                activeSensorsSecondGearStartButton.IsVisible = true;
                            }
                            break;
                    }
                    // Equal limits that are not 0 or 255 leave a single allowed value. The
                    // controls stay visible to show the state but are locked. The lock is reset at
                    // the top of each build, so a reload with other limits lifts it.
                    if (App.SharedConnectedDevice.LimitTableData.SecondGearStartMin == App.SharedConnectedDevice.LimitTableData.SecondGearStartMax)
                    {
                        activeSensorsSecondGearStartCheckbox.IsEnabled = false;
                        activeSensorsSecondGearStartButton.IsEnabled = false;
                    }
                    // Sets the arrow icon and label for the current setup value. For values other
                    // than 1 or 2 it also hides the arrow.
                    SetSecondGearStartLayout();
                }
                // Set only after every control has its final state, so later checkbox events count
                // as user actions.
                loadCompleted = true;
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
            }
        }

        public void SetSecondGearStartLayout()
        {
            try
            {
                // Value 1 shows the down arrow with "[Off]" in the label, and value 2 shows the up
                // arrow with "[On]". The label text depends only on this value.
                switch (App.SharedConnectedDevice.SetupTableData.SecondGearStart)
                {
                    case 1:
                        {
                            activeSensorsSecondGearStartButton.IsVisible = true;
                            activeSensorsSecondGearStartButton.Source = "icon_greenarrowdown.png";
                            activeSensorsSecondGearStartLabel.Text = "Second Gear Start - [Off]";
                        }
                        break;
                    case 2:
                        {
                            activeSensorsSecondGearStartButton.IsVisible = true;
                            activeSensorsSecondGearStartButton.Source = "icon_greenarrowup.png";
                            activeSensorsSecondGearStartLabel.Text = "Second Gear Start - [On]";
                        }
                        break;
                    // Covers 0 and any value outside 1 and 2. The label is left without a
                    // bracketed mode.
                    default:
                        {
                            activeSensorsSecondGearStartButton.IsVisible = false;
                            activeSensorsSecondGearStartLabel.Text = "Second Gear Start";
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
            }
        }

        private void activeSensorsSecondGearStartCheckbox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                // Ignores the events raised when buildPage sets IsChecked while the flag is false.
                if (loadCompleted)
                {
                    if (activeSensorsSecondGearStartCheckbox.IsChecked)
                    {
                        // The device write is sent before the in-memory setup table is updated, so
                        // both hold the same value afterwards. Checking the box always selects
                        // mode 1, whichever mode was active before it was unchecked.
                        ThreePartWriteCallback(0xE6, 0x1B, (byte)1, false);
                        App.SharedConnectedDevice.SetupTableData.SecondGearStart = 1;
                    }
                    else
                    {
                        ThreePartWriteCallback(0xE6, 0x1B, (byte)0, false);
                        App.SharedConnectedDevice.SetupTableData.SecondGearStart = 0;
                    }

                    SetSecondGearStartLayout();
                    // Only the checkbox triggers a menu rebuild. The arrow tap changes the mode
                    // without calling it.
                    BuildMenuCallback();
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }

        }

        private void activeSensorsSecondGearStartButton_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    // Tapping swaps 1 and 2. From any other value, including 0, a tap selects 1.
                    // For example, a value of 2 becomes 1 and a value of 1 becomes 2.
                    if (App.SharedConnectedDevice.SetupTableData.SecondGearStart == 1)
                    {
                        ThreePartWriteCallback(0xE6, 0x1B, (byte)2, false);
                        App.SharedConnectedDevice.SetupTableData.SecondGearStart = 2;
                    }
                    else
                    {
                        ThreePartWriteCallback(0xE6, 0x1B, (byte)1, false);
                        App.SharedConnectedDevice.SetupTableData.SecondGearStart = 1;
                    }
                    SetSecondGearStartLayout();
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void flashWrite_Tapped(object sender, EventArgs e)
        {
            // Passes the tap straight to the callback the constructor received, without checking
            // loadCompleted.
            FlashWriteCallback();
        }

        private void OfflineMode_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The offline-mode action is handled by the code that created the page. Any
                // exception it throws is reported rather than passed on.
                OfflineModeCallback();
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
                // Exit is delegated to the constructor's callback, and its exceptions are reported
                // in the same way.
                ExitCallback();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
    }
}
