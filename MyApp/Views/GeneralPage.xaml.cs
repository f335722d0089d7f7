/*
 * Fills the general settings page of a connected device from the shared App.SharedConnectedDevice
 * object. Current values come from SetupTableData and allowed ranges from LimitTableData.
 * buildPage first makes every adjustable control visible and enabled again, then handles each
 * setting in turn: a control is hidden when both its limits are byte.MaxValue, disabled when its
 * minimum equals its maximum, and otherwise filled and bounded by the limits. Picker settings are
 * built as lists of PickerControlItem, whose IDs are filtered to the limit range before one entry
 * is selected. The fields tmpGPOutputTypesList and tmpOutputSettingTypesList are filled here, and
 * SetSelectedGPType is called only after both output pickers are populated; any exception stops
 * the build where it occurs and is reported to App Center.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Microsoft.AppCenter.Crashes;
using MyApp.Helpers;
using MyApp.Models;

namespace MyApp.Views
{
    public partial class GeneralPage : ContentPage
    {
        /// <summary>
        /// Every step reads App.SharedConnectedDevice at call time, so SetupTableData and
        /// LimitTableData must already be loaded. The whole body sits in one try, so a failure at
        /// any step leaves the later controls untouched and loadCompleted not set.
        /// </summary>
        public void buildPage()
        {
            try
            {
                // Cleared first so that, if the checkbox ends up hidden below, it does not still
                // show the previous device's ticked state.
                saveSetupDataCheckBox.IsChecked = false;
                // Visibility and enabled state are restored as well, so a reload does not keep
                // controls hidden or locked by the previous device's limits.
                saveSetupDataCheckBox.IsVisible = true;
                saveSetupDataCheckBox.IsEnabled = true;
                tuningModeComboBox.IsVisible = true;
                tuningModeComboBox.IsEnabled = true;
                dualMapSelectionComboBox.IsVisible = true;
                dualMapSelectionComboBox.IsEnabled = true;
                vTecTPSNumericUpDown.IsVisible = true;
                vTecTPSNumericUpDown.IsEnabled = true;
                outputSelectedComboBox.IsVisible = true;
                outputSelectedComboBox.IsEnabled = true;
                auxiliaryPulsesNumericUpDown.IsVisible = true;
                auxiliaryPulsesNumericUpDown.IsEnabled = true;
                auxiliary1NumericUpDown.IsVisible = true;
                auxiliary1NumericUpDown.IsEnabled = true;
                auxiliary2NumericUpDown.IsVisible = true;
                auxiliary2NumericUpDown.IsEnabled = true;
                // A null SetupTableData, or a null engine description, throws here and sends
                // control to the catch before any limit is applied.
                nameTextbox.Text = App.SharedConnectedDevice.SetupTableData.VehicleName;
                modelTextbox.Text = App.SharedConnectedDevice.SetupTableData.VehicleModel;
                engineTextbox.Text = App.SharedConnectedDevice.SetupTableData.EngineTypeDescription.ToString();
                mapNoTextBox.Text = App.SharedConnectedDevice.SetupTableData.MapNumber.ToString();
                // Both limits at byte.MaxValue (255) hide the control. When min equals max, only
                // one value is allowed, so the control shows that value but is disabled. The same
                // three-way rule is used for every setting below.
                if (App.SharedConnectedDevice.LimitTableData.SetupSaveMin == byte.MaxValue && App.SharedConnectedDevice.LimitTableData.SetupSaveMax == byte.MaxValue)
                    saveSetupDataCheckBox.IsVisible = false;
                else
                {
                    saveSetupDataCheckBox.IsChecked = App.SharedConnectedDevice.SetupTableData.SetupSave;
                    if (App.SharedConnectedDevice.LimitTableData.SetupSaveMin == App.SharedConnectedDevice.LimitTableData.SetupSaveMax)
                        saveSetupDataCheckBox.IsEnabled = false;
                }
                if (App.SharedConnectedDevice.LimitTableData.AdjustmentTypeMin == byte.MaxValue && App.SharedConnectedDevice.LimitTableData.AdjustmentTypeMax == byte.MaxValue)
                    tuningModeComboBox.IsVisible = false;
                else
                {
                    // The list is built fresh on each call, so filtering done for a previous
                    // device does not carry over.
                    List<PickerControlItem> tmpList = new List<PickerControlItem>();
                    tmpList.Add(new PickerControlItem(0, "Novice"));
                    tmpList.Add(new PickerControlItem(1, "Moderate"));
                    tmpList.Add(new PickerControlItem(2, "Expert"));
                    // Iterates over a ToList() copy because the loop reassigns tmpList to a
                    // filtered list. IDs outside Min..Max inclusive are dropped: with
                    // AdjustmentTypeMin 1 and AdjustmentTypeMax 2, only Moderate and Expert
                    // remain.
                    foreach (PickerControlItem item in tmpList.ToList())
                    {
                        if (item.ID < App.SharedConnectedDevice.LimitTableData.AdjustmentTypeMin || item.ID > App.SharedConnectedDevice.LimitTableData.AdjustmentTypeMax)
                            tmpList = tmpList.Where(t => !t.ID.Equals(item.ID)).ToList();
                    }
                    // The picker displays each item's Description, and its SelectedItem property
                    // is bound to the path ID.
                    tuningModeComboBox.ItemsSource = tmpList;
                    tuningModeComboBox.ItemDisplayBinding = new Binding("Description");
                    tuningModeComboBox.SetBinding(Picker.SelectedItemProperty, "ID");
                    // The device's AdjustmentType is matched by ID. When it is not among the
                    // remaining items, the first one is shown instead, so with the 1..2 limits
                    // above a stored 0 shows Moderate. If the filter left no items, tmpList[0]
                    // throws and the catch handles it.
                    var selectedType = tmpList.Where(i => i.ID == App.SharedConnectedDevice.SetupTableData.AdjustmentType).FirstOrDefault();
                    if (selectedType != null)
                        tuningModeComboBox.SelectedItem = selectedType;
                    else
                        tuningModeComboBox.SelectedItem = tmpList[0];
                    if (App.SharedConnectedDevice.LimitTableData.AdjustmentTypeMin == App.SharedConnectedDevice.LimitTableData.AdjustmentTypeMax)
                        tuningModeComboBox.IsEnabled = false;
                }

                if (App.SharedConnectedDevice.LimitTableData.DualMapSwitchMin == byte.MaxValue && App.SharedConnectedDevice.LimitTableData.DualMapSwitchMax == byte.MaxValue)
                    dualMapSelectionComboBox.IsVisible = false;
                else
                {
                    // The IDs 0 to 6, not the texts, are what gets compared with DualMapSwitchMin,
                    // DualMapSwitchMax and the device's DualMapSwitch; the text is only for
                    // display.
                    var dualMapSelectionList = new List<PickerControlItem>();
                    dualMapSelectionList.Add(new PickerControlItem(0, "Off"));
                    dualMapSelectionList.Add(new PickerControlItem(1, "Cam 2"));
                    dualMapSelectionList.Add(new PickerControlItem(2, "Fuel Pressure"));
                    dualMapSelectionList.Add(new PickerControlItem(3, "Altitude"));
                    dualMapSelectionList.Add(new PickerControlItem(4, "Software"));
                    dualMapSelectionList.Add(new PickerControlItem(5, "Off"));
                    dualMapSelectionList.Add(new PickerControlItem(6, "Dual Map"));
                    // Same copy-and-filter step as the tuning mode list, keeping IDs within the
                    // inclusive dual map limits.
                    foreach (PickerControlItem item in dualMapSelectionList.ToList())
                    {
                        if (item.ID < App.SharedConnectedDevice.LimitTableData.DualMapSwitchMin || item.ID > App.SharedConnectedDevice.LimitTableData.DualMapSwitchMax)
                            dualMapSelectionList = dualMapSelectionList.Where(t => !t.ID.Equals(item.ID)).ToList();
                    }
                    dualMapSelectionComboBox.ItemsSource = dualMapSelectionList;
                    dualMapSelectionComboBox.ItemDisplayBinding = new Binding("Description");
                    dualMapSelectionComboBox.SetBinding(Picker.SelectedItemProperty, "ID");
                    // Falls back to the first remaining item when the stored DualMapSwitch has
                    // been filtered out or matches no ID. An empty list throws at the index and
                    // ends the build.
                    var selectedType = dualMapSelectionList.Where(i => i.ID == App.SharedConnectedDevice.SetupTableData.DualMapSwitch).FirstOrDefault();
                    if (selectedType != null)
                        dualMapSelectionComboBox.SelectedItem = selectedType;
                    else
                        dualMapSelectionComboBox.SelectedItem = dualMapSelectionList[0];
                    if (App.SharedConnectedDevice.LimitTableData.DualMapSwitchMin == App.SharedConnectedDevice.LimitTableData.DualMapSwitchMax)
                        dualMapSelectionComboBox.IsEnabled = false;
                }
            
                if (App.SharedConnectedDevice.LimitTableData.VTechTPSMin == byte.MaxValue && App.SharedConnectedDevice.LimitTableData.VTechTPSMax == byte.MaxValue)
                    vTecTPSNumericUpDown.IsVisible = false;
                else
                {
                    // The raw byte is divided by 2.55 to give a 0–100 percentage, rounded by
                    // Convert.ToInt32. For example, 255 gives 100, and 128 gives 50.196, shown as
                    // 50.
                    vTecTPSNumericUpDown.Value = Convert.ToInt32(App.SharedConnectedDevice.SetupTableData.VTechTPS / 2.55);
                    if (App.SharedConnectedDevice.LimitTableData.VTechTPSMin == App.SharedConnectedDevice.LimitTableData.VTechTPSMax)
                        vTecTPSNumericUpDown.IsEnabled = false;
                    else
                    {
                        // Minimum and Maximum are set only when the range allows more than one
                        // value; a disabled control keeps whatever bounds it already had.
                        vTecTPSNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.VTechTPSMin;
                        vTecTPSNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.VTechTPSMax;
                    }
                }
            
                if (App.SharedConnectedDevice.LimitTableData.NumberOfGPOutputsAvailableMin == byte.MaxValue && App.SharedConnectedDevice.LimitTableData.NumberOfGPOutputsAvailableMax == byte.MaxValue)
                    outputSelectedComboBox.IsVisible = false;
                else
                {
                    // Unlike the pickers above, this list is a field, so the filtered result stays
                    // on the page after the call. IDs start at 1 and line up with GP1 to GP10
                    // below.
                    tmpGPOutputTypesList.Add(new PickerControlItem(1, "Output 1"));
                    tmpGPOutputTypesList.Add(new PickerControlItem(2, "Output 2"));
                    tmpGPOutputTypesList.Add(new PickerControlItem(3, "Output 3"));
                    tmpGPOutputTypesList.Add(new PickerControlItem(4, "Output 4"));
                    tmpGPOutputTypesList.Add(new PickerControlItem(5, "Output 5"));
                    tmpGPOutputTypesList.Add(new PickerControlItem(6, "Output 6"));
                    tmpGPOutputTypesList.Add(new PickerControlItem(7, "Output 7"));
                    tmpGPOutputTypesList.Add(new PickerControlItem(8, "Output 8"));
                    tmpGPOutputTypesList.Add(new PickerControlItem(9, "Output 9"));
                    tmpGPOutputTypesList.Add(new PickerControlItem(10, "Output 10"));
                    // Keeps only outputs whose number lies within
                    // NumberOfGPOutputsAvailableMin..Max inclusive. Each reassignment replaces the
                    // field with a new list.
                    foreach (PickerControlItem item in tmpGPOutputTypesList.ToList())
                    {
                        if (item.ID < App.SharedConnectedDevice.LimitTableData.NumberOfGPOutputsAvailableMin || item.ID > App.SharedConnectedDevice.LimitTableData.NumberOfGPOutputsAvailableMax)
                            tmpGPOutputTypesList = tmpGPOutputTypesList.Where(t => !t.ID.Equals(item.ID)).ToList();
                    }

                    // A second filter removes each output whose GP slot has PinIndex 0. For
                    // example, with limits 1..4 and GP3.PinIndex 0, the picker offers Output 1,
                    // Output 2 and Output 4.
                    if (App.SharedConnectedDevice.SetupTableData.GP1.PinIndex == 0)
                        tmpGPOutputTypesList = tmpGPOutputTypesList.Where(t => !t.ID.Equals(1)).ToList();

                    if (App.SharedConnectedDevice.SetupTableData.GP2.PinIndex == 0)
                        tmpGPOutputTypesList = tmpGPOutputTypesList.Where(t => !t.ID.Equals(2)).ToList();

                    if (App.SharedConnectedDevice.SetupTableData.GP3.PinIndex == 0)
                        tmpGPOutputTypesList = tmpGPOutputTypesList.Where(t => !t.ID.Equals(3)).ToList();

                    if (App.SharedConnectedDevice.SetupTableData.GP4.PinIndex == 0)
                        tmpGPOutputTypesList = tmpGPOutputTypesList.Where(t => !t.ID.Equals(4)).ToList();

                    if (App.SharedConnectedDevice.SetupTableData.GP5.PinIndex == 0)
                        tmpGPOutputTypesList = tmpGPOutputTypesList.Where(t => !t.ID.Equals(5)).ToList();

                    if (App.SharedConnectedDevice.SetupTableData.GP6.PinIndex == 0)
                        tmpGPOutputTypesList = tmpGPOutputTypesList.Where(t => !t.ID.Equals(6)).ToList();

                    if (App.SharedConnectedDevice.SetupTableData.GP7.PinIndex == 0)
                        tmpGPOutputTypesList = tmpGPOutputTypesList.Where(t => !t.ID.Equals(7)).ToList();

                    if (App.SharedConnectedDevice.SetupTableData.GP8.PinIndex == 0)
                        tmpGPOutputTypesList = tmpGPOutputTypesList.Where(t => !t.ID.Equals(8)).ToList();

                    if (App.SharedConnectedDevice.SetupTableData.GP9.PinIndex == 0)
                        tmpGPOutputTypesList = tmpGPOutputTypesList.Where(t => !t.ID.Equals(9)).ToList();

                    if (App.SharedConnectedDevice.SetupTableData.GP10.PinIndex == 0)
                        tmpGPOutputTypesList = tmpGPOutputTypesList.Where(t => !t.ID.Equals(10)).ToList();

                    outputSelectedComboBox.ItemsSource = tmpGPOutputTypesList;
                    outputSelectedComboBox.ItemDisplayBinding = new Binding("Description");
                    outputSelectedComboBox.SetBinding(Picker.SelectedItemProperty, "ID");
                    // If the range filter and the pin checks remove every output,
                    // tmpGPOutputTypesList is empty and no item is selected.
                    outputSelectedComboBox.SelectedItem = tmpGPOutputTypesList.FirstOrDefault();
                    if (App.SharedConnectedDevice.LimitTableData.NumberOfGPOutputsAvailableMin == App.SharedConnectedDevice.LimitTableData.NumberOfGPOutputsAvailableMax)
                        outputSelectedComboBox.IsEnabled = false;
                }

                // This list is filled whatever the limits are, since
                // outputSelectedSettingsComboBox has no hide or disable step. Its IDs 0 to 12 are
                // the setting types listed for an output.
                tmpOutputSettingTypesList.Add(new PickerControlItem(0, "Not Used"));
                tmpOutputSettingTypesList.Add(new PickerControlItem(1, "RPM"));
                tmpOutputSettingTypesList.Add(new PickerControlItem(2, "Vacuum"));
                tmpOutputSettingTypesList.Add(new PickerControlItem(3, "TPS"));
                tmpOutputSettingTypesList.Add(new PickerControlItem(4, "Water Temperature"));
                tmpOutputSettingTypesList.Add(new PickerControlItem(5, "Air Temperature"));
                tmpOutputSettingTypesList.Add(new PickerControlItem(6, "POT Value"));
                tmpOutputSettingTypesList.Add(new PickerControlItem(7, "Battery Voltage"));
                tmpOutputSettingTypesList.Add(new PickerControlItem(8, "Altitude"));
                tmpOutputSettingTypesList.Add(new PickerControlItem(9, "Fuel Pressure"));
                tmpOutputSettingTypesList.Add(new PickerControlItem(10, "Lambda"));
                tmpOutputSettingTypesList.Add(new PickerControlItem(11, "Timing"));
                tmpOutputSettingTypesList.Add(new PickerControlItem(12, "Injector"));

                outputSelectedSettingsComboBox.ItemsSource = tmpOutputSettingTypesList;
                outputSelectedSettingsComboBox.ItemDisplayBinding = new Binding("Description");
                outputSelectedSettingsComboBox.SetBinding(Picker.SelectedItemProperty, "ID");
                // Selects the first listed output again once the settings picker is filled;
                // SetSelectedGPType is called only after this point.
                outputSelectedComboBox.SelectedIndex = 0;

                // Runs after both output pickers have their items and a selection, and before the
                // tacho and auxiliary controls are set.
                SetSelectedGPType();

                if (App.SharedConnectedDevice.LimitTableData.TachoOutputPulsesPerRPMMin == byte.MaxValue && App.SharedConnectedDevice.LimitTableData.TachoOutputPulsesPerRPMMax == byte.MaxValue)
                    auxiliaryPulsesNumericUpDown.IsVisible = false;
                else
                {
                    // Value is assigned before the bounds are set, and the bounds are skipped
                    // entirely when the control is disabled.
                    auxiliaryPulsesNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.TachoOutputPulsesPerRPM;
                    if (App.SharedConnectedDevice.LimitTableData.TachoOutputPulsesPerRPMMin == App.SharedConnectedDevice.LimitTableData.TachoOutputPulsesPerRPMMax)
                        auxiliaryPulsesNumericUpDown.IsEnabled = false;
                    else
                    {
                        auxiliaryPulsesNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.TachoOutputPulsesPerRPMMin;
                        auxiliaryPulsesNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.TachoOutputPulsesPerRPMMax;
                    }
                }

                // A pin index above 0 passes the index and the label to
                // DeviceHelper.DetermeGPDriverOutput, while 0 hides the label instead. Unlike the
                // other settings, this check does not use LimitTableData.
                if (App.SharedConnectedDevice.SetupTableData.RPMOutputPinIndex > 0)
                    DeviceHelper.DetermeGPDriverOutput(App.SharedConnectedDevice.SetupTableData.RPMOutputPinIndex, rpmDriverOutputValueLabel);
                else
                    rpmDriverOutputValueLabel.IsVisible = false;

                // Same hide, disable or bound rule as the pulses control, applied to AuxiliaryOne.
                if (App.SharedConnectedDevice.LimitTableData.AuxiliaryOneMin == byte.MaxValue && App.SharedConnectedDevice.LimitTableData.AuxiliaryOneMax == byte.MaxValue)
                    auxiliary1NumericUpDown.IsVisible = false;
                else
                {
                    auxiliary1NumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.AuxiliaryOne;
                    if (App.SharedConnectedDevice.LimitTableData.AuxiliaryOneMin == App.SharedConnectedDevice.LimitTableData.AuxiliaryOneMax)
                        auxiliary1NumericUpDown.IsEnabled = false;
                    else
                    {
                        auxiliary1NumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.AuxiliaryOneMin;
                        auxiliary1NumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.AuxiliaryOneMax;
                    }
                }

                // Same rule applied to AuxiliaryTwo, the last setting handled.
                if (App.SharedConnectedDevice.LimitTableData.AuxiliaryTwoMin == byte.MaxValue && App.SharedConnectedDevice.LimitTableData.AuxiliaryTwoMax == byte.MaxValue)
                    auxiliary2NumericUpDown.IsVisible = false;
                else
                {
                    auxiliary2NumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.AuxiliaryTwo;
                    if (App.SharedConnectedDevice.LimitTableData.AuxiliaryTwoMin == App.SharedConnectedDevice.LimitTableData.AuxiliaryTwoMax)
                        auxiliary2NumericUpDown.IsEnabled = false;
                    else
                    {
                        auxiliary2NumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.AuxiliaryTwoMin;
                        auxiliary2NumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.AuxiliaryTwoMax;
                    }
                }

                // Reached only if every step above finished without throwing; an exception leaves
                // loadCompleted at whatever value it already had.
                loadCompleted = true;
            }
            catch (Exception ex)
            {
                // The exception is reported to App Center and not rethrown, so the page stays with
                // only the controls that were set before the failure.
                Crashes.TrackError(ex);
            }

        }
    }
}
