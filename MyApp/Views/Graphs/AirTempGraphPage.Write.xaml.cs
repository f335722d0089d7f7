/*
 * Saves the edited air-temperature curve. The colour of the fueling image picks the fuel series or
 * the timing series. That series' Y values are shifted into bytes and stored on the shared
 * device's setup table. They are then framed into a 19-byte packet for GraphWriteCallback.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Infragistics.XamarinForms.Controls.Charts;
using Xamarin.Essentials;
using System.Threading.Tasks;
using MyApp.Services;
using System.Runtime.CompilerServices;
using Microsoft.AppCenter.Crashes;
using MyApp.Models;
using Xamarin.CommunityToolkit.Extensions;


namespace MyApp.Views.Graphs;

public partial class AirTempGraphPage
{
    private async Task SaveButtonClicked()
    {
        try
        {
            // One leading selector byte, then the 18 table bytes.
            byte[] array = new byte[19];

            int count = 0;

            // A lime-green fueling image means the fuel curve is written; otherwise the timing
            // curve is.
            if (fuelingImage.BackgroundColor == Color.LimeGreen)
            {
                App.SharedConnectedDevice.SetupTableData.AirTemperatureFuelChartData = new byte[18];

                foreach (var point in ((List<ChartDataPoint>)chart.Series[1].ItemsSource))
                {
                    // Adding 100 maps Y into byte range, e.g. Y = -20 becomes 80. Convert.ToByte
                    // rounds and throws outside 0..255, and a 19th point overflows the array.
                    App.SharedConnectedDevice.SetupTableData.AirTemperatureFuelChartData[count] = Convert.ToByte(point.Y + 100);
                    count++;
                }

                // Selector 208 marks the fuel table; 207 below marks timing.
                array[0] = Convert.ToByte(208);

                count = 1;
                foreach (var value in App.SharedConnectedDevice.SetupTableData.AirTemperatureFuelChartData)
                {
                    array[count] = value;
                    count++;
                }
            }
            else
            {
                App.SharedConnectedDevice.SetupTableData.AirTemperatureTimingChartData = new byte[18];

                foreach (var point in ((List<ChartDataPoint>)chart.Series[0].ItemsSource))
                {
                    App.SharedConnectedDevice.SetupTableData.AirTemperatureTimingChartData[count] = Convert.ToByte(point.Y + 100);
                    count++;
                }

                array[0] = Convert.ToByte(207);

                count = 1;
                foreach (var value in App.SharedConnectedDevice.SetupTableData.AirTemperatureTimingChartData)
                {
                    array[count] = value;
                    count++;
                }
            }

            if (array.Length > 1)
            {
                GraphWriteCallback(array);
            }
        }
        catch (Exception exception)
        {
            // Conversion or indexing failures end here, and no packet is sent.
            Crashes.TrackError(exception);
        }
    }
}
