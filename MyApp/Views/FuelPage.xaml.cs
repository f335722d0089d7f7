/*
 * Fills the fuel settings page from the connected device's two tables.
 * `App.SharedConnectedDevice.LimitTableData` decides whether each control is hidden, locked or
 * given a range, and `SetupTableData` supplies the value each one shows. `buildPage` first makes
 * every listed control visible and enabled, then works through them in a fixed order, scaling
 * stored integers to display units as it goes. It fills the pickers from fixed ID lists cut down
 * to the allowed ID range. It ends with the per-injector trim values and driver-output labels. Any
 * exception stops the build part-way and is reported through App Center `Crashes`, and
 * `loadCompleted` is not set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MyApp.Helpers;
using MyApp.Models;
using Xamarin.Forms;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms.Xaml;

namespace MyApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FuelPage : ContentPage
    {
        /// <summary>
        /// Rebuilds every fuel control from the current device tables and can be called again for a
        /// new device, because it resets visibility and enabled state first. For most controls it
        /// follows the same rule. If both the limit min and max are 255, the control is hidden. If
        /// min equals max, it shows the stored value but is disabled. Otherwise it shows the value
        /// and takes min and max as its range. Both tables on `App.SharedConnectedDevice` must be
        /// loaded before the call; a missing one throws into the catch below.
        /// </summary>
        public void buildPage()
        {
            // A single try wraps the whole build, so the first failing step skips everything after
            // it. Controls already handled keep their new state, and the rest keep the reset state
            // set just below.
            try
            {
                // Visibility and enabled state are restored first, so a reload does not keep
                // controls hidden or locked by the previous device's limits.
                fuelStartEnrichmentNumericUpDown.IsVisible = true;
                fuelStartEnrichmentNumericUpDown.IsEnabled = true;
                fuelMaximumFuelingNumericUpDown.IsVisible = true;
                fuelMaximumFuelingNumericUpDown.IsEnabled = true;
                fuelStartPrimePulseNumericUpDown.IsVisible = true;
                fuelStartPrimePulseNumericUpDown.IsEnabled = true;
                fuelVacuumFuelCutOffNumericUpDown.IsVisible = true;
                fuelVacuumFuelCutOffNumericUpDown.IsEnabled = true;
                fuelRPMFuelCutOffNumericUpDown.IsVisible = true;
                fuelRPMFuelCutOffNumericUpDown.IsEnabled = true;
                fuelInjectionTeethNumericUpDown.IsVisible = true;
                fuelInjectionTeethNumericUpDown.IsEnabled = true;
                fuelTPSGainNumericUpDown.IsVisible = true;
                fuelTPSGainNumericUpDown.IsEnabled = true;
                fuelRatioNumericUpDown.IsVisible = true;
                fuelRatioNumericUpDown.IsEnabled = true;
                fuelOffsetNumericUpDown.IsVisible = true;
                fuelOffsetNumericUpDown.IsEnabled = true;
                acceleratorPumpTypeComboBox.IsVisible = true;
                acceleratorPumpTypeComboBox.IsEnabled = true;
                acceleratorVacuumPumpEnrichmentNumericUpDown.IsVisible = true;
                acceleratorVacuumPumpEnrichmentNumericUpDown.IsEnabled = true;
                acceleratorPumpVacuumSensitivityNumericUpDown.IsVisible = true;
                acceleratorPumpVacuumSensitivityNumericUpDown.IsEnabled = true;
                acceleratorPumpVacuumMaxRPMNumericUpDown.IsVisible = true;
                acceleratorPumpVacuumMaxRPMNumericUpDown.IsEnabled = true;
                acceleratorPumpVacuumStrokesNumericUpDown.IsVisible = true;
                acceleratorPumpVacuumStrokesNumericUpDown.IsEnabled = true;
                acceleratorPumpTPSEnrichmentNumericUpDown.IsVisible = true;
                acceleratorPumpTPSEnrichmentNumericUpDown.IsEnabled = true;
                acceleratorPumpTPSSensitivityNumericUpDown.IsVisible = true;
                acceleratorPumpTPSSensitivityNumericUpDown.IsEnabled = true;
                acceleratorPumpTPSMaxRPMNumericUpDown.IsVisible = true;
                acceleratorPumpTPSMaxRPMNumericUpDown.IsEnabled = true;
                acceleratorPumpTPSStrokesNumericUpDown.IsVisible = true;
                acceleratorPumpTPSStrokesNumericUpDown.IsEnabled = true;
                injectionTypeComboBox.IsVisible = true;
                injectionTypeComboBox.IsEnabled = true;
                throttleSelectionTypeComboBox.IsVisible = true;
                throttleSelectionTypeComboBox.IsEnabled = true;
                fuelCalculationTypeComboBox.IsVisible = true;
                fuelCalculationTypeComboBox.IsEnabled = true;
                injectorTrimCountNumericUpDown.IsVisible = true;
                injectorTrimCountNumericUpDown.IsEnabled = true;
                injectorsGroupBox.IsVisible = true;

                // Both bounds equal to 255 is the marker for a setting this device lacks. One
                // bound at 255 with the other different does not count, and it falls through to
                // the range branch.
                if (App.SharedConnectedDevice.LimitTableData.StartEnrichmentMin == 255 &&
                    App.SharedConnectedDevice.LimitTableData.StartEnrichmentMax == 255)
                {
                    // Only visibility changes here. The control's value and range stay as the last
                    // build left them, because nothing below touches them once it is hidden.
                    fuelStartEnrichmentNumericUpDown.IsVisible = false;
                }
                else
                {
                    fuelStartEnrichmentNumericUpDown.Value = Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.StartEnrichment) / 10;
                    // Equal bounds mean the device allows exactly one value. For example, min 20
                    // and max 20 locks the control while still showing the stored value read
                    // above.
                    if (App.SharedConnectedDevice.LimitTableData.StartEnrichmentMin ==
                        App.SharedConnectedDevice.LimitTableData.StartEnrichmentMax)
                    {
                        // In the locked case `Minimum` and `Maximum` are not set, so they keep
                        // whatever an earlier build or the page markup gave them.
                        fuelStartEnrichmentNumericUpDown.IsEnabled = false;
                    }
                    else
                    {

                        // The range is copied from the limit table as it stands, with no division
                        // by 10, while the value above was divided by 10.
                        fuelStartEnrichmentNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.StartEnrichmentMin;
                        fuelStartEnrichmentNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.StartEnrichmentMax;
                    }
                }

                // Same three-way rule as start enrichment: both bounds at 255 hide the control,
                // equal bounds lock it, and otherwise the limits become its range.
                if (App.SharedConnectedDevice.LimitTableData.MaxFuelingMin == 255 && App.SharedConnectedDevice.LimitTableData.MaxFuelingMax == 255)
                {
                    fuelMaximumFuelingNumericUpDown.IsVisible = false;
                }
                else
                {
                    // Stored in tenths like start enrichment, so a stored 80 shows as 8.0.
                    fuelMaximumFuelingNumericUpDown.Value = Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.MaxFueling) / 10;

                    // Equal maximum-fueling bounds lock the control at the value just shown,
                    // without changing its range.
                    if (App.SharedConnectedDevice.LimitTableData.MaxFuelingMin ==
                        App.SharedConnectedDevice.LimitTableData.MaxFuelingMax)
                    {
                        fuelMaximumFuelingNumericUpDown.IsEnabled = false;
                    }
                    else
                    {
                        // The limit bounds are applied unscaled, exactly as the limit table holds
                        // them.
                        fuelMaximumFuelingNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.MaxFuelingMin;
                        fuelMaximumFuelingNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.MaxFuelingMax;
                    }
                }

                // The prime pulse setting uses the same hide, lock or range rule, keyed on its own
                // millisecond limits.
                if (App.SharedConnectedDevice.LimitTableData.StartPrimePulseMillisecondsMin == 255 &&
                    App.SharedConnectedDevice.LimitTableData.StartPrimePulseMillisecondsMax == 255)
                {
                    fuelStartPrimePulseNumericUpDown.IsVisible = false;
                }
                else
                {
                    // No scaling for the prime pulse: the stored milliseconds are shown as they
                    // are.
                    fuelStartPrimePulseNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.StartPrimePulseMilliseconds;

                    // Equal prime-pulse bounds lock the control with its stored value in place.
                    if (App.SharedConnectedDevice.LimitTableData.StartPrimePulseMillisecondsMin ==
                        App.SharedConnectedDevice.LimitTableData.StartPrimePulseMillisecondsMax)
                    {
                        fuelStartPrimePulseNumericUpDown.IsEnabled = false;
                    }
                    else
                    {
                        fuelStartPrimePulseNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.StartPrimePulseMillisecondsMin;
                        fuelStartPrimePulseNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.StartPrimePulseMillisecondsMax;
                    }
                }

                // The vacuum fuel cut-off follows the same 255 and equal-bounds rules as the
                // controls above it.
                if (App.SharedConnectedDevice.LimitTableData.FuelCutOffVacuumMin == 255 && App.SharedConnectedDevice.LimitTableData.FuelCutOffVacuumMax == 255)
                {
                    fuelVacuumFuelCutOffNumericUpDown.IsVisible = false;
                }
                else
                {
                    fuelVacuumFuelCutOffNumericUpDown.Value = Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.FuelCutOffVacuum) / 100;
                    if (App.SharedConnectedDevice.LimitTableData.FuelCutOffVacuumMin ==
                        App.SharedConnectedDevice.LimitTableData.FuelCutOffVacuumMax)
                    {
                        fuelVacuumFuelCutOffNumericUpDown.IsEnabled = false;
                    }
                    else
                    {
                        fuelVacuumFuelCutOffNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.FuelCutOffVacuumMin;
                        fuelVacuumFuelCutOffNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.FuelCutOffVacuumMax;
                    }
                }
                
                // The RPM cut-off is hidden when both of its limits are 255, checked before
                // anything is read from the setup table.
                if (App.SharedConnectedDevice.LimitTableData.FuelCutOffRPMMin == 255 && App.SharedConnectedDevice.LimitTableData.FuelCutOffRPMMax == 255)
                {
                    fuelRPMFuelCutOffNumericUpDown.IsVisible = false;
                }
                else
                {
                    // Stored in hundreds of RPM; a stored 65 shows as 6500. The limit table already
                    // holds RPM, the same scale as the displayed value.
                    fuelRPMFuelCutOffNumericUpDown.Value =  App.SharedConnectedDevice.SetupTableData.FuelCutOffRPM * 100;

                    // Equal RPM bounds lock the control at the scaled value just set.
                    if (App.SharedConnectedDevice.LimitTableData.FuelCutOffRPMMin ==
                        App.SharedConnectedDevice.LimitTableData.FuelCutOffRPMMax)
                    {
                        fuelRPMFuelCutOffNumericUpDown.IsEnabled = false;
                    }
                    else
                    {
                        fuelRPMFuelCutOffNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.FuelCutOffRPMMin;
                        fuelRPMFuelCutOffNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.FuelCutOffRPMMax;
                    }
                }

                // The injection-teeth count uses the same hide, lock or range pattern.
                if (App.SharedConnectedDevice.LimitTableData.InjectionTeethMin == 255 && App.SharedConnectedDevice.LimitTableData.InjectionTeethMax == 255)
                {
                    fuelInjectionTeethNumericUpDown.IsVisible = false;
                }
                else
                {
                    // Teeth are shown unscaled, one for one with the stored count.
                    fuelInjectionTeethNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.InjectionTeeth;

                    if (App.SharedConnectedDevice.LimitTableData.InjectionTeethMin ==
                        App.SharedConnectedDevice.LimitTableData.InjectionTeethMax)
                    {
                        fuelInjectionTeethNumericUpDown.IsEnabled = false;
                    }
                    else
                    {
                        fuelInjectionTeethNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.InjectionTeethMin;
                        fuelInjectionTeethNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.InjectionTeethMax;
                    }
                }

                // The TPS gain uses the same hide, lock or range pattern.
                if (App.SharedConnectedDevice.LimitTableData.TPSGainMin == 255 && App.SharedConnectedDevice.LimitTableData.TPSGainMax == 255)
                {
                    fuelTPSGainNumericUpDown.IsVisible = false;
                }
                else
                {
                    // Gain is shown unscaled.
                    fuelTPSGainNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.TPSGain;

                    if (App.SharedConnectedDevice.LimitTableData.TPSGainMin ==
                        App.SharedConnectedDevice.LimitTableData.TPSGainMax)
                    {
                        fuelTPSGainNumericUpDown.IsEnabled = false;
                    }
                    else
                    {
                        fuelTPSGainNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.TPSGainMin;
                        fuelTPSGainNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.TPSGainMax;
                    }
                }

                // The injector ratio uses the same hide, lock or range pattern.
                if (App.SharedConnectedDevice.LimitTableData.InjectorRatioValueMin == 255 && App.SharedConnectedDevice.LimitTableData.InjectorRatioValueMax == 255)
                {
                    fuelRatioNumericUpDown.IsVisible = false;
                }
                else
                {
                    // The ratio is shown unscaled.
                    fuelRatioNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.InjectorRatioValue;

                    if (App.SharedConnectedDevice.LimitTableData.InjectorRatioValueMin ==
                        App.SharedConnectedDevice.LimitTableData.InjectorRatioValueMax)
                    {
                        fuelRatioNumericUpDown.IsEnabled = false;
                    }
                    else
                    {
                        fuelRatioNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.InjectorRatioValueMin;
                        fuelRatioNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.InjectorRatioValueMax;
                    }
                }

                // The fuel offset uses the same hide, lock or range pattern.
                if (App.SharedConnectedDevice.LimitTableData.FuelOffsetMin == 255 && App.SharedConnectedDevice.LimitTableData.FuelOffsetMax == 255)
                {
                    fuelOffsetNumericUpDown.IsVisible = false;
                }
                else
                {
                    // The offset is stored in tenths, so a stored 15 shows as 1.5.
                    fuelOffsetNumericUpDown.Value = Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.FuelOffset) / 10;

                    if (App.SharedConnectedDevice.LimitTableData.FuelOffsetMin ==
                        App.SharedConnectedDevice.LimitTableData.FuelOffsetMax)
                    {
                        fuelOffsetNumericUpDown.IsEnabled = false;
                    }
                    else
                    {
                        fuelOffsetNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.FuelOffsetMin;
                        fuelOffsetNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.FuelOffsetMax;
                    }
                }

                // The accelerator-pump type picker also gates every pump sub-control below: all of
                // them are set up only inside this else branch. When the type is marked absent
                // with 255 and 255, the sub-controls keep the visible and enabled state from the
                // reset at the top.
                if (App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTypeMin == 255 && App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTypeMax == 255)
                {
                    acceleratorPumpTypeComboBox.IsVisible = false;
                }
                else
                {
                    // Fixed ID list for the pump type. The IDs are the values compared with the
                    // limit range and with the stored setup value.
                    List<PickerControlItem> items = new List<PickerControlItem>
                    {
                        new PickerControlItem(0, "None"),
                        new PickerControlItem(1, "MAP"),
                        new PickerControlItem(2, "TPS"),
                        new PickerControlItem(3, "MAP & TPS")
                    };

                    // Drops every item whose ID lies outside the limit range. For example, min 1
                    // and max 2 leaves only MAP and TPS.
                    foreach (PickerControlItem item in items)
                    {
                        if (item.ID < App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTypeMin || item.ID > App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTypeMax)
                        {
                            // Reassigning `items` does not disturb the loop. `foreach` keeps
                            // walking the enumerator of the original list, each pass filters the
                            // latest list, and so the removals build up. Each lambda captures its
                            // own `item`, because a `foreach` variable is fresh on every pass.
                            items = items.Where(t => t.ID != item.ID).ToList();
                        }
                    }

                    // The picker gets the filtered list, so out-of-range choices never appear.
                    acceleratorPumpTypeComboBox.ItemsSource = items;
                    // Items are shown by their `Description` property rather than by `ToString`.
                    acceleratorPumpTypeComboBox.ItemDisplayBinding = new Binding("Description");
                    // Binds `SelectedItem` to the `ID` path of the page's binding context. The
                    // selection is then assigned directly just below from the setup table.
                    acceleratorPumpTypeComboBox.SetBinding(Picker.SelectedItemProperty, "ID");
                    
                    // Looks for the stored type among the remaining items only, so a stored ID
                    // outside the limit range finds no match.
                    PickerControlItem selectedItem = items.Where(i => i.ID ==
                        App.SharedConnectedDevice.SetupTableData.AcceleratorPumpType
                        ).FirstOrDefault();

                    // A null here means the stored ID was filtered out or is not in the list at
                    // all.
                    if (selectedItem != null)
                    {
                        acceleratorPumpTypeComboBox.SelectedItem = selectedItem;
                    }
                    else
                    {
                        // Falls back to the first remaining item. For example, a stored 3 with
                        // limits 0 to 2 shows None. This needs at least one ID inside the limit
                        // range, because an empty list makes this index throw into the catch.
                        acceleratorPumpTypeComboBox.SelectedItem = items[0];
                    }

                    // Equal bounds leave a single choice, so the picker is locked on it. Unlike
                    // the numeric controls, pickers have no range to set in the other case.
                    if (App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTypeMin ==
                        App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTypeMax)
                    {
                        acceleratorPumpTypeComboBox.IsEnabled = false;
                    }

                    // Set up acceleratorVacuumPumpEnrichmentNumericUpDown
                    if (App.SharedConnectedDevice.LimitTableData.AcceleratorPumpVacuumPercentageEnrichmentMin == 255 && App.SharedConnectedDevice.LimitTableData.AcceleratorPumpVacuumPercentageEnrichmentMax == 255)
                    {
                        // Hides only this pump sub-control; the pump type picker stays visible.
                        acceleratorVacuumPumpEnrichmentNumericUpDown.IsVisible = false;
                    }
                    else
                    {
                        // Stored in tenths, so a stored 50 shows as 5.0.
                        acceleratorVacuumPumpEnrichmentNumericUpDown.Value = Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.AcceleratorPumpVacuumPercentageEnrichment) / 10;
                        if (App.SharedConnectedDevice.LimitTableData.AcceleratorPumpVacuumPercentageEnrichmentMin ==
                        App.SharedConnectedDevice.LimitTableData.AcceleratorPumpVacuumPercentageEnrichmentMax)
                        {
                            acceleratorVacuumPumpEnrichmentNumericUpDown.IsEnabled = false;
                        }
                        else
                        {
                            acceleratorVacuumPumpEnrichmentNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.AcceleratorPumpVacuumPercentageEnrichmentMin;
                            acceleratorVacuumPumpEnrichmentNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.AcceleratorPumpVacuumPercentageEnrichmentMax;
                        }
                    }

                    // Set up acceleratorPumpVacuumSensitivityNumericUpDown
                    if (App.SharedConnectedDevice.LimitTableData.AcceleratorPumpVacuumSensitivityMin == 255 && App.SharedConnectedDevice.LimitTableData.AcceleratorPumpVacuumSensitivityMax == 255)
                    {
                        acceleratorPumpVacuumSensitivityNumericUpDown.IsVisible = false;
                    }
                    else
                    {
                        // The vacuum sensitivity is shown unscaled and follows the usual lock or
                        // range rule.
                        acceleratorPumpVacuumSensitivityNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.AcceleratorPumpVacuumSensitivity;

                        if (App.SharedConnectedDevice.LimitTableData.AcceleratorPumpVacuumSensitivityMin ==
                        App.SharedConnectedDevice.LimitTableData.AcceleratorPumpVacuumSensitivityMax)
                        {
                            acceleratorPumpVacuumSensitivityNumericUpDown.IsEnabled = false;
                        }
                        else
                        {
                            acceleratorPumpVacuumSensitivityNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.AcceleratorPumpVacuumSensitivityMin;
                            acceleratorPumpVacuumSensitivityNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.AcceleratorPumpVacuumSensitivityMax;
                        }
                    }

                    // Set up acceleratorPumpVacuumMaxRPMNumericUpDown
                    if (App.SharedConnectedDevice.LimitTableData.AcceleratorPumpVacuumMaxRPMMin == 255 && App.SharedConnectedDevice.LimitTableData.AcceleratorPumpVacuumMaxRPMMax == 255)
                    {
                        acceleratorPumpVacuumMaxRPMNumericUpDown.IsVisible = false;
                    }
                    else
                    {
                        // Stored in hundreds of RPM like the cut-off RPM, so a stored 45 shows as
                        // 4500. The range below is copied from the limit table as is.
                        acceleratorPumpVacuumMaxRPMNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.AcceleratorPumpVacuumMaxRPM * 100;

                        if (App.SharedConnectedDevice.LimitTableData.AcceleratorPumpVacuumMaxRPMMin ==
                        App.SharedConnectedDevice.LimitTableData.AcceleratorPumpVacuumMaxRPMMax)
                        {
                            acceleratorPumpVacuumMaxRPMNumericUpDown.IsEnabled = false;
                        }
                        else
                        {
                            acceleratorPumpVacuumMaxRPMNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.AcceleratorPumpVacuumMaxRPMMin;
                            acceleratorPumpVacuumMaxRPMNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.AcceleratorPumpVacuumMaxRPMMax;
                        }
                    }

                    // Set up acceleratorPumpVacuumStrokesNumericUpDown
                    if (App.SharedConnectedDevice.LimitTableData.AcceleratorPumpVacuumStrokesMin == 255 && App.SharedConnectedDevice.LimitTableData.AcceleratorPumpVacuumStrokesMax == 255)
                    {
                        acceleratorPumpVacuumStrokesNumericUpDown.IsVisible = false;
                    }
                    else
                    {
                        // The stroke count is shown unscaled.
                        acceleratorPumpVacuumStrokesNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.AcceleratorPumpVacuumStrokes;

                        if (App.SharedConnectedDevice.LimitTableData.AcceleratorPumpVacuumStrokesMin ==
                        App.SharedConnectedDevice.LimitTableData.AcceleratorPumpVacuumStrokesMax)
                        {
                            acceleratorPumpVacuumStrokesNumericUpDown.IsEnabled = false;
                        }
                        else
                        {
                            acceleratorPumpVacuumStrokesNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.AcceleratorPumpVacuumStrokesMin;
                            acceleratorPumpVacuumStrokesNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.AcceleratorPumpVacuumStrokesMax;
                        }
                    }

                    // Set up acceleratorPumpTPSEnrichmentNumericUpDown
                    if (App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTPSPercentageEnrichmentMin == 255 && App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTPSPercentageEnrichmentMax == 255)
                    {
                        acceleratorPumpTPSEnrichmentNumericUpDown.IsVisible = false;
                    }
                    else
                    {
                        // The TPS enrichment is stored in tenths like the vacuum enrichment, so a
                        // stored 50 shows as 5.0.
                        acceleratorPumpTPSEnrichmentNumericUpDown.Value = Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.AcceleratorPumpTPSPercentageEnrichment) / 10;
                        if (App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTPSPercentageEnrichmentMin ==
                        App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTPSPercentageEnrichmentMax)
                        {
                            acceleratorPumpTPSEnrichmentNumericUpDown.IsEnabled = false;
                        }
                        else
                        {
                            acceleratorPumpTPSEnrichmentNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTPSPercentageEnrichmentMin;
                            acceleratorPumpTPSEnrichmentNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTPSPercentageEnrichmentMax;
                        }
                    }

                    // Set up acceleratorPumpTPSSensitivityNumericUpDown
                    if (App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTPSSensitivityMin == 255 && App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTPSSensitivityMax == 255)
                    {
                        acceleratorPumpTPSSensitivityNumericUpDown.IsVisible = false;
                    }
                    else
                    {
                        // The TPS sensitivity is shown unscaled.
                        acceleratorPumpTPSSensitivityNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.AcceleratorPumpTPSSensitivity;

                        if (App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTPSSensitivityMin ==
                        App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTPSSensitivityMax)
                        {
                            acceleratorPumpTPSSensitivityNumericUpDown.IsEnabled = false;
                        }
                        else
                        {
                            acceleratorPumpTPSSensitivityNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTPSSensitivityMin;
                            acceleratorPumpTPSSensitivityNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTPSSensitivityMax;
                        }
                    }

                    // Set up acceleratorPumpTPSMaxRPMNumericUpDown
                    if (App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTPSMaxRPMMin == 255 && App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTPSMaxRPMMax == 255)
                    {
                        acceleratorPumpTPSMaxRPMNumericUpDown.IsVisible = false;
                    }
                    else
                    {
                        // Stored in hundreds of RPM, so a stored 30 shows as 3000.
                        acceleratorPumpTPSMaxRPMNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.AcceleratorPumpTPSMaxRPM * 100;

                        if (App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTPSMaxRPMMin ==
                        App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTPSMaxRPMMax)
                        {
                            acceleratorPumpTPSMaxRPMNumericUpDown.IsEnabled = false;
                        }
                        else
                        {
                            acceleratorPumpTPSMaxRPMNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTPSMaxRPMMin;
                            acceleratorPumpTPSMaxRPMNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTPSMaxRPMMax;
                        }
                    }

                    // Set up acceleratorPumpTPSStrokesNumericUpDown
                    if (App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTPSStrokesMin == 255 && App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTPSStrokesMax == 255)
                    {
                        acceleratorPumpTPSStrokesNumericUpDown.IsVisible = false;
                    }
                    else
                    {
                        // The TPS stroke count is shown unscaled and is the last pump sub-control
                        // inside the type branch.
                        acceleratorPumpTPSStrokesNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.AcceleratorPumpTPSStrokes;

                        if (App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTPSStrokesMin ==
                        App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTPSStrokesMax)
                        {
                            acceleratorPumpTPSStrokesNumericUpDown.IsEnabled = false;
                        }
                        else
                        {
                            acceleratorPumpTPSStrokesNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTPSStrokesMin;
                            acceleratorPumpTPSStrokesNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTPSStrokesMax;
                        }
                    }
                }
                // Runs on every build, whether or not the pump type picker was hidden. It comes
                // after the pump type and its sub-controls have been set.
                SetAcceleratorPump();


                // The injection type picker follows the same pattern as the pump type: a 255 and
                // 255 check, a filtered fixed list, a fallback selection and a lock when the
                // bounds are equal.
                if (App.SharedConnectedDevice.LimitTableData.InjectionTypeIDMin == 255 && App.SharedConnectedDevice.LimitTableData.InjectionTypeIDMax == 255)
                {
                    injectionTypeComboBox.IsVisible = false;
                }
                else
                {

                    // This is a new local list in its own block scope, independent of the
                    // pump-type list above.
                    List<PickerControlItem> items = new List<PickerControlItem>
                    {
                        new PickerControlItem(0, "Batch"),
                        new PickerControlItem(1, "Split Batch"),
                        new PickerControlItem(2, "Split Seq 2x Inj Per Driver"),
                        new PickerControlItem(3, "Split Seq 1x Inj Per Driver"),
                        new PickerControlItem(4, "Full Sequential")
                    };

                    // For example, limits 4 to 4 leave only Full Sequential, and the equal-bounds
                    // check below then locks the picker on it.
                    foreach (PickerControlItem item in items)
                    {
                        if (item.ID < App.SharedConnectedDevice.LimitTableData.InjectionTypeIDMin || item.ID > App.SharedConnectedDevice.LimitTableData.InjectionTypeIDMax)
                        {
                            items = items.Where(t => t.ID != item.ID).ToList();
                        }
                    }

                    // The filtered list becomes the picker source, displayed and bound the same
                    // way as the pump type picker.
                    injectionTypeComboBox.ItemsSource = items;
                    injectionTypeComboBox.ItemDisplayBinding = new Binding("Description");
                    injectionTypeComboBox.SetBinding(Picker.SelectedItemProperty, "ID");

                    // Set the selected value
                    PickerControlItem selectedItem = items.Where(i => i.ID ==
                        App.SharedConnectedDevice.SetupTableData.InjectionTypeID
                        ).FirstOrDefault();

                    // A stored injection type outside the filtered list takes the fallback below.
                    if (selectedItem != null)
                    {
                        injectionTypeComboBox.SelectedItem = selectedItem;
                    }
                    else
                    {
                        // First remaining item, which is the lowest allowed ID because the list is
                        // built in ascending ID order.
                        injectionTypeComboBox.SelectedItem = items[0];
                    }

                    // A single allowed injection type locks the picker.
                    if (App.SharedConnectedDevice.LimitTableData.InjectionTypeIDMin ==
                        App.SharedConnectedDevice.LimitTableData.InjectionTypeIDMax)
                    {
                        injectionTypeComboBox.IsEnabled = false;
                    }
                }
                

                // The throttle selection picker has only two IDs, 0 and 1, and uses the same hide,
                // filter, select and lock steps.
                if (App.SharedConnectedDevice.LimitTableData.ThrottleSelectionTypeIDMin == 255 && App.SharedConnectedDevice.LimitTableData.ThrottleSelectionTypeIDMax == 255)
                {
                    throttleSelectionTypeComboBox.IsVisible = false;
                }
                else
                {
                    // Two-entry list: with limits 1 to 1, only Multiple survives the filter.
                    List<PickerControlItem> items = new List<PickerControlItem>
                    {
                        new PickerControlItem(0, "Single"),
                        new PickerControlItem(1, "Multiple")
                    };

                    foreach (PickerControlItem item in items)
                    {
                        // Same range filter as the other pickers; IDs below the minimum or above
                        // the maximum are dropped.
                        if (item.ID < App.SharedConnectedDevice.LimitTableData.ThrottleSelectionTypeIDMin || item.ID > App.SharedConnectedDevice.LimitTableData.ThrottleSelectionTypeIDMax)
                        {
                            items = items.Where(t => t.ID != item.ID).ToList();
                        }
                    }

                    throttleSelectionTypeComboBox.ItemsSource = items;
                    throttleSelectionTypeComboBox.ItemDisplayBinding = new Binding("Description");
                    throttleSelectionTypeComboBox.SetBinding(Picker.SelectedItemProperty, "ID");
                    // Set the selected value
                    PickerControlItem selectedItem = items.Where(i => i.ID ==
                        App.SharedConnectedDevice.SetupTableData.ThrottleSelectionTypeID
                        ).FirstOrDefault();

                    if (selectedItem != null)
                    {
                        throttleSelectionTypeComboBox.SelectedItem = selectedItem;
                    }
                    else
                    {
                        // The fallback is the lowest allowed throttle ID.
                        throttleSelectionTypeComboBox.SelectedItem = items[0];
                    }

                    if (App.SharedConnectedDevice.LimitTableData.ThrottleSelectionTypeIDMin ==
                        App.SharedConnectedDevice.LimitTableData.ThrottleSelectionTypeIDMax)
                    {
                        throttleSelectionTypeComboBox.IsEnabled = false;
                    }
                }

                // The fuel calculation type picker uses the same hide, filter, select and lock
                // steps as the pickers above.
                if (App.SharedConnectedDevice.LimitTableData.FuelCalculationTypeIDMin == 255 && App.SharedConnectedDevice.LimitTableData.FuelCalculationTypeIDMax == 255)
                {
                    fuelCalculationTypeComboBox.IsVisible = false;
                }
                else
                {
                    // Five calculation types with IDs 0 to 4, in ascending order so the fallback
                    // picks the lowest allowed one.
                    List<PickerControlItem> items = new List<PickerControlItem>
                    {
                        new PickerControlItem(0, "Graph MAP"),
                        new PickerControlItem(1, "Graph MAP &TPS"),
                        new PickerControlItem(2, "Matrix MAP"),
                        new PickerControlItem(3, "Matrix TPS"),
                        new PickerControlItem(4, "Graph MAP & Matrix TPS")
                    };

                    foreach (PickerControlItem item in items)
                    {
                        // For example, limits 2 to 3 keep only Matrix MAP and Matrix TPS.
                        if (item.ID < App.SharedConnectedDevice.LimitTableData.FuelCalculationTypeIDMin || item.ID > App.SharedConnectedDevice.LimitTableData.FuelCalculationTypeIDMax)
                        {
                            items = items.Where(t => t.ID != item.ID).ToList();
                        }
                    }

                    fuelCalculationTypeComboBox.ItemsSource = items;
                    fuelCalculationTypeComboBox.ItemDisplayBinding = new Binding("Description");
                    fuelCalculationTypeComboBox.SetBinding(Picker.SelectedItemProperty, "ID");
                    // Set the selected value
                    PickerControlItem selectedItem = items.Where(i => i.ID ==
                        App.SharedConnectedDevice.SetupTableData.FuelCalculationTypeID
                        ).FirstOrDefault();

                    if (selectedItem != null)
                    {
                        fuelCalculationTypeComboBox.SelectedItem = selectedItem;
                    }
                    else
                    {
                        // A stored calculation type outside the allowed range falls back to the
                        // first remaining entry.
                        fuelCalculationTypeComboBox.SelectedItem = items[0];
                    }

                    if (App.SharedConnectedDevice.LimitTableData.FuelCalculationTypeIDMin ==
                        App.SharedConnectedDevice.LimitTableData.FuelCalculationTypeIDMax)
                    {
                        fuelCalculationTypeComboBox.IsEnabled = false;
                    }
                }

                // The injector trim count has three cases, checked in this order. Both bounds at
                // 255 hide only the count control and do not call `SetInjectorTrimUI` here. Both
                // bounds at 0 hide the whole injectors group. Anything else shows and limits the
                // count.
                if (App.SharedConnectedDevice.LimitTableData.NumberOfTrimInjectorsMin == 255 && App.SharedConnectedDevice.LimitTableData.NumberOfTrimInjectorsMax == 255)
                {
                    injectorTrimCountNumericUpDown.IsVisible = false;
                }
                else if (
                    App.SharedConnectedDevice.LimitTableData.NumberOfTrimInjectorsMin == App.SharedConnectedDevice.LimitTableData.NumberOfTrimInjectorsMax &&
                    App.SharedConnectedDevice.LimitTableData.NumberOfTrimInjectorsMin == 0
                    )
                {
                    // The whole group is hidden rather than just the count control. This lasts
                    // until the next build, because the reset at the top makes the group visible
                    // again.
                    injectorsGroupBox.IsVisible = false;
                    // Called with zero, whatever count the setup table holds, since the device
                    // allows none.
                    SetInjectorTrimUI(0);
                }
                else
                {
                    // The stored count is shown unscaled.
                    injectorTrimCountNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.NumberOfTrimInjectors;

                    if (App.SharedConnectedDevice.LimitTableData.NumberOfTrimInjectorsMin ==
                        App.SharedConnectedDevice.LimitTableData.NumberOfTrimInjectorsMax)
                    {
                        // Equal nonzero bounds lock the count while still showing it. For example,
                        // min 4 and max 4 shows 4, disabled.
                        injectorTrimCountNumericUpDown.IsEnabled = false;
                    }
                    else
                    {
                        injectorTrimCountNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.NumberOfTrimInjectorsMin;
                        injectorTrimCountNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.NumberOfTrimInjectorsMax;
                    }

                    // Receives the stored count from the setup table, not the control's value. So
                    // a count outside the range just set is still passed on as stored.
                    SetInjectorTrimUI(App.SharedConnectedDevice.SetupTableData.NumberOfTrimInjectors);
                }



                // The eight trim controls get their bounds on every build, even when the count is
                // hidden or the whole injectors group is hidden. They have no 255 check.
                injectorTrimInj1CountNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.INJ1TrimValueMin;
                injectorTrimInj1CountNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.INJ1TrimValueMax;

                injectorTrimInj2CountNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.INJ2TrimValueMin;
                injectorTrimInj2CountNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.INJ2TrimValueMax;

                injectorTrimInj3CountNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.INJ3TrimValueMin;
                injectorTrimInj3CountNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.INJ3TrimValueMax;

                injectorTrimInj4CountNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.INJ4TrimValueMin;
                injectorTrimInj4CountNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.INJ4TrimValueMax;

                injectorTrimInj5CountNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.INJ5TrimValueMin;
                injectorTrimInj5CountNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.INJ5TrimValueMax;

                injectorTrimInj6CountNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.INJ6TrimValueMin;
                injectorTrimInj6CountNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.INJ6TrimValueMax;

                injectorTrimInj7CountNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.INJ7TrimValueMin;
                injectorTrimInj7CountNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.INJ7TrimValueMax;

                injectorTrimInj8CountNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.INJ8TrimValueMin;
                injectorTrimInj8CountNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.INJ8TrimValueMax;


                // Trim values are stored in half-steps, so they are divided by 2; a stored 7 shows
                // as 3.5. The limit table already holds the bounds above halved.
                injectorTrimInj1CountNumericUpDown.Value = Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.INJ1TrimValue) / 2;
                injectorTrimInj2CountNumericUpDown.Value = Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.INJ2TrimValue) / 2;
                injectorTrimInj3CountNumericUpDown.Value = Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.INJ3TrimValue) / 2;
                injectorTrimInj4CountNumericUpDown.Value = Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.INJ4TrimValue) / 2;
                injectorTrimInj5CountNumericUpDown.Value = Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.INJ5TrimValue) / 2;
                injectorTrimInj6CountNumericUpDown.Value = Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.INJ6TrimValue) / 2;
                injectorTrimInj7CountNumericUpDown.Value = Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.INJ7TrimValue) / 2;
                injectorTrimInj8CountNumericUpDown.Value = Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.INJ8TrimValue) / 2;

                // Injector 1
                if (App.SharedConnectedDevice.SetupTableData.Injector1PinIndex > 0)
                {
                    // Only a pin index above zero is passed to
                    // `DeviceHelper.DetermeGPDriverOutput`, together with this injector's label.
                    // Zero or below hides the label instead.
                    DeviceHelper.DetermeGPDriverOutput(App.SharedConnectedDevice.SetupTableData.Injector1PinIndex,
                        injectorDriverOutput1PinIndexLabel);
                }
                else
                {
                    // With no pin assigned, the driver-output label for injector 1 is hidden.
                    injectorDriverOutput1PinIndexLabel.IsVisible = false;
                }

                // Injector 2
                if (App.SharedConnectedDevice.SetupTableData.Injector2PinIndex > 0)
                {
                    // Same rule for injector 2: a positive pin index goes to the helper along with
                    // its own label.
                    DeviceHelper.DetermeGPDriverOutput(App.SharedConnectedDevice.SetupTableData.Injector2PinIndex,
                    injectorDriverOutput2PinIndexLabel);
                }
                else
                {
                    // With no pin assigned, the driver-output label for injector 2 is hidden.
                    injectorDriverOutput2PinIndexLabel.IsVisible = false;
                }

                // Injector 3
                if (App.SharedConnectedDevice.SetupTableData.Injector3PinIndex > 0)
                {
                    // Injector 3 uses the same positive pin index check.
                    DeviceHelper.DetermeGPDriverOutput(App.SharedConnectedDevice.SetupTableData.Injector3PinIndex,
                    injectorDriverOutput3PinIndexLabel);
                }
                else
                {
                    // With no pin assigned, the driver-output label for injector 3 is hidden.
                    injectorDriverOutput3PinIndexLabel.IsVisible = false;
                }

                // Injector 4
                if (App.SharedConnectedDevice.SetupTableData.Injector4PinIndex > 0)
                {
                    // Injector 4 uses the same positive pin index check.
                    DeviceHelper.DetermeGPDriverOutput(App.SharedConnectedDevice.SetupTableData.Injector4PinIndex,
                    injectorDriverOutput4PinIndexLabel);
                }
                else
                {
                    // With no pin assigned, the driver-output label for injector 4 is hidden.
                    injectorDriverOutput4PinIndexLabel.IsVisible = false;
                }

                // Injector 5
                if (App.SharedConnectedDevice.SetupTableData.Injector5PinIndex > 0)
                {
                    // Injector 5 uses the same positive pin index check.
                    DeviceHelper.DetermeGPDriverOutput(App.SharedConnectedDevice.SetupTableData.Injector5PinIndex,
                    injectorDriverOutput5PinIndexLabel);
                }
                else
                {
                    // With no pin assigned, the driver-output label for injector 5 is hidden.
                    injectorDriverOutput5PinIndexLabel.IsVisible = false;
                }

                // Injector 6
                if (App.SharedConnectedDevice.SetupTableData.Injector6PinIndex > 0)
                {
                    // Injector 6 uses the same positive pin index check.
                    DeviceHelper.DetermeGPDriverOutput(App.SharedConnectedDevice.SetupTableData.Injector6PinIndex,
                    injectorDriverOutput6PinIndexLabel);
                }
                else
                {
                    // With no pin assigned, the driver-output label for injector 6 is hidden.
                    injectorDriverOutput6PinIndexLabel.IsVisible = false;
                }

                // Injector 7
                if (App.SharedConnectedDevice.SetupTableData.Injector7PinIndex > 0)
                {
                    // Injector 7 uses the same positive pin index check.
                    DeviceHelper.DetermeGPDriverOutput(App.SharedConnectedDevice.SetupTableData.Injector7PinIndex,
                    injectorDriverOutput7PinIndexLabel);
                }
                else
                {
                    // With no pin assigned, the driver-output label for injector 7 is hidden.
                    injectorDriverOutput7PinIndexLabel.IsVisible = false;
                }

                // Injector 8
                if (App.SharedConnectedDevice.SetupTableData.Injector8PinIndex > 0)
                {
                    // Injector 8, the last one, uses the same positive pin index check.
                    DeviceHelper.DetermeGPDriverOutput(App.SharedConnectedDevice.SetupTableData.Injector8PinIndex,
                    injectorDriverOutput8PinIndexLabel);
                }
                else
                {
                    // With no pin assigned, the driver-output label for injector 8 is hidden.
                    injectorDriverOutput8PinIndexLabel.IsVisible = false;
                }
                

                // Reached only when every step above finished without throwing. Any exception
                // jumps to the catch and leaves this flag at its earlier value.
                loadCompleted = true;
            }
            catch (Exception ex)
            {
                // Reports the exception to App Center and returns normally. The page stays partly
                // built, with every control after the failing step still in its reset state.
                Crashes.TrackError(ex);
            }
        }
    }
}
