using MyApp.Views.Features;
using System;
using Xamarin.Forms;

namespace MyApp.Views
{
    // The Features menu's pages and the Engine Information entry. None of them shows real-time data.
    public partial class MainPage : ContentPage
    {
        void engineInformation_Tapped(object sender, EventArgs e) => OpenPage(null, () => new EngineInformationPage(flashWriteDeviceCallback, threePartWriteDeviceCallback, vm));
        void fuelStartACCTiming_Tapped(object sender, EventArgs e) => OpenPage(null, () => new FuelStartAndACCTimingPage(flashWriteDeviceCallback, threePartWriteDeviceCallback, vm));
        void antiLag_Tapped(object sender, EventArgs e) => OpenPage(null, () => new AntiLagPage(flashWriteDeviceCallback, threePartWriteDeviceCallback, vm));

        /// <summary>
        /// The VVTI cam control settings are on TurboPage.
        /// </summary>
        void camControl_Tapped(object sender, EventArgs e) => OpenPage(null, () => new TurboPage(flashWriteDeviceCallback, threePartWriteDeviceCallback, vm, exitCallback, offlineModeCallback));
    }
}
