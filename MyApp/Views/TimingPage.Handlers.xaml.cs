/*
 * Event handlers for the timing setup page. Each value or selection handler, once loadCompleted is
 * true, copies the control's value into App.SharedConnectedDevice.SetupTableData and sends it as
 * one byte through ThreePartWriteCallback, with 230 as the first argument and a per-setting number
 * as the second. The two coil combo boxes ask for confirmation through DisplayAlert before writing
 * and restore the stored selection on Cancel, using the shared handleSelection flag to suppress
 * the alert for that restore. Exceptions in handlers with a try block are reported to App Center
 * Crashes rather than rethrown.
 */
using MyApp.Models;
using Infragistics.Controls;
using System;
using Microsoft.AppCenter.Crashes;
using System.Linq;
using Xamarin.Forms;
using System.Collections.Generic;
using MyApp.ViewModels;

namespace MyApp.Views
{
    public partial class TimingPage : ContentPage
    {
        void flashWrite_Tapped(object sender, EventArgs e)
        {
            // This call has no try/catch, so an exception from FlashWriteCallback is not tracked
            // here.
            FlashWriteCallback();
        }

        /// <summary>
        /// Shows altitudeCompNumericUpDown only when AltitudeSelectionType is 2; 0, 1, 3 and 4 hide
        /// it, and any other value leaves its visibility unchanged.
        /// </summary>
        public void SetAltitudeSensorLayout()
        {
            try
            {
                switch (App.SharedConnectedDevice.SetupTableData.AltitudeSelectionType)
                {
                    case 0:
                        this.altitudeCompNumericUpDown.IsVisible = false;
                        break;
                    case 1:
                        this.altitudeCompNumericUpDown.IsVisible = false;
                        break;
                    case 2:
                        this.altitudeCompNumericUpDown.IsVisible = true;
                        break;
                    case 3:
                        this.altitudeCompNumericUpDown.IsVisible = false;
                        break;
                    case 4:
                        this.altitudeCompNumericUpDown.IsVisible = false;
                        break;
                }
            }
            catch (Exception exception) { Crashes.TrackError(exception); }
        }

        private void maximumTrailingNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                // Nothing is stored or sent until loadCompleted is true, so earlier changes only
                // alter the control.
                if (loadCompleted == true)
                {
                    App.SharedConnectedDevice.SetupTableData.MaxTrailingDegrees = Convert.ToInt32(maximumTrailingNumericUpDown.Value);
                    // Convert.ToByte throws OverflowException outside 0–255; the catch below
                    // reports it after SetupTableData has already taken the new value.
                    ThreePartWriteCallback.Invoke(230, 64, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.MaxTrailingDegrees));
                }
            }
            catch (Exception exception) { Crashes.TrackError(exception); }
        }

        private void coilMinimumChargeTimeNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                if (loadCompleted == true)
                {
                    // The control value is scaled by 10 before storing; for example 2.5 becomes
                    // 25. Convert.ToInt32 rounds halves to even, so 2.45 gives 24.5, which becomes
                    // 24.
                    App.SharedConnectedDevice.SetupTableData.CoilChargeTimeLow = Convert.ToInt32(coilMinimumChargeTimeNumericUpDown.Value * 10);
                    ThreePartWriteCallback.Invoke(230, 92, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.CoilChargeTimeLow));
                }
            }
            catch (Exception exception) { Crashes.TrackError(exception); }
        }

        private void coilMaximumChargeTimeNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                if (loadCompleted == true)
                {
                    // Same tenths scaling as the minimum charge time, but sent with 82 as the
                    // second argument instead of 92.
                    App.SharedConnectedDevice.SetupTableData.CoilChargeTimeHigh = Convert.ToInt32(coilMaximumChargeTimeNumericUpDown.Value * 10);
                    ThreePartWriteCallback.Invoke(230, 82, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.CoilChargeTimeHigh));
                }
            }
            catch (Exception exception) { Crashes.TrackError(exception); }
        }

        private void vacuumTimingSplitNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                if (loadCompleted == true)
                {
                    // The control value is divided by 100 before storing; for example 1500 is
                    // stored and sent as 15.
                    App.SharedConnectedDevice.SetupTableData.TimingGraphSplit = Convert.ToInt32(vacuumTimingSplitNumericUpDown.Value / 100);
                    ThreePartWriteCallback.Invoke(230, 60, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.TimingGraphSplit));
                }
            }
            catch (Exception exception) { Crashes.TrackError(exception); }
        }

        private void altitudeCompNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                if (loadCompleted == true)
                {
                    // The control's value is sent unscaled with 94 as the second argument. A
                    // negative value cannot pass Convert.ToByte and ends in the catch.
                    App.SharedConnectedDevice.SetupTableData.IgnitionTimingAdjustment = Convert.ToInt32(altitudeCompNumericUpDown.Value);
                    ThreePartWriteCallback.Invoke(230, 94, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.IgnitionTimingAdjustment));
                }
            }
            catch (Exception exception) { Crashes.TrackError(exception); }
        }

        private void crankAngleSensorGearTeethNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                if (loadCompleted == true)
                {
                    App.SharedConnectedDevice.SetupTableData.GearTeeth = Convert.ToInt32(crankAngleSensorGearTeethNumericUpDown.Value);
                    // Gear teeth and timing sensor (next handler) use 1 and 0 as the second
                    // argument.
                    ThreePartWriteCallback.Invoke(230, 1, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.GearTeeth));
                }
            }
            catch (Exception exception) { Crashes.TrackError(exception); }
        }

        private void crankAngleSensorTimingSensorNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                if (loadCompleted == true)
                {
                    App.SharedConnectedDevice.SetupTableData.TimingSensor = Convert.ToInt32(crankAngleSensorTimingSensorNumericUpDown.Value);
                    ThreePartWriteCallback.Invoke(230, 0, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.TimingSensor));
                }
            }
            catch (Exception exception) { Crashes.TrackError(exception); }
        }

        private void maximumTimingNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                if (loadCompleted == true)
                {
                    App.SharedConnectedDevice.SetupTableData.MaximumTiming = Convert.ToInt32(maximumTimingNumericUpDown.Value);
                    ThreePartWriteCallback.Invoke(230, 62, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.MaximumTiming));
                }
            }
            catch (Exception exception) { Crashes.TrackError(exception); }
        }

        private void timingCalculationTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (loadCompleted == true)
                {
                    // A null SelectedItem throws here and is tracked by the catch. Unlike
                    // Convert.ToByte, the (byte) cast below keeps only the low 8 bits of the ID in
                    // the default unchecked context.
                    PickerControlItem item = (PickerControlItem)this.timingCalculationTypeComboBox.SelectedItem;
                    App.SharedConnectedDevice.SetupTableData.TimeTuningMode = item.ID;
                    ThreePartWriteCallback.Invoke(230, 109, (byte)App.SharedConnectedDevice.SetupTableData.TimeTuningMode);
                }
            }
            catch (Exception exception) { Crashes.TrackError(exception); }
        }

        private void coilCombinationTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (loadCompleted == true)
                {
                    // When handleSelection is false, the change is taken as the programmatic
                    // restore from a cancelled alert. No alert is shown, and the flag is re-armed
                    // below.
                    if (this.handleSelection)
                    {
                        // The alert is awaited inside the queued lambda, so this handler returns
                        // at once and sets handleSelection to true before the user answers. The
                        // Cancel branch later clears it just before restoring the selection.
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            if (await this.DisplayAlert("WARNING", "The setting you are about to change will alter the Input or Output positions of your connections which may damage the ECU or your components on the engine. It is strongly advised to disconnect the output connectors from the ECU and confirm that wiring on your Engine correlates to the connections printed from the GP Layout in the software. If you don't want to change the setting on the device then click the CANCEL button. If you like to change the setting in the software, click the OK button.", "Ok", "Cancel"))
                            {
                                PickerControlItem item = (PickerControlItem)this.coilCombinationTypeComboBox.SelectedItem;
                                // SetupTableData changes only on OK. The Cancel branch below
                                // restores the selection from this stored ID.
                                App.SharedConnectedDevice.SetupTableData.CoilPackCombinationTypeID = item.ID;
                                ThreePartWriteCallback.Invoke(230, 86, (byte)App.SharedConnectedDevice.SetupTableData.CoilPackCombinationTypeID);
                            }
                            else
                            {
                                // Cleared before SelectedItem is reset so that, if the reset
                                // raises this handler again, it skips the alert and only re-arms
                                // the flag.
                                this.handleSelection = false;

                                // This assumes ItemsSource is a List<PickerControlItem>; any other
                                // type throws InvalidCastException inside the lambda.
                                var items = (List<PickerControlItem>)this.coilCombinationTypeComboBox.ItemsSource;

                                // FirstOrDefault yields null if no item has the stored ID, which
                                // clears the selection.
                                this.coilCombinationTypeComboBox.SelectedItem = items.Where(i => i.ID == App.SharedConnectedDevice.SetupTableData.CoilPackCombinationTypeID).FirstOrDefault();
                            }
                        });
                    }

                    // Runs on every guarded pass, including the restore pass, so the next user
                    // change shows the alert again.
                    this.handleSelection = true;
                }
            }
            catch (Exception exception) { Crashes.TrackError(exception); }
        }

        /// <summary>
        /// This handler has the same confirm-or-restore flow as the coil combination box and uses
        /// the same handleSelection flag. It writes IgnitionCoilType with 2 as the second argument.
        /// </summary>
        private void coilDriverTriggerTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (loadCompleted == true)
                {
                    if (this.handleSelection)
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            if (await this.DisplayAlert("WARNING", "The setting you are about to change will alter the Input or Output positions of your connections which may damage the ECU or your components on the engine. It is strongly advised to disconnect the output connectors from the ECU and confirm that wiring on your Engine correlates to the connections printed from the GP Layout in the software. If you don't want to change the setting on the device then click the CANCEL button. If you like to change the setting in the software, click the OK button.", "Ok", "Cancel"))
                            {
                                PickerControlItem item = (PickerControlItem)this.coilDriverTriggerTypeComboBox.SelectedItem;
                                App.SharedConnectedDevice.SetupTableData.IgnitionCoilType = item.ID;
                                // The write happens only after OK, so choosing Cancel sends
                                // nothing to the device.
                                ThreePartWriteCallback.Invoke(230, 2, (byte)App.SharedConnectedDevice.SetupTableData.IgnitionCoilType);
                            }
                            else
                            {
                                this.handleSelection = false;

                                var items = (List<PickerControlItem>)this.coilDriverTriggerTypeComboBox.ItemsSource;

                                // This restores the selection from IgnitionCoilType; with
                                // handleSelection cleared, the re-entry skips the alert.
                                this.coilDriverTriggerTypeComboBox.SelectedItem = items.Where(i => i.ID == App.SharedConnectedDevice.SetupTableData.IgnitionCoilType).FirstOrDefault();
                            }
                        });
                    }

                    this.handleSelection = true;
                }
            }
            catch (Exception exception) { Crashes.TrackError(exception); }
        }

        private void OfflineMode_Clicked(object sender, EventArgs e)
        {
            try
            {
                // If OfflineModeCallback is null, Invoke throws NullReferenceException, which the
                // catch reports.
                OfflineModeCallback.Invoke();
            }
            catch (Exception exception) { Crashes.TrackError(exception); }
        }

        private void ExitThread_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Like the offline button, this only delegates to ExitCallback; a null callback
                // throws and is caught.
                ExitCallback.Invoke();
            }
            catch (Exception exception) { Crashes.TrackError(exception); }
        }

        void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            // This writes a fixed line to the console and changes no state.
            System.Console.WriteLine("Hello Morgan");
        }
    }
}
