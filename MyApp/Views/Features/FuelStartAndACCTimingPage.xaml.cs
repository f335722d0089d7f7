/*
 * Handlers for the accelerator pump controls on this page. Once loadCompleted is true, each
 * handler converts its control's value to the integer scale kept in the shared device's
 * SetupTableData, then sends it as one byte through ThreePartWriteCallback with 0xE6 and a
 * per-setting second argument. Any exception is reported through Crashes.TrackError and not
 * rethrown. The pump-type picker handler also calls SetAcceleratorPump, which shows or hides the
 * MAP and TPS group boxes according to the selected type.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Microsoft.AppCenter.Crashes;
using MyApp.Models;

namespace MyApp.Views.Features
{
    public partial class FuelStartAndACCTimingPage
    {
        private void acceleratorPumpTPSMaxRPMNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                // While loadCompleted is false, value changes update neither the setup table nor
                // the device.
                if (loadCompleted)
                {
                    // The RPM is stored in hundreds. Convert.ToInt32 rounds halves to even, so
                    // 4500 gives 45, 4550 (45.5) gives 46 and 4450 (44.5) gives 44.
                    App.SharedConnectedDevice.SetupTableData.AcceleratorPumpTPSMaxRPM = Convert.ToInt32(acceleratorPumpTPSMaxRPMNumericUpDown.Value / 100.00);
                    // Convert.ToByte throws for stored values above 255 after the field is already
                    // assigned. The catch then leaves the table holding a value that was never
                    // sent.
                    ThreePartWriteCallback.Invoke(0xE6, 28, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.AcceleratorPumpTPSMaxRPM));
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void acceleratorPumpTPSStrokesNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    // Strokes are stored as shown, with no scaling.
                    App.SharedConnectedDevice.SetupTableData.AcceleratorPumpTPSStrokes = Convert.ToInt32(acceleratorPumpTPSStrokesNumericUpDown.Value);
                    // Of the handlers here, only the two stroke settings use second arguments
                    // above 100 (120 and 121).
                    ThreePartWriteCallback.Invoke(0xE6, 120, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.AcceleratorPumpTPSStrokes));
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }


        private void acceleratorVacuumPumpEnrichmentNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    // The percentage is stored in tenths, so 2.5 becomes 25. The byte cast below
                    // limits the display value to 25.5.
                    App.SharedConnectedDevice.SetupTableData.AcceleratorPumpVacuumPercentageEnrichment = Convert.ToInt32(acceleratorVacuumPumpEnrichmentNumericUpDown.Value * 10);
                    ThreePartWriteCallback.Invoke(0xE6, 24, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.AcceleratorPumpVacuumPercentageEnrichment));
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void acceleratorPumpVacuumSensitivityNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    App.SharedConnectedDevice.SetupTableData.AcceleratorPumpVacuumSensitivity = Convert.ToInt32(acceleratorPumpVacuumSensitivityNumericUpDown.Value);
                    ThreePartWriteCallback.Invoke(0xE6, 23, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.AcceleratorPumpVacuumSensitivity));
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void acceleratorPumpVacuumMaxRPMNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    // Same hundreds scaling as the TPS maximum RPM: 3000 is stored as 30.
                    App.SharedConnectedDevice.SetupTableData.AcceleratorPumpVacuumMaxRPM = Convert.ToInt32(acceleratorPumpVacuumMaxRPMNumericUpDown.Value / 100.00);
                    ThreePartWriteCallback.Invoke(0xE6, 25, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.AcceleratorPumpVacuumMaxRPM));
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void acceleratorPumpVacuumStrokesNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    App.SharedConnectedDevice.SetupTableData.AcceleratorPumpVacuumStrokes = Convert.ToInt32(acceleratorPumpVacuumStrokesNumericUpDown.Value);
                    ThreePartWriteCallback.Invoke(0xE6, 121, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.AcceleratorPumpVacuumStrokes));
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// If SelectedItem is null, item.ID throws. The catch then skips both the write and the
        /// visibility refresh.
        /// </summary>
        private void acceleratorPumpTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    PickerControlItem item = (PickerControlItem)acceleratorPumpTypeComboBox.SelectedItem;
                    App.SharedConnectedDevice.SetupTableData.AcceleratorPumpType = item.ID;
                    ThreePartWriteCallback.Invoke(0xE6, 37, (byte)App.SharedConnectedDevice.SetupTableData.AcceleratorPumpType);
                    // Refreshes the MAP and TPS group boxes after the write so the page matches
                    // the newly selected type.
                    SetAcceleratorPump();
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Public so it can be called outside the picker handler, for example after values are
        /// loaded. It reads the picker's current selection rather than a stored value.
        /// </summary>
        public void SetAcceleratorPump()
        {
            try
            {
                // The pump sections are only considered when the picker is visible and the two
                // limits are not both 255. Otherwise the else branch hides both group boxes.
                if (acceleratorPumpTypeComboBox.IsVisible && (App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTypeMin != 255.00 || App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTypeMax != 255.00))
                {
                    PickerControlItem item = (PickerControlItem)acceleratorPumpTypeComboBox.SelectedItem;
                    // A null selection leaves both group boxes as they were.
                    if (item != null)
                    {
                        // ID 0 hides both boxes, 1 shows MAP only, 2 shows TPS only and 3 shows
                        // both. Any other ID leaves visibility unchanged.
                        switch (item.ID)
                        {
                            case 0:
                                acceleratorPumpMAPGroupBox.IsVisible = false;
                                acceleratorPumpTPSGroupBox.IsVisible = false;
                                break;
                            case 1:
                                acceleratorPumpMAPGroupBox.IsVisible = true;
                                acceleratorPumpTPSGroupBox.IsVisible = false;
                                break;
                            case 2:
                                acceleratorPumpMAPGroupBox.IsVisible = false;
                                acceleratorPumpTPSGroupBox.IsVisible = true;
                                break;
                            case 3:
                                acceleratorPumpMAPGroupBox.IsVisible = true;
                                acceleratorPumpTPSGroupBox.IsVisible = true;
                                break;
                        }
                    }
                }
                else
                {
                    acceleratorPumpMAPGroupBox.IsVisible = false;
                    acceleratorPumpTPSGroupBox.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
    }
}
