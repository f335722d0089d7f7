/*
 * Rebuilds the main page's menu from the connected device's limit and setup tables. Each entry is
 * shown or hidden, and each sensor entry gets a done or close icon. The one method reads
 * App.SharedConnectedDevice directly, so its LimitTableData and SetupTableData must already be
 * filled when it is called. Sections run in a fixed order: sensors, features, graphs, control
 * modes, then cam matrices. The Cam1 and Cam2 sensor entries are written in two of these sections.
 * The method ends by calling SetupMatrixUI, and any exception is reported to App Center instead of
 * being rethrown.
 */
using MyApp.Views;
using System;
using Xamarin.Forms;
using Microsoft.AppCenter.Crashes;

namespace MyApp.Views
{
    public partial class MainPage : ContentPage
    {

        /// <summary>
        /// Recomputes visibility each time it is called, so it can be run again after either table
        /// changes. A few items are set only inside switch statements that have no default. For an
        /// unlisted mode, those items keep whatever visibility an earlier call gave them.
        /// </summary>
        public void BuildMenuCallback()
        {
            // The rebuild stops at the first step that throws. For example, a null
            // App.SharedConnectedDevice throws on the first table read. At that point the
            // expanders are already collapsed, but no menu item has changed and SetupMatrixUI is
            // not called.
            try
            {
                // The graph, feature and matrix groups are collapsed before any table is read.
                // This means they close even when a later read throws.
                graphsExpander.IsExpanded = false;
                featuresExpander.IsExpanded = false;
                matrixExpander.IsExpanded = false;

                //Sensors
                if ((App.SharedConnectedDevice.LimitTableData.MapSensorModeMin == App.SharedConnectedDevice.LimitTableData.MapSensorModeMax && (App.SharedConnectedDevice.LimitTableData.MapSensorModeMin == 255 || App.SharedConnectedDevice.LimitTableData.MapSensorModeMin == 0)))
                { mapSensorMenuItem.IsVisible = false; }
                else
                {
                    // A sensor entry is hidden only when its limit Min equals Max and that shared
                    // value is 255 or 0. For example, Min=Max=255 and Min=Max=0 both hide it.
                    // Min=0, Max=2 and Min=Max=1 both reach this branch and show it. The icon then
                    // follows the setup mode: any value above 0 gives icon_done, and 0 gives
                    // icon_close.
                    mapSensorMenuItem.IsVisible = true;
                    if (App.SharedConnectedDevice.SetupTableData.MapSensorMode > 0) { mapSensorMenuItemIcon.Source = "icon_done.png"; } else { mapSensorMenuItemIcon.Source = "icon_close.png"; }
                }

                // Uses the same limit rule as the MAP block. Here, hiding the sensor entry also
                // hides its graph entry, so the graph can't stay visible once the sensor entry is
                // gone.
                if ((App.SharedConnectedDevice.LimitTableData.TPSSensorModeMin == App.SharedConnectedDevice.LimitTableData.TPSSensorModeMax && (App.SharedConnectedDevice.LimitTableData.TPSSensorModeMin == 255 || App.SharedConnectedDevice.LimitTableData.TPSSensorModeMin == 0)))
                {
                    tpsSensorMenuItem.IsVisible = false;
                    tpsGraphMenuItem.IsVisible = false;
                }
                else
                {
                    tpsSensorMenuItem.IsVisible = true;
                    // The TPS graph is shown only for TPS mode 3. When the mode is 0, the graph
                    // entry is hidden.
                    if (App.SharedConnectedDevice.SetupTableData.TPSSensorMode > 0) {
                        tpsSensorMenuItemIcon.Source = "icon_done.png";
                        // TPS modes 1, 2 and 4 still mark the sensor done but hide the graph. The
                        // graph depends on the exact value 3, not on a threshold.
                        if (App.SharedConnectedDevice.SetupTableData.TPSSensorMode == 3) { tpsGraphMenuItem.IsVisible = true; } else { tpsGraphMenuItem.IsVisible = false; }
                    }
                    else { 
                        tpsSensorMenuItemIcon.Source = "icon_close.png";
                        tpsGraphMenuItem.IsVisible = false;
                    }
                }

                // The altitude entry uses the AltitudeSelectionType limit pair under the same
                // Min-equals-Max rule. Its icon follows the setup value being above 0.
                if ((App.SharedConnectedDevice.LimitTableData.AltitudeSelectionTypeMin == App.SharedConnectedDevice.LimitTableData.AltitudeSelectionTypeMax && (App.SharedConnectedDevice.LimitTableData.AltitudeSelectionTypeMin == 255 || App.SharedConnectedDevice.LimitTableData.AltitudeSelectionTypeMin == 0)))
                { altitudeSensorMenuItem.IsVisible = false; }
                else
                {
                    altitudeSensorMenuItem.IsVisible = true;
                    if (App.SharedConnectedDevice.SetupTableData.AltitudeSelectionType > 0) { altitudeSensorMenuItemIcon.Source = "icon_done.png"; } else { altitudeSensorMenuItemIcon.Source = "icon_close.png"; }
                }

                // Unlike TPS, any water mode above 0 shows both water graphs. Both graphs are
                // hidden together in two cases: when the sensor entry is hidden, and when the mode
                // is 0.
                if ((App.SharedConnectedDevice.LimitTableData.WaterTempSensorModeMin == App.SharedConnectedDevice.LimitTableData.WaterTempSensorModeMax && (App.SharedConnectedDevice.LimitTableData.WaterTempSensorModeMin == 255 || App.SharedConnectedDevice.LimitTableData.WaterTempSensorModeMin == 0)))
                {
                    waterSensorMenuItem.IsVisible = false;
                    waterTempGraphMenuItem.IsVisible = false;
                    waterTempCompGraphMenuItem.IsVisible = false;
                }
                else
                {
                    waterSensorMenuItem.IsVisible = true;
                    // For example, WaterTempSensorMode 1 gives icon_done plus both the water
                    // temperature graph and the compensation graph.
                    if (App.SharedConnectedDevice.SetupTableData.WaterTempSensorMode > 0) {
                        waterSensorMenuItemIcon.Source = "icon_done.png";
                        waterTempGraphMenuItem.IsVisible = true;
                        waterTempCompGraphMenuItem.IsVisible = true;
                    }
                    else {
                        waterSensorMenuItemIcon.Source = "icon_close.png";
                        waterTempGraphMenuItem.IsVisible = false;
                        waterTempCompGraphMenuItem.IsVisible = false;
                    }
                }

                // The air sensor follows the water pattern with a single graph. Hiding the sensor
                // or a mode of 0 hides the graph, and any mode above 0 shows it.
                if ((App.SharedConnectedDevice.LimitTableData.AirTempSensorModeMin == App.SharedConnectedDevice.LimitTableData.AirTempSensorModeMax && (App.SharedConnectedDevice.LimitTableData.AirTempSensorModeMin == 255 || App.SharedConnectedDevice.LimitTableData.AirTempSensorModeMin == 0)))
                {
                    airSensorMenuItem.IsVisible = false;
                    airGraphMenuItem.IsVisible = false;
                }
                else
                {
                    airSensorMenuItem.IsVisible = true;
                    if (App.SharedConnectedDevice.SetupTableData.AirTempSensorMode > 0) {
                        airSensorMenuItemIcon.Source = "icon_done.png";
                        airGraphMenuItem.IsVisible = true;
                    }
                    else { 
                        airSensorMenuItemIcon.Source = "icon_close.png";
                        airGraphMenuItem.IsVisible = false;
                    }
                }

                // The battery entry uses the same limit rule. Hiding the sensor entry also hides
                // the charge voltage graph.
                if ((App.SharedConnectedDevice.LimitTableData.BatterySensorModeMin == App.SharedConnectedDevice.LimitTableData.BatterySensorModeMax && (App.SharedConnectedDevice.LimitTableData.BatterySensorModeMin == 255 || App.SharedConnectedDevice.LimitTableData.BatterySensorModeMin == 0)))
                {
                    batterySensorMenuItem.IsVisible = false;
                    chargeVoltageGraphMenuItem.IsVisible = false;
                }
                else
                {
                    batterySensorMenuItem.IsVisible = true;
                    if (App.SharedConnectedDevice.SetupTableData.BatterySensorMode > 0) {
                        batterySensorMenuItemIcon.Source = "icon_done.png";
                        // The charge voltage graph needs a mode above 1. Mode 1 gives the done
                        // icon with no graph, and mode 2 or higher shows both.
                        if (App.SharedConnectedDevice.SetupTableData.BatterySensorMode > 1) { chargeVoltageGraphMenuItem.IsVisible = true; } else { chargeVoltageGraphMenuItem.IsVisible = false; }

                    }
                    else {
                        batterySensorMenuItemIcon.Source = "icon_close.png";
                        chargeVoltageGraphMenuItem.IsVisible = false;
                    }
                }

                // Four items depend on the lambda limits: the sensor entry, two target-volts
                // graphs and the lambda feature entry. All four are hidden together when the limit
                // pair matches the hide rule.
                if ((App.SharedConnectedDevice.LimitTableData.LambdaSensorModeMin == App.SharedConnectedDevice.LimitTableData.LambdaSensorModeMax && (App.SharedConnectedDevice.LimitTableData.LambdaSensorModeMin == 255 || App.SharedConnectedDevice.LimitTableData.LambdaSensorModeMin == 0)))
                {
                    lambdaSensorMenuItem.IsVisible = false;
                    lambdaTargetVoltsManGraphMenuItem.IsVisible = false;
                    lambdaTargetVoltsRPMGraphMenuItem.IsVisible = false;
                    lambdaFeatureMenuItem.IsVisible = false;
                }
                else
                {
                    lambdaSensorMenuItem.IsVisible = true;
                    // The lambda feature entry needs a mode above 0, while the two target-volts
                    // graphs need a mode above 1. For example, mode 1 shows the feature with
                    // icon_done but hides both graphs, and mode 2 shows all three.
                    if (App.SharedConnectedDevice.SetupTableData.LambdaSensorMode > 0) {
                        lambdaFeatureMenuItem.IsVisible = true;
                        lambdaSensorMenuItemIcon.Source = "icon_done.png";
                        if (App.SharedConnectedDevice.SetupTableData.LambdaSensorMode > 1)
                        {
                            lambdaTargetVoltsManGraphMenuItem.IsVisible = true;
                            lambdaTargetVoltsRPMGraphMenuItem.IsVisible = true;
                        }
                        else
                        {
                            lambdaTargetVoltsManGraphMenuItem.IsVisible = false;
                            lambdaTargetVoltsRPMGraphMenuItem.IsVisible = false;
                        }
                    }
                    else {
                        lambdaFeatureMenuItem.IsVisible = false;
                        lambdaSensorMenuItemIcon.Source = "icon_close.png";
                        lambdaTargetVoltsManGraphMenuItem.IsVisible = false;
                        lambdaTargetVoltsRPMGraphMenuItem.IsVisible = false;
                    }
                }

                // The POT entry uses the POTSelectionType limit pair with the same rule. Its icon
                // follows the setup value being above 0.
                if ((App.SharedConnectedDevice.LimitTableData.POTSelectionTypeMin == App.SharedConnectedDevice.LimitTableData.POTSelectionTypeMax && (App.SharedConnectedDevice.LimitTableData.POTSelectionTypeMin == 255 || App.SharedConnectedDevice.LimitTableData.POTSelectionTypeMin == 0)))
                { potSensorMenuItem.IsVisible = false; }
                else
                {
                    potSensorMenuItem.IsVisible = true;
                    if (App.SharedConnectedDevice.SetupTableData.POTSelectionType > 0) { potSensorMenuItemIcon.Source = "icon_done.png"; } else { potSensorMenuItemIcon.Source = "icon_close.png"; }
                }

                // Fuel pressure controls four items, including the fuel pump control feature in
                // the features group. So this sensor section also decides a feature entry's
                // visibility.
                if ((App.SharedConnectedDevice.LimitTableData.FuelPressureModeMin == App.SharedConnectedDevice.LimitTableData.FuelPressureModeMax && (App.SharedConnectedDevice.LimitTableData.FuelPressureModeMin == 255 || App.SharedConnectedDevice.LimitTableData.FuelPressureModeMin == 0)))
                {
                    fuelpressureSensorMenuItem.IsVisible = false;
                    fuelPressureGraphMenuItem.IsVisible = false;
                    fuelSetpointGraphMenuItem.IsVisible = false;
                    fuelPumpControlFeatureMenuItem.IsVisible = false;
                }
                else
                {
                    fuelpressureSensorMenuItem.IsVisible = true;
                    // This follows the lambda thresholds. The pump control feature and icon_done
                    // need a mode above 0, and the pressure and setpoint graphs need a mode above
                    // 1. For example, mode 1 shows the feature but neither graph.
                    if (App.SharedConnectedDevice.SetupTableData.FuelPressureMode > 0) {
                        fuelPumpControlFeatureMenuItem.IsVisible = true;
                        fuelpressureSensorMenuItemIcon.Source = "icon_done.png";
                        if (App.SharedConnectedDevice.SetupTableData.FuelPressureMode > 1)
                        {
                            fuelPressureGraphMenuItem.IsVisible = true;
                            fuelSetpointGraphMenuItem.IsVisible = true;
                        }
                        else { 
                            fuelPressureGraphMenuItem.IsVisible = false;
                            fuelSetpointGraphMenuItem.IsVisible = false;
                        }
                    }
                    else {
                        fuelpressureSensorMenuItemIcon.Source = "icon_close.png";
                        fuelPressureGraphMenuItem.IsVisible = false;
                        fuelSetpointGraphMenuItem.IsVisible = false;
                        fuelPumpControlFeatureMenuItem.IsVisible = false;
                    }
                }

                // The crank TDC entry follows the plain sensor pattern: the limit rule decides
                // visibility and a mode above 0 decides the icon.
                if ((App.SharedConnectedDevice.LimitTableData.CrankTDCSensorModeMin == App.SharedConnectedDevice.LimitTableData.CrankTDCSensorModeMax && (App.SharedConnectedDevice.LimitTableData.CrankTDCSensorModeMin == 255 || App.SharedConnectedDevice.LimitTableData.CrankTDCSensorModeMin == 0)))
                { crankTDCSensorMenuItem.IsVisible = false; }
                else
                {
                    crankTDCSensorMenuItem.IsVisible = true;
                    if (App.SharedConnectedDevice.SetupTableData.CrankTDCSensorMode > 0) { crankTDCSensorMenuItemIcon.Source = "icon_done.png"; } else { crankTDCSensorMenuItemIcon.Source = "icon_close.png"; }
                }

                // The cam home entry follows the same plain pattern using the CamHomeSensorMode
                // limit pair.
                if ((App.SharedConnectedDevice.LimitTableData.CamHomeSensorModeMin == App.SharedConnectedDevice.LimitTableData.CamHomeSensorModeMax && (App.SharedConnectedDevice.LimitTableData.CamHomeSensorModeMin == 255 || App.SharedConnectedDevice.LimitTableData.CamHomeSensorModeMin == 0)))
                { camHomeSensorMenuItem.IsVisible = false; }
                else
                {
                    camHomeSensorMenuItem.IsVisible = true;
                    if (App.SharedConnectedDevice.SetupTableData.CamHomeSensorMode > 0) { camHomeSensorMenuItemIcon.Source = "icon_done.png"; } else { camHomeSensorMenuItemIcon.Source = "icon_close.png"; }
                }

                // The Cam1 and Cam2 sensor entries are set here and again in the cam matrix
                // section, using the same limit test. The later section rewrites only the hidden
                // case, so the two conditions must change together.
                if ((App.SharedConnectedDevice.LimitTableData.Cam1LevelInputModeMin == App.SharedConnectedDevice.LimitTableData.Cam1LevelInputModeMax && (App.SharedConnectedDevice.LimitTableData.Cam1LevelInputModeMin == 255 || App.SharedConnectedDevice.LimitTableData.Cam1LevelInputModeMin == 0)))
                { cam1SensorMenuItem.IsVisible = false; }
                else
                {
                    cam1SensorMenuItem.IsVisible = true;
                    if (App.SharedConnectedDevice.SetupTableData.Cam1LevelInputMode > 0) { cam1SensorMenuItemIcon.Source = "icon_done.png"; } else { cam1SensorMenuItemIcon.Source = "icon_close.png"; }
                }

                // Cam2 mirrors Cam1 using its own level input mode limits and setup value.
                if ((App.SharedConnectedDevice.LimitTableData.Cam2LevelInputModeMin == App.SharedConnectedDevice.LimitTableData.Cam2LevelInputModeMax && (App.SharedConnectedDevice.LimitTableData.Cam2LevelInputModeMin == 255 || App.SharedConnectedDevice.LimitTableData.Cam2LevelInputModeMin == 0)))
                { cam2SensorMenuItem.IsVisible = false; }
                else
                {
                    cam2SensorMenuItem.IsVisible = true;
                    if (App.SharedConnectedDevice.SetupTableData.Cam2LevelInputMode > 0) { cam2SensorMenuItemIcon.Source = "icon_done.png"; } else { cam2SensorMenuItemIcon.Source = "icon_close.png"; }
                }

                if ((App.SharedConnectedDevice.LimitTableData.DualMapSwitchMin == App.SharedConnectedDevice.LimitTableData.DualMapSwitchMax && (App.SharedConnectedDevice.LimitTableData.DualMapSwitchMin == 255 || App.SharedConnectedDevice.LimitTableData.DualMapSwitchMin == 0)))
                { dualMapSwitchSensorMenuItem.IsVisible = false; }
                else
                {
                    dualMapSwitchSensorMenuItem.IsVisible = true;
                    // The dual map icon uses an exact match instead of "above 0". DualMapSwitch 1
                    // gives icon_done, while 0 or 2 both give icon_close.
                    if (App.SharedConnectedDevice.SetupTableData.DualMapSwitch == 1) { dualMapSwitchSensorMenuItemIcon.Source = "icon_done.png"; } else { dualMapSwitchSensorMenuItemIcon.Source = "icon_close.png"; }
                }

                // This uses a different test from the sensor entries. It hides only when both
                // limits are 255, or when the setup InjectionType is 0. Min=Max=0 with
                // InjectionType 1 therefore still shows the item, and so does Min=3, Max=255.
                if ((App.SharedConnectedDevice.LimitTableData.InjectionTypeMin == 255 && App.SharedConnectedDevice.LimitTableData.InjectionTypeMax == 255) || App.SharedConnectedDevice.SetupTableData.InjectionType == 0)
                {
                    fuelStartACCTimingMenuItem.IsVisible = false;
                }
                else
                {
                    fuelStartACCTimingMenuItem.IsVisible = true;
                }

                //Features
                if ((App.SharedConnectedDevice.LimitTableData.AntiLagMin == App.SharedConnectedDevice.LimitTableData.AntiLagMax && (App.SharedConnectedDevice.LimitTableData.AntiLagMin == 255 || App.SharedConnectedDevice.LimitTableData.AntiLagMin == 0)))
                {
                    // Feature entries use only the limit rule and do not read the setup table. The
                    // anti-lag entry is visible whenever its limits allow it, whatever the current
                    // setup value.
                    antiLagMenuItem.IsVisible = false;
                }
                else
                {
                    antiLagMenuItem.IsVisible = true;
                }


                // The flat shift entry is decided by the FlatShiftDelay limit pair alone, under
                // the same Min-equals-Max rule.
                if ((App.SharedConnectedDevice.LimitTableData.FlatShiftDelayMin == App.SharedConnectedDevice.LimitTableData.FlatShiftDelayMax && (App.SharedConnectedDevice.LimitTableData.FlatShiftDelayMin == 255 || App.SharedConnectedDevice.LimitTableData.FlatShiftDelayMin == 0)))
                {
                    flatShiftMenuItem.IsVisible = false;
                }
                else
                {
                    flatShiftMenuItem.IsVisible = true;
                }

                // The first branch applies only when all nine VVTI limit pairs are 255/255 and all
                // three pin indices are 0. The nine pairs are RPM high, RPM low and TPS for cam1,
                // cam2 and intake. A single different limit or a nonzero pin sends the check on to
                // the second branch.
                if (App.SharedConnectedDevice.LimitTableData.VVTICam1RPMHighMin == 255 && App.SharedConnectedDevice.LimitTableData.VVTICam1RPMHighMax == 255
                    && App.SharedConnectedDevice.LimitTableData.VVTICam1RPMLowMin == 255 && App.SharedConnectedDevice.LimitTableData.VVTICam1RPMLowMax == 255
                        && App.SharedConnectedDevice.LimitTableData.VVTICam1TPSMin == 255 && App.SharedConnectedDevice.LimitTableData.VVTICam1TPSMax == 255
                            && App.SharedConnectedDevice.SetupTableData.Cam1PinIndex == 0
                                && App.SharedConnectedDevice.LimitTableData.VVTICam2RPMHighMin == 255 && App.SharedConnectedDevice.LimitTableData.VVTICam2RPMHighMax == 255
                                    && App.SharedConnectedDevice.LimitTableData.VVTICam2RPMLowMin == 255 && App.SharedConnectedDevice.LimitTableData.VVTICam2RPMLowMax == 255
                                        && App.SharedConnectedDevice.LimitTableData.VVTICam2TPSMin == 255 && App.SharedConnectedDevice.LimitTableData.VVTICam2TPSMax == 255
                                            && App.SharedConnectedDevice.SetupTableData.Cam2PinIndex == 0
                                                && App.SharedConnectedDevice.LimitTableData.VVTIIntakeRPMHighMin == 255 && App.SharedConnectedDevice.LimitTableData.VVTIIntakeRPMHighMax == 255
                                                    && App.SharedConnectedDevice.LimitTableData.VVTIIntakeRPMLowMin == 255 && App.SharedConnectedDevice.LimitTableData.VVTIIntakeRPMLowMax == 255
                                                        && App.SharedConnectedDevice.LimitTableData.VVTIIntakeTPSMin == 255 && App.SharedConnectedDevice.LimitTableData.VVTIIntakeTPSMax == 255
                                                            && App.SharedConnectedDevice.SetupTableData.IntakeFlapPinIndex == 0)
                {
                    camControlFeatureTreeViewItem.IsVisible = false;
                }
                else if (App.SharedConnectedDevice.SetupTableData.Cam1LevelInputMode == 0
                            && App.SharedConnectedDevice.SetupTableData.Cam2LevelInputMode == 0
                                && App.SharedConnectedDevice.LimitTableData.VVTIIntakeTPSMin == 255 && App.SharedConnectedDevice.LimitTableData.VVTIIntakeTPSMax == 255)
                {
                    // The second branch hides the entry when both cam level input modes are 0 and
                    // the intake TPS limits are 255/255, even if other VVTI limits are set. For
                    // example, Cam1LevelInputMode 1 skips this branch and shows the entry.
                    camControlFeatureTreeViewItem.IsVisible = false;
                }
                else
                {
                    camControlFeatureTreeViewItem.IsVisible = true;
                }

                //Graphs
				if ((App.SharedConnectedDevice.LimitTableData.EngineTypeMin == 255 && App.SharedConnectedDevice.LimitTableData.EngineTypeMax == 255))
				{
					// Graph entries here test only whether both limits are 255. Unlike the sensor
					// entries, Min=Max=0 does not hide them.
					trailingDegreesGraphMenuItem.IsVisible = false;
				}
				else
				{
					// The trailing degrees graph needs EngineType to be exactly 1. Any other
					// engine type hides it even when the limits allow it.
					if(App.SharedConnectedDevice.SetupTableData.EngineType == 1)
						trailingDegreesGraphMenuItem.IsVisible = true;
					else
						trailingDegreesGraphMenuItem.IsVisible = false;
				}

				// The injection degrees graph is hidden when both InjectionSyncTooth limits are
				// 255.
				if ((App.SharedConnectedDevice.LimitTableData.InjectionSyncToothMin == 255 && App.SharedConnectedDevice.LimitTableData.InjectionSyncToothMax == 255))
				{
					injectionDegreesGraphMenuItem.IsVisible = false;
				}
				else
				{
					// The test runs the other way from most checks: a sync tooth of 0 shows the
					// graph, and any nonzero value hides it.
					if(App.SharedConnectedDevice.SetupTableData.InjectionSyncTooth == 0)
						injectionDegreesGraphMenuItem.IsVisible = true;
					else
						injectionDegreesGraphMenuItem.IsVisible = false;
				}

                //Control mode
                if ((App.SharedConnectedDevice.LimitTableData.TimeTuningModeMin == 255 && App.SharedConnectedDevice.LimitTableData.TimeTuningModeMax == 255))
                {
                    // When both timing mode limits are 255, all three timing entries are hidden
                    // regardless of the setup value.
                    timingMatrixMenuItem.IsVisible = false;
                    dynamicTimingGraphMenuItem.IsVisible = false;
                    cruiseTimingGraphMenuItem.IsVisible = false;
                }
                else
                {
                    // Modes 0 and 1 show both graphs without the matrix. Mode 2 shows all three.
                    // Modes 3 and 4 show the matrix in place of the dynamic graph. The cruise
                    // graph is visible in every listed mode. A mode above 4 matches no case and
                    // leaves all three items as they were.
                    switch (App.SharedConnectedDevice.SetupTableData.TimeTuningMode)
                    {
                        case 0:
                            timingMatrixMenuItem.IsVisible = false;
                            dynamicTimingGraphMenuItem.IsVisible = true;
                            cruiseTimingGraphMenuItem.IsVisible = true;
                            break;
                        case 1:
                            timingMatrixMenuItem.IsVisible = false;
                            dynamicTimingGraphMenuItem.IsVisible = true;
                            cruiseTimingGraphMenuItem.IsVisible = true;
                            break;
                        case 2:
                            timingMatrixMenuItem.IsVisible = true;
                            dynamicTimingGraphMenuItem.IsVisible = true;
                            cruiseTimingGraphMenuItem.IsVisible = true;
                            break;
                        case 3:
                            timingMatrixMenuItem.IsVisible = true;
                            dynamicTimingGraphMenuItem.IsVisible = false;
                            cruiseTimingGraphMenuItem.IsVisible = true;
                            break;
                        case 4:
                            timingMatrixMenuItem.IsVisible = true;
                            dynamicTimingGraphMenuItem.IsVisible = false;
                            cruiseTimingGraphMenuItem.IsVisible = true;
                            break;
                    }
                }


                if ((App.SharedConnectedDevice.LimitTableData.FuelTuningModeMin == 255 && App.SharedConnectedDevice.LimitTableData.FuelTuningModeMax == 255))
                {
                    // When both fuel mode limits are 255, the matrix and both fuel graphs are
                    // hidden.
                    fuelMatrixMenuItem.IsVisible = false;
                    fuelLoadGraphMenuItem.IsVisible = false;
                    fuelGraphMenuItem.IsVisible = false;
                }
                else
                {
                    // Modes 0 and 1 show both graphs without the matrix, and mode 4 shows the
                    // matrix with the load graph. Modes 2 and 3 show the matrix and show the load
                    // graph only when MicroFuelingType is 2; otherwise both graphs are hidden.
                    // There is no default, so unlisted modes leave these items unchanged.
                    switch (App.SharedConnectedDevice.SetupTableData.FuelTuningMode)
                    {
                        case 0:
                            fuelMatrixMenuItem.IsVisible = false;
                            fuelLoadGraphMenuItem.IsVisible = true;
                            fuelGraphMenuItem.IsVisible = true;
                            break;
                        case 1:
                            fuelMatrixMenuItem.IsVisible = false;
                            fuelLoadGraphMenuItem.IsVisible = true;
                            fuelGraphMenuItem.IsVisible = true;
                            break;
                        case 2:
                            fuelMatrixMenuItem.IsVisible = true;

                            // For example, FuelTuningMode 2 with MicroFuelingType 1 leaves only
                            // the fuel matrix visible.
                            if (App.SharedConnectedDevice.SetupTableData.MicroFuelingType == 2)
                            {
                                fuelLoadGraphMenuItem.IsVisible = true;
                                fuelGraphMenuItem.IsVisible = false;
                            }
                            else { 
                                fuelLoadGraphMenuItem.IsVisible = false;
                                fuelGraphMenuItem.IsVisible = false;
                            }
                            break;
                        case 3:
                            fuelMatrixMenuItem.IsVisible = true;

                            // Mode 3 repeats the mode 2 logic exactly, including the
                            // MicroFuelingType check.
                            if (App.SharedConnectedDevice.SetupTableData.MicroFuelingType == 2)
                            {
                                fuelLoadGraphMenuItem.IsVisible = true;
                                fuelGraphMenuItem.IsVisible = false;
                            }
                            else { 
                                fuelLoadGraphMenuItem.IsVisible = false;
                                fuelGraphMenuItem.IsVisible = false;
                            }
                            break;
                        case 4:
                            fuelMatrixMenuItem.IsVisible = true;
                            fuelLoadGraphMenuItem.IsVisible = true;
                            fuelGraphMenuItem.IsVisible = false;
                            break;
                    }
                }

                // This repeats the Cam1 limit test from the sensor section. In the hidden case it
                // hides the sensor entry again together with the intake matrix. In the shown case
                // it leaves the sensor entry as the earlier section set it.
                if ((App.SharedConnectedDevice.LimitTableData.Cam1LevelInputModeMin == App.SharedConnectedDevice.LimitTableData.Cam1LevelInputModeMax && (App.SharedConnectedDevice.LimitTableData.Cam1LevelInputModeMin == 255 || App.SharedConnectedDevice.LimitTableData.Cam1LevelInputModeMin == 0)))
                {
                    cam1SensorMenuItem.IsVisible = false;
                    camIntakeMatrixMenuItem.IsVisible = false;
                }
                else
                {
                    // When both CamIntakeType limits are 255, the intake matrix is hidden even
                    // though the Cam1 sensor entry may be visible.
                    if (App.SharedConnectedDevice.LimitTableData.CamIntakeTypeMin == 255 && App.SharedConnectedDevice.LimitTableData.CamIntakeTypeMax == 255)
                    {
                        camIntakeMatrixMenuItem.IsVisible = false;
                    }
                    else
                    {
                        // Types 1 and 2 show the matrix. There is no default, so a type above 2
                        // leaves the previous visibility in place.
                        switch (App.SharedConnectedDevice.SetupTableData.CamIntakeType)
                        {
                            case 0: //Off
                                camIntakeMatrixMenuItem.IsVisible = false;
                                break;
                            case 1:
                            case 2:
                                camIntakeMatrixMenuItem.IsVisible = true;
                                break;
                        }
                    }
                }

                // The exhaust section mirrors the intake one, using the Cam2 limit test. In the
                // hidden case it hides the Cam2 sensor entry again together with the exhaust
                // matrix.
                if ((App.SharedConnectedDevice.LimitTableData.Cam2LevelInputModeMin == App.SharedConnectedDevice.LimitTableData.Cam2LevelInputModeMax && (App.SharedConnectedDevice.LimitTableData.Cam2LevelInputModeMin == 255 || App.SharedConnectedDevice.LimitTableData.Cam2LevelInputModeMin == 0)))
                {
                    cam2SensorMenuItem.IsVisible = false;
                    camExhaustMatrixMenuItem.IsVisible = false;
                }
                else
                {
                    // When both CamExhaustType limits are 255, the exhaust matrix is hidden even
                    // when the Cam2 sensor entry is shown.
                    if (App.SharedConnectedDevice.LimitTableData.CamExhaustTypeMin == 255 && App.SharedConnectedDevice.LimitTableData.CamExhaustTypeMax == 255)
                    {
                        camExhaustMatrixMenuItem.IsVisible = false;
                    }
                    else
                    {
                        // Types 1 and 2 show the exhaust matrix, and any unlisted type keeps the
                        // earlier state.
                        switch (App.SharedConnectedDevice.SetupTableData.CamExhaustType)
                        {
                            case 0: //Off
                                camExhaustMatrixMenuItem.IsVisible = false;
                                break;
                            case 1:
                            case 2:
                                camExhaustMatrixMenuItem.IsVisible = true;
                                break;
                        }
                    }
                }

                // This runs only after every visibility above has been set without an exception.
                // Any step that throws skips it.
                SetupMatrixUI();

            }
            catch (System.Exception ex)
            {
                // The exception is reported and swallowed, so the caller returns normally. Items
                // after the failing step keep the visibility from an earlier call.
                Crashes.TrackError(ex);
            }
        }
    }
}
