/*
 * Turns fixed 15-byte real-time frames from the connected unit into view-model readings, chart
 * overlay markers for whichever graph or matrix page is open, and a newest-first list of status
 * messages, and also loads a map file for offline editing. ProcessRealTimeData either stores the
 * frame in the logger list or scales each byte into a reading and a progress-bar fraction, then
 * uses the activeRealTimePage string to decide which overlay list to refresh. Both paths then
 * check the status byte against LastErrorCode, so a message is built only when the code changes.
 * Some codes also reload the device, prompt the user, or set BreakOutOfConnectionLoop.
 * openFile_Tapped raises PauseDeviceConnectionThread while picking and reading a file, and leaves
 * it raised only when a map was loaded and the socket dropped.
 */
using System;
using System.Xml.Serialization;
using Xamarin.Forms;
using System.IO;
using System.Threading;
using System.ComponentModel;
using System.Collections.Generic;
using MyApp.Helpers;
using Xamarin.Essentials;
using MyApp.Models;
using MyApp.ViewModels;
using MyApp.Views.Graphs;
using MyApp.Views.Sensors;
using Newtonsoft.Json;

namespace MyApp.Views
{
    public partial class MainPage : ContentPage
    {

        /// <summary>
        /// Reads bytes 0 to 13 of the frame by fixed position: 0 RPM, 1 raw MAP, 2 raw TPS, 3
        /// lambda, 4 and 5 water and air temperature, 6 pot, 7 battery, 8 injector time, 9 status
        /// code, 10 altitude, 11 fuel pressure, 12 timing, 13 credits. Readings are written
        /// straight to vm and to the overlay lists it exposes. Every exception is caught at the
        /// end, so a bad frame never reaches the caller.
        /// </summary>
        public void ProcessRealTimeData(byte[] data)
        {
            //************************************************************************
            //***************** REAL TIME DATA PROCESSING CORE ***********************
            //************************************************************************

            try
            {
                // A null frame or one of any other length is dropped without a trace: no reading,
                // overlay, status message or LastErrorCode changes.
                if (data != null && data.Length == 15)
                {
                    // While logging on the data logger page, the raw frame is queued and the live
                    // readings are left as they were. The status byte below is still checked on
                    // this path.
                    if (vm.LogRealtimeData && activeRealTimePage == "DataLoggerPage")
                    {
                        // The log list is created on the first logged frame, so a null list is
                        // never handed to DataLogEntry storage.
                        if (vm.LoggedData == null)
                        {
                            vm.LoggedData = new List<DataLogEntry>();
                        }

                        vm.LoggedData.Add(new DataLogEntry(data));
                    }
                    else
                    {
                        // RPM is the raw byte with no scaling, so it ranges from 0 to 255.
                        vm.RPM = Convert.ToInt32(data[0]);
                        // Scales the raw 0–255 throttle byte to a 0–100 percent: 255 / 2.55 = 100,
                        // and 128 / 2.55 = 50.196, which rounds to 50.
                        vm.TPS = Convert.ToInt32(Math.Round(Convert.ToDouble(data[2]) / Convert.ToDouble(2.55)));
                        vm.TPSRaw = data[2];
                        // Progress bars take a 0–1 fraction with one decimal, done in decimal
                        // arithmetic: TPS 57 gives 0.57, which rounds to 0.6.
                        vm.TPSProgressBar = Math.Round(((decimal)vm.TPS / 100), 1);
                        // The unscaled MAP byte is kept separately because the timing matrix takes
                        // raw axis values rather than the scaled pressure.
                        vm.MapSensorRaw = data[1];
						// Lambda stays as the raw byte. Its progress fraction divides by 100, so
						// raw values above 100 give fractions above 1, for example 150 gives 1.5.
						vm.Lambda = data[3];
						vm.LambdaProgressBar = Math.Round(((decimal)vm.Lambda / 100), 1);

						// Temperatures arrive offset by 40: raw 0 is -40 and raw 180 is 140.
						// Anything higher is clamped, so raw 255 (215) shows as 140. No lower
						// clamp is needed because a byte cannot go below -40 after the offset.
						int waterTemp = data[4] - 40;
                        if (waterTemp > 140)
                        {
                            waterTemp = 140;
                        }
                        int airTemp = data[5] - 40;
                        if (airTemp > 140)
                        {
                            airTemp = 140;
                        }

                        // The pot byte uses the same 2.55 scaling as TPS, giving 0–100.
                        vm.POT = Convert.ToInt32(Math.Round(Convert.ToDouble(data[6]) / Convert.ToDouble(2.55)));
                        vm.POTProgressBar = Math.Round(((decimal)vm.POT / 100), 1);
                        // Battery is sent in tenths of a volt: raw 125 becomes 12.5.
                        vm.BatteryVolts = Convert.ToDouble(Math.Round(Convert.ToDouble(data[7]) / 10, 1));
                        // Injector time is sent in tenths: raw 45 becomes 4.5.
                        vm.Injector = Math.Round(Convert.ToDouble(Convert.ToDouble(data[8]) / 10), 2);


                        // The fraction is injector time over a tenth of the setup's
                        // MaxInjectionTime (the *100/100 cancels out). For example, 4.5 against a
                        // MaxInjectionTime of 150 (15) gives 0.3. A MaxInjectionTime of 0 throws
                        // DivideByZeroException in decimal division, and the catch then drops the
                        // rest of this frame, including its status byte.
                        vm.InjectorProgressBar = Math.Round(Convert.ToDecimal(vm.Injector) / ((Convert.ToDecimal(App.SharedConnectedDevice.SetupTableData.MaxInjectionTime)) / 10) * 100 / 100, 1);
                        vm.Timing = Convert.ToInt32(data[12]);
                        vm.Credits = Convert.ToInt32(data[13]);

                        // When both two-stroke limit bytes are 255, the 1200 divisor is used
                        // whatever the setup's TwoStrokeEngine flag says. Otherwise the flag
                        // selects 600 or 1200. With Injector 4.5 and RPM 100, duty is 4.5 × 10000
                        // / 1200 = 37.5, or 75.0 with the 600 divisor.
                        if ((App.SharedConnectedDevice.LimitTableData.TwoStrokeEngineMin == 255) && (App.SharedConnectedDevice.LimitTableData.TwoStrokeEngineMax == 255))
                        {
                            vm.InjectorDuty = Math.Round((vm.Injector) * (vm.RPM * 100) / 1200.00,1);
                        }
                        else if (App.SharedConnectedDevice.SetupTableData.TwoStrokeEngine)
                        {
                            vm.InjectorDuty = Math.Round((vm.Injector) * (vm.RPM * 100) / 600.00,1);
                        }
                        else
                        {
                            vm.InjectorDuty = Math.Round((vm.Injector) * (vm.RPM * 100) / 1200.00,1);
                        }

                        // Duty is not clamped, so a duty above 100 gives a progress fraction above
                        // 1.
                        vm.InjectorDutyProgressBar = Math.Round(((decimal)vm.InjectorDuty / 100), 1); 

                        // Maps the raw byte onto 0 to MapScale/10. With raw 128 and MapScale 2500,
                        // the result is 128/255 × 250 = 125.49.
                        vm.MapSensor = Convert.ToDouble(Math.Round(Convert.ToDouble(data[1]) / 255 * ((Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.MapScale) / 10)), 2));

                        // This comes back to about raw/255, for example 125.49 / 250 = 0.502,
                        // shown as 0.5. A MapScale of 0 leaves the double math above at 0, but
                        // throws DivideByZeroException here in decimal division, so the catch ends
                        // the frame.
                        vm.MapSensorProgressBar = Math.Round(Convert.ToDecimal(vm.MapSensor) / (Convert.ToDecimal(App.SharedConnectedDevice.SetupTableData.MapScale) / 10), 1);

                        vm.WaterTemperature = waterTemp;
                        vm.AirTemperature = airTemp;
                        // Altitude is the raw byte divided by 231.81 and rounded to two places:
                        // raw 200 gives 0.86.
                        vm.Altitude = Math.Round(Convert.ToDouble(data[10]) / Convert.ToDouble(231.81), 2);
                        // Fuel pressure is raw/255 times FuelSensorValue/10, rounded to one place.
                        // With raw 51 and FuelSensorValue 50, the result is 0.2 × 5 = 1.0.
                        vm.FuelPressure = Convert.ToDouble(Math.Round(Convert.ToDouble((Convert.ToDouble(data[11]) / 255) * (Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.FuelSensorValue) / 10)), 1));

                        // If activeRealTimePage is null, Contains throws here and the catch ends
                        // this frame, status byte included.
                        if (activeRealTimePage.Contains("Graph"))
                        {
                            // Each overlay is a vertical marker: two points at the current
                            // reading's X, spanning Y -101 to 101. A new list is assigned only
                            // when the list is null or empty, or when its first point's X differs
                            // from the reading, so an unchanged reading keeps the existing list
                            // instance. Graphs sharing an axis share one list: RPM, MAP, TPS, air,
                            // water, battery or fuel pressure.
                            switch (activeRealTimePage)
                            {
                                // Timing and fuel graphs plotted against RPM, here and further
                                // down, all drive RPMRealtimeOverlayList.
                                case "DynamicTimingGraph":
                                    if ((vm.RPMRealtimeOverlayList != null && vm.RPMRealtimeOverlayList.Count > 0 && vm.RPMRealtimeOverlayList[0].X != vm.RPM) || (vm.RPMRealtimeOverlayList == null || vm.RPMRealtimeOverlayList.Count == 0))
                                    {
                                        vm.RPMRealtimeOverlayList = new List<ChartDataPoint>() { new ChartDataPoint (vm.RPM, -101), new ChartDataPoint (vm.RPM, 101) };
                                    }
                                    break;

                                // The cruise timing, fuel load, fuel setpoint and lambda target
                                // manifold pressure graphs all position their marker by the scaled
                                // MapSensor value, not the raw byte.
                                case "CruiseTimingGraph":
                                    if ((vm.MAPRealtimeOverlayList != null && vm.MAPRealtimeOverlayList.Count > 0 && vm.MAPRealtimeOverlayList[0].X != vm.MapSensor) || (vm.MAPRealtimeOverlayList == null || vm.MAPRealtimeOverlayList.Count == 0))
                                    {
                                        vm.MAPRealtimeOverlayList = new List<ChartDataPoint>() { new ChartDataPoint(vm.MapSensor, - 101), new ChartDataPoint(vm.MapSensor, 101) };
                                    }
                                    break;

                                case "FuelLoadGraph":
                                    if ((vm.MAPRealtimeOverlayList != null && vm.MAPRealtimeOverlayList.Count > 0 && vm.MAPRealtimeOverlayList[0].X != vm.MapSensor) || (vm.MAPRealtimeOverlayList == null || vm.MAPRealtimeOverlayList.Count == 0))
                                    {
                                        vm.MAPRealtimeOverlayList = new List<ChartDataPoint>() { new ChartDataPoint(vm.MapSensor, - 101), new ChartDataPoint(vm.MapSensor, 101) };
                                    }
                                    break;

                                case "FuelGraph":
                                    if ((vm.RPMRealtimeOverlayList != null && vm.RPMRealtimeOverlayList.Count > 0 && vm.RPMRealtimeOverlayList[0].X != vm.RPM) || (vm.RPMRealtimeOverlayList == null || vm.RPMRealtimeOverlayList.Count == 0))
                                    {
                                        vm.RPMRealtimeOverlayList = new List<ChartDataPoint>() { new ChartDataPoint(vm.RPM, -101), new ChartDataPoint(vm.RPM, 101) };
                                    }
                                    break;

                                // The marker uses the 0–100 TPS percent, not the raw byte.
                                case "TPSGraph":
                                    if ((vm.TPSRealtimeOverlayList != null && vm.TPSRealtimeOverlayList.Count > 0 && vm.TPSRealtimeOverlayList[0].X != vm.TPS) || (vm.TPSRealtimeOverlayList == null || vm.TPSRealtimeOverlayList.Count == 0))
                                    {
                                        vm.TPSRealtimeOverlayList = new List<ChartDataPoint>() { new ChartDataPoint(vm.TPS, -101), new ChartDataPoint(vm.TPS, 101) };
                                    }
                                    break;

                                // This graph's marker tops out at 51 instead of 101. Because the
                                // change check compares only X, an existing MAP list from another
                                // page keeps its old height until the pressure moves.
                                case "LambdaTargetVoltsManPresGraph":
                                    if ((vm.MAPRealtimeOverlayList != null && vm.MAPRealtimeOverlayList.Count > 0 && vm.MAPRealtimeOverlayList[0].X != vm.MapSensor) || (vm.MAPRealtimeOverlayList == null || vm.MAPRealtimeOverlayList.Count == 0))
                                    {
                                        vm.MAPRealtimeOverlayList = new List<ChartDataPoint>() { new ChartDataPoint(vm.MapSensor, -101), new ChartDataPoint(vm.MapSensor, 51) };
                                    }
                                    break;

                                case "LambdaTargetVoltsRPMPresGraph":
                                    if ((vm.RPMRealtimeOverlayList != null && vm.RPMRealtimeOverlayList.Count > 0 && vm.RPMRealtimeOverlayList[0].X != vm.RPM) || (vm.RPMRealtimeOverlayList == null || vm.RPMRealtimeOverlayList.Count == 0))
                                    {
                                        vm.RPMRealtimeOverlayList = new List<ChartDataPoint>() { new ChartDataPoint(vm.RPM, -101), new ChartDataPoint(vm.RPM, 101) };
                                    }
                                    break;

                                // Air and water markers use the clamped temperatures, so a reading
                                // above 140 sits at 140.
                                case "AirTemperatureGraph":
                                    if ((vm.AirTempRealtimeOverlayList != null && vm.AirTempRealtimeOverlayList.Count > 0 && vm.AirTempRealtimeOverlayList[0].X != vm.AirTemperature) || (vm.AirTempRealtimeOverlayList == null || vm.AirTempRealtimeOverlayList.Count == 0))
                                    {
                                        vm.AirTempRealtimeOverlayList = new List<ChartDataPoint>() { new ChartDataPoint(vm.AirTemperature, -101), new ChartDataPoint(vm.AirTemperature, 101) };
                                    }
                                    break;

                                case "WaterTemperatureGraph":
                                    if ((vm.WaterTempRealtimeOverlayList != null && vm.WaterTempRealtimeOverlayList.Count > 0 && vm.WaterTempRealtimeOverlayList[0].X != vm.WaterTemperature) || (vm.WaterTempRealtimeOverlayList == null || vm.WaterTempRealtimeOverlayList.Count == 0))
                                    {
                                        vm.WaterTempRealtimeOverlayList = new List<ChartDataPoint>() { new ChartDataPoint(vm.WaterTemperature, -101), new ChartDataPoint(vm.WaterTemperature, 101) };
                                    }
                                    break;

                                case "WaterTemperatureCompensationGraph":
                                    if ((vm.WaterTempRealtimeOverlayList != null && vm.WaterTempRealtimeOverlayList.Count > 0 && vm.WaterTempRealtimeOverlayList[0].X != vm.WaterTemperature) || (vm.WaterTempRealtimeOverlayList == null || vm.WaterTempRealtimeOverlayList.Count == 0))
                                    {
                                        vm.WaterTempRealtimeOverlayList = new List<ChartDataPoint>() { new ChartDataPoint(vm.WaterTemperature, -101), new ChartDataPoint(vm.WaterTemperature, 101) };
                                    }
                                    break;

                                // The marker uses battery volts after the tenths scaling, for
                                // example 12.5.
                                case "ChargeVoltageGraph":
                                    if ((vm.BatteryRealtimeOverlayList != null && vm.BatteryRealtimeOverlayList.Count > 0 && vm.BatteryRealtimeOverlayList[0].X != vm.BatteryVolts) || (vm.BatteryRealtimeOverlayList == null || vm.BatteryRealtimeOverlayList.Count == 0))
                                    {
                                        vm.BatteryRealtimeOverlayList = new List<ChartDataPoint>() { new ChartDataPoint(vm.BatteryVolts, -101), new ChartDataPoint(vm.BatteryVolts, 101) };
                                    }
                                    break;

                                case "FuelSetpointGraph":
                                    if ((vm.MAPRealtimeOverlayList != null && vm.MAPRealtimeOverlayList.Count > 0 && vm.MAPRealtimeOverlayList[0].X != vm.MapSensor) || (vm.MAPRealtimeOverlayList == null || vm.MAPRealtimeOverlayList.Count == 0))
                                    {
                                        vm.MAPRealtimeOverlayList = new List<ChartDataPoint>() { new ChartDataPoint(vm.MapSensor, -101), new ChartDataPoint(vm.MapSensor, 101) };
                                    }
                                    break;

                                // The marker follows the rounded fuel pressure, so changes smaller
                                // than one decimal place do not move it.
                                case "FuelPressureGraph":
                                    if ((vm.FuelPressureRealtimeOverlayList != null && vm.FuelPressureRealtimeOverlayList.Count > 0 && vm.FuelPressureRealtimeOverlayList[0].X != vm.FuelPressure) || (vm.FuelPressureRealtimeOverlayList == null || vm.FuelPressureRealtimeOverlayList.Count == 0))
                                    {
                                        vm.FuelPressureRealtimeOverlayList = new List<ChartDataPoint>() { new ChartDataPoint(vm.FuelPressure, -101), new ChartDataPoint(vm.FuelPressure, 101) };
                                    }
                                    break;

                                case "InjectionDegreesGraph":
                                    if ((vm.RPMRealtimeOverlayList != null && vm.RPMRealtimeOverlayList.Count > 0 && vm.RPMRealtimeOverlayList[0].X != vm.RPM) || (vm.RPMRealtimeOverlayList == null || vm.RPMRealtimeOverlayList.Count == 0))
                                    {
                                        vm.RPMRealtimeOverlayList = new List<ChartDataPoint>() { new ChartDataPoint(vm.RPM, -101), new ChartDataPoint(vm.RPM, 101) };
                                    }
                                    break;

                                case "TrailingDegreesGraph":
                                    if ((vm.RPMRealtimeOverlayList != null && vm.RPMRealtimeOverlayList.Count > 0 && vm.RPMRealtimeOverlayList[0].X != vm.RPM) || (vm.RPMRealtimeOverlayList == null || vm.RPMRealtimeOverlayList.Count == 0))
                                    {
                                        vm.RPMRealtimeOverlayList = new List<ChartDataPoint>() { new ChartDataPoint(vm.RPM, -101), new ChartDataPoint(vm.RPM, 101) };
                                    }
                                    break;
                            }
                        }
                        // On matrix pages, the axis the marker follows comes from the setup table.
                        // Tuning mode 2 uses MAP and modes 3 or 4 use TPS, and any other mode
                        // leaves the overlays untouched. Each page is served only while its page
                        // object exists.
                        if (activeRealTimePage.Contains("Matrix"))
                        {

                            if (activeRealTimePage == "TimingMatrix" && timingMatrixPage != null)
                            {
                                switch (App.SharedConnectedDevice.SetupTableData.TimeTuningMode)
                                {
                                    case 2:
                                        if (((vm.MAPRealtimeOverlayList != null && vm.MAPRealtimeOverlayList.Count > 0 && vm.MAPRealtimeOverlayList[0].X != vm.MapSensor) || (vm.MAPRealtimeOverlayList == null || vm.MAPRealtimeOverlayList.Count == 0)))
                                        {
                                            vm.MAPRealtimeOverlayList = new List<ChartDataPoint>() { new ChartDataPoint(vm.MapSensor, -101), new ChartDataPoint(vm.MapSensor, 101) };
                                        }
                                        // Only the timing matrix also receives the live cell
                                        // position: vm.RPMFull, which this method does not set,
                                        // paired with the raw MAP byte in mode 2 or the raw TPS
                                        // byte in modes 3 and 4.
                                        timingMatrixPage.SetRealTimeValues(vm.RPMFull, vm.MapSensorRaw);
                                        break;
                                    case 3:
                                    case 4:
                                        if ((vm.TPSRealtimeOverlayList != null && vm.TPSRealtimeOverlayList.Count > 0 && vm.TPSRealtimeOverlayList[0].X != vm.TPS) || (vm.TPSRealtimeOverlayList == null || vm.TPSRealtimeOverlayList.Count == 0))
                                        {
                                            vm.TPSRealtimeOverlayList = new List<ChartDataPoint>() { new ChartDataPoint(vm.TPS, -101), new ChartDataPoint(vm.TPS, 101) };
                                        }
                                        timingMatrixPage.SetRealTimeValues(vm.RPMFull, vm.TPSRaw);
                                        break;
                                }
                            }
                            else if (activeRealTimePage == "FuelMatrix" && fuelMatrixPage != null)
                            {
                                // The fuel matrix updates overlays only and does not receive
                                // SetRealTimeValues.
                                switch (App.SharedConnectedDevice.SetupTableData.FuelTuningMode)
                                {
                                    case 2:
                                        if (((vm.MAPRealtimeOverlayList != null && vm.MAPRealtimeOverlayList.Count > 0 && vm.MAPRealtimeOverlayList[0].X != vm.MapSensor) || (vm.MAPRealtimeOverlayList == null || vm.MAPRealtimeOverlayList.Count == 0)))
                                        {
                                            vm.MAPRealtimeOverlayList = new List<ChartDataPoint>() { new ChartDataPoint(vm.MapSensor, -101), new ChartDataPoint(vm.MapSensor, 101) };
                                        }
                                        break;
                                    case 3:
                                    case 4:
                                        if ((vm.TPSRealtimeOverlayList != null && vm.TPSRealtimeOverlayList.Count > 0 && vm.TPSRealtimeOverlayList[0].X != vm.TPS) || (vm.TPSRealtimeOverlayList == null || vm.TPSRealtimeOverlayList.Count == 0))
                                        {
                                            vm.TPSRealtimeOverlayList = new List<ChartDataPoint>() { new ChartDataPoint(vm.TPS, -101), new ChartDataPoint(vm.TPS, 101) };
                                        }
                                        break;
                                }
                            }
                            else if (activeRealTimePage == "CamIntakeMatrix" && camIntakeMatrixPage != null)
                            {
                                // The cam type numbering runs the other way round from the tuning
                                // modes: type 1 follows TPS and type 2 follows MAP. Other types
                                // change nothing.
                                switch (App.SharedConnectedDevice.SetupTableData.CamIntakeType)
                                {
                                    case 1:
                                        if ((vm.TPSRealtimeOverlayList != null && vm.TPSRealtimeOverlayList.Count > 0 && vm.TPSRealtimeOverlayList[0].X != vm.TPS) || (vm.TPSRealtimeOverlayList == null || vm.TPSRealtimeOverlayList.Count == 0))
                                        {
                                            vm.TPSRealtimeOverlayList = new List<ChartDataPoint>() { new ChartDataPoint(vm.TPS, -101), new ChartDataPoint(vm.TPS, 101) };
                                        }
                                        break;
                                    case 2:
                                        if ((vm.MAPRealtimeOverlayList != null && vm.MAPRealtimeOverlayList.Count > 0 && vm.MAPRealtimeOverlayList[0].X != vm.MapSensor) || (vm.MAPRealtimeOverlayList == null || vm.MAPRealtimeOverlayList.Count == 0))
                                        {
                                            vm.MAPRealtimeOverlayList = new List<ChartDataPoint>() { new ChartDataPoint(vm.MapSensor, -101), new ChartDataPoint(vm.MapSensor, 101) };
                                        }
                                        break;
                                }
                            }
                            else if (activeRealTimePage == "CamExhaustMatrix" && camExhaustMatrixPage != null)
                            {
                                // The exhaust cam uses the same type mapping as the intake cam: 1
                                // for TPS, 2 for MAP.
                                switch (App.SharedConnectedDevice.SetupTableData.CamExhaustType)
                                {
                                    case 1:
                                        if ((vm.TPSRealtimeOverlayList != null && vm.TPSRealtimeOverlayList.Count > 0 && vm.TPSRealtimeOverlayList[0].X != vm.TPS) || (vm.TPSRealtimeOverlayList == null || vm.TPSRealtimeOverlayList.Count == 0))
                                        {
                                            vm.TPSRealtimeOverlayList = new List<ChartDataPoint>() { new ChartDataPoint(vm.TPS, -101), new ChartDataPoint(vm.TPS, 101) };
                                        }
                                        break;
                                    case 2:
                                        if (((vm.MAPRealtimeOverlayList != null && vm.MAPRealtimeOverlayList.Count > 0 && vm.MAPRealtimeOverlayList[0].X != vm.MapSensor) || (vm.MAPRealtimeOverlayList == null || vm.MAPRealtimeOverlayList.Count == 0)))
                                        {
                                            vm.MAPRealtimeOverlayList = new List<ChartDataPoint>() { new ChartDataPoint(vm.MapSensor, -101), new ChartDataPoint(vm.MapSensor, 101) };
                                        }
                                        break;
                                }
                            }
                        }
                        // The TPS sensor page receives the 0–100 percent so it can show the live
                        // throttle position.
                        if (activeRealTimePage == "TPSSensorPage" && tpsSensorPage != null)
                        {
                            tpsSensorPage.updateTPSRealTimeValue(vm.TPS);
                        }
                    }

                    //Display errors and warnings
                    if (Convert.ToInt32(data[9]) != LastErrorCode)
                    {
                        // This runs only when byte 9 differs from the previous frame's code, so a
                        // code that repeats in consecutive frames creates one message.
                        // LastErrorCode is also updated when the code drops to 0, so the sequence
                        // 6, 0, 6 produces two messages while 6, 6, 6 produces one. A 0 never
                        // produces a message.
                        if (Convert.ToInt32(data[9]) > 0)
                        {
                            // The raw code is kept on the message. Type and Description are filled
                            // in by the switch below.
                            RealTimeError newError = new RealTimeError() { Code = data[9] };

                            // Codes 1–38 and 249–254 have fixed texts. Any other non-zero value
                            // falls to the default branch as an Error that quotes the number.
                            switch (Convert.ToInt32(data[9]))
                            {
                                case 1:
                                    newError.Type = RealTimeErrorType.Error;
                                    newError.Description = "Missing crank pulses";
                                    break;
                                case 2:
                                    newError.Type = RealTimeErrorType.Error;
                                    newError.Description = "Too many crank pulses or spikes";
                                    break;
                                case 3:
                                    newError.Type = RealTimeErrorType.Error;
                                    newError.Description = "Incorrect crank TDC slot";
                                    break;
                                case 4:
                                    newError.Type = RealTimeErrorType.Error;
                                    newError.Description = "Missing TDC pulse";
                                    break;
                                case 5:
                                    newError.Type = RealTimeErrorType.Error;
                                    newError.Description = "Missing home pulse";
                                    break;
                                case 6:
                                    newError.Type = RealTimeErrorType.Information;
                                    newError.Description = "Engine stopped. No pulses";
                                    break;
                                case 7:
                                    newError.Type = RealTimeErrorType.Warning;
                                    newError.Description = "Fuel pressure safety cut-out";
                                    break;
                                case 8:
                                    newError.Type = RealTimeErrorType.Information;
                                    newError.Description = "Economy fuel cut-out";
                                    break;
                                case 9:
                                    newError.Type = RealTimeErrorType.Information;
                                    newError.Description = "RPM limiter reached";
                                    break;
                                case 10:
                                    newError.Type = RealTimeErrorType.Information;
                                    newError.Description = "Max boost limiter reached";
                                    break;
                                case 11:
                                    newError.Type = RealTimeErrorType.Warning;
                                    newError.Description = "Water hot/cold temperature limiter reached";
                                    break;
                                case 12:
                                    newError.Type = RealTimeErrorType.Information;
                                    newError.Description = "Launch limiter reached";
                                    break;
                                case 13:
                                    newError.Type = RealTimeErrorType.Warning;
                                    newError.Description = "Lambda control limits reached";
                                    break;
                                case 14:
                                    newError.Type = RealTimeErrorType.Warning;
                                    newError.Description = "Battery low voltage limit reached";
                                    break;
                                // Besides creating the warning, code 15 calls ReloadDevice(false)
                                // on the thread that delivered the frame.
                                case 15:
                                    newError.Type = RealTimeErrorType.Warning;
                                    newError.Description = "Selection refreshed. Confirm driver placement";
                                    //Reload
                                    ReloadDevice(false);
                                    break;
                                case 16:
                                    newError.Type = RealTimeErrorType.Information;
                                    newError.Description = "Timing retarded";
                                    break;
                                // No Type is assigned for code 17, so it keeps RealTimeErrorType's
                                // zero-valued member. Its icon below therefore depends on which
                                // member that is, and it gets none if that member is not one of
                                // the three handled.
                                case 17:
                                    newError.Description = "Flood control injector cut-out";
                                    break;
                                case 18:
                                    newError.Type = RealTimeErrorType.Information;
                                    newError.Description = "Flat-shift activated";
                                    break;
                                case 19:
                                    newError.Type = RealTimeErrorType.Information;
                                    newError.Description = "Ignition power switched off";
                                    break;
                                case 20:
                                    newError.Type = RealTimeErrorType.Warning;
                                    newError.Description = "Sponsor counter depleted";
                                    break;
                                case 21:
                                    newError.Type = RealTimeErrorType.Information;
                                    newError.Description = "Anti-Lag activated";
                                    break;
                                case 22:
                                    newError.Type = RealTimeErrorType.Information;
                                    newError.Description = "Hardware Class don't support this feature";
                                    break;
                                case 23:
                                    newError.Type = RealTimeErrorType.Information;
                                    newError.Description = "Speed Limit reached";
                                    break;
                                case 24:
                                    newError.Type = RealTimeErrorType.Information;
                                    newError.Description = "Bootloader Not Present";
                                    break;
                                case 25:
                                    newError.Type = RealTimeErrorType.Warning;
                                    newError.Description = "Coil Overcharge Limit Reached";
                                    break;
                                case 26:
                                    newError.Type = RealTimeErrorType.Information;
                                    newError.Description = "Test Mode is Selected";
                                    break;
                                // After a map reload, pending changes cause an upload/download
                                // prompt to be queued on the main thread with (false, true,
                                // false). With no pending changes, ReloadDevice(true) runs
                                // immediately on the current thread.
                                case 27:
                                    newError.Type = RealTimeErrorType.Information;
                                    newError.Description = "Map Reloaded";

                                    if (ChangesDetectedToBeCommittedToRAM)
                                    {
                                        Device.BeginInvokeOnMainThread(async () =>
                                        {
                                            ShowUploadDownloadConfirm(false, true, false);
                                        });
                                    }
                                    else
                                    {
                                        ReloadDevice(true);
                                    }
                                    break;
                                case 28:
                                    newError.Type = RealTimeErrorType.Error;
                                    newError.Description = "Map Sensor Error";
                                    break;
                                case 29:
                                    newError.Type = RealTimeErrorType.Error;
                                    newError.Description = "TPS Sensor Failure";
                                    break;
                                case 30:
                                    newError.Type = RealTimeErrorType.Error;
                                    newError.Description = "Lambda Sensor Failure";
                                    break;
                                case 31:
                                    newError.Type = RealTimeErrorType.Error;
                                    newError.Description = "Water Temperature Sensor Failure";
                                    break;
                                case 32:
                                    newError.Type = RealTimeErrorType.Error;
                                    newError.Description = "Air Temperature Sensor Failure";
                                    break;
                                case 33:
                                    newError.Type = RealTimeErrorType.Error;
                                    newError.Description = "Altitude Sensor Failure";
                                    break;
                                case 34:
                                    newError.Type = RealTimeErrorType.Error;
                                    newError.Description = "Fuel Pressure Sensor Failure";
                                    break;
                                case 35:
                                    newError.Type = RealTimeErrorType.Error;
                                    newError.Description = "Potentiometer Sensor Failure";
                                    break;
                                case 36:
                                    newError.Type = RealTimeErrorType.Information;
                                    newError.Description = "Micro Fuel Activated";
                                    break;
                                case 37:
                                    newError.Type = RealTimeErrorType.Error;
                                    newError.Description = "Pedal Sensor Failure";
                                    break;
                                case 38:
                                    newError.Type = RealTimeErrorType.Error;
                                    newError.Description = "Map Sensor Overflow";
                                    break;
                                case 249:
                                    newError.Type = RealTimeErrorType.Information;
                                    newError.Description = "Request software to refresh";
                                    break;
                                // A device restart prompts only when there are changes waiting to
                                // be committed. IgnoreDeviceRestart suppresses exactly one such
                                // prompt and is cleared at once, so the next restart with pending
                                // changes prompts again.
                                case 250:
                                    newError.Type = RealTimeErrorType.Information;
                                    newError.Description = "Device started";

                                    if (ChangesDetectedToBeCommittedToRAM)
                                    {
                                        if (!IgnoreDeviceRestart)
                                        {
                                            Device.BeginInvokeOnMainThread(async () =>
                                            {
                                                ShowUploadDownloadConfirm(false, false, false);
                                            });
                                        }
                                        else
                                        {
                                            IgnoreDeviceRestart = false;
                                        }
                                    }
                                    break;
                                // Credit overrun shows an alert on the UI thread and sets
                                // BreakOutOfConnectionLoop. Thread.Sleep then blocks whichever
                                // thread called this method for 250 ms before the message is
                                // added.
                                case 251:
                                    newError.Type = RealTimeErrorType.Warning;
                                    newError.Description = "Your features selected credits exceed the credits loaded onto the device. Please contact your dealer to load more credits or de-select some of the features.";

                                    Device.BeginInvokeOnMainThread(async () =>
                                    {
                                        DisplayAlert("Error", "Your features selected credits exceed the credits loaded onto the device. Please contact your dealer to load more credits or de-select some of the features.", "OK");
                                    });


                                    BreakOutOfConnectionLoop = true;
                                    Thread.Sleep(250);
                                    break;
                                // Codes 252 and 253 also set BreakOutOfConnectionLoop and sleep
                                // 250 ms, but they show no alert; only the message list records
                                // them.
                                case 252:
                                    newError.Type = RealTimeErrorType.Information;
                                    newError.Description = "Incorrect Firmware Type Loaded";

                                    BreakOutOfConnectionLoop = true;
                                    Thread.Sleep(250);
                                    break;
                                case 253:
                                    newError.Type = RealTimeErrorType.Error;
                                    newError.Description = "Code space is erased";

                                    BreakOutOfConnectionLoop = true;
                                    Thread.Sleep(250);
                                    break;
                                // Like code 251, this shows an alert on the UI thread, then sets
                                // BreakOutOfConnectionLoop and blocks for 250 ms.
                                case 254:
                                    newError.Type = RealTimeErrorType.Information;
                                    newError.Description = "Incorrect Firmware Number Loaded";

                                    Device.BeginInvokeOnMainThread(async () =>
                                    {
                                        DisplayAlert("Error", "Incorrect product firmware loaded. Unit has stopped responding!", "OK");
                                    });

                                    BreakOutOfConnectionLoop = true;
                                    Thread.Sleep(250); ;
                                    break;

                                // An unlisted code such as 200 becomes an Error with the text
                                // "Error unknown (Code: 200)".
                                default:
                                    newError.Type = RealTimeErrorType.Error;
                                    newError.Description = "Error unknown (Code: " + Convert.ToString(data[9]) + ")";
                                    break;
                            }

                            // The icon is chosen from the Type, then the message is put at the top
                            // of the visible list.
                            if (newError != null)
                            {
                                switch (newError.Type)
                                {
                                    case RealTimeErrorType.Information:
                                        newError.ImageSource = "icon_info.png";
                                        break;
                                    case RealTimeErrorType.Warning:
                                        newError.ImageSource = "icon_warning.png";
                                        break;
                                    case RealTimeErrorType.Error:
                                        newError.ImageSource = "icon_error.png";
                                        break;
                                }

                                addErrorCode(newError);
                            }
                        }
                        // The code is remembered only after the message and any side effects are
                        // done. If something above throws, LastErrorCode stays unchanged and the
                        // same code is handled again on the next frame.
                        LastErrorCode = data[9];
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are reported to App Center Crashes and swallowed, so one bad frame
                // does not stop the caller from delivering the next.
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Builds a new list instead of inserting into the existing one, with the new message first
        /// and up to 25 older ones after it, so the list holds at most 26 entries. For example, 30
        /// existing messages become the new one plus the newest 25, and the oldest 5 are dropped.
        /// If the current list is null, foreach throws after the new list already holds the new
        /// message.
        /// </summary>
        public void addErrorCode(RealTimeError err)
        {
            List<RealTimeError> currentErrors = vm.RealtimeErrorList;

            vm.RealtimeErrorList = new List<RealTimeError>();
            vm.RealtimeErrorList.Insert(0, err);

            int i = 0;
            foreach (RealTimeError e in currentErrors)
            {
                vm.RealtimeErrorList.Add(e);
                i++;

                // Stops after copying 25 older entries. The counter is increased after each Add,
                // so exactly 25 are kept.
                if (i == 25)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Writes to flash through flashWriteDevice with false as its only argument.
        /// </summary>
        void flashWrite_Tapped(Object sender, EventArgs e)
        {
            flashWriteDevice(false);
        }

        /// <summary>
        /// Runs when the open-file button is tapped. A successful read replaces the device's
        /// product and setup tables with ones parsed from the file and switches the app into
        /// offline map mode.
        /// </summary>
        async void openFile_Tapped(Object sender, EventArgs e)
        {
            try
            {
                // PauseDeviceConnectionThread is raised before the picker opens. It stays raised
                // only when a map is loaded. The cancel, wrong-extension, empty-file, encoding and
                // exception paths all lower it again.
                PauseDeviceConnectionThread = true;

                // Blocks the thread running this handler for 250 ms before the picker is shown.
                Thread.Sleep(250);

                var result = new Xamarin.Essentials.PickOptions { PickerTitle = "Please select a map file" };
                // If the pick gives no file, allText stays empty and the code falls through to the
                // branch that resumes the connection thread.
                var file = await PickAndShow(result);

                string allText = "";
                if (file != null)
                {
                    // The name must end with vm.Brand.EcuFileExtensions, compared as one string in
                    // any letter case. A file that does not match is not read, and the handler
                    // treats it like a cancelled pick.
                    if (file.FileName != null && (file.FileName.EndsWith(vm.Brand.EcuFileExtensions, StringComparison.OrdinalIgnoreCase)))
                    {
                        // Code page 1252 is requested explicitly so the map text is read with that
                        // single-byte encoding. If the platform cannot supply it, GetEncoding
                        // throws and the catch resumes the connection thread.
                        var endoding = System.Text.Encoding.GetEncoding(1252);
                        if (endoding != null)
                        {

                            // The whole file is read into one string, which DeviceHelper then
                            // parses for both the product block and the setup block.
                            using (var reader = new StreamReader(file.FullPath, endoding))
                            {
                                allText = reader.ReadToEnd();
                            }
                        }
                        else
                        {
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                DisplayAlert("Encoding Failure", "The device encoding was not found. File was not read!.", "Close");
                            });

                            PauseDeviceConnectionThread = false;

                            return;
                        }
                    }
                }

                // Only a non-empty file switches to offline mode. Anything else resumes the live
                // connection.
                if (allText != null && allText != "" && allText.Length > 0)
                {
                    // The indicator is set to the disconnected animation, and is assigned only
                    // when it differs from the current value.
                    if (vm.IconIndicator != "gif_disconnected.gif")
                    {
                        vm.IconIndicator = "gif_disconnected.gif";
                    }

                    // Product details and setup table come from the file text. The limit table is
                    // replaced with a new LimitTable, because the file supplies no limit data to
                    // parse.
                    App.SharedConnectedDevice.ProductDetails = DeviceHelper.ReadProductInfoDataFromByteArray(DeviceHelper.ReadProductDataFromFile(allText));
                    App.SharedConnectedDevice.SetupTableData = DeviceHelper.ReadSetupTableFromByteArray(DeviceHelper.ReadSetupDataFromFile(allText));
                    App.SharedConnectedDevice.LimitTableData = new LimitTable();
                    // Shows the unplugged icon so the UI matches the offline state set below.
                    vm.DeviceConnectionImage = "icon_unplugged.png";

                    //Close existing connection
                    if (App.SharedConnectedDevice != null && App.SharedConnectedDevice.btSocket != null && App.SharedConnectedDevice.btSocket.IsConnected)
                    {
                        // The live socket is closed only if one exists and is connected.
                        App.SharedConnectedDevice.btSocket.Close();
                    }

                    // The socket reference is cleared even when it was not connected, so later
                    // code finds no socket at all.
                    App.SharedConnectedDevice.btSocket = null;

                    // Offline map mode is set last, after the tables and socket are settled.
                    // PauseDeviceConnectionThread is deliberately left raised on this path.
                    vm.OfflineMap = true;
                }
                else
                {
                    // With nothing loaded, the connection thread is resumed, and this handler
                    // waits another 250 ms before it returns.
                    PauseDeviceConnectionThread = false;
                    Thread.Sleep(250);
                }
            }
            catch (Exception ex)
            {
                // Failures while picking or parsing are reported to App Center, and the
                // connection thread is resumed.
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                PauseDeviceConnectionThread = false;
            }
        }
    }
}
