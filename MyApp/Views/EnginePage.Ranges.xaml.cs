/*
 * Handlers for the engine page's two range spinners and two buttons. A spinner change scales the
 * value to an integer, stores it in the shared device's setup table and sends it as one byte via
 * ThreePartWriteCallback. The buttons call their callbacks. Every handler reports exceptions to
 * App Center instead of rethrowing.
 */
using System;

using Xamarin.Forms;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;

using MyApp.Models;

namespace MyApp.Views
{
    public partial class EnginePage : ContentPage
    {
        private void engineConfigurationMapRangeNumericUpDown_ValueChanged(object sender, Xamarin.Forms.ValueChangedEventArgs e)
        {
            try
            {
                // Changes made before loadCompleted is set are ignored, so nothing is stored or
                // sent until then.
                if (loadCompleted)
                {
                    // The value is stored in tenths: 2.5 becomes 25.
                    App.SharedConnectedDevice.SetupTableData.MapScale = Convert.ToInt32(engineConfigurationMapRangeNumericUpDown.Value * 10d);
                    // Values above 255 make Convert.ToByte throw after MapScale is already stored.
                    ThreePartWriteCallback(0xE6, 0x53, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.MapScale));
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void engineConfigurationRPMRangeNumericUpDown_ValueChanged(object sender, Xamarin.Forms.ValueChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    // The range is stored in hundreds and rounded to even: 6550 becomes 66.
                    App.SharedConnectedDevice.SetupTableData.RPMRange = Convert.ToInt32(engineConfigurationRPMRangeNumericUpDown.Value / 100d);
                    ThreePartWriteCallback(0xE6, 0x51, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.RPMRange));
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void OfflineMode_Clicked(object sender, EventArgs e)
        {
            try
            {
                OfflineModeCallback();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void ExitThread_Clicked(object sender, EventArgs e)
        {
            try
            {
                ExitCallback();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
    }
}
