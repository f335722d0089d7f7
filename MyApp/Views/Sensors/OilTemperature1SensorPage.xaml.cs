/*
 * Shows and edits the oil temperature 1 sensor settings of the connected device, reading limits
 * from App.SharedConnectedDevice.LimitTableData and current values from its SetupTableData.
 * buildPage fills a sensor-type picker and six numeric controls, hiding any control whose limit
 * Min and Max are both 255. Each control's change handler copies the new value back into
 * SetupTableData and sends it through ThreePartWriteCallback. The loadCompleted flag is the shared
 * gate: it is false while values are being loaded, so the change events raised by that loading
 * send nothing. The page is built once after construction and again whenever a ReloadPage message
 * arrives while it is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AppCenter.Crashes;
using MyApp.Models;
using MyApp.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyApp.Views.Sensors
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OilTemperature1SensorPage : ContentPage
    {
        /// <summary>
        /// Last size seen. OnSizeAllocated compares against it so UpdateLayout runs only when the
        /// size really changes.
        /// </summary>
        private double width;
        private double height;
        /// <summary>
        /// Gate for every value-changed handler: while false, control changes come from loading
        /// rather than from the user, and nothing is written to the device. It starts false, so the
        /// first buildPage sends nothing.
        /// </summary>
        private bool loadCompleted;
        /// <summary>
        /// Actions supplied by the constructor's caller; this page only invokes them and never
        /// replaces them.
        /// </summary>
        private Action FlashWriteCallback;
        /// <summary>
        /// Sends one setting to the device. Every call here passes 230, a per-setting number, the
        /// byte value and false.
        /// </summary>
        private Action<byte, byte, byte, bool> ThreePartWriteCallback;
        private Action BuildMenuCallback;
        private Action ExitCallback;
        private Action OfflineModeCallback;
        /// <summary>
        /// Set to false just before the picker selection is reverted after Cancel, so the selection
        /// event raised by that revert is swallowed once instead of showing the warning again.
        /// </summary>
        private bool handleSelection = true;

        public OilTemperature1SensorPage(Action flashWriteCallback, Action<byte, byte, byte, bool> threePartWriteCallback, BaseViewModel vm, Action buildMenuCallback, Action exitCallback, Action offlineModeCallback)
        {
            try
            {
                // InitializeComponent must run first so the named controls exist before buildPage
                // touches them.
                InitializeComponent();
                FlashWriteCallback = flashWriteCallback;
                ThreePartWriteCallback = threePartWriteCallback;
                BuildMenuCallback = buildMenuCallback;
                ExitCallback = exitCallback;
                OfflineModeCallback = offlineModeCallback;
                // Before layout, Width and Height are still -1, so the first UpdateLayout sees
                // equal sides and takes the narrow branch; OnSizeAllocated corrects this once a
                // real size arrives.
                width = this.Width;
                height = this.Height;
                // BindingContext must be set before UpdateLayout, which casts it to BaseViewModel
                // to set the column widths.
                BindingContext = vm;
                UpdateLayout();
                // buildPage is queued on the main thread rather than called directly, so it runs
                // after the constructor has returned.
                Device.BeginInvokeOnMainThread(() =>
                {
                    buildPage();
                });
            }
            catch (Exception ex)
            {
                // Here and in the other handlers, errors are reported through App Center Crashes
                // and then swallowed, so the exception does not leave the page.
                Crashes.TrackError(ex, null);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Subscribed on each appearance and removed in OnDisappearing, so only a shown page
            // reacts to ReloadPage and repeated appearances don't stack handlers.
            MessagingCenter.Subscribe<object, object>(this, "ReloadPage", (sender, args) =>
            {
                // Cleared before the rebuild so the values buildPage loads into the controls
                // aren't written back to the device; buildPage sets it true again at its end.
                loadCompleted = false;
                Device.BeginInvokeOnMainThread(() =>
                {
                    buildPage();
                });
            });
        }

        /// <summary>
        /// Pairs with the subscription in OnAppearing; a hidden page ignores reload requests until
        /// it appears again.
        /// </summary>
        protected override void OnDisappearing()
        {
            try
            {
                MessagingCenter.Unsubscribe<object, object>(this, "ReloadPage");
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, null);
            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            try
            {
                // The base call comes first; the layout changes only when the new size differs
                // from the stored one.
                base.OnSizeAllocated(width, height);
                if (this.width != width || this.height != height)
                {
                    this.width = width;
                    this.height = height;
                    UpdateLayout();
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, null);
            }
        }

        /// <summary>
        /// Sets column widths and value alignment on the view model from the current proportions;
        /// it is called from the constructor and on each real size change.
        /// </summary>
        private void UpdateLayout()
        {
            try
            {
                // A BindingContext that is not a BaseViewModel makes this cast throw, and the
                // error is reported and swallowed.
                BaseViewModel vm = (BaseViewModel)BindingContext;

                // Wider than tall gets wider columns with start-aligned values: 800 by 480 gives
                // 200 and 100. A square or taller size such as 480 by 800 gives 115 and 50 with
                // centred values.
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
                Crashes.TrackError(ex, null);
            }
        }

        /// <summary>
        /// Reads both device tables on every call, so it can be rerun on reload. It expects
        /// App.SharedConnectedDevice and its tables to be set.
        /// </summary>
        public void buildPage()
        {
            try
            {
                // When Min and Max are both 255 the control is hidden entirely; the same test
                // repeats for each setting below.
                if (App.SharedConnectedDevice.LimitTableData.OilTemperature1SensorTypeIDMin == 255 && App.SharedConnectedDevice.LimitTableData.OilTemperature1SensorTypeIDMax == 255)
                {
                    oilTemperatureSensorComboBox.IsVisible = false;
                }
                else
                {
                    oilTemperatureSensorComboBox.IsVisible = true;
                    oilTemperatureSensorComboBox.ItemDisplayBinding = new Binding("Description");
                    oilTemperatureSensorComboBox.SetBinding(Picker.SelectedItemProperty, "ID");

                    // Full list of sensor types, which is narrowed next to the IDs that fall
                    // within the device's Min..Max limits.
                    var SourceList = new List<PickerControlItem>()
                    {
                        new PickerControlItem(0, "None"),
                        new PickerControlItem(1, "2K"),
                        new PickerControlItem(2, "10K")
                    };

                    // foreach reads the original list object once, so reassigning SourceList
                    // inside the loop builds a new filtered list each time without disturbing the
                    // loop. With Min 1 and Max 2, only item 0 is removed, leaving 2K and 10K; with
                    // Min 1 and Max 1, only 2K remains.
                    foreach (PickerControlItem item in SourceList)
                    { 
                        if (item.ID < App.SharedConnectedDevice.LimitTableData.OilTemperature1SensorTypeIDMin || item.ID > App.SharedConnectedDevice.LimitTableData.OilTemperature1SensorTypeIDMax)
                        {
                            SourceList = SourceList.Where(t => t.ID != item.ID).ToList();
                        }
                    }

                    oilTemperatureSensorComboBox.ItemsSource = SourceList;
                    // If the stored type ID is not in the filtered list, FirstOrDefault gives null
                    // and the picker shows no selection. loadCompleted is still false here, so the
                    // selection event this raises is ignored.
                    oilTemperatureSensorComboBox.SelectedItem = SourceList.Where(i => i.ID == App.SharedConnectedDevice.SetupTableData.OilTemperature1SensorTypeID).FirstOrDefault();

                    // When only one type is allowed, the picker stays visible but is locked.
                    if (App.SharedConnectedDevice.LimitTableData.OilTemperature1SensorTypeIDMin == App.SharedConnectedDevice.LimitTableData.OilTemperature1SensorTypeIDMax)
                    {
                        oilTemperatureSensorComboBox.IsEnabled = false;
                    }
                    else
                    {
                        oilTemperatureSensorComboBox.IsEnabled = true;
                    }
                }

                if (App.SharedConnectedDevice.LimitTableData.OverheatTemperatureMin == 255 && App.SharedConnectedDevice.LimitTableData.OverheatTemperatureMax == 255)
                {
                    overheatTemperatureNumericUpDown.IsVisible = false;
                }
                else
                {
                    overheatTemperatureNumericUpDown.IsVisible = true;
                    // When Min equals Max the control is disabled and its range is left as it was;
                    // otherwise the limits become its range unchanged, with no offset of 40
                    // applied to them.
                    if (App.SharedConnectedDevice.LimitTableData.OverheatTemperatureMin != App.SharedConnectedDevice.LimitTableData.OverheatTemperatureMax)
                    {
                        overheatTemperatureNumericUpDown.IsEnabled = true;
                        overheatTemperatureNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.OverheatTemperatureMin;
                        overheatTemperatureNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.OverheatTemperatureMax;
                    }
                    else
                    {
                        overheatTemperatureNumericUpDown.IsEnabled = false;
                    }

                    // Stored values for this setting are 40 higher than shown, so a stored 130
                    // appears as 90. The change handler adds the 40 back.
                    overheatTemperatureNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.OverheatTemperature - 40;
                }

                if (App.SharedConnectedDevice.LimitTableData.OverheatTemperatureMaxGearMin == 255 && App.SharedConnectedDevice.LimitTableData.OverheatTemperatureMaxGearMax == 255)
                {
                    overheatTemperatureMaxGearNumericUpDown.IsVisible = false;
                }
                else
                {
                    overheatTemperatureMaxGearNumericUpDown.IsVisible = true;
                    if (App.SharedConnectedDevice.LimitTableData.OverheatTemperatureMaxGearMin != App.SharedConnectedDevice.LimitTableData.OverheatTemperatureMaxGearMax)
                    {
                        overheatTemperatureMaxGearNumericUpDown.IsEnabled = true;
                        overheatTemperatureMaxGearNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.OverheatTemperatureMaxGearMin;
                        overheatTemperatureMaxGearNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.OverheatTemperatureMaxGearMax;
                    }
                    else
                    {
                        overheatTemperatureMaxGearNumericUpDown.IsEnabled = false;
                    }

                    // Max gear settings are shown exactly as stored, with no offset.
                    overheatTemperatureMaxGearNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.OverheatTemperatureMaxGear;
                }

                if (App.SharedConnectedDevice.LimitTableData.HighTemperatureMin == 255 && App.SharedConnectedDevice.LimitTableData.HighTemperatureMax == 255)
                {
                    highTemperatureNumericUpDown.IsVisible = false;
                }
                else
                {
                    highTemperatureNumericUpDown.IsVisible = true;
                    if (App.SharedConnectedDevice.LimitTableData.HighTemperatureMin != App.SharedConnectedDevice.LimitTableData.HighTemperatureMax)
                    {
                        highTemperatureNumericUpDown.IsEnabled = true;
                        highTemperatureNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.HighTemperatureMin;
                        highTemperatureNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.HighTemperatureMax;
                    }
                    else
                    {
                        highTemperatureNumericUpDown.IsEnabled = false;
                    }

                    highTemperatureNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.HighTemperature - 40;
                }

                if (App.SharedConnectedDevice.LimitTableData.HighTemperatureMaxGearMin == 255 && App.SharedConnectedDevice.LimitTableData.HighTemperatureMaxGearMax == 255)
                {
                    highTemperatureMaxGearNumericUpDown.IsVisible = false;
                }
                else
                {
                    highTemperatureMaxGearNumericUpDown.IsVisible = true;
                    if (App.SharedConnectedDevice.LimitTableData.HighTemperatureMaxGearMin != App.SharedConnectedDevice.LimitTableData.HighTemperatureMaxGearMax)
                    {
                        highTemperatureMaxGearNumericUpDown.IsEnabled = true;
                        highTemperatureMaxGearNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.HighTemperatureMaxGearMin;
                        highTemperatureMaxGearNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.HighTemperatureMaxGearMax;
                    }
                    else
                    {
                        highTemperatureMaxGearNumericUpDown.IsEnabled = false;
                    }

                    highTemperatureMaxGearNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.HighTemperatureMaxGear;
                }

                // In the visible branch of this block and the next, IsVisible is not set;
                // setOilTempSensorLayout, called at the end, decides whether the cold controls
                // show.
                if (App.SharedConnectedDevice.LimitTableData.ColdTemperatureMin == 255 && App.SharedConnectedDevice.LimitTableData.ColdTemperatureMax == 255)
                {
                    coldTemperatureNumericUpDown.IsVisible = false;
                }
                else
                {
                    if (App.SharedConnectedDevice.LimitTableData.ColdTemperatureMin != App.SharedConnectedDevice.LimitTableData.ColdTemperatureMax)
                    {
                        coldTemperatureNumericUpDown.IsEnabled = true;
                        coldTemperatureNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.ColdTemperatureMin;
                        coldTemperatureNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.ColdTemperatureMax;
                    }
                    else
                    {
                        coldTemperatureNumericUpDown.IsEnabled = false;
                    }

                    coldTemperatureNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.ColdTemperature - 40;
                }

                if (App.SharedConnectedDevice.LimitTableData.ColdTemperatureMaxGearMin == 255 && App.SharedConnectedDevice.LimitTableData.ColdTemperatureMaxGearMax == 255)
                {
                    coldTemperatureMaxGearNumericUpDown.IsVisible = false;
                }
                else
                {
                    if (App.SharedConnectedDevice.LimitTableData.ColdTemperatureMaxGearMin != App.SharedConnectedDevice.LimitTableData.ColdTemperatureMaxGearMax)
                    {
                        coldTemperatureMaxGearNumericUpDown.IsEnabled = true;
                        coldTemperatureMaxGearNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.ColdTemperatureMaxGearMin;
                        coldTemperatureMaxGearNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.ColdTemperatureMaxGearMax;
                    }
                    else
                    {
                        coldTemperatureMaxGearNumericUpDown.IsEnabled = false;
                    }

                    coldTemperatureMaxGearNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.ColdTemperatureMaxGear;
                }

                // Runs last so that its visibility choices for the calibration button and the cold
                // controls replace anything set above.
                setOilTempSensorLayout();

                // Only after everything has loaded do the change handlers start writing. If an
                // exception is caught above, this line is skipped and edits stay unsent until the
                // next successful rebuild.
                loadCompleted = true;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, null);
            }
        }

        /// <summary>
        /// Shows the calibration button and the cold controls only when the stored sensor type is
        /// above 0, which is None in the picker list. The cold controls also stay hidden when both
        /// of their limits are 255. Because it reads SetupTableData, it must run after a new type
        /// ID has been stored.
        /// </summary>
        public void setOilTempSensorLayout()
        {
            try
            {
                if (App.SharedConnectedDevice.SetupTableData.OilTemperature1SensorTypeID > 0)
                {
                    activeSensorsOilTemperatureButton.IsVisible = true;

                    if (App.SharedConnectedDevice.LimitTableData.ColdTemperatureMin == 255 && App.SharedConnectedDevice.LimitTableData.ColdTemperatureMax == 255)
                    {
                        coldTemperatureNumericUpDown.IsVisible = false;
                    }
                    else
                    {
                        coldTemperatureNumericUpDown.IsVisible = true;
                    }

                    if (App.SharedConnectedDevice.LimitTableData.ColdTemperatureMaxGearMin == 255 && App.SharedConnectedDevice.LimitTableData.ColdTemperatureMaxGearMax == 255)
                    {
                        coldTemperatureMaxGearNumericUpDown.IsVisible = false;
                    }
                    else
                    {
                        coldTemperatureMaxGearNumericUpDown.IsVisible = true;
                    }
                }
                else
                {
                    activeSensorsOilTemperatureButton.IsVisible = false;
                    coldTemperatureNumericUpDown.IsVisible = false;
                    coldTemperatureMaxGearNumericUpDown.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, null);
            }
        }

        private void activeSensorsOilTemperatureButton_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Cleared so that setting the calibration value below does not also trigger a
                // write from oilCalibrationValveNumericUpDown_ValueChanged; the out-of-range
                // branches send their own write instead.
                loadCompleted = false;

                //widen the stepper range to hold the limits before the value is set
                oilCalibrationValveNumericUpDown.Maximum = Math.Max(oilCalibrationValveNumericUpDown.Maximum, App.SharedConnectedDevice.LimitTableData.OilTemperature1CalibrationPercentageMax);
                oilCalibrationValveNumericUpDown.Minimum = Math.Min(oilCalibrationValveNumericUpDown.Minimum, App.SharedConnectedDevice.LimitTableData.OilTemperature1CalibrationPercentageMin);

                // A stored value outside the limits is pulled to the nearest limit, stored and
                // sent. With limits 90..110, a stored 120 becomes 110 and is written with the same
                // 230, 38 pair the value handler uses. A value within the limits is only shown,
                // not sent.
                if (App.SharedConnectedDevice.SetupTableData.OilTemperature1CalibrationPercentage < App.SharedConnectedDevice.LimitTableData.OilTemperature1CalibrationPercentageMin)
                {
                    oilCalibrationValveNumericUpDown.Value = App.SharedConnectedDevice.LimitTableData.OilTemperature1CalibrationPercentageMin;
                    // Read back from the control through Convert.ToInt32, so SetupTableData holds
                    // the integer the control now holds.
                    App.SharedConnectedDevice.SetupTableData.OilTemperature1CalibrationPercentage = Convert.ToInt32(oilCalibrationValveNumericUpDown.Value);
                    ThreePartWriteCallback(230, 38, (byte)App.SharedConnectedDevice.SetupTableData.OilTemperature1CalibrationPercentage, false);
                }
                else if (App.SharedConnectedDevice.SetupTableData.OilTemperature1CalibrationPercentage > App.SharedConnectedDevice.LimitTableData.OilTemperature1CalibrationPercentageMax)
                {
                    oilCalibrationValveNumericUpDown.Value = App.SharedConnectedDevice.LimitTableData.OilTemperature1CalibrationPercentageMax;
                    App.SharedConnectedDevice.SetupTableData.OilTemperature1CalibrationPercentage = Convert.ToInt32(oilCalibrationValveNumericUpDown.Value);
                    ThreePartWriteCallback(230, 38, (byte)App.SharedConnectedDevice.SetupTableData.OilTemperature1CalibrationPercentage, false);
                }
                else
                {
                    oilCalibrationValveNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.OilTemperature1CalibrationPercentage;
                }

                // With Min equal to Max there is only one allowed value, so the control is
                // disabled and its range is only widened to hold that value.
                if (App.SharedConnectedDevice.LimitTableData.OilTemperature1CalibrationPercentageMin == App.SharedConnectedDevice.LimitTableData.OilTemperature1CalibrationPercentageMax)
                {
                    oilCalibrationValveNumericUpDown.IsEnabled = false;
                }
                else
                {
                    oilCalibrationValveNumericUpDown.IsEnabled = true;
                    oilCalibrationValveNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.OilTemperature1CalibrationPercentageMin;
                    oilCalibrationValveNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.OilTemperature1CalibrationPercentageMax;
                }

                // The dialog is shown only after its value and range are ready.
                oilCalibrationDialog.IsVisible = true;

                // This also reopens writes for every other control on the page, not just the
                // calibration control.
                loadCompleted = true;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, null);
            }
        }

        private void oilTemperatureSensorComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Selections made by buildPage arrive while loadCompleted is false and are
                // ignored.
                if (loadCompleted == true)
                {
                    if (handleSelection == true)
                    {
                        // The alert is awaited on the main thread, so this handler returns before
                        // the user answers, and the picker keeps showing the new choice in the
                        // meantime.
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            if (await DisplayAlert("WARNING", "The setting you are about to change will alter the Input or Output positions of your connections which may damage the ECU or your components on the engine. It is strongly advised to disconnect the output connectors from the ECU and confirm that wiring on your Engine correlates to the connections printed from the GP Layout in the software. If you don't want to change the setting on the device then click the CANCEL button. If you like to change the setting in the software, click the OK button.", "Ok", "Cancel"))
                            {
                                PickerControlItem selectedItem = (PickerControlItem)oilTemperatureSensorComboBox.SelectedItem;

                                // On OK, the new type is stored, sent with the 230, 36 pair, and
                                // BuildMenuCallback is invoked.
                                App.SharedConnectedDevice.SetupTableData.OilTemperature1SensorTypeID = selectedItem.ID;
                                ThreePartWriteCallback(230, 36, (byte)App.SharedConnectedDevice.SetupTableData.OilTemperature1SensorTypeID, false);
                                BuildMenuCallback();
                            }
                            else
                            {
                                // On Cancel, the picker is set back to the stored type. That
                                // change raises this event again, which finds handleSelection
                                // false, resets it to true and does nothing else.
                                handleSelection = false;

                                List<PickerControlItem> SourceList = (List<PickerControlItem>)oilTemperatureSensorComboBox.ItemsSource;
                                oilTemperatureSensorComboBox.SelectedItem = SourceList.Where(i => i.ID == App.SharedConnectedDevice.SetupTableData.OilTemperature1SensorTypeID).FirstOrDefault();
                            }

                            // Runs after either answer so the calibration button and cold controls
                            // match the stored type, whether it changed or was kept.
                            setOilTempSensorLayout();
                        });
                    }
                    else
                    {
                        handleSelection = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, null);
            }
        }

        private void overheatTemperatureNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                if (loadCompleted == true)
                {
                    // Adds back the 40 taken off in buildPage, so a shown 90 becomes 130.
                    // Convert.ToInt32 rounds any fraction to the nearest integer, with halves
                    // going to even. The byte cast keeps only the low eight bits, so the result
                    // must stay within 0..255 to be sent intact.
                    App.SharedConnectedDevice.SetupTableData.OverheatTemperature = Convert.ToInt32(overheatTemperatureNumericUpDown.Value + 40);
                    ThreePartWriteCallback(230, 12, (byte)App.SharedConnectedDevice.SetupTableData.OverheatTemperature, false);
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, null);
            }
        }

        private void overheatTemperatureMaxGearNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                if (loadCompleted == true)
                {
                    // Gear values go to the device as shown, without any offset.
                    App.SharedConnectedDevice.SetupTableData.OverheatTemperatureMaxGear = Convert.ToInt32(overheatTemperatureMaxGearNumericUpDown.Value);
                    ThreePartWriteCallback(230, 13, (byte)App.SharedConnectedDevice.SetupTableData.OverheatTemperatureMaxGear, false);
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, null);
            }
        }

        private void highTemperatureNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                if (loadCompleted == true)
                {
                    // Uses the same 40 offset as the overheat setting and is sent with the 230, 35
                    // pair.
                    App.SharedConnectedDevice.SetupTableData.HighTemperature = Convert.ToInt32(highTemperatureNumericUpDown.Value + 40);
                    ThreePartWriteCallback(230, 35, (byte)App.SharedConnectedDevice.SetupTableData.HighTemperature, false);
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, null);
            }
        }

        private void highTemperatureMaxGearNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                if (loadCompleted == true)
                {
                    App.SharedConnectedDevice.SetupTableData.HighTemperatureMaxGear = Convert.ToInt32(highTemperatureMaxGearNumericUpDown.Value);
                    ThreePartWriteCallback(230, 49, (byte)App.SharedConnectedDevice.SetupTableData.HighTemperatureMaxGear, false);
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, null);
            }
        }

        private void coldTemperatureNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                if (loadCompleted == true)
                {
                    // The same 40 offset applies here; a shown -10 is stored and sent as 30.
                    App.SharedConnectedDevice.SetupTableData.ColdTemperature = Convert.ToInt32(coldTemperatureNumericUpDown.Value + 40);
                    ThreePartWriteCallback(230, 40, (byte)App.SharedConnectedDevice.SetupTableData.ColdTemperature, false);
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, null);
            }
        }

        private void coldTemperatureMaxGearNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                if (loadCompleted == true)
                {
                    App.SharedConnectedDevice.SetupTableData.ColdTemperatureMaxGear = Convert.ToInt32(coldTemperatureMaxGearNumericUpDown.Value);
                    ThreePartWriteCallback(230, 41, (byte)App.SharedConnectedDevice.SetupTableData.ColdTemperatureMaxGear, false);
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, null);
            }
        }

        private void closeOilCalibration_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Closing only hides the dialog; each calibration change was already written by
                // oilCalibrationValveNumericUpDown_ValueChanged.
                oilCalibrationDialog.IsVisible = false;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, null);
            }
        }

        private void oilCalibrationValveNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                if (loadCompleted == true)
                {
                    // Each step of the calibration control is stored and sent at once, using the
                    // same 230, 38 pair as the clamping done when the dialog opens.
                    App.SharedConnectedDevice.SetupTableData.OilTemperature1CalibrationPercentage = Convert.ToInt32(oilCalibrationValveNumericUpDown.Value);
                    ThreePartWriteCallback(230, 38, (byte)App.SharedConnectedDevice.SetupTableData.OilTemperature1CalibrationPercentage, false);
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, null);
            }
        }

        private void doneOilCalibration_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Done behaves exactly like close: the dialog is hidden and nothing more is sent.
                oilCalibrationDialog.IsVisible = false;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, null);
            }
        }

        private void flashWrite_Tapped(object sender, EventArgs e)
        {
            // The flash write is handed to the caller's callback; this page sends nothing itself
            // here.
            FlashWriteCallback();
        }

        private void OfflineMode_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Offline mode handling belongs entirely to the callback; any error from it is
                // reported and swallowed.
                OfflineModeCallback();
            }
            catch(Exception ex)
            {
                Crashes.TrackError(ex, null);
            }        
        }

        private void ExitThread_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Leaving is delegated to the callback supplied at construction.
                ExitCallback();
            }
            catch(Exception ex)
            {
                Crashes.TrackError(ex, null);
            }        
        }
    }
}
