/*
 * Sends the currently selected manifold pressure curve to the connected device when the upload
 * button is released. The green highlight on the low-pressure image chooses between chart series 0
 * (low) and series 1 (high). Each point's Y value is offset by 100 and stored as a byte in the
 * shared setup table. The 32 stored bytes then go to GraphWriteCallback, after a leading byte that
 * is 219 for the low curve or 218 for the high curve.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AppCenter.Crashes;
using MyApp.Models;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyApp.Views.Graphs
{
    public partial class CruiseTimingGraphPage : ContentPage
    {
        /// <summary>
        /// Forwards the event to an awaitable method, which catches and reports its own errors.
        /// </summary>
        private async void UploadButton_Released(object sender, EventArgs e)
        {
            await UploadButton_ReleasedAsync((View)sender, e);
        }

        private async Task UploadButton_ReleasedAsync(View sender, EventArgs e)
        {
            try
            {
                int counter = 0;
                byte[] testData;
                if (manifoldPressureLowImage.BackgroundColor == Color.LimeGreen)
                {
                    // Each point becomes one byte, so a series longer than 32 points throws, and a
                    // shorter one leaves zeros at the end.
                    App.SharedConnectedDevice.SetupTableData.ManifoldPressureChartDataLowData = new byte[32];
                    foreach (var item in (List<ChartDataPoint>)chart.Series[0].ItemsSource)
                    {
                        // The +100 offset lets negative Y values fit in a byte. For example, Y =
                        // -20 is stored as 80. A sum outside 0–255 makes the conversion throw.
                        App.SharedConnectedDevice.SetupTableData.ManifoldPressureChartDataLowData[counter] = System.Convert.ToByte(item.Y + 100);
                        counter += 1;
                    }
                    testData = new byte[33];
                    testData[0] = System.Convert.ToByte(219);
                    // Position 0 holds the curve identifier, so copying starts at 1.
                    counter = 1;
                    foreach (var item in App.SharedConnectedDevice.SetupTableData.ManifoldPressureChartDataLowData)
                    {
                        testData[counter] = item;
                        counter += 1;
                    }
                }
                else
                {
                    App.SharedConnectedDevice.SetupTableData.ManifoldPressureChartDataHighData = new byte[32];
                    foreach (var item in (List<ChartDataPoint>)chart.Series[1].ItemsSource)
                    {
                        App.SharedConnectedDevice.SetupTableData.ManifoldPressureChartDataHighData[counter] = System.Convert.ToByte(item.Y + 100);
                        counter += 1;
                    }
                    testData = new byte[33];
                    testData[0] = System.Convert.ToByte(218);
                    counter = 1;
                    foreach (var item in App.SharedConnectedDevice.SetupTableData.ManifoldPressureChartDataHighData)
                    {
                        testData[counter] = item;
                        counter += 1;
                    }
                }

                if (testData.Length > 1)
                {
                    GraphWriteCallback(testData);
                }
            }
            catch (Exception ex)
            {
                // Errors are reported and nothing is sent to the device.
                Crashes.TrackError(ex);
            }
        }
    }
}
