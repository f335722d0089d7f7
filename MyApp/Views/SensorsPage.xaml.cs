/*
 * Fills the sensors page from the connected device. Each setting takes a Min and Max pair from
 * App.SharedConnectedDevice.LimitTableData and its current value from SetupTableData. When Min and
 * Max are both 255 the control is hidden, equal Min and Max lock it, and other ranges narrow
 * picker choices, bound numeric controls or leave a control editable. Most sensor sections end by
 * calling a layout method. The home teeth section reads the visibility set by the cam home section
 * before it, so the section order matters. One try block wraps it all; an exception goes to
 * Crashes.TrackError and loadCompleted is not set.
 */
using Microsoft.AppCenter.Crashes;
using MyApp.Helpers;
using MyApp.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace MyApp.Views
{
    public partial class SensorsPage : ContentPage
    {
        #region Load Form Data

        /// <summary>
        /// Works through the page top to bottom, reading every value from App.SharedConnectedDevice
        /// and writing it into the page's controls. Checked states of the listed sensor checkboxes
        /// are cleared at the start, but visibility and enabled states are not. A second call after
        /// the limits change can therefore keep controls hidden or disabled by the first call
        /// wherever a branch does not set them again.
        /// </summary>
        public void buildPage()
        {
            // A single try covers the whole build. An exception in any section, such as list[0] on
            // a picker list the limits have emptied, stops every later section, and the method
            // returns with the page partly filled.
            try
            {
                // These sensor checkboxes start unchecked because each switch below sets IsChecked
                // only when the stored mode matches one of its cases. A stored mode outside those
                // cases leaves the box unchecked instead of keeping a state from an earlier build.
                activeSensorsTPSCheckBox.IsChecked = false;
                activeSensorsTPSShowGraphCheckbox.IsChecked = false;
                activeSensorsMapCheckBox.IsChecked = false;
                activeSensorsMapFilteredCheckbox.IsChecked = false;
                activeSensorsAltitudeCompensateCheckbox.IsChecked = false;
                activeSensorsMapAltitudeSwopCheckBox.IsChecked = false;
                activeSensorsWaterTempCheckBox.IsChecked = false;
                activeSensorsAirTempCheckBox.IsChecked = false;
                activeSensorsFuelPressureCheckBox.IsChecked = false;
                activeSensorsFuelPressureShowGraphCheckBox.IsChecked = false;
                activeSensorsBatteryCheckBox.IsChecked = false;
                activeSensorsBatteryShowGraphCheckBox.IsChecked = false;
                activeSensorsLambdaCheckBox.IsChecked = false;
                activeSensorsLambdaShowGraphCheckBox.IsChecked = false;
                activeSensorsTuningPotCheckBox.IsChecked = false;
                activeSensorsTriggerCheckBox.IsChecked = false;
                activeSensorsTriggerTestCheckBox.IsChecked = false;
                activeSensorsHomeCheckBox.IsChecked = false;
                activeSensorsCam1CheckBox.IsChecked = false;
                activeSensorsCam2CheckBox.IsChecked = false;

                #region IdleControl

                // When both limits are 255 the device offers no choice for this sensor. Only the
                // main TPS checkbox is hidden; the graph checkbox and button keep the visibility
                // they already have.
                if ((App.SharedConnectedDevice.LimitTableData.TPSSensorModeMin == 255) && (App.SharedConnectedDevice.LimitTableData.TPSSensorModeMax == 255))
                {
                    activeSensorsTPSCheckBox.IsVisible = false;
                }
                else if ((App.SharedConnectedDevice.LimitTableData.TPSSensorModeMin == App.SharedConnectedDevice.LimitTableData.TPSSensorModeMax)
                     && (App.SharedConnectedDevice.LimitTableData.TPSSensorModeMin == 0))
                {
                    // When both limits are 0 the sensor is pinned off. The checkbox stays
                    // unchecked from the reset and is disabled, and the graph checkbox and button
                    // are hidden. This branch also hides idleControlGroupBox, and the idle section
                    // further down only ever hides that box, so it stays hidden for the rest of
                    // this method.
                    activeSensorsTPSCheckBox.IsEnabled = false;
                    idleControlGroupBox.IsVisible = false;
                    activeSensorsTPSButton.IsVisible = false;
                    activeSensorsTPSShowGraphCheckbox.IsVisible = false;
                }
                else
                {
                    // The stored TPS mode decides what the user sees. Either active mode ticks the
                    // main checkbox, and only ActiveUsedShowGraph ticks the graph checkbox. The
                    // graph checkbox and button are shown only while the sensor is active. A
                    // stored mode matching no case leaves the reset checked states and the current
                    // visibility in place.
                    switch (App.SharedConnectedDevice.SetupTableData.TPSSensorMode)
                    {
                        // Inactive sensor: nothing below it applies, so the graph checkbox is
                        // unticked and hidden along with the button.
                        case (int)SensorUIType.NotUsed:
                            {
                                activeSensorsTPSCheckBox.IsChecked = false;
                                activeSensorsTPSShowGraphCheckbox.IsChecked = false;
                                activeSensorsTPSShowGraphCheckbox.IsVisible = false;
                                activeSensorsTPSButton.IsVisible = false;
                                break;
                            }
                        // Active without graph: the graph checkbox is offered unticked, so the
                        // user can still turn the graph on.
                        case (int)SensorUIType.ActiveUsed:
                            {
                                activeSensorsTPSCheckBox.IsChecked = true;
                                activeSensorsTPSShowGraphCheckbox.IsChecked = false;
                                activeSensorsTPSShowGraphCheckbox.IsVisible = true;
                                activeSensorsTPSButton.IsVisible = true;
                                break;
                            }
                        // Active with graph: both checkboxes are ticked and the button is shown.
                        case (int)SensorUIType.ActiveUsedShowGraph:
                            {
                                activeSensorsTPSCheckBox.IsChecked = true;
                                activeSensorsTPSShowGraphCheckbox.IsChecked = true;
                                activeSensorsTPSShowGraphCheckbox.IsVisible = true;
                                activeSensorsTPSButton.IsVisible = true;
                                break;
                            }
                    }

                    // Equal limits mean the device fixes the mode, so every case below disables
                    // the main checkbox. The fixed value decides whether the graph checkbox and
                    // button stay usable. For example, a fixed ActiveUsed keeps the button enabled
                    // but locks the graph checkbox.
                    if (App.SharedConnectedDevice.LimitTableData.TPSSensorModeMin == App.SharedConnectedDevice.LimitTableData.TPSSensorModeMax)
                    {
                        switch (App.SharedConnectedDevice.LimitTableData.TPSSensorModeMin)
                        {
                            // Fixed off: all three TPS controls are locked.
                            case (int)SensorUIType.NotUsed:
                                {
                                    activeSensorsTPSCheckBox.IsEnabled = false;
                                    activeSensorsTPSShowGraphCheckbox.IsEnabled = false;
                                    activeSensorsTPSButton.IsEnabled = false;
                                    break;
                                }
                            case (int)SensorUIType.ActiveUsed:
                                {
                                    activeSensorsTPSCheckBox.IsEnabled = false;
                                    activeSensorsTPSShowGraphCheckbox.IsEnabled = false;
                                    activeSensorsTPSButton.IsEnabled = true;
                                    break;
                                }
                            // Fixed at ActiveUsedShowGraph: the sensor is on, but the graph
                            // checkbox stays enabled so the graph can still be toggled.
                            case (int)SensorUIType.ActiveUsedShowGraph:
                                {
                                    activeSensorsTPSCheckBox.IsEnabled = false;
                                    activeSensorsTPSShowGraphCheckbox.IsEnabled = true;
                                    activeSensorsTPSButton.IsEnabled = true;
                                    break;
                                }
                        }
                    }
                    else
                    {
                        // With a real range, all three TPS controls are enabled first. The two
                        // checks below then take back only what the range rules out.
                        activeSensorsTPSCheckBox.IsEnabled = true;
                        activeSensorsTPSShowGraphCheckbox.IsEnabled = true;
                        activeSensorsTPSButton.IsEnabled = true;

                        // A range of NotUsed to ActiveUsed allows on and off but no graph, so the
                        // graph checkbox is hidden. A range of ActiveUsed to ActiveUsedShowGraph
                        // does not allow off, so the main checkbox is disabled while the graph
                        // checkbox stays free. Any other range, such as NotUsed to
                        // ActiveUsedShowGraph, keeps all three enabled.
                        if ((App.SharedConnectedDevice.LimitTableData.TPSSensorModeMin == (int)SensorUIType.NotUsed)
                            && (App.SharedConnectedDevice.LimitTableData.TPSSensorModeMax == (int)SensorUIType.ActiveUsed))
                            activeSensorsTPSShowGraphCheckbox.IsVisible = false;
                        else if ((App.SharedConnectedDevice.LimitTableData.TPSSensorModeMin == (int)SensorUIType.ActiveUsed)
                            && (App.SharedConnectedDevice.LimitTableData.TPSSensorModeMax == (int)SensorUIType.ActiveUsedShowGraph))
                            activeSensorsTPSCheckBox.IsEnabled = false;
                    }
                    // Runs only when TPS is configurable, after every TPS control state above has
                    // been set. The 255 branch and the fixed-at-0 branch skip it.
                    SetTpsSensorLayout();
                }

                // MAP repeats the TPS rules, with the filtered checkbox in the place of the graph
                // checkbox. When both limits are 255, only the main MAP checkbox is hidden.
                if ((App.SharedConnectedDevice.LimitTableData.MapSensorModeMin == 255) && (App.SharedConnectedDevice.LimitTableData.MapSensorModeMax == 255))
                {
                    activeSensorsMapCheckBox.IsVisible = false;
                }
                else if ((App.SharedConnectedDevice.LimitTableData.MapSensorModeMin == App.SharedConnectedDevice.LimitTableData.MapSensorModeMax)
                     && (App.SharedConnectedDevice.LimitTableData.MapSensorModeMin == 0))
                {
                    // Fixed at 0: the MAP checkbox is disabled and stays unchecked from the reset,
                    // and the filtered checkbox and button are hidden. No group box is hidden
                    // here.
                    activeSensorsMapCheckBox.IsEnabled = false;
                    activeSensorsMapFilteredCheckbox.IsVisible = false;
                    activeSensorsMapButton.IsVisible = false;
                }
                else
                {
                    // The filtered checkbox is ticked only for ActiveUsedShowGraph and shown for
                    // either active mode. For example, a stored ActiveUsed shows it unticked next
                    // to a visible MAP button.
                    switch (App.SharedConnectedDevice.SetupTableData.MapSensorMode)
                    {
                        // MAP off: the filtered checkbox and button are hidden as well as cleared.
                        case (int)SensorUIType.NotUsed:
                            {
                                activeSensorsMapCheckBox.IsChecked = false;
                                activeSensorsMapFilteredCheckbox.IsChecked = false;
                                activeSensorsMapFilteredCheckbox.IsVisible = false;
                                activeSensorsMapButton.IsVisible = false;
                                break;
                            }
                        case (int)SensorUIType.ActiveUsed:
                            {
                                activeSensorsMapCheckBox.IsChecked = true;
                                activeSensorsMapFilteredCheckbox.IsChecked = false;
                                activeSensorsMapFilteredCheckbox.IsVisible = true;
                                activeSensorsMapButton.IsVisible = true;
                                break;
                            }
                        // Both MAP checkboxes are ticked when the stored mode includes the
                        // filtered level.
                        case (int)SensorUIType.ActiveUsedShowGraph:
                            {
                                activeSensorsMapCheckBox.IsChecked = true;
                                activeSensorsMapFilteredCheckbox.IsChecked = true;
                                activeSensorsMapFilteredCheckbox.IsVisible = true;
                                activeSensorsMapButton.IsVisible = true;
                                break;
                            }
                    }

                    // A fixed MAP mode disables the main checkbox. The filtered checkbox stays
                    // usable only when fixed at ActiveUsedShowGraph, and the button whenever the
                    // fixed mode is an active one.
                    if (App.SharedConnectedDevice.LimitTableData.MapSensorModeMin == App.SharedConnectedDevice.LimitTableData.MapSensorModeMax)
                    {
                        switch (App.SharedConnectedDevice.LimitTableData.MapSensorModeMin)
                        {
                            // Fixed off locks every MAP control.
                            case (int)SensorUIType.NotUsed:
                                {
                                    activeSensorsMapCheckBox.IsEnabled = false;
                                    activeSensorsMapFilteredCheckbox.IsEnabled = false;
                                    activeSensorsMapButton.IsEnabled = false;
                                    break;
                                }
                            // Fixed at ActiveUsed: the button works, but the filtered checkbox
                            // cannot be changed.
                            case (int)SensorUIType.ActiveUsed:
                                {
                                    activeSensorsMapCheckBox.IsEnabled = false;
                                    activeSensorsMapFilteredCheckbox.IsEnabled = false;
                                    activeSensorsMapButton.IsEnabled = true;
                                    break;
                                }
                            case (int)SensorUIType.ActiveUsedShowGraph:
                                {
                                    activeSensorsMapCheckBox.IsEnabled = false;
                                    activeSensorsMapFilteredCheckbox.IsEnabled = true;
                                    activeSensorsMapButton.IsEnabled = true;
                                    break;
                                }
                        }
                    }
                    else
                    {
                        // A real range re-enables the three MAP controls before the range checks
                        // narrow them.
                        activeSensorsMapCheckBox.IsEnabled = true;
                        activeSensorsMapFilteredCheckbox.IsEnabled = true;
                        activeSensorsMapButton.IsEnabled = true;

                        // NotUsed to ActiveUsed leaves no filtered level, so that checkbox is
                        // hidden. ActiveUsed to ActiveUsedShowGraph keeps MAP on, so only the main
                        // checkbox is disabled.
                        if ((App.SharedConnectedDevice.LimitTableData.MapSensorModeMin == (int)SensorUIType.NotUsed)
                            && (App.SharedConnectedDevice.LimitTableData.MapSensorModeMax == (int)SensorUIType.ActiveUsed))
                            activeSensorsMapFilteredCheckbox.IsVisible = false;
                        else if ((App.SharedConnectedDevice.LimitTableData.MapSensorModeMin == (int)SensorUIType.ActiveUsed)
                            && (App.SharedConnectedDevice.LimitTableData.MapSensorModeMax == (int)SensorUIType.ActiveUsedShowGraph))
                            activeSensorsMapCheckBox.IsEnabled = false;
                    }
                    // Applied only for a configurable MAP sensor, once its control states are
                    // final.
                    SetMapSensorLayout();
                }

                // Altitude uses the same limit rules, with the compensate checkbox as its second
                // level. activeSensorsAltitudeCheckBox is not among the boxes cleared at the top,
                // so its checked state comes only from the switch below.
                if ((App.SharedConnectedDevice.LimitTableData.AltitudeSelectionTypeMin == 255) && (App.SharedConnectedDevice.LimitTableData.AltitudeSelectionTypeMax == 255))
                {
                    activeSensorsAltitudeCheckBox.IsVisible = false;
                }
                else if ((App.SharedConnectedDevice.LimitTableData.AltitudeSelectionTypeMin == App.SharedConnectedDevice.LimitTableData.AltitudeSelectionTypeMax)
                     && (App.SharedConnectedDevice.LimitTableData.AltitudeSelectionTypeMin == 0))
                {
                    // Fixed at 0 disables the altitude checkbox and hides the compensate checkbox.
                    // The altitude button is left as it is.
                    activeSensorsAltitudeCheckBox.IsEnabled = false;
                    activeSensorsAltitudeCompensateCheckbox.IsVisible = false;
                }
                else
                {
                    // The stored altitude type ticks the altitude checkbox for either active mode.
                    // Compensate is ticked only for ActiveUsedShowGraph and shown only while
                    // altitude is active.
                    switch (App.SharedConnectedDevice.SetupTableData.AltitudeSelectionType)
                    {
                        // Altitude off: compensate is cleared and hidden, since it has nothing to
                        // act on.
                        case (int)SensorUIType.NotUsed:
                            {
                                activeSensorsAltitudeCheckBox.IsChecked = false;
                                activeSensorsAltitudeCompensateCheckbox.IsChecked = false;
                                activeSensorsAltitudeCompensateCheckbox.IsVisible = false;
                                break;
                            }
                        case (int)SensorUIType.ActiveUsed:
                            {
                                activeSensorsAltitudeCheckBox.IsChecked = true;
                                activeSensorsAltitudeCompensateCheckbox.IsChecked = false;
                                activeSensorsAltitudeCompensateCheckbox.IsVisible = true;
                                break;
                            }
                        case (int)SensorUIType.ActiveUsedShowGraph:
                            {
                                activeSensorsAltitudeCheckBox.IsChecked = true;
                                activeSensorsAltitudeCompensateCheckbox.IsChecked = true;
                                activeSensorsAltitudeCompensateCheckbox.IsVisible = true;
                                break;
                            }
                    }

                    // When the type is fixed, the altitude checkbox is locked. The compensate
                    // checkbox stays usable only for a fixed ActiveUsedShowGraph. None of these
                    // cases sets the altitude button.
                    if (App.SharedConnectedDevice.LimitTableData.AltitudeSelectionTypeMin == App.SharedConnectedDevice.LimitTableData.AltitudeSelectionTypeMax)
                    {
                        switch (App.SharedConnectedDevice.LimitTableData.AltitudeSelectionTypeMin)
                        {
                            case (int)SensorUIType.NotUsed:
                                {
                                    activeSensorsAltitudeCheckBox.IsEnabled = false;
                                    activeSensorsAltitudeCompensateCheckbox.IsEnabled = false;
                                    break;
                                }
                            // A fixed ActiveUsed locks both checkboxes, so compensation keeps the
                            // state the switch above gave it.
                            case (int)SensorUIType.ActiveUsed:
                                {
                                    activeSensorsAltitudeCheckBox.IsEnabled = false;
                                    activeSensorsAltitudeCompensateCheckbox.IsEnabled = false;
                                    break;
                                }
                            // Fixed with compensation: the sensor is on and the compensate
                            // checkbox can still be toggled.
                            case (int)SensorUIType.ActiveUsedShowGraph:
                                {
                                    activeSensorsAltitudeCheckBox.IsEnabled = false;
                                    activeSensorsAltitudeCompensateCheckbox.IsEnabled = true;
                                    break;
                                }
                        }
                    }
                    else
                    {
                        // This is the only branch that sets activeSensorsAltitudeButton; the other
                        // altitude branches leave it in whatever state it already had.
                        activeSensorsAltitudeCheckBox.IsEnabled = true;
                        activeSensorsAltitudeCompensateCheckbox.IsEnabled = true;
                        activeSensorsAltitudeButton.IsEnabled = true;

                        // NotUsed to ActiveUsed hides the compensate checkbox because that level
                        // is out of range. ActiveUsed to ActiveUsedShowGraph disables the altitude
                        // checkbox so the sensor cannot be turned off.
                        if ((App.SharedConnectedDevice.LimitTableData.AltitudeSelectionTypeMin == (int)SensorUIType.NotUsed)
                            && (App.SharedConnectedDevice.LimitTableData.AltitudeSelectionTypeMax == (int)SensorUIType.ActiveUsed))
                            activeSensorsAltitudeCompensateCheckbox.IsVisible = false;
                        else if ((App.SharedConnectedDevice.LimitTableData.AltitudeSelectionTypeMin == (int)SensorUIType.ActiveUsed)
                            && (App.SharedConnectedDevice.LimitTableData.AltitudeSelectionTypeMax == (int)SensorUIType.ActiveUsedShowGraph))
                            activeSensorsAltitudeCheckBox.IsEnabled = false;
                    }
                    // Altitude layout is applied only after its configurable-range handling above.
                    SetAltitudeSensorLayout();
                }

                // The MAP and altitude swap setting is a bool, not a mode, so it has no second
                // level. When both limits are 255 its checkbox is hidden. A fixed 0 disables it
                // and leaves it unchecked from the reset.
                if ((App.SharedConnectedDevice.LimitTableData.MapAltitudeSensorSwopMin == 255) && (App.SharedConnectedDevice.LimitTableData.MapAltitudeSensorSwopMax == 255))
                {
                    activeSensorsMapAltitudeSwopCheckBox.IsVisible = false;
                }
                else if ((App.SharedConnectedDevice.LimitTableData.MapAltitudeSensorSwopMin == App.SharedConnectedDevice.LimitTableData.MapAltitudeSensorSwopMax)
                     && (App.SharedConnectedDevice.LimitTableData.MapAltitudeSensorSwopMin == 0))
                {
                    activeSensorsMapAltitudeSwopCheckBox.IsEnabled = false;
                }
                else
                {
                    // The checkbox follows the stored flag directly: false unticks it and true
                    // ticks it.
                    if (App.SharedConnectedDevice.SetupTableData.MapAltitudeSensorSwop == false)
                    {
                        activeSensorsMapAltitudeSwopCheckBox.IsChecked = false;
                    }
                    else
                    {
                        activeSensorsMapAltitudeSwopCheckBox.IsChecked = true;
                    }

                    // Equal limits reaching this point are non-zero, since equal zero limits took
                    // the branch above. The stored flag is shown but cannot be changed. No layout
                    // method runs for this setting.
                    if (App.SharedConnectedDevice.LimitTableData.MapAltitudeSensorSwopMin == App.SharedConnectedDevice.LimitTableData.MapAltitudeSensorSwopMax)
                    {
                        activeSensorsMapAltitudeSwopCheckBox.IsEnabled = false;
                    }
                }

                // Water temperature has only a checkbox and a button. When both limits are 255 the
                // checkbox is hidden; a fixed 0 disables it and hides the button.
                if ((App.SharedConnectedDevice.LimitTableData.WaterTempSensorModeMin == 255) && (App.SharedConnectedDevice.LimitTableData.WaterTempSensorModeMax == 255))
                {
                    activeSensorsWaterTempCheckBox.IsVisible = false;
                }
                else if ((App.SharedConnectedDevice.LimitTableData.WaterTempSensorModeMin == App.SharedConnectedDevice.LimitTableData.WaterTempSensorModeMax)
                     && (App.SharedConnectedDevice.LimitTableData.WaterTempSensorModeMin == 0))
                {
                    activeSensorsWaterTempCheckBox.IsEnabled = false;
                    activeSensorsWaterTempButton.IsVisible = false;
                }
                else
                {
                    // ActiveUsed and ActiveUsedShowGraph look the same here. Both tick the
                    // checkbox and show the button, because this sensor has no graph checkbox.
                    switch (App.SharedConnectedDevice.SetupTableData.WaterTempSensorMode)
                    {
                        // Water temperature off hides its button along with unticking the box.
                        case (int)SensorUIType.NotUsed:
                            {
                                activeSensorsWaterTempCheckBox.IsChecked = false;
                                activeSensorsWaterTempButton.IsVisible = false;
                                break;
                            }
                        case (int)SensorUIType.ActiveUsed:
                            {
                                activeSensorsWaterTempCheckBox.IsChecked = true;
                                activeSensorsWaterTempButton.IsVisible = true;
                                break;
                            }
                        case (int)SensorUIType.ActiveUsedShowGraph:
                            {
                                activeSensorsWaterTempCheckBox.IsChecked = true;
                                activeSensorsWaterTempButton.IsVisible = true;
                                break;
                            }
                    }

                    // Only a fixed mode changes enabled states here. With a real range there is no
                    // else branch, so the checkbox and button keep their current enabled state,
                    // and no layout method is called for water temperature.
                    if (App.SharedConnectedDevice.LimitTableData.WaterTempSensorModeMin == App.SharedConnectedDevice.LimitTableData.WaterTempSensorModeMax)
                    {
                        switch (App.SharedConnectedDevice.LimitTableData.WaterTempSensorModeMin)
                        {
                            // Fixed off locks both water temperature controls.
                            case (int)SensorUIType.NotUsed:
                                {
                                    activeSensorsWaterTempCheckBox.IsEnabled = false;
                                    activeSensorsWaterTempButton.IsEnabled = false;
                                    break;
                                }
                            // A fixed active mode, with or without graph, keeps the button usable
                            // and locks the checkbox.
                            case (int)SensorUIType.ActiveUsed:
                                {
                                    activeSensorsWaterTempCheckBox.IsEnabled = false;
                                    activeSensorsWaterTempButton.IsEnabled = true;
                                    break;
                                }
                            case (int)SensorUIType.ActiveUsedShowGraph:
                                {
                                    activeSensorsWaterTempCheckBox.IsEnabled = false;
                                    activeSensorsWaterTempButton.IsEnabled = true;
                                    break;
                                }
                        }
                    }
                }

                // Air temperature uses the water temperature rules for a checkbox and a button,
                // and then calls a layout method.
                if ((App.SharedConnectedDevice.LimitTableData.AirTempSensorModeMin == 255) && (App.SharedConnectedDevice.LimitTableData.AirTempSensorModeMax == 255))
                {
                    activeSensorsAirTempCheckBox.IsVisible = false;
                }
                else if ((App.SharedConnectedDevice.LimitTableData.AirTempSensorModeMin == App.SharedConnectedDevice.LimitTableData.AirTempSensorModeMax)
                     && (App.SharedConnectedDevice.LimitTableData.AirTempSensorModeMin == 0))
                {
                    activeSensorsAirTempCheckBox.IsEnabled = false;
                    activeSensorsAirTempButton.IsVisible = false;
                }
                else
                {
                    // Either active mode ticks the air temperature checkbox and shows its button;
                    // off hides the button.
                    switch (App.SharedConnectedDevice.SetupTableData.AirTempSensorMode)
                    {
                        case (int)SensorUIType.NotUsed:
                            {
                                activeSensorsAirTempCheckBox.IsChecked = false;
                                activeSensorsAirTempButton.IsVisible = false;
                                break;
                            }
                        case (int)SensorUIType.ActiveUsed:
                            {
                                activeSensorsAirTempCheckBox.IsChecked = true;
                                activeSensorsAirTempButton.IsVisible = true;
                                break;
                            }
                        case (int)SensorUIType.ActiveUsedShowGraph:
                            {
                                activeSensorsAirTempCheckBox.IsChecked = true;
                                activeSensorsAirTempButton.IsVisible = true;
                                break;
                            }
                    }

                    // A fixed mode locks the checkbox, and the button stays enabled for either
                    // active fixed mode. When the range is not fixed, enabled states are left as
                    // they are.
                    if (App.SharedConnectedDevice.LimitTableData.AirTempSensorModeMin == App.SharedConnectedDevice.LimitTableData.AirTempSensorModeMax)
                    {
                        switch (App.SharedConnectedDevice.LimitTableData.AirTempSensorModeMin)
                        {
                            // Fixed off disables the air temperature button as well as the
                            // checkbox.
                            case (int)SensorUIType.NotUsed:
                                {
                                    activeSensorsAirTempCheckBox.IsEnabled = false;
                                    activeSensorsAirTempButton.IsEnabled = false;
                                    break;
                                }
                            case (int)SensorUIType.ActiveUsed:
                                {
                                    activeSensorsAirTempCheckBox.IsEnabled = false;
                                    activeSensorsAirTempButton.IsEnabled = true;
                                    break;
                                }
                            case (int)SensorUIType.ActiveUsedShowGraph:
                                {
                                    activeSensorsAirTempCheckBox.IsEnabled = false;
                                    activeSensorsAirTempButton.IsEnabled = true;
                                    break;
                                }
                        }
                    }
                    // Air temperature layout runs once its states are set; it is skipped in the
                    // hidden and fixed-at-0 branches.
                    SetAirTemperatureSensorLayout();
                }

                // Fuel pressure follows the TPS rules, with a show graph checkbox and a button.
                // When both limits are 255 the main checkbox is hidden; a fixed 0 locks it and
                // hides the other two controls.
                if ((App.SharedConnectedDevice.LimitTableData.FuelPressureModeMin == 255) && (App.SharedConnectedDevice.LimitTableData.FuelPressureModeMax == 255))
                {
                    activeSensorsFuelPressureCheckBox.IsVisible = false;
                }
                else if ((App.SharedConnectedDevice.LimitTableData.FuelPressureModeMin == App.SharedConnectedDevice.LimitTableData.FuelPressureModeMax)
                     && (App.SharedConnectedDevice.LimitTableData.FuelPressureModeMin == 0))
                {
                    activeSensorsFuelPressureCheckBox.IsEnabled = false;
                    activeSensorsFuelPressureButton.IsVisible = false;
                    activeSensorsFuelPressureShowGraphCheckBox.IsVisible = false;
                }
                else
                {
                    // Either active mode ticks the main checkbox and shows the graph checkbox and
                    // button. Only ActiveUsedShowGraph ticks the graph checkbox.
                    switch (App.SharedConnectedDevice.SetupTableData.FuelPressureMode)
                    {
                        // Fuel pressure off hides both the graph checkbox and the button.
                        case (int)SensorUIType.NotUsed:
                            {
                                activeSensorsFuelPressureCheckBox.IsChecked = false;
                                activeSensorsFuelPressureShowGraphCheckBox.IsChecked = false;
                                activeSensorsFuelPressureShowGraphCheckBox.IsVisible = false;
                                activeSensorsFuelPressureButton.IsVisible = false;
                                break;
                            }
                        case (int)SensorUIType.ActiveUsed:
                            {
                                activeSensorsFuelPressureCheckBox.IsChecked = true;
                                activeSensorsFuelPressureShowGraphCheckBox.IsChecked = false;
                                activeSensorsFuelPressureShowGraphCheckBox.IsVisible = true;
                                activeSensorsFuelPressureButton.IsVisible = true;
                                break;
                            }
                        case (int)SensorUIType.ActiveUsedShowGraph:
                            {
                                activeSensorsFuelPressureCheckBox.IsChecked = true;
                                activeSensorsFuelPressureShowGraphCheckBox.IsChecked = true;
                                activeSensorsFuelPressureShowGraphCheckBox.IsVisible = true;
                                activeSensorsFuelPressureButton.IsVisible = true;
                                break;
                            }
                    }

                    // A fixed fuel pressure mode disables the main checkbox. The graph checkbox
                    // stays usable only when fixed at ActiveUsedShowGraph, and the button whenever
                    // the fixed mode is active.
                    if (App.SharedConnectedDevice.LimitTableData.FuelPressureModeMin == App.SharedConnectedDevice.LimitTableData.FuelPressureModeMax)
                    {
                        switch (App.SharedConnectedDevice.LimitTableData.FuelPressureModeMin)
                        {
                            case (int)SensorUIType.NotUsed:
                                {
                                    activeSensorsFuelPressureCheckBox.IsEnabled = false;
                                    activeSensorsFuelPressureShowGraphCheckBox.IsEnabled = false;
                                    activeSensorsFuelPressureButton.IsEnabled = false;
                                    break;
                                }
                            // Fixed at ActiveUsed: the button stays available, but the graph state
                            // is locked.
                            case (int)SensorUIType.ActiveUsed:
                                {
                                    activeSensorsFuelPressureCheckBox.IsEnabled = false;
                                    activeSensorsFuelPressureShowGraphCheckBox.IsEnabled = false;
                                    activeSensorsFuelPressureButton.IsEnabled = true;
                                    break;
                                }
                            case (int)SensorUIType.ActiveUsedShowGraph:
                                {
                                    activeSensorsFuelPressureCheckBox.IsEnabled = false;
                                    activeSensorsFuelPressureShowGraphCheckBox.IsEnabled = true;
                                    activeSensorsFuelPressureButton.IsEnabled = true;
                                    break;
                                }
                        }
                    }
                    else
                    {
                        // A real range re-enables all three fuel pressure controls before the
                        // range checks.
                        activeSensorsFuelPressureCheckBox.IsEnabled = true;
                        activeSensorsFuelPressureShowGraphCheckBox.IsEnabled = true;
                        activeSensorsFuelPressureButton.IsEnabled = true;

                        // NotUsed to ActiveUsed hides the graph checkbox. ActiveUsed to
                        // ActiveUsedShowGraph locks the main checkbox, because off is out of
                        // range.
                        if ((App.SharedConnectedDevice.LimitTableData.FuelPressureModeMin == (int)SensorUIType.NotUsed)
                            && (App.SharedConnectedDevice.LimitTableData.FuelPressureModeMax == (int)SensorUIType.ActiveUsed))
                            activeSensorsFuelPressureShowGraphCheckBox.IsVisible = false;
                        else if ((App.SharedConnectedDevice.LimitTableData.FuelPressureModeMin == (int)SensorUIType.ActiveUsed)
                            && (App.SharedConnectedDevice.LimitTableData.FuelPressureModeMax == (int)SensorUIType.ActiveUsedShowGraph))
                            activeSensorsFuelPressureCheckBox.IsEnabled = false;
                    }

                    // Fuel pressure layout is applied last, for the configurable case only.
                    SetFuelPressureSensorLayout();
                }

                // Battery has a graph checkbox but no button, so each branch here handles two
                // controls. When both limits are 255 the main checkbox is hidden.
                if ((App.SharedConnectedDevice.LimitTableData.BatterySensorModeMin == 255) && (App.SharedConnectedDevice.LimitTableData.BatterySensorModeMax == 255))
                {
                    activeSensorsBatteryCheckBox.IsVisible = false;
                }
                else if ((App.SharedConnectedDevice.LimitTableData.BatterySensorModeMin == App.SharedConnectedDevice.LimitTableData.BatterySensorModeMax)
                     && (App.SharedConnectedDevice.LimitTableData.BatterySensorModeMin == 0))
                {
                    // Fixed at 0: the battery checkbox is locked unchecked, and the graph checkbox
                    // is hidden.
                    activeSensorsBatteryCheckBox.IsEnabled = false;
                    activeSensorsBatteryShowGraphCheckBox.IsVisible = false;
                }
                else
                {
                    // Either active mode ticks the battery checkbox. The graph checkbox is ticked
                    // only for ActiveUsedShowGraph and is hidden when the battery sensor is off.
                    switch (App.SharedConnectedDevice.SetupTableData.BatterySensorMode)
                    {
                        case (int)SensorUIType.NotUsed:
                            {
                                activeSensorsBatteryCheckBox.IsChecked = false;
                                activeSensorsBatteryShowGraphCheckBox.IsChecked = false;
                                activeSensorsBatteryShowGraphCheckBox.IsVisible = false;
                                break;
                            }
                        case (int)SensorUIType.ActiveUsed:
                            {
                                activeSensorsBatteryCheckBox.IsChecked = true;
                                activeSensorsBatteryShowGraphCheckBox.IsChecked = false;
                                activeSensorsBatteryShowGraphCheckBox.IsVisible = true;
                                break;
                            }
                        case (int)SensorUIType.ActiveUsedShowGraph:
                            {
                                activeSensorsBatteryCheckBox.IsChecked = true;
                                activeSensorsBatteryShowGraphCheckBox.IsChecked = true;
                                activeSensorsBatteryShowGraphCheckBox.IsVisible = true;
                                break;
                            }
                    }

                    // A fixed battery mode locks the main checkbox. The graph checkbox stays
                    // enabled only when fixed at ActiveUsedShowGraph.
                    if (App.SharedConnectedDevice.LimitTableData.BatterySensorModeMin == App.SharedConnectedDevice.LimitTableData.BatterySensorModeMax)
                    {
                        switch (App.SharedConnectedDevice.LimitTableData.BatterySensorModeMin)
                        {
                            case (int)SensorUIType.NotUsed:
                                {
                                    activeSensorsBatteryCheckBox.IsEnabled = false;
                                    activeSensorsBatteryShowGraphCheckBox.IsEnabled = false;
                                    break;
                                }
                            // Fixed at ActiveUsed locks both battery checkboxes in the state the
                            // switch above gave them.
                            case (int)SensorUIType.ActiveUsed:
                                {
                                    activeSensorsBatteryCheckBox.IsEnabled = false;
                                    activeSensorsBatteryShowGraphCheckBox.IsEnabled = false;
                                    break;
                                }
                            case (int)SensorUIType.ActiveUsedShowGraph:
                                {
                                    activeSensorsBatteryCheckBox.IsEnabled = false;
                                    activeSensorsBatteryShowGraphCheckBox.IsEnabled = true;
                                    break;
                                }
                        }
                    }
                    else
                    {
                        // A real range enables both battery checkboxes before the range checks.
                        activeSensorsBatteryCheckBox.IsEnabled = true;
                        activeSensorsBatteryShowGraphCheckBox.IsEnabled = true;

                        // NotUsed to ActiveUsed hides the battery graph checkbox. ActiveUsed to
                        // ActiveUsedShowGraph locks the battery checkbox on.
                        if ((App.SharedConnectedDevice.LimitTableData.BatterySensorModeMin == (int)SensorUIType.NotUsed)
                            && (App.SharedConnectedDevice.LimitTableData.BatterySensorModeMax == (int)SensorUIType.ActiveUsed))
                            activeSensorsBatteryShowGraphCheckBox.IsVisible = false;
                        else if ((App.SharedConnectedDevice.LimitTableData.BatterySensorModeMin == (int)SensorUIType.ActiveUsed)
                            && (App.SharedConnectedDevice.LimitTableData.BatterySensorModeMax == (int)SensorUIType.ActiveUsedShowGraph))
                            activeSensorsBatteryCheckBox.IsEnabled = false;
                    }

                    // Battery layout runs only for the configurable case.
                    SetBatterySensorLayout();
                }

                // The lambda sensor follows the battery rules: a main checkbox and a graph
                // checkbox, with no button. When both limits are 255 the main checkbox is hidden.
                if ((App.SharedConnectedDevice.LimitTableData.LambdaSensorModeMin == 255) && (App.SharedConnectedDevice.LimitTableData.LambdaSensorModeMax == 255))
                {
                    activeSensorsLambdaCheckBox.IsVisible = false;
                }
                else if ((App.SharedConnectedDevice.LimitTableData.LambdaSensorModeMin == App.SharedConnectedDevice.LimitTableData.LambdaSensorModeMax)
                     && (App.SharedConnectedDevice.LimitTableData.LambdaSensorModeMin == 0))
                {
                    // Fixed at 0: the lambda checkbox is locked and the graph checkbox is hidden.
                    activeSensorsLambdaCheckBox.IsEnabled = false;
                    activeSensorsLambdaShowGraphCheckBox.IsVisible = false;
                }
                else
                {
                    // Either active mode ticks the lambda checkbox. The graph checkbox is ticked
                    // only for ActiveUsedShowGraph and is shown only while lambda is active.
                    switch (App.SharedConnectedDevice.SetupTableData.LambdaSensorMode)
                    {
                        case (int)SensorUIType.NotUsed:
                            {
                                activeSensorsLambdaCheckBox.IsChecked = false;
                                activeSensorsLambdaShowGraphCheckBox.IsChecked = false;
                                activeSensorsLambdaShowGraphCheckBox.IsVisible = false;
                                break;
                            }
                        case (int)SensorUIType.ActiveUsed:
                            {
                                activeSensorsLambdaCheckBox.IsChecked = true;
                                activeSensorsLambdaShowGraphCheckBox.IsChecked = false;
                                activeSensorsLambdaShowGraphCheckBox.IsVisible = true;
                                break;
                            }
                        case (int)SensorUIType.ActiveUsedShowGraph:
                            {
                                activeSensorsLambdaCheckBox.IsChecked = true;
                                activeSensorsLambdaShowGraphCheckBox.IsChecked = true;
                                activeSensorsLambdaShowGraphCheckBox.IsVisible = true;
                                break;
                            }
                    }

                    // A fixed lambda mode locks the main checkbox. The graph checkbox stays
                    // enabled only for a fixed ActiveUsedShowGraph.
                    if (App.SharedConnectedDevice.LimitTableData.LambdaSensorModeMin == App.SharedConnectedDevice.LimitTableData.LambdaSensorModeMax)
                    {
                        switch (App.SharedConnectedDevice.LimitTableData.LambdaSensorModeMin)
                        {
                            case (int)SensorUIType.NotUsed:
                                {
                                    activeSensorsLambdaCheckBox.IsEnabled = false;
                                    activeSensorsLambdaShowGraphCheckBox.IsEnabled = false;
                                    break;
                                }
                            // Fixed at ActiveUsed locks both lambda checkboxes.
                            case (int)SensorUIType.ActiveUsed:
                                {
                                    activeSensorsLambdaCheckBox.IsEnabled = false;
                                    activeSensorsLambdaShowGraphCheckBox.IsEnabled = false;
                                    break;
                                }
                            case (int)SensorUIType.ActiveUsedShowGraph:
                                {
                                    activeSensorsLambdaCheckBox.IsEnabled = false;
                                    activeSensorsLambdaShowGraphCheckBox.IsEnabled = true;
                                    break;
                                }
                        }
                    }
                    else
                    {
                        // A real range enables both lambda checkboxes before the range checks
                        // narrow them.
                        activeSensorsLambdaCheckBox.IsEnabled = true;
                        activeSensorsLambdaShowGraphCheckBox.IsEnabled = true;

                        // NotUsed to ActiveUsed hides the lambda graph checkbox. ActiveUsed to
                        // ActiveUsedShowGraph locks the lambda checkbox on.
                        if ((App.SharedConnectedDevice.LimitTableData.LambdaSensorModeMin == (int)SensorUIType.NotUsed)
                            && (App.SharedConnectedDevice.LimitTableData.LambdaSensorModeMax == (int)SensorUIType.ActiveUsed))
                            activeSensorsLambdaShowGraphCheckBox.IsVisible = false;
                        else if ((App.SharedConnectedDevice.LimitTableData.LambdaSensorModeMin == (int)SensorUIType.ActiveUsed)
                            && (App.SharedConnectedDevice.LimitTableData.LambdaSensorModeMax == (int)SensorUIType.ActiveUsedShowGraph))
                            activeSensorsLambdaCheckBox.IsEnabled = false;
                    }
                    // Lambda layout runs only for the configurable case.
                    SetLambdaSensorLayout();
                }

                // The tuning pot checkbox uses three flags instead of a mode switch.
                // tuningPotIndex becomes 1 when a pot type is stored, tuningPotValue becomes 1
                // when Min is above 0, and tuningPotMin becomes 0 when Max is below 1. The flags
                // are read only in the third branch.
                int tuningPotIndex = 0, tuningPotValue = 0, tuningPotMin = 1;

                // When both limits are 255 the tuning pot checkbox is hidden. When both are 0 it
                // is disabled and stays unchecked from the reset.
                if ((App.SharedConnectedDevice.LimitTableData.POTSelectionTypeMin == 255) && (App.SharedConnectedDevice.LimitTableData.POTSelectionTypeMax == 255))
                {
                    activeSensorsTuningPotCheckBox.IsVisible = false;
                }
                else if ((App.SharedConnectedDevice.LimitTableData.POTSelectionTypeMin == App.SharedConnectedDevice.LimitTableData.POTSelectionTypeMax)
                     && (App.SharedConnectedDevice.LimitTableData.POTSelectionTypeMin == 0))
                {
                    activeSensorsTuningPotCheckBox.IsEnabled = false;
                }
                else
                {
                    // Any stored type above 0 counts as on, so stored types 1 to 4 all tick the
                    // checkbox.
                    if (App.SharedConnectedDevice.SetupTableData.POTSelectionType > 0)
                    { tuningPotIndex = 1; }

                    // A Min above 0 means off is not in the allowed range.
                    if (App.SharedConnectedDevice.LimitTableData.POTSelectionTypeMin > 0)
                    { tuningPotValue = 1; }

                    if (App.SharedConnectedDevice.LimitTableData.POTSelectionTypeMax < 1)
                    { tuningPotMin = 0; }

                    switch (tuningPotIndex)
                    {
                        case 0:
                            {
                                activeSensorsTuningPotCheckBox.IsChecked = false;
                                break;
                            }
                        case 1:
                            {
                                activeSensorsTuningPotCheckBox.IsChecked = true;
                                break;
                            }
                    }

                    // The checkbox is locked when the two flags match. With Min 0 and Max 4, value
                    // is 0 and min is 1, so the box stays enabled. With Min 1 and Max 4, value is
                    // 1 and min is 1, so it is disabled because off is outside the range.
                    if (tuningPotValue == tuningPotMin)
                        activeSensorsTuningPotCheckBox.IsEnabled = false;

                    // The tuning pot layout is applied after the checkbox state is settled.
                    SetTuningPotSensorLayout();
                }

                // The crank trigger section uses the literal modes 0, 1 and 2 in its switches.
                // When both limits are 255 the trigger checkbox is hidden; a fixed 0 locks it and
                // hides the test checkbox and button.
                if ((App.SharedConnectedDevice.LimitTableData.CrankTDCSensorModeMin == 255) && (App.SharedConnectedDevice.LimitTableData.CrankTDCSensorModeMax == 255))
                {
                    activeSensorsTriggerCheckBox.IsVisible = false;
                }
                else if ((App.SharedConnectedDevice.LimitTableData.CrankTDCSensorModeMin == App.SharedConnectedDevice.LimitTableData.CrankTDCSensorModeMax)
                     && (App.SharedConnectedDevice.LimitTableData.CrankTDCSensorModeMin == 0))
                {
                    activeSensorsTriggerCheckBox.IsEnabled = false;
                    activeSensorsTriggerTestCheckBox.IsVisible = false;
                    activeSensorsTriggerButton.IsVisible = false;
                }
                else
                {
                    // Mode 0 unticks and hides the test checkbox and button. Mode 1 ticks the
                    // trigger and shows them, with test unticked. Mode 2 also ticks test.
                    switch (App.SharedConnectedDevice.SetupTableData.CrankTDCSensorMode)
                    {
                        case 0:
                            {
                                activeSensorsTriggerCheckBox.IsChecked = false;
                                activeSensorsTriggerTestCheckBox.IsChecked = false;
                                activeSensorsTriggerTestCheckBox.IsVisible = false;
                                activeSensorsTriggerButton.IsVisible = false;
                                break;
                            }
                        case 1:
                            {
                                activeSensorsTriggerCheckBox.IsChecked = true;
                                activeSensorsTriggerTestCheckBox.IsChecked = false;
                                activeSensorsTriggerTestCheckBox.IsVisible = true;
                                activeSensorsTriggerButton.IsVisible = true;
                                break;
                            }
                        case 2:
                            {
                                activeSensorsTriggerCheckBox.IsChecked = true;
                                activeSensorsTriggerTestCheckBox.IsChecked = true;
                                activeSensorsTriggerTestCheckBox.IsVisible = true;
                                activeSensorsTriggerButton.IsVisible = true;
                                break;
                            }
                    }

                    // A fixed trigger mode locks the main checkbox. Fixed 0 also locks the test
                    // checkbox and button, 1 keeps the button usable, and 2 keeps both the button
                    // and the test checkbox usable.
                    if (App.SharedConnectedDevice.LimitTableData.CrankTDCSensorModeMin == App.SharedConnectedDevice.LimitTableData.CrankTDCSensorModeMax)
                    {
                        switch (App.SharedConnectedDevice.LimitTableData.CrankTDCSensorModeMin)
                        {
                            case 0:
                                activeSensorsTriggerCheckBox.IsEnabled = false;
                                activeSensorsTriggerTestCheckBox.IsEnabled = false;
                                activeSensorsTriggerButton.IsEnabled = false;
                                break;

                            case 1:
                                activeSensorsTriggerCheckBox.IsEnabled = false;
                                activeSensorsTriggerTestCheckBox.IsEnabled = false;
                                activeSensorsTriggerButton.IsEnabled = true;
                                break;

                            case 2:
                                activeSensorsTriggerCheckBox.IsEnabled = false;
                                activeSensorsTriggerTestCheckBox.IsEnabled = true;
                                activeSensorsTriggerButton.IsEnabled = true;
                                break;
                        }
                    }
                    else
                    {
                        // With a real range, all three trigger controls are enabled before the
                        // range checks against TriggerUITypes.
                        activeSensorsTriggerButton.IsEnabled = true;
                        activeSensorsTriggerCheckBox.IsEnabled = true;
                        activeSensorsTriggerTestCheckBox.IsEnabled = true;

                        // A range of NotUsed to TriggerUsedActiveLow hides the test checkbox and
                        // also disables the button, where the sensor sections leave the button
                        // enabled. A range of TriggerUsedActiveLow to TriggerUsedActiveHigh locks
                        // the main trigger checkbox.
                        if ((App.SharedConnectedDevice.LimitTableData.CrankTDCSensorModeMin == (int)TriggerUITypes.NotUsed)
                            && (App.SharedConnectedDevice.LimitTableData.CrankTDCSensorModeMax == (int)TriggerUITypes.TriggerUsedActiveLow))
                        {
                            activeSensorsTriggerTestCheckBox.IsVisible = false;
                            activeSensorsTriggerButton.IsEnabled = false;
                        }
                        else if ((App.SharedConnectedDevice.LimitTableData.CrankTDCSensorModeMin == (int)TriggerUITypes.TriggerUsedActiveLow)
                            && (App.SharedConnectedDevice.LimitTableData.CrankTDCSensorModeMax == (int)TriggerUITypes.TriggerUsedActiveHigh))
                            activeSensorsTriggerCheckBox.IsEnabled = false;
                    }

                    // Trigger layout is applied only when the trigger is configurable.
                    SetTriggerSensorLayout();
                }

                // For the cam home sensor, the home teeth group box takes the place of a graph
                // checkbox. When both limits are 255 only the checkbox is hidden; a fixed 0 locks
                // it and hides the group box.
                if ((App.SharedConnectedDevice.LimitTableData.CamHomeSensorModeMin == 255) && (App.SharedConnectedDevice.LimitTableData.CamHomeSensorModeMax == 255))
                {
                    activeSensorsHomeCheckBox.IsVisible = false;
                }
                else if ((App.SharedConnectedDevice.LimitTableData.CamHomeSensorModeMin == App.SharedConnectedDevice.LimitTableData.CamHomeSensorModeMax)
                     && (App.SharedConnectedDevice.LimitTableData.CamHomeSensorModeMin == 0))
                {
                    activeSensorsHomeCheckBox.IsEnabled = false;
                    homeTeethGroupBox.IsVisible = false;
                }
                else
                {
                    // Stored mode 0 hides the group box, and 1 or 2 shows it with the checkbox
                    // ticked. The home teeth section below reads this visibility.
                    switch (App.SharedConnectedDevice.SetupTableData.CamHomeSensorMode)
                    {
                        case 0:
                            {
                                activeSensorsHomeCheckBox.IsChecked = false;
                                homeTeethGroupBox.IsVisible = false;
                                break;
                            }
                        case 1:
                            {
                                activeSensorsHomeCheckBox.IsChecked = true;
                                homeTeethGroupBox.IsVisible = true;
                                break;
                            }
                        case 2:
                            {
                                activeSensorsHomeCheckBox.IsChecked = true;
                                homeTeethGroupBox.IsVisible = true;
                                break;
                            }
                    }

                    if (App.SharedConnectedDevice.LimitTableData.CamHomeSensorModeMin == App.SharedConnectedDevice.LimitTableData.CamHomeSensorModeMax)
                    {
                        // A fixed home mode locks the checkbox. The group box is disabled only
                        // when fixed at 0, and stays enabled for 1 or 2.
                        switch (App.SharedConnectedDevice.LimitTableData.CamHomeSensorModeMin)
                        {
                            case 0:
                                activeSensorsHomeCheckBox.IsEnabled = false;
                                homeTeethGroupBox.IsEnabled = false;
                                break;

                            case 1:
                                activeSensorsHomeCheckBox.IsEnabled = false;
                                homeTeethGroupBox.IsEnabled = true;
                                break;

                            case 2:
                                activeSensorsHomeCheckBox.IsEnabled = false;
                                homeTeethGroupBox.IsEnabled = true;
                                break;
                        }
                    }
                    else
                    {
                        // activeSensorsHomeButton is enabled only in this branch, and only the
                        // NotUsed to TriggerUsedActiveLow range below disables it. Its visibility
                        // is not set in this method.
                        activeSensorsHomeButton.IsEnabled = true;
                        activeSensorsHomeCheckBox.IsEnabled = true;

                        // NotUsed to TriggerUsedActiveLow disables the home button.
                        // TriggerUsedActiveLow to TriggerUsedActiveHigh locks the home checkbox
                        // on.
                        if ((App.SharedConnectedDevice.LimitTableData.CamHomeSensorModeMin == (int)TriggerUITypes.NotUsed)
                            && (App.SharedConnectedDevice.LimitTableData.CamHomeSensorModeMax == (int)TriggerUITypes.TriggerUsedActiveLow))
                            activeSensorsHomeButton.IsEnabled = false;
                        else if ((App.SharedConnectedDevice.LimitTableData.CamHomeSensorModeMin == (int)TriggerUITypes.TriggerUsedActiveLow)
                            && (App.SharedConnectedDevice.LimitTableData.CamHomeSensorModeMax == (int)TriggerUITypes.TriggerUsedActiveHigh))
                            activeSensorsHomeCheckBox.IsEnabled = false;
                    }

                    // Home sensor layout runs after its states and the group box visibility are
                    // set.
                    SetHomeSensorLayout();
                }

                // Cam 1 input has a checkbox and a button. When both limits are 255 the checkbox
                // is hidden; a fixed 0 locks it and hides the button.
                if ((App.SharedConnectedDevice.LimitTableData.Cam1LevelInputModeMin == 255) && (App.SharedConnectedDevice.LimitTableData.Cam1LevelInputModeMax == 255))
                {
                    activeSensorsCam1CheckBox.IsVisible = false;
                }
                else if ((App.SharedConnectedDevice.LimitTableData.Cam1LevelInputModeMin == App.SharedConnectedDevice.LimitTableData.Cam1LevelInputModeMax)
                     && (App.SharedConnectedDevice.LimitTableData.Cam1LevelInputModeMin == 0))
                {
                    activeSensorsCam1CheckBox.IsEnabled = false;
                    activeSensorsCam1Button.IsVisible = false;
                }
                else
                {
                    // The switches compare the stored level mode with TriggerUITypesCam members.
                    // Either used level ticks the checkbox and shows the button, and NotUsed hides
                    // the button.
                    switch (App.SharedConnectedDevice.SetupTableData.Cam1LevelInputMode)
                    {
                        case (int)TriggerUITypesCam.NotUsed:
                            {
                                activeSensorsCam1CheckBox.IsChecked = false;
                                activeSensorsCam1Button.IsVisible = false;
                                break;
                            }
                        case (int)TriggerUITypesCam.TriggerUsedActiveLow:
                            {
                                activeSensorsCam1CheckBox.IsChecked = true;
                                activeSensorsCam1Button.IsVisible = true;
                                break;
                            }
                        case (int)TriggerUITypesCam.TriggerUsedActiveHigh:
                            {
                                activeSensorsCam1CheckBox.IsChecked = true;
                                activeSensorsCam1Button.IsVisible = true;
                                break;
                            }
                    }

                    // A fixed cam 1 mode locks the checkbox. The button stays usable for either
                    // fixed active level.
                    if (App.SharedConnectedDevice.LimitTableData.Cam1LevelInputModeMin == App.SharedConnectedDevice.LimitTableData.Cam1LevelInputModeMax)
                    {
                        switch (App.SharedConnectedDevice.LimitTableData.Cam1LevelInputModeMin)
                        {
                            case (int)TriggerUITypesCam.NotUsed:
                                {
                                    activeSensorsCam1CheckBox.IsEnabled = false;
                                    activeSensorsCam1Button.IsEnabled = false;
                                    break;
                                }
                            case (int)TriggerUITypesCam.TriggerUsedActiveLow:
                                {
                                    activeSensorsCam1CheckBox.IsEnabled = false;
                                    activeSensorsCam1Button.IsEnabled = true;
                                    break;
                                }
                            case (int)TriggerUITypesCam.TriggerUsedActiveHigh:
                                {
                                    activeSensorsCam1CheckBox.IsEnabled = false;
                                    activeSensorsCam1Button.IsEnabled = true;
                                    break;
                                }
                        }
                    }
                    else
                    {
                        // The range checks here compare with TriggerUITypes members. NotUsed to
                        // TriggerUsedActiveLow disables the button; TriggerUsedActiveLow to
                        // TriggerUsedActiveHigh locks the checkbox.
                        activeSensorsCam1Button.IsEnabled = true;
                        activeSensorsCam1CheckBox.IsEnabled = true;

                        if ((App.SharedConnectedDevice.LimitTableData.Cam1LevelInputModeMin == (int)TriggerUITypes.NotUsed)
                            && (App.SharedConnectedDevice.LimitTableData.Cam1LevelInputModeMax == (int)TriggerUITypes.TriggerUsedActiveLow))
                            activeSensorsCam1Button.IsEnabled = false;
                        else if ((App.SharedConnectedDevice.LimitTableData.Cam1LevelInputModeMin == (int)TriggerUITypes.TriggerUsedActiveLow)
                            && (App.SharedConnectedDevice.LimitTableData.Cam1LevelInputModeMax == (int)TriggerUITypes.TriggerUsedActiveHigh))
                            activeSensorsCam1CheckBox.IsEnabled = false;
                    }

                    // Cam 1 layout runs only for a configurable cam 1 input.
                    SetCam1SensorLayout();
                }

                // Cam 2 applies the same rules as cam 1 to its own checkbox and button.
                if ((App.SharedConnectedDevice.LimitTableData.Cam2LevelInputModeMin == 255) && (App.SharedConnectedDevice.LimitTableData.Cam2LevelInputModeMax == 255))
                {
                    activeSensorsCam2CheckBox.IsVisible = false;
                }
                else if ((App.SharedConnectedDevice.LimitTableData.Cam2LevelInputModeMin == App.SharedConnectedDevice.LimitTableData.Cam2LevelInputModeMax)
                     && (App.SharedConnectedDevice.LimitTableData.Cam2LevelInputModeMin == 0))
                {
                    activeSensorsCam2CheckBox.IsEnabled = false;
                    activeSensorsCam2Button.IsVisible = false;
                }
                else
                {
                    // Either used cam 2 level ticks the checkbox and shows the button.
                    switch (App.SharedConnectedDevice.SetupTableData.Cam2LevelInputMode)
                    {
                        case (int)TriggerUITypesCam.NotUsed:
                            {
                                activeSensorsCam2CheckBox.IsChecked = false;
                                activeSensorsCam2Button.IsVisible = false;
                                break;
                            }
                        case (int)TriggerUITypesCam.TriggerUsedActiveLow:
                            {
                                activeSensorsCam2CheckBox.IsChecked = true;
                                activeSensorsCam2Button.IsVisible = true;
                                break;
                            }
                        case (int)TriggerUITypesCam.TriggerUsedActiveHigh:
                            {
                                activeSensorsCam2CheckBox.IsChecked = true;
                                activeSensorsCam2Button.IsVisible = true;
                                break;
                            }
                    }

                    // A fixed cam 2 mode locks the checkbox, and the button is enabled for either
                    // active level.
                    if (App.SharedConnectedDevice.LimitTableData.Cam2LevelInputModeMin == App.SharedConnectedDevice.LimitTableData.Cam2LevelInputModeMax)
                    {
                        switch (App.SharedConnectedDevice.LimitTableData.Cam2LevelInputModeMin)
                        {
                            case (int)TriggerUITypesCam.NotUsed:
                                {
                                    activeSensorsCam2CheckBox.IsEnabled = false;
                                    activeSensorsCam2Button.IsEnabled = false;
                                    break;
                                }
                            case (int)TriggerUITypesCam.TriggerUsedActiveLow:
                                {
                                    activeSensorsCam2CheckBox.IsEnabled = false;
                                    activeSensorsCam2Button.IsEnabled = true;
                                    break;
                                }
                            case (int)TriggerUITypesCam.TriggerUsedActiveHigh:
                                {
                                    activeSensorsCam2CheckBox.IsEnabled = false;
                                    activeSensorsCam2Button.IsEnabled = true;
                                    break;
                                }
                        }
                    }
                    else
                    {
                        // A real cam 2 range enables both controls before the range checks narrow
                        // them.
                        activeSensorsCam2Button.IsEnabled = true;
                        activeSensorsCam2CheckBox.IsEnabled = true;

                        if ((App.SharedConnectedDevice.LimitTableData.Cam2LevelInputModeMin == (int)TriggerUITypes.NotUsed)
                            && (App.SharedConnectedDevice.LimitTableData.Cam2LevelInputModeMax == (int)TriggerUITypes.TriggerUsedActiveLow))
                            activeSensorsCam2Button.IsEnabled = false;
                        else if ((App.SharedConnectedDevice.LimitTableData.Cam2LevelInputModeMin == (int)TriggerUITypes.TriggerUsedActiveLow)
                            && (App.SharedConnectedDevice.LimitTableData.Cam2LevelInputModeMax == (int)TriggerUITypes.TriggerUsedActiveHigh))
                            activeSensorsCam2CheckBox.IsEnabled = false;
                    }
                    // Cam 2 layout runs only for a configurable cam 2 input.
                    SetCam2SensorLayout();
                }

                // Home teeth is a number, not a mode, and is hidden when both limits are 255.
                // Otherwise it is filled only while homeTeethGroupBox is visible, so this block
                // must stay after the cam home section that sets that visibility. A hidden group
                // box leaves the control untouched.
                if ((App.SharedConnectedDevice.LimitTableData.HomeTeethMin == 255) && (App.SharedConnectedDevice.LimitTableData.HomeTeethMax == 255))
                {
                    homeTeethNumericUpDown.IsVisible = false;
                }

                else
                {
                    if (homeTeethGroupBox.IsVisible)
                    {
                        // The stored tooth count is shown as is, with no scaling.
                        homeTeethNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.HomeTeeth;

                        // Equal limits lock the control. Otherwise the device limits become its
                        // Minimum and Maximum, which are assigned after Value.
                        if (App.SharedConnectedDevice.LimitTableData.HomeTeethMin == App.SharedConnectedDevice.LimitTableData.HomeTeethMax)
                        { homeTeethNumericUpDown.IsEnabled = false; }
                        else
                        {
                            homeTeethNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.HomeTeethMin;
                            homeTeethNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.HomeTeethMax;
                        }
                    }
                }

                // When both idle type limits are 255, the picker and the whole idle group box are
                // hidden. None of the idle settings below are loaded in that case, since they all
                // sit in the else branch.
                if ((App.SharedConnectedDevice.LimitTableData.IdleControlTypeIDMin == 255)
                    && (App.SharedConnectedDevice.LimitTableData.IdleControlTypeIDMax == 255))
                {
                    idleControlTypeComboBox.IsVisible = false;
                    idleControlGroupBox.IsVisible = false;
                }
                else
                {
                    // The picker offers IDs 0 to 3. The stored IdleControlTypeID and the limits
                    // are compared against these IDs.
                    var list = new List<PickerControlItem>();

                    list.Add(new PickerControlItem(0, "Not Used"));
                    list.Add(new PickerControlItem(1, "Idle Valve"));
                    list.Add(new PickerControlItem(2, "Duel Idle Valve"));
                    list.Add(new PickerControlItem(3, "Stepper Motor"));

                    // Drops each item whose ID lies outside Min to Max. The foreach reads the
                    // original list, taken once when the loop starts, so assigning a new filtered
                    // list to list inside the loop is allowed, and each pass filters the latest
                    // copy. Example: Min 1 and Max 2 keep only IDs 1 and 2.
                    foreach (PickerControlItem item in list)
                        if ((item.ID < App.SharedConnectedDevice.LimitTableData.IdleControlTypeIDMin) || (item.ID > App.SharedConnectedDevice.LimitTableData.IdleControlTypeIDMax))
                            list = list.Where(t => t.ID != item.ID).ToList();

                    // The filtered list becomes the picker's items, and each item is shown by its
                    // Description text.
                    idleControlTypeComboBox.ItemsSource = list;
                    idleControlTypeComboBox.ItemDisplayBinding = new Binding("Description");
                    // SelectedItem is bound to an ID path on the picker's binding context before
                    // the selection below is assigned.
                    idleControlTypeComboBox.SetBinding(Picker.SelectedItemProperty, "ID");

                    // Looks up the item whose ID equals the stored type. FirstOrDefault yields
                    // null when the stored ID was filtered out or is not 0 to 3.
                    PickerControlItem pci = list.Where(i => i.ID == App.SharedConnectedDevice.SetupTableData.IdleControlTypeID).FirstOrDefault();

                    // Falls back to the first remaining item. If the limits removed every item,
                    // list[0] throws, the catch reports it, and nothing after this point is built.
                    if (pci != null)
                        idleControlTypeComboBox.SelectedItem = pci;
                    else
                        idleControlTypeComboBox.SelectedItem = list[0];

                    // Equal limits leave a single item, and the picker is locked on it.
                    if (App.SharedConnectedDevice.LimitTableData.IdleControlTypeIDMin == App.SharedConnectedDevice.LimitTableData.IdleControlTypeIDMax)
                        idleControlTypeComboBox.IsEnabled = false;

                    // The idle numeric settings from here on share one rule. When both limits are
                    // 255 the control is hidden. Otherwise the stored value is shown, equal limits
                    // disable the control, and different limits become its Minimum and Maximum,
                    // assigned after Value.
                    if ((App.SharedConnectedDevice.LimitTableData.IdleRPMMin == 255) && (App.SharedConnectedDevice.LimitTableData.IdleRPMMax == 255))
                    {
                        idleControlRPMNumericUpDown.IsVisible = false;
                    }
                    else
                    {
                        // The stored idle RPM is in hundreds; for example, a stored 8 shows as
                        // 800. The limits are already in RPM, so the Minimum and Maximum below
                        // are assigned from them as they are.
                        idleControlRPMNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.IdleRPM * (Int32)100;
                        // Equal RPM limits lock the control at the converted value without giving
                        // it a range.
                        if (App.SharedConnectedDevice.LimitTableData.IdleRPMMin == App.SharedConnectedDevice.LimitTableData.IdleRPMMax)
                        { idleControlRPMNumericUpDown.IsEnabled = false; }
                        else
                        {
                            idleControlRPMNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.IdleRPMMin;
                            idleControlRPMNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.IdleRPMMax;
                        }
                    }

                    if ((App.SharedConnectedDevice.LimitTableData.IdleStartPercentageMin == 255) && (App.SharedConnectedDevice.LimitTableData.IdleStartPercentageMax == 255))
                    {
                        idleControlStartPercentageNumericUpDown.IsVisible = false;
                    }
                    else
                    {
                        // The start percentage is shown as stored, without scaling.
                        idleControlStartPercentageNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.IdleStartPercentage;
                        if (App.SharedConnectedDevice.LimitTableData.IdleStartPercentageMin == App.SharedConnectedDevice.LimitTableData.IdleStartPercentageMax)
                        { idleControlStartPercentageNumericUpDown.IsEnabled = false; }
                        else
                        {
                            idleControlStartPercentageNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.IdleStartPercentageMin;
                            idleControlStartPercentageNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.IdleStartPercentageMax;
                        }
                    }

                    // Up response time follows the shared rule, and its stored value is shown as
                    // is.
                    if ((App.SharedConnectedDevice.LimitTableData.IdleUpResponseMin == 255) && (App.SharedConnectedDevice.LimitTableData.IdleUpResponseMax == 255))
                    {
                        idleControlResponseTimeUpNumericUpDown.IsVisible = false;
                    }
                    else
                    {
                        idleControlResponseTimeUpNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.IdleUpResponse;
                        if (App.SharedConnectedDevice.LimitTableData.IdleUpResponseMin == App.SharedConnectedDevice.LimitTableData.IdleUpResponseMax)
                        { idleControlResponseTimeUpNumericUpDown.IsEnabled = false; }
                        else
                        {
                            idleControlResponseTimeUpNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.IdleUpResponseMin;
                            idleControlResponseTimeUpNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.IdleUpResponseMax;
                        }
                    }

                    // Down response time follows the shared rule, with no scaling.
                    if ((App.SharedConnectedDevice.LimitTableData.IdleDownResponseMin == 255) && (App.SharedConnectedDevice.LimitTableData.IdleDownResponseMax == 255))
                    {
                        idleControlResponseTimeDownNumericUpDown.IsVisible = false;
                    }
                    else
                    {
                        idleControlResponseTimeDownNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.IdleDownResponse;
                        if (App.SharedConnectedDevice.LimitTableData.IdleDownResponseMin == App.SharedConnectedDevice.LimitTableData.IdleDownResponseMax)
                        { idleControlResponseTimeDownNumericUpDown.IsEnabled = false; }
                        else
                        {
                            idleControlResponseTimeDownNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.IdleDownResponseMin;
                            idleControlResponseTimeDownNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.IdleDownResponseMax;
                        }
                    }
                    // The low limit duty cycle control is driven by the IdleLowResponse fields.
                    if ((App.SharedConnectedDevice.LimitTableData.IdleLowResponseMin == 255) && (App.SharedConnectedDevice.LimitTableData.IdleLowResponseMax == 255))
                    {
                        idleControlLowLimitDutyCycleNumericUpDown.IsVisible = false;
                    }
                    else
                    {
                        idleControlLowLimitDutyCycleNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.IdleLowResponse;
                        if (App.SharedConnectedDevice.LimitTableData.IdleLowResponseMin == App.SharedConnectedDevice.LimitTableData.IdleLowResponseMax)
                        { idleControlLowLimitDutyCycleNumericUpDown.IsEnabled = false; }
                        else
                        {
                            idleControlLowLimitDutyCycleNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.IdleLowResponseMin;
                            idleControlLowLimitDutyCycleNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.IdleLowResponseMax;
                        }
                    }
                    // The high limit duty cycle control is driven by the IdleHighResponse fields.
                    if ((App.SharedConnectedDevice.LimitTableData.IdleHighResponseMin == 255) && (App.SharedConnectedDevice.LimitTableData.IdleHighResponseMax == 255))
                    {
                        idleControlHighLimitDutyCycleNumericUpDown.IsVisible = false;
                    }
                    else
                    {
                        idleControlHighLimitDutyCycleNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.IdleHighResponse;
                        if (App.SharedConnectedDevice.LimitTableData.IdleHighResponseMin == App.SharedConnectedDevice.LimitTableData.IdleHighResponseMax)
                        { idleControlHighLimitDutyCycleNumericUpDown.IsEnabled = false; }
                        else
                        {
                            idleControlHighLimitDutyCycleNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.IdleHighResponseMin;
                            idleControlHighLimitDutyCycleNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.IdleHighResponseMax;
                        }
                    }

                    // The TPS idle cut-off follows the shared hide, lock and bound rule, but its
                    // value is converted first.
                    if ((App.SharedConnectedDevice.LimitTableData.IdleCutOffTPSMin == 255) && (App.SharedConnectedDevice.LimitTableData.IdleCutOffTPSMax == 255))
                    {
                        idleControlTPSIdleCutOffNumericUpDown.IsVisible = false;
                    }
                    else
                    {
                        // The stored cut-off is divided by 2.55, then Convert.ToInt32 rounds it to
                        // the nearest integer, ties to even. A stored 255 shows as 100, and 128
                        // shows as 50 (128 / 2.55 is about 50.2). The limits below are assigned
                        // unscaled.
                        idleControlTPSIdleCutOffNumericUpDown.Value = Convert.ToInt32(Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.IdleCutOffTPS / Convert.ToDouble(2.55)));
                        if (App.SharedConnectedDevice.LimitTableData.IdleCutOffTPSMin == App.SharedConnectedDevice.LimitTableData.IdleCutOffTPSMax)
                        { idleControlTPSIdleCutOffNumericUpDown.IsEnabled = false; }
                        else
                        {
                            idleControlTPSIdleCutOffNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.IdleCutOffTPSMin;
                            idleControlTPSIdleCutOffNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.IdleCutOffTPSMax;
                        }
                    }


                    // A pin index above 0 means an output is assigned, and
                    // DeviceHelper.DetermeGPDriverOutput receives the index and the label that
                    // shows it. An index of 0 or below hides the label instead.
                    if (App.SharedConnectedDevice.SetupTableData.IdlePin1Index > 0)
                    {
                        DeviceHelper.DetermeGPDriverOutput(App.SharedConnectedDevice.SetupTableData.IdlePin1Index, idleControlDriverOutput1ValueLabel);
                    }
                    else
                    {
                        idleControlDriverOutput1ValueLabel.IsVisible = false;
                    }

                    // The second idle output follows the same rule, using IdlePin2Index.
                    if (App.SharedConnectedDevice.SetupTableData.IdlePin2Index > 0)
                    {
                        DeviceHelper.DetermeGPDriverOutput(App.SharedConnectedDevice.SetupTableData.IdlePin2Index, idleControlDriverOutput2ValueLabel);
                    }
                    else
                    {
                        idleControlDriverOutput2ValueLabel.IsVisible = false;
                    }
                }
                #endregion

                #region AspirationControl
                // When both aspiration limits are 255, only the aspiration picker is hidden.
                // Otherwise the same filter and select steps used for the idle type run on IDs 0
                // to 3.
                if ((App.SharedConnectedDevice.LimitTableData.AspirationTypeIDMin == 255)
                    && (App.SharedConnectedDevice.LimitTableData.AspirationTypeIDMax == 255))
                {
                    aspirationTypeComboBox.IsVisible = false;
                }
                else
                {
                    var list = new List<PickerControlItem>();

                    list.Add(new PickerControlItem(0, "Off"));
                    list.Add(new PickerControlItem(1, "Normally Aspirated"));
                    list.Add(new PickerControlItem(2, "Mechanical Turbo"));
                    list.Add(new PickerControlItem(3, "Electronic Boost Control"));

                    // Each item outside the aspiration limits is dropped; for example, Min 2 and
                    // Max 3 leave IDs 2 and 3.
                    foreach (PickerControlItem item in list)
                        if ((item.ID < App.SharedConnectedDevice.LimitTableData.AspirationTypeIDMin) || (item.ID > App.SharedConnectedDevice.LimitTableData.AspirationTypeIDMax))
                            list = list.Where(t => t.ID != item.ID).ToList();

                    aspirationTypeComboBox.ItemsSource = list;
                    aspirationTypeComboBox.ItemDisplayBinding = new Binding("Description");
                    aspirationTypeComboBox.SetBinding(Picker.SelectedItemProperty, "ID");

                    // A stored aspiration ID that was filtered out falls back to the first
                    // remaining item. An empty list throws at list[0], and the build ends in the
                    // catch.
                    PickerControlItem pci = list.Where(i => i.ID == App.SharedConnectedDevice.SetupTableData.AspirationTypeID).FirstOrDefault();

                    if (pci != null)
                        aspirationTypeComboBox.SelectedItem = pci;
                    else
                        aspirationTypeComboBox.SelectedItem = list[0];

                    // Equal limits lock the aspiration picker on its single item.
                    if (App.SharedConnectedDevice.LimitTableData.AspirationTypeIDMin == App.SharedConnectedDevice.LimitTableData.AspirationTypeIDMax)
                        aspirationTypeComboBox.IsEnabled = false;
                }
                #endregion

                #region LAMBA CONTROLLER
                // The lambda controller numerics follow the same rule as the idle ones. Target
                // volts is shown without scaling.
                if ((App.SharedConnectedDevice.LimitTableData.LambdaTargetVoltsMin == 255)
                    && (App.SharedConnectedDevice.LimitTableData.LambdaTargetVoltsMax == 255))
                {
                    lambdaTargetVoltsNumericUpDown.IsVisible = false;
                }
                else
                {
                    lambdaTargetVoltsNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.LambdaTargetVolts;
                    if (App.SharedConnectedDevice.LimitTableData.LambdaTargetVoltsMin == App.SharedConnectedDevice.LimitTableData.LambdaTargetVoltsMax)
                    { lambdaTargetVoltsNumericUpDown.IsEnabled = false; }
                    else
                    {
                        lambdaTargetVoltsNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.LambdaTargetVoltsMin;
                        lambdaTargetVoltsNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.LambdaTargetVoltsMax;
                    }
                }

                // The startup delay is shown in the stored units, with the same hide, lock and
                // bound rule.
                if ((App.SharedConnectedDevice.LimitTableData.LambdaStartUpDelaySecondsMin == 255) && (App.SharedConnectedDevice.LimitTableData.LambdaStartUpDelaySecondsMax == 255))
                {
                    lambdaStartupDelayNumericUpDown.IsVisible = false;
                }
                else
                {
                    lambdaStartupDelayNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.LambdaStartUpDelaySeconds;
                    if (App.SharedConnectedDevice.LimitTableData.LambdaStartUpDelaySecondsMin == App.SharedConnectedDevice.LimitTableData.LambdaStartUpDelaySecondsMax)
                    { lambdaStartupDelayNumericUpDown.IsEnabled = false; }
                    else
                    {
                        lambdaStartupDelayNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.LambdaStartUpDelaySecondsMin;
                        lambdaStartupDelayNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.LambdaStartUpDelaySecondsMax;
                    }
                }

                // The control percentage is shown unscaled, with the shared rule.
                if ((App.SharedConnectedDevice.LimitTableData.LambdaControlPercentageMin == 255) && (App.SharedConnectedDevice.LimitTableData.LambdaControlPercentageMax == 255))
                {
                    lambdaControlPercentageNumericUpDown.IsVisible = false;
                }
                else
                {
                    lambdaControlPercentageNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.LambdaControlPercentage;
                    if (App.SharedConnectedDevice.LimitTableData.LambdaControlPercentageMin == App.SharedConnectedDevice.LimitTableData.LambdaControlPercentageMax)
                    { lambdaControlPercentageNumericUpDown.IsEnabled = false; }
                    else
                    {
                        lambdaControlPercentageNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.LambdaControlPercentageMin;
                        lambdaControlPercentageNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.LambdaControlPercentageMax;
                    }
                }

                // The number of samples is shown unscaled, with the shared rule.
                if ((App.SharedConnectedDevice.LimitTableData.LambdaNumberOfSamplesMin == 255) && (App.SharedConnectedDevice.LimitTableData.LambdaNumberOfSamplesMax == 255))
                {
                    lambdaNoSamplesNumericUpDown.IsVisible = false;
                }
                else
                {
                    lambdaNoSamplesNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.LambdaNumberOfSamples;
                    if (App.SharedConnectedDevice.LimitTableData.LambdaNumberOfSamplesMin == App.SharedConnectedDevice.LimitTableData.LambdaNumberOfSamplesMax)
                    { lambdaNoSamplesNumericUpDown.IsEnabled = false; }
                    else
                    {
                        lambdaNoSamplesNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.LambdaNumberOfSamplesMin;
                        lambdaNoSamplesNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.LambdaNumberOfSamplesMax;
                    }
                }

                if ((App.SharedConnectedDevice.LimitTableData.LambdaRPMLowLimitMin == 255) && (App.SharedConnectedDevice.LimitTableData.LambdaRPMLowLimitMax == 255))
                {
                    lambdaLowRPMLimitNumericUpDown.IsVisible = false;
                }
                else
                {
                    // As with idle RPM, the stored value is in hundreds: a stored 15 shows as
                    // 1500. The limits are already in RPM.
                    lambdaLowRPMLimitNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.LambdaRPMLowLimit * 100;
                    // Equal limits lock the control at the scaled value. Otherwise the raw limits
                    // bound it.
                    if (App.SharedConnectedDevice.LimitTableData.LambdaRPMLowLimitMin == App.SharedConnectedDevice.LimitTableData.LambdaRPMLowLimitMax)
                    { lambdaLowRPMLimitNumericUpDown.IsEnabled = false; }
                    else
                    {
                        lambdaLowRPMLimitNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.LambdaRPMLowLimitMin;
                        lambdaLowRPMLimitNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.LambdaRPMLowLimitMax;
                    }
                }

                // The high RPM limit mirrors the low RPM limit.
                if ((App.SharedConnectedDevice.LimitTableData.LambdaRPMHighLimitMin == 255) && (App.SharedConnectedDevice.LimitTableData.LambdaRPMHighLimitMax == 255))
                {
                    lambdaHighRPMLimitNumericUpDown.IsVisible = false;
                }
                else
                {
                    // Stored in hundreds like the low limit, so a stored 65 shows as 6500.
                    lambdaHighRPMLimitNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.LambdaRPMHighLimit * 100;
                    if (App.SharedConnectedDevice.LimitTableData.LambdaRPMHighLimitMin == App.SharedConnectedDevice.LimitTableData.LambdaRPMHighLimitMax)
                    { lambdaHighRPMLimitNumericUpDown.IsEnabled = false; }
                    else
                    {
                        lambdaHighRPMLimitNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.LambdaRPMHighLimitMin;
                        lambdaHighRPMLimitNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.LambdaRPMHighLimitMax;
                    }
                }

                // The high vacuum limit is shown in one of two units, chosen by
                // FuelCalculationTypeID. Type 3 uses a percentage and every other type uses bar,
                // and the label format, increment and scaling change together with it.
                if ((App.SharedConnectedDevice.LimitTableData.LambdaVacuumHighLimitMin == 255) && (App.SharedConnectedDevice.LimitTableData.LambdaVacuumHighLimitMax == 255))
                {
                    lambdaHighVacuumLimitNumericUpDown.IsVisible = false;
                }
                else
                {
                    // MAP SENSOR BARS
                    if (App.SharedConnectedDevice.SetupTableData.FuelCalculationTypeID == 3)
                    {
                        // For type 3, the raw limits become Minimum and Maximum before Value, and
                        // they are set again below when the limits differ.
                        lambdaHighVacuumLimitNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.LambdaVacuumHighLimitMin;
                        lambdaHighVacuumLimitNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.LambdaVacuumHighLimitMax;

                        // The info label is bound to a Value path on its own binding context and
                        // formatted with no decimals and a percent sign, for example 80%.
                        lambdaHighVacuumLimitInfoLabel.SetBinding(Label.TextProperty, new Binding("Value", stringFormat: "{0:F0}%"));
                        lambdaHighVacuumLimitNumericUpDown.Increment = 1;
                        // The raw value is divided by 2.55 as a double and is not rounded. Raw 204
                        // gives 80, and raw 128 gives about 50.2, which the label format shows as
                        // 50%.
                        lambdaHighVacuumLimitNumericUpDown.Value = Convert.ToDouble(Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.LambdaVacuumHighLimit / Convert.ToDouble(2.55)));
                    }
                    // MAP SENSOR BAR (BOOST)
                    else
                    {
                        // Other types show bar with two decimals.
                        lambdaHighVacuumLimitInfoLabel.SetBinding(Label.TextProperty, new Binding("Value", stringFormat: "{0:F2} Bar"));
                        // An increment of 0.02 matches one raw step, since each raw unit is 0.02
                        // bar.
                        lambdaHighVacuumLimitNumericUpDown.Increment = Convert.ToDouble(0.02);
                        // The raw value is divided by 100 and multiplied by 2: raw 50 gives 1.00
                        // bar and raw 125 gives 2.50 bar.
                        lambdaHighVacuumLimitNumericUpDown.Value = Convert.ToDouble(Convert.ToDouble((double)App.SharedConnectedDevice.SetupTableData.LambdaVacuumHighLimit) / 100 * 2);
                    }

                    // Equal limits lock the control. In the bar case this leaves Minimum and
                    // Maximum unset.
                    if (App.SharedConnectedDevice.LimitTableData.LambdaVacuumHighLimitMin == App.SharedConnectedDevice.LimitTableData.LambdaVacuumHighLimitMax)
                    { lambdaHighVacuumLimitNumericUpDown.IsEnabled = false; }
                    else
                    {
                        // MAP SENSOR BARS
                        if (App.SharedConnectedDevice.SetupTableData.FuelCalculationTypeID == 3)
                        {
                            // These are the same raw limits already assigned above for type 3.
                            lambdaHighVacuumLimitNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.LambdaVacuumHighLimitMin;
                            lambdaHighVacuumLimitNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.LambdaVacuumHighLimitMax;
                        }
                        // MAP SENSOR BARS (BOOST)
                        else
                        {
                            // The limits get the same bar scaling as the value; raw 25 and 150
                            // give 0.50 and 3.00 bar.
                            lambdaHighVacuumLimitNumericUpDown.Minimum = Convert.ToDouble((double)App.SharedConnectedDevice.LimitTableData.LambdaVacuumHighLimitMin) / 100 * 2;
                            lambdaHighVacuumLimitNumericUpDown.Maximum = Convert.ToDouble((double)App.SharedConnectedDevice.LimitTableData.LambdaVacuumHighLimitMax) / 100 * 2;
                        }
                    }
                }

                // When both limits are 255 the lambda input type picker is hidden. Otherwise its
                // IDs 0 to 2 are filtered and selected like the idle type.
                if ((App.SharedConnectedDevice.LimitTableData.LambdaSensorTypeIDMin == 255)
                   && (App.SharedConnectedDevice.LimitTableData.LambdaSensorTypeIDMax == 255))
                {
                    lambdaSensorInputTypeComboBox.IsVisible = false;
                }
                else
                {
                    var list = new List<PickerControlItem>();

                    list.Add(new PickerControlItem(0, "1 Volt Narrow Band"));
                    list.Add(new PickerControlItem(1, "5 Volt Wide Band Positive"));
                    list.Add(new PickerControlItem(2, "5 Volt Wide Band Negative"));

                    // Input types outside the limits are dropped; Min 1 and Max 2 keep only the
                    // two wide band entries.
                    foreach (PickerControlItem item in list)
                        if ((item.ID < App.SharedConnectedDevice.LimitTableData.LambdaSensorTypeIDMin) || (item.ID > App.SharedConnectedDevice.LimitTableData.LambdaSensorTypeIDMax))
                            list = list.Where(t => t.ID != item.ID).ToList();

                    lambdaSensorInputTypeComboBox.ItemsSource = list;
                    lambdaSensorInputTypeComboBox.ItemDisplayBinding = new Binding("Description");
                    lambdaSensorInputTypeComboBox.SetBinding(Picker.SelectedItemProperty, "ID");

                    PickerControlItem pci = list.Where(i => i.ID == App.SharedConnectedDevice.SetupTableData.LambdaSensorTypeID).FirstOrDefault();

                    // Falls back to list[0], which throws into the catch if the limits removed all
                    // three items.
                    if (pci != null)
                        lambdaSensorInputTypeComboBox.SelectedItem = pci;
                    else
                        lambdaSensorInputTypeComboBox.SelectedItem = list[0];

                    // Equal limits lock the lambda input type picker.
                    if (App.SharedConnectedDevice.LimitTableData.LambdaSensorTypeIDMin == App.SharedConnectedDevice.LimitTableData.LambdaSensorTypeIDMax)
                        lambdaSensorInputTypeComboBox.IsEnabled = false;
                }
                #endregion

                #region TUNING POT CONTROL
                // The tuning pot picker has no ID 0. A stored type of 0, or any type outside the
                // limits, selects the first remaining item. A limit range of 0..0 leaves the list
                // empty, and then nothing is selected.
                if ((App.SharedConnectedDevice.LimitTableData.POTSelectionTypeMin == 255)
                   && (App.SharedConnectedDevice.LimitTableData.POTSelectionTypeMax == 255))
                {
                    // Only the type picker is hidden; the POT register control keeps its current
                    // state, since its code is inside the else branch.
                    tuningPOTTypeComboBox.IsVisible = false;
                }
                else
                {
                    // The items carry IDs 1 to 4, compared with the stored POTSelectionType and
                    // the limits.
                    var list = new List<PickerControlItem>();

                    list.Add(new PickerControlItem(1, "Injector"));
                    list.Add(new PickerControlItem(2, "Timing"));
                    list.Add(new PickerControlItem(3, "Launch"));
                    list.Add(new PickerControlItem(4, "Retard"));

                    // Filtering works as it does for the idle type; Min 0 and Max 2 keep Injector
                    // and Timing.
                    foreach (PickerControlItem item in list)
                        if ((item.ID < App.SharedConnectedDevice.LimitTableData.POTSelectionTypeMin) || (item.ID > App.SharedConnectedDevice.LimitTableData.POTSelectionTypeMax))
                            list = list.Where(t => t.ID != item.ID).ToList();

                    tuningPOTTypeComboBox.ItemsSource = list;
                    tuningPOTTypeComboBox.ItemDisplayBinding = new Binding("Description");
                    tuningPOTTypeComboBox.SetBinding(Picker.SelectedItemProperty, "ID");

                    PickerControlItem pci = list.Where(i => i.ID == App.SharedConnectedDevice.SetupTableData.POTSelectionType).FirstOrDefault();

                    if (pci != null)
                        tuningPOTTypeComboBox.SelectedItem = pci;
                    else if (list.Count > 0)
                        tuningPOTTypeComboBox.SelectedItem = list[0];

                    // Equal limits lock the tuning pot type picker.
                    if (App.SharedConnectedDevice.LimitTableData.POTSelectionTypeMin == App.SharedConnectedDevice.LimitTableData.POTSelectionTypeMax)
                        tuningPOTTypeComboBox.IsEnabled = false;

                    // The POT register is loaded only when the tuning pot type is not hidden,
                    // because this check sits in that type's else branch.
                    if ((App.SharedConnectedDevice.LimitTableData.POTRegisterMin == 255) && (App.SharedConnectedDevice.LimitTableData.POTRegisterMax == 255))
                    {
                        potRegisterNumericUpDown.IsVisible = false;
                    }
                    else
                    {
                        // The stored register is shown unscaled, with the usual lock or bound
                        // handling.
                        potRegisterNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.POTRegister;
                        if (App.SharedConnectedDevice.LimitTableData.POTRegisterMin == App.SharedConnectedDevice.LimitTableData.POTRegisterMax)
                        { potRegisterNumericUpDown.IsEnabled = false; }
                        else
                        {
                            potRegisterNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.POTRegisterMin;
                            potRegisterNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.POTRegisterMax;
                        }
                    }
                }
                #endregion

                #region FUEL CONTROL
                // When both fuel sensor limits are 255, the control is hidden.
                if ((App.SharedConnectedDevice.LimitTableData.FuelSensorValueMin == 255) && (App.SharedConnectedDevice.LimitTableData.FuelSensorValueMax == 255))
                {
                    fuelSensorValveNumericUpDown.IsVisible = false;
                }
                else
                {
                    // The stored value is in tenths: a raw 35 shows as 3.5. The limits are scaled
                    // the same way.
                    fuelSensorValveNumericUpDown.Value = Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.FuelSensorValue) / 10;
                    // Equal limits lock the control at the scaled value.
                    if (App.SharedConnectedDevice.LimitTableData.FuelSensorValueMin == App.SharedConnectedDevice.LimitTableData.FuelSensorValueMax)
                    { fuelSensorValveNumericUpDown.IsEnabled = false; }
                    else
                    {
                        fuelSensorValveNumericUpDown.Minimum = Convert.ToDouble(App.SharedConnectedDevice.LimitTableData.FuelSensorValueMin) / 10;
                        fuelSensorValveNumericUpDown.Maximum = Convert.ToDouble(App.SharedConnectedDevice.LimitTableData.FuelSensorValueMax) / 10;
                    }
                }

                // Fuel control sensitivity is shown unscaled, with the shared hide, lock and bound
                // rule.
                if ((App.SharedConnectedDevice.LimitTableData.FuelControlSensitivityMin == 255) && (App.SharedConnectedDevice.LimitTableData.FuelControlSensitivityMax == 255))
                {
                    fuelControlSensitivityNumericUpDown.IsVisible = false;
                }
                else
                {
                    fuelControlSensitivityNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.FuelControlSensitivity;
                    if (App.SharedConnectedDevice.LimitTableData.FuelControlSensitivityMin == App.SharedConnectedDevice.LimitTableData.FuelControlSensitivityMax)
                    { fuelControlSensitivityNumericUpDown.IsEnabled = false; }
                    else
                    {
                        fuelControlSensitivityNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.FuelControlSensitivityMin;
                        fuelControlSensitivityNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.FuelControlSensitivityMax;
                    }
                }

                // When both safety pressure limits are 255, the control is hidden.
                if ((App.SharedConnectedDevice.LimitTableData.FuelSafetyPressureMin == 255) && (App.SharedConnectedDevice.LimitTableData.FuelSafetyPressureMax == 255))
                {
                    fuelSaftyPressureNumericUpDown.IsVisible = false;
                }
                else
                {
                    // Stored in tenths like the sensor value: raw 45 shows as 4.5, and the limits
                    // get the same division.
                    fuelSaftyPressureNumericUpDown.Value = Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.FuelSafetyPressure) / 10;
                    if (App.SharedConnectedDevice.LimitTableData.FuelSafetyPressureMin == App.SharedConnectedDevice.LimitTableData.FuelSafetyPressureMax)
                    { fuelSaftyPressureNumericUpDown.IsEnabled = false; }
                    else
                    {
                        fuelSaftyPressureNumericUpDown.Minimum = Convert.ToDouble(App.SharedConnectedDevice.LimitTableData.FuelSafetyPressureMin) / 10;
                        fuelSaftyPressureNumericUpDown.Maximum = Convert.ToDouble(App.SharedConnectedDevice.LimitTableData.FuelSafetyPressureMax) / 10;
                    }
                }


                // The fuel pump low limit is shown as stored, with raw limits.
                if ((App.SharedConnectedDevice.LimitTableData.FuelPumpLowLimitMin == 255) && (App.SharedConnectedDevice.LimitTableData.FuelPumpLowLimitMax == 255))
                {
                    fuelPumpLowNumericUpDown.IsVisible = false;
                }
                else
                {
                    fuelPumpLowNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.FuelPumpLowLimit;
                    if (App.SharedConnectedDevice.LimitTableData.FuelPumpLowLimitMin == App.SharedConnectedDevice.LimitTableData.FuelPumpLowLimitMax)
                    { fuelPumpLowNumericUpDown.IsEnabled = false; }
                    else
                    {
                        fuelPumpLowNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.FuelPumpLowLimitMin;
                        fuelPumpLowNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.FuelPumpLowLimitMax;
                    }
                }

                // The fuel pump high limit is shown as stored, with raw limits.
                if ((App.SharedConnectedDevice.LimitTableData.FuelPumpHighLimitMin == 255) && (App.SharedConnectedDevice.LimitTableData.FuelPumpHighLimitMax == 255))
                {
                    fuelPumpHighNumericUpDown.IsVisible = false;
                }
                else
                {
                    fuelPumpHighNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.FuelPumpHighLimit;
                    if (App.SharedConnectedDevice.LimitTableData.FuelPumpHighLimitMin == App.SharedConnectedDevice.LimitTableData.FuelPumpHighLimitMax)
                    { fuelPumpHighNumericUpDown.IsEnabled = false; }
                    else
                    {
                        fuelPumpHighNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.FuelPumpHighLimitMin;
                        fuelPumpHighNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.FuelPumpHighLimitMax;
                    }
                }

                // A fuel pump pin index above 0 is passed with the label to
                // DeviceHelper.DetermeGPDriverOutput; an index of 0 or below hides the label.
                if (App.SharedConnectedDevice.SetupTableData.FuelPumpPinIndex > 0)
                {
                    DeviceHelper.DetermeGPDriverOutput(App.SharedConnectedDevice.SetupTableData.FuelPumpPinIndex, fuelPumpDriverOutputValueLabel);
                }
                else
                {
                    fuelPumpDriverOutputValueLabel.IsVisible = false;
                }
                #endregion

                // Set only after every section has run without an exception. An exception jumps to
                // the catch and skips this line.
                loadCompleted = true;
            }
            catch (Exception ex)
            {
                // Reports the exception to App Center Crashes and returns without rethrowing. The
                // caller sees no error, and the page keeps whatever was set before the failure.
                Crashes.TrackError(ex);
            }
        }

        #endregion
    }
}
