/*
 * Writes the injection degrees table, picked by which image shows lime green (primary or
 * secondary), from the chart to the connected device. The points of the chosen chart series are
 * scaled into a 15-byte table and stored on the shared setup table data. That table then becomes a
 * 16-byte packet: a header byte followed by the table. The packet goes to GraphWriteCallback.
 */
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
        private async Task CheckForEcuAdjustmentData()
        {
            try
            {
                // LimeGreen is primary
                if (injectionDegreesPrimaryImage.BackgroundColor == Color.LimeGreen)
                {
                    // A fresh array, stored once filled, keeps entries skipped below at zero.
                    byte[] primaryData = new byte[15];
                    // RpmCounter is the point's index, and each index stands for a further 10 in
                    // the RPMRange comparison.
                    int RpmCounter = 0;
                    foreach (var dataPoint in (chart.Series[0].ItemsSource as System.Collections.Generic.List<ChartDataPoint>))
                    {
                        // Points past the range stay zero, so RPMRange 80 fills indexes 0 to 8 and
                        // leaves 9 to 14 at zero; more than 15 in-range points overflow the array
                        // and land in the catch.
                        if ((RpmCounter * 10) <= App.SharedConnectedDevice.SetupTableData.RPMRange)
                        {
                            // Convert.ToByte rounds half to even, so Y 125 stores 12 and Y 135
                            // stores 14; values above 2555 throw OverflowException.
                            primaryData[RpmCounter] = Convert.ToByte(dataPoint.Y / 10d);
                        }
                        RpmCounter++;
                    }
                    // The packet is copied from the stored table, so storing comes first.
                    App.SharedConnectedDevice.SetupTableData.InjectionDegreesPrimaryChartData = primaryData;
                    var values = new byte[16];
                    // The header byte is the only difference between a primary packet and a
                    // secondary one.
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
                    byte[] secondaryData = new byte[15];
                    int RpmCounter = 0;
                    // Series 1 holds the secondary table, which uses the same scaling and range
                    // rule.
                    foreach (var dataPoint in (chart.Series[1].ItemsSource as System.Collections.Generic.List<ChartDataPoint>))
                    {
                        if ((RpmCounter * 10) <= App.SharedConnectedDevice.SetupTableData.RPMRange)
                        {
                            secondaryData[RpmCounter] = Convert.ToByte(dataPoint.Y / 10d);
                        }
                        RpmCounter++;
                    }
                    App.SharedConnectedDevice.SetupTableData.InjectionDegreesSecondaryChartData = secondaryData;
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
                // Any exception is reported to App Center and shown, no packet is sent, and the
                // stored tables keep their previous arrays.
                Crashes.TrackError(ex);
                await DisplayAlert("Error", "The injection degrees table could not be saved. Check the chart values and try again.", "OK");
            }
        }
    }
}
