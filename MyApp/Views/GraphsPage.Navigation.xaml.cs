/*
 * Handlers for the graphs page that open one editor page per graph or matrix, and forward the
 * flash-write, offline and exit buttons to callbacks this page holds. Each graph handler first
 * passes a fixed string key to SetActiveRealTimePageCallback. It then builds the target page from
 * the shared callbacks and the page's BindingContext cast to BaseViewModel, and pushes that page
 * onto the navigation stack. The two matrix handlers keep the same order, but the new page gets
 * ThreePartWriteCallback instead of SetActiveRealTimePageCallback. A failure in a navigation
 * handler is recorded with App Center Crashes and shown as an alert, while the offline and exit
 * handlers only record it.
 */
using MyApp.Models;
using MyApp.ViewModels;
using MyApp.Views.Graphs;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyApp.Views
{
    public partial class GraphsPage : ContentPage
    {
        /// <summary>
        /// Event handlers have to return void, so nothing awaits this method and the try block is
        /// the only place its errors are caught.
        /// </summary>
        private async void dynamicTimingGraph_Tapped(object sender, EventArgs e)
        {
            // The key call, the cast, page construction and PushAsync all sit inside the try, so a
            // throw from any of them goes to the same catch.
            try
            {                
                // The key is set before the push, so if construction or PushAsync throws, the
                // callback has already received "DynamicTimingGraph" and the catch does not undo
                // it.
                SetActiveRealTimePageCallback("DynamicTimingGraph");
                // The cast throws InvalidCastException when BindingContext is not a BaseViewModel,
                // and the catch below handles it. The new page gets the same delegate references
                // this page holds, so its writes, exit and offline actions run the same callbacks.
                await Navigation.PushAsync(new DynamicTimingGraphPage(FlashWriteCallback, GraphWriteCallback, (BaseViewModel)BindingContext, SetActiveRealTimePageCallback, ExitCallback, OfflineModeCallback));
            }
            catch (Exception ex)
            {
                // TrackError records the handled exception before the alert opens, so it is logged
                // whether or not the user dismisses the dialog.
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                // Awaiting the alert holds the handler until OK is tapped. The user stays on this
                // page and can tap the item again.
                await DisplayAlert("Navigation", "An error occured during the navigation button press. Please try again!", "OK");
            }
        }
        /// <summary>
        /// Same sequence as the dynamic timing handler, with the key "CruiseTimingGraph" and
        /// CruiseTimingGraphPage.
        /// </summary>
        private async void cruiseTimingGraph_Tapped(object sender, EventArgs e)
        {
            try
            {                
                SetActiveRealTimePageCallback("CruiseTimingGraph");
                await Navigation.PushAsync(new CruiseTimingGraphPage(FlashWriteCallback, GraphWriteCallback, (BaseViewModel)BindingContext, SetActiveRealTimePageCallback, ExitCallback, OfflineModeCallback));
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                await DisplayAlert("Navigation", "An error occured during the navigation button press. Please try again!", "OK");
            }
        }
        /// <summary>
        /// FuelLoadGraphPage is the only graph page here that also gets ThreePartWriteCallback. It
        /// is passed second, between the flash and graph write callbacks, and the argument order
        /// must match that constructor.
        /// </summary>
        private async void fuelLoadGraph_Tapped(object sender, EventArgs e)
        {
            try
            {                
                SetActiveRealTimePageCallback("FuelLoadGraph");
                await Navigation.PushAsync(new FuelLoadGraphPage(FlashWriteCallback, ThreePartWriteCallback, GraphWriteCallback, (BaseViewModel)BindingContext, SetActiveRealTimePageCallback, ExitCallback, OfflineModeCallback));
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                await DisplayAlert("Navigation", "An error occured during the navigation button press. Please try again!", "OK");
            }
        }
        /// <summary>
        /// Same sequence with the key "FuelGraph" and FuelGraphPage.
        /// </summary>
        private async void fuelGraph_Tapped(object sender, EventArgs e)
        {
            try
            {                
                SetActiveRealTimePageCallback("FuelGraph");
                await Navigation.PushAsync(new FuelGraphPage(FlashWriteCallback, GraphWriteCallback, (BaseViewModel)BindingContext, SetActiveRealTimePageCallback, ExitCallback, OfflineModeCallback));
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                await DisplayAlert("Navigation", "An error occured during the navigation button press. Please try again!", "OK");
            }
        }
        /// <summary>
        /// Same sequence with the key "TPSGraph" and TPSGraphPage.
        /// </summary>
        private async void tpsGraph_Tapped(object sender, EventArgs e)
        {
            try
            {                
                SetActiveRealTimePageCallback("TPSGraph");
                await Navigation.PushAsync(new TPSGraphPage(FlashWriteCallback, GraphWriteCallback, (BaseViewModel)BindingContext, SetActiveRealTimePageCallback, ExitCallback, OfflineModeCallback));
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                await DisplayAlert("Navigation", "An error occured during the navigation button press. Please try again!", "OK");
            }
        }        
        /// <summary>
        /// Same sequence with the key "LambdaTargetVoltsManPresGraph" and the page of the same
        /// name.
        /// </summary>
        private async void lambdaTargetVoltsManPresGraph_Tapped(object sender, EventArgs e)
        {
            try
            {                
                SetActiveRealTimePageCallback("LambdaTargetVoltsManPresGraph");
                await Navigation.PushAsync(new LambdaTargetVoltsManPresGraphPage(FlashWriteCallback, GraphWriteCallback, (BaseViewModel)BindingContext, SetActiveRealTimePageCallback, ExitCallback, OfflineModeCallback));
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                await DisplayAlert("Navigation", "An error occured during the navigation button press. Please try again!", "OK");
            }
        }
        private async void lambdaTargetVoltsRPMPresGraph_Tapped(object sender, EventArgs e)
        {
            try
            {                
                // The key ends in RPMPresGraph, but the page built below is
                // LambdaTargetVoltsRPMCompGraphPage. Anything that matches on the key must use the
                // string exactly as written here.
                SetActiveRealTimePageCallback("LambdaTargetVoltsRPMPresGraph");
                await Navigation.PushAsync(new LambdaTargetVoltsRPMCompGraphPage(FlashWriteCallback, GraphWriteCallback, (BaseViewModel)BindingContext, SetActiveRealTimePageCallback, ExitCallback, OfflineModeCallback));
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                await DisplayAlert("Navigation", "An error occured during the navigation button press. Please try again!", "OK");
            }
        }
        private async void airTempGraph_Tapped(object sender, EventArgs e)
        {
            try
            {                
                // The key spells out "AirTemperatureGraph" while the page class is
                // AirTempGraphPage. The string passed here is the value that matching on the key
                // depends on.
                SetActiveRealTimePageCallback("AirTemperatureGraph");
                await Navigation.PushAsync(new AirTempGraphPage(FlashWriteCallback, GraphWriteCallback, (BaseViewModel)BindingContext, SetActiveRealTimePageCallback, ExitCallback, OfflineModeCallback));
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                await DisplayAlert("Navigation", "An error occured during the navigation button press. Please try again!", "OK");
            }
        }
        private async void waterTempGraph_Tapped(object sender, EventArgs e)
        {
            try
            {                
                // The key is "WaterTemperatureGraph" and the page is WaterTempGraphPage, following
                // the same spelled-out pattern as the air temperature key.
                SetActiveRealTimePageCallback("WaterTemperatureGraph");
                await Navigation.PushAsync(new WaterTempGraphPage(FlashWriteCallback, GraphWriteCallback, (BaseViewModel)BindingContext, SetActiveRealTimePageCallback, ExitCallback, OfflineModeCallback));
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                await DisplayAlert("Navigation", "An error occured during the navigation button press. Please try again!", "OK");
            }
        }
        private async void waterTempCompensationGraph_Tapped(object sender, EventArgs e)
        {
            try
            {                
                // The key is "WaterTemperatureCompensationGraph" and the page is
                // WaterTempCompGraphPage.
                SetActiveRealTimePageCallback("WaterTemperatureCompensationGraph");
                await Navigation.PushAsync(new WaterTempCompGraphPage(FlashWriteCallback, GraphWriteCallback, (BaseViewModel)BindingContext, SetActiveRealTimePageCallback, ExitCallback, OfflineModeCallback));
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                await DisplayAlert("Navigation", "An error occured during the navigation button press. Please try again!", "OK");
            }
        }
        /// <summary>
        /// Same sequence with the key "ChargeVoltageGraph" and ChargeVoltageGraphPage.
        /// </summary>
        private async void chargeVoltageGraph_Tapped(object sender, EventArgs e)
        {
            try
            {                
                SetActiveRealTimePageCallback("ChargeVoltageGraph");
                await Navigation.PushAsync(new ChargeVoltageGraphPage(FlashWriteCallback, GraphWriteCallback, (BaseViewModel)BindingContext, SetActiveRealTimePageCallback, ExitCallback, OfflineModeCallback));
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                await DisplayAlert("Navigation", "An error occured during the navigation button press. Please try again!", "OK");
            }
        }
        /// <summary>
        /// Same sequence with the key "FuelSetpointGraph" and FuelSetpointGraphPage.
        /// </summary>
        private async void fuelSetpointGraph_Tapped(object sender, EventArgs e)
        {
            try
            {                
                SetActiveRealTimePageCallback("FuelSetpointGraph");
                await Navigation.PushAsync(new FuelSetpointGraphPage(FlashWriteCallback, GraphWriteCallback, (BaseViewModel)BindingContext, SetActiveRealTimePageCallback, ExitCallback, OfflineModeCallback));
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                await DisplayAlert("Navigation", "An error occured during the navigation button press. Please try again!", "OK");
            }
        }
        /// <summary>
        /// Same sequence with the key "FuelPressureGraph" and FuelPressureGraphPage.
        /// </summary>
        private async void fuelPressureGraph_Tapped(object sender, EventArgs e)
        {
            try
            {                
                SetActiveRealTimePageCallback("FuelPressureGraph");
                await Navigation.PushAsync(new FuelPressureGraphPage(FlashWriteCallback, GraphWriteCallback, (BaseViewModel)BindingContext, SetActiveRealTimePageCallback, ExitCallback, OfflineModeCallback));
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                await DisplayAlert("Navigation", "An error occured during the navigation button press. Please try again!", "OK");
            }
        }
        /// <summary>
        /// Same sequence with the key "InjectionDegreesGraph" and InjectionDegreesGraphPage.
        /// </summary>
        private async void injectionDegreesGraph_Tapped(object sender, EventArgs e)
        {
            try
            {                
                SetActiveRealTimePageCallback("InjectionDegreesGraph");
                await Navigation.PushAsync(new InjectionDegreesGraphPage(FlashWriteCallback, GraphWriteCallback, (BaseViewModel)BindingContext, SetActiveRealTimePageCallback, ExitCallback, OfflineModeCallback));
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                await DisplayAlert("Navigation", "An error occured during the navigation button press. Please try again!", "OK");
            }
        }
        private async void trailingDegreeGraph_Tapped(object sender, EventArgs e)
        {
            try
            {                
                // The key uses the plural "TrailingDegreesGraph", while the handler and page names
                // use the singular Degree.
                SetActiveRealTimePageCallback("TrailingDegreesGraph");
                await Navigation.PushAsync(new TrailingDegreeGraphPage(FlashWriteCallback, GraphWriteCallback, (BaseViewModel)BindingContext, SetActiveRealTimePageCallback, ExitCallback, OfflineModeCallback));
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                await DisplayAlert("Navigation", "An error occured during the navigation button press. Please try again!", "OK");
            }
        }
        /// <summary>
        /// This handler has no try/catch, so an exception from FlashWriteCallback leaves the
        /// handler without being recorded or alerted.
        /// </summary>
        private void flashWrite_Tapped(object sender, EventArgs e)
        {
            // Invoke() calls the delegate directly, the same as FlashWriteCallback(). It throws
            // NullReferenceException if the field is null.
            FlashWriteCallback.Invoke();
        }

        /// <summary>
        /// Matrix pages take ThreePartWriteCallback third, after the flash and graph write
        /// callbacks, and get no SetActiveRealTimePageCallback. This handler still sets the
        /// "TimingMatrix" key before the push.
        /// </summary>
        private async void timingMatrix_Tapped(object sender, EventArgs e)
        {
            try
            {
                SetActiveRealTimePageCallback("TimingMatrix");
                // The argument order here differs from FuelLoadGraphPage, where
                // ThreePartWriteCallback comes before GraphWriteCallback. Each constructor defines
                // its own order.
                await Navigation.PushAsync(new TimingMatrixPage(FlashWriteCallback, GraphWriteCallback, ThreePartWriteCallback, (BaseViewModel)BindingContext, ExitCallback, OfflineModeCallback));
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                await DisplayAlert("Navigation", "An error occured during the navigation button press. Please try again!", "OK");
            }
        }
        /// <summary>
        /// Same order as the timing matrix handler, with the key "FuelMatrix" and FuelMatrixPage.
        /// </summary>
        private async void fuelMatrix_Tapped(object sender, EventArgs e)
        {
            try
            {
                SetActiveRealTimePageCallback("FuelMatrix");
                await Navigation.PushAsync(new FuelMatrixPage(FlashWriteCallback, GraphWriteCallback, ThreePartWriteCallback, (BaseViewModel)BindingContext, ExitCallback, OfflineModeCallback));
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                await DisplayAlert("Navigation", "An error occured during the navigation button press. Please try again!", "OK");
            }
        }
        /// <summary>
        /// This handler is synchronous because it awaits nothing. An error from OfflineModeCallback
        /// is recorded with App Center but, unlike a navigation failure, shows no alert.
        /// </summary>
        private void OfflineMode_Clicked(object sender, EventArgs e)
        {
            try
            {
                OfflineModeCallback();
            }
            catch (Exception ex)
            {

                // The exception is swallowed after it is recorded, so the page stays open and the
                // button can be pressed again.
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Same pattern as the offline handler, applied to ExitCallback.
        /// </summary>
        private void ExitThread_Clicked(object sender, EventArgs e)
        {
            try
            {
                ExitCallback();
            }
            catch (Exception ex)
            {

                // As with the offline handler, the error is recorded silently and control returns
                // to this page.
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }
    }
}
