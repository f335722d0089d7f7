/*
 * Shows and edits the map sensor settings of the connected device. It reads limits from
 * App.SharedConnectedDevice.LimitTableData and current values from its SetupTableData. buildPage
 * turns each limit pair into a hidden, disabled or editable control and fills in the stored value,
 * while the loadCompleted flag stays false so the change handlers send nothing. Once loaded, each
 * user change to a checkbox or numeric control updates SetupTableData and sends three bytes
 * through the write callback given to the constructor. A "ReloadPage" message, subscribed only
 * while the page is showing, rebuilds the page, and size changes switch the view model's column
 * settings between landscape and portrait values.
 */
using System;
using Microsoft.AppCenter.Crashes;
using MyApp.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyApp.Views.Sensors
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MapSensorPage : ContentPage
    {
        /// <summary>
        /// Last size seen, kept so that OnSizeAllocated only reruns UpdateLayout when the size
        /// really changes.
        /// </summary>
        double width = 0;
        double height = 0;
        /// <summary>
        /// Gate checked by every change handler. It is false while controls are filled in code, so
        /// those assignments are not sent to the device, and true once buildPage or the calibration
        /// dialog setup has finished.
        /// </summary>
        bool loadCompleted = false;
        /// <summary>
        /// Supplied by whoever creates the page. FlashWriteCallback runs on the flash write tap,
        /// ThreePartWriteCallback receives the three bytes of each setting write, and
        /// BuildMenuCallback runs after the map sensor checkbox changes.
        /// </summary>
        private Action FlashWriteCallback;
        private Action<byte, byte, byte> ThreePartWriteCallback;
        private Action BuildMenuCallback;

        /// <summary>
        /// Stores the callbacks, sets the view model as binding context and queues buildPage on the
        /// main thread, so the build runs after the constructor has returned. Any exception here is
        /// reported to App Center, and the page is left as far as it got.
        /// </summary>
        public MapSensorPage(Action flashWriteCallback, Action<byte, byte, byte> threePartWriteCallback, BaseViewModel vm, Action buildMenuCallback)
        {
            try
            {
                InitializeComponent();

                FlashWriteCallback = flashWriteCallback;
                ThreePartWriteCallback = threePartWriteCallback;
                BuildMenuCallback = buildMenuCallback;

                // Width and Height are read before any size has been allocated; OnSizeAllocated
                // replaces these values once layout runs.
                width = Width;
                height = Height;
                // BindingContext must be assigned before UpdateLayout, which casts it to
                // BaseViewModel and writes the column settings onto it.
                BindingContext = vm;
                UpdateLayout();

                // Queued rather than called directly, so the control setup happens on the main
                // thread after construction; loadCompleted is still false at that point, so no
                // writes are sent during the build.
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

        /// <summary>
        /// Subscribes each time the page appears. The handler clears loadCompleted before queuing
        /// the rebuild, so the control values that buildPage sets do not trigger device writes.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            MessagingCenter.Subscribe<object, object>(this, "ReloadPage", (sender, args) =>
            {
                loadCompleted = false;
                Device.BeginInvokeOnMainThread(() =>
                {
                    buildPage();
                });
            });
        }

        /// <summary>
        /// Pairs with the subscription in OnAppearing, so a page that is not showing does not
        /// rebuild on "ReloadPage".
        /// </summary>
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
                // Layout is only recomputed when the size changes. For example, rotating from 400
                // x 800 to 800 x 400 passes this test and switches to the landscape widths 200 and
                // 100.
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
                // The cast gives null if no view model was set; the property assignments then
                // throw, and the catch below reports the error.
                BaseViewModel viewModel = (BaseViewModel)BindingContext;
                // Equal width and height count as portrait, because only a strictly wider size
                // takes the landscape branch.
                if (width > height) // Landscape

                {
                    viewModel.NameColumnWidth = 200;
                    viewModel.ValueColumnWidth = 100;
                    viewModel.ValueColumnHorizontalTextAlignment = "Start";
                }
                else // Portrait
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

        // builds page with limit table data for ranges and updates values 
        public void buildPage()
        {
            try
            {
                // Every build starts from unticked, enabled map boxes, so state from an earlier
                // build does not carry over; the branches below then adjust them.
                activeSensorsMapCheckBox.IsChecked = false;
                activeSensorsMapFilteredCheckbox.IsChecked = false;
                activeSensorsMapCheckBox.IsEnabled = true;
                activeSensorsMapCheckBox.IsVisible = true;
                activeSensorsMapFilteredCheckbox.IsEnabled = true;

                // mapsensormode
                if (App.SharedConnectedDevice.LimitTableData.MapSensorModeMin == 255 && App.SharedConnectedDevice.LimitTableData.MapSensorModeMax == 255)
                {
                    // Both mode limits equal to 255 hide the map sensor checkbox; nothing else in
                    // this section changes.
                    activeSensorsMapCheckBox.IsVisible = false;
                }
                else if (App.SharedConnectedDevice.LimitTableData.MapSensorModeMin == App.SharedConnectedDevice.LimitTableData.MapSensorModeMax && App.SharedConnectedDevice.LimitTableData.MapSensorModeMin == 0)
                {
                    // Limits fixed at 0 mean the sensor cannot be switched on. Its checkbox is
                    // disabled and the filtered box and calibration button are hidden. The
                    // altitude checkbox is shown only when neither of its limits is 255, and it is
                    // ticked when the stored value is 1.
                    activeSensorsMapCheckBox.IsEnabled = false;
                    activeSensorsMapFilteredCheckbox.IsVisible = false;
                    activeSensorsMapButton.IsVisible = false;

                    if (App.SharedConnectedDevice.LimitTableData.UseMAPAsAltitudeSensorMin != 255 && App.SharedConnectedDevice.LimitTableData.UseMAPAsAltitudeSensorMax != 255)
                    {
                        activeSensorsUseMAPAsAltitudeCheckBox.IsVisible = true;
                        if (App.SharedConnectedDevice.SetupTableData.UseMAPAsAltitudeSensor == 1)
                        {
                            activeSensorsUseMAPAsAltitudeCheckBox.IsChecked = true;
                        }
                        else
                        {
                            activeSensorsUseMAPAsAltitudeCheckBox.IsChecked = false;
                        }
                    }
                    else
                    {
                        activeSensorsUseMAPAsAltitudeCheckBox.IsVisible = false;
                    }
                }
                else
                {
                    // The stored mode sets the ticks: 0 leaves both boxes clear and offers the
                    // altitude checkbox, 1 ticks only the main box, and 2 ticks both. Modes
                    // outside 0 to 2 keep the unticked state from the reset above.
                    switch (App.SharedConnectedDevice.SetupTableData.MapSensorMode)
                    {
                        case 0:
                            activeSensorsMapCheckBox.IsChecked = false;
                            activeSensorsMapFilteredCheckbox.IsChecked = false;
                            activeSensorsMapFilteredCheckbox.IsVisible = false;
                            activeSensorsMapButton.IsVisible = false;

                            if (App.SharedConnectedDevice.LimitTableData.UseMAPAsAltitudeSensorMin != 255 && App.SharedConnectedDevice.LimitTableData.UseMAPAsAltitudeSensorMax != 255)
                            {
                                activeSensorsUseMAPAsAltitudeCheckBox.IsVisible = true;
                                if (App.SharedConnectedDevice.SetupTableData.UseMAPAsAltitudeSensor == 1)
                                {
                                    activeSensorsUseMAPAsAltitudeCheckBox.IsChecked = true;
                                }
                                else
                                {
                                    activeSensorsUseMAPAsAltitudeCheckBox.IsChecked = false;
                                }
                            }
                            else
                            {
                                activeSensorsUseMAPAsAltitudeCheckBox.IsVisible = false;
                            }
                            break;
                        case 1:
                            activeSensorsMapCheckBox.IsChecked = true;
                            activeSensorsMapFilteredCheckbox.IsChecked = false;
                            activeSensorsMapFilteredCheckbox.IsVisible = true;
                            activeSensorsMapButton.IsVisible = true;
                            activeSensorsUseMAPAsAltitudeCheckBox.IsVisible = false;
                            break;
                        case 2:
                            activeSensorsMapCheckBox.IsChecked = true;
                            activeSensorsMapFilteredCheckbox.IsChecked = true;
                            activeSensorsMapFilteredCheckbox.IsVisible = true;
                            activeSensorsMapButton.IsVisible = true;
                            activeSensorsUseMAPAsAltitudeCheckBox.IsVisible = false;
                            break;
                    }
                    // Equal limits fix the mode, so both checkboxes are disabled. The calibration
                    // button stays enabled for fixed modes 1 and 2, and other equal values change
                    // nothing here.
                    if (App.SharedConnectedDevice.LimitTableData.MapSensorModeMin == App.SharedConnectedDevice.LimitTableData.MapSensorModeMax)
                    {
                        switch (App.SharedConnectedDevice.LimitTableData.MapSensorModeMin)
                        {
                            case 0:
                                activeSensorsMapCheckBox.IsEnabled = false;
                                activeSensorsMapFilteredCheckbox.IsEnabled = false;
                                activeSensorsMapButton.IsEnabled = false;
                                break;
                            case 1:
                                activeSensorsMapCheckBox.IsEnabled = false;
                                activeSensorsMapFilteredCheckbox.IsEnabled = false;
                                activeSensorsMapButton.IsEnabled = true;
                                break;
                            case 2:
                                activeSensorsMapCheckBox.IsEnabled = false;
                                activeSensorsMapFilteredCheckbox.IsEnabled = false;
                                activeSensorsMapButton.IsEnabled = true;
                                break;
                            default:
                                break;
                        }
                    }
                    else
                    {
                        // Limits 0 to 1 allow only off or plain on, so the filtered box is hidden.
                        // Limits 1 to 2 keep the sensor on, so only the main box is disabled. For
                        // example, limits 1 to 2 with stored mode 2 give both boxes ticked, the
                        // main box disabled and the filtered box still usable.
                        if (App.SharedConnectedDevice.LimitTableData.MapSensorModeMin == 0 && App.SharedConnectedDevice.LimitTableData.MapSensorModeMax == 1)
                        {
                            activeSensorsMapFilteredCheckbox.IsVisible = false;
                        }
                        else if (App.SharedConnectedDevice.LimitTableData.MapSensorModeMin == 1 && App.SharedConnectedDevice.LimitTableData.MapSensorModeMax == 2)
                        {
                            activeSensorsMapCheckBox.IsEnabled = false;
                        }
                    }
                }

                // onboardmapsensor
                if (App.SharedConnectedDevice.LimitTableData.OnboardMapSensorMin == 255 && App.SharedConnectedDevice.LimitTableData.OnboardMapSensorMax == 255)
                {
                    // The onboard checkbox follows the same limit rules: both 255 hides it, both 0
                    // disables it, and otherwise it shows the stored flag.
                    onboardMapSensorCheckBox.IsVisible = false;
                }
                else if (App.SharedConnectedDevice.LimitTableData.OnboardMapSensorMin == App.SharedConnectedDevice.LimitTableData.OnboardMapSensorMax && App.SharedConnectedDevice.LimitTableData.OnboardMapSensorMin == 0)
                {
                    onboardMapSensorCheckBox.IsEnabled = false;
                }
                else
                {
                    if (App.SharedConnectedDevice.SetupTableData.OnboardMapSensor == false)
                    {
                        onboardMapSensorCheckBox.IsChecked = false;
                    }
                    else
                    {
                        onboardMapSensorCheckBox.IsChecked = true;
                    }

                    // With equal limits, 0 disables the box and 1 enables it. Its enabled state is
                    // not reset at the start of buildPage, so for other values it keeps whatever
                    // it had before.
                    if (App.SharedConnectedDevice.LimitTableData.OnboardMapSensorMin == App.SharedConnectedDevice.LimitTableData.OnboardMapSensorMax)
                    {
                        switch (App.SharedConnectedDevice.LimitTableData.OnboardMapSensorMax)
                        {
                            case 0:
                                onboardMapSensorCheckBox.IsEnabled = false;
                                break;
                            case 1:
                                onboardMapSensorCheckBox.IsEnabled = true;
                                break;
                            default:
                                break;
                        }
                    }
                }

                // mapscale
                if (App.SharedConnectedDevice.LimitTableData.MapScaleMin == App.SharedConnectedDevice.LimitTableData.MapScaleMax && App.SharedConnectedDevice.LimitTableData.MapScaleMin == 255)
                {
                    // This visibility is later replaced in setupMapScale, which also requires the
                    // map sensor checkbox to be ticked.
                    activeSensorsMapButton.IsVisible = false;
                }
                else
                {
                    activeSensorsMapButton.IsVisible = true;
                }

                // Runs after the mode and onboard branches and reassigns the visibility of the
                // filtered and onboard boxes, both numeric controls and the altitude box from the
                // main checkbox state. It ends by calling setupMapScale.
                SetMapSensorLayout();

                // Map Range Gain
                if (App.SharedConnectedDevice.LimitTableData.MapScaleMin == 255 && App.SharedConnectedDevice.LimitTableData.MapScaleMax == 255)
                {
                    engineConfigurationMapRangeNumericUpDown.IsVisible = false;
                }
                else
                {
                    // The stored scale is in tenths, so a stored 35 shows as 3.5.
                    engineConfigurationMapRangeNumericUpDown.Value = Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.MapScale) / 10;
                    if (App.SharedConnectedDevice.LimitTableData.MapScaleMin == App.SharedConnectedDevice.LimitTableData.MapScaleMax)
                    {
                        // do nothing if min and max are the same, not valid then, and disable
                        engineConfigurationMapRangeNumericUpDown.IsEnabled = false;
                    }
                    else
                    {

                        // The limits are assigned here; setupMapScale, called next, replaces the
                        // maximum with 7.0 unless the minimum is 7.0.
                        engineConfigurationMapRangeNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.MapScaleMin;
                        engineConfigurationMapRangeNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.MapScaleMax;
                    }
                    // setupMapScale also ran inside SetMapSensorLayout above; it runs again here
                    // after this section has set the range limits.
                    setupMapScale();
                }

                // Map Tooth Sync
                if (App.SharedConnectedDevice.LimitTableData.MapSyncToothMin == 255 && App.SharedConnectedDevice.LimitTableData.MapSyncToothMax == 255)
                {
                    // Both sync tooth limits equal to 255 hide the control, and no value is loaded
                    // into it.
                    engineConfigurationMapTeethNumericUpDown.IsVisible = false;
                }
                else
                {
                    // The tooth count is shown as stored, with no scaling. Equal limits disable
                    // the control; otherwise they become its range.
                    engineConfigurationMapTeethNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.MapSyncTooth;
                    if (App.SharedConnectedDevice.LimitTableData.MapSyncToothMin == App.SharedConnectedDevice.LimitTableData.MapSyncToothMax)
                    {
                        // do nothing if min and max are the same, not valid then, and disable
                        engineConfigurationMapTeethNumericUpDown.IsEnabled = false;
                    }
                    else
                    {
                        engineConfigurationMapTeethNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.MapSyncToothMin;
                        engineConfigurationMapTeethNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.MapSyncToothMax;
                    }
                }

                // Only reached when nothing above threw. If an exception occurs earlier,
                // loadCompleted keeps its earlier value, which is false at construction and after
                // a reload, so the change handlers stay silent until a later build completes.
                loadCompleted = true;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void flashWrite_Tapped(object sender, EventArgs e)
        {
            // Unlike the setting handlers, this runs without checking loadCompleted.
            FlashWriteCallback(); // flash write
        }

        // updates map range limits (range 0.7-7.0)
        public void setupMapScale()
        {
            try
            {                
                // A minimum of 7.0 equals the fixed maximum and leaves one possible value, so the
                // control is disabled. Otherwise it is enabled only when the stored limits differ,
                // and the maximum is forced to 7.0.
                if (engineConfigurationMapRangeNumericUpDown.Minimum == Convert.ToDouble(7.0))
                {
                    engineConfigurationMapRangeNumericUpDown.IsEnabled = false; // disable if Map Range is 7 ( only option available)
                }
                else
                {
                    engineConfigurationMapRangeNumericUpDown.IsEnabled = App.SharedConnectedDevice.LimitTableData.MapScaleMin != App.SharedConnectedDevice.LimitTableData.MapScaleMax;
                    engineConfigurationMapRangeNumericUpDown.Maximum = Convert.ToDouble(7.0); //Map Range (0.7-7.0)
                }
                // The calibration button is shown only while the sensor is ticked and map scale is supported.
                activeSensorsMapButton.IsVisible = activeSensorsMapCheckBox.IsChecked && !(App.SharedConnectedDevice.LimitTableData.MapScaleMin == 255 && App.SharedConnectedDevice.LimitTableData.MapScaleMax == 255);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        public void SetMapSensorLayout()
        {
            try
            {
                // A ticked sensor shows its dependent controls and hides the altitude checkbox. An
                // unticked one hides them along with the calibration button, and offers the
                // altitude checkbox only when neither of its limits is 255.
                if (activeSensorsMapCheckBox.IsChecked)
                {
                    activeSensorsMapFilteredCheckbox.IsVisible = true;
                    onboardMapSensorCheckBox.IsVisible = true;
                    engineConfigurationMapRangeNumericUpDown.IsVisible = true;
                    engineConfigurationMapTeethNumericUpDown.IsVisible = true;
                    activeSensorsUseMAPAsAltitudeCheckBox.IsVisible = false;
                }
                else
                {
                    activeSensorsMapFilteredCheckbox.IsVisible = false;
                    onboardMapSensorCheckBox.IsVisible = false;
                    activeSensorsMapButton.IsVisible = false;
                    engineConfigurationMapRangeNumericUpDown.IsVisible = false;
                    engineConfigurationMapTeethNumericUpDown.IsVisible = false;

                    if (App.SharedConnectedDevice.LimitTableData.UseMAPAsAltitudeSensorMin != 255 && App.SharedConnectedDevice.LimitTableData.UseMAPAsAltitudeSensorMax != 255)
                    {
                        activeSensorsUseMAPAsAltitudeCheckBox.IsVisible = true;
                    }
                    else
                    {
                        activeSensorsUseMAPAsAltitudeCheckBox.IsVisible = false;
                    }
                }

                // setupMapScale runs last, so the calibration button's visibility ends up based on
                // the current checkbox state.
                setupMapScale();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }


        private void activeSensorsMapButton_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Map sensor calibration data
                loadCompleted = false;

                // If value is out of range clamp it to the limit and also write it to the microcontroller
                if (App.SharedConnectedDevice.SetupTableData.MapSensorCalibrateRangeGain < App.SharedConnectedDevice.LimitTableData.MapSensorCalibrateRangeGainMin)
                {
                    // loadCompleted is false here, so the Value assignments in this method do not
                    // trigger their ValueChanged writes, and clamped values are sent explicitly
                    // instead. For example, a stored gain of 300 with a maximum of 250 sets the
                    // control to 250, stores 250 and sends 230, 52, 250.
                    mapCalibrationRangeGainNumericUpDown.Value = App.SharedConnectedDevice.LimitTableData.MapSensorCalibrateRangeGainMin;
                    App.SharedConnectedDevice.SetupTableData.MapSensorCalibrateRangeGain = System.Convert.ToInt32(mapCalibrationRangeGainNumericUpDown.Value);
                    ThreePartWriteCallback(230, 52, (byte)App.SharedConnectedDevice.SetupTableData.MapSensorCalibrateRangeGain);
                }
                else if (App.SharedConnectedDevice.SetupTableData.MapSensorCalibrateRangeGain > App.SharedConnectedDevice.LimitTableData.MapSensorCalibrateRangeGainMax)
                {
                    mapCalibrationRangeGainNumericUpDown.Value = App.SharedConnectedDevice.LimitTableData.MapSensorCalibrateRangeGainMax;
                    App.SharedConnectedDevice.SetupTableData.MapSensorCalibrateRangeGain = System.Convert.ToInt32(mapCalibrationRangeGainNumericUpDown.Value);
                    ThreePartWriteCallback(230, 52, (byte)App.SharedConnectedDevice.SetupTableData.MapSensorCalibrateRangeGain);
                }
                else
                {
                    // An in-range value is only shown, and nothing is sent.
                    mapCalibrationRangeGainNumericUpDown.Value = Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.MapSensorCalibrateRangeGain);
                }
                // The range is applied after the value has been set.
                mapCalibrationRangeGainNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.MapSensorCalibrateRangeGainMin;
                mapCalibrationRangeGainNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.MapSensorCalibrateRangeGainMax;

                if (App.SharedConnectedDevice.LimitTableData.MapSensorCalibrateZeroOffsetMin == 255 && App.SharedConnectedDevice.LimitTableData.MapSensorCalibrateZeroOffsetMax == 255)
                {
                    // Both zero offset limits equal to 255 hide its control. Otherwise it is
                    // clamped and written in the same way as the gain, with second byte 215. The
                    // gain has no such 255 check.
                    mapCalibrationZeroOffsetNumericUpDown.IsVisible = false;
                }
                else
                {
                    if (App.SharedConnectedDevice.SetupTableData.MapSensorCalibrateZeroOffset < App.SharedConnectedDevice.LimitTableData.MapSensorCalibrateZeroOffsetMin)
                    {
                        mapCalibrationZeroOffsetNumericUpDown.Value = App.SharedConnectedDevice.LimitTableData.MapSensorCalibrateZeroOffsetMin;
                        App.SharedConnectedDevice.SetupTableData.MapSensorCalibrateZeroOffset = System.Convert.ToInt32(mapCalibrationZeroOffsetNumericUpDown.Value);
                        ThreePartWriteCallback(230, 215, (byte)App.SharedConnectedDevice.SetupTableData.MapSensorCalibrateZeroOffset);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.MapSensorCalibrateZeroOffset > App.SharedConnectedDevice.LimitTableData.MapSensorCalibrateZeroOffsetMax)
                    {
                        mapCalibrationZeroOffsetNumericUpDown.Value = App.SharedConnectedDevice.LimitTableData.MapSensorCalibrateZeroOffsetMax;
                        App.SharedConnectedDevice.SetupTableData.MapSensorCalibrateZeroOffset = System.Convert.ToInt32(mapCalibrationZeroOffsetNumericUpDown.Value);
                        ThreePartWriteCallback(230, 215, (byte)App.SharedConnectedDevice.SetupTableData.MapSensorCalibrateZeroOffset);
                    }
                    else
                    {
                        mapCalibrationZeroOffsetNumericUpDown.Value = Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.MapSensorCalibrateZeroOffset);
                    }
                    mapCalibrationZeroOffsetNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.MapSensorCalibrateZeroOffsetMin;
                    mapCalibrationZeroOffsetNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.MapSensorCalibrateZeroOffsetMax;
                }
                // The dialog is shown first; loadCompleted is then set to true, so each edit made
                // in the dialog is written at once.
                mapCalibrationDialog.IsVisible = true;
                loadCompleted = true;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void activeSensorsMapCheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    if (activeSensorsMapCheckBox.IsChecked)
                    {
                        // Ticking sends mode 1 and stores it. loadCompleted is dropped while the
                        // filtered box is cleared, so the filtered box's handler does not send a
                        // second mode write.
                        ThreePartWriteCallback(230, 9, 1);
                        App.SharedConnectedDevice.SetupTableData.MapSensorMode = 1;
                        loadCompleted = false;
                        activeSensorsMapFilteredCheckbox.IsChecked = false;
                        loadCompleted = true;
                    }
                    else
                    {
                        // Unticking sends mode 0 whether the previous mode was 1 or 2, which also
                        // leaves the filtered setting off.
                        ThreePartWriteCallback(230, 9, 0);
                        App.SharedConnectedDevice.SetupTableData.MapSensorMode = 0;
                    }

                    // The layout is refreshed for the new state, then the menu rebuild callback
                    // runs. Both happen only for user changes, because of the loadCompleted check
                    // above.
                    SetMapSensorLayout();
                    BuildMenuCallback();
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void activeSensorsMapFilteredCheckbox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    // Ticked sends and stores mode 2; unticked falls back to mode 1. The main
                    // checkbox itself is not changed here.
                    if (activeSensorsMapFilteredCheckbox.IsChecked)
                    {
                        ThreePartWriteCallback(230, 9, 2);
                        App.SharedConnectedDevice.SetupTableData.MapSensorMode = 2;
                    }
                    else
                    {
                        ThreePartWriteCallback(230, 9, 1);
                        App.SharedConnectedDevice.SetupTableData.MapSensorMode = 1;
                    }
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }


        // Map dialog changed
        private void mapCalibrationRangeGainNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    // Convert.ToInt32 rounds the control value to the nearest integer, so 12.6
                    // becomes 13. The result is stored, then cast to a byte for the write.
                    App.SharedConnectedDevice.SetupTableData.MapSensorCalibrateRangeGain = Convert.ToInt32(mapCalibrationRangeGainNumericUpDown.Value);
                    ThreePartWriteCallback(230, 52, (byte)App.SharedConnectedDevice.SetupTableData.MapSensorCalibrateRangeGain);
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        // Map Offset dialog box changed
        private void mapCalibrationZeroOffsetNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    // Handled the same way as the gain, but sent with second byte 215.
                    App.SharedConnectedDevice.SetupTableData.MapSensorCalibrateZeroOffset = Convert.ToInt32(mapCalibrationZeroOffsetNumericUpDown.Value);
                    ThreePartWriteCallback(230, 215, (byte)App.SharedConnectedDevice.SetupTableData.MapSensorCalibrateZeroOffset);
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void closeMapCalibration_Tapped(object sender, EventArgs e)
        {
            // Closing only hides the dialog. Each value was already written as it changed, so
            // closing does not undo anything.
            mapCalibrationDialog.IsVisible = false;
        }

        /// <summary>
        /// Behaves exactly like closing; no extra write is sent on done.
        /// </summary>
        private void doneMapCalibration_Tapped(object sender, EventArgs e)
        {
            mapCalibrationDialog.IsVisible = false;
        }

        // MAP range data
        private void engineConfigurationMapRangeNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    // Converts tenths back to the stored form, so 2.5 becomes 25. Convert.ToByte
                    // throws OverflowException for results above 255 or below 0; the catch reports
                    // it after MapScale has already been updated locally.
                    App.SharedConnectedDevice.SetupTableData.MapScale = System.Convert.ToInt32(engineConfigurationMapRangeNumericUpDown.Value * 10);
                    ThreePartWriteCallback(230, 83, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.MapScale));
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        // MAP sync tooth data
        private void engineConfigurationMapTeethNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    // The tooth count is stored as an integer. As with MapScale, a value outside 0
                    // to 255 makes Convert.ToByte throw after the local value has changed.
                    App.SharedConnectedDevice.SetupTableData.MapSyncTooth = System.Convert.ToInt32(engineConfigurationMapTeethNumericUpDown.Value);
                    ThreePartWriteCallback(230, 100, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.MapSyncTooth));
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void onboardMapSensorCheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    // Convert.ToByte turns the flag into 1 when ticked and 0 when not.
                    App.SharedConnectedDevice.SetupTableData.OnboardMapSensor = onboardMapSensorCheckBox.IsChecked;
                    ThreePartWriteCallback(230, 138, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.OnboardMapSensor));
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
    }
}
