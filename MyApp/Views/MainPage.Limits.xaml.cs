/*
 * Clamps the settings in App.SharedConnectedDevice.SetupTableData to the minimum and maximum pairs
 * in LimitTableData, sends each clamped value to the device through threePartWriteDeviceCallback,
 * and records a label for each correction in a local list. The checks run top to bottom in a
 * single pass, so a setting clamped early, such as the fuel pressure mode or the number of trim
 * injectors, is the value that later checks read. A pair whose minimum and maximum are both 255
 * switches its check off; for a few settings it instead forces a default in memory or hides a menu
 * item. Many pairs use a different scale from the stored setting, so the code multiplies, divides
 * or offsets one side before comparing. When the pass ends with at least one correction and a
 * device socket set, the labels appear as a numbered alert on the main thread; an exception stops
 * the pass, is reported to App Center Crashes and is shown as an error alert.
 */
using System;
using System.Collections.Generic;
using MyApp.Models;
using Newtonsoft.Json;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using System.Collections.Concurrent;
using Xamarin.Essentials;
using Xamarin.Forms;
namespace MyApp.Views
{
    public partial class MainPage
    {
        /// <summary>
        /// Runs one full clamping pass and returns nothing. All input and output goes through
        /// App.SharedConnectedDevice, the device write callback, two menu items and alerts. Each
        /// correction is written as soon as it is found, so the device receives corrections one at
        /// a time in the order of the checks below, not as a batch at the end. Each call re-reads
        /// whatever the limit and setup tables hold at that moment. A second call therefore works
        /// from values the first call may already have changed.
        /// </summary>
        public void PerformCheckLimits()
        {
            // Every check sits inside this one try, so an exception anywhere stops the remaining
            // checks. Corrections made before the failure stay in SetupTableData and have already
            // been passed to the write callback, later settings are left as they were, and the
            // limits summary at the end is never built. A null SharedConnectedDevice or table, or
            // a Convert call given a value outside its target type's range, ends the pass this way
            // and reaches the catch at the bottom.
            try
            {
                // Holds one readable label per correction, in the order the checks run; the final
                // alert numbers them from 1 in this same order. The injector trim reset adds one
                // label for all eight trims together. The forced defaults for ignition timing
                // adjustment, two-stroke and anti-lag add no label at all. The list's count is
                // therefore the number of reported corrections, not the number of fields that
                // changed in memory.
                List<string> limitSettingValues = new List<string>();

                // The guard reads as "unless both bounds are 255": it holds when the bounds
                // differ, or when they are equal and not 255. Bounds 0 and 3 run the check. Bounds
                // 2 and 2 run it and pin the mode to 2. Bounds 255 and 255 skip it and leave the
                // stored mode alone, with no write and no label. Most settings below repeat this
                // guard shape with their own pair of bounds.
                if (App.SharedConnectedDevice.LimitTableData.MapSensorModeMin != App.SharedConnectedDevice.LimitTableData.MapSensorModeMax || (App.SharedConnectedDevice.LimitTableData.MapSensorModeMin == App.SharedConnectedDevice.LimitTableData.MapSensorModeMax && App.SharedConnectedDevice.LimitTableData.MapSensorModeMin != 255))
                {
                    // The lower bound is tested first, and the else-if means a value raised to the
                    // minimum is never also tested against the maximum. With bounds 1 and 3, a
                    // stored 0 becomes 1 and a stored 4 becomes 3. A stored 1, 2 or 3 passes both
                    // tests and causes no write and no label.
                    if (App.SharedConnectedDevice.SetupTableData.MapSensorMode < App.SharedConnectedDevice.LimitTableData.MapSensorModeMin)
                    {
                        // The setup table is updated before the write, because the callback two
                        // lines down reads the new value back from SetupTableData. If these lines
                        // were swapped, the device would receive the old, out-of-range value. The
                        // bound is cast to short before it is assigned.
                        App.SharedConnectedDevice.SetupTableData.MapSensorMode = (short)App.SharedConnectedDevice.LimitTableData.MapSensorModeMin;
                        limitSettingValues.Add("MAP sensor minimum");
                        // Every write in this method passes 230 as its first argument. The second
                        // argument differs from setting to setting and is repeated unchanged in
                        // the minimum and maximum branches, so both directions of a clamp reach
                        // the same place on the device. The value is cast to byte, so stored
                        // values from 0 to 255 arrive unchanged.
                        threePartWriteDeviceCallback(230, 9, (byte)App.SharedConnectedDevice.SetupTableData.MapSensorMode);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.MapSensorMode > App.SharedConnectedDevice.LimitTableData.MapSensorModeMax)
                    {
                        // Reached only when the stored mode is not below the minimum. With bounds
                        // 1 and 3, a stored 7 lands here, becomes 3, is recorded as the maximum
                        // label and is written with the same second argument as the minimum
                        // branch.
                        App.SharedConnectedDevice.SetupTableData.MapSensorMode = (short)App.SharedConnectedDevice.LimitTableData.MapSensorModeMax;
                        limitSettingValues.Add("MAP sensor maximum");
                        threePartWriteDeviceCallback(230, 9, (byte)App.SharedConnectedDevice.SetupTableData.MapSensorMode);
                    }
                }

                // The same clamp for a boolean setting. Convert.ToInt32 turns the flag into 0 or 1
                // so it can be compared with the numeric bounds. Bounds 1 and 1 switch a false
                // flag on. Bounds 0 and 0 switch a true flag off. Bounds 0 and 1 never change it,
                // because both 0 and 1 lie inside them.
                if (App.SharedConnectedDevice.LimitTableData.OnboardMapSensorMin != App.SharedConnectedDevice.LimitTableData.OnboardMapSensorMax || (App.SharedConnectedDevice.LimitTableData.OnboardMapSensorMin == App.SharedConnectedDevice.LimitTableData.OnboardMapSensorMax && App.SharedConnectedDevice.LimitTableData.OnboardMapSensorMin != 255))
                {
                    if (Convert.ToInt32(App.SharedConnectedDevice.SetupTableData.OnboardMapSensor) < App.SharedConnectedDevice.LimitTableData.OnboardMapSensorMin)
                    {
                        // Convert.ToBoolean maps a zero bound to false and any nonzero bound to
                        // true. A minimum of 1 therefore stores true, which then compares as 1 on
                        // any later pass and no longer triggers this branch.
                        App.SharedConnectedDevice.SetupTableData.OnboardMapSensor = Convert.ToBoolean(App.SharedConnectedDevice.LimitTableData.OnboardMapSensorMin);
                        limitSettingValues.Add("Onboard map sensor minimum");
                        // Convert.ToByte on the flag sends 1 for true and 0 for false, the same 0
                        // or 1 that the comparison above used.
                        threePartWriteDeviceCallback(230, 138, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.OnboardMapSensor));
                    }
                    else if (Convert.ToInt32(App.SharedConnectedDevice.SetupTableData.OnboardMapSensor) > App.SharedConnectedDevice.LimitTableData.OnboardMapSensorMax)
                    {
                        // The maximum branch mirrors the minimum one for the flag. With bounds 0
                        // and 0 and a true flag, 1 > 0 holds, the flag becomes false and 0 is
                        // written with second argument 138.
                        App.SharedConnectedDevice.SetupTableData.OnboardMapSensor = Convert.ToBoolean(App.SharedConnectedDevice.LimitTableData.OnboardMapSensorMax);
                        limitSettingValues.Add("Onboard map sensor maximum");
                        threePartWriteDeviceCallback(230, 138, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.OnboardMapSensor));
                    }
                }

                // A plain clamp: the stored tooth value and its bounds share one scale, so they
                // compare directly with no conversion. With bounds 1 and 36, a stored 40 is
                // lowered to 36 and written with second argument 100, and a stored 0 is raised to
                // 1.
                if (App.SharedConnectedDevice.LimitTableData.MapSyncToothMin != App.SharedConnectedDevice.LimitTableData.MapSyncToothMax || (App.SharedConnectedDevice.LimitTableData.MapSyncToothMin == App.SharedConnectedDevice.LimitTableData.MapSyncToothMax && App.SharedConnectedDevice.LimitTableData.MapSyncToothMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.MapSyncTooth < App.SharedConnectedDevice.LimitTableData.MapSyncToothMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.MapSyncTooth = (short)App.SharedConnectedDevice.LimitTableData.MapSyncToothMin;
                        limitSettingValues.Add("Map sync tooth teeth minimum");
                        threePartWriteDeviceCallback(230, 100, (byte)App.SharedConnectedDevice.SetupTableData.MapSyncTooth);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.MapSyncTooth > App.SharedConnectedDevice.LimitTableData.MapSyncToothMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.MapSyncTooth = (short)App.SharedConnectedDevice.LimitTableData.MapSyncToothMax;
                        limitSettingValues.Add("Map sync tooth maximum");
                        threePartWriteDeviceCallback(230, 100, (byte)App.SharedConnectedDevice.SetupTableData.MapSyncTooth);
                    }
                }

                // The stored map scale is compared with ten times each bound, so it counts in
                // tenths of the bound's unit. Bounds 5 and 20 allow stored values from 50 to 200.
                // A stored 30 is raised to 50 and a stored 250 is lowered to 200.
                if (App.SharedConnectedDevice.LimitTableData.MapScaleMin != App.SharedConnectedDevice.LimitTableData.MapScaleMax || (App.SharedConnectedDevice.LimitTableData.MapScaleMin == App.SharedConnectedDevice.LimitTableData.MapScaleMax && App.SharedConnectedDevice.LimitTableData.MapScaleMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.MapScale < App.SharedConnectedDevice.LimitTableData.MapScaleMin * 10)
                    {
                        // Convert.ToInt32 turns the scaled bound into the integer the setup field
                        // holds. A whole-number bound such as 5 gives exactly 50, which is also
                        // the value the comparison above used.
                        App.SharedConnectedDevice.SetupTableData.MapScale = Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.MapScaleMin * 10);
                        limitSettingValues.Add("Map scale minimum");
                        // The byte cast sends the scaled value. With a maximum bound of 20, the
                        // value 200 fits in a byte and arrives unchanged.
                        threePartWriteDeviceCallback(230, 83, (byte)App.SharedConnectedDevice.SetupTableData.MapScale);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.MapScale > (App.SharedConnectedDevice.LimitTableData.MapScaleMax * 10))
                    {
                        App.SharedConnectedDevice.SetupTableData.MapScale = Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.MapScaleMax * 10);
                        limitSettingValues.Add("Map scale maximum");
                        threePartWriteDeviceCallback(230, 83, (byte)App.SharedConnectedDevice.SetupTableData.MapScale);
                    }
                }

                // A direct clamp of a setting held as a number rather than a bool. Bounds 0 and 1
                // let either value stand. Bounds 1 and 1 force it to 1, record the minimum label
                // and write it with second argument 217.
                if (App.SharedConnectedDevice.LimitTableData.UseMAPAsAltitudeSensorMin != App.SharedConnectedDevice.LimitTableData.UseMAPAsAltitudeSensorMax || (App.SharedConnectedDevice.LimitTableData.UseMAPAsAltitudeSensorMin == App.SharedConnectedDevice.LimitTableData.UseMAPAsAltitudeSensorMax && App.SharedConnectedDevice.LimitTableData.UseMAPAsAltitudeSensorMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.UseMAPAsAltitudeSensor < App.SharedConnectedDevice.LimitTableData.UseMAPAsAltitudeSensorMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.UseMAPAsAltitudeSensor = (short)App.SharedConnectedDevice.LimitTableData.UseMAPAsAltitudeSensorMin;
                        limitSettingValues.Add("Use MAP sensor as Altitude minimum");
                        threePartWriteDeviceCallback(230, 217, (byte)App.SharedConnectedDevice.SetupTableData.UseMAPAsAltitudeSensor);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.UseMAPAsAltitudeSensor > App.SharedConnectedDevice.LimitTableData.UseMAPAsAltitudeSensorMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.UseMAPAsAltitudeSensor = (short)App.SharedConnectedDevice.LimitTableData.UseMAPAsAltitudeSensorMax;
                        limitSettingValues.Add("Use MAP sensor as Altitude maximum");
                        threePartWriteDeviceCallback(230, 217, (byte)App.SharedConnectedDevice.SetupTableData.UseMAPAsAltitudeSensor);
                    }
                }

                // A direct clamp of the TPS sensor mode against its own pair. With bounds 0 and 2,
                // a stored 3 is lowered to 2 and written with second argument 5. The later
                // TPS-scaled settings read separate bound pairs and do not depend on this mode.
                if (App.SharedConnectedDevice.LimitTableData.TPSSensorModeMin != App.SharedConnectedDevice.LimitTableData.TPSSensorModeMax || (App.SharedConnectedDevice.LimitTableData.TPSSensorModeMin == App.SharedConnectedDevice.LimitTableData.TPSSensorModeMax && App.SharedConnectedDevice.LimitTableData.TPSSensorModeMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.TPSSensorMode < App.SharedConnectedDevice.LimitTableData.TPSSensorModeMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.TPSSensorMode = (short)App.SharedConnectedDevice.LimitTableData.TPSSensorModeMin;
                        limitSettingValues.Add("TPS sensor minimum");
                        threePartWriteDeviceCallback(230, 5, (byte)App.SharedConnectedDevice.SetupTableData.TPSSensorMode);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.TPSSensorMode > App.SharedConnectedDevice.LimitTableData.TPSSensorModeMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.TPSSensorMode = (short)App.SharedConnectedDevice.LimitTableData.TPSSensorModeMax;
                        limitSettingValues.Add("TPS sensor maximum");
                        threePartWriteDeviceCallback(230, 5, (byte)App.SharedConnectedDevice.SetupTableData.TPSSensorMode);
                    }
                }

                // A direct clamp. With bounds 0 and 2, a stored 5 is lowered to 2, recorded as
                // "Altitude sensor maximum" and written with second argument 101.
                if (App.SharedConnectedDevice.LimitTableData.AltitudeSelectionTypeMin != App.SharedConnectedDevice.LimitTableData.AltitudeSelectionTypeMax || (App.SharedConnectedDevice.LimitTableData.AltitudeSelectionTypeMin == App.SharedConnectedDevice.LimitTableData.AltitudeSelectionTypeMax && App.SharedConnectedDevice.LimitTableData.AltitudeSelectionTypeMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.AltitudeSelectionType < App.SharedConnectedDevice.LimitTableData.AltitudeSelectionTypeMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.AltitudeSelectionType = (short)App.SharedConnectedDevice.LimitTableData.AltitudeSelectionTypeMin;
                        limitSettingValues.Add("Altitude sensor minimum");
                        threePartWriteDeviceCallback(230, 101, (byte)App.SharedConnectedDevice.SetupTableData.AltitudeSelectionType);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.AltitudeSelectionType > App.SharedConnectedDevice.LimitTableData.AltitudeSelectionTypeMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.AltitudeSelectionType = (short)App.SharedConnectedDevice.LimitTableData.AltitudeSelectionTypeMax;
                        limitSettingValues.Add("Altitude sensor maximum");
                        threePartWriteDeviceCallback(230, 101, (byte)App.SharedConnectedDevice.SetupTableData.AltitudeSelectionType);
                    }
                }

                // When both bounds are 255, the adjustment is zeroed in memory only. There is no
                // write to the device and no label, so the alert never mentions it, and the device
                // keeps whatever value it already had. The guard on the next check is false for
                // this same pair, so nothing further happens to the setting in this pass.
                if (App.SharedConnectedDevice.LimitTableData.IgnitionTimingAdjustmentMin == 255 && App.SharedConnectedDevice.LimitTableData.IgnitionTimingAdjustmentMax == 255)
                {
                    App.SharedConnectedDevice.SetupTableData.IgnitionTimingAdjustment = 0;
                }

                // Reached for real bounds, after the zeroing step above, which applies only to a
                // 255 pair and so never changes the value tested here. With bounds 2 and 8, a
                // stored 0 is raised to 2 and a stored 12 is lowered to 8, each written with
                // second argument 94.
                if (App.SharedConnectedDevice.LimitTableData.IgnitionTimingAdjustmentMin != App.SharedConnectedDevice.LimitTableData.IgnitionTimingAdjustmentMax || (App.SharedConnectedDevice.LimitTableData.IgnitionTimingAdjustmentMin == App.SharedConnectedDevice.LimitTableData.IgnitionTimingAdjustmentMax && App.SharedConnectedDevice.LimitTableData.IgnitionTimingAdjustmentMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.IgnitionTimingAdjustment < App.SharedConnectedDevice.LimitTableData.IgnitionTimingAdjustmentMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.IgnitionTimingAdjustment = (short)App.SharedConnectedDevice.LimitTableData.IgnitionTimingAdjustmentMin;
                        limitSettingValues.Add("Ign time adj/1000m minimum");
                        threePartWriteDeviceCallback(230, 94, (byte)App.SharedConnectedDevice.SetupTableData.IgnitionTimingAdjustment);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.IgnitionTimingAdjustment > App.SharedConnectedDevice.LimitTableData.IgnitionTimingAdjustmentMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.IgnitionTimingAdjustment = (short)App.SharedConnectedDevice.LimitTableData.IgnitionTimingAdjustmentMax;
                        limitSettingValues.Add("Ign time adj/1000m maximum");
                        threePartWriteDeviceCallback(230, 94, (byte)App.SharedConnectedDevice.SetupTableData.IgnitionTimingAdjustment);
                    }
                }

                // Each bound goes through Convert.ToInt32 before it is stored, and the upper
                // comparison also converts its bound. Whole-number bounds therefore compare
                // exactly as written: with bounds 0 and 3, a stored 7 becomes 3 and is written
                // with second argument 168.
                if (App.SharedConnectedDevice.LimitTableData.AltitudeInputMin != App.SharedConnectedDevice.LimitTableData.AltitudeInputMax || (App.SharedConnectedDevice.LimitTableData.AltitudeInputMin == App.SharedConnectedDevice.LimitTableData.AltitudeInputMax && App.SharedConnectedDevice.LimitTableData.AltitudeInputMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.AltitudeInput < App.SharedConnectedDevice.LimitTableData.AltitudeInputMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.AltitudeInput = Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.AltitudeInputMin);
                        limitSettingValues.Add("Altitude input minimum");
                        threePartWriteDeviceCallback(230, 168, (byte)App.SharedConnectedDevice.SetupTableData.AltitudeInput);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.AltitudeInput > Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.AltitudeInputMax))
                    {
                        App.SharedConnectedDevice.SetupTableData.AltitudeInput = Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.AltitudeInputMax);
                        limitSettingValues.Add("Altitude input maximum");
                        threePartWriteDeviceCallback(230, 168, (byte)App.SharedConnectedDevice.SetupTableData.AltitudeInput);
                    }
                }

                // A direct clamp of the water temperature sensor mode. With bounds 0 and 4, a
                // stored 9 is lowered to 4, recorded as "Water sensor maximum" and written with
                // second argument 6. A 255 pair leaves the mode untouched.
                if (App.SharedConnectedDevice.LimitTableData.WaterTempSensorModeMin != App.SharedConnectedDevice.LimitTableData.WaterTempSensorModeMax || (App.SharedConnectedDevice.LimitTableData.WaterTempSensorModeMin == App.SharedConnectedDevice.LimitTableData.WaterTempSensorModeMax && App.SharedConnectedDevice.LimitTableData.WaterTempSensorModeMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.WaterTempSensorMode < App.SharedConnectedDevice.LimitTableData.WaterTempSensorModeMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.WaterTempSensorMode = (short)App.SharedConnectedDevice.LimitTableData.WaterTempSensorModeMin;
                        limitSettingValues.Add("Water sensor minimum");
                        threePartWriteDeviceCallback(230, 6, (byte)App.SharedConnectedDevice.SetupTableData.WaterTempSensorMode);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.WaterTempSensorMode > App.SharedConnectedDevice.LimitTableData.WaterTempSensorModeMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.WaterTempSensorMode = (short)App.SharedConnectedDevice.LimitTableData.WaterTempSensorModeMax;
                        limitSettingValues.Add("Water sensor maximum");
                        threePartWriteDeviceCallback(230, 6, (byte)App.SharedConnectedDevice.SetupTableData.WaterTempSensorMode);
                    }
                }

                // The air temperature sensor mode follows the same pattern, with its own pair and
                // second argument 7. With bounds 1 and 3, a stored 0 is raised to 1 and recorded
                // as "Air sensor minimum".
                if (App.SharedConnectedDevice.LimitTableData.AirTempSensorModeMin != App.SharedConnectedDevice.LimitTableData.AirTempSensorModeMax || (App.SharedConnectedDevice.LimitTableData.AirTempSensorModeMin == App.SharedConnectedDevice.LimitTableData.AirTempSensorModeMax && App.SharedConnectedDevice.LimitTableData.AirTempSensorModeMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.AirTempSensorMode < App.SharedConnectedDevice.LimitTableData.AirTempSensorModeMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.AirTempSensorMode = (short)App.SharedConnectedDevice.LimitTableData.AirTempSensorModeMin;
                        limitSettingValues.Add("Air sensor minimum");
                        threePartWriteDeviceCallback(230, 7, (byte)App.SharedConnectedDevice.SetupTableData.AirTempSensorMode);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.AirTempSensorMode > App.SharedConnectedDevice.LimitTableData.AirTempSensorModeMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.AirTempSensorMode = (short)App.SharedConnectedDevice.LimitTableData.AirTempSensorModeMax;
                        limitSettingValues.Add("Air sensor maximum");
                        threePartWriteDeviceCallback(230, 7, (byte)App.SharedConnectedDevice.SetupTableData.AirTempSensorMode);
                    }
                }

                // A direct clamp of the battery sensor mode with second argument 22. With bounds 0
                // and 1, a stored 2 is lowered to 1. Equal bounds such as 1 and 1 pin the mode
                // whatever it held before.
                if (App.SharedConnectedDevice.LimitTableData.BatterySensorModeMin != App.SharedConnectedDevice.LimitTableData.BatterySensorModeMax || (App.SharedConnectedDevice.LimitTableData.BatterySensorModeMin == App.SharedConnectedDevice.LimitTableData.BatterySensorModeMax && App.SharedConnectedDevice.LimitTableData.BatterySensorModeMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.BatterySensorMode < App.SharedConnectedDevice.LimitTableData.BatterySensorModeMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.BatterySensorMode = (short)App.SharedConnectedDevice.LimitTableData.BatterySensorModeMin;
                        limitSettingValues.Add("Battery sensor minimum");
                        threePartWriteDeviceCallback(230, 22, (byte)App.SharedConnectedDevice.SetupTableData.BatterySensorMode);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.BatterySensorMode > App.SharedConnectedDevice.LimitTableData.BatterySensorModeMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.BatterySensorMode = (short)App.SharedConnectedDevice.LimitTableData.BatterySensorModeMax;
                        limitSettingValues.Add("Battery sensor maximum");
                        threePartWriteDeviceCallback(230, 22, (byte)App.SharedConnectedDevice.SetupTableData.BatterySensorMode);
                    }
                }

                // A direct clamp of the lambda sensor mode with second argument 8. This block and
                // the band type block below are checked separately, so a device can restrict one
                // without restricting the other.
                if (App.SharedConnectedDevice.LimitTableData.LambdaSensorModeMin != App.SharedConnectedDevice.LimitTableData.LambdaSensorModeMax || (App.SharedConnectedDevice.LimitTableData.LambdaSensorModeMin == App.SharedConnectedDevice.LimitTableData.LambdaSensorModeMax && App.SharedConnectedDevice.LimitTableData.LambdaSensorModeMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.LambdaSensorMode < App.SharedConnectedDevice.LimitTableData.LambdaSensorModeMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.LambdaSensorMode = (short)App.SharedConnectedDevice.LimitTableData.LambdaSensorModeMin;
                        limitSettingValues.Add("Lambda sensor minimum");
                        threePartWriteDeviceCallback(230, 8, (byte)App.SharedConnectedDevice.SetupTableData.LambdaSensorMode);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.LambdaSensorMode > App.SharedConnectedDevice.LimitTableData.LambdaSensorModeMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.LambdaSensorMode = (short)App.SharedConnectedDevice.LimitTableData.LambdaSensorModeMax;
                        limitSettingValues.Add("Lambda sensor maximum");
                        threePartWriteDeviceCallback(230, 8, (byte)App.SharedConnectedDevice.SetupTableData.LambdaSensorMode);
                    }
                }

                // A direct clamp of the lambda band type with second argument 117. With bounds 0
                // and 1, a stored 3 is lowered to 1 and recorded as "Lambda sensor type maximum".
                if (App.SharedConnectedDevice.LimitTableData.LambdaSensorBandTypeMin != App.SharedConnectedDevice.LimitTableData.LambdaSensorBandTypeMax || (App.SharedConnectedDevice.LimitTableData.LambdaSensorBandTypeMin == App.SharedConnectedDevice.LimitTableData.LambdaSensorBandTypeMax && App.SharedConnectedDevice.LimitTableData.LambdaSensorBandTypeMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.LambdaSensorBandType < App.SharedConnectedDevice.LimitTableData.LambdaSensorBandTypeMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.LambdaSensorBandType = (short)App.SharedConnectedDevice.LimitTableData.LambdaSensorBandTypeMin;
                        limitSettingValues.Add("Lambda sensor type minimum");
                        threePartWriteDeviceCallback(230, 117, (byte)App.SharedConnectedDevice.SetupTableData.LambdaSensorBandType);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.LambdaSensorBandType > App.SharedConnectedDevice.LimitTableData.LambdaSensorBandTypeMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.LambdaSensorBandType = (short)App.SharedConnectedDevice.LimitTableData.LambdaSensorBandTypeMax;
                        limitSettingValues.Add("Lambda sensor type maximum");
                        threePartWriteDeviceCallback(230, 117, (byte)App.SharedConnectedDevice.SetupTableData.LambdaSensorBandType);
                    }
                }

                // This guard tests the maximum against 255 in its second clause, where the others
                // test the minimum. At that point the two bounds are already known to be equal, so
                // the result is the same: the check is skipped only when both bounds are 255.
                if (App.SharedConnectedDevice.LimitTableData.POTSelectionTypeMin != App.SharedConnectedDevice.LimitTableData.POTSelectionTypeMax || (App.SharedConnectedDevice.LimitTableData.POTSelectionTypeMin == App.SharedConnectedDevice.LimitTableData.POTSelectionTypeMax && App.SharedConnectedDevice.LimitTableData.POTSelectionTypeMax != 255))
                {
                    // A direct clamp of the tuning POT selection with second argument 14. With
                    // bounds 1 and 2, a stored 0 is raised to 1 and recorded as "Tuning POT
                    // minimum".
                    if (App.SharedConnectedDevice.SetupTableData.POTSelectionType < App.SharedConnectedDevice.LimitTableData.POTSelectionTypeMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.POTSelectionType = (short)App.SharedConnectedDevice.LimitTableData.POTSelectionTypeMin;
                        limitSettingValues.Add("Tuning POT minimum");
                        threePartWriteDeviceCallback(230, 14, (byte)App.SharedConnectedDevice.SetupTableData.POTSelectionType);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.POTSelectionType > App.SharedConnectedDevice.LimitTableData.POTSelectionTypeMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.POTSelectionType = (short)App.SharedConnectedDevice.LimitTableData.POTSelectionTypeMax;
                        limitSettingValues.Add("Tuning POT maximum");
                        threePartWriteDeviceCallback(230, 14, (byte)App.SharedConnectedDevice.SetupTableData.POTSelectionType);
                    }
                }

                // A direct clamp of the POT value with second argument 98. This check is
                // independent of the POT selection above; it runs whenever its own pair is not
                // both 255, whatever selection was stored.
                if (App.SharedConnectedDevice.LimitTableData.POTValueMin != App.SharedConnectedDevice.LimitTableData.POTValueMax || (App.SharedConnectedDevice.LimitTableData.POTValueMin == App.SharedConnectedDevice.LimitTableData.POTValueMax && App.SharedConnectedDevice.LimitTableData.POTValueMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.POTValue < App.SharedConnectedDevice.LimitTableData.POTValueMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.POTValue = (short)App.SharedConnectedDevice.LimitTableData.POTValueMin;
                        limitSettingValues.Add("POT value minimum");
                        threePartWriteDeviceCallback(230, 98, (byte)App.SharedConnectedDevice.SetupTableData.POTValue);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.POTValue > App.SharedConnectedDevice.LimitTableData.POTValueMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.POTValue = (short)App.SharedConnectedDevice.LimitTableData.POTValueMax;
                        limitSettingValues.Add("POT value maximum");
                        threePartWriteDeviceCallback(230, 98, (byte)App.SharedConnectedDevice.SetupTableData.POTValue);
                    }
                }

                // A direct clamp of the fuel pressure mode with second argument 88. This runs well
                // before the lambda high-load check further down, which reads the mode. That later
                // check therefore sees the clamped value, not the one the device first reported.
                if (App.SharedConnectedDevice.LimitTableData.FuelPressureModeMin != App.SharedConnectedDevice.LimitTableData.FuelPressureModeMax || (App.SharedConnectedDevice.LimitTableData.FuelPressureModeMin == App.SharedConnectedDevice.LimitTableData.FuelPressureModeMax && App.SharedConnectedDevice.LimitTableData.FuelPressureModeMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.FuelPressureMode < App.SharedConnectedDevice.LimitTableData.FuelPressureModeMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.FuelPressureMode = (short)App.SharedConnectedDevice.LimitTableData.FuelPressureModeMin;
                        limitSettingValues.Add("Fuel pressure sensor minimum");
                        threePartWriteDeviceCallback(230, 88, (byte)App.SharedConnectedDevice.SetupTableData.FuelPressureMode);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.FuelPressureMode > App.SharedConnectedDevice.LimitTableData.FuelPressureModeMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.FuelPressureMode = (short)App.SharedConnectedDevice.LimitTableData.FuelPressureModeMax;
                        limitSettingValues.Add("Fuel pressure sensor maximum");
                        threePartWriteDeviceCallback(230, 88, (byte)App.SharedConnectedDevice.SetupTableData.FuelPressureMode);
                    }
                }

                // A direct clamp of the crank TDC sensor mode with second argument 20. With bounds
                // 0 and 1, a stored 2 is lowered to 1 and written.
                if (App.SharedConnectedDevice.LimitTableData.CrankTDCSensorModeMin != App.SharedConnectedDevice.LimitTableData.CrankTDCSensorModeMax || (App.SharedConnectedDevice.LimitTableData.CrankTDCSensorModeMin == App.SharedConnectedDevice.LimitTableData.CrankTDCSensorModeMax && App.SharedConnectedDevice.LimitTableData.CrankTDCSensorModeMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.CrankTDCSensorMode < App.SharedConnectedDevice.LimitTableData.CrankTDCSensorModeMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.CrankTDCSensorMode = (short)App.SharedConnectedDevice.LimitTableData.CrankTDCSensorModeMin;
                        limitSettingValues.Add("Crant TDC minimum");
                        threePartWriteDeviceCallback(230, 20, (byte)App.SharedConnectedDevice.SetupTableData.CrankTDCSensorMode);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.CrankTDCSensorMode > App.SharedConnectedDevice.LimitTableData.CrankTDCSensorModeMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.CrankTDCSensorMode = (short)App.SharedConnectedDevice.LimitTableData.CrankTDCSensorModeMax;
                        limitSettingValues.Add("Crant TDC maximum");
                        threePartWriteDeviceCallback(230, 20, (byte)App.SharedConnectedDevice.SetupTableData.CrankTDCSensorMode);
                    }
                }

                // A direct clamp of the cam home sensor mode with second argument 21. With bounds
                // 1 and 1, any other stored mode is pinned to 1.
                if (App.SharedConnectedDevice.LimitTableData.CamHomeSensorModeMin != App.SharedConnectedDevice.LimitTableData.CamHomeSensorModeMax || (App.SharedConnectedDevice.LimitTableData.CamHomeSensorModeMin == App.SharedConnectedDevice.LimitTableData.CamHomeSensorModeMax && App.SharedConnectedDevice.LimitTableData.CamHomeSensorModeMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.CamHomeSensorMode < App.SharedConnectedDevice.LimitTableData.CamHomeSensorModeMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.CamHomeSensorMode = (short)App.SharedConnectedDevice.LimitTableData.CamHomeSensorModeMin;
                        limitSettingValues.Add("Cam home minimum");
                        threePartWriteDeviceCallback(230, 21, (byte)App.SharedConnectedDevice.SetupTableData.CamHomeSensorMode);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.CamHomeSensorMode > App.SharedConnectedDevice.LimitTableData.CamHomeSensorModeMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.CamHomeSensorMode = (short)App.SharedConnectedDevice.LimitTableData.CamHomeSensorModeMax;
                        limitSettingValues.Add("Cam home maximum");
                        threePartWriteDeviceCallback(230, 21, (byte)App.SharedConnectedDevice.SetupTableData.CamHomeSensorMode);
                    }
                }

                // A direct clamp of the synchronizing tooth with second argument 160. With bounds
                // 1 and 24, a stored 30 is lowered to 24 and a stored 0 is raised to 1.
                if (App.SharedConnectedDevice.LimitTableData.SynchronizingToothMin != App.SharedConnectedDevice.LimitTableData.SynchronizingToothMax || (App.SharedConnectedDevice.LimitTableData.SynchronizingToothMin == App.SharedConnectedDevice.LimitTableData.SynchronizingToothMax && App.SharedConnectedDevice.LimitTableData.SynchronizingToothMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.SynchronizingTooth < App.SharedConnectedDevice.LimitTableData.SynchronizingToothMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.SynchronizingTooth = (short)App.SharedConnectedDevice.LimitTableData.SynchronizingToothMin;
                        limitSettingValues.Add("Cam home sync tooth minimum");
                        threePartWriteDeviceCallback(230, 160, (byte)App.SharedConnectedDevice.SetupTableData.SynchronizingTooth);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.SynchronizingTooth > App.SharedConnectedDevice.LimitTableData.SynchronizingToothMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.SynchronizingTooth = (short)App.SharedConnectedDevice.LimitTableData.SynchronizingToothMax;
                        limitSettingValues.Add("Cam home sync tooth maximum");
                        threePartWriteDeviceCallback(230, 160, (byte)App.SharedConnectedDevice.SetupTableData.SynchronizingTooth);
                    }
                }

                // A direct clamp of the cam 1 level input mode with second argument 115. Cam 2 has
                // its own block below with its own pair and second argument 116.
                if (App.SharedConnectedDevice.LimitTableData.Cam1LevelInputModeMin != App.SharedConnectedDevice.LimitTableData.Cam1LevelInputModeMax || (App.SharedConnectedDevice.LimitTableData.Cam1LevelInputModeMin == App.SharedConnectedDevice.LimitTableData.Cam1LevelInputModeMax && App.SharedConnectedDevice.LimitTableData.Cam1LevelInputModeMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.Cam1LevelInputMode < App.SharedConnectedDevice.LimitTableData.Cam1LevelInputModeMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.Cam1LevelInputMode = (short)App.SharedConnectedDevice.LimitTableData.Cam1LevelInputModeMin;
                        limitSettingValues.Add("Cam 1 minimum");
                        threePartWriteDeviceCallback(230, 115, (byte)App.SharedConnectedDevice.SetupTableData.Cam1LevelInputMode);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.Cam1LevelInputMode > App.SharedConnectedDevice.LimitTableData.Cam1LevelInputModeMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.Cam1LevelInputMode = (short)App.SharedConnectedDevice.LimitTableData.Cam1LevelInputModeMax;
                        limitSettingValues.Add("Cam 1 maximum");
                        threePartWriteDeviceCallback(230, 115, (byte)App.SharedConnectedDevice.SetupTableData.Cam1LevelInputMode);
                    }
                }

                // A direct clamp of the cam intake type with second argument 31. With bounds 0 and
                // 2, a stored 4 is lowered to 2.
                if (App.SharedConnectedDevice.LimitTableData.CamIntakeTypeMin != App.SharedConnectedDevice.LimitTableData.CamIntakeTypeMax || (App.SharedConnectedDevice.LimitTableData.CamIntakeTypeMin == App.SharedConnectedDevice.LimitTableData.CamIntakeTypeMax && App.SharedConnectedDevice.LimitTableData.CamIntakeTypeMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.CamIntakeType < App.SharedConnectedDevice.LimitTableData.CamIntakeTypeMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.CamIntakeType = (short)App.SharedConnectedDevice.LimitTableData.CamIntakeTypeMin;
                        limitSettingValues.Add("Cam intake type minimum");
                        threePartWriteDeviceCallback(230, 31, (byte)App.SharedConnectedDevice.SetupTableData.CamIntakeType);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.CamIntakeType > App.SharedConnectedDevice.LimitTableData.CamIntakeTypeMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.CamIntakeType = (short)App.SharedConnectedDevice.LimitTableData.CamIntakeTypeMax;
                        limitSettingValues.Add("Cam intake type maximum");
                        threePartWriteDeviceCallback(230, 31, (byte)App.SharedConnectedDevice.SetupTableData.CamIntakeType);
                    }
                }

                // A direct clamp of the cam 2 level input mode with second argument 116,
                // independent of the cam 1 block above.
                if (App.SharedConnectedDevice.LimitTableData.Cam2LevelInputModeMin != App.SharedConnectedDevice.LimitTableData.Cam2LevelInputModeMax || (App.SharedConnectedDevice.LimitTableData.Cam2LevelInputModeMin == App.SharedConnectedDevice.LimitTableData.Cam2LevelInputModeMax && App.SharedConnectedDevice.LimitTableData.Cam2LevelInputModeMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.Cam2LevelInputMode < App.SharedConnectedDevice.LimitTableData.Cam2LevelInputModeMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.Cam2LevelInputMode = (short)App.SharedConnectedDevice.LimitTableData.Cam2LevelInputModeMin;
                        limitSettingValues.Add("Cam 2 minimum");
                        threePartWriteDeviceCallback(230, 116, (byte)App.SharedConnectedDevice.SetupTableData.Cam2LevelInputMode);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.Cam2LevelInputMode > App.SharedConnectedDevice.LimitTableData.Cam2LevelInputModeMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.Cam2LevelInputMode = (short)App.SharedConnectedDevice.LimitTableData.Cam2LevelInputModeMax;
                        limitSettingValues.Add("Cam 2 maximum");
                        threePartWriteDeviceCallback(230, 116, (byte)App.SharedConnectedDevice.SetupTableData.Cam2LevelInputMode);
                    }
                }

                // A direct clamp of the cam exhaust type with second argument 32. It mirrors the
                // intake type block, reading a separate bound pair.
                if (App.SharedConnectedDevice.LimitTableData.CamExhaustTypeMin != App.SharedConnectedDevice.LimitTableData.CamExhaustTypeMax || (App.SharedConnectedDevice.LimitTableData.CamExhaustTypeMin == App.SharedConnectedDevice.LimitTableData.CamExhaustTypeMax && App.SharedConnectedDevice.LimitTableData.CamExhaustTypeMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.CamExhaustType < App.SharedConnectedDevice.LimitTableData.CamExhaustTypeMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.CamExhaustType = (short)App.SharedConnectedDevice.LimitTableData.CamExhaustTypeMin;
                        limitSettingValues.Add("Cam exhaust type minimum");
                        threePartWriteDeviceCallback(230, 32, (byte)App.SharedConnectedDevice.SetupTableData.CamExhaustType);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.CamExhaustType > App.SharedConnectedDevice.LimitTableData.CamExhaustTypeMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.CamExhaustType = (short)App.SharedConnectedDevice.LimitTableData.CamExhaustTypeMax;
                        limitSettingValues.Add("Cam exhaust type maximum");
                        threePartWriteDeviceCallback(230, 32, (byte)App.SharedConnectedDevice.SetupTableData.CamExhaustType);
                    }
                }

                // A direct clamp of the dual map switch with second argument 13. With bounds 0 and
                // 1, a stored 3 is lowered to 1.
                if (App.SharedConnectedDevice.LimitTableData.DualMapSwitchMin != App.SharedConnectedDevice.LimitTableData.DualMapSwitchMax || (App.SharedConnectedDevice.LimitTableData.DualMapSwitchMin == App.SharedConnectedDevice.LimitTableData.DualMapSwitchMax && App.SharedConnectedDevice.LimitTableData.DualMapSwitchMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.DualMapSwitch < App.SharedConnectedDevice.LimitTableData.DualMapSwitchMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.DualMapSwitch = (short)App.SharedConnectedDevice.LimitTableData.DualMapSwitchMin;
                        limitSettingValues.Add("Dual map switch minimum");
                        threePartWriteDeviceCallback(230, 13, (byte)App.SharedConnectedDevice.SetupTableData.DualMapSwitch);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.DualMapSwitch > App.SharedConnectedDevice.LimitTableData.DualMapSwitchMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.DualMapSwitch = (short)App.SharedConnectedDevice.LimitTableData.DualMapSwitchMax;
                        limitSettingValues.Add("Dual map switch maximum");
                        threePartWriteDeviceCallback(230, 13, (byte)App.SharedConnectedDevice.SetupTableData.DualMapSwitch);
                    }
                }

                // A direct clamp of the dual map location with second argument 158. It does not
                // depend on the dual map switch above; each block reads only its own pair.
                if (App.SharedConnectedDevice.LimitTableData.DualMapLocationMin != App.SharedConnectedDevice.LimitTableData.DualMapLocationMax || (App.SharedConnectedDevice.LimitTableData.DualMapLocationMin == App.SharedConnectedDevice.LimitTableData.DualMapLocationMax && App.SharedConnectedDevice.LimitTableData.DualMapLocationMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.DualMapLocation < App.SharedConnectedDevice.LimitTableData.DualMapLocationMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.DualMapLocation = (short)App.SharedConnectedDevice.LimitTableData.DualMapLocationMin;
                        limitSettingValues.Add("Dual map location minimum");
                        threePartWriteDeviceCallback(230, 158, (byte)App.SharedConnectedDevice.SetupTableData.DualMapLocation);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.DualMapLocation > App.SharedConnectedDevice.LimitTableData.DualMapLocationMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.DualMapLocation = (short)App.SharedConnectedDevice.LimitTableData.DualMapLocationMax;
                        limitSettingValues.Add("Dual map location maximum");
                        threePartWriteDeviceCallback(230, 158, (byte)App.SharedConnectedDevice.SetupTableData.DualMapLocation);
                    }
                }

                // A direct clamp of the engine type with second argument 51. With bounds 0 and 0,
                // any stored type other than 0 is forced to 0 and written.
                if (App.SharedConnectedDevice.LimitTableData.EngineTypeMin != App.SharedConnectedDevice.LimitTableData.EngineTypeMax || (App.SharedConnectedDevice.LimitTableData.EngineTypeMin == App.SharedConnectedDevice.LimitTableData.EngineTypeMax && App.SharedConnectedDevice.LimitTableData.EngineTypeMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.EngineType < App.SharedConnectedDevice.LimitTableData.EngineTypeMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.EngineType = (short)App.SharedConnectedDevice.LimitTableData.EngineTypeMin;
                        limitSettingValues.Add("Engine type minimum");
                        threePartWriteDeviceCallback(230, 51, (byte)App.SharedConnectedDevice.SetupTableData.EngineType);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.EngineType > App.SharedConnectedDevice.LimitTableData.EngineTypeMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.EngineType = (short)App.SharedConnectedDevice.LimitTableData.EngineTypeMax;
                        limitSettingValues.Add("Engine type maximum");
                        threePartWriteDeviceCallback(230, 51, (byte)App.SharedConnectedDevice.SetupTableData.EngineType);
                    }
                }

                // A direct clamp of the cylinders type with second argument 80. With bounds 1 and
                // 8, a stored 12 is lowered to 8 and recorded as "Cylinders maximum".
                if (App.SharedConnectedDevice.LimitTableData.CylindersTypeMin != App.SharedConnectedDevice.LimitTableData.CylindersTypeMax || (App.SharedConnectedDevice.LimitTableData.CylindersTypeMin == App.SharedConnectedDevice.LimitTableData.CylindersTypeMax && App.SharedConnectedDevice.LimitTableData.CylindersTypeMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.CylindersType < App.SharedConnectedDevice.LimitTableData.CylindersTypeMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.CylindersType = (short)App.SharedConnectedDevice.LimitTableData.CylindersTypeMin;
                        limitSettingValues.Add("Cylinders minimum");
                        threePartWriteDeviceCallback(230, 80, (byte)App.SharedConnectedDevice.SetupTableData.CylindersType);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.CylindersType > App.SharedConnectedDevice.LimitTableData.CylindersTypeMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.CylindersType = (short)App.SharedConnectedDevice.LimitTableData.CylindersTypeMax;
                        limitSettingValues.Add("Cylinders maximum");
                        threePartWriteDeviceCallback(230, 80, (byte)App.SharedConnectedDevice.SetupTableData.CylindersType);
                    }
                }

                // When both bounds are 255, the two-stroke flag is forced off in memory with no
                // write and no label, unlike the clamp branches below. The else-if condition that
                // follows is the negation of this one, so it holds whenever this branch is not
                // taken.
                if (App.SharedConnectedDevice.LimitTableData.TwoStrokeEngineMin == App.SharedConnectedDevice.LimitTableData.TwoStrokeEngineMax && App.SharedConnectedDevice.LimitTableData.TwoStrokeEngineMax == 255)
                {
                    App.SharedConnectedDevice.SetupTableData.TwoStrokeEngine = false;
                }
                else if (App.SharedConnectedDevice.LimitTableData.TwoStrokeEngineMin != App.SharedConnectedDevice.LimitTableData.TwoStrokeEngineMax || (App.SharedConnectedDevice.LimitTableData.TwoStrokeEngineMin == App.SharedConnectedDevice.LimitTableData.TwoStrokeEngineMax && App.SharedConnectedDevice.LimitTableData.TwoStrokeEngineMin != 255))
                {
                    // The flag is compared as 0 or 1. With bounds 1 and 1 and a false flag, 0 < 1
                    // holds, so the flag becomes true, 1 is written with second argument 49, and
                    // the minimum label is recorded.
                    if (Convert.ToInt32(App.SharedConnectedDevice.SetupTableData.TwoStrokeEngine) < App.SharedConnectedDevice.LimitTableData.TwoStrokeEngineMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.TwoStrokeEngine = Convert.ToBoolean(App.SharedConnectedDevice.LimitTableData.TwoStrokeEngineMin);
                        limitSettingValues.Add("Two stroke minimum");
                        threePartWriteDeviceCallback(230, 49, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.TwoStrokeEngine));
                    }
                    else if (Convert.ToInt32(App.SharedConnectedDevice.SetupTableData.TwoStrokeEngine) > App.SharedConnectedDevice.LimitTableData.TwoStrokeEngineMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.TwoStrokeEngine = Convert.ToBoolean(App.SharedConnectedDevice.LimitTableData.TwoStrokeEngineMax);
                        limitSettingValues.Add("Two stroke maximum");
                        threePartWriteDeviceCallback(230, 49, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.TwoStrokeEngine));
                    }
                }

                // The stored RPM range is compared with each bound divided by 100, so it counts in
                // hundreds of the bound's unit. Bounds 3000 and 9000 compare as 30 and 90: a
                // stored 95 is lowered to 90 and a stored 20 is raised to 30.
                if (App.SharedConnectedDevice.LimitTableData.RPMRangeMin != App.SharedConnectedDevice.LimitTableData.RPMRangeMax || (App.SharedConnectedDevice.LimitTableData.RPMRangeMin == App.SharedConnectedDevice.LimitTableData.RPMRangeMax && App.SharedConnectedDevice.LimitTableData.RPMRangeMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.RPMRange < App.SharedConnectedDevice.LimitTableData.RPMRangeMin / 100)
                    {
                        // The stored value is the divided bound, which is also what is written. A
                        // bound of 7500 stores and sends 75.
                        App.SharedConnectedDevice.SetupTableData.RPMRange = Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.RPMRangeMin / 100);
                        limitSettingValues.Add("RPM range minimum");
                        threePartWriteDeviceCallback(230, 81, (byte)App.SharedConnectedDevice.SetupTableData.RPMRange);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.RPMRange > Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.RPMRangeMax / 100))
                    {
                        App.SharedConnectedDevice.SetupTableData.RPMRange = Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.RPMRangeMax / 100);
                        limitSettingValues.Add("RPM range maximum");
                        threePartWriteDeviceCallback(230, 81, (byte)App.SharedConnectedDevice.SetupTableData.RPMRange);
                    }
                }

                // A direct clamp of the engine shutdown type with second argument 85. With bounds
                // 0 and 1, a stored 2 is lowered to 1.
                if (App.SharedConnectedDevice.LimitTableData.EngineShutdownTypeMin != App.SharedConnectedDevice.LimitTableData.EngineShutdownTypeMax || (App.SharedConnectedDevice.LimitTableData.EngineShutdownTypeMin == App.SharedConnectedDevice.LimitTableData.EngineShutdownTypeMax && App.SharedConnectedDevice.LimitTableData.EngineShutdownTypeMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.EngineShutdownType < App.SharedConnectedDevice.LimitTableData.EngineShutdownTypeMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.EngineShutdownType = (short)App.SharedConnectedDevice.LimitTableData.EngineShutdownTypeMin;
                        limitSettingValues.Add("Engine shutdown type minimum");
                        threePartWriteDeviceCallback(230, 85, (byte)App.SharedConnectedDevice.SetupTableData.EngineShutdownType);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.EngineShutdownType > App.SharedConnectedDevice.LimitTableData.EngineShutdownTypeMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.EngineShutdownType = (short)App.SharedConnectedDevice.LimitTableData.EngineShutdownTypeMax;
                        limitSettingValues.Add("Engine shutdown type maximum");
                        threePartWriteDeviceCallback(230, 85, (byte)App.SharedConnectedDevice.SetupTableData.EngineShutdownType);
                    }
                }

                // A direct clamp of the tacho output pulses per RPM with second argument 45. With
                // bounds 1 and 4, a stored 0 is raised to 1.
                if (App.SharedConnectedDevice.LimitTableData.TachoOutputPulsesPerRPMMin != App.SharedConnectedDevice.LimitTableData.TachoOutputPulsesPerRPMMax || (App.SharedConnectedDevice.LimitTableData.TachoOutputPulsesPerRPMMin == App.SharedConnectedDevice.LimitTableData.TachoOutputPulsesPerRPMMax && App.SharedConnectedDevice.LimitTableData.TachoOutputPulsesPerRPMMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.TachoOutputPulsesPerRPM < App.SharedConnectedDevice.LimitTableData.TachoOutputPulsesPerRPMMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.TachoOutputPulsesPerRPM = (short)App.SharedConnectedDevice.LimitTableData.TachoOutputPulsesPerRPMMin;
                        limitSettingValues.Add("Tacho output pulses per RPM minimum");
                        threePartWriteDeviceCallback(230, 45, (byte)App.SharedConnectedDevice.SetupTableData.TachoOutputPulsesPerRPM);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.TachoOutputPulsesPerRPM > App.SharedConnectedDevice.LimitTableData.TachoOutputPulsesPerRPMMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.TachoOutputPulsesPerRPM = (short)App.SharedConnectedDevice.LimitTableData.TachoOutputPulsesPerRPMMax;
                        limitSettingValues.Add("Tacho output pulses per RPM maximum");
                        threePartWriteDeviceCallback(230, 45, (byte)App.SharedConnectedDevice.SetupTableData.TachoOutputPulsesPerRPM);
                    }
                }

                // A direct clamp of auxiliary 1 with second argument 78. Auxiliary 2 below has its
                // own pair and second argument 97.
                if (App.SharedConnectedDevice.LimitTableData.AuxiliaryOneMin != App.SharedConnectedDevice.LimitTableData.AuxiliaryOneMax || (App.SharedConnectedDevice.LimitTableData.AuxiliaryOneMin == App.SharedConnectedDevice.LimitTableData.AuxiliaryOneMax && App.SharedConnectedDevice.LimitTableData.AuxiliaryOneMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.AuxiliaryOne < App.SharedConnectedDevice.LimitTableData.AuxiliaryOneMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.AuxiliaryOne = (short)App.SharedConnectedDevice.LimitTableData.AuxiliaryOneMin;
                        limitSettingValues.Add("Auxiliary 1 minimum");
                        threePartWriteDeviceCallback(230, 78, (byte)App.SharedConnectedDevice.SetupTableData.AuxiliaryOne);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.AuxiliaryOne > App.SharedConnectedDevice.LimitTableData.AuxiliaryOneMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.AuxiliaryOne = (short)App.SharedConnectedDevice.LimitTableData.AuxiliaryOneMax;
                        limitSettingValues.Add("Auxiliary 1 maximum");
                        threePartWriteDeviceCallback(230, 78, (byte)App.SharedConnectedDevice.SetupTableData.AuxiliaryOne);
                    }
                }

                // A direct clamp of auxiliary 2. With bounds 0 and 5, a stored 9 is lowered to 5
                // and recorded as "Auxiliary 2 maximum".
                if (App.SharedConnectedDevice.LimitTableData.AuxiliaryTwoMin != App.SharedConnectedDevice.LimitTableData.AuxiliaryTwoMax || (App.SharedConnectedDevice.LimitTableData.AuxiliaryTwoMin == App.SharedConnectedDevice.LimitTableData.AuxiliaryTwoMax && App.SharedConnectedDevice.LimitTableData.AuxiliaryTwoMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.AuxiliaryTwo < App.SharedConnectedDevice.LimitTableData.AuxiliaryTwoMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.AuxiliaryTwo = (short)App.SharedConnectedDevice.LimitTableData.AuxiliaryTwoMin;
                        limitSettingValues.Add("Auxiliary 2 minimum");
                        threePartWriteDeviceCallback(230, 97, (byte)App.SharedConnectedDevice.SetupTableData.AuxiliaryTwo);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.AuxiliaryTwo > App.SharedConnectedDevice.LimitTableData.AuxiliaryTwoMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.AuxiliaryTwo = (short)App.SharedConnectedDevice.LimitTableData.AuxiliaryTwoMax;
                        limitSettingValues.Add("Auxiliary 2 maximum");
                        threePartWriteDeviceCallback(230, 97, (byte)App.SharedConnectedDevice.SetupTableData.AuxiliaryTwo);
                    }
                }

                // A direct clamp of the coil pack combination ID with second argument 86. With
                // bounds 0 and 3, a stored 6 is lowered to 3.
                if (App.SharedConnectedDevice.LimitTableData.CoilPackCombinationTypeIDMin != App.SharedConnectedDevice.LimitTableData.CoilPackCombinationTypeIDMax || (App.SharedConnectedDevice.LimitTableData.CoilPackCombinationTypeIDMin == App.SharedConnectedDevice.LimitTableData.CoilPackCombinationTypeIDMax && App.SharedConnectedDevice.LimitTableData.CoilPackCombinationTypeIDMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.CoilPackCombinationTypeID < App.SharedConnectedDevice.LimitTableData.CoilPackCombinationTypeIDMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.CoilPackCombinationTypeID = (short)App.SharedConnectedDevice.LimitTableData.CoilPackCombinationTypeIDMin;
                        limitSettingValues.Add("Ignition coil combination minimum");
                        threePartWriteDeviceCallback(230, 86, (byte)App.SharedConnectedDevice.SetupTableData.CoilPackCombinationTypeID);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.CoilPackCombinationTypeID > App.SharedConnectedDevice.LimitTableData.CoilPackCombinationTypeIDMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.CoilPackCombinationTypeID = (short)App.SharedConnectedDevice.LimitTableData.CoilPackCombinationTypeIDMax;
                        limitSettingValues.Add("Ignition coil combination maximum");
                        threePartWriteDeviceCallback(230, 86, (byte)App.SharedConnectedDevice.SetupTableData.CoilPackCombinationTypeID);
                    }
                }

                // A direct clamp of the crank sensor type with second argument 159. With bounds 1
                // and 1, the type is pinned to 1.
                if (App.SharedConnectedDevice.LimitTableData.CrankSensorTypeMin != App.SharedConnectedDevice.LimitTableData.CrankSensorTypeMax || (App.SharedConnectedDevice.LimitTableData.CrankSensorTypeMin == App.SharedConnectedDevice.LimitTableData.CrankSensorTypeMax && App.SharedConnectedDevice.LimitTableData.CrankSensorTypeMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.CrankSensorType < App.SharedConnectedDevice.LimitTableData.CrankSensorTypeMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.CrankSensorType = (short)App.SharedConnectedDevice.LimitTableData.CrankSensorTypeMin;
                        limitSettingValues.Add("Crank sensor type minimum");
                        threePartWriteDeviceCallback(230, 159, (byte)App.SharedConnectedDevice.SetupTableData.CrankSensorType);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.CrankSensorType > App.SharedConnectedDevice.LimitTableData.CrankSensorTypeMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.CrankSensorType = (short)App.SharedConnectedDevice.LimitTableData.CrankSensorTypeMax;
                        limitSettingValues.Add("Crank sensor type maximum");
                        threePartWriteDeviceCallback(230, 159, (byte)App.SharedConnectedDevice.SetupTableData.CrankSensorType);
                    }
                }

                // A direct clamp of the gear teeth count with second argument 1. With bounds 12
                // and 60, a stored 8 is raised to 12 and a stored 72 is lowered to 60.
                if (App.SharedConnectedDevice.LimitTableData.GearTeethMin != App.SharedConnectedDevice.LimitTableData.GearTeethMax || (App.SharedConnectedDevice.LimitTableData.GearTeethMin == App.SharedConnectedDevice.LimitTableData.GearTeethMax && App.SharedConnectedDevice.LimitTableData.GearTeethMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.GearTeeth < App.SharedConnectedDevice.LimitTableData.GearTeethMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.GearTeeth = (short)App.SharedConnectedDevice.LimitTableData.GearTeethMin;
                        limitSettingValues.Add("Gear teeth minimum");
                        threePartWriteDeviceCallback(230, 1, (byte)App.SharedConnectedDevice.SetupTableData.GearTeeth);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.GearTeeth > App.SharedConnectedDevice.LimitTableData.GearTeethMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.GearTeeth = (short)App.SharedConnectedDevice.LimitTableData.GearTeethMax;
                        limitSettingValues.Add("Gear teeth maximum");
                        threePartWriteDeviceCallback(230, 1, (byte)App.SharedConnectedDevice.SetupTableData.GearTeeth);
                    }
                }

                // A direct clamp of the timing sensor with second argument 0. With bounds 0 and 2,
                // a stored 3 is lowered to 2 and recorded as "Timing sensor maximum".
                if (App.SharedConnectedDevice.LimitTableData.TimingSensorMin != App.SharedConnectedDevice.LimitTableData.TimingSensorMax || (App.SharedConnectedDevice.LimitTableData.TimingSensorMin == App.SharedConnectedDevice.LimitTableData.TimingSensorMax && App.SharedConnectedDevice.LimitTableData.TimingSensorMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.TimingSensor < App.SharedConnectedDevice.LimitTableData.TimingSensorMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.TimingSensor = (short)App.SharedConnectedDevice.LimitTableData.TimingSensorMin;
                        limitSettingValues.Add("Timing sensor minimum");
                        threePartWriteDeviceCallback(230, 0, (byte)App.SharedConnectedDevice.SetupTableData.TimingSensor);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.TimingSensor > App.SharedConnectedDevice.LimitTableData.TimingSensorMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.TimingSensor = (short)App.SharedConnectedDevice.LimitTableData.TimingSensorMax;
                        limitSettingValues.Add("Timing sensor maximum");
                        threePartWriteDeviceCallback(230, 0, (byte)App.SharedConnectedDevice.SetupTableData.TimingSensor);
                    }
                }

                // A direct clamp of the ignition coil type with second argument 2. With bounds 0
                // and 1, a stored 2 is lowered to 1.
                if (App.SharedConnectedDevice.LimitTableData.IgnitionCoilTypeMin != App.SharedConnectedDevice.LimitTableData.IgnitionCoilTypeMax || (App.SharedConnectedDevice.LimitTableData.IgnitionCoilTypeMin == App.SharedConnectedDevice.LimitTableData.IgnitionCoilTypeMax && App.SharedConnectedDevice.LimitTableData.IgnitionCoilTypeMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.IgnitionCoilType < App.SharedConnectedDevice.LimitTableData.IgnitionCoilTypeMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.IgnitionCoilType = (short)App.SharedConnectedDevice.LimitTableData.IgnitionCoilTypeMin;
                        limitSettingValues.Add("Ignition coil type minimum");
                        threePartWriteDeviceCallback(230, 2, (byte)App.SharedConnectedDevice.SetupTableData.IgnitionCoilType);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.IgnitionCoilType > App.SharedConnectedDevice.LimitTableData.IgnitionCoilTypeMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.IgnitionCoilType = (short)App.SharedConnectedDevice.LimitTableData.IgnitionCoilTypeMax;
                        limitSettingValues.Add("Ignition coil type maximum");
                        threePartWriteDeviceCallback(230, 2, (byte)App.SharedConnectedDevice.SetupTableData.IgnitionCoilType);
                    }
                }

                // A direct clamp of the maximum trailing degrees with second argument 64. The
                // stored value and the bounds share a scale, so bounds 0 and 20 lower a stored 25
                // to 20.
                if (App.SharedConnectedDevice.LimitTableData.MaxTrailingDegreesMin != App.SharedConnectedDevice.LimitTableData.MaxTrailingDegreesMax || (App.SharedConnectedDevice.LimitTableData.MaxTrailingDegreesMin == App.SharedConnectedDevice.LimitTableData.MaxTrailingDegreesMax && App.SharedConnectedDevice.LimitTableData.MaxTrailingDegreesMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.MaxTrailingDegrees < App.SharedConnectedDevice.LimitTableData.MaxTrailingDegreesMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.MaxTrailingDegrees = (short)App.SharedConnectedDevice.LimitTableData.MaxTrailingDegreesMin;
                        limitSettingValues.Add("Maximum trailing minimum");
                        threePartWriteDeviceCallback(230, 64, (byte)App.SharedConnectedDevice.SetupTableData.MaxTrailingDegrees);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.MaxTrailingDegrees > App.SharedConnectedDevice.LimitTableData.MaxTrailingDegreesMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.MaxTrailingDegrees = (short)App.SharedConnectedDevice.LimitTableData.MaxTrailingDegreesMax;
                        limitSettingValues.Add("Maximum trailing maximum");
                        threePartWriteDeviceCallback(230, 64, (byte)App.SharedConnectedDevice.SetupTableData.MaxTrailingDegrees);
                    }
                }

                // A direct clamp of the maximum timing with second argument 62. With bounds 10 and
                // 40, a stored 45 is lowered to 40 and a stored 5 is raised to 10.
                if (App.SharedConnectedDevice.LimitTableData.MaximumTimingMin != App.SharedConnectedDevice.LimitTableData.MaximumTimingMax || (App.SharedConnectedDevice.LimitTableData.MaximumTimingMin == App.SharedConnectedDevice.LimitTableData.MaximumTimingMax && App.SharedConnectedDevice.LimitTableData.MaximumTimingMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.MaximumTiming < App.SharedConnectedDevice.LimitTableData.MaximumTimingMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.MaximumTiming = (short)App.SharedConnectedDevice.LimitTableData.MaximumTimingMin;
                        limitSettingValues.Add("Maximum timing minimum");
                        threePartWriteDeviceCallback(230, 62, (byte)App.SharedConnectedDevice.SetupTableData.MaximumTiming);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.MaximumTiming > App.SharedConnectedDevice.LimitTableData.MaximumTimingMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.MaximumTiming = (short)App.SharedConnectedDevice.LimitTableData.MaximumTimingMax;
                        limitSettingValues.Add("Maximum timing maximum");
                        threePartWriteDeviceCallback(230, 62, (byte)App.SharedConnectedDevice.SetupTableData.MaximumTiming);
                    }
                }

                // The stored low charge time is compared with ten times each converted bound, so
                // it counts in tenths. Bounds 2 and 6 accept stored values from 20 to 60: a stored
                // 15 is raised to 20 and a stored 70 is lowered to 60, each written with second
                // argument 92.
                if (App.SharedConnectedDevice.LimitTableData.CoilChargeTimeLowMin != App.SharedConnectedDevice.LimitTableData.CoilChargeTimeLowMax || (App.SharedConnectedDevice.LimitTableData.CoilChargeTimeLowMin == App.SharedConnectedDevice.LimitTableData.CoilChargeTimeLowMax && App.SharedConnectedDevice.LimitTableData.CoilChargeTimeLowMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.CoilChargeTimeLow < Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.CoilChargeTimeLowMin * 10))
                    {
                        App.SharedConnectedDevice.SetupTableData.CoilChargeTimeLow = Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.CoilChargeTimeLowMin * 10);
                        limitSettingValues.Add("Coil charge time low minimum");
                        threePartWriteDeviceCallback(230, 92, (byte)App.SharedConnectedDevice.SetupTableData.CoilChargeTimeLow);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.CoilChargeTimeLow > Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.CoilChargeTimeLowMax * 10))
                    {
                        App.SharedConnectedDevice.SetupTableData.CoilChargeTimeLow = Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.CoilChargeTimeLowMax * 10);
                        limitSettingValues.Add("Coil charge time low maximum");
                        threePartWriteDeviceCallback(230, 92, (byte)App.SharedConnectedDevice.SetupTableData.CoilChargeTimeLow);
                    }
                }

                // The same tenths scaling as the low charge time, with its own pair and second
                // argument 82. Bounds 3 and 8 accept stored values from 30 to 80, so a stored 90
                // is lowered to 80.
                if (App.SharedConnectedDevice.LimitTableData.CoilChargeTimeHighMin != App.SharedConnectedDevice.LimitTableData.CoilChargeTimeHighMax || (App.SharedConnectedDevice.LimitTableData.CoilChargeTimeHighMin == App.SharedConnectedDevice.LimitTableData.CoilChargeTimeHighMax && App.SharedConnectedDevice.LimitTableData.CoilChargeTimeHighMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.CoilChargeTimeHigh < Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.CoilChargeTimeHighMin * 10))
                    {
                        App.SharedConnectedDevice.SetupTableData.CoilChargeTimeHigh = Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.CoilChargeTimeHighMin * 10);
                        limitSettingValues.Add("Coil charge time high minimum");
                        threePartWriteDeviceCallback(230, 82, (byte)App.SharedConnectedDevice.SetupTableData.CoilChargeTimeHigh);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.CoilChargeTimeHigh > Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.CoilChargeTimeHighMax * 10))
                    {
                        App.SharedConnectedDevice.SetupTableData.CoilChargeTimeHigh = Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.CoilChargeTimeHighMax * 10);
                        limitSettingValues.Add("Coil charge time high maximum");
                        threePartWriteDeviceCallback(230, 82, (byte)App.SharedConnectedDevice.SetupTableData.CoilChargeTimeHigh);
                    }
                }

                // A direct clamp of the timing graph split with second argument 60. With bounds 0
                // and 1, a stored 2 is lowered to 1.
                if (App.SharedConnectedDevice.LimitTableData.TimingGraphSplitMin != App.SharedConnectedDevice.LimitTableData.TimingGraphSplitMax || (App.SharedConnectedDevice.LimitTableData.TimingGraphSplitMin == App.SharedConnectedDevice.LimitTableData.TimingGraphSplitMax && App.SharedConnectedDevice.LimitTableData.TimingGraphSplitMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.TimingGraphSplit < App.SharedConnectedDevice.LimitTableData.TimingGraphSplitMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.TimingGraphSplit = (short)App.SharedConnectedDevice.LimitTableData.TimingGraphSplitMin;
                        limitSettingValues.Add("Timing graph split minimum");
                        threePartWriteDeviceCallback(230, 60, (byte)App.SharedConnectedDevice.SetupTableData.TimingGraphSplit);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.TimingGraphSplit > App.SharedConnectedDevice.LimitTableData.TimingGraphSplitMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.TimingGraphSplit = (short)App.SharedConnectedDevice.LimitTableData.TimingGraphSplitMax;
                        limitSettingValues.Add("Timing graph split maximum");
                        threePartWriteDeviceCallback(230, 60, (byte)App.SharedConnectedDevice.SetupTableData.TimingGraphSplit);
                    }
                }

                // A direct clamp of the timing tuning mode with second argument 109. With bounds 0
                // and 2, a stored 3 is lowered to 2 and recorded as "Timing tune mode maximum".
                if (App.SharedConnectedDevice.LimitTableData.TimeTuningModeMin != App.SharedConnectedDevice.LimitTableData.TimeTuningModeMax || (App.SharedConnectedDevice.LimitTableData.TimeTuningModeMin == App.SharedConnectedDevice.LimitTableData.TimeTuningModeMax && App.SharedConnectedDevice.LimitTableData.TimeTuningModeMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.TimeTuningMode < App.SharedConnectedDevice.LimitTableData.TimeTuningModeMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.TimeTuningMode = (short)App.SharedConnectedDevice.LimitTableData.TimeTuningModeMin;
                        limitSettingValues.Add("Timing tune mode minimum");
                        threePartWriteDeviceCallback(230, 109, (byte)App.SharedConnectedDevice.SetupTableData.TimeTuningMode);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.TimeTuningMode > App.SharedConnectedDevice.LimitTableData.TimeTuningModeMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.TimeTuningMode = (short)App.SharedConnectedDevice.LimitTableData.TimeTuningModeMax;
                        limitSettingValues.Add("Timing tune mode maximum");
                        threePartWriteDeviceCallback(230, 109, (byte)App.SharedConnectedDevice.SetupTableData.TimeTuningMode);
                    }
                }

                // A direct clamp of the injection type with second argument 72. With bounds 1 and
                // 2, a stored 0 is raised to 1.
                if (App.SharedConnectedDevice.LimitTableData.InjectionTypeMin != App.SharedConnectedDevice.LimitTableData.InjectionTypeMax || (App.SharedConnectedDevice.LimitTableData.InjectionTypeMin == App.SharedConnectedDevice.LimitTableData.InjectionTypeMax && App.SharedConnectedDevice.LimitTableData.InjectionTypeMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.InjectionType < App.SharedConnectedDevice.LimitTableData.InjectionTypeMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.InjectionType = (short)App.SharedConnectedDevice.LimitTableData.InjectionTypeMin;
                        limitSettingValues.Add("Injection type minimum");
                        threePartWriteDeviceCallback(230, 72, (byte)App.SharedConnectedDevice.SetupTableData.InjectionType);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.InjectionType > App.SharedConnectedDevice.LimitTableData.InjectionTypeMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.InjectionType = (short)App.SharedConnectedDevice.LimitTableData.InjectionTypeMax;
                        limitSettingValues.Add("Injection type maximum");
                        threePartWriteDeviceCallback(230, 72, (byte)App.SharedConnectedDevice.SetupTableData.InjectionType);
                    }
                }

                // The stored maximum injection time is compared with ten times each bound, without
                // a Convert on the comparison side. With bounds 5 and 20, a stored 30 is raised to
                // 50, and the new value is written with second argument 42.
                if (App.SharedConnectedDevice.LimitTableData.MaxInjectionTimeMin != App.SharedConnectedDevice.LimitTableData.MaxInjectionTimeMax || (App.SharedConnectedDevice.LimitTableData.MaxInjectionTimeMin == App.SharedConnectedDevice.LimitTableData.MaxInjectionTimeMax && App.SharedConnectedDevice.LimitTableData.MaxInjectionTimeMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.MaxInjectionTime < App.SharedConnectedDevice.LimitTableData.MaxInjectionTimeMin * 10)
                    {
                        // The limit is in tenths, so it is multiplied by 10 before the conversion. For
                        // example, a limit of 12.5 stores 125.
                        App.SharedConnectedDevice.SetupTableData.MaxInjectionTime = Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.MaxInjectionTimeMin * 10);
                        limitSettingValues.Add("Max injection time minimum");
                        threePartWriteDeviceCallback(230, 42, (byte)App.SharedConnectedDevice.SetupTableData.MaxInjectionTime);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.MaxInjectionTime > App.SharedConnectedDevice.LimitTableData.MaxInjectionTimeMax * 10)
                    {
                        App.SharedConnectedDevice.SetupTableData.MaxInjectionTime = Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.MaxInjectionTimeMax * 10);
                        limitSettingValues.Add("Max injection timemaximum");
                        threePartWriteDeviceCallback(230, 42, (byte)App.SharedConnectedDevice.SetupTableData.MaxInjectionTime);
                    }
                }

                // This check scales the other way: the stored vacuum is divided by 100 and
                // compared with the converted bound, and a correction stores the bound multiplied
                // by 100. With bounds 3 and 8, a stored 200 compares as 2 and is raised to 300.
                if (App.SharedConnectedDevice.LimitTableData.FuelCutVacuumMin != App.SharedConnectedDevice.LimitTableData.FuelCutVacuumMax || (App.SharedConnectedDevice.LimitTableData.FuelCutVacuumMin == App.SharedConnectedDevice.LimitTableData.FuelCutVacuumMax && App.SharedConnectedDevice.LimitTableData.FuelCutVacuumMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.FuelCutVacuum / 100 < Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.FuelCutVacuumMin))
                    {
                        App.SharedConnectedDevice.SetupTableData.FuelCutVacuum = Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.FuelCutVacuumMin * 100);
                        limitSettingValues.Add("Fuel cut vacuum minimum");
                        threePartWriteDeviceCallback(230, 16, (byte)App.SharedConnectedDevice.SetupTableData.FuelCutVacuum);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.FuelCutVacuum / 100 > Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.FuelCutVacuumMax))
                    {
                        App.SharedConnectedDevice.SetupTableData.FuelCutVacuum = Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.FuelCutVacuumMax * 100);
                        limitSettingValues.Add("Fuel cut vacuum maximum");
                        threePartWriteDeviceCallback(230, 16, (byte)App.SharedConnectedDevice.SetupTableData.FuelCutVacuum);
                    }
                }

                // The stored fuel cut RPM is compared with each bound divided by 100. Bounds 2000
                // and 8000 compare as 20 and 80, so a stored 90 is lowered to 80 and written with
                // second argument 15.
                if (App.SharedConnectedDevice.LimitTableData.FuelCutRPMMin != App.SharedConnectedDevice.LimitTableData.FuelCutRPMMax || (App.SharedConnectedDevice.LimitTableData.FuelCutRPMMin == App.SharedConnectedDevice.LimitTableData.FuelCutRPMMax && App.SharedConnectedDevice.LimitTableData.FuelCutRPMMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.FuelCutRPM < App.SharedConnectedDevice.LimitTableData.FuelCutRPMMin / 100)
                    {
                        App.SharedConnectedDevice.SetupTableData.FuelCutRPM = Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.FuelCutRPMMin / 100);
                        limitSettingValues.Add("Fuel cut rpm minimum");
                        threePartWriteDeviceCallback(230, 15, (byte)App.SharedConnectedDevice.SetupTableData.FuelCutRPM);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.FuelCutRPM > Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.FuelCutRPMMax / 100))
                    {
                        App.SharedConnectedDevice.SetupTableData.FuelCutRPM = Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.FuelCutRPMMax / 100);
                        limitSettingValues.Add("Fuel cut rpm maximum");
                        threePartWriteDeviceCallback(230, 15, (byte)App.SharedConnectedDevice.SetupTableData.FuelCutRPM);
                    }
                }

                // The stored value is divided by 2.55 to bring it onto the bounds' scale, and
                // Convert.ToInt32 rounds that double to the nearest whole number, ties to even. A
                // stored 128 compares as 50 and a stored 255 as 100. A correction multiplies the
                // bound by 2.55 instead: a bound of 60 stores 153 and a bound of 100 stores 255.
                if (App.SharedConnectedDevice.LimitTableData.FuelCutTPSMin != App.SharedConnectedDevice.LimitTableData.FuelCutTPSMax || (App.SharedConnectedDevice.LimitTableData.FuelCutTPSMin == App.SharedConnectedDevice.LimitTableData.FuelCutTPSMax && App.SharedConnectedDevice.LimitTableData.FuelCutTPSMin != 255))
                {
                    if (Convert.ToInt32(Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.FuelCutTPS) / Convert.ToDouble(2.55)) < App.SharedConnectedDevice.LimitTableData.FuelCutTPSMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.FuelCutTPS = Convert.ToInt32(Convert.ToDouble(App.SharedConnectedDevice.LimitTableData.FuelCutTPSMin) * 2.55);
                        limitSettingValues.Add("Fuel cut tps minimum");
                        threePartWriteDeviceCallback(230, 107, (byte)App.SharedConnectedDevice.SetupTableData.FuelCutTPS);
                    }
                    else if (Convert.ToInt32(Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.FuelCutTPS) / Convert.ToDouble(2.55)) > Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.FuelCutTPSMax))
                    {
                        App.SharedConnectedDevice.SetupTableData.FuelCutTPS = Convert.ToInt32(Convert.ToDouble(App.SharedConnectedDevice.LimitTableData.FuelCutTPSMax) * 2.55);
                        limitSettingValues.Add("Fuel cut tps maximum");
                        threePartWriteDeviceCallback(230, 107, (byte)App.SharedConnectedDevice.SetupTableData.FuelCutTPS);
                    }
                }

                // A direct clamp of the TPS gain with second argument 76. Unlike the fuel cut TPS
                // above, the gain and its bounds share a scale and are not converted.
                if (App.SharedConnectedDevice.LimitTableData.TPSGainMin != App.SharedConnectedDevice.LimitTableData.TPSGainMax || (App.SharedConnectedDevice.LimitTableData.TPSGainMin == App.SharedConnectedDevice.LimitTableData.TPSGainMax && App.SharedConnectedDevice.LimitTableData.TPSGainMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.TPSGain < App.SharedConnectedDevice.LimitTableData.TPSGainMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.TPSGain = (short)App.SharedConnectedDevice.LimitTableData.TPSGainMin;
                        limitSettingValues.Add("TPS gain minimum");
                        threePartWriteDeviceCallback(230, 76, (byte)App.SharedConnectedDevice.SetupTableData.TPSGain);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.TPSGain > App.SharedConnectedDevice.LimitTableData.TPSGainMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.TPSGain = (short)App.SharedConnectedDevice.LimitTableData.TPSGainMax;
                        limitSettingValues.Add("TPS gain maximum");
                        threePartWriteDeviceCallback(230, 76, (byte)App.SharedConnectedDevice.SetupTableData.TPSGain);
                    }
                }

                // A direct clamp of the injection sync tooth with second argument 71. With bounds
                // 1 and 24, a stored 30 is lowered to 24.
                if (App.SharedConnectedDevice.LimitTableData.InjectionSyncToothMin != App.SharedConnectedDevice.LimitTableData.InjectionSyncToothMax || (App.SharedConnectedDevice.LimitTableData.InjectionSyncToothMin == App.SharedConnectedDevice.LimitTableData.InjectionSyncToothMax && App.SharedConnectedDevice.LimitTableData.InjectionSyncToothMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.InjectionSyncTooth < App.SharedConnectedDevice.LimitTableData.InjectionSyncToothMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.InjectionSyncTooth = (short)App.SharedConnectedDevice.LimitTableData.InjectionSyncToothMin;
                        limitSettingValues.Add("Injection sync tooth minimum");
                        threePartWriteDeviceCallback(230, 71, (byte)App.SharedConnectedDevice.SetupTableData.InjectionSyncTooth);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.InjectionSyncTooth > App.SharedConnectedDevice.LimitTableData.InjectionSyncToothMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.InjectionSyncTooth = (short)App.SharedConnectedDevice.LimitTableData.InjectionSyncToothMax;
                        limitSettingValues.Add("Injection sync tooth maximum");
                        threePartWriteDeviceCallback(230, 71, (byte)App.SharedConnectedDevice.SetupTableData.InjectionSyncTooth);
                    }
                }

                // A direct clamp of the fuel tuning mode with second argument 59. With bounds 0
                // and 1, a stored 2 is lowered to 1.
                if (App.SharedConnectedDevice.LimitTableData.FuelTuningModeMin != App.SharedConnectedDevice.LimitTableData.FuelTuningModeMax || (App.SharedConnectedDevice.LimitTableData.FuelTuningModeMin == App.SharedConnectedDevice.LimitTableData.FuelTuningModeMax && App.SharedConnectedDevice.LimitTableData.FuelTuningModeMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.FuelTuningMode < App.SharedConnectedDevice.LimitTableData.FuelTuningModeMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.FuelTuningMode = (short)App.SharedConnectedDevice.LimitTableData.FuelTuningModeMin;
                        limitSettingValues.Add("Fuel tuning mode minimum");
                        threePartWriteDeviceCallback(230, 59, (byte)App.SharedConnectedDevice.SetupTableData.FuelTuningMode);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.FuelTuningMode > App.SharedConnectedDevice.LimitTableData.FuelTuningModeMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.FuelTuningMode = (short)App.SharedConnectedDevice.LimitTableData.FuelTuningModeMax;
                        limitSettingValues.Add("Fuel tuning mode maximum");
                        threePartWriteDeviceCallback(230, 59, (byte)App.SharedConnectedDevice.SetupTableData.FuelTuningMode);
                    }
                }

                // A direct clamp of the throttle selection type with second argument 63. With
                // bounds 0 and 2, a stored 4 is lowered to 2.
                if (App.SharedConnectedDevice.LimitTableData.ThrottleSelectionTypeMin != App.SharedConnectedDevice.LimitTableData.ThrottleSelectionTypeMax || (App.SharedConnectedDevice.LimitTableData.ThrottleSelectionTypeMin == App.SharedConnectedDevice.LimitTableData.ThrottleSelectionTypeMax && App.SharedConnectedDevice.LimitTableData.ThrottleSelectionTypeMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.ThrottleSelectionType < App.SharedConnectedDevice.LimitTableData.ThrottleSelectionTypeMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.ThrottleSelectionType = (short)App.SharedConnectedDevice.LimitTableData.ThrottleSelectionTypeMin;
                        limitSettingValues.Add("Throttle selection minimum");
                        threePartWriteDeviceCallback(230, 63, (byte)App.SharedConnectedDevice.SetupTableData.ThrottleSelectionType);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.ThrottleSelectionType > App.SharedConnectedDevice.LimitTableData.ThrottleSelectionTypeMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.ThrottleSelectionType = (short)App.SharedConnectedDevice.LimitTableData.ThrottleSelectionTypeMax;
                        limitSettingValues.Add("Throttle selection maximum");
                        threePartWriteDeviceCallback(230, 63, (byte)App.SharedConnectedDevice.SetupTableData.ThrottleSelectionType);
                    }
                }

                // A direct clamp of the number of trim injectors with second argument 153. The
                // trim reset below reads this count, so it must stay ahead of that step: a count
                // clamped to 0 here stops the trim writes.
                if (App.SharedConnectedDevice.LimitTableData.NumberOfTrimInjectorsMin != App.SharedConnectedDevice.LimitTableData.NumberOfTrimInjectorsMax || (App.SharedConnectedDevice.LimitTableData.NumberOfTrimInjectorsMin == App.SharedConnectedDevice.LimitTableData.NumberOfTrimInjectorsMax && App.SharedConnectedDevice.LimitTableData.NumberOfTrimInjectorsMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.NumberOfTrimInjectors < App.SharedConnectedDevice.LimitTableData.NumberOfTrimInjectorsMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.NumberOfTrimInjectors = (short)App.SharedConnectedDevice.LimitTableData.NumberOfTrimInjectorsMin;
                        limitSettingValues.Add("No of injectors minimum");
                        threePartWriteDeviceCallback(230, 153, (byte)App.SharedConnectedDevice.SetupTableData.NumberOfTrimInjectors);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.NumberOfTrimInjectors > App.SharedConnectedDevice.LimitTableData.NumberOfTrimInjectorsMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.NumberOfTrimInjectors = (short)App.SharedConnectedDevice.LimitTableData.NumberOfTrimInjectorsMax;
                        limitSettingValues.Add("No of injectors maximum");
                        threePartWriteDeviceCallback(230, 153, (byte)App.SharedConnectedDevice.SetupTableData.NumberOfTrimInjectors);
                    }
                }

                // Records whether any trim was found out of range. The write step below needs this
                // flag because the reset values themselves would all pass the range test again.
                bool valCheck = false;
                // All eight trims are tested against the fixed range 180 to 220, not against
                // limit-table bounds. A single trim outside it, for example INJ5 at 230 or INJ2 at
                // 170, triggers a reset of every trim, including those that were in range.
                if (App.SharedConnectedDevice.SetupTableData.INJ1TrimValue > 220 || App.SharedConnectedDevice.SetupTableData.INJ1TrimValue < 180 || App.SharedConnectedDevice.SetupTableData.INJ2TrimValue > 220 || App.SharedConnectedDevice.SetupTableData.INJ2TrimValue < 180 || App.SharedConnectedDevice.SetupTableData.INJ3TrimValue > 220 || App.SharedConnectedDevice.SetupTableData.INJ3TrimValue < 180
                        || App.SharedConnectedDevice.SetupTableData.INJ4TrimValue > 220 || App.SharedConnectedDevice.SetupTableData.INJ4TrimValue < 180 || App.SharedConnectedDevice.SetupTableData.INJ5TrimValue > 220 || App.SharedConnectedDevice.SetupTableData.INJ5TrimValue < 180 || App.SharedConnectedDevice.SetupTableData.INJ6TrimValue > 220 || App.SharedConnectedDevice.SetupTableData.INJ6TrimValue < 180
                        || App.SharedConnectedDevice.SetupTableData.INJ7TrimValue > 220 || App.SharedConnectedDevice.SetupTableData.INJ7TrimValue < 180 || App.SharedConnectedDevice.SetupTableData.INJ8TrimValue > 220 || App.SharedConnectedDevice.SetupTableData.INJ8TrimValue < 180)
                {
                    // The flag is set before the trims are overwritten, so the write step still
                    // knows a reset happened after the values are back in range.
                    valCheck = true;
                    // Each trim is reset to 200 in memory. This happens even when the trim
                    // injector count is 0, in which case the device is not written and no label is
                    // added.
                    App.SharedConnectedDevice.SetupTableData.INJ1TrimValue = 200;
                    App.SharedConnectedDevice.SetupTableData.INJ2TrimValue = 200;
                    App.SharedConnectedDevice.SetupTableData.INJ3TrimValue = 200;
                    App.SharedConnectedDevice.SetupTableData.INJ4TrimValue = 200;
                    App.SharedConnectedDevice.SetupTableData.INJ5TrimValue = 200;
                    App.SharedConnectedDevice.SetupTableData.INJ6TrimValue = 200;
                    App.SharedConnectedDevice.SetupTableData.INJ7TrimValue = 200;
                    App.SharedConnectedDevice.SetupTableData.INJ8TrimValue = 200;
                }
                // The single & evaluates both sides, which gives the same result as && here
                // because neither side has side effects. Both a nonzero injector count and a
                // detected reset are required before the device is written.
                if (App.SharedConnectedDevice.SetupTableData.NumberOfTrimInjectors > 0 & valCheck) //Set to 100% if out of range
                {
                    // The eight writes use second arguments 145 to 152 in order for trims 1 to 8,
                    // each sending 200 directly rather than reading it back from SetupTableData.
                    threePartWriteDeviceCallback(230, 145, (byte)200);
                    threePartWriteDeviceCallback(230, 146, (byte)200);
                    threePartWriteDeviceCallback(230, 147, (byte)200);
                    threePartWriteDeviceCallback(230, 148, (byte)200);
                    threePartWriteDeviceCallback(230, 149, (byte)200);
                    threePartWriteDeviceCallback(230, 150, (byte)200);
                    threePartWriteDeviceCallback(230, 151, (byte)200);
                    threePartWriteDeviceCallback(230, 152, (byte)200);
                    // One label covers all eight trims, so a reset adds a single numbered line to
                    // the alert.
                    limitSettingValues.Add("Injector trim limits reset to 100%.");
                }

                // A direct clamp of the adjustment type with second argument 136. With bounds 0
                // and 1, a stored 2 is lowered to 1.
                if (App.SharedConnectedDevice.LimitTableData.AdjustmentTypeMin != App.SharedConnectedDevice.LimitTableData.AdjustmentTypeMax || (App.SharedConnectedDevice.LimitTableData.AdjustmentTypeMin == App.SharedConnectedDevice.LimitTableData.AdjustmentTypeMax && App.SharedConnectedDevice.LimitTableData.AdjustmentTypeMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.AdjustmentType < App.SharedConnectedDevice.LimitTableData.AdjustmentTypeMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.AdjustmentType = (short)App.SharedConnectedDevice.LimitTableData.AdjustmentTypeMin;
                        limitSettingValues.Add("Adjustment type minimum");
                        threePartWriteDeviceCallback(230, 136, (byte)App.SharedConnectedDevice.SetupTableData.AdjustmentType);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.AdjustmentType > App.SharedConnectedDevice.LimitTableData.AdjustmentTypeMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.AdjustmentType = (short)App.SharedConnectedDevice.LimitTableData.AdjustmentTypeMax;
                        limitSettingValues.Add("Adjustment type maximum");
                        threePartWriteDeviceCallback(230, 136, (byte)App.SharedConnectedDevice.SetupTableData.AdjustmentType);
                    }
                }

                // A direct clamp of the pre-start prime pulse with second argument 4. With bounds
                // 0 and 10, a stored 15 is lowered to 10.
                if (App.SharedConnectedDevice.LimitTableData.PreStartPrimePulseMin != App.SharedConnectedDevice.LimitTableData.PreStartPrimePulseMax || (App.SharedConnectedDevice.LimitTableData.PreStartPrimePulseMin == App.SharedConnectedDevice.LimitTableData.PreStartPrimePulseMax && App.SharedConnectedDevice.LimitTableData.PreStartPrimePulseMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.PreStartPrimePulse < App.SharedConnectedDevice.LimitTableData.PreStartPrimePulseMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.PreStartPrimePulse = (short)App.SharedConnectedDevice.LimitTableData.PreStartPrimePulseMin;
                        limitSettingValues.Add("Pre start prime pulse minimum");
                        threePartWriteDeviceCallback(230, 4, (byte)App.SharedConnectedDevice.SetupTableData.PreStartPrimePulse);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.PreStartPrimePulse > App.SharedConnectedDevice.LimitTableData.PreStartPrimePulseMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.PreStartPrimePulse = (short)App.SharedConnectedDevice.LimitTableData.PreStartPrimePulseMax;
                        limitSettingValues.Add("Pre start prime pulse maximum");
                        threePartWriteDeviceCallback(230, 4, (byte)App.SharedConnectedDevice.SetupTableData.PreStartPrimePulse);
                    }
                }

                // The stored post-start enrichment is compared with ten times each converted
                // bound. Bounds 1 and 5 accept stored values from 10 to 50: a stored 60 is lowered
                // to 50 and written with second argument 43.
                if (App.SharedConnectedDevice.LimitTableData.PostStartEnrichmentMin != App.SharedConnectedDevice.LimitTableData.PostStartEnrichmentMax || (App.SharedConnectedDevice.LimitTableData.PostStartEnrichmentMin == App.SharedConnectedDevice.LimitTableData.PostStartEnrichmentMax && App.SharedConnectedDevice.LimitTableData.PostStartEnrichmentMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.PostStartEnrichment < Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.PostStartEnrichmentMin * 10))
                    {
                        App.SharedConnectedDevice.SetupTableData.PostStartEnrichment = Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.PostStartEnrichmentMin * 10);
                        limitSettingValues.Add("Post start enrichment minimum");
                        threePartWriteDeviceCallback(230, 43, (byte)App.SharedConnectedDevice.SetupTableData.PostStartEnrichment);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.PostStartEnrichment > Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.PostStartEnrichmentMax * 10))
                    {
                        App.SharedConnectedDevice.SetupTableData.PostStartEnrichment = Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.PostStartEnrichmentMax * 10);
                        limitSettingValues.Add("Post start enrichment maximum");
                        threePartWriteDeviceCallback(230, 43, (byte)App.SharedConnectedDevice.SetupTableData.PostStartEnrichment);
                    }
                }

                // The accelerator pump type is checked first, and its eight detail settings are
                // nested inside this guard. If the type's own pair is both 255, the type and all
                // its detail settings are left unchecked, even if their own pairs hold real
                // bounds.
                if (App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTypeMin != App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTypeMax || (App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTypeMin == App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTypeMax && App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTypeMin != 255))
                {
                    // A direct clamp of the pump type with second argument 37. With bounds 0 and
                    // 2, a stored 3 is lowered to 2 before the detail checks run.
                    if (App.SharedConnectedDevice.SetupTableData.AcceleratorPumpType < App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTypeMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.AcceleratorPumpType = (short)App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTypeMin;
                        limitSettingValues.Add("Accelerator pump minimum");
                        threePartWriteDeviceCallback(230, 37, (byte)App.SharedConnectedDevice.SetupTableData.AcceleratorPumpType);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.AcceleratorPumpType > App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTypeMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.AcceleratorPumpType = (short)App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTypeMax;
                        limitSettingValues.Add("Accelerator pump maximum");
                        threePartWriteDeviceCallback(230, 37, (byte)App.SharedConnectedDevice.SetupTableData.AcceleratorPumpType);
                    }

                    // The MAP enrichment percentage is compared with ten times each converted
                    // bound. Bounds 5 and 50 accept stored values from 50 to 500, and a stored 20
                    // is raised to 50 and written with second argument 24.
                    if (App.SharedConnectedDevice.LimitTableData.AcceleratorPumpVacuumPercentageEnrichmentMin != App.SharedConnectedDevice.LimitTableData.AcceleratorPumpVacuumPercentageEnrichmentMax || (App.SharedConnectedDevice.LimitTableData.AcceleratorPumpVacuumPercentageEnrichmentMin == App.SharedConnectedDevice.LimitTableData.AcceleratorPumpVacuumPercentageEnrichmentMax && App.SharedConnectedDevice.LimitTableData.AcceleratorPumpVacuumPercentageEnrichmentMin != 255))
                    {
                        if (App.SharedConnectedDevice.SetupTableData.AcceleratorPumpVacuumPercentageEnrichment < Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.AcceleratorPumpVacuumPercentageEnrichmentMin * 10))
                        {
                            App.SharedConnectedDevice.SetupTableData.AcceleratorPumpVacuumPercentageEnrichment = Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.AcceleratorPumpVacuumPercentageEnrichmentMin * 10);
                            limitSettingValues.Add("MAP enrichment minimum");
                            threePartWriteDeviceCallback(230, 24, (byte)App.SharedConnectedDevice.SetupTableData.AcceleratorPumpVacuumPercentageEnrichment);
                        }
                        else if (App.SharedConnectedDevice.SetupTableData.AcceleratorPumpVacuumPercentageEnrichment > Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.AcceleratorPumpVacuumPercentageEnrichmentMax * 10))
                        {
                            App.SharedConnectedDevice.SetupTableData.AcceleratorPumpVacuumPercentageEnrichment = Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.AcceleratorPumpVacuumPercentageEnrichmentMax * 10);
                            limitSettingValues.Add("MAP enrichment maximum");
                            threePartWriteDeviceCallback(230, 24, (byte)App.SharedConnectedDevice.SetupTableData.AcceleratorPumpVacuumPercentageEnrichment);
                        }
                    }

                    // A direct clamp of the MAP sensitivity with second argument 23. With bounds 1
                    // and 10, a stored 0 is raised to 1.
                    if (App.SharedConnectedDevice.LimitTableData.AcceleratorPumpVacuumSensitivityMin != App.SharedConnectedDevice.LimitTableData.AcceleratorPumpVacuumSensitivityMax || (App.SharedConnectedDevice.LimitTableData.AcceleratorPumpVacuumSensitivityMin == App.SharedConnectedDevice.LimitTableData.AcceleratorPumpVacuumSensitivityMax && App.SharedConnectedDevice.LimitTableData.AcceleratorPumpVacuumSensitivityMin != 255))
                    {
                        if (App.SharedConnectedDevice.SetupTableData.AcceleratorPumpVacuumSensitivity < App.SharedConnectedDevice.LimitTableData.AcceleratorPumpVacuumSensitivityMin)
                        {
                            App.SharedConnectedDevice.SetupTableData.AcceleratorPumpVacuumSensitivity = (short)App.SharedConnectedDevice.LimitTableData.AcceleratorPumpVacuumSensitivityMin;
                            limitSettingValues.Add("MAP sensitivity minimum");
                            threePartWriteDeviceCallback(230, 23, (byte)App.SharedConnectedDevice.SetupTableData.AcceleratorPumpVacuumSensitivity);
                        }
                        else if (App.SharedConnectedDevice.SetupTableData.AcceleratorPumpVacuumSensitivity > App.SharedConnectedDevice.LimitTableData.AcceleratorPumpVacuumSensitivityMax)
                        {
                            App.SharedConnectedDevice.SetupTableData.AcceleratorPumpVacuumSensitivity = (short)App.SharedConnectedDevice.LimitTableData.AcceleratorPumpVacuumSensitivityMax;
                            limitSettingValues.Add("MAP sensitivity maximum");
                            threePartWriteDeviceCallback(230, 23, (byte)App.SharedConnectedDevice.SetupTableData.AcceleratorPumpVacuumSensitivity);
                        }
                    }

                    // The MAP max RPM is compared with each bound divided by 100 and converted, on
                    // both sides of the test. Bounds 1000 and 6000 compare as 10 and 60, so a
                    // stored 70 is lowered to 60 and written with second argument 25.
                    if (App.SharedConnectedDevice.LimitTableData.AcceleratorPumpVacuumMaxRPMMin != App.SharedConnectedDevice.LimitTableData.AcceleratorPumpVacuumMaxRPMMax || (App.SharedConnectedDevice.LimitTableData.AcceleratorPumpVacuumMaxRPMMin == App.SharedConnectedDevice.LimitTableData.AcceleratorPumpVacuumMaxRPMMax && App.SharedConnectedDevice.LimitTableData.AcceleratorPumpVacuumMaxRPMMin != 255))
                    {
                        if (App.SharedConnectedDevice.SetupTableData.AcceleratorPumpVacuumMaxRPM < Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.AcceleratorPumpVacuumMaxRPMMin / 100))
                        {
                            App.SharedConnectedDevice.SetupTableData.AcceleratorPumpVacuumMaxRPM = Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.AcceleratorPumpVacuumMaxRPMMin / 100);
                            limitSettingValues.Add("MAP max rpm minimum");
                            threePartWriteDeviceCallback(230, 25, (byte)App.SharedConnectedDevice.SetupTableData.AcceleratorPumpVacuumMaxRPM);
                        }
                        else if (App.SharedConnectedDevice.SetupTableData.AcceleratorPumpVacuumMaxRPM > Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.AcceleratorPumpVacuumMaxRPMMax / 100))
                        {
                            App.SharedConnectedDevice.SetupTableData.AcceleratorPumpVacuumMaxRPM = Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.AcceleratorPumpVacuumMaxRPMMax / 100);
                            limitSettingValues.Add("MAP max rpm maximum");
                            threePartWriteDeviceCallback(230, 25, (byte)App.SharedConnectedDevice.SetupTableData.AcceleratorPumpVacuumMaxRPM);
                        }
                    }

                    // A direct clamp of the MAP stroke count with second argument 121. With bounds
                    // 1 and 8, a stored 12 is lowered to 8.
                    if (App.SharedConnectedDevice.LimitTableData.AcceleratorPumpVacuumStrokesMin != App.SharedConnectedDevice.LimitTableData.AcceleratorPumpVacuumStrokesMax || (App.SharedConnectedDevice.LimitTableData.AcceleratorPumpVacuumStrokesMin == App.SharedConnectedDevice.LimitTableData.AcceleratorPumpVacuumStrokesMax && App.SharedConnectedDevice.LimitTableData.AcceleratorPumpVacuumStrokesMin != 255))
                    {
                        if (App.SharedConnectedDevice.SetupTableData.AcceleratorPumpVacuumStrokes < App.SharedConnectedDevice.LimitTableData.AcceleratorPumpVacuumStrokesMin)
                        {
                            App.SharedConnectedDevice.SetupTableData.AcceleratorPumpVacuumStrokes = (short)App.SharedConnectedDevice.LimitTableData.AcceleratorPumpVacuumStrokesMin;
                            limitSettingValues.Add("MAP strokes minimum");
                            threePartWriteDeviceCallback(230, 121, (byte)App.SharedConnectedDevice.SetupTableData.AcceleratorPumpVacuumStrokes);
                        }
                        else if (App.SharedConnectedDevice.SetupTableData.AcceleratorPumpVacuumStrokes > App.SharedConnectedDevice.LimitTableData.AcceleratorPumpVacuumStrokesMax)
                        {
                            App.SharedConnectedDevice.SetupTableData.AcceleratorPumpVacuumStrokes = (short)App.SharedConnectedDevice.LimitTableData.AcceleratorPumpVacuumStrokesMax;
                            limitSettingValues.Add("MAP strokes maximum");
                            threePartWriteDeviceCallback(230, 121, (byte)App.SharedConnectedDevice.SetupTableData.AcceleratorPumpVacuumStrokes);
                        }
                    }

                    // The TPS enrichment percentage uses the same tenths scaling as the MAP
                    // enrichment. Bounds 5 and 50 lower a stored 600 to 500, which is written with
                    // second argument 27.
                    if (App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTPSPercentageEnrichmentMin != App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTPSPercentageEnrichmentMax || (App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTPSPercentageEnrichmentMin == App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTPSPercentageEnrichmentMax && App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTPSPercentageEnrichmentMin != 255))
                    {
                        if (App.SharedConnectedDevice.SetupTableData.AcceleratorPumpTPSPercentageEnrichment < Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTPSPercentageEnrichmentMin * 10))
                        {
                            App.SharedConnectedDevice.SetupTableData.AcceleratorPumpTPSPercentageEnrichment = Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTPSPercentageEnrichmentMin * 10);
                            limitSettingValues.Add("TPS enrichment minimum");
                            threePartWriteDeviceCallback(230, 27, (byte)App.SharedConnectedDevice.SetupTableData.AcceleratorPumpTPSPercentageEnrichment);
                        }
                        else if (App.SharedConnectedDevice.SetupTableData.AcceleratorPumpTPSPercentageEnrichment > Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTPSPercentageEnrichmentMax * 10))
                        {
                            App.SharedConnectedDevice.SetupTableData.AcceleratorPumpTPSPercentageEnrichment = Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTPSPercentageEnrichmentMax * 10);
                            limitSettingValues.Add("TPS enrichment maximum");
                            threePartWriteDeviceCallback(230, 27, (byte)App.SharedConnectedDevice.SetupTableData.AcceleratorPumpTPSPercentageEnrichment);
                        }
                    }

                    // A direct clamp of the TPS sensitivity with second argument 26. It mirrors
                    // the MAP sensitivity block with its own pair.
                    if (App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTPSSensitivityMin != App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTPSSensitivityMax || (App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTPSSensitivityMin == App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTPSSensitivityMax && App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTPSSensitivityMin != 255))
                    {
                        if (App.SharedConnectedDevice.SetupTableData.AcceleratorPumpTPSSensitivity < App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTPSSensitivityMin)
                        {
                            App.SharedConnectedDevice.SetupTableData.AcceleratorPumpTPSSensitivity = (short)App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTPSSensitivityMin;
                            limitSettingValues.Add("TPS sensitivity minimum");
                            threePartWriteDeviceCallback(230, 26, (byte)App.SharedConnectedDevice.SetupTableData.AcceleratorPumpTPSSensitivity);
                        }
                        else if (App.SharedConnectedDevice.SetupTableData.AcceleratorPumpTPSSensitivity > App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTPSSensitivityMax)
                        {
                            App.SharedConnectedDevice.SetupTableData.AcceleratorPumpTPSSensitivity = (short)App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTPSSensitivityMax;
                            limitSettingValues.Add("TPS sensitivity maximum");
                            threePartWriteDeviceCallback(230, 26, (byte)App.SharedConnectedDevice.SetupTableData.AcceleratorPumpTPSSensitivity);
                        }
                    }

                    // The TPS max RPM is compared with each bound divided by 100. Bounds 1500 and
                    // 6000 compare as 15 and 60, so a stored 10 is raised to 15 and written with
                    // second argument 28.
                    if (App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTPSMaxRPMMin != App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTPSMaxRPMMax || (App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTPSMaxRPMMin == App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTPSMaxRPMMax && App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTPSMaxRPMMin != 255))
                    {
                        if (App.SharedConnectedDevice.SetupTableData.AcceleratorPumpTPSMaxRPM < Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTPSMaxRPMMin / 100))
                        {
                            App.SharedConnectedDevice.SetupTableData.AcceleratorPumpTPSMaxRPM = Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTPSMaxRPMMin / 100);
                            limitSettingValues.Add("TPS max rpm minimum");
                            threePartWriteDeviceCallback(230, 28, (byte)App.SharedConnectedDevice.SetupTableData.AcceleratorPumpTPSMaxRPM);
                        }
                        else if (App.SharedConnectedDevice.SetupTableData.AcceleratorPumpTPSMaxRPM > Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTPSMaxRPMMax / 100))
                        {
                            App.SharedConnectedDevice.SetupTableData.AcceleratorPumpTPSMaxRPM = Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTPSMaxRPMMax / 100);
                            limitSettingValues.Add("TPS max rpm maximum");
                            threePartWriteDeviceCallback(230, 28, (byte)App.SharedConnectedDevice.SetupTableData.AcceleratorPumpTPSMaxRPM);
                        }
                    }

                    // A direct clamp of the TPS stroke count with second argument 120. This is the
                    // last check nested under the accelerator pump type guard.
                    if (App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTPSStrokesMin != App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTPSStrokesMax || (App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTPSStrokesMin == App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTPSStrokesMax && App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTPSStrokesMin != 255))
                    {
                        if (App.SharedConnectedDevice.SetupTableData.AcceleratorPumpTPSStrokes < App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTPSStrokesMin)
                        {
                            App.SharedConnectedDevice.SetupTableData.AcceleratorPumpTPSStrokes = (short)App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTPSStrokesMin;
                            limitSettingValues.Add("TPS strokes minimum");
                            threePartWriteDeviceCallback(230, 120, (byte)App.SharedConnectedDevice.SetupTableData.AcceleratorPumpTPSStrokes);
                        }
                        else if (App.SharedConnectedDevice.SetupTableData.AcceleratorPumpTPSStrokes > App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTPSStrokesMax)
                        {
                            App.SharedConnectedDevice.SetupTableData.AcceleratorPumpTPSStrokes = (short)App.SharedConnectedDevice.LimitTableData.AcceleratorPumpTPSStrokesMax;
                            limitSettingValues.Add("TPS strokes maximum");
                            threePartWriteDeviceCallback(230, 120, (byte)App.SharedConnectedDevice.SetupTableData.AcceleratorPumpTPSStrokes);
                        }
                    }
                }

                // Besides clamping the micro fueling type, this pair decides whether the dual
                // injector menu item is visible. The later micro fueling checks are not nested
                // here; they run under their own guards.
                if (App.SharedConnectedDevice.LimitTableData.MicroFuelingTypeMin != App.SharedConnectedDevice.LimitTableData.MicroFuelingTypeMax || (App.SharedConnectedDevice.LimitTableData.MicroFuelingTypeMin == App.SharedConnectedDevice.LimitTableData.MicroFuelingTypeMax && App.SharedConnectedDevice.LimitTableData.MicroFuelingTypeMin != 255))
                {
                    // The menu item is shown whenever this pair is not both 255 and hidden in the
                    // branch below when it is. Each pass therefore sets the item one way or the
                    // other, and the choice does not depend on whether the type was clamped.
                    dualInjectorsMenuItem.IsVisible = true;
                    if (App.SharedConnectedDevice.SetupTableData.MicroFuelingType < App.SharedConnectedDevice.LimitTableData.MicroFuelingTypeMin)
                    {
                        // With bounds 0 and 1, a stored 2 is lowered to 1 and written with second
                        // argument 102. A stored 0 or 1 is left as it is, with the menu item still
                        // shown.
                        App.SharedConnectedDevice.SetupTableData.MicroFuelingType = (short)App.SharedConnectedDevice.LimitTableData.MicroFuelingTypeMin;
                        limitSettingValues.Add("Injection method minimum");
                        threePartWriteDeviceCallback(230, 102, (byte)App.SharedConnectedDevice.SetupTableData.MicroFuelingType);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.MicroFuelingType > App.SharedConnectedDevice.LimitTableData.MicroFuelingTypeMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.MicroFuelingType = (short)App.SharedConnectedDevice.LimitTableData.MicroFuelingTypeMax;
                        limitSettingValues.Add("Injection method maximum");
                        threePartWriteDeviceCallback(230, 102, (byte)App.SharedConnectedDevice.SetupTableData.MicroFuelingType);
                    }
                }
                else if (App.SharedConnectedDevice.LimitTableData.MicroFuelingTypeMin == App.SharedConnectedDevice.LimitTableData.MicroFuelingTypeMax && App.SharedConnectedDevice.LimitTableData.MicroFuelingTypeMin == 255)
                {
                    // Hiding the item is the only effect of a 255 pair here; the stored micro
                    // fueling type is not changed or written.
                    dualInjectorsMenuItem.IsVisible = false;
                }

                // A direct clamp of the injector ratio adjustment with second argument 66. With
                // bounds 10 and 90, a stored 95 is lowered to 90.
                if (App.SharedConnectedDevice.LimitTableData.MicroFuelingInjectorRatioAdjustmentMin != App.SharedConnectedDevice.LimitTableData.MicroFuelingInjectorRatioAdjustmentMax || (App.SharedConnectedDevice.LimitTableData.MicroFuelingInjectorRatioAdjustmentMin == App.SharedConnectedDevice.LimitTableData.MicroFuelingInjectorRatioAdjustmentMax && App.SharedConnectedDevice.LimitTableData.MicroFuelingInjectorRatioAdjustmentMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.MicroFuelingInjectorRatioAdjustment < App.SharedConnectedDevice.LimitTableData.MicroFuelingInjectorRatioAdjustmentMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.MicroFuelingInjectorRatioAdjustment = (short)App.SharedConnectedDevice.LimitTableData.MicroFuelingInjectorRatioAdjustmentMin;
                        limitSettingValues.Add("Injector ratio minimum");
                        threePartWriteDeviceCallback(230, 66, (byte)App.SharedConnectedDevice.SetupTableData.MicroFuelingInjectorRatioAdjustment);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.MicroFuelingInjectorRatioAdjustment > App.SharedConnectedDevice.LimitTableData.MicroFuelingInjectorRatioAdjustmentMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.MicroFuelingInjectorRatioAdjustment = (short)App.SharedConnectedDevice.LimitTableData.MicroFuelingInjectorRatioAdjustmentMax;
                        limitSettingValues.Add("Injector ratio maximum");
                        threePartWriteDeviceCallback(230, 66, (byte)App.SharedConnectedDevice.SetupTableData.MicroFuelingInjectorRatioAdjustment);
                    }
                }

                // A direct clamp of the injector duty limit with second argument 65. With bounds
                // 50 and 95, a stored 100 is lowered to 95.
                if (App.SharedConnectedDevice.LimitTableData.MicroFuelingInjectorDutyLimitMin != App.SharedConnectedDevice.LimitTableData.MicroFuelingInjectorDutyLimitMax || (App.SharedConnectedDevice.LimitTableData.MicroFuelingInjectorDutyLimitMin == App.SharedConnectedDevice.LimitTableData.MicroFuelingInjectorDutyLimitMax && App.SharedConnectedDevice.LimitTableData.MicroFuelingInjectorDutyLimitMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.MicroFuelingInjectorDutyLimit < App.SharedConnectedDevice.LimitTableData.MicroFuelingInjectorDutyLimitMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.MicroFuelingInjectorDutyLimit = (short)App.SharedConnectedDevice.LimitTableData.MicroFuelingInjectorDutyLimitMin;
                        limitSettingValues.Add("Injection duty limit minimum");
                        threePartWriteDeviceCallback(230, 65, (byte)App.SharedConnectedDevice.SetupTableData.MicroFuelingInjectorDutyLimit);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.MicroFuelingInjectorDutyLimit > App.SharedConnectedDevice.LimitTableData.MicroFuelingInjectorDutyLimitMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.MicroFuelingInjectorDutyLimit = (short)App.SharedConnectedDevice.LimitTableData.MicroFuelingInjectorDutyLimitMax;
                        limitSettingValues.Add("Injection duty limit maximum");
                        threePartWriteDeviceCallback(230, 65, (byte)App.SharedConnectedDevice.SetupTableData.MicroFuelingInjectorDutyLimit);
                    }
                }

                // The injection time limit is compared with ten times each converted bound. Bounds
                // 2 and 20 accept stored values from 20 to 200, so a stored 250 is lowered to 200
                // and written with second argument 67.
                if (App.SharedConnectedDevice.LimitTableData.MicroFuelingInjectionTimeLimitMin != App.SharedConnectedDevice.LimitTableData.MicroFuelingInjectionTimeLimitMax || (App.SharedConnectedDevice.LimitTableData.MicroFuelingInjectionTimeLimitMin == App.SharedConnectedDevice.LimitTableData.MicroFuelingInjectionTimeLimitMax && App.SharedConnectedDevice.LimitTableData.MicroFuelingInjectionTimeLimitMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.MicroFuelingInjectionTimeLimit < Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.MicroFuelingInjectionTimeLimitMin * 10))
                    {
                        App.SharedConnectedDevice.SetupTableData.MicroFuelingInjectionTimeLimit = Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.MicroFuelingInjectionTimeLimitMin * 10);
                        limitSettingValues.Add("Injection time limit minimum");
                        threePartWriteDeviceCallback(230, 67, (byte)App.SharedConnectedDevice.SetupTableData.MicroFuelingInjectionTimeLimit);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.MicroFuelingInjectionTimeLimit > Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.MicroFuelingInjectionTimeLimitMax * 10))
                    {
                        App.SharedConnectedDevice.SetupTableData.MicroFuelingInjectionTimeLimit = Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.MicroFuelingInjectionTimeLimitMax * 10);
                        limitSettingValues.Add("Injection time limit maximum");
                        threePartWriteDeviceCallback(230, 67, (byte)App.SharedConnectedDevice.SetupTableData.MicroFuelingInjectionTimeLimit);
                    }
                }

                // The idle target RPM is compared with each bound divided by 100. Bounds 700 and
                // 1500 compare as 7 and 15, so a stored 20 is lowered to 15 and written with
                // second argument 35.
                if (App.SharedConnectedDevice.LimitTableData.IdleControlTargetRPMMin != App.SharedConnectedDevice.LimitTableData.IdleControlTargetRPMMax || (App.SharedConnectedDevice.LimitTableData.IdleControlTargetRPMMin == App.SharedConnectedDevice.LimitTableData.IdleControlTargetRPMMax && App.SharedConnectedDevice.LimitTableData.IdleControlTargetRPMMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.IdleControlTargetRPM < App.SharedConnectedDevice.LimitTableData.IdleControlTargetRPMMin / 100)
                    {
                        App.SharedConnectedDevice.SetupTableData.IdleControlTargetRPM = Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.IdleControlTargetRPMMin / 100);
                        limitSettingValues.Add("Idle target rpm minimum");
                        threePartWriteDeviceCallback(230, 35, (byte)App.SharedConnectedDevice.SetupTableData.IdleControlTargetRPM);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.IdleControlTargetRPM > Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.IdleControlTargetRPMMax / 100))
                    {
                        App.SharedConnectedDevice.SetupTableData.IdleControlTargetRPM = Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.IdleControlTargetRPMMax / 100);
                        limitSettingValues.Add("Idle target rpm maximum");
                        threePartWriteDeviceCallback(230, 35, (byte)App.SharedConnectedDevice.SetupTableData.IdleControlTargetRPM);
                    }
                }

                // A direct clamp of the idle start opening percentage with second argument 36.
                // With bounds 10 and 60, a stored 5 is raised to 10.
                if (App.SharedConnectedDevice.LimitTableData.IdleControlStartOpeningPercentageMin != App.SharedConnectedDevice.LimitTableData.IdleControlStartOpeningPercentageMax || (App.SharedConnectedDevice.LimitTableData.IdleControlStartOpeningPercentageMin == App.SharedConnectedDevice.LimitTableData.IdleControlStartOpeningPercentageMax && App.SharedConnectedDevice.LimitTableData.IdleControlStartOpeningPercentageMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.IdleControlStartOpeningPercentage < App.SharedConnectedDevice.LimitTableData.IdleControlStartOpeningPercentageMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.IdleControlStartOpeningPercentage = (short)App.SharedConnectedDevice.LimitTableData.IdleControlStartOpeningPercentageMin;
                        limitSettingValues.Add("Idle start opening minimum");
                        threePartWriteDeviceCallback(230, 36, (byte)App.SharedConnectedDevice.SetupTableData.IdleControlStartOpeningPercentage);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.IdleControlStartOpeningPercentage > App.SharedConnectedDevice.LimitTableData.IdleControlStartOpeningPercentageMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.IdleControlStartOpeningPercentage = (short)App.SharedConnectedDevice.LimitTableData.IdleControlStartOpeningPercentageMax;
                        limitSettingValues.Add("Idle start opening maximum");
                        threePartWriteDeviceCallback(230, 36, (byte)App.SharedConnectedDevice.SetupTableData.IdleControlStartOpeningPercentage);
                    }
                }

                // A direct clamp of the idle open response time with second argument 53. The close
                // response time below is a separate pair with second argument 54.
                if (App.SharedConnectedDevice.LimitTableData.IdleControlOpenResponseTimeMin != App.SharedConnectedDevice.LimitTableData.IdleControlOpenResponseTimeMax || (App.SharedConnectedDevice.LimitTableData.IdleControlOpenResponseTimeMin == App.SharedConnectedDevice.LimitTableData.IdleControlOpenResponseTimeMax && App.SharedConnectedDevice.LimitTableData.IdleControlOpenResponseTimeMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.IdleControlOpenResponseTime < App.SharedConnectedDevice.LimitTableData.IdleControlOpenResponseTimeMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.IdleControlOpenResponseTime = (short)App.SharedConnectedDevice.LimitTableData.IdleControlOpenResponseTimeMin;
                        limitSettingValues.Add("Idle open response time minimum");
                        threePartWriteDeviceCallback(230, 53, (byte)App.SharedConnectedDevice.SetupTableData.IdleControlOpenResponseTime);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.IdleControlOpenResponseTime > App.SharedConnectedDevice.LimitTableData.IdleControlOpenResponseTimeMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.IdleControlOpenResponseTime = (short)App.SharedConnectedDevice.LimitTableData.IdleControlOpenResponseTimeMax;
                        limitSettingValues.Add("Idle open response time maximum");
                        threePartWriteDeviceCallback(230, 53, (byte)App.SharedConnectedDevice.SetupTableData.IdleControlOpenResponseTime);
                    }
                }

                // A direct clamp of the idle close response time. With bounds 1 and 20, a stored
                // 25 is lowered to 20.
                if (App.SharedConnectedDevice.LimitTableData.IdleControlCloseResponseTimeMin != App.SharedConnectedDevice.LimitTableData.IdleControlCloseResponseTimeMax || (App.SharedConnectedDevice.LimitTableData.IdleControlCloseResponseTimeMin == App.SharedConnectedDevice.LimitTableData.IdleControlCloseResponseTimeMax && App.SharedConnectedDevice.LimitTableData.IdleControlCloseResponseTimeMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.IdleControlCloseResponseTime < App.SharedConnectedDevice.LimitTableData.IdleControlCloseResponseTimeMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.IdleControlCloseResponseTime = (short)App.SharedConnectedDevice.LimitTableData.IdleControlCloseResponseTimeMin;
                        limitSettingValues.Add("Idle close response time minimum");
                        threePartWriteDeviceCallback(230, 54, (byte)App.SharedConnectedDevice.SetupTableData.IdleControlCloseResponseTime);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.IdleControlCloseResponseTime > App.SharedConnectedDevice.LimitTableData.IdleControlCloseResponseTimeMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.IdleControlCloseResponseTime = (short)App.SharedConnectedDevice.LimitTableData.IdleControlCloseResponseTimeMax;
                        limitSettingValues.Add("Idle close response time maximum");
                        threePartWriteDeviceCallback(230, 54, (byte)App.SharedConnectedDevice.SetupTableData.IdleControlCloseResponseTime);
                    }
                }

                // A direct clamp of the idle minimum close duty with second argument 55. With
                // bounds 0 and 40, a stored 50 is lowered to 40.
                if (App.SharedConnectedDevice.LimitTableData.IdleControlMinCloseDutyMin != App.SharedConnectedDevice.LimitTableData.IdleControlMinCloseDutyMax || (App.SharedConnectedDevice.LimitTableData.IdleControlMinCloseDutyMin == App.SharedConnectedDevice.LimitTableData.IdleControlMinCloseDutyMax && App.SharedConnectedDevice.LimitTableData.IdleControlMinCloseDutyMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.IdleControlMinCloseDuty < App.SharedConnectedDevice.LimitTableData.IdleControlMinCloseDutyMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.IdleControlMinCloseDuty = (short)App.SharedConnectedDevice.LimitTableData.IdleControlMinCloseDutyMin;
                        limitSettingValues.Add("Idle min close duty minimum");
                        threePartWriteDeviceCallback(230, 55, (byte)App.SharedConnectedDevice.SetupTableData.IdleControlMinCloseDuty);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.IdleControlMinCloseDuty > App.SharedConnectedDevice.LimitTableData.IdleControlMinCloseDutyMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.IdleControlMinCloseDuty = (short)App.SharedConnectedDevice.LimitTableData.IdleControlMinCloseDutyMax;
                        limitSettingValues.Add("Idle min close dutymaximum");
                        threePartWriteDeviceCallback(230, 55, (byte)App.SharedConnectedDevice.SetupTableData.IdleControlMinCloseDuty);
                    }
                }

                // A direct clamp of the idle maximum open duty with second argument 56. With
                // bounds 40 and 100, a stored 30 is raised to 40.
                if (App.SharedConnectedDevice.LimitTableData.IdleControlMaxOpenDutyMin != App.SharedConnectedDevice.LimitTableData.IdleControlMaxOpenDutyMax || (App.SharedConnectedDevice.LimitTableData.IdleControlMaxOpenDutyMin == App.SharedConnectedDevice.LimitTableData.IdleControlMaxOpenDutyMax && App.SharedConnectedDevice.LimitTableData.IdleControlMaxOpenDutyMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.IdleControlMaxOpenDuty < App.SharedConnectedDevice.LimitTableData.IdleControlMaxOpenDutyMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.IdleControlMaxOpenDuty = (short)App.SharedConnectedDevice.LimitTableData.IdleControlMaxOpenDutyMin;
                        limitSettingValues.Add("Idle max close duty minimum");
                        threePartWriteDeviceCallback(230, 56, (byte)App.SharedConnectedDevice.SetupTableData.IdleControlMaxOpenDuty);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.IdleControlMaxOpenDuty > App.SharedConnectedDevice.LimitTableData.IdleControlMaxOpenDutyMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.IdleControlMaxOpenDuty = (short)App.SharedConnectedDevice.LimitTableData.IdleControlMaxOpenDutyMax;
                        limitSettingValues.Add("Idle max close duty maximum");
                        threePartWriteDeviceCallback(230, 56, (byte)App.SharedConnectedDevice.SetupTableData.IdleControlMaxOpenDuty);
                    }
                }

                // The stored idle active TPS is divided by 2.55 and rounded before it is compared,
                // and a correction stores the bound times 2.55. A stored 140 compares as 55, and a
                // bound of 60 stores 153, which is written with second argument 17.
                if (App.SharedConnectedDevice.LimitTableData.IdleActiveTPSMin != App.SharedConnectedDevice.LimitTableData.IdleActiveTPSMax || (App.SharedConnectedDevice.LimitTableData.IdleActiveTPSMin == App.SharedConnectedDevice.LimitTableData.IdleActiveTPSMax && App.SharedConnectedDevice.LimitTableData.IdleActiveTPSMin != 255))
                {
                    if (Convert.ToInt32(Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.IdleActiveTPS) / Convert.ToDouble(2.55)) < App.SharedConnectedDevice.LimitTableData.IdleActiveTPSMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.IdleActiveTPS = Convert.ToInt32(Convert.ToDouble(App.SharedConnectedDevice.LimitTableData.IdleActiveTPSMin) * 2.55);
                        limitSettingValues.Add("Idle active tps minimum");
                        threePartWriteDeviceCallback(230, 17, (byte)App.SharedConnectedDevice.SetupTableData.IdleActiveTPS);
                    }
                    else if (Convert.ToInt32(Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.IdleActiveTPS) / Convert.ToDouble(2.55)) > App.SharedConnectedDevice.LimitTableData.IdleActiveTPSMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.IdleActiveTPS = Convert.ToInt32(Convert.ToDouble(App.SharedConnectedDevice.LimitTableData.IdleActiveTPSMax) * 2.55);
                        limitSettingValues.Add("Idle active tps maximum");
                        threePartWriteDeviceCallback(230, 17, (byte)App.SharedConnectedDevice.SetupTableData.IdleActiveTPS);
                    }
                }

                // The same visibility pattern as the micro fueling block: this pair both clamps
                // the idle control type and shows or hides the idle control menu item.
                if (App.SharedConnectedDevice.LimitTableData.IdleControlTypeMin != App.SharedConnectedDevice.LimitTableData.IdleControlTypeMax || (App.SharedConnectedDevice.LimitTableData.IdleControlTypeMin == App.SharedConnectedDevice.LimitTableData.IdleControlTypeMax && App.SharedConnectedDevice.LimitTableData.IdleControlTypeMin != 255))
                {
                    // The item is shown for any pair that is not both 255, before the clamp runs,
                    // so it stays visible whether or not the type is corrected.
                    idleControlMenuItem.IsVisible = true;
                    if (App.SharedConnectedDevice.SetupTableData.IdleControlType < App.SharedConnectedDevice.LimitTableData.IdleControlTypeMin)
                    {
                        // With bounds 1 and 2, a stored 0 is raised to 1 and written with second
                        // argument 58.
                        App.SharedConnectedDevice.SetupTableData.IdleControlType = (short)App.SharedConnectedDevice.LimitTableData.IdleControlTypeMin;
                        limitSettingValues.Add("Idle control type minimum");
                        threePartWriteDeviceCallback(230, 58, (byte)App.SharedConnectedDevice.SetupTableData.IdleControlType);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.IdleControlType > App.SharedConnectedDevice.LimitTableData.IdleControlTypeMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.IdleControlType = (short)App.SharedConnectedDevice.LimitTableData.IdleControlTypeMax;
                        limitSettingValues.Add("Idle control type maximum");
                        threePartWriteDeviceCallback(230, 58, (byte)App.SharedConnectedDevice.SetupTableData.IdleControlType);
                    }
                }
                else if (App.SharedConnectedDevice.LimitTableData.IdleControlTypeMin == App.SharedConnectedDevice.LimitTableData.IdleControlTypeMax && App.SharedConnectedDevice.LimitTableData.IdleControlTypeMin == 255)
                {
                    // A 255 pair hides the idle control menu item without touching the stored
                    // type.
                    idleControlMenuItem.IsVisible = false;
                }

                // The launch RPM limiter is compared with each bound divided by 100. Bounds 3000
                // and 7000 compare as 30 and 70, so a stored 80 is lowered to 70 and written with
                // second argument 46.
                if (App.SharedConnectedDevice.LimitTableData.LaunchControlRPMLimiterMin != App.SharedConnectedDevice.LimitTableData.LaunchControlRPMLimiterMax || (App.SharedConnectedDevice.LimitTableData.LaunchControlRPMLimiterMin == App.SharedConnectedDevice.LimitTableData.LaunchControlRPMLimiterMax && App.SharedConnectedDevice.LimitTableData.LaunchControlRPMLimiterMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.LaunchControlRPMLimiter < App.SharedConnectedDevice.LimitTableData.LaunchControlRPMLimiterMin / 100)
                    {
                        App.SharedConnectedDevice.SetupTableData.LaunchControlRPMLimiter = Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.LaunchControlRPMLimiterMin / 100);
                        limitSettingValues.Add("Launch rpm limiter minimum");
                        threePartWriteDeviceCallback(230, 46, (byte)App.SharedConnectedDevice.SetupTableData.LaunchControlRPMLimiter);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.LaunchControlRPMLimiter > Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.LaunchControlRPMLimiterMax / 100))
                    {
                        App.SharedConnectedDevice.SetupTableData.LaunchControlRPMLimiter = Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.LaunchControlRPMLimiterMax / 100);
                        limitSettingValues.Add("Launch rpm limiter maximum");
                        threePartWriteDeviceCallback(230, 46, (byte)App.SharedConnectedDevice.SetupTableData.LaunchControlRPMLimiter);
                    }
                }

                // The stored launch timing is offset by 30 from the bounds' scale: 30 is
                // subtracted before comparing and added back when storing. A stored 45 compares as
                // 15. With bounds 5 and 20, a stored 20 compares as -10 and is raised to 35.
                if (App.SharedConnectedDevice.LimitTableData.LaunchControlTimingMin != App.SharedConnectedDevice.LimitTableData.LaunchControlTimingMax || (App.SharedConnectedDevice.LimitTableData.LaunchControlTimingMin == App.SharedConnectedDevice.LimitTableData.LaunchControlTimingMax && App.SharedConnectedDevice.LimitTableData.LaunchControlTimingMin != 255))
                {
                    if (Convert.ToInt32(App.SharedConnectedDevice.SetupTableData.LaunchControlTiming) - 30 < Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.LaunchControlTimingMin))
                    {
                        // Adding 30 back keeps the stored value on its own scale, so a minimum
                        // bound of 5 writes 35 with second argument 47.
                        App.SharedConnectedDevice.SetupTableData.LaunchControlTiming = Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.LaunchControlTimingMin) + 30;
                        limitSettingValues.Add("Launch timing minimum");
                        threePartWriteDeviceCallback(230, 47, (byte)App.SharedConnectedDevice.SetupTableData.LaunchControlTiming);
                    }
                    else if (Convert.ToInt32(App.SharedConnectedDevice.SetupTableData.LaunchControlTiming) - 30 > Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.LaunchControlTimingMax))
                    {
                        App.SharedConnectedDevice.SetupTableData.LaunchControlTiming = Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.LaunchControlTimingMax) + 30;
                        limitSettingValues.Add("Launch timing maximum");
                        threePartWriteDeviceCallback(230, 47, (byte)App.SharedConnectedDevice.SetupTableData.LaunchControlTiming);
                    }
                }

                // A direct clamp of the launch fuel enrichment with second argument 48. With
                // bounds 0 and 30, a stored 40 is lowered to 30.
                if (App.SharedConnectedDevice.LimitTableData.LaunchControlFuelEnrichmentMin != App.SharedConnectedDevice.LimitTableData.LaunchControlFuelEnrichmentMax || (App.SharedConnectedDevice.LimitTableData.LaunchControlFuelEnrichmentMin == App.SharedConnectedDevice.LimitTableData.LaunchControlFuelEnrichmentMax && App.SharedConnectedDevice.LimitTableData.LaunchControlFuelEnrichmentMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.LaunchControlFuelEnrichment < App.SharedConnectedDevice.LimitTableData.LaunchControlFuelEnrichmentMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.LaunchControlFuelEnrichment = (short)App.SharedConnectedDevice.LimitTableData.LaunchControlFuelEnrichmentMin;
                        limitSettingValues.Add("Launch fuel enrichment minimum");
                        threePartWriteDeviceCallback(230, 48, (byte)App.SharedConnectedDevice.SetupTableData.LaunchControlFuelEnrichment);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.LaunchControlFuelEnrichment > App.SharedConnectedDevice.LimitTableData.LaunchControlFuelEnrichmentMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.LaunchControlFuelEnrichment = (short)App.SharedConnectedDevice.LimitTableData.LaunchControlFuelEnrichmentMax;
                        limitSettingValues.Add("Launch fuel enrichment maximum");
                        threePartWriteDeviceCallback(230, 48, (byte)App.SharedConnectedDevice.SetupTableData.LaunchControlFuelEnrichment);
                    }
                }

                // A direct clamp of the launch activation method with second argument 79. With
                // bounds 0 and 2, a stored 3 is lowered to 2.
                if (App.SharedConnectedDevice.LimitTableData.LaunchActivationMethodTypeMin != App.SharedConnectedDevice.LimitTableData.LaunchActivationMethodTypeMax || (App.SharedConnectedDevice.LimitTableData.LaunchActivationMethodTypeMin == App.SharedConnectedDevice.LimitTableData.LaunchActivationMethodTypeMax && App.SharedConnectedDevice.LimitTableData.LaunchActivationMethodTypeMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.LaunchActivationMethodType < App.SharedConnectedDevice.LimitTableData.LaunchActivationMethodTypeMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.LaunchActivationMethodType = (short)App.SharedConnectedDevice.LimitTableData.LaunchActivationMethodTypeMin;
                        limitSettingValues.Add("Launch activation method minimum");
                        threePartWriteDeviceCallback(230, 79, (byte)App.SharedConnectedDevice.SetupTableData.LaunchActivationMethodType);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.LaunchActivationMethodType > App.SharedConnectedDevice.LimitTableData.LaunchActivationMethodTypeMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.LaunchActivationMethodType = (short)App.SharedConnectedDevice.LimitTableData.LaunchActivationMethodTypeMax;
                        limitSettingValues.Add("Launch activcation method maximum");
                        threePartWriteDeviceCallback(230, 79, (byte)App.SharedConnectedDevice.SetupTableData.LaunchActivationMethodType);
                    }
                }

                // A direct clamp of the launch recover delay with second argument 161. With bounds
                // 1 and 10, a stored 0 is raised to 1.
                if (App.SharedConnectedDevice.LimitTableData.LaunchRecoverDelayMin != App.SharedConnectedDevice.LimitTableData.LaunchRecoverDelayMax || (App.SharedConnectedDevice.LimitTableData.LaunchRecoverDelayMin == App.SharedConnectedDevice.LimitTableData.LaunchRecoverDelayMax && App.SharedConnectedDevice.LimitTableData.LaunchRecoverDelayMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.LaunchRecoverDelay < App.SharedConnectedDevice.LimitTableData.LaunchRecoverDelayMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.LaunchRecoverDelay = (short)App.SharedConnectedDevice.LimitTableData.LaunchRecoverDelayMin;
                        limitSettingValues.Add("Launch recover delay minimum");
                        threePartWriteDeviceCallback(230, 161, (byte)App.SharedConnectedDevice.SetupTableData.LaunchRecoverDelay);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.LaunchRecoverDelay > App.SharedConnectedDevice.LimitTableData.LaunchRecoverDelayMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.LaunchRecoverDelay = (short)App.SharedConnectedDevice.LimitTableData.LaunchRecoverDelayMax;
                        limitSettingValues.Add("Launch recover delay maximum");
                        threePartWriteDeviceCallback(230, 161, (byte)App.SharedConnectedDevice.SetupTableData.LaunchRecoverDelay);
                    }
                }

                // A direct clamp of the launch limiter type with second argument 77. With bounds 0
                // and 1, a stored 2 is lowered to 1.
                if (App.SharedConnectedDevice.LimitTableData.LaunchLimiterTypeMin != App.SharedConnectedDevice.LimitTableData.LaunchLimiterTypeMax || (App.SharedConnectedDevice.LimitTableData.LaunchLimiterTypeMin == App.SharedConnectedDevice.LimitTableData.LaunchLimiterTypeMax && App.SharedConnectedDevice.LimitTableData.LaunchLimiterTypeMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.LaunchLimiterType < App.SharedConnectedDevice.LimitTableData.LaunchLimiterTypeMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.LaunchLimiterType = (short)App.SharedConnectedDevice.LimitTableData.LaunchLimiterTypeMin;
                        limitSettingValues.Add("Launch limiter type minimum");
                        threePartWriteDeviceCallback(230, 77, (byte)App.SharedConnectedDevice.SetupTableData.LaunchLimiterType);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.LaunchLimiterType > App.SharedConnectedDevice.LimitTableData.LaunchLimiterTypeMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.LaunchLimiterType = (short)App.SharedConnectedDevice.LimitTableData.LaunchLimiterTypeMax;
                        limitSettingValues.Add("Launch limiter type maximum");
                        threePartWriteDeviceCallback(230, 77, (byte)App.SharedConnectedDevice.SetupTableData.LaunchLimiterType);
                    }
                }

                // A direct clamp of the launch rapid fire frequency with second argument 162. The
                // engine rapid fire frequency further down has its own pair.
                if (App.SharedConnectedDevice.LimitTableData.LaunchRapidFireFrequencyMin != App.SharedConnectedDevice.LimitTableData.LaunchRapidFireFrequencyMax || (App.SharedConnectedDevice.LimitTableData.LaunchRapidFireFrequencyMin == App.SharedConnectedDevice.LimitTableData.LaunchRapidFireFrequencyMax && App.SharedConnectedDevice.LimitTableData.LaunchRapidFireFrequencyMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.LaunchRapidFireFrequency < App.SharedConnectedDevice.LimitTableData.LaunchRapidFireFrequencyMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.LaunchRapidFireFrequency = (short)App.SharedConnectedDevice.LimitTableData.LaunchRapidFireFrequencyMin;
                        limitSettingValues.Add("Launch rapid fire frequency minimum");
                        threePartWriteDeviceCallback(230, 162, (byte)App.SharedConnectedDevice.SetupTableData.LaunchRapidFireFrequency);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.LaunchRapidFireFrequency > App.SharedConnectedDevice.LimitTableData.LaunchRapidFireFrequencyMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.LaunchRapidFireFrequency = (short)App.SharedConnectedDevice.LimitTableData.LaunchRapidFireFrequencyMax;
                        limitSettingValues.Add("Launch rapid fire frequency maximum");
                        threePartWriteDeviceCallback(230, 162, (byte)App.SharedConnectedDevice.SetupTableData.LaunchRapidFireFrequency);
                    }
                }

                // When both bounds are 255, anti-lag is forced off in memory with no write and no
                // label, and the five detail checks nested in the else-if below are skipped
                // entirely.
                if (App.SharedConnectedDevice.LimitTableData.AntiLagMin == App.SharedConnectedDevice.LimitTableData.AntiLagMax && App.SharedConnectedDevice.LimitTableData.AntiLagMax == 255)
                {
                    App.SharedConnectedDevice.SetupTableData.AntiLag = false;
                }
                else if (App.SharedConnectedDevice.LimitTableData.AntiLagMin != App.SharedConnectedDevice.LimitTableData.AntiLagMax || (App.SharedConnectedDevice.LimitTableData.AntiLagMin == App.SharedConnectedDevice.LimitTableData.AntiLagMax && App.SharedConnectedDevice.LimitTableData.AntiLagMin != 255))
                {
                    // Both sides go through Convert.ToInt32, turning the flag into 0 or 1. With
                    // bounds 1 and 1, a false flag is switched on and written as 1 with second
                    // argument 134.
                    if (Convert.ToInt32(App.SharedConnectedDevice.SetupTableData.AntiLag) < Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.AntiLagMin))
                    {
                        App.SharedConnectedDevice.SetupTableData.AntiLag = Convert.ToBoolean(App.SharedConnectedDevice.LimitTableData.AntiLagMin);
                        limitSettingValues.Add("Anti lag enabled minimum");
                        threePartWriteDeviceCallback(230, 134, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.AntiLag));
                    }
                    else if (Convert.ToInt32(App.SharedConnectedDevice.SetupTableData.AntiLag) > Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.AntiLagMax))
                    {
                        App.SharedConnectedDevice.SetupTableData.AntiLag = Convert.ToBoolean(App.SharedConnectedDevice.LimitTableData.AntiLagMax);
                        limitSettingValues.Add("Anti lag enabled maximum");
                        threePartWriteDeviceCallback(230, 134, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.AntiLag));
                    }

                    // This detail check runs only when anti-lag's own pair is not both 255,
                    // whatever the flag now holds. The minimum RPM is compared with each bound
                    // divided by 100: bounds 2000 and 5000 compare as 20 and 50.
                    if (App.SharedConnectedDevice.LimitTableData.AntiLagMinimumRPMMin != App.SharedConnectedDevice.LimitTableData.AntiLagMinimumRPMMax || (App.SharedConnectedDevice.LimitTableData.AntiLagMinimumRPMMin == App.SharedConnectedDevice.LimitTableData.AntiLagMinimumRPMMax && App.SharedConnectedDevice.LimitTableData.AntiLagMinimumRPMMin != 255))
                    {
                        if (App.SharedConnectedDevice.SetupTableData.AntiLagMinimumRPM < App.SharedConnectedDevice.LimitTableData.AntiLagMinimumRPMMin / 100)
                        {
                            App.SharedConnectedDevice.SetupTableData.AntiLagMinimumRPM = Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.AntiLagMinimumRPMMin / 100);
                            limitSettingValues.Add("Anti lag min rpm minimum");
                            threePartWriteDeviceCallback(230, 135, (byte)App.SharedConnectedDevice.SetupTableData.AntiLagMinimumRPM);
                        }
                        else if (App.SharedConnectedDevice.SetupTableData.AntiLagMinimumRPM > Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.AntiLagMinimumRPMMax / 100))
                        {
                            App.SharedConnectedDevice.SetupTableData.AntiLagMinimumRPM = Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.AntiLagMinimumRPMMax / 100);
                            limitSettingValues.Add("Anti lag min rpm maximum");
                            threePartWriteDeviceCallback(230, 135, (byte)App.SharedConnectedDevice.SetupTableData.AntiLagMinimumRPM);
                        }
                    }

                    // The same offset of 30 as the launch timing: a stored 40 compares as 10, and
                    // a bound of 5 stores 35, written with second argument 164.
                    if (App.SharedConnectedDevice.LimitTableData.AntiLagSparkTimingMin != App.SharedConnectedDevice.LimitTableData.AntiLagSparkTimingMax || (App.SharedConnectedDevice.LimitTableData.AntiLagSparkTimingMin == App.SharedConnectedDevice.LimitTableData.AntiLagSparkTimingMax && App.SharedConnectedDevice.LimitTableData.AntiLagSparkTimingMin != 255))
                    {
                        if (Convert.ToInt32(App.SharedConnectedDevice.SetupTableData.AntiLagSparkTiming) - 30 < Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.AntiLagSparkTimingMin))
                        {
                            App.SharedConnectedDevice.SetupTableData.AntiLagSparkTiming = Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.AntiLagSparkTimingMin) + 30;
                            limitSettingValues.Add("Anti lag spark timing minimum");
                            threePartWriteDeviceCallback(230, 164, (byte)App.SharedConnectedDevice.SetupTableData.AntiLagSparkTiming);
                        }
                        else if (Convert.ToInt32(App.SharedConnectedDevice.SetupTableData.AntiLagSparkTiming) - 30 > Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.AntiLagSparkTimingMax))
                        {
                            App.SharedConnectedDevice.SetupTableData.AntiLagSparkTiming = Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.AntiLagSparkTimingMax) + 30;
                            limitSettingValues.Add("Anti lag spark timing maximum");
                            threePartWriteDeviceCallback(230, 164, (byte)App.SharedConnectedDevice.SetupTableData.AntiLagSparkTiming);
                        }
                    }

                    // A direct clamp of the anti-lag fuel enrichment with second argument 165.
                    // With bounds 0 and 25, a stored 30 is lowered to 25.
                    if (App.SharedConnectedDevice.LimitTableData.AntiLagFuelEnrichmentMin != App.SharedConnectedDevice.LimitTableData.AntiLagFuelEnrichmentMax || (App.SharedConnectedDevice.LimitTableData.AntiLagFuelEnrichmentMin == App.SharedConnectedDevice.LimitTableData.AntiLagFuelEnrichmentMax && App.SharedConnectedDevice.LimitTableData.AntiLagFuelEnrichmentMin != 255))
                    {
                        if (App.SharedConnectedDevice.SetupTableData.AntiLagFuelEnrichment < App.SharedConnectedDevice.LimitTableData.AntiLagFuelEnrichmentMin)
                        {
                            App.SharedConnectedDevice.SetupTableData.AntiLagFuelEnrichment = (short)App.SharedConnectedDevice.LimitTableData.AntiLagFuelEnrichmentMin;
                            limitSettingValues.Add("Anti lag fuel enrichment minimum");
                            threePartWriteDeviceCallback(230, 165, (byte)App.SharedConnectedDevice.SetupTableData.AntiLagFuelEnrichment);
                        }
                        else if (App.SharedConnectedDevice.SetupTableData.AntiLagFuelEnrichment > App.SharedConnectedDevice.LimitTableData.AntiLagFuelEnrichmentMax)
                        {
                            App.SharedConnectedDevice.SetupTableData.AntiLagFuelEnrichment = (short)App.SharedConnectedDevice.LimitTableData.AntiLagFuelEnrichmentMax;
                            limitSettingValues.Add("Anti lag fuel enrichment maximum");
                            threePartWriteDeviceCallback(230, 165, (byte)App.SharedConnectedDevice.SetupTableData.AntiLagFuelEnrichment);
                        }
                    }

                    // Like the fuel cut vacuum, the stored value is divided by 100 before
                    // comparing and a correction stores the bound times 100. With bounds 2 and 6,
                    // a stored 100 compares as 1 and is raised to 200.
                    if (App.SharedConnectedDevice.LimitTableData.AntiLagMapVacuumCutOffMin != App.SharedConnectedDevice.LimitTableData.AntiLagMapVacuumCutOffMax || (App.SharedConnectedDevice.LimitTableData.AntiLagMapVacuumCutOffMin == App.SharedConnectedDevice.LimitTableData.AntiLagMapVacuumCutOffMax && App.SharedConnectedDevice.LimitTableData.AntiLagMapVacuumCutOffMin != 255))
                    {
                        if (App.SharedConnectedDevice.SetupTableData.AntiLagMapVacuumCutOff / 100 < Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.AntiLagMapVacuumCutOffMin))
                        {
                            App.SharedConnectedDevice.SetupTableData.AntiLagMapVacuumCutOff = Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.AntiLagMapVacuumCutOffMin * 100);
                            limitSettingValues.Add("Anti lag map vacuum cut off minimum");
                            threePartWriteDeviceCallback(230, 166, (byte)App.SharedConnectedDevice.SetupTableData.AntiLagMapVacuumCutOff);
                        }
                        else if (App.SharedConnectedDevice.SetupTableData.AntiLagMapVacuumCutOff / 100 > Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.AntiLagMapVacuumCutOffMax))
                        {
                            App.SharedConnectedDevice.SetupTableData.AntiLagMapVacuumCutOff = Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.AntiLagMapVacuumCutOffMax * 100);
                            limitSettingValues.Add("Anti lag map vacuum cut off maximum");
                            threePartWriteDeviceCallback(230, 166, (byte)App.SharedConnectedDevice.SetupTableData.AntiLagMapVacuumCutOff);
                        }
                    }

                    // The anti-lag TPS cut off uses the 2.55 scaling: a stored 255 compares as
                    // 100, and a bound of 60 stores 153, written with second argument 167. This is
                    // the last check nested under the anti-lag guard.
                    if (App.SharedConnectedDevice.LimitTableData.AntiLagTPSCutOffMin != App.SharedConnectedDevice.LimitTableData.AntiLagTPSCutOffMax || (App.SharedConnectedDevice.LimitTableData.AntiLagTPSCutOffMin == App.SharedConnectedDevice.LimitTableData.AntiLagTPSCutOffMax && App.SharedConnectedDevice.LimitTableData.AntiLagTPSCutOffMin != 255))
                    {
                        if (Convert.ToInt32(Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.AntiLagTPSCutOff) / Convert.ToDouble(2.55)) < App.SharedConnectedDevice.LimitTableData.AntiLagTPSCutOffMin)
                        {
                            App.SharedConnectedDevice.SetupTableData.AntiLagTPSCutOff = Convert.ToInt32(Convert.ToDouble(App.SharedConnectedDevice.LimitTableData.AntiLagTPSCutOffMin) * 2.55);
                            limitSettingValues.Add("Anti lag tps cut off minimum");
                            threePartWriteDeviceCallback(230, 167, (byte)App.SharedConnectedDevice.SetupTableData.AntiLagTPSCutOff);
                        }
                        else if (Convert.ToInt32(Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.AntiLagTPSCutOff) / Convert.ToDouble(2.55)) > Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.AntiLagTPSCutOffMax))
                        {
                            App.SharedConnectedDevice.SetupTableData.AntiLagTPSCutOff = Convert.ToInt32(Convert.ToDouble(App.SharedConnectedDevice.LimitTableData.AntiLagTPSCutOffMax) * 2.55);
                            limitSettingValues.Add("Anti lag tps cut off maximum");
                            threePartWriteDeviceCallback(230, 167, (byte)App.SharedConnectedDevice.SetupTableData.AntiLagTPSCutOff);
                        }
                    }
                }

                // The flat shift delay is compared with twice each converted bound, so it counts
                // in halves of the bound's unit. Bounds 25 and 100 accept stored values from 50 to
                // 200, and a stored 30 is raised to 50 and written with second argument 133.
                if (App.SharedConnectedDevice.LimitTableData.FlatShiftDelayMin != App.SharedConnectedDevice.LimitTableData.FlatShiftDelayMax || (App.SharedConnectedDevice.LimitTableData.FlatShiftDelayMin == App.SharedConnectedDevice.LimitTableData.FlatShiftDelayMax && App.SharedConnectedDevice.LimitTableData.FlatShiftDelayMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.FlatShiftDelay < Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.FlatShiftDelayMin * 2))
                    {
                        App.SharedConnectedDevice.SetupTableData.FlatShiftDelay = Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.FlatShiftDelayMin * 2);
                        limitSettingValues.Add("Flat shift delay minimum");
                        threePartWriteDeviceCallback(230, 133, (byte)App.SharedConnectedDevice.SetupTableData.FlatShiftDelay);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.FlatShiftDelay > Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.FlatShiftDelayMax * 2))
                    {
                        App.SharedConnectedDevice.SetupTableData.FlatShiftDelay = Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.FlatShiftDelayMax * 2);
                        limitSettingValues.Add("Flat shift delay maximum");
                        threePartWriteDeviceCallback(230, 133, (byte)App.SharedConnectedDevice.SetupTableData.FlatShiftDelay);
                    }
                }

                // The bounds go through Convert.ToInt32 when stored, but not in the comparisons.
                // Whole-number bounds such as 10 and 50 therefore give the same results either
                // way, and a stored 60 is lowered to 50 and written with second argument 89.
                if (App.SharedConnectedDevice.LimitTableData.FuelSensorValueMin != App.SharedConnectedDevice.LimitTableData.FuelSensorValueMax || (App.SharedConnectedDevice.LimitTableData.FuelSensorValueMin == App.SharedConnectedDevice.LimitTableData.FuelSensorValueMax && App.SharedConnectedDevice.LimitTableData.FuelSensorValueMin != 255))
                {
                    // The stored value and the limits are both in tenths, so they compare directly.
                    if (App.SharedConnectedDevice.SetupTableData.FuelSensorValue < App.SharedConnectedDevice.LimitTableData.FuelSensorValueMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.FuelSensorValue = Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.FuelSensorValueMin);
                        limitSettingValues.Add("Fuel sensor minimum");
                        threePartWriteDeviceCallback(230, 89, (byte)App.SharedConnectedDevice.SetupTableData.FuelSensorValue);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.FuelSensorValue > App.SharedConnectedDevice.LimitTableData.FuelSensorValueMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.FuelSensorValue = Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.FuelSensorValueMax);
                        limitSettingValues.Add("Fuel sensor maximum");
                        threePartWriteDeviceCallback(230, 89, (byte)App.SharedConnectedDevice.SetupTableData.FuelSensorValue);
                    }
                }

                // A direct clamp of the fuel control sensitivity with second argument 91. With
                // bounds 1 and 10, a stored 0 is raised to 1.
                if (App.SharedConnectedDevice.LimitTableData.FuelControlSensitivityMin != App.SharedConnectedDevice.LimitTableData.FuelControlSensitivityMax || (App.SharedConnectedDevice.LimitTableData.FuelControlSensitivityMin == App.SharedConnectedDevice.LimitTableData.FuelControlSensitivityMax && App.SharedConnectedDevice.LimitTableData.FuelControlSensitivityMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.FuelControlSensitivity < App.SharedConnectedDevice.LimitTableData.FuelControlSensitivityMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.FuelControlSensitivity = (short)App.SharedConnectedDevice.LimitTableData.FuelControlSensitivityMin;
                        limitSettingValues.Add("Fuel control sensitivity minimum");
                        threePartWriteDeviceCallback(230, 91, (byte)App.SharedConnectedDevice.SetupTableData.FuelControlSensitivity);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.FuelControlSensitivity > App.SharedConnectedDevice.LimitTableData.FuelControlSensitivityMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.FuelControlSensitivity = (short)App.SharedConnectedDevice.LimitTableData.FuelControlSensitivityMax;
                        limitSettingValues.Add("Fuel control sensitivity maximum");
                        threePartWriteDeviceCallback(230, 91, (byte)App.SharedConnectedDevice.SetupTableData.FuelControlSensitivity);
                    }
                }

                // The fuel safety pressure is compared with ten times each bound. With bounds 1
                // and 10, the allowed stored range is 10 to 100, and a stored 5 is raised to 10
                // and written with second argument 99.
                if (App.SharedConnectedDevice.LimitTableData.FuelSafetyPressureMin != App.SharedConnectedDevice.LimitTableData.FuelSafetyPressureMax || (App.SharedConnectedDevice.LimitTableData.FuelSafetyPressureMin == App.SharedConnectedDevice.LimitTableData.FuelSafetyPressureMax && App.SharedConnectedDevice.LimitTableData.FuelSafetyPressureMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.FuelSafetyPressure < App.SharedConnectedDevice.LimitTableData.FuelSafetyPressureMin * 10)
                    {
                        App.SharedConnectedDevice.SetupTableData.FuelSafetyPressure = Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.FuelSafetyPressureMin * 10);
                        limitSettingValues.Add("Fuel safety pressure minimum");
                        threePartWriteDeviceCallback(230, 99, (byte)App.SharedConnectedDevice.SetupTableData.FuelSafetyPressure);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.FuelSafetyPressure > App.SharedConnectedDevice.LimitTableData.FuelSafetyPressureMax * 10)
                    {
                        App.SharedConnectedDevice.SetupTableData.FuelSafetyPressure = Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.FuelSafetyPressureMax * 10);
                        limitSettingValues.Add("Fuel safety pressure maximum");
                        threePartWriteDeviceCallback(230, 99, (byte)App.SharedConnectedDevice.SetupTableData.FuelSafetyPressure);
                    }
                }

                // A direct clamp of the fuel pump low limit with second argument 118. The high
                // limit below is checked on its own, with no comparison between the two.
                if (App.SharedConnectedDevice.LimitTableData.FuelPumpLowLimitMin != App.SharedConnectedDevice.LimitTableData.FuelPumpLowLimitMax || (App.SharedConnectedDevice.LimitTableData.FuelPumpLowLimitMin == App.SharedConnectedDevice.LimitTableData.FuelPumpLowLimitMax && App.SharedConnectedDevice.LimitTableData.FuelPumpLowLimitMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.FuelPumpLowLimit < App.SharedConnectedDevice.LimitTableData.FuelPumpLowLimitMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.FuelPumpLowLimit = (short)App.SharedConnectedDevice.LimitTableData.FuelPumpLowLimitMin;
                        limitSettingValues.Add("Fuel pump low minimum");
                        threePartWriteDeviceCallback(230, 118, (byte)App.SharedConnectedDevice.SetupTableData.FuelPumpLowLimit);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.FuelPumpLowLimit > App.SharedConnectedDevice.LimitTableData.FuelPumpLowLimitMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.FuelPumpLowLimit = (short)App.SharedConnectedDevice.LimitTableData.FuelPumpLowLimitMax;
                        limitSettingValues.Add("Fuel pump low maximum");
                        threePartWriteDeviceCallback(230, 118, (byte)App.SharedConnectedDevice.SetupTableData.FuelPumpLowLimit);
                    }
                }

                // A direct clamp of the fuel pump high limit with second argument 119. With bounds
                // 50 and 100, a stored 40 is raised to 50.
                if (App.SharedConnectedDevice.LimitTableData.FuelPumpHighLimitMin != App.SharedConnectedDevice.LimitTableData.FuelPumpHighLimitMax || (App.SharedConnectedDevice.LimitTableData.FuelPumpHighLimitMin == App.SharedConnectedDevice.LimitTableData.FuelPumpHighLimitMax && App.SharedConnectedDevice.LimitTableData.FuelPumpHighLimitMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.FuelPumpHighLimit < App.SharedConnectedDevice.LimitTableData.FuelPumpHighLimitMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.FuelPumpHighLimit = (short)App.SharedConnectedDevice.LimitTableData.FuelPumpHighLimitMin;
                        limitSettingValues.Add("Fuel pump high minimum");
                        threePartWriteDeviceCallback(230, 119, (byte)App.SharedConnectedDevice.SetupTableData.FuelPumpHighLimit);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.FuelPumpHighLimit > App.SharedConnectedDevice.LimitTableData.FuelPumpHighLimitMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.FuelPumpHighLimit = (short)App.SharedConnectedDevice.LimitTableData.FuelPumpHighLimitMax;
                        limitSettingValues.Add("Fuel pump high maximum");
                        threePartWriteDeviceCallback(230, 119, (byte)App.SharedConnectedDevice.SetupTableData.FuelPumpHighLimit);
                    }
                }

                // A direct clamp of the lambda target volts with second argument 10. The stored
                // value and the bounds share a scale, so bounds 20 and 80 lower a stored 90 to 80.
                if (App.SharedConnectedDevice.LimitTableData.LambdaTargetVoltsMin != App.SharedConnectedDevice.LimitTableData.LambdaTargetVoltsMax || (App.SharedConnectedDevice.LimitTableData.LambdaTargetVoltsMin == App.SharedConnectedDevice.LimitTableData.LambdaTargetVoltsMax && App.SharedConnectedDevice.LimitTableData.LambdaTargetVoltsMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.LambdaTargetVolts < App.SharedConnectedDevice.LimitTableData.LambdaTargetVoltsMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.LambdaTargetVolts = (short)App.SharedConnectedDevice.LimitTableData.LambdaTargetVoltsMin;
                        limitSettingValues.Add("TPS Idle cut off minimum");
                        threePartWriteDeviceCallback(230, 10, (byte)App.SharedConnectedDevice.SetupTableData.LambdaTargetVolts);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.LambdaTargetVolts > App.SharedConnectedDevice.LimitTableData.LambdaTargetVoltsMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.LambdaTargetVolts = (short)App.SharedConnectedDevice.LimitTableData.LambdaTargetVoltsMax;
                        limitSettingValues.Add("TPS Idle cut off maximum");
                        threePartWriteDeviceCallback(230, 10, (byte)App.SharedConnectedDevice.SetupTableData.LambdaTargetVolts);
                    }
                }

                // A direct clamp of the lambda startup delay in seconds with second argument 70.
                // With bounds 5 and 60, a stored 2 is raised to 5.
                if (App.SharedConnectedDevice.LimitTableData.LambdaStartUpDelaySecondsMin != App.SharedConnectedDevice.LimitTableData.LambdaStartUpDelaySecondsMax || (App.SharedConnectedDevice.LimitTableData.LambdaStartUpDelaySecondsMin == App.SharedConnectedDevice.LimitTableData.LambdaStartUpDelaySecondsMax && App.SharedConnectedDevice.LimitTableData.LambdaStartUpDelaySecondsMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.LambdaStartUpDelaySeconds < App.SharedConnectedDevice.LimitTableData.LambdaStartUpDelaySecondsMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.LambdaStartUpDelaySeconds = (short)App.SharedConnectedDevice.LimitTableData.LambdaStartUpDelaySecondsMin;
                        limitSettingValues.Add("Lambda startup delay seconds minimum");
                        threePartWriteDeviceCallback(230, 70, (byte)App.SharedConnectedDevice.SetupTableData.LambdaStartUpDelaySeconds);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.LambdaStartUpDelaySeconds > App.SharedConnectedDevice.LimitTableData.LambdaStartUpDelaySecondsMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.LambdaStartUpDelaySeconds = (short)App.SharedConnectedDevice.LimitTableData.LambdaStartUpDelaySecondsMax;
                        limitSettingValues.Add("Lambda startup delay seconds maximum");
                        threePartWriteDeviceCallback(230, 70, (byte)App.SharedConnectedDevice.SetupTableData.LambdaStartUpDelaySeconds);
                    }
                }

                // A direct clamp of the lambda control percentage with second argument 11. With
                // bounds 0 and 25, a stored 30 is lowered to 25.
                if (App.SharedConnectedDevice.LimitTableData.LambdaControlPercentageMin != App.SharedConnectedDevice.LimitTableData.LambdaControlPercentageMax || (App.SharedConnectedDevice.LimitTableData.LambdaControlPercentageMin == App.SharedConnectedDevice.LimitTableData.LambdaControlPercentageMax && App.SharedConnectedDevice.LimitTableData.LambdaControlPercentageMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.LambdaControlPercentage < App.SharedConnectedDevice.LimitTableData.LambdaControlPercentageMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.LambdaControlPercentage = (short)App.SharedConnectedDevice.LimitTableData.LambdaControlPercentageMin;
                        limitSettingValues.Add("Lambda control percentage minimum");
                        threePartWriteDeviceCallback(230, 11, (byte)App.SharedConnectedDevice.SetupTableData.LambdaControlPercentage);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.LambdaControlPercentage > App.SharedConnectedDevice.LimitTableData.LambdaControlPercentageMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.LambdaControlPercentage = (short)App.SharedConnectedDevice.LimitTableData.LambdaControlPercentageMax;
                        limitSettingValues.Add("Lambda control percentage maximum");
                        threePartWriteDeviceCallback(230, 11, (byte)App.SharedConnectedDevice.SetupTableData.LambdaControlPercentage);
                    }
                }

                // A direct clamp of the lambda sample count with second argument 12. With bounds 1
                // and 16, a stored 0 is raised to 1.
                if (App.SharedConnectedDevice.LimitTableData.LambdaNumberOfSamplesMin != App.SharedConnectedDevice.LimitTableData.LambdaNumberOfSamplesMax || (App.SharedConnectedDevice.LimitTableData.LambdaNumberOfSamplesMin == App.SharedConnectedDevice.LimitTableData.LambdaNumberOfSamplesMax && App.SharedConnectedDevice.LimitTableData.LambdaNumberOfSamplesMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.LambdaNumberOfSamples < App.SharedConnectedDevice.LimitTableData.LambdaNumberOfSamplesMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.LambdaNumberOfSamples = (short)App.SharedConnectedDevice.LimitTableData.LambdaNumberOfSamplesMin;
                        limitSettingValues.Add("Lambda no of samples minimum");
                        threePartWriteDeviceCallback(230, 12, (byte)App.SharedConnectedDevice.SetupTableData.LambdaNumberOfSamples);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.LambdaNumberOfSamples > App.SharedConnectedDevice.LimitTableData.LambdaNumberOfSamplesMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.LambdaNumberOfSamples = (short)App.SharedConnectedDevice.LimitTableData.LambdaNumberOfSamplesMax;
                        limitSettingValues.Add("Lambda no of samples maximum");
                        threePartWriteDeviceCallback(230, 12, (byte)App.SharedConnectedDevice.SetupTableData.LambdaNumberOfSamples);
                    }
                }

                // The lambda low RPM limit is compared with each bound divided by 100. Bounds 800
                // and 3000 compare as 8 and 30, so a stored 5 is raised to 8 and written with
                // second argument 18.
                if (App.SharedConnectedDevice.LimitTableData.LambdaLowRPMLimitMin != App.SharedConnectedDevice.LimitTableData.LambdaLowRPMLimitMax || (App.SharedConnectedDevice.LimitTableData.LambdaLowRPMLimitMin == App.SharedConnectedDevice.LimitTableData.LambdaLowRPMLimitMax && App.SharedConnectedDevice.LimitTableData.LambdaLowRPMLimitMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.LambdaLowRPMLimit < App.SharedConnectedDevice.LimitTableData.LambdaLowRPMLimitMin / 100)
                    {
                        App.SharedConnectedDevice.SetupTableData.LambdaLowRPMLimit = Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.LambdaLowRPMLimitMin / 100);
                        limitSettingValues.Add("Low RPM limit minimum");
                        threePartWriteDeviceCallback(230, 18, (byte)App.SharedConnectedDevice.SetupTableData.LambdaLowRPMLimit);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.LambdaLowRPMLimit > Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.LambdaLowRPMLimitMax / 100))
                    {
                        App.SharedConnectedDevice.SetupTableData.LambdaLowRPMLimit = Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.LambdaLowRPMLimitMax / 100);
                        limitSettingValues.Add("Low RPM limit maximum");
                        threePartWriteDeviceCallback(230, 18, (byte)App.SharedConnectedDevice.SetupTableData.LambdaLowRPMLimit);
                    }
                }


                // The lambda high RPM limit uses the same division by 100, with its own pair and
                // second argument 106. Bounds 3000 and 7000 lower a stored 75 to 70.
                if (App.SharedConnectedDevice.LimitTableData.LambdaRPMHighLimitMin != App.SharedConnectedDevice.LimitTableData.LambdaRPMHighLimitMax || (App.SharedConnectedDevice.LimitTableData.LambdaRPMHighLimitMin == App.SharedConnectedDevice.LimitTableData.LambdaRPMHighLimitMax && App.SharedConnectedDevice.LimitTableData.LambdaRPMHighLimitMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.LambdaRPMHighLimit < App.SharedConnectedDevice.LimitTableData.LambdaRPMHighLimitMin / 100)
                    {
                        App.SharedConnectedDevice.SetupTableData.LambdaRPMHighLimit = Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.LambdaRPMHighLimitMin / 100);
                        limitSettingValues.Add("High RPM limit minimum");
                        threePartWriteDeviceCallback(230, 106, (byte)App.SharedConnectedDevice.SetupTableData.LambdaRPMHighLimit);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.LambdaRPMHighLimit > Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.LambdaRPMHighLimitMax / 100))
                    {
                        App.SharedConnectedDevice.SetupTableData.LambdaRPMHighLimit = Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.LambdaRPMHighLimitMax / 100);
                        limitSettingValues.Add("High RPM limit maximum");
                        threePartWriteDeviceCallback(230, 106, (byte)App.SharedConnectedDevice.SetupTableData.LambdaRPMHighLimit);
                    }
                }

                // The guard only establishes that the pair holds real bounds; the clamp itself
                // depends on the fuel pressure mode tested next.
                if (App.SharedConnectedDevice.LimitTableData.LambdaHighLoadLimitMin != App.SharedConnectedDevice.LimitTableData.LambdaHighLoadLimitMax || (App.SharedConnectedDevice.LimitTableData.LambdaHighLoadLimitMin == App.SharedConnectedDevice.LimitTableData.LambdaHighLoadLimitMax && App.SharedConnectedDevice.LimitTableData.LambdaHighLoadLimitMin != 255))
                {
                    // The high-load limit is clamped only when the fuel pressure mode is exactly
                    // 3. That mode was clamped earlier in this pass, so this test sees the
                    // corrected mode, and moving this block above the fuel pressure mode block
                    // would make it test the uncorrected one. For any other mode, the high-load
                    // limit is left as stored, even if it lies outside its bounds.
                    if (App.SharedConnectedDevice.SetupTableData.FuelPressureMode == 3)
                    {
                        // With mode 3 and bounds 20 and 80, a stored 10 is raised to 20 and
                        // written with second argument 19.
                        if (App.SharedConnectedDevice.SetupTableData.LambdaHighLoadLimit < App.SharedConnectedDevice.LimitTableData.LambdaHighLoadLimitMin)
                        {
                            App.SharedConnectedDevice.SetupTableData.LambdaHighLoadLimit = (short)App.SharedConnectedDevice.LimitTableData.LambdaHighLoadLimitMin;
                            limitSettingValues.Add("High load limit minimum");
                            threePartWriteDeviceCallback(230, 19, (byte)App.SharedConnectedDevice.SetupTableData.LambdaHighLoadLimit);
                        }
                        else if (App.SharedConnectedDevice.SetupTableData.LambdaHighLoadLimit > App.SharedConnectedDevice.LimitTableData.LambdaHighLoadLimitMax)
                        {
                            App.SharedConnectedDevice.SetupTableData.LambdaHighLoadLimit = (short)App.SharedConnectedDevice.LimitTableData.LambdaHighLoadLimitMax;
                            limitSettingValues.Add("High load limit maximum");
                            threePartWriteDeviceCallback(230, 19, (byte)App.SharedConnectedDevice.SetupTableData.LambdaHighLoadLimit);
                        }
                    }
                }

                // The normal RPM limit is compared with each bound divided by 100. Bounds 5000 and
                // 9000 compare as 50 and 90, so a stored 95 is lowered to 90 and written with
                // second argument 84.
                if (App.SharedConnectedDevice.LimitTableData.NormalRPMLimitMin != App.SharedConnectedDevice.LimitTableData.NormalRPMLimitMax || (App.SharedConnectedDevice.LimitTableData.NormalRPMLimitMin == App.SharedConnectedDevice.LimitTableData.NormalRPMLimitMax && App.SharedConnectedDevice.LimitTableData.NormalRPMLimitMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.NormalRPMLimit < App.SharedConnectedDevice.LimitTableData.NormalRPMLimitMin / 100)
                    {
                        App.SharedConnectedDevice.SetupTableData.NormalRPMLimit = Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.NormalRPMLimitMin / 100);
                        limitSettingValues.Add("Normal rpm limit minimum");
                        threePartWriteDeviceCallback(230, 84, (byte)App.SharedConnectedDevice.SetupTableData.NormalRPMLimit);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.NormalRPMLimit > Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.NormalRPMLimitMax / 100))
                    {
                        App.SharedConnectedDevice.SetupTableData.NormalRPMLimit = Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.NormalRPMLimitMax / 100);
                        limitSettingValues.Add("Normal rpm limit maximum");
                        threePartWriteDeviceCallback(230, 84, (byte)App.SharedConnectedDevice.SetupTableData.NormalRPMLimit);
                    }
                }

                // A direct clamp of the engine limiter type with second argument 220. With bounds
                // 0 and 1, a stored 2 is lowered to 1.
                if (App.SharedConnectedDevice.LimitTableData.EngineLimiterTypeMin != App.SharedConnectedDevice.LimitTableData.EngineLimiterTypeMax || (App.SharedConnectedDevice.LimitTableData.EngineLimiterTypeMin == App.SharedConnectedDevice.LimitTableData.EngineLimiterTypeMax && App.SharedConnectedDevice.LimitTableData.EngineLimiterTypeMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.EngineLimiterType < App.SharedConnectedDevice.LimitTableData.EngineLimiterTypeMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.EngineLimiterType = (short)App.SharedConnectedDevice.LimitTableData.EngineLimiterTypeMin;
                        limitSettingValues.Add("Engine limiter type minimum");
                        threePartWriteDeviceCallback(230, 220, (byte)App.SharedConnectedDevice.SetupTableData.EngineLimiterType);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.EngineLimiterType > App.SharedConnectedDevice.LimitTableData.EngineLimiterTypeMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.EngineLimiterType = (short)App.SharedConnectedDevice.LimitTableData.EngineLimiterTypeMax;
                        limitSettingValues.Add("Engine limiter type maximum");
                        threePartWriteDeviceCallback(230, 220, (byte)App.SharedConnectedDevice.SetupTableData.EngineLimiterType);
                    }
                }

                // A direct clamp of the engine rapid fire frequency with second argument 221,
                // independent of the launch rapid fire frequency checked earlier.
                if (App.SharedConnectedDevice.LimitTableData.EngineRapidFireFrequencyMin != App.SharedConnectedDevice.LimitTableData.EngineRapidFireFrequencyMax || (App.SharedConnectedDevice.LimitTableData.EngineRapidFireFrequencyMin == App.SharedConnectedDevice.LimitTableData.EngineRapidFireFrequencyMax && App.SharedConnectedDevice.LimitTableData.EngineRapidFireFrequencyMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.EngineRapidFireFrequency < App.SharedConnectedDevice.LimitTableData.EngineRapidFireFrequencyMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.EngineRapidFireFrequency = (short)App.SharedConnectedDevice.LimitTableData.EngineRapidFireFrequencyMin;
                        limitSettingValues.Add("Engine rapid fire frequency minimum");
                        threePartWriteDeviceCallback(230, 221, (byte)App.SharedConnectedDevice.SetupTableData.EngineRapidFireFrequency);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.EngineRapidFireFrequency > App.SharedConnectedDevice.LimitTableData.EngineRapidFireFrequencyMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.EngineRapidFireFrequency = (short)App.SharedConnectedDevice.LimitTableData.EngineRapidFireFrequencyMax;
                        limitSettingValues.Add("Engine rapid fire frequency maximum");
                        threePartWriteDeviceCallback(230, 221, (byte)App.SharedConnectedDevice.SetupTableData.EngineRapidFireFrequency);
                    }
                }

                // The low water temperature RPM limit is compared with each bound divided by 100.
                // Bounds 2000 and 5000 compare as 20 and 50, so a stored 60 is lowered to 50 and
                // written with second argument 157.
                if (App.SharedConnectedDevice.LimitTableData.LowWaterTempRPMLimitMin != App.SharedConnectedDevice.LimitTableData.LowWaterTempRPMLimitMax || (App.SharedConnectedDevice.LimitTableData.LowWaterTempRPMLimitMin == App.SharedConnectedDevice.LimitTableData.LowWaterTempRPMLimitMax && App.SharedConnectedDevice.LimitTableData.LowWaterTempRPMLimitMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.LowWaterTempRPMLimit < App.SharedConnectedDevice.LimitTableData.LowWaterTempRPMLimitMin / 100)
                    {
                        App.SharedConnectedDevice.SetupTableData.LowWaterTempRPMLimit = Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.LowWaterTempRPMLimitMin / 100);
                        limitSettingValues.Add("RPM limit less than 60 degrees minimum");
                        threePartWriteDeviceCallback(230, 157, (byte)App.SharedConnectedDevice.SetupTableData.LowWaterTempRPMLimit);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.LowWaterTempRPMLimit > Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.LowWaterTempRPMLimitMax / 100))
                    {
                        App.SharedConnectedDevice.SetupTableData.LowWaterTempRPMLimit = Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.LowWaterTempRPMLimitMax / 100);
                        limitSettingValues.Add("RPM limit less than 60 degrees maximum");
                        threePartWriteDeviceCallback(230, 157, (byte)App.SharedConnectedDevice.SetupTableData.LowWaterTempRPMLimit);
                    }
                }

                // The stored temperature limit is offset by 40: 40 is subtracted before comparing
                // and added back when storing. A stored 150 compares as 110. With bounds 90 and
                // 120, a stored 120 compares as 80 and is raised to 130, written with second
                // argument 69.
                if (App.SharedConnectedDevice.LimitTableData.HighTemperatureLimitMin != App.SharedConnectedDevice.LimitTableData.HighTemperatureLimitMax || (App.SharedConnectedDevice.LimitTableData.HighTemperatureLimitMin == App.SharedConnectedDevice.LimitTableData.HighTemperatureLimitMax && App.SharedConnectedDevice.LimitTableData.HighTemperatureLimitMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.HighTemperatureLimit - 40 < App.SharedConnectedDevice.LimitTableData.HighTemperatureLimitMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.HighTemperatureLimit = (short)App.SharedConnectedDevice.LimitTableData.HighTemperatureLimitMin + 40;
                        limitSettingValues.Add("High temperature limit minimum");
                        threePartWriteDeviceCallback(230, 69, (byte)App.SharedConnectedDevice.SetupTableData.HighTemperatureLimit);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.HighTemperatureLimit - 40 > App.SharedConnectedDevice.LimitTableData.HighTemperatureLimitMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.HighTemperatureLimit = (short)App.SharedConnectedDevice.LimitTableData.HighTemperatureLimitMax + 40;
                        limitSettingValues.Add("High temperature limit maximum");
                        threePartWriteDeviceCallback(230, 69, (byte)App.SharedConnectedDevice.SetupTableData.HighTemperatureLimit);
                    }
                }

                // The high temperature RPM limit is compared with each bound divided by 100.
                // Bounds 2000 and 4000 compare as 20 and 40, so a stored 50 is lowered to 40 and
                // written with second argument 87.
                if (App.SharedConnectedDevice.LimitTableData.HighTemperatureRPMLimitMin != App.SharedConnectedDevice.LimitTableData.HighTemperatureRPMLimitMax || (App.SharedConnectedDevice.LimitTableData.HighTemperatureRPMLimitMin == App.SharedConnectedDevice.LimitTableData.HighTemperatureRPMLimitMax && App.SharedConnectedDevice.LimitTableData.HighTemperatureRPMLimitMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.HighTemperatureRPMLimit < App.SharedConnectedDevice.LimitTableData.HighTemperatureRPMLimitMin / 100)
                    {
                        App.SharedConnectedDevice.SetupTableData.HighTemperatureRPMLimit = Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.HighTemperatureRPMLimitMin / 100);
                        limitSettingValues.Add("High temperature rpm minimum");
                        threePartWriteDeviceCallback(230, 87, (byte)App.SharedConnectedDevice.SetupTableData.HighTemperatureRPMLimit);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.HighTemperatureRPMLimit > Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.HighTemperatureRPMLimitMax / 100))
                    {
                        App.SharedConnectedDevice.SetupTableData.HighTemperatureRPMLimit = Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.HighTemperatureRPMLimitMax / 100);
                        limitSettingValues.Add("High temperature rpm maximum");
                        threePartWriteDeviceCallback(230, 87, (byte)App.SharedConnectedDevice.SetupTableData.HighTemperatureRPMLimit);
                    }
                }

                // The stored manifold pressure limit is compared with ten times each converted
                // bound. Bounds 10 and 25 accept stored values from 100 to 250, and values outside
                // that range take the branches below, which write with second argument 68.
                if (App.SharedConnectedDevice.LimitTableData.ManifoldPressureLimitMin != App.SharedConnectedDevice.LimitTableData.ManifoldPressureLimitMax || (App.SharedConnectedDevice.LimitTableData.ManifoldPressureLimitMin == App.SharedConnectedDevice.LimitTableData.ManifoldPressureLimitMax && App.SharedConnectedDevice.LimitTableData.ManifoldPressureLimitMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.ManifoldPressureLimit < Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.ManifoldPressureLimitMin * 10))
                    {
                        App.SharedConnectedDevice.SetupTableData.ManifoldPressureLimit = Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.ManifoldPressureLimitMin);
                        limitSettingValues.Add("Manifold pressure limit minimum");
                        threePartWriteDeviceCallback(230, 68, (byte)App.SharedConnectedDevice.SetupTableData.ManifoldPressureLimit);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.ManifoldPressureLimit > Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.ManifoldPressureLimitMax * 10))
                    {
                        App.SharedConnectedDevice.SetupTableData.ManifoldPressureLimit = Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.ManifoldPressureLimitMax);
                        limitSettingValues.Add("Manifold pressure limit maximum");
                        threePartWriteDeviceCallback(230, 68, (byte)App.SharedConnectedDevice.SetupTableData.ManifoldPressureLimit);
                    }
                }

                // The VVTI cam 1 high RPM is compared with each bound divided by 100. Bounds 3000
                // and 8000 compare as 30 and 80, so a stored 85 is lowered to 80 and written with
                // second argument 124.
                if (App.SharedConnectedDevice.LimitTableData.VVTICam1RPMHighMin != App.SharedConnectedDevice.LimitTableData.VVTICam1RPMHighMax || (App.SharedConnectedDevice.LimitTableData.VVTICam1RPMHighMin == App.SharedConnectedDevice.LimitTableData.VVTICam1RPMHighMax && App.SharedConnectedDevice.LimitTableData.VVTICam1RPMHighMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.VVTICam1RPMHigh < App.SharedConnectedDevice.LimitTableData.VVTICam1RPMHighMin / 100)
                    {
                        App.SharedConnectedDevice.SetupTableData.VVTICam1RPMHigh = Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.VVTICam1RPMHighMin / 100);
                        limitSettingValues.Add("VVTI - cam 1 RPM high minimum");
                        threePartWriteDeviceCallback(230, 124, (byte)App.SharedConnectedDevice.SetupTableData.VVTICam1RPMHigh);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.VVTICam1RPMHigh > Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.VVTICam1RPMHighMax / 100))
                    {
                        App.SharedConnectedDevice.SetupTableData.VVTICam1RPMHigh = Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.VVTICam1RPMHighMax / 100);
                        limitSettingValues.Add("VVTI - cam 1 RPM high maximum");
                        threePartWriteDeviceCallback(230, 124, (byte)App.SharedConnectedDevice.SetupTableData.VVTICam1RPMHigh);
                    }
                }

                // The VVTI cam 1 low RPM uses the same division by 100, with second argument 125.
                // It is clamped on its own, with no check against the high RPM above.
                if (App.SharedConnectedDevice.LimitTableData.VVTICam1RPMLowMin != App.SharedConnectedDevice.LimitTableData.VVTICam1RPMLowMax || (App.SharedConnectedDevice.LimitTableData.VVTICam1RPMLowMin == App.SharedConnectedDevice.LimitTableData.VVTICam1RPMLowMax && App.SharedConnectedDevice.LimitTableData.VVTICam1RPMLowMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.VVTICam1RPMLow < App.SharedConnectedDevice.LimitTableData.VVTICam1RPMLowMin / 100)
                    {
                        App.SharedConnectedDevice.SetupTableData.VVTICam1RPMLow = Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.VVTICam1RPMLowMin / 100);
                        limitSettingValues.Add("VVTI - cam 1 RPM low minimum");
                        threePartWriteDeviceCallback(230, 125, (byte)App.SharedConnectedDevice.SetupTableData.VVTICam1RPMLow);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.VVTICam1RPMLow > Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.VVTICam1RPMLowMax / 100))
                    {
                        App.SharedConnectedDevice.SetupTableData.VVTICam1RPMLow = Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.VVTICam1RPMLowMax / 100);
                        limitSettingValues.Add("VVTI - cam 1 RPM low maximum");
                        threePartWriteDeviceCallback(230, 125, (byte)App.SharedConnectedDevice.SetupTableData.VVTICam1RPMLow);
                    }
                }

                // The VVTI cam 1 TPS uses the 2.55 scaling. A stored 128 compares as 50, and a
                // bound of 60 stores 153, which is written with second argument 126.
                if (App.SharedConnectedDevice.LimitTableData.VVTICam1TPSMin != App.SharedConnectedDevice.LimitTableData.VVTICam1TPSMax || (App.SharedConnectedDevice.LimitTableData.VVTICam1TPSMin == App.SharedConnectedDevice.LimitTableData.VVTICam1TPSMax && App.SharedConnectedDevice.LimitTableData.VVTICam1TPSMin != 255))
                {
                    if (Convert.ToInt32(Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.VVTICam1TPS) / Convert.ToDouble(2.55)) < App.SharedConnectedDevice.LimitTableData.VVTICam1TPSMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.VVTICam1TPS = Convert.ToInt32(Convert.ToDouble(App.SharedConnectedDevice.LimitTableData.VVTICam1TPSMin) * 2.55);
                        limitSettingValues.Add("VVTI - cam 1 TPS minimum");
                        threePartWriteDeviceCallback(230, 126, (byte)App.SharedConnectedDevice.SetupTableData.VVTICam1TPS);
                    }
                    else if (Convert.ToInt32(Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.VVTICam1TPS) / Convert.ToDouble(2.55)) > App.SharedConnectedDevice.LimitTableData.VVTICam1TPSMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.VVTICam1TPS = Convert.ToInt32(Convert.ToDouble(App.SharedConnectedDevice.LimitTableData.VVTICam1TPSMax) * 2.55);
                        limitSettingValues.Add("VVTI - cam 1 TPS maximum");
                        threePartWriteDeviceCallback(230, 126, (byte)App.SharedConnectedDevice.SetupTableData.VVTICam1TPS);
                    }
                }

                // The VVTI cam 2 high RPM mirrors the cam 1 block, with its own pair and second
                // argument 127. Bounds 3000 and 8000 compare as 30 and 80.
                if (App.SharedConnectedDevice.LimitTableData.VVTICam2RPMHighMin != App.SharedConnectedDevice.LimitTableData.VVTICam2RPMHighMax || (App.SharedConnectedDevice.LimitTableData.VVTICam2RPMHighMin == App.SharedConnectedDevice.LimitTableData.VVTICam2RPMHighMax && App.SharedConnectedDevice.LimitTableData.VVTICam2RPMHighMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.VVTICam2RPMHigh < App.SharedConnectedDevice.LimitTableData.VVTICam2RPMHighMin / 100)
                    {
                        App.SharedConnectedDevice.SetupTableData.VVTICam2RPMHigh = Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.VVTICam2RPMHighMin / 100);
                        limitSettingValues.Add("VVTI - cam 2 RPM high minimum");
                        threePartWriteDeviceCallback(230, 127, (byte)App.SharedConnectedDevice.SetupTableData.VVTICam2RPMHigh);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.VVTICam2RPMHigh > Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.VVTICam2RPMHighMax / 100))
                    {
                        App.SharedConnectedDevice.SetupTableData.VVTICam2RPMHigh = Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.VVTICam2RPMHighMax / 100);
                        limitSettingValues.Add("VVTI - cam 2 RPM high maximum");
                        threePartWriteDeviceCallback(230, 127, (byte)App.SharedConnectedDevice.SetupTableData.VVTICam2RPMHigh);
                    }
                }

                // The VVTI cam 2 low RPM is divided by 100 like the others and written with second
                // argument 128. Bounds 1000 and 4000 raise a stored 5 to 10.
                if (App.SharedConnectedDevice.LimitTableData.VVTICam2RPMLowMin != App.SharedConnectedDevice.LimitTableData.VVTICam2RPMLowMax || (App.SharedConnectedDevice.LimitTableData.VVTICam2RPMLowMin == App.SharedConnectedDevice.LimitTableData.VVTICam2RPMLowMax && App.SharedConnectedDevice.LimitTableData.VVTICam2RPMLowMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.VVTICam2RPMLow < App.SharedConnectedDevice.LimitTableData.VVTICam2RPMLowMin / 100)
                    {
                        App.SharedConnectedDevice.SetupTableData.VVTICam2RPMLow = Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.VVTICam2RPMLowMin / 100);
                        limitSettingValues.Add("VVTI - cam 2 RPM low minimum");
                        threePartWriteDeviceCallback(230, 128, (byte)App.SharedConnectedDevice.SetupTableData.VVTICam2RPMLow);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.VVTICam2RPMLow > Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.VVTICam2RPMLowMax / 100))
                    {
                        App.SharedConnectedDevice.SetupTableData.VVTICam2RPMLow = Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.VVTICam2RPMLowMax / 100);
                        limitSettingValues.Add("VVTI - cam 2 RPM low maximum");
                        threePartWriteDeviceCallback(230, 128, (byte)App.SharedConnectedDevice.SetupTableData.VVTICam2RPMLow);
                    }
                }

                // The VVTI cam 2 TPS uses the 2.55 scaling, with second argument 129. A bound of
                // 100 stores 255.
                if (App.SharedConnectedDevice.LimitTableData.VVTICam2TPSMin != App.SharedConnectedDevice.LimitTableData.VVTICam2TPSMax || (App.SharedConnectedDevice.LimitTableData.VVTICam2TPSMin == App.SharedConnectedDevice.LimitTableData.VVTICam2TPSMax && App.SharedConnectedDevice.LimitTableData.VVTICam2TPSMin != 255))
                {
                    if (Convert.ToInt32(Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.VVTICam2TPS) / Convert.ToDouble(2.55)) < App.SharedConnectedDevice.LimitTableData.VVTICam2TPSMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.VVTICam2TPS = Convert.ToInt32(Convert.ToDouble(App.SharedConnectedDevice.LimitTableData.VVTICam2TPSMin) * 2.55);
                        limitSettingValues.Add("VVTI - cam 2 TPS minimum");
                        threePartWriteDeviceCallback(230, 129, (byte)App.SharedConnectedDevice.SetupTableData.VVTICam2TPS);
                    }
                    else if (Convert.ToInt32(Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.VVTICam2TPS) / Convert.ToDouble(2.55)) > App.SharedConnectedDevice.LimitTableData.VVTICam2TPSMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.VVTICam2TPS = Convert.ToInt32(Convert.ToDouble(App.SharedConnectedDevice.LimitTableData.VVTICam2TPSMax) * 2.55);
                        limitSettingValues.Add("VVTI - cam 2 TPS maximum");
                        threePartWriteDeviceCallback(230, 129, (byte)App.SharedConnectedDevice.SetupTableData.VVTICam2TPS);
                    }
                }

                // The VVTI intake high RPM is compared with each bound divided by 100 and written
                // with second argument 130. Bounds 3000 and 8000 lower a stored 90 to 80.
                if (App.SharedConnectedDevice.LimitTableData.VVTIIntakeRPMHighMin != App.SharedConnectedDevice.LimitTableData.VVTIIntakeRPMHighMax || (App.SharedConnectedDevice.LimitTableData.VVTIIntakeRPMHighMin == App.SharedConnectedDevice.LimitTableData.VVTIIntakeRPMHighMax && App.SharedConnectedDevice.LimitTableData.VVTIIntakeRPMHighMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.VVTIIntakeRPMHigh < App.SharedConnectedDevice.LimitTableData.VVTIIntakeRPMHighMin / 100)
                    {
                        App.SharedConnectedDevice.SetupTableData.VVTIIntakeRPMHigh = Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.VVTIIntakeRPMHighMin / 100);
                        limitSettingValues.Add("VVTI - intake RPM high minimum");
                        threePartWriteDeviceCallback(230, 130, (byte)App.SharedConnectedDevice.SetupTableData.VVTIIntakeRPMHigh);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.VVTIIntakeRPMHigh > Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.VVTIIntakeRPMHighMax / 100))
                    {
                        App.SharedConnectedDevice.SetupTableData.VVTIIntakeRPMHigh = Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.VVTIIntakeRPMHighMax / 100);
                        limitSettingValues.Add("VVTI - intake RPM high maximum");
                        threePartWriteDeviceCallback(230, 130, (byte)App.SharedConnectedDevice.SetupTableData.VVTIIntakeRPMHigh);
                    }
                }

                // The VVTI intake low RPM is divided by 100 like the others and written with
                // second argument 131.
                if (App.SharedConnectedDevice.LimitTableData.VVTIIntakeRPMLowMin != App.SharedConnectedDevice.LimitTableData.VVTIIntakeRPMLowMax || (App.SharedConnectedDevice.LimitTableData.VVTIIntakeRPMLowMin == App.SharedConnectedDevice.LimitTableData.VVTIIntakeRPMLowMax && App.SharedConnectedDevice.LimitTableData.VVTIIntakeRPMLowMin != 255))
                {
                    if (App.SharedConnectedDevice.SetupTableData.VVTIIntakeRPMLow < App.SharedConnectedDevice.LimitTableData.VVTIIntakeRPMLowMin / 100)
                    {
                        App.SharedConnectedDevice.SetupTableData.VVTIIntakeRPMLow = Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.VVTIIntakeRPMLowMin / 100);
                        limitSettingValues.Add("VVTI - intake RPM low minimum");
                        threePartWriteDeviceCallback(230, 131, (byte)App.SharedConnectedDevice.SetupTableData.VVTIIntakeRPMLow);
                    }
                    else if (App.SharedConnectedDevice.SetupTableData.VVTIIntakeRPMLow > Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.VVTIIntakeRPMLowMax / 100))
                    {
                        App.SharedConnectedDevice.SetupTableData.VVTIIntakeRPMLow = Convert.ToInt32(App.SharedConnectedDevice.LimitTableData.VVTIIntakeRPMLowMax / 100);
                        limitSettingValues.Add("VVTI - intake RPM low maximum");
                        threePartWriteDeviceCallback(230, 131, (byte)App.SharedConnectedDevice.SetupTableData.VVTIIntakeRPMLow);
                    }
                }

                // The VVTI intake TPS uses the 2.55 scaling and is the last clamp in the pass. A
                // stored 255 compares as 100, and a correction is written with second argument
                // 132.
                if (App.SharedConnectedDevice.LimitTableData.VVTIIntakeTPSMin != App.SharedConnectedDevice.LimitTableData.VVTIIntakeTPSMax || (App.SharedConnectedDevice.LimitTableData.VVTIIntakeTPSMin == App.SharedConnectedDevice.LimitTableData.VVTIIntakeTPSMax && App.SharedConnectedDevice.LimitTableData.VVTIIntakeTPSMin != 255))
                {
                    if (Convert.ToInt32(Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.VVTIIntakeTPS) / Convert.ToDouble(2.55)) < App.SharedConnectedDevice.LimitTableData.VVTIIntakeTPSMin)
                    {
                        App.SharedConnectedDevice.SetupTableData.VVTIIntakeTPS = Convert.ToInt32(Convert.ToDouble(App.SharedConnectedDevice.LimitTableData.VVTIIntakeTPSMin) * 2.55);
                        limitSettingValues.Add("VVTI - intake TPS minimum");
                        threePartWriteDeviceCallback(230, 132, (byte)App.SharedConnectedDevice.SetupTableData.VVTIIntakeTPS);
                    }
                    else if (Convert.ToInt32(Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.VVTIIntakeTPS) / Convert.ToDouble(2.55)) > App.SharedConnectedDevice.LimitTableData.VVTIIntakeTPSMax)
                    {
                        App.SharedConnectedDevice.SetupTableData.VVTIIntakeTPS = Convert.ToInt32(Convert.ToDouble(App.SharedConnectedDevice.LimitTableData.VVTIIntakeTPSMax) * 2.55);
                        limitSettingValues.Add("VVTI - intake TPS maximum");
                        threePartWriteDeviceCallback(230, 132, (byte)App.SharedConnectedDevice.SetupTableData.VVTIIntakeTPS);
                    }
                }

                // The summary needs both a device socket and at least one label. With no
                // corrections, or with btSocket null, the pass ends silently, even though every
                // clamp above has already been applied in memory and passed to the write callback.
                if (App.SharedConnectedDevice.btSocket != null && limitSettingValues != null && limitSettingValues.Count > 0)
                {
                    // The message starts with a heading followed by a blank line, so the numbered
                    // labels begin on the third line.
                    string limitsMessage = "The following limits was detected on the device: " + Environment.NewLine + Environment.NewLine;
                    // The numbering starts at 1 and follows the order in which the checks ran, not
                    // the order of the second arguments written.
                    int index = 1;
                    foreach (string limit in limitSettingValues)
                    {
                        // Each correction becomes one line of the form "n. label". With two
                        // corrections, the body reads "1. MAP scale minimum" and then "2.
                        // Cylinders maximum", each followed by a newline.
                        limitsMessage = limitsMessage + Convert.ToString(index) + ". " + limit + Environment.NewLine;
                        index++;
                    }
                    // A blank line separates the list from the closing sentence.
                    limitsMessage = limitsMessage + Environment.NewLine + "Corresponding values has been set.";
                    // The alert is posted to the main thread and its task is not awaited, so this
                    // method returns before the user dismisses it. The lambda captures
                    // limitsMessage only after the string is complete, so the alert shows the full
                    // list.
                    MainThread.BeginInvokeOnMainThread(() => { DisplayAlert("Limits Alert", limitsMessage, "OK"); });
                }
            }
            catch (Exception ex)
            {
                // The exception is reported to App Center Crashes as a handled error before the
                // user is told, so the failure is recorded while the app keeps running.
                Crashes.TrackError(ex);
                // This alert is called directly rather than posted to the main thread, and its
                // task is not awaited. The method ends as soon as the alert is requested, leaving
                // any corrections made before the exception in place.
                DisplayAlert("Error", "An error occured checking the limits!", "OK");
            }
        }
    }
}
