/*
 * Drives a settings page for a fuel pressure sensor on the connected device. The page has an
 * enable checkbox, a show-graph checkbox, a button that opens a calibration dialog with gain and
 * zero-offset spinners, and a credit label. State is read from and copied into
 * App.SharedConnectedDevice's SetupTableData and LimitTableData, and every device write goes
 * through the three-byte callback passed to the constructor. buildPage derives control states from
 * the stored mode and its limits, then SetFuelPressureSensorLayout settles visibility. The
 * loadCompleted flag stops control changes made by code from being written back; user edits write,
 * update the setup table and then ask the owner to rebuild its menu.
 */
using System;
using Microsoft.AppCenter.Crashes;
using MyApp.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.UI.Views;

namespace MyApp.Views.Sensors
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FuelPressureSensorPage : ContentPage
    {
        /// <summary>
        /// Last size seen by OnSizeAllocated, seeded from Width and Height in the constructor, so
        /// the column layout is recomputed only when the size actually changes.
        /// </summary>
        double width = 0;
        double height = 0;
        /// <summary>
        /// Gates every change handler: while false, checkbox and spinner changes are ignored
        /// instead of being written to the device. The reload handler and the calibration button
        /// handler clear it before setting controls; buildPage and that button handler set it when
        /// they finish.
        /// </summary>
        bool loadCompleted = false;

        /// <summary>
        /// Supplied by the owner: FlashWriteCallback runs on the flash-write tap,
        /// ThreePartWriteCallback sends each setting as three bytes, and BuildMenuCallback is
        /// called after the sensor mode changes.
        /// </summary>
        private Action FlashWriteCallback;
        private Action<byte, byte, byte> ThreePartWriteCallback;
        private Action BuildMenuCallback;

        public FuelPressureSensorPage(Action flashWriteCallback, Action<byte, byte, byte> threePartWriteCallback, BaseViewModel vm, Action buildMenuCallback)
        {
            // Any exception during setup is reported to App Center and swallowed, so a failure
            // leaves a partly built page instead of propagating to the caller.
            try
            {
                InitializeComponent();

                this.FlashWriteCallback = flashWriteCallback;
                this.ThreePartWriteCallback = threePartWriteCallback;
                this.BuildMenuCallback = buildMenuCallback;

                // Before the first layout pass Xamarin.Forms reports Width and Height as -1, so
                // the first UpdateLayout takes the portrait branch until OnSizeAllocated supplies
                // real numbers.
                width = Width;
                height = Height;
                // The binding context must be set before UpdateLayout, which casts it to
                // BaseViewModel and writes the column settings into it.
                BindingContext = vm;

                UpdateLayout();

                // buildPage is queued rather than called inline, so it runs after the constructor
                // returns; loadCompleted is still false then, so the IsChecked changes it makes do
                // not trigger device writes.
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
            // While the page is showing, a ReloadPage message rebuilds it from the shared device
            // tables. The handler clears loadCompleted first so the checkbox changes buildPage
            // makes are not written back, and it queues the rebuild so it runs on the UI thread
            // whichever thread sends the message.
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
                // Pairs with the subscription in OnAppearing, so a page that is not showing
                // ignores ReloadPage.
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

                // Layout can report the same size many times; comparing with the cached size
                // limits UpdateLayout to real changes, such as rotating from 400x800 to 800x400.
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
                var vm = (BaseViewModel)BindingContext;

                // Landscape (width strictly greater than height) gets wider columns of 200 and 100
                // with start-aligned values; portrait and a square size get 115 and 50 with
                // centered values. The alignment is handed to the view model as a string.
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
                // Both checkboxes are reset to unchecked first. The limit table then picks one of
                // three cases: both limits 255 hides the sensor controls, both limits 0 shows the
                // checkbox locked off, and anything else follows the stored mode.
                var vm = (BaseViewModel)BindingContext;

                activeSensorsFuelPressureCheckBox.IsChecked = false;
                activeSensorsFuelPressureShowGraphCheckBox.IsChecked = false;
                activeSensorsFuelPressureCheckBox.IsVisible = true;

                if (App.SharedConnectedDevice.LimitTableData.FuelPressureModeMin == 255 && App.SharedConnectedDevice.LimitTableData.FuelPressureModeMax == 255)
                {
                    activeSensorsFuelPressureCheckBox.IsVisible = false;
                    activeSensorsFuelPressureButton.IsVisible = false;
                }
                else  if (App.SharedConnectedDevice.LimitTableData.FuelPressureModeMin == App.SharedConnectedDevice.LimitTableData.FuelPressureModeMax && App.SharedConnectedDevice.LimitTableData.FuelPressureModeMin == 0)
                {
                    activeSensorsFuelPressureCheckBox.IsEnabled = false;
                    activeSensorsFuelPressureButton.IsVisible = false;
                    activeSensorsFuelPressureShowGraphCheckBox.IsVisible = false;
                    creditLabel.IsVisible = false;
                }
                else
                {
                    // Mode 0 leaves both boxes unchecked, 1 checks only the sensor box, and 2
                    // checks both and lets the brand decide the credit label. Any other mode value
                    // keeps the reset unchecked state with whatever visibility the controls
                    // already had.
                    switch (App.SharedConnectedDevice.SetupTableData.FuelPressureMode)
                    {
                        case 0:
                            activeSensorsFuelPressureCheckBox.IsChecked = false;
                            activeSensorsFuelPressureShowGraphCheckBox.IsChecked = false;
                            activeSensorsFuelPressureShowGraphCheckBox.IsVisible = false;
                            activeSensorsFuelPressureButton.IsVisible = false;
                            creditLabel.IsVisible = false;
                            break;

                        case 1:
                            activeSensorsFuelPressureCheckBox.IsChecked = true;
                            activeSensorsFuelPressureShowGraphCheckBox.IsChecked = false;
                            activeSensorsFuelPressureShowGraphCheckBox.IsVisible = true;
                            activeSensorsFuelPressureButton.IsVisible = true;
                            creditLabel.IsVisible = false;
                            break;

                        case 2:
                            activeSensorsFuelPressureCheckBox.IsChecked = true;
                            activeSensorsFuelPressureShowGraphCheckBox.IsChecked = true;
                            activeSensorsFuelPressureShowGraphCheckBox.IsVisible = true;
                            activeSensorsFuelPressureButton.IsVisible = true;
                            creditLabel.IsVisible = vm.Brand.CreditLabelIsVisible;
                            break;

                    }
                    // Equal limits mean the user cannot change the mode, so all three controls are
                    // shown read-only. With both limits at 2, the credit label still follows the
                    // brand.
                    if (App.SharedConnectedDevice.LimitTableData.FuelPressureModeMin == App.SharedConnectedDevice.LimitTableData.FuelPressureModeMax)
                    {
                        switch (App.SharedConnectedDevice.LimitTableData.FuelPressureModeMin)
                        {
                            case 0:
                                activeSensorsFuelPressureCheckBox.IsEnabled = false;
                                activeSensorsFuelPressureShowGraphCheckBox.IsEnabled = false;
                                activeSensorsFuelPressureButton.IsEnabled = false;
                                creditLabel.IsVisible = false;
                                break;

                            case 1:
                                activeSensorsFuelPressureCheckBox.IsEnabled = false;
                                activeSensorsFuelPressureShowGraphCheckBox.IsEnabled = false;
                                activeSensorsFuelPressureButton.IsEnabled = false;
                                creditLabel.IsVisible = false;
                                break;

                            case 2:
                                activeSensorsFuelPressureCheckBox.IsEnabled = false;
                                activeSensorsFuelPressureShowGraphCheckBox.IsEnabled = false;
                                activeSensorsFuelPressureButton.IsEnabled = false;
                                creditLabel.IsVisible = vm.Brand.CreditLabelIsVisible;
                                break;

                        }
                    }
                    else
                    {
                        // Differing limits enable the controls and then narrow them: limits 0..1
                        // allow only on/off, so the graph box is hidden; limits 1..2 keep the
                        // sensor on, so only the graph box can be toggled.
                        activeSensorsFuelPressureCheckBox.IsEnabled = true;
                        activeSensorsFuelPressureShowGraphCheckBox.IsEnabled = true;
                        activeSensorsFuelPressureButton.IsEnabled = true;

                        if (App.SharedConnectedDevice.LimitTableData.FuelPressureModeMin == 0 && App.SharedConnectedDevice.LimitTableData.FuelPressureModeMax == 1)
                        {
                            activeSensorsFuelPressureShowGraphCheckBox.IsVisible = false;
                        }
                        else if (App.SharedConnectedDevice.LimitTableData.FuelPressureModeMin == 1 && App.SharedConnectedDevice.LimitTableData.FuelPressureModeMax == 2)
                        {
                            activeSensorsFuelPressureCheckBox.IsEnabled = false;
                        }

                    }
                    // Runs last so it can override the visibility chosen above from the final
                    // checked state; the two early cases skip it.
                    SetFuelPressureSensorLayout();
                }

                // On the constructor and reload paths the flag is false on entry, so if an
                // exception skips this line, user changes are ignored until a later build
                // succeeds.
                loadCompleted = true;

            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
            }
        }
        private void flashWrite_Tapped(object sender, EventArgs e)
        {
            // Invoked with no null check, so the owner must pass a non-null flash callback.
            FlashWriteCallback();
        }

        public void SetFuelPressureSensorLayout()
        {
            try
            {
                // Visibility is decided from the sensor checkbox alone: when it is hidden or
                // unchecked, the button, graph box and credit label are hidden.
                if (!activeSensorsFuelPressureCheckBox.IsVisible)
                {
                    activeSensorsFuelPressureButton.IsVisible = false;
                    activeSensorsFuelPressureShowGraphCheckBox.IsVisible = false;
                    creditLabel.IsVisible = false;
                }
                else if (activeSensorsFuelPressureCheckBox.IsChecked)
                {
                    if (activeSensorsFuelPressureCheckBox.IsVisible)
                    {
                        // Both gain limits at 255 hide the calibration button, so the dialog
                        // cannot be opened.
                        if (App.SharedConnectedDevice.LimitTableData.FuelSensorCalibrateRangeGainMax == 255 && App.SharedConnectedDevice.LimitTableData.FuelSensorCalibrateRangeGainMin == 255)
                        {
                            activeSensorsFuelPressureButton.IsVisible = false;
                        }
                        else
                        {
                            activeSensorsFuelPressureButton.IsVisible = true;
                        }
                        // The graph box stays hidden while the limits keep the mode within 0..1.
                        activeSensorsFuelPressureShowGraphCheckBox.IsVisible = !(App.SharedConnectedDevice.LimitTableData.FuelPressureModeMin == 0 && App.SharedConnectedDevice.LimitTableData.FuelPressureModeMax == 1);
                        // Every branch of this method hides the credit label; only buildPage and
                        // the graph checkbox handler show it.
                        creditLabel.IsVisible = false;
                    }
                    else
                    {
                        activeSensorsFuelPressureButton.IsVisible = false;
                        activeSensorsFuelPressureShowGraphCheckBox.IsVisible = false;
                        creditLabel.IsVisible = false;
                    }
                }
                else
                {
                    activeSensorsFuelPressureButton.IsVisible = false;
                    activeSensorsFuelPressureShowGraphCheckBox.IsVisible = false;
                    creditLabel.IsVisible = false;
                }
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
            }
        }

        private void activeSensorsFuelPressureButton_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Cleared while the spinners are loaded so their ValueChanged handlers do not send
                // the same value again; only a stored value outside the limits is written, once,
                // below.
                loadCompleted = false;

                // A stored gain outside the limits is clamped into range, saved to the setup table
                // and sent to the device. For limits 10..40, a stored 5 becomes 10 and sends (230,
                // 90, 10), while a stored 25 is only displayed.
                if (App.SharedConnectedDevice.SetupTableData.FuelSensorCalibrateRangeGain < App.SharedConnectedDevice.LimitTableData.FuelSensorCalibrateRangeGainMin)
                {
                    fuelCalibrationRangeGainNumericUpDown.Value = App.SharedConnectedDevice.LimitTableData.FuelSensorCalibrateRangeGainMin;
                    App.SharedConnectedDevice.SetupTableData.FuelSensorCalibrateRangeGain = Convert.ToInt32(fuelCalibrationRangeGainNumericUpDown.Value);
                    ThreePartWriteCallback(230, 90, (byte)App.SharedConnectedDevice.SetupTableData.FuelSensorCalibrateRangeGain);
                }
                else if (App.SharedConnectedDevice.SetupTableData.FuelSensorCalibrateRangeGain > App.SharedConnectedDevice.LimitTableData.FuelSensorCalibrateRangeGainMax)
                {
                    fuelCalibrationRangeGainNumericUpDown.Value = App.SharedConnectedDevice.LimitTableData.FuelSensorCalibrateRangeGainMax;
                    App.SharedConnectedDevice.SetupTableData.FuelSensorCalibrateRangeGain = Convert.ToInt32(fuelCalibrationRangeGainNumericUpDown.Value);
                    ThreePartWriteCallback(230, 90, (byte)App.SharedConnectedDevice.SetupTableData.FuelSensorCalibrateRangeGain);
                }
                else
                {
                    fuelCalibrationRangeGainNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.FuelSensorCalibrateRangeGain;
                }

                // The spinner bounds are applied after its value is set, taken from the same limit
                // table used for the clamp.
                fuelCalibrationRangeGainNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.FuelSensorCalibrateRangeGainMin;
                fuelCalibrationRangeGainNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.FuelSensorCalibrateRangeGainMax;


                // The zero-offset spinner follows the same clamp-and-write rule as the gain, with
                // second byte 61. If both of its limits are 255, it is hidden and neither its
                // value nor its bounds are touched.
                if (App.SharedConnectedDevice.LimitTableData.FuelSensorCalibrateZeroOffsetMin == 255 && App.SharedConnectedDevice.LimitTableData.FuelSensorCalibrateZeroOffsetMax == 255)
                {
                    fuelCalibrationZeroOffsetNumericUpDown.IsVisible = false;
                }
                else
                {

                    if (App.SharedConnectedDevice.SetupTableData.FuelSensorCalibrateZeroOffset < App.SharedConnectedDevice.LimitTableData.FuelSensorCalibrateZeroOffsetMin)
                    {
                        fuelCalibrationZeroOffsetNumericUpDown.Value = App.SharedConnectedDevice.LimitTableData.FuelSensorCalibrateZeroOffsetMin;
                        App.SharedConnectedDevice.SetupTableData.FuelSensorCalibrateZeroOffset = Convert.ToInt32(fuelCalibrationZeroOffsetNumericUpDown.Value);
                        ThreePartWriteCallback(230, 61, (byte)App.SharedConnectedDevice.SetupTableData.FuelSensorCalibrateZeroOffset);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.FuelSensorCalibrateZeroOffset > App.SharedConnectedDevice.LimitTableData.FuelSensorCalibrateZeroOffsetMax)
                    {
                        fuelCalibrationZeroOffsetNumericUpDown.Value = App.SharedConnectedDevice.LimitTableData.FuelSensorCalibrateZeroOffsetMax;
                        App.SharedConnectedDevice.SetupTableData.FuelSensorCalibrateZeroOffset = Convert.ToInt32(fuelCalibrationZeroOffsetNumericUpDown.Value);
                        ThreePartWriteCallback(230, 61, (byte)App.SharedConnectedDevice.SetupTableData.FuelSensorCalibrateZeroOffset);
                    }
                    else
                    {
                        fuelCalibrationZeroOffsetNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.FuelSensorCalibrateZeroOffset;
                    }

                    fuelCalibrationZeroOffsetNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.FuelSensorCalibrateZeroOffsetMin;
                    fuelCalibrationZeroOffsetNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.FuelSensorCalibrateZeroOffsetMax;
                }

                // The dialog is shown only after both spinners hold in-range values, and
                // loadCompleted is restored so later user edits are written.
                fuelPressureCalibrationDialog.IsVisible = true;

                loadCompleted = true;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }


        }

        private void activeSensorsFuelPressureCheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                // Ignored while loading, so the IsChecked changes made by buildPage are not
                // written back.
                if (loadCompleted)
                {
                    if (activeSensorsFuelPressureCheckBox.IsChecked)
                    {
                        // Checking the box sends mode 1 only; turning on the graph is left to the
                        // second checkbox.
                        ThreePartWriteCallback(230, 88, 1);
                        App.SharedConnectedDevice.SetupTableData.FuelPressureMode = 1;
                    }
                    else
                    {
                        // If the graph box was checked, unchecking it runs its own handler first,
                        // which sends mode 1 and rebuilds the menu. The 0 written after it is
                        // therefore the last mode value the device receives.
                        activeSensorsFuelPressureShowGraphCheckBox.IsChecked = false;
                        ThreePartWriteCallback(230, 88, 0);
                        App.SharedConnectedDevice.SetupTableData.FuelPressureMode = 0;
                    }
                    // A mode change can alter which controls show, so layout is recomputed before
                    // the owner rebuilds its menu.
                    SetFuelPressureSensorLayout();
                    BuildMenuCallback();
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }

        }

        private void activeSensorsFuelPressureShowGraphCheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    // Graph on means mode 2, and graph off drops back to mode 1. The sensor
                    // checkbox is not touched and layout is not recomputed here, only the credit
                    // label.
                    if (activeSensorsFuelPressureShowGraphCheckBox.IsChecked)
                    {
                        var vm = (BaseViewModel)BindingContext;
                        ThreePartWriteCallback(230, 88, 2);
                        App.SharedConnectedDevice.SetupTableData.FuelPressureMode = 2;
                        creditLabel.IsVisible = vm.Brand.CreditLabelIsVisible;
                    }
                    else
                    {
                        ThreePartWriteCallback(230, 88, 1);
                        App.SharedConnectedDevice.SetupTableData.FuelPressureMode = 1;
                        creditLabel.IsVisible = false;
                    }

                    BuildMenuCallback();
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void doneFuelCalibration_Tapped(object sender, EventArgs e)
        {
            // Nothing is sent on done: each spinner change was already written by its ValueChanged
            // handler.
            fuelPressureCalibrationDialog.IsVisible = false;
        }

        private void fuelCalibrationZeroOffsetNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {

            try
            {
                if (loadCompleted)
                {
                    // Each change is saved to the setup table and sent at once. In the default
                    // unchecked context the byte cast keeps only the low 8 bits, so a value of 256
                    // would be sent as 0.
                    App.SharedConnectedDevice.SetupTableData.FuelSensorCalibrateZeroOffset = Convert.ToInt32(fuelCalibrationZeroOffsetNumericUpDown.Value);
                    ThreePartWriteCallback(230, 61, (byte)App.SharedConnectedDevice.SetupTableData.FuelSensorCalibrateZeroOffset);
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void fuelCalibrationRangeGainNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    // Works like the zero-offset handler, but for the gain, which is sent with
                    // second byte 90.
                    App.SharedConnectedDevice.SetupTableData.FuelSensorCalibrateRangeGain = Convert.ToInt32(fuelCalibrationRangeGainNumericUpDown.Value);
                    ThreePartWriteCallback(230, 90, (byte)App.SharedConnectedDevice.SetupTableData.FuelSensorCalibrateRangeGain);
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void closeFuelCalibration_Tapped(object sender, EventArgs e)
        {
            // Same effect as the done tap: hides the dialog without reverting or resending any
            // values.
            fuelPressureCalibrationDialog.IsVisible = false;
        }
    }
}
