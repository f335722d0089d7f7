using Microsoft.AppCenter.Crashes;
using MyApp.Views.Features;
using System;
using Xamarin.Forms;

namespace MyApp.Views
{
    // The Features menu's pages and the Engine Information entry. None of them shows real-time data.
    public partial class MainPage : ContentPage
    {
        async void engineInformation_Tapped(object sender, EventArgs e)
        {
            try
            {
                await Navigation.PushAsync(new EngineInformationPage(flashWriteDeviceCallback, threePartWriteDeviceCallback, vm));
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        async void fuelStartACCTiming_Tapped(object sender, EventArgs e)
        {
            try
            {
                await Navigation.PushAsync(new FuelStartAndACCTimingPage(flashWriteDeviceCallback, threePartWriteDeviceCallback, vm));
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        async void antiLag_Tapped(object sender, EventArgs e)
        {
            try
            {
                await Navigation.PushAsync(new AntiLagPage(flashWriteDeviceCallback, threePartWriteDeviceCallback, vm));
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// The VVTI cam control settings are on TurboPage.
        /// </summary>
        async void camControl_Tapped(object sender, EventArgs e)
        {
            try
            {
                await Navigation.PushAsync(new TurboPage(flashWriteDeviceCallback, threePartWriteDeviceCallback, vm, exitCallback, offlineModeCallback));
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
    }
}
