/*
 * Converts the edited fuel chart back into a byte table, stores it on the connected device's setup
 * data and passes a framed array to GraphWriteCallback. A LimeGreen fueling image selects the
 * 64-point pressure series (Series[1]) with leading byte 228; any other color selects the 32-point
 * vacuum series (Series[0]) with leading byte 222. Each point's Y is scaled by a factor chosen by
 * FuelTuningMode.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Forms = Xamarin.Forms;
using Infragistics.XamarinForms.Controls.Charts;
using MyApp.Models;
using Xamarin.CommunityToolkit.Extensions;

namespace MyApp.Views.Graphs
{
    public partial class FuelLoadGraphPage : Forms.ContentPage
    {
        private async Task OnSaveAndCloseButtonClickedAsync()
        {
            try
            {
                byte[] fuelTableBytes = new byte[33];

                if (fuelingImage.BackgroundColor == Forms::Color.LimeGreen)
                {
                    int count = 0;
                    fuelTableBytes = new byte[65];
                    byte[] pressureData = new byte[64];
                    // More than 64 points throws IndexOutOfRangeException, and fewer points leave
                    // the trailing bytes at zero.
                    foreach (ChartDataPoint fp in ((List<ChartDataPoint>)((XamDataChart)chart).Series[1].ItemsSource))
                    {
                        if (App.SharedConnectedDevice.SetupTableData.FuelTuningMode == 4)
                        {
                            // Convert.ToByte rounds to the nearest value (halves go to even) and
                            // throws OverflowException outside 0–255, so in mode 4 a Y of 100 is
                            // stored as 50.
                            pressureData[count] = Convert.ToByte(fp.Y / 2);
                        }
                        else
                        {
                            // A Y of 12.5 is stored as 125, but a Y of 26 gives 260 and throws.
                            pressureData[count] = Convert.ToByte(fp.Y * 10);
                        }
                        count++;
                    }
                    App.SharedConnectedDevice.SetupTableData.ManifoldVSFuelPressureChartData = pressureData;
                    // The array holds byte 228 first, then the stored 64 bytes copied in from
                    // offset 1.
                    fuelTableBytes[0] = Convert.ToByte(228);
                    count = 1;
                    foreach (byte fv in App.SharedConnectedDevice.SetupTableData.ManifoldVSFuelPressureChartData)
                    {
                        fuelTableBytes[count] = fv;
                        count++;
                    }

                }
                else
                {
                    int count = 0;
                    fuelTableBytes = new byte[33];
                    byte[] vacuumData = new byte[32];
                    // More than 32 points throws, and fewer points leave trailing zeros.
                    foreach (ChartDataPoint mf in ((List<ChartDataPoint>)((XamDataChart)chart).Series[0].ItemsSource))
                    {
                        if (App.SharedConnectedDevice.SetupTableData.FuelTuningMode == 4)
                        {
                            // Mode 4 keeps Y unscaled, so Y must already round into 0–255.
                            vacuumData[count] = Convert.ToByte(mf.Y);
                        }
                        else
                        {
                            vacuumData[count] = Convert.ToByte(mf.Y * 10);
                        }
                        count++;
                    }
                    App.SharedConnectedDevice.SetupTableData.MicroFuelVacuumCorrectionChartData = vacuumData;
                    // This array has the same layout as the pressure one: byte 222, then the 32
                    // stored bytes.
                    fuelTableBytes[0] = Convert.ToByte(222);
                    count = 1;
                    foreach(byte mv in App.SharedConnectedDevice.SetupTableData.MicroFuelVacuumCorrectionChartData)
                    {
                        fuelTableBytes[count] = mv;
                        count++;
                    }
                }

                if (fuelTableBytes.Length > 1)
                {
                    // The callback receives the whole framed array, leading byte included.
                    GraphWriteCallback(fuelTableBytes);
                }
            }
            catch(Exception ex)
            {
                // After any conversion or index failure nothing is sent, and SetupTableData keeps
                // its previous arrays.
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                await DisplayAlert("Error", "The fuel table could not be saved. Check the chart values and try again.", "OK");
            }
        }
    }
}
