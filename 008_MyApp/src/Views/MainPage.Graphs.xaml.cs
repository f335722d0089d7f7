using Microsoft.AppCenter.Crashes;
using MyApp.Views.Graphs;
using System;
using Xamarin.Forms;

namespace MyApp.Views
{
    /// <summary>
    /// The Graphs menu rows: each sets the real-time page MainPage.5 fills the overlay for, then
    /// opens its graph, as GraphsPage.2's handlers do.
    /// </summary>
    public partial class MainPage : ContentPage
    {
        async void tpsGraph_Tapped(object sender, EventArgs e)
        {
            try
            {
                setActiveRealTimePageCallback("TPSGraph");
                await Navigation.PushAsync(new TPSGraphPage(flashWriteDeviceCallback, graphWriteDeviceCallback, vm, setActiveRealTimePageCallback, exitCallback, offlineModeCallback));
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        async void waterTempGraph_Tapped(object sender, EventArgs e)
        {
            try
            {
                setActiveRealTimePageCallback("WaterTemperatureGraph");
                await Navigation.PushAsync(new WaterTempGraphPage(flashWriteDeviceCallback, graphWriteDeviceCallback, vm, setActiveRealTimePageCallback, exitCallback, offlineModeCallback));
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        async void waterTempCompGraph_Tapped(object sender, EventArgs e)
        {
            try
            {
                setActiveRealTimePageCallback("WaterTemperatureCompensationGraph");
                await Navigation.PushAsync(new WaterTempCompGraphPage(flashWriteDeviceCallback, graphWriteDeviceCallback, vm, setActiveRealTimePageCallback, exitCallback, offlineModeCallback));
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        async void airGraph_Tapped(object sender, EventArgs e)
        {
            try
            {
                setActiveRealTimePageCallback("AirTemperatureGraph");
                await Navigation.PushAsync(new AirTempGraphPage(flashWriteDeviceCallback, graphWriteDeviceCallback, vm, setActiveRealTimePageCallback, exitCallback, offlineModeCallback));
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        async void chargeVoltageGraph_Tapped(object sender, EventArgs e)
        {
            try
            {
                setActiveRealTimePageCallback("ChargeVoltageGraph");
                await Navigation.PushAsync(new ChargeVoltageGraphPage(flashWriteDeviceCallback, graphWriteDeviceCallback, vm, setActiveRealTimePageCallback, exitCallback, offlineModeCallback));
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        async void lambdaTargetVoltsManGraph_Tapped(object sender, EventArgs e)
        {
            try
            {
                setActiveRealTimePageCallback("LambdaTargetVoltsManPresGraph");
                await Navigation.PushAsync(new LambdaTargetVoltsManPresGraphPage(flashWriteDeviceCallback, graphWriteDeviceCallback, vm, setActiveRealTimePageCallback, exitCallback, offlineModeCallback));
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        async void lambdaTargetVoltsRPMGraph_Tapped(object sender, EventArgs e)
        {
            try
            {
                setActiveRealTimePageCallback("LambdaTargetVoltsRPMPresGraph");
                await Navigation.PushAsync(new LambdaTargetVoltsRPMCompGraphPage(flashWriteDeviceCallback, graphWriteDeviceCallback, vm, setActiveRealTimePageCallback, exitCallback, offlineModeCallback));
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        async void fuelPressureGraph_Tapped(object sender, EventArgs e)
        {
            try
            {
                setActiveRealTimePageCallback("FuelPressureGraph");
                await Navigation.PushAsync(new FuelPressureGraphPage(flashWriteDeviceCallback, graphWriteDeviceCallback, vm, setActiveRealTimePageCallback, exitCallback, offlineModeCallback));
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        async void fuelSetpointGraph_Tapped(object sender, EventArgs e)
        {
            try
            {
                setActiveRealTimePageCallback("FuelSetpointGraph");
                await Navigation.PushAsync(new FuelSetpointGraphPage(flashWriteDeviceCallback, graphWriteDeviceCallback, vm, setActiveRealTimePageCallback, exitCallback, offlineModeCallback));
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        async void trailingDegreesGraph_Tapped(object sender, EventArgs e)
        {
            try
            {
                setActiveRealTimePageCallback("TrailingDegreesGraph");
                await Navigation.PushAsync(new TrailingDegreeGraphPage(flashWriteDeviceCallback, graphWriteDeviceCallback, vm, setActiveRealTimePageCallback, exitCallback, offlineModeCallback));
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        async void injectionDegreesGraph_Tapped(object sender, EventArgs e)
        {
            try
            {
                setActiveRealTimePageCallback("InjectionDegreesGraph");
                await Navigation.PushAsync(new InjectionDegreesGraphPage(flashWriteDeviceCallback, graphWriteDeviceCallback, vm, setActiveRealTimePageCallback, exitCallback, offlineModeCallback));
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        async void dynamicTimingGraph_Tapped(object sender, EventArgs e)
        {
            try
            {
                setActiveRealTimePageCallback("DynamicTimingGraph");
                await Navigation.PushAsync(new DynamicTimingGraphPage(flashWriteDeviceCallback, graphWriteDeviceCallback, vm, setActiveRealTimePageCallback, exitCallback, offlineModeCallback));
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        async void cruiseTimingGraph_Tapped(object sender, EventArgs e)
        {
            try
            {
                setActiveRealTimePageCallback("CruiseTimingGraph");
                await Navigation.PushAsync(new CruiseTimingGraphPage(flashWriteDeviceCallback, graphWriteDeviceCallback, vm, setActiveRealTimePageCallback, exitCallback, offlineModeCallback));
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        async void fuelLoadGraph_Tapped(object sender, EventArgs e)
        {
            try
            {
                setActiveRealTimePageCallback("FuelLoadGraph");
                await Navigation.PushAsync(new FuelLoadGraphPage(flashWriteDeviceCallback, threePartWriteDeviceCallback, graphWriteDeviceCallback, vm, setActiveRealTimePageCallback, exitCallback, offlineModeCallback));
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        async void fuelGraph_Tapped(object sender, EventArgs e)
        {
            try
            {
                setActiveRealTimePageCallback("FuelGraph");
                await Navigation.PushAsync(new FuelGraphPage(flashWriteDeviceCallback, graphWriteDeviceCallback, vm, setActiveRealTimePageCallback, exitCallback, offlineModeCallback));
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
    }
}
