/*
 * Loads the stored settings of one general-purpose output into the page's controls.
 * SetSelectedGPType reads the ID of the item chosen in the output picker and picks the matching
 * GP1 to GP10 record from App.SharedConnectedDevice.SetupTableData. It passes that record's pin
 * index, type and limits on to DeviceHelper.DetermeGPDriverOutput, the settings picker,
 * SetOutputSettingsDisplay and SetGPOutputValues. SetGPOutputValues turns the raw low and high
 * limits into display numbers using a rule chosen by the type ID. Both methods report any
 * exception through Crashes.TrackError and then return normally, so the page can be left partly
 * updated.
 */
using Infragistics.Controls.Gauges;
using Microsoft.AppCenter.Crashes;
using MyApp.Helpers;
using MyApp.Models;
using MyApp.Services;
using System;
using System.Linq;
using Xamarin.Forms;

namespace MyApp.Views
{
    public partial class GeneralPage : ContentPage
    {
        /// <summary>
        /// Runs the same four steps for each of IDs 1 to 10, changing only which GP record is read.
        /// Each step reads from the shared device object at the moment it runs, so the record is
        /// not copied first.
        /// </summary>
        private void SetSelectedGPType()
        {
            // A null SelectedItem makes the ID read below throw a NullReferenceException, and a
            // selected item of another type makes the cast throw. Both are caught here, so nothing
            // after the failing line runs.
            try
            {
                PickerControlItem selectedOutputTypeComboBoxItem = ((PickerControlItem)this.outputSelectedComboBox.SelectedItem);
                // The pin label is cleared before the switch. An ID outside 1 to 10 therefore
                // leaves the label empty and every other control unchanged.
                this.selectedOutputPinIndexLabel.Text = "";

                // Picker IDs map one-to-one onto the numbered records: ID 1 reads GP1, and so on
                // up to ID 10, which reads GP10. There is no default branch.
                switch (selectedOutputTypeComboBoxItem.ID)
                {
                    case 1:
                        // The pin index and the label control itself are handed to DeviceHelper.
                        DeviceHelper.DetermeGPDriverOutput(App.SharedConnectedDevice.SetupTableData.GP1.PinIndex, selectedOutputPinIndexLabel);
                        // FirstOrDefault yields null when no entry in tmpOutputSettingTypesList
                        // has this TypeID, so the settings picker is left with no selection rather
                        // than throwing.
                        this.outputSelectedSettingsComboBox.SelectedItem = this.tmpOutputSettingTypesList.Where(i => i.ID == App.SharedConnectedDevice.SetupTableData.GP1.TypeID).FirstOrDefault();
                        // SetOutputSettingsDisplay runs before SetGPOutputValues. The visibility
                        // check in SetGPOutputValues therefore sees the up-downs in whatever state
                        // they are in after this call.
                        SetOutputSettingsDisplay(App.SharedConnectedDevice.SetupTableData.GP1.PinIndex, App.SharedConnectedDevice.SetupTableData.GP1.TypeID);
                        // The raw stored limits are passed unconverted. SetGPOutputValues applies
                        // the scaling that matches TypeID.
                        SetGPOutputValues(App.SharedConnectedDevice.SetupTableData.GP1.LowLimit, App.SharedConnectedDevice.SetupTableData.GP1.HighLimit, App.SharedConnectedDevice.SetupTableData.GP1.TypeID);
                        break;
                    case 2:
                        // Same sequence as the GP1 branch, reading GP2.
                        DeviceHelper.DetermeGPDriverOutput(App.SharedConnectedDevice.SetupTableData.GP2.PinIndex, selectedOutputPinIndexLabel);
                        this.outputSelectedSettingsComboBox.SelectedItem = this.tmpOutputSettingTypesList.Where(i => i.ID == App.SharedConnectedDevice.SetupTableData.GP2.TypeID).FirstOrDefault();
                        SetOutputSettingsDisplay(App.SharedConnectedDevice.SetupTableData.GP2.PinIndex, App.SharedConnectedDevice.SetupTableData.GP2.TypeID);
                        SetGPOutputValues(App.SharedConnectedDevice.SetupTableData.GP2.LowLimit, App.SharedConnectedDevice.SetupTableData.GP2.HighLimit, App.SharedConnectedDevice.SetupTableData.GP2.TypeID);
                        break;
                    case 3:
                        DeviceHelper.DetermeGPDriverOutput(App.SharedConnectedDevice.SetupTableData.GP3.PinIndex, selectedOutputPinIndexLabel);
                        this.outputSelectedSettingsComboBox.SelectedItem = this.tmpOutputSettingTypesList.Where(i => i.ID == App.SharedConnectedDevice.SetupTableData.GP3.TypeID).FirstOrDefault();
                        SetOutputSettingsDisplay(App.SharedConnectedDevice.SetupTableData.GP3.PinIndex, App.SharedConnectedDevice.SetupTableData.GP3.TypeID);
                        SetGPOutputValues(App.SharedConnectedDevice.SetupTableData.GP3.LowLimit, App.SharedConnectedDevice.SetupTableData.GP3.HighLimit, App.SharedConnectedDevice.SetupTableData.GP3.TypeID);
                        break;
                    case 4:
                        DeviceHelper.DetermeGPDriverOutput(App.SharedConnectedDevice.SetupTableData.GP4.PinIndex, selectedOutputPinIndexLabel);
                        this.outputSelectedSettingsComboBox.SelectedItem = this.tmpOutputSettingTypesList.Where(i => i.ID == App.SharedConnectedDevice.SetupTableData.GP4.TypeID).FirstOrDefault();
                        SetOutputSettingsDisplay(App.SharedConnectedDevice.SetupTableData.GP4.PinIndex, App.SharedConnectedDevice.SetupTableData.GP4.TypeID);
                        SetGPOutputValues(App.SharedConnectedDevice.SetupTableData.GP4.LowLimit, App.SharedConnectedDevice.SetupTableData.GP4.HighLimit, App.SharedConnectedDevice.SetupTableData.GP4.TypeID);
                        break;
                    case 5:
                        // Same sequence, reading GP5. Every branch must keep the TypeID used for
                        // the picker in step with the TypeID passed to both display methods.
                        DeviceHelper.DetermeGPDriverOutput(App.SharedConnectedDevice.SetupTableData.GP5.PinIndex, selectedOutputPinIndexLabel);
                        this.outputSelectedSettingsComboBox.SelectedItem = this.tmpOutputSettingTypesList.Where(i => i.ID == App.SharedConnectedDevice.SetupTableData.GP5.TypeID).FirstOrDefault();
                        SetOutputSettingsDisplay(App.SharedConnectedDevice.SetupTableData.GP5.PinIndex, App.SharedConnectedDevice.SetupTableData.GP5.TypeID);
                        SetGPOutputValues(App.SharedConnectedDevice.SetupTableData.GP5.LowLimit, App.SharedConnectedDevice.SetupTableData.GP5.HighLimit, App.SharedConnectedDevice.SetupTableData.GP5.TypeID);
                        break;
                    case 6:
                        DeviceHelper.DetermeGPDriverOutput(App.SharedConnectedDevice.SetupTableData.GP6.PinIndex, selectedOutputPinIndexLabel);
                        this.outputSelectedSettingsComboBox.SelectedItem = this.tmpOutputSettingTypesList.Where(i => i.ID == App.SharedConnectedDevice.SetupTableData.GP6.TypeID).FirstOrDefault();
                        SetOutputSettingsDisplay(App.SharedConnectedDevice.SetupTableData.GP6.PinIndex, App.SharedConnectedDevice.SetupTableData.GP6.TypeID);
                        SetGPOutputValues(App.SharedConnectedDevice.SetupTableData.GP6.LowLimit, App.SharedConnectedDevice.SetupTableData.GP6.HighLimit, App.SharedConnectedDevice.SetupTableData.GP6.TypeID);
                        break;
                    case 7:
                        DeviceHelper.DetermeGPDriverOutput(App.SharedConnectedDevice.SetupTableData.GP7.PinIndex, selectedOutputPinIndexLabel);
                        this.outputSelectedSettingsComboBox.SelectedItem = this.tmpOutputSettingTypesList.Where(i => i.ID == App.SharedConnectedDevice.SetupTableData.GP7.TypeID).FirstOrDefault();
                        SetOutputSettingsDisplay(App.SharedConnectedDevice.SetupTableData.GP7.PinIndex, App.SharedConnectedDevice.SetupTableData.GP7.TypeID);
                        SetGPOutputValues(App.SharedConnectedDevice.SetupTableData.GP7.LowLimit, App.SharedConnectedDevice.SetupTableData.GP7.HighLimit, App.SharedConnectedDevice.SetupTableData.GP7.TypeID);
                        break;
                    case 8:
                        DeviceHelper.DetermeGPDriverOutput(App.SharedConnectedDevice.SetupTableData.GP8.PinIndex, selectedOutputPinIndexLabel);
                        this.outputSelectedSettingsComboBox.SelectedItem = this.tmpOutputSettingTypesList.Where(i => i.ID == App.SharedConnectedDevice.SetupTableData.GP8.TypeID).FirstOrDefault();
                        SetOutputSettingsDisplay(App.SharedConnectedDevice.SetupTableData.GP8.PinIndex, App.SharedConnectedDevice.SetupTableData.GP8.TypeID);
                        SetGPOutputValues(App.SharedConnectedDevice.SetupTableData.GP8.LowLimit, App.SharedConnectedDevice.SetupTableData.GP8.HighLimit, App.SharedConnectedDevice.SetupTableData.GP8.TypeID);
                        break;
                    case 9:
                        DeviceHelper.DetermeGPDriverOutput(App.SharedConnectedDevice.SetupTableData.GP9.PinIndex, selectedOutputPinIndexLabel);
                        this.outputSelectedSettingsComboBox.SelectedItem = this.tmpOutputSettingTypesList.Where(i => i.ID == App.SharedConnectedDevice.SetupTableData.GP9.TypeID).FirstOrDefault();
                        SetOutputSettingsDisplay(App.SharedConnectedDevice.SetupTableData.GP9.PinIndex, App.SharedConnectedDevice.SetupTableData.GP9.TypeID);
                        SetGPOutputValues(App.SharedConnectedDevice.SetupTableData.GP9.LowLimit, App.SharedConnectedDevice.SetupTableData.GP9.HighLimit, App.SharedConnectedDevice.SetupTableData.GP9.TypeID);
                        break;
                    case 10:
                        // The last mapped ID, 10, reads GP10. Adding an output means adding a
                        // branch here and a matching record on SetupTableData.
                        DeviceHelper.DetermeGPDriverOutput(App.SharedConnectedDevice.SetupTableData.GP10.PinIndex, selectedOutputPinIndexLabel);
                        this.outputSelectedSettingsComboBox.SelectedItem = this.tmpOutputSettingTypesList.Where(i => i.ID == App.SharedConnectedDevice.SetupTableData.GP10.TypeID).FirstOrDefault();
                        SetOutputSettingsDisplay(App.SharedConnectedDevice.SetupTableData.GP10.PinIndex, App.SharedConnectedDevice.SetupTableData.GP10.TypeID);
                        SetGPOutputValues(App.SharedConnectedDevice.SetupTableData.GP10.LowLimit, App.SharedConnectedDevice.SetupTableData.GP10.HighLimit, App.SharedConnectedDevice.SetupTableData.GP10.TypeID);
                        break;
                }
            }
            catch (Exception ex)
            {
                // The error is logged and swallowed. Controls already set before the throw keep
                // their new values.
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Turns raw limits into display numbers and writes them to the min and max up-downs.
        /// Limits are ints, and each conversion rule is keyed by the output type ID.
        /// </summary>
        public void SetGPOutputValues(int lowLimit, int highLimit, short typeID)
        {
            try
            {
                // Nothing is written unless both up-downs are visible. If either is hidden, the
                // call leaves both values as they were.
                if (this.outputSettingsMinNumericUpDown.IsVisible && this.outputSettingsMaxNumericUpDown.IsVisible)
                {
                    // Type IDs 1 to 12 have rules. Any other ID falls through the switch with no
                    // change.
                    switch (typeID)
                    {
                        case 1:
                            // Multiplies by 100 in int arithmetic before converting to double,
                            // e.g. a low limit of 3 displays as 300.
                            this.outputSettingsMinNumericUpDown.Value = System.Convert.ToDouble(lowLimit * 100);
                            this.outputSettingsMaxNumericUpDown.Value = System.Convert.ToDouble(highLimit * 100);
                            break;
                        case 2:
                            // Converts to double before dividing, so tenths survive: 125 displays
                            // as 12.5, not 12.
                            this.outputSettingsMinNumericUpDown.Value = System.Convert.ToDouble(System.Convert.ToDouble(lowLimit) / 10);
                            this.outputSettingsMaxNumericUpDown.Value = System.Convert.ToDouble(System.Convert.ToDouble(highLimit) / 10);
                            break;
                        case 3:
                            // Divides by 2.55, mapping 0 to 255 onto 0 to 100. For example, 51
                            // becomes 20 and 255 becomes 100. The result is not rounded.
                            this.outputSettingsMinNumericUpDown.Value = System.Convert.ToDouble(lowLimit) / System.Convert.ToDouble(2.55);
                            this.outputSettingsMaxNumericUpDown.Value = System.Convert.ToDouble(highLimit) / System.Convert.ToDouble(2.55);
                            break;
                        case 4:
                            // Subtracts 40 but floors the result at -40. The floor only triggers
                            // for negative inputs: 100 shows 60, 0 shows -40, and -5 also shows
                            // -40.
                            if (lowLimit - 40 < -40) this.outputSettingsMinNumericUpDown.Value = -40;
                            else this.outputSettingsMinNumericUpDown.Value = System.Convert.ToDouble(lowLimit - 40);
                            if (highLimit - 40 < -40) this.outputSettingsMaxNumericUpDown.Value = -40;
                            else this.outputSettingsMaxNumericUpDown.Value = System.Convert.ToDouble(highLimit - 40);
                            break;
                        case 5:
                            // Same offset-and-floor rule as type 4, applied to type 5.
                            if (lowLimit - 40 < -40) this.outputSettingsMinNumericUpDown.Value = -40;
                            else this.outputSettingsMinNumericUpDown.Value = System.Convert.ToDouble(lowLimit - 40);
                            if (highLimit - 40 < -40) this.outputSettingsMaxNumericUpDown.Value = -40;
                            else this.outputSettingsMaxNumericUpDown.Value = System.Convert.ToDouble(highLimit - 40);
                            break;
                        case 6:
                            // Same divide-by-2.55 rule as type 3.
                            this.outputSettingsMinNumericUpDown.Value = System.Convert.ToDouble(lowLimit) / System.Convert.ToDouble(2.55);
                            this.outputSettingsMaxNumericUpDown.Value = System.Convert.ToDouble(highLimit) / System.Convert.ToDouble(2.55);
                            break;
                        case 7:
                            // Same tenths rule as type 2.
                            this.outputSettingsMinNumericUpDown.Value = System.Convert.ToDouble(System.Convert.ToDouble(lowLimit) / 10);
                            this.outputSettingsMaxNumericUpDown.Value = System.Convert.ToDouble(System.Convert.ToDouble(highLimit) / 10);
                            break;
                        case 8:
                            // Divides by 231.81 and rounds to two decimals: 1000 gives 4.3139...,
                            // shown as 4.31.
                            this.outputSettingsMinNumericUpDown.Value = Math.Round(System.Convert.ToDouble(lowLimit) / System.Convert.ToDouble(231.81), 2);
                            this.outputSettingsMaxNumericUpDown.Value = Math.Round(System.Convert.ToDouble(highLimit) / System.Convert.ToDouble(231.81), 2);
                            break;
                        case 9:
                            // The divisor is 255 / (FuelSensorValue / 10), so the displayed value
                            // equals limit × FuelSensorValue / 2550, rounded to one decimal. With
                            // FuelSensorValue 100 the divisor is 25.5, so a limit of 51 shows 2.0.
                            // The 10d forces double division. A FuelSensorValue of 0 makes the
                            // divisor +Infinity, so a finite limit shows 0.
                            this.outputSettingsMinNumericUpDown.Value = Math.Round(Convert.ToDouble(Convert.ToDouble(lowLimit) / Convert.ToDouble(Convert.ToDouble((Convert.ToDouble(255) / (App.SharedConnectedDevice.SetupTableData.FuelSensorValue / 10d))))), 1);
                            // Uses the same FuelSensorValue-based divisor as the min value. Both
                            // limits therefore move together if the shared sensor value changes
                            // between calls.
                            this.outputSettingsMaxNumericUpDown.Value = Math.Round(Convert.ToDouble(Convert.ToDouble(highLimit) / Convert.ToDouble(Convert.ToDouble((Convert.ToDouble(255) / (App.SharedConnectedDevice.SetupTableData.FuelSensorValue / 10d))))), 1);
                            break;
                        case 10:
                            // Types 10 and 11 show the raw limits unchanged, with an implicit
                            // int-to-double conversion.
                            this.outputSettingsMinNumericUpDown.Value = lowLimit;
                            this.outputSettingsMaxNumericUpDown.Value = highLimit;
                            break;
                        case 11:
                            this.outputSettingsMinNumericUpDown.Value = lowLimit;
                            this.outputSettingsMaxNumericUpDown.Value = highLimit;
                            break;
                        case 12:
                            // Type 12 shares the tenths rule of types 2 and 7.
                            this.outputSettingsMinNumericUpDown.Value = System.Convert.ToDouble(System.Convert.ToDouble(lowLimit) / 10);
                            this.outputSettingsMaxNumericUpDown.Value = System.Convert.ToDouble(System.Convert.ToDouble(highLimit) / 10);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Swallowed after logging. If the max assignment throws, the min up-down keeps its
                // new value while max keeps its old one.
                Crashes.TrackError(ex);
            }
        }
    }
}
