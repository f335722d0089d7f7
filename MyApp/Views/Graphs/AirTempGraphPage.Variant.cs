// Members of another version of AirTempGraphPage, moved out of AirTempGraphPage.xaml.cs: they use members that exist
// nowhere here (busy flags on the device and Helper.IntToSign). The built class replaces them; this file stays out of the build (see the README).
namespace MyApp.Views.Graphs
{
    public partial class AirTempGraphPage
    {
        public async Task WriteGraphChange()
        {
            try
            {
                // Checks every 100 ms until no command, real-time session, flash read or flash
                // write is running. This wait has no time limit.
                while (App.SharedConnectedDevice.IsCommandActive || App.SharedConnectedDevice.IsRealTimeActive || App.SharedConnectedDevice.isFlashRead || App.SharedConnectedDevice.isFlashWrite)
                {
                    await Task.Delay(100);
                }

                // Set here. The loop below waits for it to be cleared elsewhere.
                App.SharedConnectedDevice.isFlashWrite = true;

                DateTime timeStamp = DateTime.Now;

                // The point is sent only after isFlashWrite has stayed set for more than 5000 ms.
                // If something else clears the flag sooner, the loop ends without calling
                // GraphWriteCallback. The flag is checked every 50 ms.
                while (App.SharedConnectedDevice.isFlashWrite)
                {
                    if ((DateTime.Now - timeStamp).TotalMilliseconds > 5000)
                    {
                        var selectedFuelingTimingIndex = 0;

                        if (fuelingImage.BackgroundColor == Color.LimeGreen)
                        {
                            selectedFuelingTimingIndex = 1;
                        }

                        // Series and cursor are read after both waits, so a cursor moved in the
                        // meantime decides which point is sent. Only that one point is sent,
                        // whichever tuning mode changed the curve.
                        var tempPointsToChartPointCollection = (List<ChartDataPoint>)chart.Series[selectedFuelingTimingIndex].ItemsSource;
                        double X = ((List<ChartDataPoint>)chart.Series[2].ItemsSource)[0].X;

                        foreach (var point in tempPointsToChartPointCollection)
                        {
                            if (point.X == X)
                            {
                                // The chart Y, still offset by -100, is what goes to the callback.
                                // Convert.ToInt32 rounds halves to even, so 2.5 becomes 2 and 3.5
                                // becomes 4.
                                GraphWriteCallback.Invoke(Helper.IntToSign(Convert.ToInt32(point.Y)));

                                break;
                            }
                        }

                        break;
                    }
                    await Task.Delay(50);
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
    }
}
