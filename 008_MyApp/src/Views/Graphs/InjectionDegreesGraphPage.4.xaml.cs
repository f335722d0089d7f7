using Infragistics.XamarinForms.Controls.Charts;
using Microsoft.AppCenter.Crashes;
using MyApp.Models;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace MyApp.Views.Graphs
{
    public partial class InjectionDegreesGraphPage : ContentPage
    {
        /// <summary>
        /// Builds a 16-byte packet from whichever curve is selected: a command byte, then 15 table
        /// bytes.
        /// </summary>
        private async Task CheckForEcuAdjustmentData()
        {
            try
            {
                // LimeGreen is primary
                if (injectionDegreesPrimaryImage.BackgroundColor == Color.LimeGreen)
                {
                    // A fresh array replaces the stored table, so entries skipped below stay zero.
                    App.SharedConnectedDevice.SetupTableData.InjectionDegreesPrimaryChartData = new byte[15];
                    int RpmCounter = 0;
                    foreach (var dataPoint in (chart.Series[0].ItemsSource as System.Collections.Generic.List<ChartDataPoint>))
                    {
                        // Only points whose index times 10 is within RPMRange are kept; later
                        // points are left at zero.
                        if ((RpmCounter * 10) <= App.SharedConnectedDevice.SetupTableData.RPMRange)
                        {
                            // Convert.ToByte rounds halves to even, so Y=125 gives 12 and Y=135
                            // gives 14. A result outside 0–255 throws.
                            App.SharedConnectedDevice.SetupTableData.InjectionDegreesPrimaryChartData[RpmCounter] = Convert.ToByte(dataPoint.Y / 10d);
                        }
                        RpmCounter++;
                    }
                    // One command byte followed by the 15 table bytes.
                    var values = new byte[16];
                    values[0] = Convert.ToByte(0xCC);
                    int counter = 1;
                    foreach (var z in App.SharedConnectedDevice.SetupTableData.InjectionDegreesPrimaryChartData)
                    {
                        values[counter] = z;
                        counter++;
                    }
                    if (values.Length > 1)
                    {
                        GraphWriteCallback(values);
                    }
                }
                else
                {
                    App.SharedConnectedDevice.SetupTableData.InjectionDegreesSecondaryChartData = new byte[15];
                    int RpmCounter = 0;
                    foreach (var dataPoint in (chart.Series[1].ItemsSource as System.Collections.Generic.List<ChartDataPoint>))
                    {
                        if ((RpmCounter * 10) <= App.SharedConnectedDevice.SetupTableData.RPMRange)
                        {
                            App.SharedConnectedDevice.SetupTableData.InjectionDegreesSecondaryChartData[RpmCounter] = Convert.ToByte(dataPoint.Y / 10d);
                        }
                        RpmCounter++;
                    }
                    var values = new byte[16];
                    values[0] = Convert.ToByte(0xC4);
                    int counter = 1;
                    foreach (var z in App.SharedConnectedDevice.SetupTableData.InjectionDegreesSecondaryChartData)
                    {
                        values[counter] = z;
                        counter++;
                    }
                    if (values.Length > 1)
                    {
                        GraphWriteCallback(values);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is reported to App Center, and no packet is sent.
                Crashes.TrackError(ex);
            }
        }
    }
}
