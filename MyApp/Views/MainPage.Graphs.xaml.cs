/*
 * Turns each Graphs menu tap into an OpenPage call that pairs a real-time key with a factory
 * lambda. OpenPage hands the key to setActiveRealTimePageCallback first, and only then runs the
 * lambda and pushes the page, so no graph page exists before its row is tapped and each tap builds
 * a fresh one. Every graph page gets the same shared vm and MainPage's callbacks for flash writes,
 * graph writes, choosing the real-time key, exiting and going offline. Any exception from building
 * or pushing is caught in OpenPage and sent to Crashes.
 */
using MyApp.Views.Graphs;
using System;
using Xamarin.Forms;

namespace MyApp.Views
{
    /// <summary>
    /// The Graphs menu rows: each sets the real-time page MainPage.RealTime fills the overlay for, then
    /// opens its graph, as GraphsPage.Navigation's handlers do.
    /// </summary>
    public partial class MainPage : ContentPage
    {
        /// <summary>
        /// Each row pairs its key and page type by hand, and the key is the value
        /// setActiveRealTimePageCallback receives, so changing a graph page means checking its
        /// string here too.
        /// </summary>
        void tpsGraph_Tapped(object sender, EventArgs e) => OpenPage("TPSGraph", () => new TPSGraphPage(flashWriteDeviceCallback, graphWriteDeviceCallback, vm, setActiveRealTimePageCallback, exitCallback, offlineModeCallback));
        /// <summary>
        /// The page is created inside the lambda rather than up front, so a constructor that throws
        /// is caught by OpenPage's try block instead of escaping the tap handler.
        /// </summary>
        void waterTempGraph_Tapped(object sender, EventArgs e) => OpenPage("WaterTemperatureGraph", () => new WaterTempGraphPage(flashWriteDeviceCallback, graphWriteDeviceCallback, vm, setActiveRealTimePageCallback, exitCallback, offlineModeCallback));
        void waterTempCompGraph_Tapped(object sender, EventArgs e) => OpenPage("WaterTemperatureCompensationGraph", () => new WaterTempCompGraphPage(flashWriteDeviceCallback, graphWriteDeviceCallback, vm, setActiveRealTimePageCallback, exitCallback, offlineModeCallback));
        void airGraph_Tapped(object sender, EventArgs e) => OpenPage("AirTemperatureGraph", () => new AirTempGraphPage(flashWriteDeviceCallback, graphWriteDeviceCallback, vm, setActiveRealTimePageCallback, exitCallback, offlineModeCallback));
        void chargeVoltageGraph_Tapped(object sender, EventArgs e) => OpenPage("ChargeVoltageGraph", () => new ChargeVoltageGraphPage(flashWriteDeviceCallback, graphWriteDeviceCallback, vm, setActiveRealTimePageCallback, exitCallback, offlineModeCallback));
        void lambdaTargetVoltsManGraph_Tapped(object sender, EventArgs e) => OpenPage("LambdaTargetVoltsManPresGraph", () => new LambdaTargetVoltsManPresGraphPage(flashWriteDeviceCallback, graphWriteDeviceCallback, vm, setActiveRealTimePageCallback, exitCallback, offlineModeCallback));
        void lambdaTargetVoltsRPMGraph_Tapped(object sender, EventArgs e) => OpenPage("LambdaTargetVoltsRPMPresGraph", () => new LambdaTargetVoltsRPMCompGraphPage(flashWriteDeviceCallback, graphWriteDeviceCallback, vm, setActiveRealTimePageCallback, exitCallback, offlineModeCallback));
        void fuelPressureGraph_Tapped(object sender, EventArgs e) => OpenPage("FuelPressureGraph", () => new FuelPressureGraphPage(flashWriteDeviceCallback, graphWriteDeviceCallback, vm, setActiveRealTimePageCallback, exitCallback, offlineModeCallback));
        void fuelSetpointGraph_Tapped(object sender, EventArgs e) => OpenPage("FuelSetpointGraph", () => new FuelSetpointGraphPage(flashWriteDeviceCallback, graphWriteDeviceCallback, vm, setActiveRealTimePageCallback, exitCallback, offlineModeCallback));
        void trailingDegreesGraph_Tapped(object sender, EventArgs e) => OpenPage("TrailingDegreesGraph", () => new TrailingDegreeGraphPage(flashWriteDeviceCallback, graphWriteDeviceCallback, vm, setActiveRealTimePageCallback, exitCallback, offlineModeCallback));
        void injectionDegreesGraph_Tapped(object sender, EventArgs e) => OpenPage("InjectionDegreesGraph", () => new InjectionDegreesGraphPage(flashWriteDeviceCallback, graphWriteDeviceCallback, vm, setActiveRealTimePageCallback, exitCallback, offlineModeCallback));
        void dynamicTimingGraph_Tapped(object sender, EventArgs e) => OpenPage("DynamicTimingGraph", () => new DynamicTimingGraphPage(flashWriteDeviceCallback, graphWriteDeviceCallback, vm, setActiveRealTimePageCallback, exitCallback, offlineModeCallback));
        void cruiseTimingGraph_Tapped(object sender, EventArgs e) => OpenPage("CruiseTimingGraph", () => new CruiseTimingGraphPage(flashWriteDeviceCallback, graphWriteDeviceCallback, vm, setActiveRealTimePageCallback, exitCallback, offlineModeCallback));
        /// <summary>
        /// Unlike the other graph rows, FuelLoadGraphPage also receives
        /// threePartWriteDeviceCallback, placed second between the flash-write and graph-write
        /// callbacks; the argument order must follow its constructor.
        /// </summary>
        void fuelLoadGraph_Tapped(object sender, EventArgs e) => OpenPage("FuelLoadGraph", () => new FuelLoadGraphPage(flashWriteDeviceCallback, threePartWriteDeviceCallback, graphWriteDeviceCallback, vm, setActiveRealTimePageCallback, exitCallback, offlineModeCallback));
        void fuelGraph_Tapped(object sender, EventArgs e) => OpenPage("FuelGraph", () => new FuelGraphPage(flashWriteDeviceCallback, graphWriteDeviceCallback, vm, setActiveRealTimePageCallback, exitCallback, offlineModeCallback));
    }
}
