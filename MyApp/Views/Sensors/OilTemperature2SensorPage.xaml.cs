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
    public partial class OilTemperature2SensorPage : ContentPage
    {
        private double width;
        private double height;

        /// <summary>
        /// This stays false while the page sets control values from code, so the change handlers do
        /// not treat them as user edits. If it were left true, every rebuild would show the wiring
        /// warning or send a write to the device.
        /// </summary>
        private bool loadCompleted;

        private Action FlashWriteCallback;
        private Action<byte, byte, byte, bool> ThreePartWriteCallback;
        private Action BuildMenuCallback;
        private Action ExitCallback;
        private Action OfflineModeCallback;

        /// <summary>
        /// This is cleared just before the page sets the picker back after a cancelled warning.
        /// That programmatic change raises SelectedIndexChanged once more, and this flag swallows
        /// that single event and re-arms itself. Without it, Cancel would show the warning again.
        /// </summary>
        private bool handleSelection = true;

        /// <summary>
        /// The caller supplies the device writes, the menu rebuild, exit and offline handling, so
        /// this page keeps only UI state. The view model must derive from BaseViewModel, because
        /// UpdateLayout casts BindingContext to it.
        /// </summary>
        public OilTemperature2SensorPage(Action flashWriteCallback, Action<byte, byte, byte, bool> threePartWriteCallback, BaseViewModel vm, Action buildMenuCallback, Action exitCallback, Action offlineModeCallback)
        {
            try
            {
                InitializeComponent();

                FlashWriteCallback = flashWriteCallback;
                ThreePartWriteCallback = threePartWriteCallback;
                BuildMenuCallback = buildMenuCallback;
                ExitCallback = exitCallback;
                OfflineModeCallback = offlineModeCallback;

                // Before the first layout, Width and Height are not yet real sizes, so the first
                // UpdateLayout takes the portrait branch. OnSizeAllocated corrects this once sizes
                // arrive.
                width = Width;
                height = Height;

                //bind to view model
                BindingContext = vm;

                //update the layout based on orientation
                UpdateLayout();

                //build page on main thread
                Device.BeginInvokeOnMainThread(() =>
                {
                    buildPage();
                });
            }
            catch (Exception ex)
            {
                // Failures are reported rather than thrown, so the page may open partly built.
                Crashes.TrackError(ex);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            //subscribe to reload page event
            MessagingCenter.Subscribe<object, object>(this, "ReloadPage", (sender, args) =>
            {
                // The flag is cleared before the rebuild so that reselecting the picker does
                // not raise the warning.
                loadCompleted = false;
                Device.BeginInvokeOnMainThread(() =>
                {
                    buildPage();
                });
            });
        }

        // Unsubscribe from the MessagingCenter when the page disappears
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

        //override default method to get screen sizing (rotation)
        protected override void OnSizeAllocated(double width, double height)
        {
            try
            {
                base.OnSizeAllocated(width, height);

                //update label sizes and details layout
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

        //update the layout based on orientation
        private void UpdateLayout()
        {
            try
            {
                //check screen orientation
                var vm = ((BaseViewModel)BindingContext);
                // Landscape gives wider name and value columns with the value text aligned left.
                // Portrait uses 115/50, which matches the calibration dialog's fixed grid, with
                // the value text centred.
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
        /// Min and max both at 255 mean the setting is not available. The picker is hidden, and
        /// setOilTempSensorLayout hides the calibration button with it; the label follows the
        /// button.
        /// </summary>
        public void buildPage()
        {
            try
            {
                //check if both min and max equal 255 which is N/A then hide the picker
                if (App.SharedConnectedDevice.LimitTableData.OilTemperature2SensorTypeIDMin == 255 && App.SharedConnectedDevice.LimitTableData.OilTemperature2SensorTypeIDMax == 255)
                {
                    //don't ever show if values are N/A
                    oilTemperatureSensorComboBox.IsVisible = false;
                }
                else
                {
                    oilTemperatureSensorComboBox.IsVisible = true;
                    //build option list based on the min/max limits
                    oilTemperatureSensorComboBox.ItemDisplayBinding = new Binding("Description");
                    oilTemperatureSensorComboBox.SetBinding(Picker.SelectedItemProperty, "ID");

                    var oilTemperatureSensorList = new List<PickerControlItem>()
                    {
                        new PickerControlItem((short)0, "None"),
                        new PickerControlItem((short)1, "2K"),
                        new PickerControlItem((short)2, "10K"),
                    };

                    //make sure options are within limit table ranges
                    foreach (PickerControlItem item in oilTemperatureSensorList)
                    {
                        // The foreach walks the original list, so reassigning the variable does
                        // not disturb the loop. For example, with min 1 and max 2 only "2K" and
                        // "10K" remain. With min 0 and max 0 only "None" remains.
                        if (item.ID < App.SharedConnectedDevice.LimitTableData.OilTemperature2SensorTypeIDMin || item.ID > App.SharedConnectedDevice.LimitTableData.OilTemperature2SensorTypeIDMax)
                        {
                            oilTemperatureSensorList = oilTemperatureSensorList.Where(t => t.ID != item.ID).ToList();
                        }
                    }

                    oilTemperatureSensorComboBox.ItemsSource = oilTemperatureSensorList;
                    // FirstOrDefault returns null when the stored ID was filtered out, which
                    // leaves the picker with no selection.
                    oilTemperatureSensorComboBox.SelectedItem = oilTemperatureSensorList.Where(i => i.ID == App.SharedConnectedDevice.SetupTableData.OilTemperature2SensorTypeID).FirstOrDefault();

                    //if options are set to the same value then disable
                    if (App.SharedConnectedDevice.LimitTableData.OilTemperature2SensorTypeIDMin == App.SharedConnectedDevice.LimitTableData.OilTemperature2SensorTypeIDMax)
                    {
                        // When min equals max, only one option can remain, so the picker shows it
                        // read-only.
                        oilTemperatureSensorComboBox.IsEnabled = false;
                    }
                    else
                    {
                        oilTemperatureSensorComboBox.IsEnabled = true;
                    }
                }

                //setup layout based on sensor values
                setOilTempSensorLayout();
                loadCompleted = true;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        public void setOilTempSensorLayout()
        {
            try
            {
                // Calibration only applies to a fitted sensor shown in the picker. ID 0 is "None".
                if (App.SharedConnectedDevice.SetupTableData.OilTemperature2SensorTypeID > 0)
                {
                    activeSensorsOilTemperatureButton.IsVisible = oilTemperatureSensorComboBox.IsVisible;
                }
                else
                {
                    activeSensorsOilTemperatureButton.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void activeSensorsOilTemperatureButton_Tapped(object sender, EventArgs e)
        {
            try
            {
                // This is lowered so that setting the stepper Value below does not run the
                // ValueChanged write. The clamped branches write explicitly instead, and the
                // in-range branch sends nothing.
                loadCompleted = false;

                //widen the stepper range to hold the limits before the value is set
                oilCalibrationValveNumericUpDown.Maximum = Math.Max(oilCalibrationValveNumericUpDown.Maximum, App.SharedConnectedDevice.LimitTableData.OilTemperature2CalibrationPercentageMax);
                oilCalibrationValveNumericUpDown.Minimum = Math.Min(oilCalibrationValveNumericUpDown.Minimum, App.SharedConnectedDevice.LimitTableData.OilTemperature2CalibrationPercentageMin);

                //bind calibration value to setup table
                if (App.SharedConnectedDevice.SetupTableData.OilTemperature2CalibrationPercentage < App.SharedConnectedDevice.LimitTableData.OilTemperature2CalibrationPercentageMin)
                {
                    // A stored value outside the limits is pulled to the nearest limit, saved and
                    // written before the dialog opens. For example, a stored 120 with a maximum of
                    // 100 shows, stores and writes 100. The stepper's range is widened to hold
                    // the limits first, so its previous range does not coerce the value.
                    oilCalibrationValveNumericUpDown.Value = App.SharedConnectedDevice.LimitTableData.OilTemperature2CalibrationPercentageMin;
                    App.SharedConnectedDevice.SetupTableData.OilTemperature2CalibrationPercentage = Convert.ToInt32(oilCalibrationValveNumericUpDown.Value);

                    ThreePartWriteCallback(230, (byte)SetupTableMapPage2.OilTemperature2CalibrationPercentage, (byte)App.SharedConnectedDevice.SetupTableData.OilTemperature2CalibrationPercentage, false);
                }
                else if (App.SharedConnectedDevice.SetupTableData.OilTemperature2CalibrationPercentage > App.SharedConnectedDevice.LimitTableData.OilTemperature2CalibrationPercentageMax)
                {
                    oilCalibrationValveNumericUpDown.Value = App.SharedConnectedDevice.LimitTableData.OilTemperature2CalibrationPercentageMax;
                    App.SharedConnectedDevice.SetupTableData.OilTemperature2CalibrationPercentage = Convert.ToInt32(oilCalibrationValveNumericUpDown.Value);

                    ThreePartWriteCallback(230, (byte)SetupTableMapPage2.OilTemperature2CalibrationPercentage, (byte)App.SharedConnectedDevice.SetupTableData.OilTemperature2CalibrationPercentage, false);
                }
                else
                {
                    oilCalibrationValveNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.OilTemperature2CalibrationPercentage;
                }

                //check if limits are the same - then disable control
                if (App.SharedConnectedDevice.LimitTableData.OilTemperature2CalibrationPercentageMin == App.SharedConnectedDevice.LimitTableData.OilTemperature2CalibrationPercentageMax)
                {
                    // When the limits are equal, the stepper only shows the clamped value, and its
                    // range is only widened to hold that value.
                    oilCalibrationValveNumericUpDown.IsEnabled = false;
                }
                else
                {
                    oilCalibrationValveNumericUpDown.IsEnabled = true;
                    //set numeric up down lower and upper limits from limit table data
                    oilCalibrationValveNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.OilTemperature2CalibrationPercentageMin;
                    oilCalibrationValveNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.OilTemperature2CalibrationPercentageMax;
                }

                //show calibration dialog
                oilCalibrationDialog.IsVisible = true;

                loadCompleted = true;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void oilTemperatureSensorComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Setting ItemsSource and SelectedItem in buildPage raises this event. The guard
                // keeps those loads from reaching the warning dialog.
                if (loadCompleted)
                {
                    //handle if we need to block
                    if (!handleSelection)
                    {
                        handleSelection = true;
                        return;
                    }

                    //show alert message to confirm change
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        bool answer = await DisplayAlert("WARNING", "The setting you are about to change will alter the Input or Output positions of your connections which may damage the ECU or your components on the engine. It is strongly advised to disconnect the output connectors from the ECU and confirm that wiring on your Engine correlates to the connections printed from the GP Layout in the software. If you don't want to change the setting on the device then click the CANCEL button. If you like to change the setting in the software, click the OK button.", "Ok", "Cancel");

                        // The new type is stored in the setup table and written to the device. The
                        // menu is then rebuilt, since other pages depend on the sensor type.
                        if (answer == true)
                        {
                            //update model with new setting
                            var selectedItem = (PickerControlItem)oilTemperatureSensorComboBox.SelectedItem;
                            //update
                            App.SharedConnectedDevice.SetupTableData.OilTemperature2SensorTypeID = selectedItem.ID;

                            //save to HD
                            ThreePartWriteCallback(230, (byte)SetupTableMapPage1.OilTemperature2SensorTypeID, (byte)App.SharedConnectedDevice.SetupTableData.OilTemperature2SensorTypeID, false);
                            //reset button visibility
                            BuildMenuCallback();
                        }
                        else
                        {
                            //disable handling
                            handleSelection = false;

                            //revert back to original selection 
                            var list = (List<Models.PickerControlItem>)oilTemperatureSensorComboBox.ItemsSource;
                            // The picker is put back to the type still held in the setup table.
                            // Its SelectedIndexChanged is absorbed by handleSelection.
                            oilTemperatureSensorComboBox.SelectedItem = list.Where(i => i.ID == App.SharedConnectedDevice.SetupTableData.OilTemperature2SensorTypeID).FirstOrDefault();
                        }

                        //setup layout based on sensor values
                        setOilTempSensorLayout();
                    });
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void closeOilCalibration_Tapped(object sender, EventArgs e)
        {
            try
            {
                //hide calibration dialog
                oilCalibrationDialog.IsVisible = false;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void oilCalibrationValveNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    //bind calibration value to setup table
                    App.SharedConnectedDevice.SetupTableData.OilTemperature2CalibrationPercentage = Convert.ToInt32(oilCalibrationValveNumericUpDown.Value);
                    // Every step is written to the device at once and the value is cast to byte.
                    // The Done and close buttons therefore only hide the dialog, and there is
                    // nothing left to commit.
                    ThreePartWriteCallback(230, (byte)SetupTableMapPage2.OilTemperature2CalibrationPercentage, (byte)App.SharedConnectedDevice.SetupTableData.OilTemperature2CalibrationPercentage, false);
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void doneOilCalibration_Tapped(object sender, EventArgs e)
        {
            try
            {
                //hide calibration dialog
                oilCalibrationDialog.IsVisible = false;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void flashWrite_Tapped(object sender, EventArgs e)
        {
            FlashWriteCallback();
        }

        private void OfflineMode_Clicked(object sender, EventArgs e)
        {
            try
            {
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
