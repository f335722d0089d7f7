// Members of another version of CruiseTimingGraphPage, moved out of CruiseTimingGraphPage.xaml.cs: they use members that exist
// nowhere here (a List<byte> stored into the byte[] tables). The built class replaces them; this file stays out of the build (see the README).
namespace MyApp.Views.Graphs
{
    public partial class CruiseTimingGraphPage
    {
        /// <summary>
        /// This reads both curves and sends them through GraphWriteCallback on a thread-pool
        /// thread. The returned task completes once the callback returns.
        /// </summary>
        public Task WriteGraphChange()
        {
            return Task.Run(() =>
            {
                //get the ChartPointValues
                var list = new List<byte>();
                var chart1Values = new List<byte>();
                var chart2Values = new List<byte>();

                // get the Chart Data for section 1 From graph
                foreach (ChartDataPoint val in ((Series)chart.Series[0]).ItemsSource)
                {
                    // This reverses the "- 100" offset applied in BindGraph. Convert.ToByte rounds
                    // to the nearest whole number and throws OverflowException unless Y + 100 lies
                    // between 0 and 255, so Y must stay within -100..155.
                    chart1Values.Add(Convert.ToByte(val.Y + 100));
                }

                // get the Chart Data for section 2 From graph
                foreach (ChartDataPoint val in ((Series)chart.Series[1]).ItemsSource)
                {
                    chart2Values.Add(Convert.ToByte(val.Y + 100));
                }

                // Only the table for the selected RPM range is copied back into the shared setup
                // data. The other series is still sent in the buffer but is not stored in the
                // model.
                if (manifoldPressureHighImage.BackgroundColor == Color.LimeGreen)
                {
                    App.SharedConnectedDevice.SetupTableData.ManifoldPressureChartDataHighData = chart2Values;
                }
                else
                {
                    App.SharedConnectedDevice.SetupTableData.ManifoldPressureChartDataLowData = chart1Values;
                }

                //create the list of data to write
                list.AddRange(chart1Values);
                list.AddRange(chart2Values);
                // The buffer always holds the low table followed by the high table. When only one
                // curve is shown, the hidden series was bound to an empty list, so that half of
                // the buffer is empty.
                GraphWriteCallback(list.ToArray());

            });
        }
    }
}
