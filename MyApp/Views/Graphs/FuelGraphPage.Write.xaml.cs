/*
 * Encodes the currently selected fuel compensation curve into a 33-byte packet and passes it to
 * GraphWriteCallback. The selected curve is the first of five selector images, checked in a fixed
 * order, whose background is LimeGreen. The points of the matching chart series are stored in the
 * matching array of App.SharedConnectedDevice.SetupTableData, and the packet is then built from
 * that stored array. Any exception is reported to App Center Crashes and is not rethrown, so the
 * caller never sees a failure.
 */
using Microsoft.AppCenter.Crashes;
using MyApp.Models;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyApp.Views.Graphs
{
    public partial class FuelGraphPage : ContentPage
    {
        /// <summary>
        /// Only one curve is sent per call; if several selectors are green, the earliest one in the
        /// else-if chain wins.
        /// </summary>
        private async Task SendSetupTableDataAsync()
        {
            try
            {
                // Byte 0 holds the table's header byte and bytes 1 to 32 hold the point values; if
                // the series has fewer than 32 points, the trailing bytes stay 0.
                byte[] Packet = new byte[33];
                int i = 0;
                // The shared array is replaced before it is filled, so an exception partway
                // through leaves a partly filled array in SetupTableData.
                if (fuelRPMCompesationLowImage.BackgroundColor == Color.LimeGreen)
                {
                    App.SharedConnectedDevice.SetupTableData.LowCompensationPressureChartData = new byte[32];
                    i = 0;
                    foreach (ChartDataPoint item in chart.Series[0].ItemsSource)
                    {
                        // Chart values are shifted by +100 to fit an unsigned byte, for example Y
                        // = -20 becomes 80 and Y = 155 becomes 255. Convert.ToByte throws
                        // OverflowException for results outside 0 to 255, and a 33rd point
                        // overruns the array; either way the catch below stops the send.
                        App.SharedConnectedDevice.SetupTableData.LowCompensationPressureChartData[i++] = Convert.ToByte(item.Y + 100);
                    }

                    // Each table has its own header byte (227, 226, 225, 224 or 223), which is
                    // written before the values are copied in.
                    Packet[0] = Convert.ToByte(227);
                    i = 1;
                    foreach (byte value in App.SharedConnectedDevice.SetupTableData.LowCompensationPressureChartData)
                    {
                        Packet[i++] = value;
                    }
                }
                else if (fuelRPMCompesationLowCruiseImage.BackgroundColor == Color.LimeGreen)
                {
                    App.SharedConnectedDevice.SetupTableData.LowCruiseCompensationPressureChartData = new byte[32];
                    i = 0;
                    foreach (ChartDataPoint item in chart.Series[1].ItemsSource)
                    {
                        App.SharedConnectedDevice.SetupTableData.LowCruiseCompensationPressureChartData[i++] = Convert.ToByte(item.Y + 100);
                    }

                    Packet[0] = Convert.ToByte(226);
                    i = 1;
                    foreach (byte value in App.SharedConnectedDevice.SetupTableData.LowCruiseCompensationPressureChartData)
                    {
                        Packet[i++] = value;
                    }
                }
                else if (fuelRPMCompesationCruiseImage.BackgroundColor == Color.LimeGreen)
                {
                    App.SharedConnectedDevice.SetupTableData.CruiseCompensationPressureChartData = new byte[32];
                    i = 0;
                    foreach (ChartDataPoint item in chart.Series[2].ItemsSource)
                    {
                        App.SharedConnectedDevice.SetupTableData.CruiseCompensationPressureChartData[i++] = Convert.ToByte(item.Y + 100);
                    }

                    Packet[0] = Convert.ToByte(225);
                    i = 1;
                    foreach (byte value in App.SharedConnectedDevice.SetupTableData.CruiseCompensationPressureChartData)
                    {
                        Packet[i++] = value;
                    }
                }
                else if (fuelRPMCompesationHighCruiseImage.BackgroundColor == Color.LimeGreen)
                {
                    App.SharedConnectedDevice.SetupTableData.HighCruiseCompensationPressureChartData = new byte[32];
                    i = 0;
                    foreach (ChartDataPoint item in chart.Series[3].ItemsSource)
                    {
                        App.SharedConnectedDevice.SetupTableData.HighCruiseCompensationPressureChartData[i++] = Convert.ToByte(item.Y + 100);
                    }

                    Packet[0] = Convert.ToByte(224);
                    i = 1;
                    foreach (byte value in App.SharedConnectedDevice.SetupTableData.HighCruiseCompensationPressureChartData)
                    {
                        Packet[i++] = value;
                    }
                }
                else if (fuelRPMCompesationWOTImage.BackgroundColor == Color.LimeGreen)
                {
                    App.SharedConnectedDevice.SetupTableData.WOTCompensationPressureChartData = new byte[32];
                    i = 0;
                    foreach (ChartDataPoint item in chart.Series[4].ItemsSource)
                    {
                        App.SharedConnectedDevice.SetupTableData.WOTCompensationPressureChartData[i++] = Convert.ToByte(item.Y + 100);
                    }

                    Packet[0] = Convert.ToByte(223);
                    i = 1;
                    foreach (byte value in App.SharedConnectedDevice.SetupTableData.WOTCompensationPressureChartData)
                    {
                        Packet[i++] = value;
                    }
                }
                // A header of 0 means no selector was green, so no packet is sent.
                if (Packet[0] != 0)
                {
                    GraphWriteCallback(Packet);
                }
            }
            catch (Exception Exception)
            {
                // Errors are logged rather than thrown, so the page stays open and nothing is
                // written to the device.
                Crashes.TrackError(Exception);
            }
        }
    }
}
