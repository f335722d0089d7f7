/*
 * Code-behind handlers that send edits on the general settings page to the connected device and
 * reconfigure the output-settings controls. Each edit handler does nothing until `loadCompleted`
 * is true. It then updates `App.SharedConnectedDevice.SetupTableData` and sends the new value
 * through `ThreePartWriteCallback`, always with 230 as the first argument and a fixed position as
 * the second. Text fields are sent one character per call into fixed 15-position ranges.
 * `SetOutputSettingsDisplay` picks units, ranges and step sizes for the min/max spinners from a
 * numeric type code. Every handler reports caught exceptions to App Center through
 * `Crashes.TrackError` instead of rethrowing them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MyApp.Models;
using Microsoft.AppCenter.Crashes;

namespace MyApp.Views
{
    public partial class GeneralPage : ContentPage
    {
        /// <summary>
        /// Sets up the min/max spinners for one output. `pinIndex` decides whether the controls are
        /// usable at all, and `value` selects a unit scheme. Both spinners always get the same
        /// range and step, so either one can be set anywhere in the allowed span.
        /// </summary>
        private void SetOutputSettingsDisplay(int pinIndex, int value)
        {
            try
            {
                // Starts from a hidden, disabled state, so a call with `pinIndex` of 0 or less
                // leaves the TPS spinner and both range spinners hidden and the settings picker
                // disabled.
                vTecTPSNumericUpDown.IsVisible = false;
                outputSelectedSettingsComboBox.IsEnabled = false;

                outputSettingsMinNumericUpDown.IsVisible = false;
                outputSettingsMaxNumericUpDown.IsVisible = false;

                // Only a positive `pinIndex` enables the picker and shows the spinners. The switch
                // below can hide them again.
                if (pinIndex > 0)
                {
                    outputSettingsMinNumericUpDown.IsVisible = true;
                    outputSettingsMaxNumericUpDown.IsVisible = true;
                    outputSelectedSettingsComboBox.IsEnabled = true;

                    // Each case rebinds the two labels to the spinners' `Value` with a unit format
                    // string. For example, "{0:F0} RPM" shows 3500 as "3500 RPM" and "{0:F1} Bar"
                    // shows 1.2 as "1.2 Bar". A value with no matching case, such as 13 or -1,
                    // leaves the spinners visible with whatever bindings, ranges and steps an
                    // earlier call set.
                    switch (value)
                    {
                        // Type 0 keeps the picker enabled but shows no range spinners.
                        case 0:
                            outputSettingsMinNumericUpDown.IsVisible = false;
                            outputSettingsMaxNumericUpDown.IsVisible = false;
                            break;
                        case 1:// RPM
                            outputSettingsMinLabel.SetBinding(Label.TextProperty, "Value", BindingMode.Default, null, "{0:F0} RPM");
                            outputSettingsMaxLabel.SetBinding(Label.TextProperty, "Value", BindingMode.Default, null, "{0:F0} RPM");
                            outputSettingsMaxNumericUpDown.Increment = 100;
                            outputSettingsMinNumericUpDown.Increment = 100;
                            outputSettingsMaxNumericUpDown.Minimum = 0;
                            outputSettingsMinNumericUpDown.Minimum = 0;
                            outputSettingsMaxNumericUpDown.Maximum = 15000;
                            outputSettingsMinNumericUpDown.Maximum = 15000;
                            // The TPS spinner appears only for the RPM scheme and only when the
                            // selected output item has ID 2. A null `SelectedItem` throws here and
                            // ends in the catch below, leaving the remaining RPM settings as
                            // already applied.
                            if (((PickerControlItem)outputSelectedComboBox.SelectedItem).ID == 2)
                            {//vTEC
                                vTecTPSNumericUpDown.IsVisible = true;
                            }
                            break;
                        case 2:// Bar
                            outputSettingsMinLabel.SetBinding(Label.TextProperty, "Value", BindingMode.Default, null, "{0:F1} Bar");
                            outputSettingsMaxLabel.SetBinding(Label.TextProperty, "Value", BindingMode.Default, null, "{0:F1} Bar");
                            // Range is 0 to 7 in steps of 0.1, so each spinner has 71 possible
                            // positions.
                            outputSettingsMaxNumericUpDown.Maximum = 7;
                            outputSettingsMinNumericUpDown.Maximum = 7;
                            outputSettingsMaxNumericUpDown.Increment = Convert.ToDouble(0.1);
                            outputSettingsMinNumericUpDown.Increment = Convert.ToDouble(0.1);
                            outputSettingsMaxNumericUpDown.Minimum = 0;
                            outputSettingsMinNumericUpDown.Minimum = 0;
                            break;
                        case 3:// Percent
                            outputSettingsMinLabel.SetBinding(Label.TextProperty, "Value", BindingMode.Default, null, "{0:F0}%");
                            outputSettingsMaxLabel.SetBinding(Label.TextProperty, "Value", BindingMode.Default, null, "{0:F0}%");
                            outputSettingsMaxNumericUpDown.Increment = 1;
                            outputSettingsMinNumericUpDown.Increment = 1;
                            outputSettingsMaxNumericUpDown.Minimum = 0;
                            outputSettingsMinNumericUpDown.Minimum = 0;
                            outputSettingsMaxNumericUpDown.Maximum = 100;
                            outputSettingsMinNumericUpDown.Maximum = 100;
                            break;
                        case 4:// deg C
                            outputSettingsMinLabel.SetBinding(Label.TextProperty, "Value", BindingMode.Default, null, "{0:F0}°C");
                            outputSettingsMaxLabel.SetBinding(Label.TextProperty, "Value", BindingMode.Default, null, "{0:F0}°C");
                            outputSettingsMaxNumericUpDown.Minimum = -40;
                            outputSettingsMinNumericUpDown.Minimum = -40;
                            outputSettingsMaxNumericUpDown.Maximum = 140;
                            outputSettingsMinNumericUpDown.Maximum = 140;
                            outputSettingsMaxNumericUpDown.Increment = 1;
                            outputSettingsMinNumericUpDown.Increment = 1;
                            break;
                        // Same °C range and step as type 4.
                        case 5:
                            outputSettingsMinLabel.SetBinding(Label.TextProperty, "Value", BindingMode.Default, null, "{0:F0}°C");
                            outputSettingsMaxLabel.SetBinding(Label.TextProperty, "Value", BindingMode.Default, null, "{0:F0}°C");
                            outputSettingsMaxNumericUpDown.Minimum = -40;
                            outputSettingsMinNumericUpDown.Minimum = -40;
                            outputSettingsMaxNumericUpDown.Maximum = 140;
                            outputSettingsMinNumericUpDown.Maximum = 140;
                            outputSettingsMaxNumericUpDown.Increment = 1;
                            outputSettingsMinNumericUpDown.Increment = 1;
                            break;
                        case 6:// TPS
                            outputSettingsMinLabel.SetBinding(Label.TextProperty, "Value", BindingMode.Default, null, "{0:F0}%");
                            outputSettingsMaxLabel.SetBinding(Label.TextProperty, "Value", BindingMode.Default, null, "{0:F0}%");
                            outputSettingsMaxNumericUpDown.Increment = 1;
                            outputSettingsMinNumericUpDown.Increment = 1;
                            outputSettingsMaxNumericUpDown.Minimum = 0;
                            outputSettingsMinNumericUpDown.Minimum = 0;
                            outputSettingsMaxNumericUpDown.Maximum = 100;
                            outputSettingsMinNumericUpDown.Maximum = 100;
                            break;
                        case 7:// Volts
                            outputSettingsMinLabel.SetBinding(Label.TextProperty, "Value", BindingMode.Default, null, "{0:F1} Volts");
                            outputSettingsMaxLabel.SetBinding(Label.TextProperty, "Value", BindingMode.Default, null, "{0:F1} Volts");
                            outputSettingsMaxNumericUpDown.Increment = Convert.ToDouble(0.1);
                            outputSettingsMinNumericUpDown.Increment = Convert.ToDouble(0.1);
                            outputSettingsMaxNumericUpDown.Minimum = 0;
                            outputSettingsMinNumericUpDown.Minimum = 0;
                            outputSettingsMaxNumericUpDown.Maximum = 24;
                            outputSettingsMinNumericUpDown.Maximum = 24;
                            break;
                        // Finer Bar scale, 0 to 1.1 in steps of 0.01, shown with two decimals.
                        case 8:
                            outputSettingsMinLabel.SetBinding(Label.TextProperty, "Value", BindingMode.Default, null, "{0:F2} Bar");
                            outputSettingsMaxLabel.SetBinding(Label.TextProperty, "Value", BindingMode.Default, null, "{0:F2} Bar");
                            outputSettingsMaxNumericUpDown.Maximum = Convert.ToDouble(1.1);
                            outputSettingsMinNumericUpDown.Maximum = Convert.ToDouble(1.1);
                            outputSettingsMaxNumericUpDown.Increment = Convert.ToDouble(0.01);
                            outputSettingsMinNumericUpDown.Increment = Convert.ToDouble(0.01);
                            outputSettingsMaxNumericUpDown.Minimum = 0;
                            outputSettingsMinNumericUpDown.Minimum = 0;
                            break;
                        case 9:// Fuel Tank Pressure
                            outputSettingsMinLabel.SetBinding(Label.TextProperty, "Value", BindingMode.Default, null, "{0:F1} Bar");
                            outputSettingsMaxLabel.SetBinding(Label.TextProperty, "Value", BindingMode.Default, null, "{0:F1} Bar");
                            // The upper bound comes from the device's setup data, divided by 10. A
                            // `FuelSensorValue` of 70 gives a maximum of 7.0 Bar.
                            outputSettingsMaxNumericUpDown.Maximum = Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.FuelSensorValue) / 10;
                            outputSettingsMinNumericUpDown.Maximum = Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.FuelSensorValue) / 10;
                            outputSettingsMaxNumericUpDown.Increment = Convert.ToDouble(0.1);
                            outputSettingsMinNumericUpDown.Increment = Convert.ToDouble(0.1);
                            outputSettingsMaxNumericUpDown.Minimum = 0;
                            outputSettingsMinNumericUpDown.Minimum = 0;

                            break;
                        case 10:// Boost Error
                            outputSettingsMinLabel.SetBinding(Label.TextProperty, "Value", BindingMode.Default, null, "{0:F0}%");
                            outputSettingsMaxLabel.SetBinding(Label.TextProperty, "Value", BindingMode.Default, null, "{0:F0}%");
                            outputSettingsMaxNumericUpDown.Increment = 1;
                            outputSettingsMinNumericUpDown.Increment = 1;
                            outputSettingsMaxNumericUpDown.Minimum = 0;
                            outputSettingsMinNumericUpDown.Minimum = 0;
                            outputSettingsMaxNumericUpDown.Maximum = 100;
                            outputSettingsMinNumericUpDown.Maximum = 100;
                            break;
                        case 11:// Spark
                            outputSettingsMinLabel.SetBinding(Label.TextProperty, "Value", BindingMode.Default, null, "{0:F0}°");
                            outputSettingsMaxLabel.SetBinding(Label.TextProperty, "Value", BindingMode.Default, null, "{0:F0}°");
                            outputSettingsMaxNumericUpDown.Increment = 1;
                            outputSettingsMinNumericUpDown.Increment = 1;
                            outputSettingsMaxNumericUpDown.Minimum = 0;
                            outputSettingsMinNumericUpDown.Minimum = 0;
                            // Degrees run from 0 to 254 in whole steps.
                            outputSettingsMaxNumericUpDown.Maximum = 254;
                            outputSettingsMinNumericUpDown.Maximum = 254;
                            break;
                        case 12:// Injector Pulse
                            outputSettingsMinLabel.SetBinding(Label.TextProperty, "Value", BindingMode.Default, null, "{0:F1} ms");
                            outputSettingsMaxLabel.SetBinding(Label.TextProperty, "Value", BindingMode.Default, null, "{0:F1} ms");
                            outputSettingsMaxNumericUpDown.Increment = Convert.ToDouble(0.1);
                            outputSettingsMinNumericUpDown.Increment = Convert.ToDouble(0.1);
                            outputSettingsMaxNumericUpDown.Minimum = 0;
                            outputSettingsMinNumericUpDown.Minimum = 0;
                            outputSettingsMaxNumericUpDown.Maximum = 24;
                            outputSettingsMinNumericUpDown.Maximum = 24;
                            break;
                        default:
                            break;
                    }

                }
            }
            catch (Exception ex)
            {
                // Exceptions from any case are logged, and the controls stay as far as the method
                // got.
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Forwards a tap on the flash-write control to `FlashWriteCallback` with no checks of its
        /// own.
        /// </summary>
        private void flashWrite_Tapped(object sender, EventArgs e)
        {
            FlashWriteCallback();
        }

        /// <summary>
        /// Sends the vehicle name to positions 170 through 184 whenever the text differs from the
        /// stored name.
        /// </summary>
        private void nameTextbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    // Comparing with the stored value skips the writes when the text is set to the
                    // value it already holds.
                    if (nameTextbox.Text != App.SharedConnectedDevice.SetupTableData.VehicleName)
                    {
                        // The stored name keeps the raw text, but the bytes sent come from the
                        // trimmed text, so leading and trailing spaces never reach the device.
                        App.SharedConnectedDevice.SetupTableData.VehicleName = nameTextbox.Text;
                        int vaIndex = 170;
                        char[] vArray = App.SharedConnectedDevice.SetupTableData.VehicleName.Trim().ToCharArray(0, App.SharedConnectedDevice.SetupTableData.VehicleName.Trim().Length);
                        // Trace: `vaIndex` runs 170 to 184 and the loop breaks once it reaches
                        // 185. At most 15 bytes are sent even though `i` could reach 15, and a
                        // longer name is cut to its first 15 characters. Positions past the end of
                        // the text get 0, so "Civic" sends 5 characters and then 10 zeros.
                        for (int i = 0; i < 16; i++)
                        {
                            if (i >= vArray.Length)
                            {
                                ThreePartWriteCallback(230, (byte)vaIndex, 0);
                            }
                            else
                            {
                                // `Convert.ToByte` throws for a character above 255. The catch
                                // then logs it, and the positions already sent keep their new
                                // bytes.
                                ThreePartWriteCallback(230, (byte)vaIndex, Convert.ToByte(vArray[i]));
                            }

                            vaIndex++;
                            if (vaIndex == 185)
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
        /// Same scheme as the name handler, but for the model text in positions 185 through 199.
        /// </summary>
        private void modelTextbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    if (modelTextbox.Text != App.SharedConnectedDevice.SetupTableData.VehicleModel)
                    {
                        App.SharedConnectedDevice.SetupTableData.VehicleModel = modelTextbox.Text;
                        int vaIndex = 185;
                        // Bytes come from the trimmed model text, while the stored value keeps the
                        // text as typed.
                        char[] vArray = App.SharedConnectedDevice.SetupTableData.VehicleModel.Trim().ToCharArray(0, App.SharedConnectedDevice.SetupTableData.VehicleModel.Trim().Length);
                        for (int i = 0; i < 16; i++)
                        {
                            if (i >= vArray.Length)
                            {
                                ThreePartWriteCallback(230, (byte)vaIndex, 0);
                            }
                            else
                            {
                                ThreePartWriteCallback(230, (byte)vaIndex, Convert.ToByte(vArray[i]));
                            }
                            vaIndex++;
                            // The break at 200 limits the write to 15 positions, so it never
                            // reaches the engine range that starts at 200.
                            if (vaIndex == 200)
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
        /// Same scheme again, for the engine description in positions 200 through 214.
        /// </summary>
        private void engineTextbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    if (engineTextbox.Text != App.SharedConnectedDevice.SetupTableData.EngineTypeDescription)
                    {
                        App.SharedConnectedDevice.SetupTableData.EngineTypeDescription = engineTextbox.Text;
                        int vaIndex = 200;
                        char[] vArray = App.SharedConnectedDevice.SetupTableData.EngineTypeDescription.Trim().ToCharArray(0, App.SharedConnectedDevice.SetupTableData.EngineTypeDescription.Trim().Length);
                        for (int i = 0; i < 16; i++)
                        {
                            if (i >= vArray.Length)
                            {
                                ThreePartWriteCallback(230, (byte)vaIndex, 0);
                            }
                            else
                            {
                                ThreePartWriteCallback(230, (byte)vaIndex, Convert.ToByte(vArray[i]));
                            }

                            vaIndex++;
                            // Stopping at 215 caps this field at 15 characters, like the other two
                            // text fields.
                            if (vaIndex == 215)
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
        /// Sends the checkbox state to position 158, then records it in the setup data.
        /// </summary>
        private void saveSetupDataCheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    // `Convert.ToByte` of a bool gives 1 for checked and 0 for unchecked.
                    ThreePartWriteCallback(230, 158, Convert.ToByte(saveSetupDataCheckBox.IsChecked));
                    App.SharedConnectedDevice.SetupTableData.SetupSave = saveSetupDataCheckBox.IsChecked;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Stores the chosen tuning mode ID and sends it to position 136.
        /// </summary>
        private void tuningModeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    PickerControlItem selectedPickerItem = (PickerControlItem)tuningModeComboBox.SelectedItem;
                    App.SharedConnectedDevice.SetupTableData.AdjustmentType = selectedPickerItem.ID;
                    // The cast to byte keeps only the low 8 bits of the ID, so an ID must stay
                    // within 0 to 255 to arrive unchanged.
                    ThreePartWriteCallback(230, 136, (byte)App.SharedConnectedDevice.SetupTableData.AdjustmentType);
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Asks for confirmation before sending a new dual map choice to position 13. On cancel,
        /// the picker goes back to the stored choice.
        /// </summary>
        private void dualMapSelectionComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    // `handleSelection` tells a user change apart from the programmatic revert
                    // done on cancel. While it is false, one event passes without a prompt.
                    if (handleSelection)
                    {
                        // The alert is awaited on the main thread after this handler has already
                        // returned. So the line after this block runs before the user answers.
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            bool answer = await DisplayAlert("WARNING", "The setting you are about to change will alter the Input or Output positions of your connections which may damage the ECU or your components on the engine. It is strongly advised to disconnect the output connectors from the ECU and confirm that wiring on your Engine correlates to the connections printed from the GP Layout in the software. If you don't want to change the setting on the device then click the CANCEL button. If you like to change the setting in the software, click the OK button.", "Ok", "Cancel");

                            if (answer)
                            {
                                // On OK, the item read is whatever the picker holds at the time
                                // the user answers. The stored value and the device both take its
                                // ID.
                                PickerControlItem selectedPickerItem = (PickerControlItem)dualMapSelectionComboBox.SelectedItem;
                                App.SharedConnectedDevice.SetupTableData.DualMapSwitch = selectedPickerItem.ID;
                                ThreePartWriteCallback(230, 13, (byte)App.SharedConnectedDevice.SetupTableData.DualMapSwitch);
                            }
                            else
                            {
                                // Clearing the flag before reassigning `SelectedItem` means the
                                // selection change this causes re-enters the handler without
                                // prompting again. That pass then sets the flag back to true.
                                handleSelection = false;
                                List<PickerControlItem> vItems = (List<PickerControlItem>)dualMapSelectionComboBox.ItemsSource;
                                // Restores the item whose ID matches the stored `DualMapSwitch`.
                                // If no item matches, `FirstOrDefault` yields null and the picker
                                // is left with no selection.
                                dualMapSelectionComboBox.SelectedItem = vItems.Where(i => i.ID == App.SharedConnectedDevice.SetupTableData.DualMapSwitch).FirstOrDefault();
                            }
                        });
                    }
                    // Re-arms the prompt for the next user change, both after queuing the alert
                    // and after a suppressed revert pass.
                    handleSelection = true;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Rebuilds the output-type display for the newly selected output.
        /// </summary>
        private void outputSelectedComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    // `blockChanging` is true only while `SetSelectedGPType` runs. Other handlers
                    // that read it during that call can tell the changes come from this refresh
                    // and not from the user.
                    blockChanging = true;
                    SetSelectedGPType();
                    blockChanging = false;
                }
            }
            catch (Exception ex)
            {
                // If `SetSelectedGPType` throws, the line that resets `blockChanging` is skipped,
                // so the flag stays true after this handler returns.
                Crashes.TrackError(ex);
            }
        }


    }
}
