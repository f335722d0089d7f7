/*
 * Turns the pressure curve chosen in solenoidPicker into a 51-byte write. The chart series at the
 * same index is copied point by point into the matching 50-byte array on
 * App.SharedConnectedDevice.SetupTableData. That array is then copied behind a one-byte header
 * into the buffer passed to GraphWriteCallback. WriteGraphChange starts this, while
 * MessageReceived only redraws the chart through BindGraph. Any failure while building the buffer
 * is reported to App Center and shown as an alert instead of being rethrown.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Infragistics.XamarinForms.Controls.Charts;
using MyApp.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyApp.Views.Graphs
{
    public partial class PressureGraphPage : ContentPage
    {
        private void MessageReceived(Object sender, Object args)
        {
            // BindGraph works with the page's chart, so the call is queued on the main thread
            // rather than run on the caller's thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                BindGraph();
            });
        }

        /// <summary>
        /// Returns the send task as is, so a caller that awaits it also waits for the error alert
        /// when the build fails.
        /// </summary>
        private Task WriteGraphChange() => SendGraphData();

        private async Task SendGraphData()
        {
            try
            {
                // index is used twice: first as the position in the 50-byte curve array, then
                // reset to 1 as the position in value after the header byte.
                int index = 0;
                // One header byte plus 50 curve bytes. Slots not written stay 0, so a series with
                // 30 points sends 20 trailing zeros.
                byte[] value = new byte[51];

                // The picker index picks both the chart series and the header byte: 0 gives 228, 1
                // gives 227, 2 gives 226 and 3 gives 225.
                switch(solenoidPicker.SelectedIndex)
                {
                    case 0:
                        // The shared array is replaced before it is filled, so if a conversion
                        // throws, SetupTableData keeps a new, partly filled array even though
                        // nothing is sent.
                        App.SharedConnectedDevice.SetupTableData.LinePressureOneGraphData = new byte[50];
                        // The series must hold at most 50 points. A 51st point throws
                        // IndexOutOfRangeException, the catch shows an alert, and nothing is
                        // sent.
                        foreach (ChartDataPoint point in (List<ChartDataPoint>)chart.Series[0].ItemsSource)
                        {
                            // Convert.ToByte rounds Y to the nearest integer, with halves going to
                            // even (for example, 12.5 becomes 12). A Y outside 0–255 throws
                            // OverflowException, which also ends the send with the alert.
                            App.SharedConnectedDevice.SetupTableData.LinePressureOneGraphData[index] = Convert.ToByte(point.Y);
                            index++;
                        }

                        // The header goes in slot 0 and copying starts at 1, so the 50 stored
                        // bytes fill value[1] through value[50] exactly.
                        value[0] = Convert.ToByte(228);
                        index = 1;
                        foreach (byte data in App.SharedConnectedDevice.SetupTableData.LinePressureOneGraphData)
                        {
                            value[index] = data;
                            index++;
                        }
                        break;
                    case 1:
                        App.SharedConnectedDevice.SetupTableData.LinePressureTwoGraphData = new byte[50];
                        // Same steps as case 0 with the second series and array, and the same
                        // 50-point limit and byte conversion rules apply.
                        foreach (ChartDataPoint point in (List<ChartDataPoint>)chart.Series[1].ItemsSource)
                        {
                            App.SharedConnectedDevice.SetupTableData.LinePressureTwoGraphData[index] = Convert.ToByte(point.Y);
                            index++;
                        }

                        value[0] = Convert.ToByte(227);
                        index = 1;
                        foreach (byte data in App.SharedConnectedDevice.SetupTableData.LinePressureTwoGraphData)
                        {
                            value[index] = data;
                            index++;
                        }
                        break;
                    case 2:
                        App.SharedConnectedDevice.SetupTableData.LinePressureThreeGraphData = new byte[50];
                        foreach (ChartDataPoint point in (List<ChartDataPoint>)chart.Series[2].ItemsSource)
                        {
                            App.SharedConnectedDevice.SetupTableData.LinePressureThreeGraphData[index] = Convert.ToByte(point.Y);
                            index++;
                        }

                        value[0] = Convert.ToByte(226);
                        index = 1;
                        foreach (byte data in App.SharedConnectedDevice.SetupTableData.LinePressureThreeGraphData)
                        {
                            value[index] = data;
                            index++;
                        }
                        break;
                    case 3:
                        App.SharedConnectedDevice.SetupTableData.LinePressureFourGraphData = new byte[50];
                        foreach (ChartDataPoint point in (List<ChartDataPoint>)chart.Series[3].ItemsSource)
                        {
                            App.SharedConnectedDevice.SetupTableData.LinePressureFourGraphData[index] = Convert.ToByte(point.Y);
                            index++;
                        }

                        value[0] = Convert.ToByte(225);
                        index = 1;
                        foreach (byte data in App.SharedConnectedDevice.SetupTableData.LinePressureFourGraphData)
                        {
                            value[index] = data;
                            index++;
                        }
                        break;
                }

                // Any other picker index, such as -1 when nothing is selected, leaves value[0] at
                // 0, so nothing is written.
                if (value[0] != 0)
                {
                    GraphWriteCallback(value);
                }
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                // The error is recorded with App Center first. The alert is awaited, so
                // SendGraphData completes only after the user dismisses it.
                await DisplayAlert("Error", "The curve could not be saved.", "OK");
            }
        }
    }
}
