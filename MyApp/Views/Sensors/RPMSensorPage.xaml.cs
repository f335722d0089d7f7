/*
 * Shows and edits the RPM sensor settings of the shared connected device. It uses the device's
 * limit table to decide which controls are visible, enabled and bounded, and sends each user
 * change back through callbacks supplied by the page's creator. The constructor stores those
 * callbacks, sets the view model and queues buildPage on the main thread; a "ReloadPage" message
 * received while the page is showing rebuilds it the same way. The loadCompleted flag is false
 * during each build, so values set by code fire change handlers that write nothing. Most methods
 * catch exceptions and report them to App Center Crashes.
 */
using Microsoft.AppCenter.Crashes;
using MyApp.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace MyApp.Views.Sensors
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RPMSensorPage : ContentPage
    {
        /// <summary>
        /// Last page size seen; OnSizeAllocated compares the new size against these so UpdateLayout
        /// runs only when the size actually changes.
        /// </summary>
        private double width;
        private double height;
        /// <summary>
        /// False while buildPage is filling the controls and true once it finishes; the change
        /// handlers check it so that values set by code are not written back to the device.
        /// </summary>
        private bool loadCompleted;

        Action FlashWriteCallback;
        /// <summary>
        /// Sends one setting write; every call here passes the same first byte, a per-setting
        /// second byte, the new value as the third, and false as the flag.
        /// </summary>
        Action<byte, byte, byte, bool> ThreePartWriteCallback;
        Action BuildMenuCallback;
        Action ExitCallback;
        Action OfflineModeCallback;

        /// <summary>
        /// Stores the callbacks and the view model, applies an initial column layout and schedules
        /// the first build; buildPage is queued rather than called, so it runs after construction
        /// has finished.
        /// </summary>
        public RPMSensorPage(Action flashWriteCallback, Action<byte, byte, byte, bool> threePartWriteCallback, BaseViewModel vm, Action buildMenuCallback, Action exitCallback, Action offlineModeCallback)
        {
            try
            {
                InitializeComponent();
                FlashWriteCallback = flashWriteCallback;
                ThreePartWriteCallback = threePartWriteCallback;
                BuildMenuCallback = buildMenuCallback;
                ExitCallback = exitCallback;
                OfflineModeCallback = offlineModeCallback;

                // Width and Height are -1 before the first layout pass, so both cached values
                // start equal and UpdateLayout takes its portrait branch; the first real size then
                // differs and triggers a fresh layout in OnSizeAllocated.
                width = Width;
                height = Height;
                // BindingContext must be set before UpdateLayout, which casts it to BaseViewModel;
                // with no view model the cast yields null and the property writes there throw,
                // which its catch only reports.
                BindingContext = vm;
                UpdateLayout();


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
            // Each appearance adds one subscription and OnDisappearing removes it, so a reload
            // message only rebuilds a page that is on screen. Clearing loadCompleted first stops
            // the rebuild's programmatic value changes from being written to the device.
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

                // The values are only copied, never computed, so exact comparison is enough; a
                // rotation from 400x800 to 800x400 passes and switches to the landscape widths.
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
                var viewModel = (BaseViewModel)BindingContext;

                // Landscape means strictly wider than tall; a square size, including the initial
                // -1 by -1, uses the narrower portrait columns.
                if (width > height)
                {
                    viewModel.NameColumnWidth = 200;
                    viewModel.ValueColumnWidth = 100;
                    viewModel.ValueColumnHorizontalTextAlignment = "Start";
                }
                else
                {
                    viewModel.NameColumnWidth = 115;
                    viewModel.ValueColumnWidth = 50;
                    viewModel.ValueColumnHorizontalTextAlignment = "Center";
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Rebuilds every control from App.SharedConnectedDevice in a fixed order: the checkbox
        /// first, then the three numeric controls, then visibility through SetRpmSensorLayout. Each
        /// setting follows the same limit rule: both limits 255 hides the control, equal limits
        /// disable it, and otherwise the limits become its bounds.
        /// </summary>
        public void buildPage()
        {
            try
            {
                // Reset first so that a stored RPMInputActive other than 0 or 1, or a disabled
                // checkbox, shows as unchecked.
                activeSensorsRPMCheckbox.IsChecked = false;

                // When both checkbox limits are 255, everything else in this block is skipped: the
                // numeric controls keep their current values, bounds and visibility, yet
                // loadCompleted still becomes true below.
                if (App.SharedConnectedDevice.LimitTableData.RPMInputActiveMin == 255 && App.SharedConnectedDevice.LimitTableData.RPMInputActiveMax == 255)
                {
                    activeSensorsRPMCheckbox.IsVisible = false;
                }
                else
                {
                    // Both limits 0 disables the checkbox without loading the stored state, so it
                    // stays unchecked; the numeric controls below are still filled.
                    if (App.SharedConnectedDevice.LimitTableData.RPMInputActiveMin == 0 && App.SharedConnectedDevice.LimitTableData.RPMInputActiveMax == 0)
                    {
                        activeSensorsRPMCheckbox.IsEnabled = false;
                    }
                    else
                    {
                        switch (App.SharedConnectedDevice.SetupTableData.RPMInputActive)
                        {
                            case 0:
                                activeSensorsRPMCheckbox.IsChecked = false;
                                break;
                            case 1:
                                activeSensorsRPMCheckbox.IsChecked = true;
                                break;
                        }

                        // Equal limits other than 0 or 255 show the stored state but lock the
                        // checkbox.
                        if (App.SharedConnectedDevice.LimitTableData.RPMInputActiveMin == App.SharedConnectedDevice.LimitTableData.RPMInputActiveMax)
                        {
                            activeSensorsRPMCheckbox.IsEnabled = false;
                        }
                    }

                    if (App.SharedConnectedDevice.LimitTableData.EngineIdleRPMMin == 255 && App.SharedConnectedDevice.LimitTableData.EngineIdleRPMMax == 255)
                    {
                        engineConfigurationIdleRPMNumericUpDown.IsVisible = false;
                    }
                    else
                    {
                        // The stored value is shown multiplied by 100, so a stored 8 displays as
                        // 800; the value-changed handler divides by 100 on the way back.
                        engineConfigurationIdleRPMNumericUpDown.Value = Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.EngineIdleRPM * 100);

                        if (App.SharedConnectedDevice.LimitTableData.EngineIdleRPMMin == App.SharedConnectedDevice.LimitTableData.EngineIdleRPMMax)
                        {
                            engineConfigurationIdleRPMNumericUpDown.IsEnabled = false;
                        }
                        else
                        {
                            engineConfigurationIdleRPMNumericUpDown.Minimum = Convert.ToDouble(App.SharedConnectedDevice.LimitTableData.EngineIdleRPMMin);
                            engineConfigurationIdleRPMNumericUpDown.Maximum = Convert.ToDouble(App.SharedConnectedDevice.LimitTableData.EngineIdleRPMMax);
                        }
                    }

                    if (App.SharedConnectedDevice.LimitTableData.EngineMaxRPMMin == 255 && App.SharedConnectedDevice.LimitTableData.EngineMaxRPMMax == 255)
                    {
                        engineConfigurationRPMRangeNumericUpDown.IsVisible = false;
                    }
                    else
                    {
                        engineConfigurationRPMRangeNumericUpDown.Value = Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.EngineMaxRPM * 100);

                        if (App.SharedConnectedDevice.LimitTableData.EngineMaxRPMMin == App.SharedConnectedDevice.LimitTableData.EngineMaxRPMMax)
                        {
                            engineConfigurationRPMRangeNumericUpDown.IsEnabled = false;
                        }
                        else
                        {
                            engineConfigurationRPMRangeNumericUpDown.Minimum = Convert.ToDouble(App.SharedConnectedDevice.LimitTableData.EngineMaxRPMMin);
                            engineConfigurationRPMRangeNumericUpDown.Maximum = Convert.ToDouble(App.SharedConnectedDevice.LimitTableData.EngineMaxRPMMax);
                        }
                    }

                    if (App.SharedConnectedDevice.LimitTableData.RPMPulsesPerRevolutionMin == 255 && App.SharedConnectedDevice.LimitTableData.RPMPulsesPerRevolutionMax == 255)
                    {
                        engineConfigurationPulsesRPMNumericUpDown.IsVisible = false;
                    }
                    else
                    {
                        // Pulses per revolution are shown as stored, with no scaling.
                        engineConfigurationPulsesRPMNumericUpDown.Value = Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.RPMPulsesPerRevolution);

                        if (App.SharedConnectedDevice.LimitTableData.RPMPulsesPerRevolutionMin == App.SharedConnectedDevice.LimitTableData.RPMPulsesPerRevolutionMax)
                        {
                            engineConfigurationPulsesRPMNumericUpDown.IsEnabled = false;
                        }
                        else
                        {
                            engineConfigurationPulsesRPMNumericUpDown.Minimum = Convert.ToDouble(App.SharedConnectedDevice.LimitTableData.RPMPulsesPerRevolutionMin);
                            engineConfigurationPulsesRPMNumericUpDown.Maximum = Convert.ToDouble(App.SharedConnectedDevice.LimitTableData.RPMPulsesPerRevolutionMax);
                        }
                    }

                    SetRpmSensorLayout();
                }

                // Only after this do the change handlers start writing; if anything above throws,
                // the flag stays false and later edits are ignored until a rebuild succeeds.
                loadCompleted = true;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Overrides the visibility set in buildPage. With the checkbox unchecked, all three
        /// numeric controls are hidden; when it is checked, each one is shown unless both of its
        /// limits are 255, matching the rule buildPage uses.
        /// </summary>
        public void SetRpmSensorLayout()
        {
            try
            {
                if (activeSensorsRPMCheckbox.IsChecked == true)
                {
                    if (App.SharedConnectedDevice.LimitTableData.EngineIdleRPMMin == 255 && App.SharedConnectedDevice.LimitTableData.EngineIdleRPMMax == 255)
                    {
                        engineConfigurationIdleRPMNumericUpDown.IsVisible = false;
                    }
                    else
                    {
                        engineConfigurationIdleRPMNumericUpDown.IsVisible = true;
                    }

                    if (App.SharedConnectedDevice.LimitTableData.EngineMaxRPMMin == 255 && App.SharedConnectedDevice.LimitTableData.EngineMaxRPMMax == 255)
                    {
                        engineConfigurationRPMRangeNumericUpDown.IsVisible = false;
                    }
                    else
                    {
                        engineConfigurationRPMRangeNumericUpDown.IsVisible = true;
                    }

                    if (App.SharedConnectedDevice.LimitTableData.RPMPulsesPerRevolutionMin == 255 && App.SharedConnectedDevice.LimitTableData.RPMPulsesPerRevolutionMax == 255)
                    {
                        engineConfigurationPulsesRPMNumericUpDown.IsVisible = false;
                    }
                    else
                    {
                        engineConfigurationPulsesRPMNumericUpDown.IsVisible = true;
                    }
                }
                else
                {
                    engineConfigurationIdleRPMNumericUpDown.IsVisible = false;
                    engineConfigurationRPMRangeNumericUpDown.IsVisible = false;
                    engineConfigurationPulsesRPMNumericUpDown.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void activeSensorsRPMCheckbox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    if (activeSensorsRPMCheckbox.IsChecked == true)
                    {
                        // The device write goes out before the local setup table is updated; the
                        // layout refresh and the menu rebuild then follow, so other views see the
                        // new state.
                        ThreePartWriteCallback((byte)230, (byte)7, (byte)1, false);
                        App.SharedConnectedDevice.SetupTableData.RPMInputActive = (byte)1;
                    }
                    else
                    {
                        ThreePartWriteCallback((byte)230, (byte)7, (byte)0, false);
                        App.SharedConnectedDevice.SetupTableData.RPMInputActive = (byte)0;
                    }
                    SetRpmSensorLayout();
                    BuildMenuCallback();
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void engineConfigurationIdleRPMNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    // Convert.ToInt32 rounds half to even, so both 850 and 750 become 8. If the
                    // result exceeds 255, Convert.ToByte throws after the setup table has already
                    // been changed, so no write is sent and the error is only reported.
                    App.SharedConnectedDevice.SetupTableData.EngineIdleRPM = Convert.ToInt32(engineConfigurationIdleRPMNumericUpDown.Value / 100);
                    ThreePartWriteCallback((byte)230, (byte)2, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.EngineIdleRPM), false);
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void engineConfigurationRPMRangeNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    // Uses the same scaling as the idle handler, so 6000 is stored and sent as 60;
                    // the different second byte selects this setting in the write.
                    App.SharedConnectedDevice.SetupTableData.EngineMaxRPM = Convert.ToInt32(engineConfigurationRPMRangeNumericUpDown.Value / 100);
                    ThreePartWriteCallback((byte)230, (byte)3, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.EngineMaxRPM), false);
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void engineConfigurationPulsesRPMNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    // No scaling: the control's value is rounded to an int and sent directly, with
                    // the same 255 ceiling imposed by Convert.ToByte.
                    App.SharedConnectedDevice.SetupTableData.RPMPulsesPerRevolution = Convert.ToInt32(engineConfigurationPulsesRPMNumericUpDown.Value);
                    ThreePartWriteCallback((byte)230, (byte)9, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.RPMPulsesPerRevolution), false);
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        void flashWrite_Tapped(System.Object sender, System.EventArgs e)
        {
            // Forwards the tap to the flash-write callback given to the constructor.
            FlashWriteCallback();
        }

        private void OfflineMode_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Offline mode and exit are handled entirely by the owner's callbacks; this page
                // only forwards the click.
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
                ExitCallback();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
    }
}
