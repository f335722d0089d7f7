/*
 * Turns edits made on this page's output and auxiliary controls into single-byte writes to the
 * connected device, and keeps App.SharedConnectedDevice.SetupTableData in step with what is sent.
 * Each handler reads its controls and updates the matching GP1 to GP10 entry or setup field. It
 * then sends one byte through ThreePartWriteCallback with a prefix byte and an address byte. Most
 * handlers do nothing until loadCompleted is true, and nothing while blockChanging is true. The
 * limit handlers scale the shown value into a byte by the type selected in
 * outputSelectedSettingsComboBox, for the output selected in outputSelectedComboBox. Every handler
 * catches all exceptions and reports them to App Center instead of letting them reach the UI.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using MyApp.Services;
using MyApp.Models;
using Infragistics.Controls.Gauges;
using Infragistics.Controls.Charts;

using Microsoft.AppCenter.Crashes;
using Microsoft.AppCenter.Analytics;

namespace MyApp.Views
{
    public partial class GeneralPage : ContentPage
    {
        /// <summary>
        /// Handles a change of output type for the output chosen in outputSelectedComboBox. It
        /// first refreshes the settings display for that output's PinIndex with the new type. Then
        /// it writes the type byte to the device, stores it as TypeID and passes the stored limits
        /// with the new type to SetGPOutputValues. Output IDs outside 1 to 10 match no case, so
        /// nothing is displayed or written.
        /// </summary>
        private void outputSelectedSettingsComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Both flags are fields shared by every output handler here; while loadCompleted
                // is false or blockChanging is true, the event is ignored entirely, including the
                // device write.
                if (loadCompleted && !blockChanging)
                {
                    // Both pickers are read on each call. A null selection throws
                    // NullReferenceException at .ID, and an item that is not a PickerControlItem
                    // throws InvalidCastException; either way the call ends in the catch below
                    // with nothing written.
                    PickerControlItem typeItem = (PickerControlItem)outputSelectedSettingsComboBox.SelectedItem;
                    PickerControlItem selectItem = (PickerControlItem)outputSelectedComboBox.SelectedItem;

                    // The picker ID is the type code itself. It is narrowed to Int16 here and to a
                    // byte in the second switch, so an ID outside 0 to 255 throws
                    // OverflowException there, after SetOutputSettingsDisplay has already run.
                    Int16 type = Convert.ToInt16(typeItem.ID);

                    // Output N maps to entry GPN; this switch only chooses which entry's PinIndex
                    // goes to SetOutputSettingsDisplay.
                    switch (selectItem.ID)
                    {
                        case 1:
                            SetOutputSettingsDisplay(App.SharedConnectedDevice.SetupTableData.GP1.PinIndex, type);
                            break;
                        case 2:
                            SetOutputSettingsDisplay(App.SharedConnectedDevice.SetupTableData.GP2.PinIndex, type);
                            break;
                        case 3:
                            SetOutputSettingsDisplay(App.SharedConnectedDevice.SetupTableData.GP3.PinIndex, type);
                            break;
                        case 4:
                            SetOutputSettingsDisplay(App.SharedConnectedDevice.SetupTableData.GP4.PinIndex, type);
                            break;
                        case 5:
                            SetOutputSettingsDisplay(App.SharedConnectedDevice.SetupTableData.GP5.PinIndex, type);
                            break;
                        case 6:
                            SetOutputSettingsDisplay(App.SharedConnectedDevice.SetupTableData.GP6.PinIndex, type);
                            break;
                        case 7:
                            SetOutputSettingsDisplay(App.SharedConnectedDevice.SetupTableData.GP7.PinIndex, type);
                            break;
                        case 8:
                            SetOutputSettingsDisplay(App.SharedConnectedDevice.SetupTableData.GP8.PinIndex, type);
                            break;
                        case 9:
                            SetOutputSettingsDisplay(App.SharedConnectedDevice.SetupTableData.GP9.PinIndex, type);
                            break;
                        case 10:
                            SetOutputSettingsDisplay(App.SharedConnectedDevice.SetupTableData.GP10.PinIndex, type);
                            break;
                    }

                    // This switch writes and stores the type. Type addresses start at 0x47 for GP1
                    // and rise by four per output, so GP3 uses 0x47 + 2 × 4 = 0x4F and GP10 uses
                    // 0x6B. The low and high limit addresses used by the handlers below sit one
                    // and two above each type address.
                    switch (selectItem.ID)
                    {
                        case 1:
                            // The byte conversion happens before the write and before TypeID is
                            // set, so if it throws, neither the device nor the stored TypeID
                            // receives the new type.
                            ThreePartWriteCallback(0XEC, 0X47, Convert.ToByte(type));
                            App.SharedConnectedDevice.SetupTableData.GP1.TypeID = type;
                            // SetGPOutputValues receives the raw limit bytes already stored for
                            // this output together with the new type; this handler neither
                            // rescales those limits nor writes them to the device.
                            SetGPOutputValues(App.SharedConnectedDevice.SetupTableData.GP1.LowLimit,
                                             App.SharedConnectedDevice.SetupTableData.GP1.HighLimit,
                                             App.SharedConnectedDevice.SetupTableData.GP1.TypeID);

                            break;
                        case 2:
                            ThreePartWriteCallback(0XEC, 0X4B, Convert.ToByte(type));
                            App.SharedConnectedDevice.SetupTableData.GP2.TypeID = type;
                            SetGPOutputValues(App.SharedConnectedDevice.SetupTableData.GP2.LowLimit,
                                             App.SharedConnectedDevice.SetupTableData.GP2.HighLimit,
                                             App.SharedConnectedDevice.SetupTableData.GP2.TypeID);

                            break;
                        case 3:
                            ThreePartWriteCallback(0XEC, 0X4F, Convert.ToByte(type));
                            App.SharedConnectedDevice.SetupTableData.GP3.TypeID = type;

                            SetGPOutputValues(App.SharedConnectedDevice.SetupTableData.GP3.LowLimit,
                                             App.SharedConnectedDevice.SetupTableData.GP3.HighLimit,
                                             App.SharedConnectedDevice.SetupTableData.GP3.TypeID);
                            break;
                        case 4:
                            ThreePartWriteCallback(0XEC, 0X53, Convert.ToByte(type));
                            App.SharedConnectedDevice.SetupTableData.GP4.TypeID = type;
                            SetGPOutputValues(App.SharedConnectedDevice.SetupTableData.GP4.LowLimit,
                                             App.SharedConnectedDevice.SetupTableData.GP4.HighLimit,
                                             App.SharedConnectedDevice.SetupTableData.GP4.TypeID);

                            break;
                        case 5:
                            ThreePartWriteCallback(0XEC, 0X57, Convert.ToByte(type));
                            App.SharedConnectedDevice.SetupTableData.GP5.TypeID = type;
                            SetGPOutputValues(App.SharedConnectedDevice.SetupTableData.GP5.LowLimit,
                                             App.SharedConnectedDevice.SetupTableData.GP5.HighLimit,
                                             App.SharedConnectedDevice.SetupTableData.GP5.TypeID);

                            break;
                        case 6:
                            ThreePartWriteCallback(0XEC, 0X5B, Convert.ToByte(type));
                            App.SharedConnectedDevice.SetupTableData.GP6.TypeID = type;
                            SetGPOutputValues(App.SharedConnectedDevice.SetupTableData.GP6.LowLimit,
                                             App.SharedConnectedDevice.SetupTableData.GP6.HighLimit,
                                             App.SharedConnectedDevice.SetupTableData.GP6.TypeID);

                            break;
                        case 7:
                            ThreePartWriteCallback(0XEC, 0X5F, Convert.ToByte(type));
                            App.SharedConnectedDevice.SetupTableData.GP7.TypeID = type;
                            SetGPOutputValues(App.SharedConnectedDevice.SetupTableData.GP7.LowLimit,
                                             App.SharedConnectedDevice.SetupTableData.GP7.HighLimit,
                                             App.SharedConnectedDevice.SetupTableData.GP7.TypeID);
                            break;
                        case 8:
                            ThreePartWriteCallback(0XEC, 0X63, Convert.ToByte(type));
                            App.SharedConnectedDevice.SetupTableData.GP8.TypeID = type;
                            SetGPOutputValues(App.SharedConnectedDevice.SetupTableData.GP8.LowLimit,
                                             App.SharedConnectedDevice.SetupTableData.GP8.HighLimit,
                                             App.SharedConnectedDevice.SetupTableData.GP8.TypeID);

                            break;
                        case 9:
                            ThreePartWriteCallback(0XEC, 0X67, Convert.ToByte(type));
                            App.SharedConnectedDevice.SetupTableData.GP9.TypeID = type;
                            SetGPOutputValues(App.SharedConnectedDevice.SetupTableData.GP9.LowLimit,
                                             App.SharedConnectedDevice.SetupTableData.GP9.HighLimit,
                                             App.SharedConnectedDevice.SetupTableData.GP9.TypeID);

                            break;
                        case 10:
                            ThreePartWriteCallback(0XEC, 0X6B, Convert.ToByte(type));
                            App.SharedConnectedDevice.SetupTableData.GP10.TypeID = type;
                            SetGPOutputValues(App.SharedConnectedDevice.SetupTableData.GP10.LowLimit,
                                             App.SharedConnectedDevice.SetupTableData.GP10.HighLimit,
                                             App.SharedConnectedDevice.SetupTableData.GP10.TypeID);
                            break;
                    }
                }
            }
            catch(Exception ex)
            {
                // Any exception from the casts, conversions or callbacks is recorded as a handled
                // error with App Center Crashes, and the event returns normally.
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Converts the minimum shown for the selected output into the device's byte form for the
        /// current type. When that byte differs from the stored LowLimit, it stores the byte and
        /// writes it to the device. The scale depends only on the type picker, not on the output's
        /// stored TypeID, so the conversion follows whatever type the settings picker currently
        /// shows.
        /// </summary>
        private void outputSettingsMinNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                if (loadCompleted && !blockChanging)
                {
                    // Stays 0 for type 0 and for any type ID without a case, so such types send a
                    // low limit of 0 whenever the stored value differs.
                    byte minSliderSelect = 0;
                    PickerControlItem typeItem = (PickerControlItem)outputSelectedSettingsComboBox.SelectedItem;

                    // Each case reverses the display scaling for one type. Convert.ToByte rounds a
                    // fractional result to the nearest whole number, ties to even, and throws
                    // OverflowException for results below 0 or above 255; that exception skips
                    // both the store and the write.
                    switch (typeItem.ID)
                    {
                        case 0:
                            minSliderSelect = Convert.ToByte(00);
                            break;
                        case 1:
                            // Type 1 divides by 100, so a shown 5000 becomes 50, and anything from
                            // 25550 upward no longer fits a byte.
                            minSliderSelect = Convert.ToByte(outputSettingsMinNumericUpDown.Value / 100);
                            break;
                        case 2:
                            // Types 2, 7 and 12 multiply by 10, keeping one decimal place: 12.5
                            // becomes 125, and the largest value that fits is 25.5.
                            minSliderSelect = Convert.ToByte(outputSettingsMinNumericUpDown.Value * 10);
                            break;
                        case 3:
                            // Types 3 and 6 map 0 to 100 onto 0 to 255: a shown 40 gives 40 × 2.55
                            // ≈ 102, and 100 gives 255.
                            minSliderSelect = Convert.ToByte(outputSettingsMinNumericUpDown.Value * 2.55);
                            break;
                        case 4:
                            // Types 4 and 5 shift by 40, so a shown -40 becomes 0, 20 becomes 60,
                            // and the accepted range is -40 to 215.
                            minSliderSelect = Convert.ToByte(outputSettingsMinNumericUpDown.Value + 40);
                            break;
                        case 5:
                            minSliderSelect = Convert.ToByte(outputSettingsMinNumericUpDown.Value + 40);
                            break;
                        case 6:
                            minSliderSelect = Convert.ToByte(outputSettingsMinNumericUpDown.Value * 2.55);
                            break;
                        case 7:
                            minSliderSelect = Convert.ToByte(outputSettingsMinNumericUpDown.Value * 10);
                            break;
                        case 8:
                            // Type 8 multiplies by 231.81 and rounds with Math.Round: a shown 0.5
                            // gives 115.905, which becomes 116. Shown values above about 1.102
                            // overflow the byte.
                            minSliderSelect = Convert.ToByte(Math.Round(Convert.ToDouble(outputSettingsMinNumericUpDown.Value) * 231.81));
                            break;
                        case 9:
                            // Type 9 scales by 255 divided by a tenth of FuelSensorValue, so full
                            // scale equals FuelSensorValue / 10. With FuelSensorValue 1000 the
                            // factor is 2.55, and a shown 40 gives 102. A FuelSensorValue of 0
                            // makes the factor infinite, and the conversion throws
                            // OverflowException, caught below.
                            minSliderSelect = Convert.ToByte(outputSettingsMinNumericUpDown.Value * (Convert.ToDouble(255) / (App.SharedConnectedDevice.SetupTableData.FuelSensorValue / 10d)));
                            break;
                        case 10:
                            // Types 10 and 11 are sent unscaled, so the shown value must already
                            // lie between 0 and 255.
                            minSliderSelect = Convert.ToByte(outputSettingsMinNumericUpDown.Value);
                            break;
                        case 11:
                            minSliderSelect = Convert.ToByte(outputSettingsMinNumericUpDown.Value);
                            break;
                        case 12:
                            minSliderSelect = Convert.ToByte(outputSettingsMinNumericUpDown.Value * 10);
                            break;
                    }

                    // The output number is read only after the conversion, so a failed conversion
                    // never reaches any output's stored data.
                    PickerControlItem selectItem = (PickerControlItem)outputSelectedComboBox.SelectedItem;

                    // Outputs outside 1 to 10 match no case, so the converted minimum is neither
                    // stored nor written.
                    switch (selectItem.ID)
                    {
                        case 1:
                            // The limit is stored and written only when the converted byte differs
                            // from LowLimit. Re-entering the same value sends nothing, and so does
                            // a value that rounds to the stored byte: under type 3, both 40 and
                            // 40.1 give 102.
                            if (App.SharedConnectedDevice.SetupTableData.GP1.LowLimit != Convert.ToInt32(minSliderSelect))
                            {
                                App.SharedConnectedDevice.SetupTableData.GP1.LowLimit = Convert.ToInt32(minSliderSelect);
                                // Low limit addresses are the type address plus one: 0x48 for GP1,
                                // rising by four per output to 0x6C for GP10. LowLimit is set
                                // first, so it already holds the new byte when the write is
                                // issued.
                                ThreePartWriteCallback(0XEC, 0X48, Convert.ToByte(minSliderSelect));
                            }
                            break;
                        case 2:
                            if (App.SharedConnectedDevice.SetupTableData.GP2.LowLimit != Convert.ToInt32(minSliderSelect))
                            {
                                App.SharedConnectedDevice.SetupTableData.GP2.LowLimit = Convert.ToInt32(minSliderSelect);
                                ThreePartWriteCallback(0XEC, 0X4C, Convert.ToByte(minSliderSelect));
                            }
                            break;
                        case 3:
                            if (App.SharedConnectedDevice.SetupTableData.GP3.LowLimit != Convert.ToInt32(minSliderSelect))
                            {
                                App.SharedConnectedDevice.SetupTableData.GP3.LowLimit = Convert.ToInt32(minSliderSelect);
                                ThreePartWriteCallback(0XEC, 0X50, Convert.ToByte(minSliderSelect));
                            }
                            break;
                        case 4:
                            if (App.SharedConnectedDevice.SetupTableData.GP4.LowLimit != Convert.ToInt32(minSliderSelect))
                            {
                                App.SharedConnectedDevice.SetupTableData.GP4.LowLimit = Convert.ToInt32(minSliderSelect);
                                ThreePartWriteCallback(0XEC, 0X54, Convert.ToByte(minSliderSelect));
                            }
                            break;
                        case 5:
                            if (App.SharedConnectedDevice.SetupTableData.GP5.LowLimit != Convert.ToInt32(minSliderSelect))
                            {
                                App.SharedConnectedDevice.SetupTableData.GP5.LowLimit = Convert.ToInt32(minSliderSelect);
                                ThreePartWriteCallback(0XEC, 0X58, Convert.ToByte(minSliderSelect));
                            }
                            break;
                        case 6:
                            if (App.SharedConnectedDevice.SetupTableData.GP6.LowLimit != Convert.ToInt32(minSliderSelect))
                            {
                                App.SharedConnectedDevice.SetupTableData.GP6.LowLimit = Convert.ToInt32(minSliderSelect);
                                ThreePartWriteCallback(0XEC, 0X5C, Convert.ToByte(minSliderSelect));
                            }
                            break;
                        case 7:
                            if (App.SharedConnectedDevice.SetupTableData.GP7.LowLimit != Convert.ToInt32(minSliderSelect))
                            {
                                App.SharedConnectedDevice.SetupTableData.GP7.LowLimit = Convert.ToInt32(minSliderSelect);
                                ThreePartWriteCallback(0XEC, 0X60, Convert.ToByte(minSliderSelect));
                            }
                            break;
                        case 8:
                            if (App.SharedConnectedDevice.SetupTableData.GP8.LowLimit != Convert.ToInt32(minSliderSelect))
                            {
                                App.SharedConnectedDevice.SetupTableData.GP8.LowLimit = Convert.ToInt32(minSliderSelect);
                                ThreePartWriteCallback(0XEC, 0X64, Convert.ToByte(minSliderSelect));
                            }
                            break;
                        case 9:
                            if (App.SharedConnectedDevice.SetupTableData.GP9.LowLimit != Convert.ToInt32(minSliderSelect))
                            {
                                App.SharedConnectedDevice.SetupTableData.GP9.LowLimit = Convert.ToInt32(minSliderSelect);
                                ThreePartWriteCallback(0XEC, 0X68, Convert.ToByte(minSliderSelect));
                            }
                            break;
                        case 10:
                            if (App.SharedConnectedDevice.SetupTableData.GP10.LowLimit != Convert.ToInt32(minSliderSelect))
                            {
                                App.SharedConnectedDevice.SetupTableData.GP10.LowLimit = Convert.ToInt32(minSliderSelect);
                                ThreePartWriteCallback(0XEC, 0X6C, Convert.ToByte(minSliderSelect));
                            }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure before the store leaves LowLimit unchanged; a failure inside
                // ThreePartWriteCallback comes after LowLimit has already been updated.
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Mirror of the minimum handler for HighLimit: the same per-type scaling turns the shown
        /// maximum into a byte, which is stored and written only when it differs from the stored
        /// HighLimit. The two handlers share no code, so a change to one scaling case has to be
        /// made in both.
        /// </summary>
        private void outputSettingsMaxNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                if (loadCompleted && !blockChanging)
                {
                    byte maxSliderSelect = 0;
                    PickerControlItem typeItem = (PickerControlItem)outputSelectedSettingsComboBox.SelectedItem;

                    // Same type cases and ranges as the minimum handler; for example, under type 4
                    // a shown 100 becomes 140, and under type 1 a shown 12000 becomes 120.
                    switch (typeItem.ID)
                    {
                        case 0:
                            maxSliderSelect = Convert.ToByte(00);
                            break;
                        case 1:
                            maxSliderSelect = Convert.ToByte(outputSettingsMaxNumericUpDown.Value / 100);
                            break;
                        case 2:
                            maxSliderSelect = Convert.ToByte(outputSettingsMaxNumericUpDown.Value * 10);
                            break;
                        case 3:
                            maxSliderSelect = Convert.ToByte(outputSettingsMaxNumericUpDown.Value * 2.55);
                            break;
                        case 4:
                            maxSliderSelect = Convert.ToByte(outputSettingsMaxNumericUpDown.Value + 40);
                            break;
                        case 5:
                            maxSliderSelect = Convert.ToByte(outputSettingsMaxNumericUpDown.Value + 40);
                            break;
                        case 6:
                            maxSliderSelect = Convert.ToByte(outputSettingsMaxNumericUpDown.Value * 2.55);
                            break;
                        case 7:
                            maxSliderSelect = Convert.ToByte(outputSettingsMaxNumericUpDown.Value * 10);
                            break;
                        case 8:
                            maxSliderSelect = Convert.ToByte(Math.Round(Convert.ToDouble(outputSettingsMaxNumericUpDown.Value) * 231.81));
                            break;
                        case 9:
                            // As with the minimum, the type 9 factor depends on the device's
                            // FuelSensorValue, so the same shown maximum can map to different
                            // bytes on different devices.
                            maxSliderSelect = Convert.ToByte(outputSettingsMaxNumericUpDown.Value * (Convert.ToDouble(255) / (App.SharedConnectedDevice.SetupTableData.FuelSensorValue / 10d)));
                            break;
                        case 10:
                            maxSliderSelect = Convert.ToByte(outputSettingsMaxNumericUpDown.Value);
                            break;
                        case 11:
                            maxSliderSelect = Convert.ToByte(outputSettingsMaxNumericUpDown.Value);
                            break;
                        case 12:
                            maxSliderSelect = Convert.ToByte(outputSettingsMaxNumericUpDown.Value * 10);
                            break;
                    }

                    PickerControlItem selectItem = (PickerControlItem)outputSelectedComboBox.SelectedItem;

                    // Outputs outside 1 to 10 match no case, so the converted maximum is neither
                    // stored nor written.
                    switch (selectItem.ID)
                    {
                        case 1:
                            // High limit addresses sit two above each type address, four apart:
                            // 0x49 for GP1 through 0x6D for GP10.
                            if (App.SharedConnectedDevice.SetupTableData.GP1.HighLimit != Convert.ToInt32(maxSliderSelect))
                            {
                                App.SharedConnectedDevice.SetupTableData.GP1.HighLimit = Convert.ToInt32(maxSliderSelect);
                                ThreePartWriteCallback(0XEC, 0X49, Convert.ToByte(maxSliderSelect));
                            }

                            break;
                        case 2:
                            if (App.SharedConnectedDevice.SetupTableData.GP2.HighLimit != Convert.ToInt32(maxSliderSelect))
                            {
                                App.SharedConnectedDevice.SetupTableData.GP2.HighLimit = Convert.ToInt32(maxSliderSelect);
                                ThreePartWriteCallback(0XEC, 0X4D, Convert.ToByte(maxSliderSelect));
                            }

                            break;
                        case 3:
                            if (App.SharedConnectedDevice.SetupTableData.GP3.HighLimit != Convert.ToInt32(maxSliderSelect))
                            {
                                App.SharedConnectedDevice.SetupTableData.GP3.HighLimit = Convert.ToInt32(maxSliderSelect);
                                ThreePartWriteCallback(0XEC, 0X51, Convert.ToByte(maxSliderSelect));
                            }

                            break;
                        case 4:
                            if (App.SharedConnectedDevice.SetupTableData.GP4.HighLimit != Convert.ToInt32(maxSliderSelect))
                            {
                                App.SharedConnectedDevice.SetupTableData.GP4.HighLimit = Convert.ToInt32(maxSliderSelect);
                                ThreePartWriteCallback(0XEC, 0X55, Convert.ToByte(maxSliderSelect));
                            }

                            break;
                        case 5:
                            if (App.SharedConnectedDevice.SetupTableData.GP5.HighLimit != Convert.ToInt32(maxSliderSelect))
                            {
                                App.SharedConnectedDevice.SetupTableData.GP5.HighLimit = Convert.ToInt32(maxSliderSelect);
                                ThreePartWriteCallback(0XEC, 0X59, Convert.ToByte(maxSliderSelect));
                            }

                            break;
                        case 6:
                            if (App.SharedConnectedDevice.SetupTableData.GP6.HighLimit != Convert.ToInt32(maxSliderSelect))
                            {
                                App.SharedConnectedDevice.SetupTableData.GP6.HighLimit = Convert.ToInt32(maxSliderSelect);
                                ThreePartWriteCallback(0XEC, 0X5D, Convert.ToByte(maxSliderSelect));
                            }

                            break;
                        case 7:
                            if (App.SharedConnectedDevice.SetupTableData.GP7.HighLimit != Convert.ToInt32(maxSliderSelect))
                            {
                                App.SharedConnectedDevice.SetupTableData.GP7.HighLimit = Convert.ToInt32(maxSliderSelect);
                                ThreePartWriteCallback(0XEC, 0X61, Convert.ToByte(maxSliderSelect));
                            }

                            break;
                        case 8:
                            if (App.SharedConnectedDevice.SetupTableData.GP8.HighLimit != Convert.ToInt32(maxSliderSelect))
                            {
                                App.SharedConnectedDevice.SetupTableData.GP8.HighLimit = Convert.ToInt32(maxSliderSelect);
                                ThreePartWriteCallback(0XEC, 0X65, Convert.ToByte(maxSliderSelect));
                            }

                            break;
                        case 9:
                            if (App.SharedConnectedDevice.SetupTableData.GP9.HighLimit != Convert.ToInt32(maxSliderSelect))
                            {
                                App.SharedConnectedDevice.SetupTableData.GP9.HighLimit = Convert.ToInt32(maxSliderSelect);
                                ThreePartWriteCallback(0XEC, 0X69, Convert.ToByte(maxSliderSelect));
                            }

                            break;
                        case 10:
                            if (App.SharedConnectedDevice.SetupTableData.GP10.HighLimit != Convert.ToInt32(maxSliderSelect))
                            {
                                App.SharedConnectedDevice.SetupTableData.GP10.HighLimit = Convert.ToInt32(maxSliderSelect);
                                ThreePartWriteCallback(0XEC, 0X6D, Convert.ToByte(maxSliderSelect));
                            }

                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Converts the shown TPS percentage to a 0 to 255 byte, stores it in VTechTPS and writes
        /// it at prefix 0xE6, address 0x5F.
        /// </summary>
        private void vTecTPSNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                if (loadCompleted && !blockChanging)
                {
                    // Convert.ToInt32 rounds to nearest, so 80 percent gives 204 and 100 gives
                    // 255. The value is stored before the byte conversion, so a result above 255
                    // stays in VTechTPS while the conversion throws and nothing is sent.
                    App.SharedConnectedDevice.SetupTableData.VTechTPS = Convert.ToInt32(Convert.ToDouble(vTecTPSNumericUpDown.Value) * 2.55);
                    // The settings in this file outside the GP outputs use prefix 0xE6; all output
                    // settings use 0xEC.
                    ThreePartWriteCallback(0XE6, 0X5F, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.VTechTPS));
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Stores the shown tacho pulses-per-RPM count and writes it at 0xE6/0x2D. The count must
        /// fit a byte, or the conversion throws after the field has been stored and nothing is
        /// sent.
        /// </summary>
        private void auxiliaryPulsesNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                // Unlike the output and TPS handlers, this one and the two auxiliary handlers
                // below check only loadCompleted, so they still write while blockChanging is set.
                if (loadCompleted)
                {
                    App.SharedConnectedDevice.SetupTableData.TachoOutputPulsesPerRPM = Convert.ToInt32(auxiliaryPulsesNumericUpDown.Value);
                    ThreePartWriteCallback(0XE6, 0X2D, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.TachoOutputPulsesPerRPM));
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Same pattern for AuxiliaryOne at address 0x4E: the rounded integer is stored first, then
        /// written as a single byte.
        /// </summary>
        private void auxiliary1NumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    App.SharedConnectedDevice.SetupTableData.AuxiliaryOne = Convert.ToInt32(auxiliary1NumericUpDown.Value);
                    ThreePartWriteCallback(0XE6, 0X4E, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.AuxiliaryOne));
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Same pattern for AuxiliaryTwo at address 0x61, again checking loadCompleted but not
        /// blockChanging.
        /// </summary>
        private void auxiliary2NumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    App.SharedConnectedDevice.SetupTableData.AuxiliaryTwo = Convert.ToInt32(auxiliary2NumericUpDown.Value);
                    ThreePartWriteCallback(0XE6, 0X61, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.AuxiliaryTwo));
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Hands the click to OfflineModeCallback without checking loadCompleted or blockChanging;
        /// any exception it throws is reported rather than rethrown.
        /// </summary>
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

        /// <summary>
        /// Hands the click to ExitCallback with no flag checks; as with every handler here, any
        /// exception is reported to App Center rather than rethrown.
        /// </summary>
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
