/*
 * Shows and edits one four wheel drive setting of the shared connected device, turning the
 * device's limit and setup tables into the visibility, check state and enablement of one checkbox,
 * one arrow button and one label. The creator supplies callbacks for writing, flashing, rebuilding
 * the menu, going offline and exiting, and the page only stores and calls them. buildPage reads
 * the tables on the main thread after construction, and again on each "ReloadPage" message while
 * the page is shown; it sets loadCompleted last, and the two input handlers act only after that
 * flag is set. Each user change calls the three-part write callback first and then updates the
 * setup table value that SetFourWheelDriveLayout reads. Most methods catch exceptions and report
 * them through Crashes.TrackError rather than rethrowing.
 */
using Microsoft.AppCenter.Crashes;
using MyApp.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyApp.Views.Sensors
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FourWheelDriveSensorPage : ContentPage
    {
        /// <summary>
        /// Last size seen by the page; OnSizeAllocated compares the new size against these so
        /// UpdateLayout runs only when the size actually changes.
        /// </summary>
        private double width;
        private double height;
        /// <summary>
        /// False while the controls are being set from code, because CheckedChanged also fires on
        /// programmatic IsChecked changes and must not send writes then; set true only at the end
        /// of a buildPage that did not throw.
        /// </summary>
        private bool loadCompleted;
        /// <summary>
        /// Callbacks given by the creator; the page has no other way to write to the device, flash,
        /// rebuild the menu or leave, and calls them as they are.
        /// </summary>
        private System.Action FlashWriteCallback;
        private System.Action<byte, byte, byte, bool> ThreePartWriteCallback;
        private System.Action BuildMenuCallback;
        private System.Action ExitCallback;
        private System.Action OfflineModeCallback;
        public FourWheelDriveSensorPage(System.Action flashWriteCallback,
            System.Action<byte, byte, byte, bool> threePartWriteCallback,
            BaseViewModel vm,
            System.Action buildMenuCallback,
            System.Action exitCallback,
            System.Action offlineModeCallback)
        {
            try
            {
                InitializeComponent();

                FlashWriteCallback = flashWriteCallback;
                ThreePartWriteCallback = threePartWriteCallback;
                BuildMenuCallback = buildMenuCallback;
                ExitCallback = exitCallback;
                OfflineModeCallback = offlineModeCallback;

                // Before the first layout pass Width and Height are both -1, so the UpdateLayout
                // below takes the portrait branch because width > height is false.
                width = Width;
                height = Height;

                // BindingContext must be set before UpdateLayout, which casts it to BaseViewModel
                // to set the column properties.
                BindingContext = vm;
                UpdateLayout();

                // Queuing buildPage runs it after the constructor returns, once the named controls
                // from InitializeComponent exist.
                Device.BeginInvokeOnMainThread(() => // allows other threads (server listen) to display messages
                {
                    buildPage();
                });
            }
            catch (System.Exception ex)
            {
                // A failure here, including one in InitializeComponent, is only reported; the page
                // is still constructed and may have no callbacks or view model stored.
                Crashes.TrackError(ex);
            }
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Subscribe for reloads
            MessagingCenter.Subscribe<object, object>(this, "ReloadPage",
                                                        (sender, args) =>
                                                        {
                                                            // Cleared before the rebuild is queued so the
                                                            // IsChecked changes buildPage makes do not reach the
                                                            // write callback.
                                                            loadCompleted = false;
                                                            // The message can arrive on any thread, so the
                                                            // rebuild is moved to the main thread where the
                                                            // controls may be touched.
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
                // The unsubscribe uses the same type arguments as the subscribe so that it matches
                // it; OnAppearing subscribes again.
                MessagingCenter.Unsubscribe<object, object>(
                    this,
                    "ReloadPage");
            }
            catch (System.Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
        protected override void OnSizeAllocated(double width, double height)
        {
            try
            {
                base.OnSizeAllocated(width, height); //must be called

                //check if the device the app is running on is different from what it was
                if (this.width != width || this.height != height)
                {
                    // The parameters shadow the fields, so "this." is needed to keep the new size
                    // for the next comparison.
                    this.width = width;
                    this.height = height;

                    UpdateLayout();
                }
            }
            catch (System.Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
        private void UpdateLayout()
        {
            try
            {
                // A BindingContext that is not a BaseViewModel throws InvalidCastException here,
                // and a null one fails on the first property set; both are only reported.
                var vm = (BaseViewModel)BindingContext;

                // Example: 800 by 480 gives 200, 100 and Start; 480 by 800, or a square size,
                // gives 115, 50 and Center.
                if (width > height) // landscape
                {
                    vm.NameColumnWidth = 200;
                    vm.ValueColumnWidth = 100;
                    vm.ValueColumnHorizontalTextAlignment = "Start";
                }
                else // portrait
                {
                    vm.NameColumnWidth = 115;
                    vm.ValueColumnWidth = 50;
                    vm.ValueColumnHorizontalTextAlignment = "Center";
                }
            }
            catch (System.Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
        public void buildPage()
        {
            try
            {
                // Reset first so a setup value outside 0 to 2, which matches no case below, leaves
                // the checkbox unchecked; visibility is restored because an earlier build may have
                // hidden it.
                activeSensorsFourWheelDriveCheckbox.IsChecked = false;
                activeSensorsFourWheelDriveCheckbox.IsVisible = true;

                // Min and max both at 255 hide the checkbox and the arrow button; their labels
                // follow them through XAML bindings.
                if (App.SharedConnectedDevice.LimitTableData.FourWheelDriveMin == 255 &&
                    App.SharedConnectedDevice.LimitTableData.FourWheelDriveMax == 255)
                {
                    activeSensorsFourWheelDriveCheckbox.IsVisible = false;
                    activeSensorsFourWheelDriveButton.IsVisible = false;
                }
                else if (App.SharedConnectedDevice.LimitTableData.FourWheelDriveMin == App.SharedConnectedDevice.LimitTableData.FourWheelDriveMax &&
                         App.SharedConnectedDevice.LimitTableData.FourWheelDriveMin == 0)
                {
                    activeSensorsFourWheelDriveCheckbox.IsVisible = false;
                    activeSensorsFourWheelDriveButton.IsVisible = false;
                }
                else
                {
                    //build checkbox
                    switch (App.SharedConnectedDevice.SetupTableData.FourWheelDrive)
                    {
                        case 0:
                            activeSensorsFourWheelDriveCheckbox.IsChecked = false;
                            activeSensorsFourWheelDriveButton.IsVisible = false;
                            break;
                        case 1:
                            activeSensorsFourWheelDriveCheckbox.IsChecked = true;
                            activeSensorsFourWheelDriveButton.IsVisible = true;
                            break;
                        case 2:
                            activeSensorsFourWheelDriveCheckbox.IsChecked = true;
                            activeSensorsFourWheelDriveButton.IsVisible = true;
                            break;
                    }
                    // if only one setting is available, disable the related button
                    if (App.SharedConnectedDevice.LimitTableData.FourWheelDriveMin == App.SharedConnectedDevice.LimitTableData.FourWheelDriveMax)
                    {
                        activeSensorsFourWheelDriveCheckbox.IsEnabled = false;
                        switch (App.SharedConnectedDevice.LimitTableData.FourWheelDriveMin)
                        {
                            case 0:
                                activeSensorsFourWheelDriveButton.IsEnabled = false;
                                break;
                            case 1:
                                activeSensorsFourWheelDriveButton.IsEnabled = true;
                                break;
                            case 2:
                                activeSensorsFourWheelDriveButton.IsEnabled = true;
                                break;
                        }
                    }
                    else
                    {
                        activeSensorsFourWheelDriveCheckbox.IsEnabled = true;
                    }

                    SetFourWheelDriveLayout();
                }

                // Reached only if nothing above threw; after an exception the flag stays false and
                // both handlers ignore input until a later build succeeds.
                loadCompleted = true;
            }
            catch (System.Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        // build the layout
        public void SetFourWheelDriveLayout()
        {
            try
            {
                // Mode 1 shows the down arrow with [Negative], mode 2 the up arrow with
                // [Positive]; any other value, 0 included, hides the arrow and uses the plain
                // label.
                switch (App.SharedConnectedDevice.SetupTableData.FourWheelDrive)
                {
                    case 1: // down
                        activeSensorsFourWheelDriveButton.IsVisible = true;
                        activeSensorsFourWheelDriveButton.Source = "icon_greenarrowdown.png";
                        activeSensorsFourWheelDriveLabel.Text = "Four Wheel Drive - [Negative]";
                        break;
                    case 2: // up
                        activeSensorsFourWheelDriveButton.IsVisible = true;
                        activeSensorsFourWheelDriveButton.Source = "icon_greenarrowup.png";
                        activeSensorsFourWheelDriveLabel.Text = "Four Wheel Drive - [Positive]";
                        break;
                    default:
                        activeSensorsFourWheelDriveButton.IsVisible = false;
                        activeSensorsFourWheelDriveLabel.Text = "Four Wheel Drive";
                        break;
                }
            }
            catch (System.Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
        private void activeSensorsFourWheelDriveCheckbox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                // Skips changes made from code while loadCompleted is false, so only user taps
                // write to the device.
                if (loadCompleted)
                {
                    if (activeSensorsFourWheelDriveCheckbox.IsChecked == true)
                    {
                        // Checking always writes mode 1, even if the device was at mode 2 before
                        // being unchecked; the arrow handler uses the same first two bytes 230 and
                        // 53, with the mode as the third byte.
                        ThreePartWriteCallback(230, 53, 1, false);
                        // The shared setup value is updated after the write callback returns so
                        // SetFourWheelDriveLayout below reads the new mode; if the callback
                        // throws, the value and layout stay as they were.
                        App.SharedConnectedDevice.SetupTableData.FourWheelDrive = 1;
                    }
                    else
                    {
                        ThreePartWriteCallback(230, 53, 0, false);
                        App.SharedConnectedDevice.SetupTableData.FourWheelDrive = 0;
                    }
                    SetFourWheelDriveLayout();
                    // Only the checkbox change rebuilds the menu; the arrow handler does not call
                    // this callback.
                    BuildMenuCallback();
                }
            }
            catch (System.Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
        private void activeSensorsFourWheelDriveButtonButton_Tapped(object sender, System.EventArgs e)
        {
            try
            {
                if (loadCompleted == true && loadCompleted == true)
                {
                    //update backend and UI
                    if (App.SharedConnectedDevice.SetupTableData.FourWheelDrive == 1)
                    {
                        ThreePartWriteCallback(230, 53, 2, false);
                        App.SharedConnectedDevice.SetupTableData.FourWheelDrive = 2;
                    }
                    else
                    {
                        ThreePartWriteCallback(230, 53, 1, false);
                        App.SharedConnectedDevice.SetupTableData.FourWheelDrive = 1;
                    }
                    SetFourWheelDriveLayout();
                }
            }
            catch (System.Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
        private void flashWrite_Tapped(object sender, System.EventArgs e)
        {
            // write sensor settings to flash
            FlashWriteCallback();
        }
        private void OfflineMode_Clicked(object sender, System.EventArgs e)
        {
            try
            {
                // What going offline involves is left to the creator's callback; a failure in it
                // is only reported.
                OfflineModeCallback();
            }
            catch (System.Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
        private void ExitThread_Clicked(object sender, System.EventArgs e)
        {
            try
            {
                // Leaving the page is likewise done by the creator's callback, with any exception
                // only reported.
                ExitCallback();
            }
            catch (System.Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
    }
}
