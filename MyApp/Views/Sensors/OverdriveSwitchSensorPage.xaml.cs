/*
 * Shows one setting from the connected device's setup table as a checkbox plus a tappable toggle
 * image, and hides or locks both according to the limit table's min/max pair. The constructor
 * stores the caller's callbacks and binds the view model, then queues buildPage, which reads the
 * shared device state into the controls and only then sets loadCompleted. The tap and
 * checked-changed handlers act only while loadCompleted is true, so the IsChecked assignments made
 * by buildPage itself send nothing. Each user change sends a three-byte write through the supplied
 * callback, updates the shared setup value, and refreshes the image and label. A "ReloadPage"
 * message received while the page is shown rebuilds it, and size changes switch the view model's
 * column widths between landscape and portrait values.
 */
using System;
using MyApp.Helpers;
using MyApp.ViewModels;
using Xamarin.Forms;

namespace MyApp.Views.Sensors
{
    public partial class OverdriveSwitchSensorPage : ContentPage
    {
        /// <summary>
        /// Last known page size, used by OnSizeAllocated to skip redundant layout updates.
        /// </summary>
        private double width = 0;
        private double height = 0;
        /// <summary>
        /// Gate for the control handlers; false while buildPage is setting controls, true once it
        /// has finished.
        /// </summary>
        private bool loadCompleted = false;
        /// <summary>
        /// Actions supplied by the page's owner; the page only invokes them and holds no device
        /// connection of its own.
        /// </summary>
        private Action FlashWriteCallback;
        private Action<byte, byte, byte, bool> ThreePartWriteCallback;
        private Action BuildMenuCallback;
        private Action ExitCallback;
        private Action OfflineModeCallback;
        
        public OverdriveSwitchSensorPage(Action flashWriteCallback,
            Action<byte, byte, byte, bool> threePartWriteCallback,
            BaseViewModel vm, Action buildMenuCallback, Action exitCallback, Action offlineModeCallback)
        {
            
            try
            {
                InitializeComponent();
                FlashWriteCallback = flashWriteCallback;
                ThreePartWriteCallback = threePartWriteCallback;
                BuildMenuCallback = buildMenuCallback;
                ExitCallback = exitCallback;
                OfflineModeCallback = offlineModeCallback;
                // These are whatever size the page reports at construction; OnSizeAllocated
                // replaces them once real sizes arrive.
                width = this.Width;
                height = this.Height;
                BindingContext = vm;
                // Must follow the BindingContext assignment, since UpdateLayout casts
                // BindingContext to BaseViewModel.
                UpdateLayout();
                // Posted to the main thread queue, so buildPage runs after the constructor
                // returns, with loadCompleted still false.
                Device.BeginInvokeOnMainThread(() =>
                {
                    buildPage();
                });
                
            }
            catch (Exception e)
            {
                // Errors are reported and swallowed, so a failure here leaves the page partly
                // initialised.
                Microsoft.AppCenter.Crashes.Crashes.TrackError(e);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Subscribed on each appearance and removed in OnDisappearing, so reloads only happen
            // while the page is shown.
            MessagingCenter.Subscribe<object, object>(this, "ReloadPage", (sender, args) =>
            {
                // Cleared before rebuilding so CheckedChanged events raised by buildPage's
                // IsChecked assignments send no writes.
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
            catch (Exception e)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(e);
            }
        }
        
        protected override void OnSizeAllocated(double width, double height)
        {
            try
            {
                base.OnSizeAllocated(width, height);

                // A repeated allocation of the same size, e.g. 800x480 twice, returns here without
                // touching the view model.
                if (this.width == width && this.height == height) return;
                this.width = width;
                this.height = height;
                UpdateLayout();
            }
            catch (Exception e)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(e);
            }
        }
        
        private void UpdateLayout()
        {
            try
            {
                var vm = (BaseViewModel) BindingContext;
                // Example: 800x480 gives 200/100 with Start alignment; 480x800 gives 115/50 with
                // Center. Equal sides, including the construction-time values, take the portrait
                // branch.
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
                Microsoft.AppCenter.Crashes.Crashes.TrackError(e);
            }
        }
        
        public void buildPage()
        {
            try
            {   
                
                // The checkbox and the toggle's enabled state are reset here. The "Enable" label
                // follows the checkbox's IsVisible and IsEnabled through XAML bindings, and the
                // state label follows the toggle image the same way.
                activeSensorsOverDriveCheckbox.IsChecked = false;
                activeSensorsOverDriveCheckbox.IsVisible = true;
                activeSensorsOverDriveCheckbox.IsEnabled = true;
                activeSensorsOverDriveButton.IsEnabled = true;
                // A limit pair of 255/255 hides the checkbox and the toggle image. Their labels
                // are bound to their visibility, so they hide with them.
                if (App.SharedConnectedDevice.LimitTableData.OverDriveSwitchMin == 255 && 
                    App.SharedConnectedDevice.LimitTableData.OverDriveSwitchMax == 255)
                {
                    activeSensorsOverDriveCheckbox.IsVisible = false;
                    activeSensorsOverDriveButton.IsVisible = false;
                }
                else if (App.SharedConnectedDevice.LimitTableData.OverDriveSwitchMin == App.SharedConnectedDevice.LimitTableData.OverDriveSwitchMax && 
                         App.SharedConnectedDevice.LimitTableData.OverDriveSwitchMin == 0)
                {
                    activeSensorsOverDriveCheckbox.IsVisible = false;
                    activeSensorsOverDriveButton.IsVisible = false;
                }
                else
                {
                    // 0 leaves the checkbox unchecked and the image hidden; 1 and 2 both check it
                    // and show the image. Any other value keeps the unchecked reset, and
                    // SetOverdriveSwitchLayout then hides the image.
                    switch (App.SharedConnectedDevice.SetupTableData.OverDriveSwitch)
                    {
                        case 0:
                            activeSensorsOverDriveCheckbox.IsChecked = false;
                            activeSensorsOverDriveButton.IsVisible = false;
                            break;
                        case 1:
                            activeSensorsOverDriveCheckbox.IsChecked = true;
                            activeSensorsOverDriveButton.IsVisible = true;
                            break;
                        case 2:
                            activeSensorsOverDriveCheckbox.IsChecked = true;
                            activeSensorsOverDriveButton.IsVisible = true;
                            break;
                    }

                    // An equal pair that was not hidden above, e.g. 1/1, shows the current state
                    // but disables both controls.
                    if (App.SharedConnectedDevice.LimitTableData.OverDriveSwitchMin == App.SharedConnectedDevice.LimitTableData.OverDriveSwitchMax)
                    {
                        activeSensorsOverDriveCheckbox.IsEnabled = false;
                        activeSensorsOverDriveButton.IsEnabled = false;
                    }
                    
                    // The label text is refreshed only on this branch, when the controls are
                    // shown.
                    SetOverdriveSwitchLayout();
                }
                
                loadCompleted = true;
            }
            catch (Exception e)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(e);
            }
        }
        
        /// <summary>
        /// Maps the shared setup value to the image and label: 1 shows the down arrow with "[Off]",
        /// 2 the up arrow with "[On]", and any other value hides the image and shows the bare
        /// label.
        /// </summary>
        public void SetOverdriveSwitchLayout()
        {
            try
            {
                switch (App.SharedConnectedDevice.SetupTableData.OverDriveSwitch)
                {
                    case 1:
                        activeSensorsOverDriveButton.IsVisible = true;
                        activeSensorsOverDriveButton.Source = "icon_greenarrowdown.png";
                        activeSensorsOverDriveLabel.Text = "Overdrive Switch - [Off]";
                        break;
                    case 2:
                        activeSensorsOverDriveButton.IsVisible = true;
                        activeSensorsOverDriveButton.Source = "icon_greenarrowup.png";
                        activeSensorsOverDriveLabel.Text = "Overdrive Switch - [On]";
                        break;
                    default:
                        activeSensorsOverDriveButton.IsVisible = false;
                        activeSensorsOverDriveLabel.Text = "Overdrive Switch";
                        break;
                }
            }
            catch (Exception e)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(e);
            }
        }

        /// <summary>
        /// Flips the setup value between 1 and 2; any value other than 1, including 0, becomes 1.
        /// </summary>
        private void activeSensorsOverDriveButton_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (loadCompleted && loadCompleted)
                {
                    if (App.SharedConnectedDevice.SetupTableData.OverDriveSwitch == 1)
                    {
                        // The write goes out before the local value changes, so if the callback
                        // throws, the shared value stays as it was and the error is reported.
                        ThreePartWriteCallback((byte)0xE6, 0x1A, 0x02, false);
                        App.SharedConnectedDevice.SetupTableData.OverDriveSwitch = 2;
                    }
                    else
                    {
                        ThreePartWriteCallback((byte)0xE6, 0x1A, 0x01, false);
                        App.SharedConnectedDevice.SetupTableData.OverDriveSwitch = 1;
                    }
                    
                    SetOverdriveSwitchLayout();
                }
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Checking always sets the value to 1, even if it was 2 before; unchecking sets 0.
        /// </summary>
        private void activeSensorsOverDriveCheckbox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    if (activeSensorsOverDriveCheckbox.IsChecked)
                    {
                        ThreePartWriteCallback((byte)0xE6, 0x1A, 0x01, false);
                        App.SharedConnectedDevice.SetupTableData.OverDriveSwitch = 1;
                    }
                    else
                    {
                        ThreePartWriteCallback((byte)0xE6, 0x1A, 0x00, false);
                        App.SharedConnectedDevice.SetupTableData.OverDriveSwitch = 0;
                    }
                    
                    SetOverdriveSwitchLayout();
                    // Called after the image and label are refreshed, so the menu is rebuilt from
                    // the already updated shared value.
                    BuildMenuCallback();
                }
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }
        /// <summary>
        /// Unlike the other handlers, exceptions from this callback are not caught here.
        /// </summary>
        private void flashWrite_Tapped(object sender, EventArgs e)
        {
            FlashWriteCallback();
        }
        
        /// <summary>
        /// Both button handlers only invoke the owner's callbacks and report any exception they
        /// raise.
        /// </summary>
        private void OfflineMode_Clicked(object sender, EventArgs e)
        {
            try
            {
                OfflineModeCallback();
            }
            catch (Exception exception)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(exception);
            }
        }

        private void ExitThread_Clicked(object sender, EventArgs e)
        {
            try
            {
                ExitCallback();
            }
            catch (Exception exception)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(exception);
            }
        }
    }
}
