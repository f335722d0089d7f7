/*
 * Sends per-gear transmission settings edited on the gear-shift profile page to the connected
 * device and keeps App.SharedConnectedDevice.SetupTableData in step with what was sent. Each
 * setting handler reads the gear chosen in transmissionGraphGearNumericUpDown and picks that
 * gear's pair of numbers for ThreePartWrite. It writes the control's value, scaled or offset where
 * the field needs it, and only then stores the value in the matching GearNData of the shared setup
 * table. The five setting handlers share the loadCompleted and blockChanging flags as a gate and
 * turn any exception into an alert on the main thread. The lock-up checkbox handler also redraws
 * the graph through BindGraph, and two tap handlers show and hide the gear-shift settings dialog.
 */
using Newtonsoft.Json;
using System;
using System.Timers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MyApp.Services;

namespace MyApp.Views.Graphs
{
    public partial class GearShiftProfileGraphPage : ContentPage
    {
        /// <summary>
        /// Sends the selected gear's kick-down speed to the device and mirrors it into the setup
        /// table. Any exception is shown to the user, and the table is not updated.
        /// </summary>
        private void kickDownSpeedNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                // Nothing is sent or stored until loadCompleted is true, and nothing while
                // blockChanging is true, so control changes made while either flag blocks them
                // leave both the device and the setup table untouched.
                if (loadCompleted && !blockChanging)
                {
                    // The cast truncates the gear selector's value, so 3.7 selects gear 3; a value
                    // outside 1 to 10 matches no case and the change is dropped without a write or
                    // an error.
                    switch ((int)transmissionGraphGearNumericUpDown.Value)
                    {
                        case 1:
                            // The write happens only when the control differs from the table, so
                            // setting the control to the value already held in the table sends
                            // nothing.
                            if (kickDownSpeedNumericUpDown.Value != App.SharedConnectedDevice.SetupTableData.Gear1Data.KickDownSpeed)
                            {
                                // For gear 1 the pair is (233, 16). The second number rises by 64
                                // per gear within a group of four (16, 80, 144, 208), and each new
                                // group moves the first number up by one (233, 234, 235) and
                                // starts the second at 16 again.
                                ThreePartWrite(233, 16, Convert.ToInt32(kickDownSpeedNumericUpDown.Value));
                                // The table is updated only after ThreePartWrite returns. If the
                                // write throws, the catch skips this line, the table keeps
                                // the old value, and the next change to the same value is still
                                // seen as a difference and retried.
                                App.SharedConnectedDevice.SetupTableData.Gear1Data.KickDownSpeed = Convert.ToInt32(kickDownSpeedNumericUpDown.Value);
                            }

                            break;
                        case 2:
                            if (kickDownSpeedNumericUpDown.Value != App.SharedConnectedDevice.SetupTableData.Gear2Data.KickDownSpeed)
                            {
                                ThreePartWrite(233, 80, Convert.ToInt32(kickDownSpeedNumericUpDown.Value));
                                App.SharedConnectedDevice.SetupTableData.Gear2Data.KickDownSpeed = Convert.ToInt32(kickDownSpeedNumericUpDown.Value);
                            }

                            // Gear 2 keeps the first number 233 and adds 64 to the second: 16 + 64
                            // = 80.
                            break;
                        case 3:
                            if (kickDownSpeedNumericUpDown.Value != App.SharedConnectedDevice.SetupTableData.Gear3Data.KickDownSpeed)
                            {
                                ThreePartWrite(233, 144, Convert.ToInt32(kickDownSpeedNumericUpDown.Value));
                                App.SharedConnectedDevice.SetupTableData.Gear3Data.KickDownSpeed = Convert.ToInt32(kickDownSpeedNumericUpDown.Value);
                            }

                            break;
                        case 4:
                            if (kickDownSpeedNumericUpDown.Value != App.SharedConnectedDevice.SetupTableData.Gear4Data.KickDownSpeed)
                            {
                                // Gear 4 ends the first group of four with 16 + 3 × 64 = 208.
                                ThreePartWrite(233, 208, Convert.ToInt32(kickDownSpeedNumericUpDown.Value));
                                App.SharedConnectedDevice.SetupTableData.Gear4Data.KickDownSpeed = Convert.ToInt32(kickDownSpeedNumericUpDown.Value);
                            }

                            break;
                        case 5:
                            if (kickDownSpeedNumericUpDown.Value != App.SharedConnectedDevice.SetupTableData.Gear5Data.KickDownSpeed)
                            {
                                // Gear 5 begins the second group, so the first number becomes 234
                                // and the second returns to 16.
                                ThreePartWrite(234, 16, Convert.ToInt32(kickDownSpeedNumericUpDown.Value));
                                App.SharedConnectedDevice.SetupTableData.Gear5Data.KickDownSpeed = Convert.ToInt32(kickDownSpeedNumericUpDown.Value);
                            }

                            break;
                        case 6:
                            if (kickDownSpeedNumericUpDown.Value != App.SharedConnectedDevice.SetupTableData.Gear6Data.KickDownSpeed)
                            {
                                ThreePartWrite(234, 80, Convert.ToInt32(kickDownSpeedNumericUpDown.Value));
                                App.SharedConnectedDevice.SetupTableData.Gear6Data.KickDownSpeed = Convert.ToInt32(kickDownSpeedNumericUpDown.Value);
                            }

                            break;
                        case 7:
                            if (kickDownSpeedNumericUpDown.Value != App.SharedConnectedDevice.SetupTableData.Gear7Data.KickDownSpeed)
                            {
                                ThreePartWrite(234, 144, Convert.ToInt32(kickDownSpeedNumericUpDown.Value));
                                App.SharedConnectedDevice.SetupTableData.Gear7Data.KickDownSpeed = Convert.ToInt32(kickDownSpeedNumericUpDown.Value);
                            }

                            break;
                        case 8:
                            if (kickDownSpeedNumericUpDown.Value != App.SharedConnectedDevice.SetupTableData.Gear8Data.KickDownSpeed)
                            {
                                ThreePartWrite(234, 208, Convert.ToInt32(kickDownSpeedNumericUpDown.Value));
                                App.SharedConnectedDevice.SetupTableData.Gear8Data.KickDownSpeed = Convert.ToInt32(kickDownSpeedNumericUpDown.Value);
                            }

                            break;
                        case 9:
                            if (kickDownSpeedNumericUpDown.Value != App.SharedConnectedDevice.SetupTableData.Gear9Data.KickDownSpeed)
                            {
                                // Gear 9 begins the third group with 235, and it holds only gears
                                // 9 and 10.
                                ThreePartWrite(235, 16, Convert.ToInt32(kickDownSpeedNumericUpDown.Value));
                                App.SharedConnectedDevice.SetupTableData.Gear9Data.KickDownSpeed = Convert.ToInt32(kickDownSpeedNumericUpDown.Value);
                            }

                            break;
                        case 10:
                            if (kickDownSpeedNumericUpDown.Value != App.SharedConnectedDevice.SetupTableData.Gear10Data.KickDownSpeed)
                            {
                                ThreePartWrite(235, 80, Convert.ToInt32(kickDownSpeedNumericUpDown.Value));
                                App.SharedConnectedDevice.SetupTableData.Gear10Data.KickDownSpeed = Convert.ToInt32(kickDownSpeedNumericUpDown.Value);
                            }

                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // The alert is queued on the main thread so it can be shown whichever thread
                // raised the change, and the lambda captures the exception so its message is still
                // available when the alert runs.
                Device.BeginInvokeOnMainThread(() => DisplayAlert("Error", ex.Message, "OK"));
            }
        }

        /// <summary>
        /// Writes the lock-up flag of the selected gear to the device, stores it in the setup
        /// table, and redraws the graph. Unlike the numeric handlers, it does not compare the
        /// checkbox with the table first, so every check or uncheck is sent.
        /// </summary>
        private void gearLockCheckbox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                // Uses the same gate as the numeric handlers, so a checkbox set while the page is
                // loading or while blockChanging is true changes neither the device, the table nor
                // the graph.
                if (loadCompleted && !blockChanging)
                {
                    switch ((int)transmissionGraphGearNumericUpDown.Value)
                    {
                        case 1:
                            // Convert.ToInt32 turns the bool into 1 when checked and 0 when
                            // unchecked. The second number 12 sits four below the kick-down
                            // speed's 16 in the same gear, and it steps by 64 per gear in the same
                            // way.
                            ThreePartWrite(233, 12, Convert.ToInt32(gearLockCheckbox.IsChecked));
                            // The table gets the bool itself, not the 1 or 0 sent to the device.
                            App.SharedConnectedDevice.SetupTableData.Gear1Data.LockupEnabled = gearLockCheckbox.IsChecked;

                            break;
                        case 2:
                            ThreePartWrite(233, 76, Convert.ToInt32(gearLockCheckbox.IsChecked));
                            App.SharedConnectedDevice.SetupTableData.Gear2Data.LockupEnabled = gearLockCheckbox.IsChecked;

                            break;
                        case 3:
                            ThreePartWrite(233, 140, Convert.ToInt32(gearLockCheckbox.IsChecked));
                            App.SharedConnectedDevice.SetupTableData.Gear3Data.LockupEnabled = gearLockCheckbox.IsChecked;

                            break;
                        case 4:
                            ThreePartWrite(233, 204, Convert.ToInt32(gearLockCheckbox.IsChecked));
                            App.SharedConnectedDevice.SetupTableData.Gear4Data.LockupEnabled = gearLockCheckbox.IsChecked;

                            break;
                        case 5:
                            // Gear 5 moves to the second group: (234, 12), the same pattern as the
                            // kick-down speed's (234, 16).
                            ThreePartWrite(234, 12, Convert.ToInt32(gearLockCheckbox.IsChecked));
                            App.SharedConnectedDevice.SetupTableData.Gear5Data.LockupEnabled = gearLockCheckbox.IsChecked;

                            break;
                        case 6:
                            ThreePartWrite(234, 76, Convert.ToInt32(gearLockCheckbox.IsChecked));
                            App.SharedConnectedDevice.SetupTableData.Gear6Data.LockupEnabled = gearLockCheckbox.IsChecked;

                            break;
                        case 7:
                            ThreePartWrite(234, 140, Convert.ToInt32(gearLockCheckbox.IsChecked));
                            App.SharedConnectedDevice.SetupTableData.Gear7Data.LockupEnabled = gearLockCheckbox.IsChecked;

                            break;
                        case 8:
                            ThreePartWrite(234, 204, Convert.ToInt32(gearLockCheckbox.IsChecked));
                            App.SharedConnectedDevice.SetupTableData.Gear8Data.LockupEnabled = gearLockCheckbox.IsChecked;

                            break;
                        case 9:
                            ThreePartWrite(235, 12, Convert.ToInt32(gearLockCheckbox.IsChecked));
                            App.SharedConnectedDevice.SetupTableData.Gear9Data.LockupEnabled = gearLockCheckbox.IsChecked;

                            break;
                        case 10:
                            ThreePartWrite(235, 76, Convert.ToInt32(gearLockCheckbox.IsChecked));
                            App.SharedConnectedDevice.SetupTableData.Gear10Data.LockupEnabled = gearLockCheckbox.IsChecked;

                            break;
                    }
                    // BindGraph runs after the switch, so it also runs when the gear selector is
                    // outside 1 to 10 and nothing was written. It is skipped when ThreePartWrite
                    // throws, because control jumps to the catch.
                    BindGraph();
                }
            }
            catch (Exception ex)
            {
                // Shows the error on the main thread; the graph is not redrawn in this case.
                Device.BeginInvokeOnMainThread(() => DisplayAlert("Error", ex.Message, "OK"));
            }
        }

        /// <summary>
        /// Sends the selected gear's shift time to the device and mirrors it into the setup table.
        /// It takes no sender or event arguments, so it is invoked as a plain method and not
        /// attached to the control's ValueChanged event with this signature.
        /// </summary>
        private void gearShiftTimeNumericUpDownValueChanged()
        {
            try
            {
                // The same gate as the other handlers applies, so calling this method during
                // loading or while blockChanging is set does nothing.
                if (loadCompleted && !blockChanging)
                {
                    switch ((int)transmissionGraphGearNumericUpDown.Value)
                    {
                        case 1:
                            // The table holds the shift time as an integer count of tenths, and
                            // the control shows the value in units. Converting to double before
                            // dividing keeps the fraction: 15 becomes 1.5, whereas integer
                            // division 15 / 10 would give 1 and never match a control showing 1.5.
                            if (gearShiftTimeNumericUpDown.Value != Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.Gear1Data.GearShiftTime) / 10)
                            {
                                // The control value is multiplied by 10 and Convert.ToInt32 rounds
                                // to the nearest integer, with halves going to the even one: 1.5
                                // gives 15, and 1.25 gives 12.5, which becomes 12. The second
                                // number 18 sits two above the kick-down speed's 16 in each gear.
                                ThreePartWrite(233, 18, Convert.ToInt32(gearShiftTimeNumericUpDown.Value * 10));
                                // The table stores the same scaled integer that was sent, so the
                                // next comparison divides it by 10 back to the control's scale.
                                App.SharedConnectedDevice.SetupTableData.Gear1Data.GearShiftTime = Convert.ToInt32(gearShiftTimeNumericUpDown.Value * 10);
                            }

                            break;
                        case 2:
                            if (gearShiftTimeNumericUpDown.Value != Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.Gear2Data.GearShiftTime) / 10)
                            {
                                ThreePartWrite(233, 82, Convert.ToInt32(gearShiftTimeNumericUpDown.Value * 10));
                                App.SharedConnectedDevice.SetupTableData.Gear2Data.GearShiftTime = Convert.ToInt32(gearShiftTimeNumericUpDown.Value * 10);
                            }

                            break;
                        case 3:
                            if (gearShiftTimeNumericUpDown.Value != Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.Gear3Data.GearShiftTime) / 10)
                            {
                                ThreePartWrite(233, 146, Convert.ToInt32(gearShiftTimeNumericUpDown.Value * 10));
                                App.SharedConnectedDevice.SetupTableData.Gear3Data.GearShiftTime = Convert.ToInt32(gearShiftTimeNumericUpDown.Value * 10);
                            }

                            break;
                        case 4:
                            if (gearShiftTimeNumericUpDown.Value != Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.Gear4Data.GearShiftTime) / 10)
                            {
                                ThreePartWrite(233, 210, Convert.ToInt32(gearShiftTimeNumericUpDown.Value * 10));
                                App.SharedConnectedDevice.SetupTableData.Gear4Data.GearShiftTime = Convert.ToInt32(gearShiftTimeNumericUpDown.Value * 10);
                            }

                            break;
                        case 5:
                            if (gearShiftTimeNumericUpDown.Value != Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.Gear5Data.GearShiftTime) / 10)
                            {
                                // Gear 5 starts the second group, so the pair becomes (234, 18).
                                ThreePartWrite(234, 18, Convert.ToInt32(gearShiftTimeNumericUpDown.Value * 10));
                                App.SharedConnectedDevice.SetupTableData.Gear5Data.GearShiftTime = Convert.ToInt32(gearShiftTimeNumericUpDown.Value * 10);
                            }

                            break;
                        case 6:
                            if (gearShiftTimeNumericUpDown.Value != Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.Gear6Data.GearShiftTime) / 10)
                            {
                                ThreePartWrite(234, 82, Convert.ToInt32(gearShiftTimeNumericUpDown.Value * 10));
                                App.SharedConnectedDevice.SetupTableData.Gear6Data.GearShiftTime = Convert.ToInt32(gearShiftTimeNumericUpDown.Value * 10);
                            }

                            break;
                        case 7:
                            if (gearShiftTimeNumericUpDown.Value != Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.Gear7Data.GearShiftTime) / 10)
                            {
                                ThreePartWrite(234, 146, Convert.ToInt32(gearShiftTimeNumericUpDown.Value * 10));
                                App.SharedConnectedDevice.SetupTableData.Gear7Data.GearShiftTime = Convert.ToInt32(gearShiftTimeNumericUpDown.Value * 10);
                            }

                            break;
                        case 8:
                            if (gearShiftTimeNumericUpDown.Value != Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.Gear8Data.GearShiftTime) / 10)
                            {
                                ThreePartWrite(234, 210, Convert.ToInt32(gearShiftTimeNumericUpDown.Value * 10));
                                App.SharedConnectedDevice.SetupTableData.Gear8Data.GearShiftTime = Convert.ToInt32(gearShiftTimeNumericUpDown.Value * 10);
                            }

                            break;
                        case 9:
                            if (gearShiftTimeNumericUpDown.Value != Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.Gear9Data.GearShiftTime) / 10)
                            {
                                // Gear 9 starts the third group: (235, 18), and gear 10 then adds
                                // 64 for (235, 82).
                                ThreePartWrite(235, 18, Convert.ToInt32(gearShiftTimeNumericUpDown.Value * 10));
                                App.SharedConnectedDevice.SetupTableData.Gear9Data.GearShiftTime = Convert.ToInt32(gearShiftTimeNumericUpDown.Value * 10);
                            }

                            break;
                        case 10:
                            if (gearShiftTimeNumericUpDown.Value != Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.Gear10Data.GearShiftTime) / 10)
                            {
                                ThreePartWrite(235, 82, Convert.ToInt32(gearShiftTimeNumericUpDown.Value * 10));
                                App.SharedConnectedDevice.SetupTableData.Gear10Data.GearShiftTime = Convert.ToInt32(gearShiftTimeNumericUpDown.Value * 10);
                            }

                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // On failure the table keeps its old scaled value, so the same control value will
                // differ from it again at the next call.
                Device.BeginInvokeOnMainThread(() => DisplayAlert("Error", ex.Message, "OK"));
            }
        }

        /// <summary>
        /// Sends the selected gear's speed to the device and stores it in the setup table's
        /// GearDownSpeed field. It uses the same gate, gear switch, compare-then-write order and
        /// error alert as the kick-down speed handler.
        /// </summary>
        private void gearSpeedNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                if (loadCompleted && !blockChanging)
                {
                    switch ((int)transmissionGraphGearNumericUpDown.Value)
                    {
                        case 1:
                            // The control value is compared directly with the stored integer, with
                            // no scaling or offset.
                            if (gearSpeedNumericUpDown.Value != App.SharedConnectedDevice.SetupTableData.Gear1Data.GearDownSpeed)
                            {
                                // The second number 17 lies between the kick-down speed's 16 and
                                // the shift time's 18 in each gear, and it rises by 64 per gear as
                                // in the other handlers.
                                ThreePartWrite(233, 17, Convert.ToInt32(gearSpeedNumericUpDown.Value));
                                App.SharedConnectedDevice.SetupTableData.Gear1Data.GearDownSpeed = Convert.ToInt32(gearSpeedNumericUpDown.Value);
                            }

                            break;
                        case 2:
                            if (gearSpeedNumericUpDown.Value != App.SharedConnectedDevice.SetupTableData.Gear2Data.GearDownSpeed)
                            {
                                ThreePartWrite(233, 81, Convert.ToInt32(gearSpeedNumericUpDown.Value));
                                App.SharedConnectedDevice.SetupTableData.Gear2Data.GearDownSpeed = Convert.ToInt32(gearSpeedNumericUpDown.Value);
                            }

                            break;
                        case 3:
                            if (gearSpeedNumericUpDown.Value != App.SharedConnectedDevice.SetupTableData.Gear3Data.GearDownSpeed)
                            {
                                ThreePartWrite(233, 145, Convert.ToInt32(gearSpeedNumericUpDown.Value));
                                App.SharedConnectedDevice.SetupTableData.Gear3Data.GearDownSpeed = Convert.ToInt32(gearSpeedNumericUpDown.Value);
                            }

                            break;
                        case 4:
                            if (gearSpeedNumericUpDown.Value != App.SharedConnectedDevice.SetupTableData.Gear4Data.GearDownSpeed)
                            {
                                ThreePartWrite(233, 209, Convert.ToInt32(gearSpeedNumericUpDown.Value));
                                App.SharedConnectedDevice.SetupTableData.Gear4Data.GearDownSpeed = Convert.ToInt32(gearSpeedNumericUpDown.Value);
                            }

                            break;
                        case 5:
                            if (gearSpeedNumericUpDown.Value != App.SharedConnectedDevice.SetupTableData.Gear5Data.GearDownSpeed)
                            {
                                // Gear 5 begins the second group: (234, 17).
                                ThreePartWrite(234, 17, Convert.ToInt32(gearSpeedNumericUpDown.Value));
                                App.SharedConnectedDevice.SetupTableData.Gear5Data.GearDownSpeed = Convert.ToInt32(gearSpeedNumericUpDown.Value);
                            }

                            break;
                        case 6:
                            if (gearSpeedNumericUpDown.Value != App.SharedConnectedDevice.SetupTableData.Gear6Data.GearDownSpeed)
                            {
                                ThreePartWrite(234, 81, Convert.ToInt32(gearSpeedNumericUpDown.Value));
                                App.SharedConnectedDevice.SetupTableData.Gear6Data.GearDownSpeed = Convert.ToInt32(gearSpeedNumericUpDown.Value);
                            }

                            break;
                        case 7:
                            if (gearSpeedNumericUpDown.Value != App.SharedConnectedDevice.SetupTableData.Gear7Data.GearDownSpeed)
                            {
                                ThreePartWrite(234, 145, Convert.ToInt32(gearSpeedNumericUpDown.Value));
                                App.SharedConnectedDevice.SetupTableData.Gear7Data.GearDownSpeed = Convert.ToInt32(gearSpeedNumericUpDown.Value);
                            }

                            break;
                        case 8:
                            if (gearSpeedNumericUpDown.Value != App.SharedConnectedDevice.SetupTableData.Gear8Data.GearDownSpeed)
                            {
                                ThreePartWrite(234, 209, Convert.ToInt32(gearSpeedNumericUpDown.Value));
                                App.SharedConnectedDevice.SetupTableData.Gear8Data.GearDownSpeed = Convert.ToInt32(gearSpeedNumericUpDown.Value);
                            }

                            break;
                        case 9:
                            if (gearSpeedNumericUpDown.Value != App.SharedConnectedDevice.SetupTableData.Gear9Data.GearDownSpeed)
                            {
                                // Gear 9 begins the third group: (235, 17).
                                ThreePartWrite(235, 17, Convert.ToInt32(gearSpeedNumericUpDown.Value));
                                App.SharedConnectedDevice.SetupTableData.Gear9Data.GearDownSpeed = Convert.ToInt32(gearSpeedNumericUpDown.Value);
                            }

                            break;
                        case 10:
                            if (gearSpeedNumericUpDown.Value != App.SharedConnectedDevice.SetupTableData.Gear10Data.GearDownSpeed)
                            {
                                ThreePartWrite(235, 81, Convert.ToInt32(gearSpeedNumericUpDown.Value));
                                App.SharedConnectedDevice.SetupTableData.Gear10Data.GearDownSpeed = Convert.ToInt32(gearSpeedNumericUpDown.Value);
                            }

                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // If the write throws, GearDownSpeed is not changed, so the table still holds the
                // value the device last accepted through this handler.
                Device.BeginInvokeOnMainThread(() => DisplayAlert("Error", ex.Message, "OK"));
            }
        }

        /// <summary>
        /// Sends the selected gear's pressure percentage to the device and mirrors it into the
        /// setup table. The table keeps the value shifted up by 100 while the device and the
        /// control use it unshifted, so the comparison, the write and the store each handle the
        /// offset differently.
        /// </summary>
        private void gearPressurePercentageNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                if (loadCompleted && !blockChanging)
                {
                    switch ((int)transmissionGraphGearNumericUpDown.Value)
                    {
                        case 1:
                            // The table value minus 100 is compared with the control: a stored 105
                            // matches a control showing 5, and a stored 90 matches -10.
                            if (gearPressurePercentageNumericUpDown.Value != App.SharedConnectedDevice.SetupTableData.Gear1Data.GearPressurePercentage - 100)
                            {
                                // The device gets the control value as it is, without the 100
                                // offset. The second number 40 lies 24 above the kick-down speed's
                                // 16 in each gear and also steps by 64 per gear.
                                ThreePartWrite(233, 40, Convert.ToInt32(gearPressurePercentageNumericUpDown.Value));
                                // The 100 is added after Convert.ToInt32 rounds the control value,
                                // so a control at -10 sends -10 to the device and stores 90 in the
                                // table.
                                App.SharedConnectedDevice.SetupTableData.Gear1Data.GearPressurePercentage = Convert.ToInt32(gearPressurePercentageNumericUpDown.Value) + 100;
                            }

                            break;
                        case 2:
                            if (gearPressurePercentageNumericUpDown.Value != App.SharedConnectedDevice.SetupTableData.Gear2Data.GearPressurePercentage - 100)
                            {
                                ThreePartWrite(233, 104, Convert.ToInt32(gearPressurePercentageNumericUpDown.Value));
                                App.SharedConnectedDevice.SetupTableData.Gear2Data.GearPressurePercentage = Convert.ToInt32(gearPressurePercentageNumericUpDown.Value) + 100;
                            }

                            break;
                        case 3:
                            if (gearPressurePercentageNumericUpDown.Value != App.SharedConnectedDevice.SetupTableData.Gear3Data.GearPressurePercentage - 100)
                            {
                                ThreePartWrite(233, 168, Convert.ToInt32(gearPressurePercentageNumericUpDown.Value));
                                App.SharedConnectedDevice.SetupTableData.Gear3Data.GearPressurePercentage = Convert.ToInt32(gearPressurePercentageNumericUpDown.Value) + 100;
                            }

                            break;
                        case 4:
                            if (gearPressurePercentageNumericUpDown.Value != App.SharedConnectedDevice.SetupTableData.Gear4Data.GearPressurePercentage - 100)
                            {
                                ThreePartWrite(233, 232, Convert.ToInt32(gearPressurePercentageNumericUpDown.Value));
                                App.SharedConnectedDevice.SetupTableData.Gear4Data.GearPressurePercentage = Convert.ToInt32(gearPressurePercentageNumericUpDown.Value) + 100;
                            }

                            break;
                        case 5:
                            if (gearPressurePercentageNumericUpDown.Value != App.SharedConnectedDevice.SetupTableData.Gear5Data.GearPressurePercentage - 100)
                            {
                                // Gear 5 starts the second group: (234, 40).
                                ThreePartWrite(234, 40, Convert.ToInt32(gearPressurePercentageNumericUpDown.Value));
                                App.SharedConnectedDevice.SetupTableData.Gear5Data.GearPressurePercentage = Convert.ToInt32(gearPressurePercentageNumericUpDown.Value) + 100;
                            }

                            break;
                        case 6:
                            if (gearPressurePercentageNumericUpDown.Value != App.SharedConnectedDevice.SetupTableData.Gear6Data.GearPressurePercentage - 100)
                            {
                                ThreePartWrite(234, 104, Convert.ToInt32(gearPressurePercentageNumericUpDown.Value));
                                App.SharedConnectedDevice.SetupTableData.Gear6Data.GearPressurePercentage = Convert.ToInt32(gearPressurePercentageNumericUpDown.Value) + 100;
                            }

                            break;
                        case 7:
                            if (gearPressurePercentageNumericUpDown.Value != App.SharedConnectedDevice.SetupTableData.Gear7Data.GearPressurePercentage - 100)
                            {
                                ThreePartWrite(234, 168, Convert.ToInt32(gearPressurePercentageNumericUpDown.Value));
                                App.SharedConnectedDevice.SetupTableData.Gear7Data.GearPressurePercentage = Convert.ToInt32(gearPressurePercentageNumericUpDown.Value) + 100;
                            }

                            break;
                        case 8:
                            if (gearPressurePercentageNumericUpDown.Value != App.SharedConnectedDevice.SetupTableData.Gear8Data.GearPressurePercentage - 100)
                            {
                                ThreePartWrite(234, 232, Convert.ToInt32(gearPressurePercentageNumericUpDown.Value));
                                App.SharedConnectedDevice.SetupTableData.Gear8Data.GearPressurePercentage = Convert.ToInt32(gearPressurePercentageNumericUpDown.Value) + 100;
                            }

                            break;
                        case 9:
                            if (gearPressurePercentageNumericUpDown.Value != App.SharedConnectedDevice.SetupTableData.Gear9Data.GearPressurePercentage - 100)
                            {
                                // Gear 9 starts the third group: (235, 40), and gear 10 follows
                                // with (235, 104).
                                ThreePartWrite(235, 40, Convert.ToInt32(gearPressurePercentageNumericUpDown.Value));
                                App.SharedConnectedDevice.SetupTableData.Gear9Data.GearPressurePercentage = Convert.ToInt32(gearPressurePercentageNumericUpDown.Value) + 100;
                            }

                            break;
                        case 10:
                            if (gearPressurePercentageNumericUpDown.Value != App.SharedConnectedDevice.SetupTableData.Gear10Data.GearPressurePercentage - 100)
                            {
                                ThreePartWrite(235, 104, Convert.ToInt32(gearPressurePercentageNumericUpDown.Value));
                                App.SharedConnectedDevice.SetupTableData.Gear10Data.GearPressurePercentage = Convert.ToInt32(gearPressurePercentageNumericUpDown.Value) + 100;
                            }

                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // On failure the offset table value stays as it was, so the comparison at the next
                // change still sees a difference.
                Device.BeginInvokeOnMainThread(() => DisplayAlert("Error", ex.Message, "OK"));
            }
        }

        /// <summary>
        /// Hides the gear-shift settings dialog. Because it sets IsVisible to false instead of
        /// toggling it, tapping close on a dialog that is already hidden leaves it hidden.
        /// </summary>
        private void closeSettingsGearshift_Tapped(object sender, System.EventArgs e)
        {
            settingsGearshiftDialog.IsVisible = false;
        }

        /// <summary>
        /// Toggles the gear-shift settings dialog, so tapping the open control while the dialog is
        /// showing closes it.
        /// </summary>
        private void openSettingsGearshift_Tapped(object sender, System.EventArgs e)
        {
            try
            {
                // Any exception from the toggle is caught and ignored, with no alert, unlike the
                // setting handlers above.
                settingsGearshiftDialog.IsVisible = !settingsGearshiftDialog.IsVisible;
            }
            catch
            {
            }
        }

    }
}
