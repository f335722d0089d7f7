/*
 * Shows an ignition timing setup page whose controls are filled from the shared connected device's
 * setup values and bounded by its limit table. The constructor stores four callbacks, binds the
 * view model, sets the column widths and queues buildPage on the main thread. While the page is
 * visible, a "ReloadPage" message clears loadCompleted and queues buildPage again. buildPage
 * applies one rule to each setting: both limits at 255 hide the control, equal limits lock it, and
 * otherwise the limits become its range; pickers offer only the items whose IDs fall inside the
 * limits. OnSizeAllocated and UpdateLayout switch the view model's column widths and alignment
 * between landscape and portrait.
 */
using MyApp.Helpers;
using System;
using System.Linq;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using MyApp.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MyApp.Models;
using System.Collections.Generic;

namespace MyApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TimingPage : ContentPage
    {
        /// <summary>
        /// Last size seen by OnSizeAllocated. It is compared there so that UpdateLayout runs only
        /// when the size really changes; before the first allocation it holds what the constructor
        /// read from Width and Height.
        /// </summary>
        private double width = 0;
        private double height = 0;
        /// <summary>
        /// Cleared when a reload message arrives and set again only when buildPage finishes without
        /// an exception, so it stays false after a failed build.
        /// </summary>
        bool loadCompleted = false;
        bool handleSelection = true;
        /// <summary>
        /// Callbacks taken from the constructor arguments and kept for the page's lifetime;
        /// ThreePartWriteCallback takes three byte arguments.
        /// </summary>
        Action FlashWriteCallback;
        Action<byte, byte, byte> ThreePartWriteCallback;
        Action ExitCallback;
        Action OfflineModeCallback;

        public TimingPage(Action flashWriteCallback, Action<byte, byte, byte> threePartWriteCallback, BaseViewModel vm, Action exitCallback, 
            Action offlineModeCallback)
        {
            // Any exception thrown during setup is sent to App Center and swallowed, so the page
            // can still be returned with only part of its setup done.
            try
            {
                InitializeComponent();

                FlashWriteCallback = flashWriteCallback;
                ThreePartWriteCallback = threePartWriteCallback;
                ExitCallback = exitCallback;
                OfflineModeCallback = offlineModeCallback;

                // The page has not been laid out yet at this point, so these are only starting
                // values; OnSizeAllocated replaces them once a real size arrives.
                width = Width;
                height = Height;

                // Must come before UpdateLayout, which casts BindingContext to BaseViewModel and
                // writes the column settings into it; with no context set, those writes would
                // throw inside UpdateLayout's own catch.
                BindingContext = vm;
                UpdateLayout();


                // Queued rather than called directly, so buildPage runs after the constructor has
                // returned and on the main thread, where the controls may be changed.
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Runs on main thread
                    buildPage();
                });
            }
            catch (Exception ex)
            {
                // Only reports the error; if the failure came before the queueing step, buildPage
                // is never scheduled by the constructor.
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Subscribes each time the page appears, and OnDisappearing removes the subscription, so
        /// the handler reacts to "ReloadPage" from any sender only while the page is on screen.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Subscribe to ReloadPage messaging center event.
            MessagingCenter.Subscribe<object, object>(this, "ReloadPage", (sender, args) =>
            {
                // Marks the page as not loaded before the rebuild; the message may arrive off the
                // main thread, so the rebuild is queued onto it.
                loadCompleted = false;
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Runs on main thread
                    buildPage();
                });
            });
        }

        protected override void OnDisappearing()
        {
            try
            {
                // Removes only this page's "ReloadPage" subscription; any failure is reported and
                // ignored, so leaving the page carries on.
                MessagingCenter.Unsubscribe<object, object>(this, "ReloadPage");
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }


        /// <summary>
        /// Called by the layout system, possibly many times with the same size. Checking against
        /// the stored width and height keeps UpdateLayout from running again when nothing changed.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            try
            {
                base.OnSizeAllocated(width, height);
                // For example, turning a 400 by 800 page into 800 by 400 updates both fields and
                // switches the view model to the landscape columns.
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
        /// Chooses the column sizes from the page's shape. Wider than tall gives name 200, value
        /// 100 and start alignment; anything else, including a square page, gives 115, 50 and
        /// centred values. The results are written to the view model, not to controls.
        /// </summary>
        void UpdateLayout()
        {
            try
            {
                // If BindingContext is not a BaseViewModel the cast throws, and if it is null the
                // first assignment throws; both are reported by the catch below and leave the
                // column settings unchanged.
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
        /// Reads App.SharedConnectedDevice each time it runs, so a rebuild shows the device's
        /// current tables. Each numeric setting follows one rule: both limits at 255 hide the
        /// control; otherwise the stored value is shown, equal limits disable the control and leave
        /// its range untouched, and different limits become its Minimum and Maximum. For example,
        /// limits 10 and 40 give a range of 10 to 40, while 20 and 20 show the value but lock it.
        /// </summary>
        public void buildPage()
        {
            try
            {
                //---------------------------------- MAXIMUM TRAILING DEGREES ------------------------------------------

                if (App.SharedConnectedDevice.LimitTableData.MaxTrailingDegreesMin == (double)255 && App.SharedConnectedDevice.LimitTableData.MaxTrailingDegreesMax == (double)255)
                {
                    maximumTrailingNumericUpDown.IsVisible = false;
                }
                else if (App.SharedConnectedDevice.SetupTableData.EngineType == (byte)1)
                {
                    // Offered only for EngineType 1; any other engine type hides it even when its
                    // limits are valid.
                    maximumTrailingNumericUpDown.IsVisible = true;
                    maximumTrailingNumericUpDown.Value = (double)App.SharedConnectedDevice.SetupTableData.MaxTrailingDegrees;

                    if (App.SharedConnectedDevice.LimitTableData.MaxTrailingDegreesMin == App.SharedConnectedDevice.LimitTableData.MaxTrailingDegreesMax)
                        maximumTrailingNumericUpDown.IsEnabled = false;
                    else
                    {
                        maximumTrailingNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.MaxTrailingDegreesMin;
                        maximumTrailingNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.MaxTrailingDegreesMax;
                    }
                }
                else
                {
                    maximumTrailingNumericUpDown.IsVisible = false;
                }



                //----------------------------------------- MAXIMUM TIMING ---------------------------------------------

                if (App.SharedConnectedDevice.LimitTableData.MaximumTimingMin == 255 && App.SharedConnectedDevice.LimitTableData.MaximumTimingMax == 255)
                {
                    maximumTimingNumericUpDown.IsVisible = false;

                }
                else
                {

                    // Shown as stored, with no scaling, unlike the charge times and the split
                    // below.
                    maximumTimingNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.MaximumTiming;

                    if (App.SharedConnectedDevice.LimitTableData.MaximumTimingMin == App.SharedConnectedDevice.LimitTableData.MaximumTimingMax)
                        maximumTimingNumericUpDown.IsEnabled = false;
                    else
                    {
                        maximumTimingNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.MaximumTimingMin;
                        maximumTimingNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.MaximumTimingMax;
                    }

                }

                //----------------------------------------- COIL MINIMUM CHARGE TIME ---------------------------------------------

                if (App.SharedConnectedDevice.LimitTableData.CoilChargeTimeLowMin == 255 && App.SharedConnectedDevice.LimitTableData.CoilChargeTimeLowMax == 255)
                {
                    coilMinimumChargeTimeNumericUpDown.IsVisible = false;
                }
                else
                {
                    // The stored charge time is kept in tenths, so it is divided by 10 for
                    // display; a stored 35 shows as 3.5. The limit table already holds the
                    // Minimum and Maximum below in tenths (DeviceHelper scales them).
                    coilMinimumChargeTimeNumericUpDown.Value = Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.CoilChargeTimeLow) / 10;

                    if (App.SharedConnectedDevice.LimitTableData.CoilChargeTimeLowMin == App.SharedConnectedDevice.LimitTableData.CoilChargeTimeLowMax)
                        coilMinimumChargeTimeNumericUpDown.IsEnabled = false;
                    else
                    {
                        coilMinimumChargeTimeNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.CoilChargeTimeLowMin;
                        coilMinimumChargeTimeNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.CoilChargeTimeLowMax;
                    }
                }

                //----------------------------------------- COIL MAXIMUM CHARGE TIME ---------------------------------------------

                if (App.SharedConnectedDevice.LimitTableData.CoilChargeTimeHighMin == 255 && App.SharedConnectedDevice.LimitTableData.CoilChargeTimeHighMax == 255)
                {
                    coilMaximumChargeTimeNumericUpDown.IsVisible = false;
                }
                else
                {
                    // Uses the same tenths scaling as the minimum charge time: a stored 42 shows
                    // as 4.2.
                    coilMaximumChargeTimeNumericUpDown.Value = Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.CoilChargeTimeHigh) / 10;

                    if (App.SharedConnectedDevice.LimitTableData.CoilChargeTimeHighMin == App.SharedConnectedDevice.LimitTableData.CoilChargeTimeHighMax)
                        coilMaximumChargeTimeNumericUpDown.IsEnabled = false;
                    else
                    {
                        coilMaximumChargeTimeNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.CoilChargeTimeHighMin;
                        coilMaximumChargeTimeNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.CoilChargeTimeHighMax;
                    }
                }

                // The vacuum timing split follows the same hide, lock or range rule as the
                // settings above.
                if (App.SharedConnectedDevice.LimitTableData.TimingGraphSplitMin == 255 && App.SharedConnectedDevice.LimitTableData.TimingGraphSplitMax == 255)
                {
                    vacuumTimingSplitNumericUpDown.IsVisible = false;
                }
                else
                {
                    // The stored split is in hundreds of RPM, so a stored 25 shows as 2500 RPM.
                    // The limit table already holds the limits below in RPM.
                    vacuumTimingSplitNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.TimingGraphSplit * 100;

                    if (App.SharedConnectedDevice.LimitTableData.TimingGraphSplitMin == App.SharedConnectedDevice.LimitTableData.TimingGraphSplitMax)
                        vacuumTimingSplitNumericUpDown.IsEnabled = false;
                    else
                    {
                        vacuumTimingSplitNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.TimingGraphSplitMin;
                        vacuumTimingSplitNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.TimingGraphSplitMax;
                    }
                }

                if (App.SharedConnectedDevice.LimitTableData.IgnitionTimingAdjustmentMin == 255 && App.SharedConnectedDevice.LimitTableData.IgnitionTimingAdjustmentMax == 255)
                {
                    altitudeCompNumericUpDown.IsVisible = false;
                }
                else
                {
                    // The adjustment is shown as stored, without scaling.
                    altitudeCompNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.IgnitionTimingAdjustment;

                    if (App.SharedConnectedDevice.LimitTableData.IgnitionTimingAdjustmentMin == App.SharedConnectedDevice.LimitTableData.IgnitionTimingAdjustmentMax)
                        altitudeCompNumericUpDown.IsEnabled = false;
                    else
                    {
                        altitudeCompNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.IgnitionTimingAdjustmentMin;
                        altitudeCompNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.IgnitionTimingAdjustmentMax;
                    }

                    // Called only when the altitude control is shown; a hidden control skips it.
                    SetAltitudeSensorLayout();
                }

                // Gear teeth and the timing sensor are shown as stored and follow the same hide,
                // lock or range rule.
                if (App.SharedConnectedDevice.LimitTableData.GearTeethMin == 255 && App.SharedConnectedDevice.LimitTableData.GearTeethMax == 255)
                {
                    crankAngleSensorGearTeethNumericUpDown.IsVisible = false;
                }
                else
                {
                    crankAngleSensorGearTeethNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.GearTeeth;

                    if (App.SharedConnectedDevice.LimitTableData.GearTeethMin == App.SharedConnectedDevice.LimitTableData.GearTeethMax)
                        crankAngleSensorGearTeethNumericUpDown.IsEnabled = false;
                    else
                    {
                        crankAngleSensorGearTeethNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.GearTeethMin;
                        crankAngleSensorGearTeethNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.GearTeethMax;
                    }
                }

                if (App.SharedConnectedDevice.LimitTableData.TimingSensorMin == 255 && App.SharedConnectedDevice.LimitTableData.TimingSensorMax == 255)
                {
                    crankAngleSensorTimingSensorNumericUpDown.IsVisible = false;
                }
                else
                {
                    crankAngleSensorTimingSensorNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.TimingSensor;

                    if (App.SharedConnectedDevice.LimitTableData.TimingSensorMin == App.SharedConnectedDevice.LimitTableData.TimingSensorMax)
                        crankAngleSensorTimingSensorNumericUpDown.IsEnabled = false;
                    else
                    {
                        crankAngleSensorTimingSensorNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.TimingSensorMin;
                        crankAngleSensorTimingSensorNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.TimingSensorMax;
                    }
                }

                if (App.SharedConnectedDevice.LimitTableData.TimeTuningModeMin == 255 && App.SharedConnectedDevice.LimitTableData.TimeTuningModeMax == 255)
                {
                    timingCalculationTypeComboBox.IsVisible = false;
                }
                else
                {
                    // The IDs are the values kept in TimeTuningMode; before the list is shown it
                    // is cut down to the IDs inside the limit range.
                    List<PickerControlItem> timingCalculationTypeItemsSource = new List<PickerControlItem>
                    {
                            new PickerControlItem(0, "Graph MAP"),
                            new PickerControlItem(1, "Graph MAP &TPS"),
                            new PickerControlItem(2, "Matrix MAP"),
                            new PickerControlItem(3, "Matrix TPS"),
                            new PickerControlItem(4, "Graph MAP & Matrix TPS")
                    };

                    // The loop walks the original list while the variable is pointed at a new
                    // filtered copy each time, so no list is changed during the loop. With limits
                    // 1 and 3, IDs 0 and 4 are dropped, leaving 1, 2 and 3.
                    foreach (var item in timingCalculationTypeItemsSource)
                    {
                        if (item.ID < App.SharedConnectedDevice.LimitTableData.TimeTuningModeMin || item.ID > App.SharedConnectedDevice.LimitTableData.TimeTuningModeMax)
                        {
                            timingCalculationTypeItemsSource = timingCalculationTypeItemsSource.Where(t => t.ID != item.ID).ToList();
                        }
                    }

                    timingCalculationTypeComboBox.ItemsSource = timingCalculationTypeItemsSource;

                    timingCalculationTypeComboBox.ItemDisplayBinding = new Binding("Description");
                    // Items display their Description, and SelectedItem is bound to the ID path of
                    // the inherited BindingContext before the item is chosen below.
                    timingCalculationTypeComboBox.SetBinding(Picker.SelectedItemProperty, "ID");

                    // Selects the item whose ID matches the stored mode; if the stored value was
                    // filtered out or is unknown, the first remaining item is chosen instead. If
                    // no item survives the filter, indexing the empty list throws and the outer
                    // catch ends the build there.
                    PickerControlItem timingCalcType = timingCalculationTypeItemsSource.Where(i => i.ID == App.SharedConnectedDevice.SetupTableData.TimeTuningMode).FirstOrDefault();
                    if (timingCalcType != null)
                    {
                        timingCalculationTypeComboBox.SelectedItem = timingCalcType;
                    }
                    else
                    {
                        timingCalculationTypeComboBox.SelectedItem = timingCalculationTypeItemsSource[0];
                    }

                    // CompareTo returning 0 means the limits are equal, leaving a single choice
                    // that the user cannot change.
                    if (App.SharedConnectedDevice.LimitTableData.TimeTuningModeMin.CompareTo(App.SharedConnectedDevice.LimitTableData.TimeTuningModeMax) == 0)
                    {
                        timingCalculationTypeComboBox.IsEnabled = false;
                    }
                }

                if (App.SharedConnectedDevice.LimitTableData.CoilPackCombinationTypeIDMin == 255 && App.SharedConnectedDevice.LimitTableData.CoilPackCombinationTypeIDMax == 255)
                {
                    coilCombinationTypeComboBox.IsVisible = false;

                }
                else
                {
                    // Built, filtered and selected the same way as the timing calculation list,
                    // but against the coil pack combination limits.
                    List<PickerControlItem> coilCombinationTypeItemsSource = new List<PickerControlItem>
                    {
                            new PickerControlItem(0, "Dual Distributor"),
                            new PickerControlItem(1, "Single Distributor"),
                            new PickerControlItem(2, "Wasted Spark Coil Pack"),
                            new PickerControlItem(3, "Wasted Spark Coil Per Cylinder"),
                            new PickerControlItem(4, "Full Sequential")
                    };

                    foreach (var item in coilCombinationTypeItemsSource)
                    {
                        if (item.ID < App.SharedConnectedDevice.LimitTableData.CoilPackCombinationTypeIDMin || item.ID > App.SharedConnectedDevice.LimitTableData.CoilPackCombinationTypeIDMax)
                        {
                            coilCombinationTypeItemsSource = coilCombinationTypeItemsSource.Where(t => t.ID != item.ID).ToList();
                        }
                    }

                    coilCombinationTypeComboBox.ItemsSource = coilCombinationTypeItemsSource;

                    coilCombinationTypeComboBox.ItemDisplayBinding = new Binding("Description");
                    coilCombinationTypeComboBox.SetBinding(Picker.SelectedItemProperty, "ID");

                    // A stored ID outside the filtered list falls back to the first remaining
                    // item; for example, stored 4 with limits 0 to 2 selects Dual Distributor.
                    PickerControlItem coilPackCombinationType = coilCombinationTypeItemsSource.Where(i => i.ID == App.SharedConnectedDevice.SetupTableData.CoilPackCombinationTypeID).FirstOrDefault();
                    if (coilPackCombinationType != null)
                    {
                        coilCombinationTypeComboBox.SelectedItem = coilPackCombinationType;
                    }
                    else
                    {
                        coilCombinationTypeComboBox.SelectedItem = coilCombinationTypeItemsSource[0];
                    }

                    if (App.SharedConnectedDevice.LimitTableData.CoilPackCombinationTypeIDMin.CompareTo(App.SharedConnectedDevice.LimitTableData.CoilPackCombinationTypeIDMax) == 0)
                    {
                        coilCombinationTypeComboBox.IsEnabled = false;
                    }
                }

                if (App.SharedConnectedDevice.LimitTableData.IgnitionCoilTypeMin == 255 && App.SharedConnectedDevice.LimitTableData.IgnitionCoilTypeMax == 255)
                {
                    coilDriverTriggerTypeComboBox.IsVisible = false;
                }
                else if (App.SharedConnectedDevice.LimitTableData.IgnitionCoilTypeMin.CompareTo(App.SharedConnectedDevice.LimitTableData.IgnitionCoilTypeMax) == 0 && App.SharedConnectedDevice.LimitTableData.IgnitionCoilTypeMin.CompareTo(0) == 0)
                {
                    // Both limits at 0 also hide the picker, because its items start at ID 1 and
                    // the filter would otherwise leave it empty.
                    coilDriverTriggerTypeComboBox.IsVisible = false;
                }
                else
                {
                    // Only IDs 1 and 2 exist here; limits of 1 and 1 keep just the basic coil item
                    // and lock the picker below.
                    List<PickerControlItem> coilDrivetrigggerTypeItemsSource = new List<PickerControlItem>
                    {
                            new PickerControlItem(1, "Basic Coil – Use Coil Negative Drivers"),
                            new PickerControlItem(2, "Smart Coil – Use Positive Drivers")
                    };

                    foreach (var item in coilDrivetrigggerTypeItemsSource)
                    {
                        if (item.ID < App.SharedConnectedDevice.LimitTableData.IgnitionCoilTypeMin || item.ID > App.SharedConnectedDevice.LimitTableData.IgnitionCoilTypeMax)
                        {
                            coilDrivetrigggerTypeItemsSource = coilDrivetrigggerTypeItemsSource.Where(t => t.ID != item.ID).ToList();
                        }
                    }

                    coilDriverTriggerTypeComboBox.ItemsSource = coilDrivetrigggerTypeItemsSource;

                    coilDriverTriggerTypeComboBox.ItemDisplayBinding = new Binding("Description");
                    coilDriverTriggerTypeComboBox.SetBinding(Picker.SelectedItemProperty, "ID");

                    PickerControlItem coilDriverTriggerLevelType = coilDrivetrigggerTypeItemsSource.Where(i => i.ID == App.SharedConnectedDevice.SetupTableData.IgnitionCoilType).FirstOrDefault();
                    if (coilDriverTriggerLevelType != null)
                    {
                        coilDriverTriggerTypeComboBox.SelectedItem = coilDriverTriggerLevelType;
                    }
                    else
                    {
                        coilDriverTriggerTypeComboBox.SelectedItem = coilDrivetrigggerTypeItemsSource[0];
                    }

                    if (App.SharedConnectedDevice.LimitTableData.IgnitionCoilTypeMin.CompareTo(App.SharedConnectedDevice.LimitTableData.IgnitionCoilTypeMax) == 0)
                    {
                        coilDriverTriggerTypeComboBox.IsEnabled = false;
                    }
                }

                // Each coil output label is passed with its pin index to
                // DeviceHelper.DetermeGPDriverOutput only when the index is above zero; otherwise
                // the label is hidden. The eight blocks are independent, so any mix of used and
                // unused outputs is handled.
                if (App.SharedConnectedDevice.SetupTableData.Coil1PinIndex > 0)
                    DeviceHelper.DetermeGPDriverOutput(App.SharedConnectedDevice.SetupTableData.Coil1PinIndex, coilDriverOutput1PinIndexLabel);
                else
                    coilDriverOutput1PinIndexLabel.IsVisible = false;

                if (App.SharedConnectedDevice.SetupTableData.Coil2PinIndex > 0)
                    DeviceHelper.DetermeGPDriverOutput(App.SharedConnectedDevice.SetupTableData.Coil2PinIndex, coilDriverOutput2PinIndexLabel);
                else
                    coilDriverOutput2PinIndexLabel.IsVisible = false;

                if (App.SharedConnectedDevice.SetupTableData.Coil3PinIndex > 0)
                    DeviceHelper.DetermeGPDriverOutput(App.SharedConnectedDevice.SetupTableData.Coil3PinIndex, coilDriverOutput3PinIndexLabel);
                else
                    coilDriverOutput3PinIndexLabel.IsVisible = false;

                if (App.SharedConnectedDevice.SetupTableData.Coil4PinIndex > 0)
                    DeviceHelper.DetermeGPDriverOutput(App.SharedConnectedDevice.SetupTableData.Coil4PinIndex, coilDriverOutput4PinIndexLabel);
                else
                    coilDriverOutput4PinIndexLabel.IsVisible = false;

                if (App.SharedConnectedDevice.SetupTableData.Coil5PinIndex > 0)
                    DeviceHelper.DetermeGPDriverOutput(App.SharedConnectedDevice.SetupTableData.Coil5PinIndex, coilDriverOutput5PinIndexLabel);
                else
                    coilDriverOutput5PinIndexLabel.IsVisible = false;

                if (App.SharedConnectedDevice.SetupTableData.Coil6PinIndex > 0)
                    DeviceHelper.DetermeGPDriverOutput(App.SharedConnectedDevice.SetupTableData.Coil6PinIndex, coilDriverOutput6PinIndexLabel);
                else
                    coilDriverOutput6PinIndexLabel.IsVisible = false;

                if (App.SharedConnectedDevice.SetupTableData.Coil7PinIndex > 0)
                    DeviceHelper.DetermeGPDriverOutput(App.SharedConnectedDevice.SetupTableData.Coil7PinIndex, coilDriverOutput7PinIndexLabel);
                else
                    coilDriverOutput7PinIndexLabel.IsVisible = false;

                if (App.SharedConnectedDevice.SetupTableData.Coil8PinIndex > 0)
                    DeviceHelper.DetermeGPDriverOutput(App.SharedConnectedDevice.SetupTableData.Coil8PinIndex, coilDriverOutput8PinIndexLabel);
                else
                    coilDriverOutput8PinIndexLabel.IsVisible = false;

                // Reached only if every step above ran without throwing.
                loadCompleted = true;
            }
            catch (Exception ex)
            {
                // Any failure stops the build at that point: controls after it keep their earlier
                // state and loadCompleted stays false.
                Crashes.TrackError(ex);
            }
        }
    }
}
