/*
 * Shows a connected device's engine, vehicle and communication settings and sends each user edit
 * back through callbacks supplied by the caller. buildPage reads App.SharedConnectedDevice. The
 * limit table decides whether each control is hidden (both bounds 255) or locked (bounds equal),
 * and which picker choices remain; the setup table supplies the current values. Change handlers
 * copy the new value into the setup table and call the three-byte write callback, but only once
 * loadCompleted is true, so filling controls during a build sends nothing. A "ReloadPage" message,
 * subscribed while the page is visible, clears that flag and rebuilds on the main thread, and size
 * changes swap the view model's column widths and alignment.
 */
using MyApp.Models;
using MyApp.Services;
using MyApp.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace MyApp.Views.Features
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EngineInformationPage : ContentPage
    {
        bool handleSelection = true;

        /// <summary>
        /// Last size the layout was computed for; OnSizeAllocated compares against it so
        /// UpdateLayout runs only when the size actually changes.
        /// </summary>
        double width;
        double height;
        /// <summary>
        /// False while controls are being filled; every write-back handler checks it, so
        /// programmatic changes made by buildPage are not echoed to the device. It becomes true
        /// only at the end of a build that did not throw.
        /// </summary>
        bool loadCompleted;

        /// <summary>
        /// Supplied by the caller; the page only invokes these and does not itself know how writes
        /// reach the device.
        /// </summary>
        Action FlashWriteCallback;
        /// <summary>
        /// Called with 230, a field number and a value byte for each setting change made on this
        /// page.
        /// </summary>
        Action<byte, byte, byte> ThreePartWriteCallback;

        public EngineInformationPage(Action flashWriteCallback, Action<byte, byte, byte> threePartWriteCallback, BaseViewModel vm)
        {
            try
            {
                InitializeComponent();

                FlashWriteCallback = flashWriteCallback;
                ThreePartWriteCallback = threePartWriteCallback;
                // Seeds the cached size from the element's current size before any size has been
                // allocated; when width and height are equal the first UpdateLayout takes the
                // portrait branch, and OnSizeAllocated corrects it once a real size arrives.
                width = Width;
                height = Height;
                // Must be set before UpdateLayout, which casts BindingContext to BaseViewModel.
                BindingContext = vm;

                UpdateLayout();

                // Defers the build until after construction, on the UI thread; exceptions inside
                // it are caught by buildPage itself, not by this try.
                Device.BeginInvokeOnMainThread(() =>
                {
                    buildPage();
                });
            }
            catch (Exception ex)
            {
                // A failure during construction is reported to App Center crash reporting and the
                // page keeps whatever state it had reached.
                Crashes.TrackError(ex);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Subscribed on each appearance and removed in OnDisappearing, so the page reacts to
            // reload requests only while it is shown.
            MessagingCenter.Subscribe<object, object>(this, "ReloadPage", (sender, args) =>
            {
                // Cleared before the rebuild is queued so that change handlers fired while
                // controls are refilled do not write the values back to the device.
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

                // Any change, including a rotation that swaps width and height, triggers a layout
                // update; repeated calls with the same size do nothing.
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

        /// <summary>
        /// Picks column settings from orientation: wider than tall gives 200/100 with start-aligned
        /// values, otherwise (square included) 115/50 centered. For example 800×480 takes the first
        /// branch and 480×480 the second.
        /// </summary>
        void UpdateLayout()
        {
            try
            {
                var vm = (BaseViewModel)BindingContext;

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

        /// <summary>
        /// Rebuilds every control from App.SharedConnectedDevice. Each limited setting follows one
        /// rule: Min and Max both 255 hides the control, Min equal to Max shows the current value
        /// but disables it, otherwise it stays editable within the limits. It touches controls
        /// directly, so it has to run on the UI thread, as both callers arrange with
        /// BeginInvokeOnMainThread.
        /// </summary>
        public void buildPage()
        {
            try
            {
                // Unchecked first so a setting whose control ends up hidden does not keep showing
                // an earlier state.
                this.twoStrikeEngineCheckbox.IsChecked = false;
                this.enableAndroidCommunicationCheckbox.IsChecked = false;

                // Visibility and enabled state are restored as well, so a reload does not keep
                // controls hidden or locked by the previous device's limits.
                this.engineTypeComboBox.IsVisible = true;
                this.cylindersTypeComboBox.IsVisible = true;
                this.cylindersTypeComboBox.IsEnabled = true;
                this.engineConfigurationRPMRangeNumericUpDown.IsVisible = true;
                this.engineConfigurationRPMRangeNumericUpDown.IsEnabled = true;
                this.twoStrikeEngineCheckbox.IsVisible = true;
                this.twoStrikeEngineCheckbox.IsEnabled = true;
                this.engineShutdownTypeComboBox.IsVisible = true;
                this.engineShutdownTypeComboBox.IsEnabled = true;
                this.enableAndroidCommunicationCheckbox.IsVisible = true;
                this.enableAndroidCommunicationCheckbox.IsEnabled = true;

                #region Engine Type Combobox

                //Engine Type
                if (App.SharedConnectedDevice.LimitTableData.EngineTypeMin == 255 &&
                    App.SharedConnectedDevice.LimitTableData.EngineTypeMax == 255)
                {
                    // Both limits at 255 means the device exposes no engine type setting.
                    this.engineTypeComboBox.IsVisible = false;
                }
                else
                {
                    var engineTypeDataSource = new List<PickerControlItem>
                    {
                        new PickerControlItem( 0, "Piston Engine" ),//0
                        new PickerControlItem( 1, "Rotory Engine" )
                    };

                    // Iterates a snapshot and rebuilds the list for each out-of-range ID, keeping
                    // only IDs within Min to Max. With EngineTypeMin 1 and EngineTypeMax 1 only ID
                    // 1 remains.
                    foreach (var item in engineTypeDataSource.ToList())
                    {
                        if (item.ID < App.SharedConnectedDevice.LimitTableData.EngineTypeMin ||
                            item.ID > App.SharedConnectedDevice.LimitTableData.EngineTypeMax)
                        {
                            engineTypeDataSource = engineTypeDataSource.Where(t => t.ID != item.ID).ToList();
                        }
                    }

                    engineTypeComboBox.ItemsSource = engineTypeDataSource;
                    engineTypeComboBox.ItemDisplayBinding = new Binding("Description");
                    engineTypeComboBox.SetBinding(Picker.SelectedItemProperty, "ID");

                    // The stored setup value is matched against item IDs; a value removed by the
                    // limits or absent from the list falls back to the first remaining item. If
                    // the limits remove every item, indexing [0] throws and the catch at the end
                    // of buildPage ends the build with loadCompleted still false.
                    var selectedItem = engineTypeDataSource.Where(i => (int)i.ID == App.SharedConnectedDevice.SetupTableData.EngineType).FirstOrDefault();
                    if (selectedItem != null)
                    {
                        engineTypeComboBox.SelectedItem = selectedItem;
                    }
                    else
                    {
                        //if there is no selected item, select the first one
                        engineTypeComboBox.SelectedItem = engineTypeDataSource[0];
                    }

                    // Equal bounds leave a single choice, which is shown but cannot be changed.
                    if (App.SharedConnectedDevice.LimitTableData.EngineTypeMin == App.SharedConnectedDevice.LimitTableData.EngineTypeMax)
                    {
                        engineTypeComboBox.IsEnabled = false;
                    }
                }

                #endregion

                #region Cylinder Type Combobox

                if (App.SharedConnectedDevice.LimitTableData.CylindersTypeMin == 255 &&
                   App.SharedConnectedDevice.LimitTableData.CylindersTypeMax == 255)
                {
                    cylindersTypeComboBox.IsVisible = false;
                }
                else
                {
                    cylindersTypeComboBox.ItemDisplayBinding = new Binding("Description");
                    cylindersTypeComboBox.SetBinding(Picker.SelectedItemProperty, "ID");

                    // The cylinder list follows the stored engine type, not the picker's current
                    // selection: 0 gives piston counts 1 to 6, 8, 10 and 12, any other value gives
                    // rotor counts 1 to 12.
                    if (App.SharedConnectedDevice.SetupTableData.EngineType == 0)
                    {
                        var cylindersTypeDataSource = new List<PickerControlItem>
                        {
                            new PickerControlItem( 1, "1 Cylinder" ),//0
                            new PickerControlItem( 2, "2 Cylinders" ),//1
                            new PickerControlItem( 3, "3 Cylinders" ),//2
                            new PickerControlItem( 4, "4 Cylinders" ),//3
                            new PickerControlItem( 5, "5 Cylinders" ),//4
                            new PickerControlItem( 6, "6 Cylinders" ),//5
                            new PickerControlItem( 8, "8 Cylinders" ),//6
                            new PickerControlItem( 10, "10 Cylinders" ),//7
                            new PickerControlItem( 12, "12 Cylinders" )//8
                        };

                        // Same range filter as the engine type; CylindersTypeMin 2 and
                        // CylindersTypeMax 6 keep IDs 2, 3, 4, 5 and 6.
                        foreach (var item in cylindersTypeDataSource.ToList())
                        {
                            if (item.ID < App.SharedConnectedDevice.LimitTableData.CylindersTypeMin ||
                                item.ID > App.SharedConnectedDevice.LimitTableData.CylindersTypeMax)
                            {
                                cylindersTypeDataSource = cylindersTypeDataSource.Where(t => t.ID != item.ID).ToList();
                            }
                        }

                        cylindersTypeComboBox.ItemsSource = cylindersTypeDataSource;

                        // Falls back to the first remaining item by the same rule as the engine
                        // type picker.
                        var selectedItem = cylindersTypeDataSource.Where(i => (int)i.ID == App.SharedConnectedDevice.SetupTableData.CylindersType).FirstOrDefault();
                        if (selectedItem != null)
                        {
                            cylindersTypeComboBox.SelectedItem = selectedItem;

                        }
                        else
                        {
                            //if there is no selected item, select the first one
                            cylindersTypeComboBox.SelectedItem = cylindersTypeDataSource[0];
                        }
                    }
                    else
                    {
                        var cylindersTypeDataSource = new List<PickerControlItem>
                        {
                            new PickerControlItem( 1, "1 Rotor" ),//0
                            new PickerControlItem( 2, "2 Rotor" ),//1
                            new PickerControlItem( 3, "3 Rotor" ),//2
                            new PickerControlItem( 4, "4 Rotor" ),//3
                            new PickerControlItem( 5, "5 Rotor" ),//4
                            new PickerControlItem( 6, "6 Rotor" ),//5
                            new PickerControlItem( 7, "7 Rotor" ),//6
                            new PickerControlItem( 8, "8 Rotor" ),//7
                            new PickerControlItem( 9, "9 Rotor" ),//8
                            new PickerControlItem( 10, "10 Rotor" ),
                            new PickerControlItem( 11, "11 Rotor" ),
                            new PickerControlItem( 12, "12 Rotor" )
                        };

                        // Same filter for the rotor list; with Min 1 and Max 3 only 1, 2 and 3
                        // rotors remain.
                        foreach (var item in cylindersTypeDataSource.ToList())
                        {
                            if (item.ID < App.SharedConnectedDevice.LimitTableData.CylindersTypeMin ||
                                item.ID > App.SharedConnectedDevice.LimitTableData.CylindersTypeMax)
                            {
                                cylindersTypeDataSource = cylindersTypeDataSource.Where(t => t.ID != item.ID).ToList();
                            }
                        }

                        cylindersTypeComboBox.ItemsSource = cylindersTypeDataSource;

                        var selectedItem = cylindersTypeDataSource.Where(i => (int)i.ID == App.SharedConnectedDevice.SetupTableData.CylindersType).FirstOrDefault();
                        if (selectedItem != null)
                        {
                            cylindersTypeComboBox.SelectedItem = selectedItem;
                        }
                        else
                        {
                            //if there is no selected item, select the first one
                            cylindersTypeComboBox.SelectedItem = cylindersTypeDataSource[0];
                        }
                    }

                    // The lock applies to whichever of the two lists was built.
                    if (App.SharedConnectedDevice.LimitTableData.CylindersTypeMin == App.SharedConnectedDevice.LimitTableData.CylindersTypeMax)
                    {
                        cylindersTypeComboBox.IsEnabled = false;
                    }
                }

                #endregion

                #region Engine Configuration Group Box

                #region RPM Range

                if (App.SharedConnectedDevice.LimitTableData.RPMRangeMin == 255 &&
                    App.SharedConnectedDevice.LimitTableData.RPMRangeMax == 255)
                {
                    engineConfigurationRPMRangeNumericUpDown.IsVisible = false;
                }
                else
                {
                    // The setup table stores RPM in hundreds, so a stored 65 displays as 6500.
                    engineConfigurationRPMRangeNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.RPMRange * 100;

                    if (App.SharedConnectedDevice.LimitTableData.RPMRangeMin == App.SharedConnectedDevice.LimitTableData.RPMRangeMax)
                    {
                        // When locked, the bounds are left as they are and only the value is
                        // shown.
                        engineConfigurationRPMRangeNumericUpDown.IsEnabled = false;
                    }
                    else
                    {
                        // Minimum and Maximum come from the limit table, which already holds RPM
                        // as the displayed value does.
                        engineConfigurationRPMRangeNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.RPMRangeMin;
                        engineConfigurationRPMRangeNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.RPMRangeMax;
                    }
                }

                #endregion

                #region Two Stroke

                // Same hide and lock rule, applied to a checkbox instead of a picker.
                if (App.SharedConnectedDevice.LimitTableData.TwoStrokeEngineMin == 255 &&
                    App.SharedConnectedDevice.LimitTableData.TwoStrokeEngineMax == 255)
                {
                    twoStrikeEngineCheckbox.IsVisible = false;
                }
                else
                {
                    twoStrikeEngineCheckbox.IsChecked = App.SharedConnectedDevice.SetupTableData.TwoStrokeEngine;

                    if (App.SharedConnectedDevice.LimitTableData.TwoStrokeEngineMin == App.SharedConnectedDevice.LimitTableData.TwoStrokeEngineMax)
                    {
                        twoStrikeEngineCheckbox.IsEnabled = false;
                    }
                }

                #endregion

                #region Engine Shutdown Type Combobox

                if (App.SharedConnectedDevice.LimitTableData.EngineShutdownTypeMin == 255 &&
                    App.SharedConnectedDevice.LimitTableData.EngineShutdownTypeMax == 255)
                {
                    engineShutdownTypeComboBox.IsVisible = false;
                }
                else
                {
                    // Shutdown choices 0 and 1, filtered by the limit range like the other
                    // pickers.
                    var engineShutdownTypeDataSource = new List<PickerControlItem>
                    {
                        new PickerControlItem( 0, "Fuel First" ),
                        new PickerControlItem( 1, "Fuel & Spark" )
                    };

                    foreach (var item in engineShutdownTypeDataSource.ToList())
                    {
                        if (item.ID < App.SharedConnectedDevice.LimitTableData.EngineShutdownTypeMin ||
                                item.ID > App.SharedConnectedDevice.LimitTableData.EngineShutdownTypeMax)
                        {
                            engineShutdownTypeDataSource = engineShutdownTypeDataSource.Where(t => t.ID != item.ID).ToList();
                        }
                    }

                    engineShutdownTypeComboBox.ItemsSource = engineShutdownTypeDataSource;
                    engineShutdownTypeComboBox.ItemDisplayBinding = new Binding("Description");
                    engineShutdownTypeComboBox.SetBinding(Picker.SelectedItemProperty, "ID");

                    // Falls back to the first remaining choice when the stored type is not in the
                    // filtered list.
                    var selectedItem = engineShutdownTypeDataSource.Where(i => (int)i.ID == App.SharedConnectedDevice.SetupTableData.EngineShutdownType).FirstOrDefault();
                    if (selectedItem != null)
                    {
                        engineShutdownTypeComboBox.SelectedItem = selectedItem;
                    }
                    else
                    {
                        //if there is no selected item, select the first one
                        engineShutdownTypeComboBox.SelectedItem = engineShutdownTypeDataSource[0];
                    }

                    if (App.SharedConnectedDevice.LimitTableData.EngineShutdownTypeMin == App.SharedConnectedDevice.LimitTableData.EngineShutdownTypeMax)
                    {
                        engineShutdownTypeComboBox.IsEnabled = false;
                    }
                }

                #endregion

                #endregion

                #region Vehicle Setup Group Box

                // Vehicle fields have no limit entries and are filled unconditionally; setting
                // Text here fires TextChanged, which the loadCompleted check turns into a no-op.
                nameTextbox.Text = App.SharedConnectedDevice.SetupTableData.VehicleName;

                modelTextbox.Text = App.SharedConnectedDevice.SetupTableData.VehicleModel;

                mapNoTextBox.Text = App.SharedConnectedDevice.SetupTableData.MapNumber.ToString();

                #endregion

                #region Communications Group Box

                if (App.SharedConnectedDevice.LimitTableData.EnableAndroidCommunicationMin == 255 &&
                    App.SharedConnectedDevice.LimitTableData.EnableAndroidCommunicationMax == 255)
                {
                    enableAndroidCommunicationCheckbox.IsVisible = false;
                }
                else
                {
                    // Setting IsChecked fires the CheckedChanged handler during the build, which
                    // updates the credit label even though it sends nothing.
                    enableAndroidCommunicationCheckbox.IsChecked = App.SharedConnectedDevice.SetupTableData.EnableAndroidCommunication;

                    if (App.SharedConnectedDevice.LimitTableData.EnableAndroidCommunicationMin == App.SharedConnectedDevice.LimitTableData.EnableAndroidCommunicationMax)
                    {
                        // Equal limits lock the checkbox at the device's value.
                        enableAndroidCommunicationCheckbox.IsEnabled = false;
                    }
                    else if (enableAndroidCommunicationCheckbox.IsChecked == true)
                    {
                        // When the limits allow a change but the device already has it enabled,
                        // the checkbox is locked checked, so on this page the setting can be
                        // switched on but not off.
                        enableAndroidCommunicationCheckbox.IsEnabled = false;
                    }
                }

                #endregion

                // Reached only when every section built without throwing; from here on user edits
                // are written to the device.
                loadCompleted = true;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Not gated by loadCompleted: a tap always invokes the flash write callback.
        /// </summary>
        void flashWrite_Tapped(object sender, System.EventArgs e)
        {
            FlashWriteCallback();
        }

        /// <summary>
        /// Stores the chosen count in the setup table, then sends it as field 80; does nothing
        /// during a build.
        /// </summary>
        void cylindersTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (loadCompleted == true)
                {
                    // The cast expects a PickerControlItem; a null selection throws and is only
                    // reported.
                    var comboBox = (PickerControlItem)cylindersTypeComboBox.SelectedItem;
                    App.SharedConnectedDevice.SetupTableData.CylindersType = (short)comboBox.ID;
                    // IDs in both cylinder lists are at most 12, so the short and byte casts keep
                    // the value.
                    ThreePartWriteCallback((byte)230, (byte)80, (byte)App.SharedConnectedDevice.SetupTableData.CylindersType);
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Stores the chosen shutdown type and sends it as field 85; does nothing during a build.
        /// </summary>
        void engineShutdownTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (loadCompleted == true)
                {
                    var comboBox = (PickerControlItem)engineShutdownTypeComboBox.SelectedItem;
                    App.SharedConnectedDevice.SetupTableData.EngineShutdownType = (short)comboBox.ID;
                    ThreePartWriteCallback((byte)230, (byte)85, (byte)App.SharedConnectedDevice.SetupTableData.EngineShutdownType);
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        void twoStrikeEngineCheckbox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                if (loadCompleted == true)
                {
                    // Writes field 49 first and updates the setup table afterwards; Convert.ToByte
                    // maps checked to 1 and unchecked to 0.
                    ThreePartWriteCallback((byte)230, (byte)49, Convert.ToByte(twoStrikeEngineCheckbox.IsChecked));
                    App.SharedConnectedDevice.SetupTableData.TwoStrokeEngine = twoStrikeEngineCheckbox.IsChecked;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        void engineConfigurationRPMRangeNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                if (loadCompleted == true)
                {
                    // Divides the displayed RPM by 100 back to the stored unit; Convert.ToInt32
                    // rounds to nearest with halves to even, so 6550 becomes 66 and 6450 becomes
                    // 64.
                    App.SharedConnectedDevice.SetupTableData.RPMRange = Convert.ToInt32(engineConfigurationRPMRangeNumericUpDown.Value / 100);
                    // Field 81 receives the result; a value above 255 makes Convert.ToByte throw
                    // an OverflowException, which is reported and nothing is sent.
                    ThreePartWriteCallback((byte)230, (byte)81, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.RPMRange));
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        void nameTextbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (loadCompleted == true)
                {
                    // Compared with the stored name so a TextChanged that carries no real change
                    // sends nothing.
                    if (nameTextbox.Text != App.SharedConnectedDevice.SetupTableData.VehicleName)
                    {
                        App.SharedConnectedDevice.SetupTableData.VehicleName = nameTextbox.Text;
                        // Name bytes start at field 170.
                        int offset = 170;
                        // The trimmed text is what gets sent, while the untrimmed text is what
                        // gets stored. For "Bob" the loop sends 'B', 'o' and 'b' to 170 to 172 and
                        // zeros to 173 to 184.
                        var chars = App.SharedConnectedDevice.SetupTableData.VehicleName.Trim().ToCharArray(0, App.SharedConnectedDevice.SetupTableData.VehicleName.Trim().Length);
                        // Runs at most 16 times, but the break below ends it once the offset
                        // reaches 185, so 15 bytes (170 to 184) are written and characters after
                        // the fifteenth are not sent.
                        for (int i = 0; i < 16; i++)
                        {
                            if (i >= chars.Length)
                            {
                                ThreePartWriteCallback((byte)230, (byte)offset, (byte)0);
                            }
                            else
                            {
                                // Convert.ToByte on a char throws for characters above 255; the
                                // catch reports it and the remaining bytes are not sent, while
                                // those already sent stay written.
                                ThreePartWriteCallback((byte)230, (byte)offset, Convert.ToByte(chars[i]));
                            }
                            offset++;
                            if (offset == 185)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        void modelTextbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (loadCompleted == true)
                {
                    if (modelTextbox.Text != App.SharedConnectedDevice.SetupTableData.VehicleModel)
                    {
                        App.SharedConnectedDevice.SetupTableData.VehicleModel = modelTextbox.Text;
                        // Model bytes occupy 185 to 199, directly after the name; the break at 200
                        // again limits the write to 15 bytes, padded with zeros like the name.
                        int offset = 185;
                        var chars = App.SharedConnectedDevice.SetupTableData.VehicleModel.Trim().ToCharArray(0, App.SharedConnectedDevice.SetupTableData.VehicleModel.Trim().Length);
                        for (int i = 0; i < 16; i++)
                        {
                            if (i >= chars.Length)
                            {
                                ThreePartWriteCallback((byte)230, (byte)offset, (byte)0);
                            }
                            else
                            {
                                ThreePartWriteCallback((byte)230, (byte)offset, Convert.ToByte(chars[i]));
                            }
                            offset++;
                            if (offset == 200)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Credit label visibility follows the checkbox on every change, including changes made by
        /// buildPage; the device write and setup update happen only after loading.
        /// </summary>
        void enableAndroidCommunicationCheckbox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                if (enableAndroidCommunicationCheckbox.IsChecked == true)
                {
                    var vm = (BaseViewModel)BindingContext;
                    // Shown only when the view model's brand allows it.
                    enableAndroidCommunicationCreditLabel.IsVisible = vm.Brand.CreditLabelIsVisible;

                    if (loadCompleted == true)
                    {
                        // Field 169 gets 1 when enabled and 0 when disabled.
                        ThreePartWriteCallback((byte)230, (byte)169, (byte)1);
                        App.SharedConnectedDevice.SetupTableData.EnableAndroidCommunication = true;
                    }
                }
                else
                {
                    enableAndroidCommunicationCreditLabel.IsVisible = false;

                    if (loadCompleted == true)
                    {
                        ThreePartWriteCallback((byte)230, (byte)169, (byte)0);
                        App.SharedConnectedDevice.SetupTableData.EnableAndroidCommunication = false;
                    }
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
    }
}
