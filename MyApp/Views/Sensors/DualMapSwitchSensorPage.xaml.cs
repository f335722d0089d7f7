/*
 * Shows and edits a connected device's dual map switch, its location input and its map number.
 * Limits come from App.SharedConnectedDevice.LimitTableData and current values from
 * SetupTableData. buildPage fills, shows and enables the controls from those tables and then sets
 * loadCompleted, after which the change handlers send edits through ThreePartWriteCallback and
 * update SetupTableData. The page is rebuilt on the main thread after construction and whenever a
 * "ReloadPage" message arrives while it is shown. Size changes switch the column settings on the
 * bound BaseViewModel between a landscape set and a portrait set, and most members report
 * exceptions through Crashes.TrackError instead of rethrowing.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Microsoft.AppCenter.Crashes;
using MyApp.ViewModels;

namespace MyApp.Views.Sensors
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DualMapSwitchSensorPage : ContentPage
    {
        /// <summary>
        /// Last allocated size, compared in OnSizeAllocated so UpdateLayout runs only when a
        /// dimension actually changes.
        /// </summary>
        private double width;
        private double height;
        /// <summary>
        /// False while controls are being filled; every change handler checks it, so values
        /// assigned during buildPage are never written back to the device.
        /// </summary>
        private bool loadCompleted;
        /// <summary>
        /// Invoked directly by the tap handler with no null check, so callers must supply it.
        /// </summary>
        private Action FlashWriteCallback;
        /// <summary>
        /// When false, the next CheckedChanged skips the warning prompt; set false only while the
        /// checkbox is being reverted after Cancel.
        /// </summary>
        private bool handleSelection = true;
        /// <summary>
        /// Each call here passes 230 as the first byte, a fixed per-setting second byte, and the
        /// new setting value as the third.
        /// </summary>
        private Action<byte, byte, byte> ThreePartWriteCallback;
        /// <summary>
        /// Called after every answered checkbox prompt, whether the user chose Ok or Cancel.
        /// </summary>
        private Action BuildMenuCallback;

        /// <summary>
        /// The view model must be a BaseViewModel, because UpdateLayout and SetDualMapSensorLayout
        /// cast BindingContext to it.
        /// </summary>
        public DualMapSwitchSensorPage(Action flashWriteCallback, Action<byte, byte, byte> threePartWriteCallback, BaseViewModel vm
            , Action buildMenuCallback)
        {
            try
            {
                InitializeComponent();

                FlashWriteCallback = flashWriteCallback;
                ThreePartWriteCallback = threePartWriteCallback;
                BuildMenuCallback = buildMenuCallback;

                // Before first layout these read the unlaid default size, so UpdateLayout picks
                // the portrait values and OnSizeAllocated later corrects them once the real size
                // differs.
                width = Width;
                height = Height;
                // Set before UpdateLayout, which reads the view model from BindingContext.
                BindingContext = vm;
                UpdateLayout();

                // Queued so the controls are filled after the constructor returns rather than
                // during construction.
                Device.BeginInvokeOnMainThread(() =>
                {
                    buildPage();
                });
            }
            catch (Exception ex) { Crashes.TrackError(ex); }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // A fresh subscription is made on each appearance and removed in OnDisappearing, so a
            // hidden page never rebuilds; loadCompleted is cleared first so the rebuild's control
            // assignments do not write to the device.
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
            catch (Exception ex) { Crashes.TrackError(ex); }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            try
            {
                base.OnSizeAllocated(width, height);
                // For example, rotating from 400x800 to 800x400 differs in both dimensions and
                // switches to the landscape column values.
                if (this.width != width || this.height != height)
                {
                    this.width = width;
                    this.height = height;
                    UpdateLayout();
                }
            }
            catch (Exception ex) { Crashes.TrackError(ex); }
        }

        void UpdateLayout()
        {
            try
            {
                BaseViewModel vm = (BaseViewModel)BindingContext;
                // Only a strictly wider size counts as landscape: 800x400 gives 200, 100 and
                // "Start", while 400x800 or a square gives 115, 50 and "Center".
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
            catch (Exception ex) { Crashes.TrackError(ex); }
        }

        public void buildPage()
        {
            try
            {
                // Reset first so a DualMapSwitch other than 0 or 1 leaves the box unchecked, and
                // made visible again in case an earlier build hid it.
                activeSensorsDualMapSwitchCheckBox.IsChecked = false;
                activeSensorsDualMapSwitchCheckBox.IsVisible = true;
                // Switch limits of 255 and 255 hide the checkbox and skip the picker setup and
                // layout entirely; only the map number stepper below is still configured.
                if (App.SharedConnectedDevice.LimitTableData.DualMapSwitchMin == 255 &&
                    App.SharedConnectedDevice.LimitTableData.DualMapSwitchMax == 255)
                {
                    activeSensorsDualMapSwitchCheckBox.IsVisible = false;
                }
                else if (App.SharedConnectedDevice.LimitTableData.DualMapSwitchMin == App.SharedConnectedDevice.LimitTableData.DualMapSwitchMax &&
                    App.SharedConnectedDevice.LimitTableData.DualMapSwitchMin == 0)
                {
                    activeSensorsDualMapSwitchCheckBox.IsEnabled = false;
                    dualMapLocationComboBox.IsVisible = false;
                }
                else
                {
                    switch (App.SharedConnectedDevice.SetupTableData.DualMapSwitch)
                    {
                        case 0:
                            activeSensorsDualMapSwitchCheckBox.IsChecked = false;
                            dualMapLocationComboBox.IsVisible = false;
                            creditLabel.IsVisible = false;
                            break;
                        case 1:
                            activeSensorsDualMapSwitchCheckBox.IsChecked = true;
                            dualMapLocationComboBox.IsVisible = true;
                            creditLabel.IsVisible = false;
                            break;
                    }
                    // Equal switch limits lock the checkbox to that value, overriding the setup
                    // value; for example min = max = 1 leaves it checked and disabled.
                    if (App.SharedConnectedDevice.LimitTableData.DualMapSwitchMin == App.SharedConnectedDevice.LimitTableData.DualMapSwitchMax)
                    {
                        switch (App.SharedConnectedDevice.LimitTableData.DualMapSwitchMin)
                        {
                            case 0:
                                activeSensorsDualMapSwitchCheckBox.IsChecked = false;
                                dualMapLocationComboBox.IsVisible = false;
                                creditLabel.IsVisible = false;
                                activeSensorsDualMapSwitchCheckBox.IsEnabled = false;
                                break;
                            case 1:
                                activeSensorsDualMapSwitchCheckBox.IsChecked = true;
                                dualMapLocationComboBox.IsVisible = true;
                                creditLabel.IsVisible = false;
                                activeSensorsDualMapSwitchCheckBox.IsEnabled = false;
                                break;
                        }
                    }
                    else
                    {
                        dualMapLocationComboBox.IsVisible = true;
                        activeSensorsDualMapSwitchCheckBox.IsEnabled = true;
                    }
                    // The location picker is hidden when its limits are both 255 or both 0;
                    // otherwise it is filled from the limits below.
                    if ((App.SharedConnectedDevice.LimitTableData.DualMapLocationMin == 255 && App.SharedConnectedDevice.LimitTableData.DualMapLocationMax == 255) ||
                        (App.SharedConnectedDevice.LimitTableData.DualMapLocationMin == 0 && App.SharedConnectedDevice.LimitTableData.DualMapLocationMax == 0))
                    {
                        dualMapLocationComboBox.IsVisible = false;
                    }
                    else
                    {
                        var DualMapLocationItems = new System.Collections.Generic.List<Models.PickerControlItem>()
                        {
                            new Models.PickerControlItem(0, "Software"),
                            new Models.PickerControlItem(1, "Dual Map Input"),
                            new Models.PickerControlItem(2, "Cam Home Input"),
                            new Models.PickerControlItem(3, "Cam2 Input"),
                            new Models.PickerControlItem(4, "Fuel Pressure Input"),
                            new Models.PickerControlItem(5, "Altitude Sensor Input"),
                            new Models.PickerControlItem(6, "Lambda Sensor Input"),
                        };

                        // The loop enumerates the original list while the variable is reassigned
                        // to a new filtered copy, so removals do not disturb enumeration; with min
                        // 1 and max 3 only IDs 1, 2 and 3 remain.
                        foreach (var item in DualMapLocationItems)
                        {
                            // Remove if ID < min or > max
                            if (item.ID < App.SharedConnectedDevice.LimitTableData.DualMapLocationMin ||
                                item.ID > App.SharedConnectedDevice.LimitTableData.DualMapLocationMax)
                            {
                                DualMapLocationItems = DualMapLocationItems.Where(t => t.ID != item.ID).ToList();
                            }
                        }
                        dualMapLocationComboBox.ItemsSource = DualMapLocationItems;
                        // Items are labelled by their Description property.
                        dualMapLocationComboBox.ItemDisplayBinding = new Binding("Description", BindingMode.Default);
                        dualMapLocationComboBox.SetBinding(Picker.SelectedItemProperty, "ID");

                        // Selects the item matching the stored location, or falls back to the
                        // first remaining item if that ID was filtered out. If min exceeds max no
                        // items remain, indexing throws, and the catch ends the build with
                        // loadCompleted still false.
                        var DualMapLocationSelectedItem = DualMapLocationItems.Where(
                            i => i.ID == App.SharedConnectedDevice.SetupTableData.DualMapLocation).FirstOrDefault();
                        if (DualMapLocationSelectedItem != null)
                        {
                            dualMapLocationComboBox.SelectedItem = DualMapLocationSelectedItem;
                        }
                        else
                        {
                            dualMapLocationComboBox.SelectedItem = DualMapLocationItems[0];
                        }

                        // A single allowed location is shown but cannot be changed.
                        if (App.SharedConnectedDevice.LimitTableData.DualMapLocationMin ==
                            App.SharedConnectedDevice.LimitTableData.DualMapLocationMax)
                        {
                            dualMapLocationComboBox.IsEnabled = false;
                        }
                    }
                    // Determine which layout will be displayed then Load GUI using correct layout
                    SetDualMapSensorLayout();
                }
                // The map number is editable, limited to 1–4, only when the stored location is ID
                // 0, listed as "Software"; otherwise it is disabled with a 0–255 range. This is
                // read only here, so a picker change takes effect after the next rebuild.
                if (App.SharedConnectedDevice.SetupTableData.DualMapLocation == 0)
                {
                    mapNoNumericUpDown.IsEnabled = true;
                    mapNoNumericUpDown.Minimum = 1;
                    mapNoNumericUpDown.Maximum = 4;
                }
                else
                {
                    mapNoNumericUpDown.IsEnabled = false;
                    mapNoNumericUpDown.Minimum = 0;
                    mapNoNumericUpDown.Maximum = 255;
                }
                // The value is assigned after the bounds are set, because the Stepper clamps Value
                // to the Minimum and Maximum in force. loadCompleted is false during a build, so
                // this assignment and any clamping do not write to the device.
                mapNoNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.MapNumber;
                // Set last, so only user changes made after the whole build reach the device.
                loadCompleted = true;
            }
            catch (Exception ex) { Crashes.TrackError(ex); }
        }

        private void flashWrite_Tapped(object sender, EventArgs e)
        {
            FlashWriteCallback();
        }

        /// <summary>
        /// Ok writes the new checked state with second byte 13 and stores it in DualMapSwitch.
        /// Cancel restores the checkbox and picker from the stored value. Both paths then refresh
        /// the layout and rebuild the menu.
        /// </summary>
        private void activeSensorsDualMapSwitchCheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    if (handleSelection)
                    {
                        // The prompt is queued and awaited, so this handler returns and resets
                        // handleSelection before the user answers.
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            if (await DisplayAlert("WARNING", "The setting you are about to change will alter the Input or Output positions of your connections which may damage the ECU or your components on the engine. It is strongly advised to disconnect the output connectors from the ECU and confirm that wiring on your Engine correlates to the connections printed from the GP Layout in the software. If you don't want to change the setting on the device then click the CANCEL button. If you like to change the setting in the software, click the OK button.", "Ok", "Cancel") == true)
                            {
                                if (activeSensorsDualMapSwitchCheckBox.IsChecked)
                                {
                                    ThreePartWriteCallback(230, 13, 1);
                                    App.SharedConnectedDevice.SetupTableData.DualMapSwitch = 1;
                                }
                                else
                                {
                                    ThreePartWriteCallback(230, 13, 0);
                                    App.SharedConnectedDevice.SetupTableData.DualMapSwitch = 0;
                                }
                            }
                            else
                            {
                                // Changing IsChecked below raises CheckedChanged again; with the
                                // flag false, that nested call skips the prompt and sets the flag
                                // back to true.
                                handleSelection = false;
                                switch (App.SharedConnectedDevice.SetupTableData.DualMapSwitch)
                                {
                                    case 0:
                                        activeSensorsDualMapSwitchCheckBox.IsChecked = false;
                                        dualMapLocationComboBox.IsVisible = false;
                                        break;
                                    case 1:
                                        activeSensorsDualMapSwitchCheckBox.IsChecked = true;
                                        dualMapLocationComboBox.IsVisible = true;
                                        break;
                                }
                            }
                            SetDualMapSensorLayout();
                            BuildMenuCallback();
                        });
                    }
                    handleSelection = true;
                }
            }
            catch (Exception ex) { Crashes.TrackError(ex); }
        }

        /// <summary>
        /// Writes the chosen location ID with second byte 158 once loading is complete; assignments
        /// made during buildPage are ignored.
        /// </summary>
        private void dualMapLocationComboBox_SelectedIndexChanged(System.Object sender, System.EventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    var sensorInt = (Models.PickerControlItem)dualMapLocationComboBox.SelectedItem;

                    // IDs run from 0 to 6, so the byte cast keeps the value unchanged.
                    App.SharedConnectedDevice.SetupTableData.DualMapLocation = sensorInt.ID;
                    ThreePartWriteCallback(230, 158, (byte)App.SharedConnectedDevice.SetupTableData.DualMapLocation);
                }
            }
            catch (Exception ex) { Crashes.TrackError(ex); }
        }

        /// <summary>
        /// Location limits of 255 and 255 hide both the credit label and the picker. Otherwise both
        /// follow the stored DualMapSwitch: with a value of 1 the picker is shown and the label
        /// follows the brand's CreditLabelIsVisible flag; any other value hides both. Called at the
        /// end of a build and after each checkbox prompt.
        /// </summary>
        public void SetDualMapSensorLayout()
        {
            try
            {
                BaseViewModel vm = (BaseViewModel)BindingContext;
                // Check what Dual Map Setting should be displayed: SW Hidden, HW Shown
                // Hide Dual Map location if max and min H/W locations are 255
                if (App.SharedConnectedDevice.LimitTableData.DualMapLocationMin == 255 &&
                    App.SharedConnectedDevice.LimitTableData.DualMapLocationMax == 255)
                {
                    creditLabel.IsVisible = false;
                    dualMapLocationComboBox.IsVisible = false;
                }
                else
                {
                    // Determine which layout will be displayed
                    if (App.SharedConnectedDevice.SetupTableData.DualMapSwitch == 1)
                    {
                        creditLabel.IsVisible = vm.Brand.CreditLabelIsVisible;
                        dualMapLocationComboBox.IsVisible = true;
                    }
                    else
                    {
                        creditLabel.IsVisible = false;
                        dualMapLocationComboBox.IsVisible = false;
                    }
                }
            }
            catch (Exception ex) { Crashes.TrackError(ex); }
        }

        private void mapNoNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                // Writes only when the stored location is 0, matching the case in which buildPage
                // enabled the stepper.
                if (loadCompleted && App.SharedConnectedDevice.SetupTableData.DualMapLocation == 0)
                {
                    // Convert.ToInt16 rounds the double to the nearest integer, so a value of 3.0
                    // is stored as 3 and sent as the byte 3 with second byte 73.
                    App.SharedConnectedDevice.SetupTableData.MapNumber = Convert.ToInt16(mapNoNumericUpDown.Value);
                    ThreePartWriteCallback(230, 73, (byte)App.SharedConnectedDevice.SetupTableData.MapNumber);
                }
            }
            catch (Exception ex) { Crashes.TrackError(ex); }
        }
    }
}
