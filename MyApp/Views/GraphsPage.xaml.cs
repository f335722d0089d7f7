/*
 * Builds a page of graph entries whose visibility follows the settings of the device held in
 * App.SharedConnectedDevice, and switches between two menu layouts as the page changes shape. The
 * constructor binds the view model, stores the callbacks it is given, and then runs one
 * independent section per setting: each section first reads a Min/Max pair from LimitTableData,
 * then a value from SetupTableData, and sets a Horizontal and a Vertical label to the same
 * visibility. OnSizeAllocated records the size and calls UpdateLayout only when it changes, and
 * UpdateLayout picks the horizontal or vertical menu. Every method sends any exception to
 * Crashes.TrackError and does not rethrow it.
 */
using System;
using Microsoft.AppCenter.Crashes;
using MyApp.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GraphsPage : ContentPage
    {
        /// <summary>
        /// Last size handled by OnSizeAllocated, kept so that UpdateLayout runs only when the size
        /// actually changes; the constructor seeds these from Width and Height before any layout
        /// has happened.
        /// </summary>
        private double width;
        private double height;
        private Action FlashWriteCallback;
        private Action<byte, byte, byte> ThreePartWriteCallback;
        private Action<string> SetActiveRealTimePageCallback;
        private Action<byte[]> GraphWriteCallback;
        private Action ExitCallback;
        private Action OfflineModeCallback;
        /// <summary>
        /// The callbacks are stored as given, with no null check, and are not called while the page
        /// is built. All of the visibility logic runs once, here, from the device tables as they
        /// are at this moment; a later change to those tables does not update the page.
        /// </summary>
        public GraphsPage(Action flashWriteCallback, Action<byte, byte, byte> threePartWriteCallback, Action<byte[]> graphWriteCallback, Action<string> setActiveRealTimePageCallback, BaseViewModel vm, Action exitCallback, Action offlineModeCallback)
        {
            try
            {
                // This must come before any use of the named labels, because it creates the
                // elements declared in the XAML. If it throws, the catch below skips every
                // visibility section and all labels keep their XAML defaults.
                InitializeComponent();

                // Xamarin.Forms reports -1 for Width and Height before the first layout pass, so
                // the first real OnSizeAllocated always differs from these values and runs
                // UpdateLayout.
                width = Width;
                height = Height;
                BindingContext = vm;

                FlashWriteCallback = flashWriteCallback;
                ThreePartWriteCallback = threePartWriteCallback;
                GraphWriteCallback = graphWriteCallback;
                SetActiveRealTimePageCallback = setActiveRealTimePageCallback;
                ExitCallback = exitCallback;
                OfflineModeCallback = offlineModeCallback;

                // The single & evaluates both comparisons, and both must be Byte.MaxValue for the
                // labels to be hidden whatever the setup value is. For example, Min 255 with Max 3
                // fails the test and falls through to the TPSSensorMode check. Every later section
                // opens with the same Min/Max test.
                if (App.SharedConnectedDevice.LimitTableData.TPSSensorModeMin == Byte.MaxValue & App.SharedConnectedDevice.LimitTableData.TPSSensorModeMax == Byte.MaxValue)
                {
                    tpsGraphHorizontalLabel.IsVisible = false;
                    tpsGraphVerticalLabel.IsVisible = false;
                }
                else
                {
                    // Only a mode of exactly 2 shows the TPS graph; values such as 1 or 3 hide it.
                    if (App.SharedConnectedDevice.SetupTableData.TPSSensorMode == 2)
                    {
                        tpsGraphHorizontalLabel.IsVisible = true;
                        tpsGraphVerticalLabel.IsVisible = true;
                    }
                    else
                    {
                        tpsGraphHorizontalLabel.IsVisible = false;
                        tpsGraphVerticalLabel.IsVisible = false;
                    }
                }

                // The lambda section switches two graphs at once, the manifold pressure and the
                // RPM pressure target voltage graphs, and each of them has a label for both
                // layouts, giving four labels.
                if (App.SharedConnectedDevice.LimitTableData.LambdaSensorModeMin == Byte.MaxValue & App.SharedConnectedDevice.LimitTableData.LambdaSensorModeMax == Byte.MaxValue)
                {
                    lambdaTargetVoltsManPresGraphHorizontalLabel.IsVisible = false;
                    lambdaTargetVoltsRPMPresGraphHorizontalLabel.IsVisible = false;
                    lambdaTargetVoltsManPresGraphVerticalLabel.IsVisible = false;
                    lambdaTargetVoltsRPMPresGraphVerticalLabel.IsVisible = false;
                }
                else
                {
                    // As with TPS, only a LambdaSensorMode of exactly 2 shows the lambda graphs.
                    if (App.SharedConnectedDevice.SetupTableData.LambdaSensorMode == 2)
                    {
                        lambdaTargetVoltsManPresGraphHorizontalLabel.IsVisible = true;
                        lambdaTargetVoltsRPMPresGraphHorizontalLabel.IsVisible = true;
                        lambdaTargetVoltsManPresGraphVerticalLabel.IsVisible = true;
                        lambdaTargetVoltsRPMPresGraphVerticalLabel.IsVisible = true;
                    }
                    else
                    {
                        lambdaTargetVoltsManPresGraphHorizontalLabel.IsVisible = false;
                        lambdaTargetVoltsRPMPresGraphHorizontalLabel.IsVisible = false;
                        lambdaTargetVoltsManPresGraphVerticalLabel.IsVisible = false;
                        lambdaTargetVoltsRPMPresGraphVerticalLabel.IsVisible = false;
                    }
                }

                // When both air temperature limits are Byte.MaxValue, the labels are hidden and
                // AirTempSensorMode is not read at all.
                if (App.SharedConnectedDevice.LimitTableData.AirTempSensorModeMin == Byte.MaxValue & App.SharedConnectedDevice.LimitTableData.AirTempSensorModeMax == Byte.MaxValue)
                {
                    airTempGraphHorizontalLabel.IsVisible = false;
                    airTempGraphVerticalLabel.IsVisible = false;
                }
                else
                {
                    // Any non-zero AirTempSensorMode shows the graph. The TPS, lambda, battery
                    // and fuel pressure sections instead require exactly 2.
                    if (App.SharedConnectedDevice.SetupTableData.AirTempSensorMode > 0)
                    {
                        airTempGraphHorizontalLabel.IsVisible = true;
                        airTempGraphVerticalLabel.IsVisible = true;
                    }
                    else
                    {
                        airTempGraphHorizontalLabel.IsVisible = false;
                        airTempGraphVerticalLabel.IsVisible = false;
                    }
                }

                // Water temperature controls two graphs: the plain water temperature graph and its
                // compensation graph. Both start from the same WaterTempSensorMode test, and a
                // second test below can hide the first one again.
                if (App.SharedConnectedDevice.LimitTableData.WaterTempSensorModeMin == Byte.MaxValue & App.SharedConnectedDevice.LimitTableData.WaterTempSensorModeMax == Byte.MaxValue)
                {
                    waterTempGraphHorizontalLabel.IsVisible = false;
                    waterTempCompensationGraphHorizontalLabel.IsVisible = false;
                    waterTempGraphVerticalLabel.IsVisible = false;
                    waterTempCompensationGraphVerticalLabel.IsVisible = false;
                }
                else
                {
                    // Any mode above zero shows both water temperature graphs for now. For
                    // example, mode 1 with AdjustmentType 3 leaves all four labels visible, while
                    // mode 1 with AdjustmentType 0 ends with only the compensation labels visible.
                    if (App.SharedConnectedDevice.SetupTableData.WaterTempSensorMode > 0)
                    {
                        waterTempGraphHorizontalLabel.IsVisible = true;
                        waterTempCompensationGraphHorizontalLabel.IsVisible = true;
                        waterTempGraphVerticalLabel.IsVisible = true;
                        waterTempCompensationGraphVerticalLabel.IsVisible = true;
                    }
                    else
                    {
                        waterTempGraphHorizontalLabel.IsVisible = false;
                        waterTempCompensationGraphHorizontalLabel.IsVisible = false;
                        waterTempGraphVerticalLabel.IsVisible = false;
                        waterTempCompensationGraphVerticalLabel.IsVisible = false;
                    }

                    // This check runs after the visibility is set above, so it can only turn the
                    // water temperature graph off. The compensation graph stays visible even when
                    // AdjustmentType is below 2.
                    if(waterTempGraphHorizontalLabel.IsVisible && App.SharedConnectedDevice.SetupTableData.AdjustmentType < 2)
                    {
                        waterTempGraphHorizontalLabel.IsVisible = false;
                        waterTempGraphVerticalLabel.IsVisible = false;
                    }
                }

                // The charge voltage graph is driven by the battery sensor fields and, like TPS,
                // needs BatterySensorMode to be exactly 2.
                if (App.SharedConnectedDevice.LimitTableData.BatterySensorModeMin == Byte.MaxValue & App.SharedConnectedDevice.LimitTableData.BatterySensorModeMax == Byte.MaxValue)
                {
                    chargeVoltageGraphHorizontalLabel.IsVisible = false;
                    chargeVoltageGraphVerticalLabel.IsVisible = false;
                }
                else
                {
                    if (App.SharedConnectedDevice.SetupTableData.BatterySensorMode == 2)
                    {
                        chargeVoltageGraphHorizontalLabel.IsVisible = true;
                        chargeVoltageGraphVerticalLabel.IsVisible = true;
                    }
                    else
                    {
                        chargeVoltageGraphHorizontalLabel.IsVisible = false;
                        chargeVoltageGraphVerticalLabel.IsVisible = false;
                    }
                }

                // The trailing degree graph is the only one controlled by EngineType.
                if (App.SharedConnectedDevice.LimitTableData.EngineTypeMin == Byte.MaxValue & App.SharedConnectedDevice.LimitTableData.EngineTypeMax == Byte.MaxValue)
                {
                    trailingDegreeGraphHorizontalLabel.IsVisible = false;
                    trailingDegreeGraphVerticalLabel.IsVisible = false;
                }
                else
                {
                    // Only EngineType 1 shows the trailing degree graph; 0, 2 and any other value
                    // hide it.
                    if (App.SharedConnectedDevice.SetupTableData.EngineType == 1)
                    {
                        trailingDegreeGraphHorizontalLabel.IsVisible = true;
                        trailingDegreeGraphVerticalLabel.IsVisible = true;
                    }
                    else
                    {
                        trailingDegreeGraphHorizontalLabel.IsVisible = false;
                        trailingDegreeGraphVerticalLabel.IsVisible = false;
                    }
                }

                // The fuel setpoint graph and the fuel pressure graph are shown and hidden
                // together. Neither has a setting of its own.
                if (App.SharedConnectedDevice.LimitTableData.FuelPressureModeMin == Byte.MaxValue & App.SharedConnectedDevice.LimitTableData.FuelPressureModeMax == Byte.MaxValue)
                {
                    fuelSetpointGraphHorizontalLabel.IsVisible = false;
                    fuelPressureGraphHorizontalLabel.IsVisible = false;
                    fuelSetpointGraphVerticalLabel.IsVisible = false;
                    fuelPressureGraphVerticalLabel.IsVisible = false;
                }
                else
                {
                    // Only a FuelPressureMode of exactly 2 shows both fuel pressure graphs.
                    if (App.SharedConnectedDevice.SetupTableData.FuelPressureMode == 2)
                    {
                        fuelSetpointGraphHorizontalLabel.IsVisible = true;
                        fuelPressureGraphHorizontalLabel.IsVisible = true;
                        fuelSetpointGraphVerticalLabel.IsVisible = true;
                        fuelPressureGraphVerticalLabel.IsVisible = true;
                    }
                    else
                    {
                        fuelSetpointGraphHorizontalLabel.IsVisible = false;
                        fuelPressureGraphHorizontalLabel.IsVisible = false;
                        fuelSetpointGraphVerticalLabel.IsVisible = false;
                        fuelPressureGraphVerticalLabel.IsVisible = false;
                    }
                }

                // The injection degrees graph depends on InjectionSyncTooth, which is also the
                // field checked in the limit table above.
                if (App.SharedConnectedDevice.LimitTableData.InjectionSyncToothMin == Byte.MaxValue & App.SharedConnectedDevice.LimitTableData.InjectionSyncToothMax == Byte.MaxValue)
                {
                    injectionDegreesGraphHorizontalLabel.IsVisible = false;
                    injectionDegreesGraphVerticalLabel.IsVisible = false;
                }
                else
                {
                    // Unlike the other sections, the injection degrees graph is shown when
                    // InjectionSyncTooth is zero, and hidden for any other value.
                    if (App.SharedConnectedDevice.SetupTableData.InjectionSyncTooth == 0)
                    {
                        injectionDegreesGraphHorizontalLabel.IsVisible = true;
                        injectionDegreesGraphVerticalLabel.IsVisible = true;
                    }
                    else
                    {
                        injectionDegreesGraphHorizontalLabel.IsVisible = false;
                        injectionDegreesGraphVerticalLabel.IsVisible = false;
                    }
                }

                // If both timing limits are Byte.MaxValue, all six timing labels (matrix, dynamic
                // and cruise, each in two layouts) are hidden before TimeTuningMode is even read.
                if (App.SharedConnectedDevice.LimitTableData.TimeTuningModeMin == Byte.MaxValue & App.SharedConnectedDevice.LimitTableData.TimeTuningModeMax == Byte.MaxValue)
                {
                    timingMatrixHorizontalLabel.IsVisible = false;
                    timingMatrixVerticalLabel.IsVisible = false;
                    dynamicTimingGraphHorizontalLabel.IsVisible = false;
                    cruiseTimingGraphHorizontalLabel.IsVisible = false;
                    dynamicTimingGraphVerticalLabel.IsVisible = false;
                    cruiseTimingGraphVerticalLabel.IsVisible = false;
                }
                else
                {
                    // Any TimeTuningMode outside 0 to 4 matches no case, so the six
                    // timing labels keep the visibility set in the XAML. Cases 0 and 1 show the
                    // same set, 2 shows all of them, and 3 and 4 hide only the dynamic timing
                    // graph.
                    switch (App.SharedConnectedDevice.SetupTableData.TimeTuningMode)
                    {
                        // Modes 0 and 1 set the same values: no timing matrix, dynamic and cruise
                        // graphs shown.
                        case 0:
                            timingMatrixHorizontalLabel.IsVisible = false;
                            timingMatrixVerticalLabel.IsVisible = false;
                            dynamicTimingGraphHorizontalLabel.IsVisible = true;
                            cruiseTimingGraphHorizontalLabel.IsVisible = true;
                            dynamicTimingGraphVerticalLabel.IsVisible = true;
                            cruiseTimingGraphVerticalLabel.IsVisible = true;
                            break;
                        case 1:
                            timingMatrixHorizontalLabel.IsVisible = false;
                            timingMatrixVerticalLabel.IsVisible = false;
                            dynamicTimingGraphHorizontalLabel.IsVisible = true;
                            cruiseTimingGraphHorizontalLabel.IsVisible = true;
                            dynamicTimingGraphVerticalLabel.IsVisible = true;
                            cruiseTimingGraphVerticalLabel.IsVisible = true;
                            break;
                        // Mode 2 is the only timing mode that shows all three timing views
                        // together.
                        case 2:
                            timingMatrixHorizontalLabel.IsVisible = true;
                            timingMatrixVerticalLabel.IsVisible = true;
                            dynamicTimingGraphHorizontalLabel.IsVisible = true;
                            cruiseTimingGraphHorizontalLabel.IsVisible = true;
                            dynamicTimingGraphVerticalLabel.IsVisible = true;
                            cruiseTimingGraphVerticalLabel.IsVisible = true;
                            break;
                        // Modes 3 and 4 set the same values: the matrix and cruise graph are shown
                        // without the dynamic graph.
                        case 3:
                            timingMatrixHorizontalLabel.IsVisible = true;
                            timingMatrixVerticalLabel.IsVisible = true;
                            dynamicTimingGraphHorizontalLabel.IsVisible = false;
                            cruiseTimingGraphHorizontalLabel.IsVisible = true;
                            dynamicTimingGraphVerticalLabel.IsVisible = false;
                            cruiseTimingGraphVerticalLabel.IsVisible = true;
                            break;
                        case 4:
                            timingMatrixHorizontalLabel.IsVisible = true;
                            timingMatrixVerticalLabel.IsVisible = true;
                            dynamicTimingGraphHorizontalLabel.IsVisible = false;
                            cruiseTimingGraphHorizontalLabel.IsVisible = true;
                            dynamicTimingGraphVerticalLabel.IsVisible = false;
                            cruiseTimingGraphVerticalLabel.IsVisible = true;
                            break;
                    }
                }

                // If both fuel tuning limits are Byte.MaxValue, all six fuel labels are hidden and
                // neither FuelTuningMode nor MicroFuelingType is read.
                if (App.SharedConnectedDevice.LimitTableData.FuelTuningModeMin == Byte.MaxValue & App.SharedConnectedDevice.LimitTableData.FuelTuningModeMax == Byte.MaxValue)
                {
                    fuelMatrixHorizontalLabel.IsVisible = false;
                    fuelMatrixVerticalLabel.IsVisible = false;
                    fuelLoadGraphHorizontalLabel.IsVisible = false;
                    fuelGraphHorizontalLabel.IsVisible = false;
                    fuelLoadGraphVerticalLabel.IsVisible = false;
                    fuelGraphVerticalLabel.IsVisible = false;
                }
                else
                {
                    // Any FuelTuningMode outside 0 to 4 matches no case, so the fuel labels
                    // keep their XAML visibility. The fuel matrix is shown only for types 2 to 4.
                    // The plain fuel graph is shown only for types 0 and 1.
                    switch (App.SharedConnectedDevice.SetupTableData.FuelTuningMode)
                    {
                        // Modes 0 and 1 set the same values: no fuel matrix, with both the load
                        // graph and the plain fuel graph shown.
                        case 0:
                            fuelMatrixHorizontalLabel.IsVisible = false;
                            fuelMatrixVerticalLabel.IsVisible = false;
                            fuelLoadGraphHorizontalLabel.IsVisible = true;
                            fuelLoadGraphVerticalLabel.IsVisible = true;
                            fuelGraphHorizontalLabel.IsVisible = true;
                            fuelGraphVerticalLabel.IsVisible = true;
                            break;
                        case 1:
                            fuelMatrixHorizontalLabel.IsVisible = false;
                            fuelMatrixVerticalLabel.IsVisible = false;
                            fuelLoadGraphHorizontalLabel.IsVisible = true;
                            fuelLoadGraphVerticalLabel.IsVisible = true;
                            fuelGraphHorizontalLabel.IsVisible = true;
                            fuelGraphVerticalLabel.IsVisible = true;
                            break;
                        case 2:
                            fuelMatrixHorizontalLabel.IsVisible = true;
                            fuelMatrixVerticalLabel.IsVisible = true;
                            // With MicroFuelingType equal to 2, only the load graph is added
                            // next to the matrix. With any other value, both the load graph and
                            // the fuel graph are hidden.
                            if (App.SharedConnectedDevice.SetupTableData.MicroFuelingType == 2)
                            {
                                fuelLoadGraphHorizontalLabel.IsVisible = true;
                                fuelLoadGraphVerticalLabel.IsVisible = true;
                                fuelGraphHorizontalLabel.IsVisible = false;
                                fuelGraphVerticalLabel.IsVisible = false;

                            }
                            else
                            {
                                fuelLoadGraphHorizontalLabel.IsVisible = false;
                                fuelLoadGraphVerticalLabel.IsVisible = false;
                                fuelGraphHorizontalLabel.IsVisible = false;
                                fuelGraphVerticalLabel.IsVisible = false;
                            }
                            break;
                        // Mode 3 repeats the mode 2 logic exactly, including the MicroFuelingType
                        // test. For example, mode 3 with MicroFuelingType 1 leaves only the two
                        // fuel matrix labels visible.
                        case 3:
                            fuelMatrixHorizontalLabel.IsVisible = true;
                            fuelMatrixVerticalLabel.IsVisible = true;
                            if (App.SharedConnectedDevice.SetupTableData.MicroFuelingType == 2)
                            {
                                fuelLoadGraphHorizontalLabel.IsVisible = true;
                                fuelLoadGraphVerticalLabel.IsVisible = true;
                                fuelGraphHorizontalLabel.IsVisible = false;
                                fuelGraphVerticalLabel.IsVisible = false;

                            }
                            else
                            {
                                fuelLoadGraphHorizontalLabel.IsVisible = false;
                                fuelLoadGraphVerticalLabel.IsVisible = false;
                                fuelGraphHorizontalLabel.IsVisible = false;
                                fuelGraphVerticalLabel.IsVisible = false;
                            }
                            break;
                        // Type 4 shows the load graph without checking MicroFuelingType, unlike
                        // types 2 and 3.
                        case 4:
                            fuelMatrixHorizontalLabel.IsVisible = true;
                            fuelMatrixVerticalLabel.IsVisible = true;
                            fuelLoadGraphHorizontalLabel.IsVisible = true;
                            fuelLoadGraphVerticalLabel.IsVisible = true;
                            fuelGraphHorizontalLabel.IsVisible = false;
                            fuelGraphVerticalLabel.IsVisible = false;
                            break;
                    }
                }
            }
            catch(Exception ex)
            {
                // Reports the exception through App Center and does not rethrow it, so the page is
                // still created. Sections after the failing line never run, so their labels keep
                // the visibility set in the XAML.
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Called by Xamarin.Forms for each layout pass, often more than once with the same size.
        /// The parameters hide the fields of the same name, which is why the fields are reached
        /// through this.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            try
            {


                // The base call comes first so the normal layout of the page still takes place
                // even when the size is unchanged and nothing else is done.
                base.OnSizeAllocated(width, height);
                // Compares with the last size seen. For example, turning the device from 400 by
                // 800 to 800 by 400 differs and triggers UpdateLayout, while a repeat call with
                // 800 by 400 does nothing. The doubles are compared exactly, so any tiny
                // difference also counts as a change.
                if (this.width != width || this.height != height)
                {
                    this.width = width;
                    this.height = height;
                    UpdateLayout();
                }
            }
            catch(Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Shows exactly one of the two menu containers, based on the sizes stored by
        /// OnSizeAllocated. It changes only the two menus and leaves the graph labels as the
        /// constructor set them.
        /// </summary>
        private void UpdateLayout()
        {
            try
            {
                // Only a strictly wider than tall size counts as horizontal. For example, 800 by
                // 400 shows menuOptionsHorizontal, while 400 by 800 and a square 600 by 600 both
                // show menuOptionsVertical. Before the first layout, both sizes are -1 and the
                // vertical menu is chosen.
                if (width > height)
                {
                    menuOptionsHorizontal.IsVisible = true;
                    menuOptionsVertical.IsVisible = false;
                }
                else
                {
                    menuOptionsHorizontal.IsVisible = false;
                    menuOptionsVertical.IsVisible = true;
                }
            }
            catch(Exception ex)
            {
                // A failure here is reported and swallowed, so the menus can be left as they were
                // until the next size change calls this method again.
                Crashes.TrackError(ex);
            }
        }
    }
}
