// Members of another version of FuelMatrixPage, moved out of FuelMatrixPage.Tuning.xaml.cs: they use members that exist
// nowhere here (per-cell writes 160/161/162 paced by App.ECUOperationDelay). The built class replaces them; this file stays out of the build (see the README).
namespace MyApp.Views.Graphs
{
    public partial class FuelMatrixPage
    {
            // Write all the axis data to ECU
            foreach (DataPoint3D point in MatrixData)
            {
                // Every Z is reset to the axis minimum first. Any MatrixData entry whose Index has
                // no matching chart point is then written as the floor value rather than keeping a
                // stale value.
                point.Z = ((NumericYAxis)chart.Axes[1]).MinimumValue;
            }

            // This loop goes through every series, including the selection-line series at index
            // 16. Its points take part in the Index lookup like any other series.
            foreach (object series in chart.Series)
            {
                var data = (List<ChartDataPoint>)((Infragistics.XamarinForms.Controls.Charts.Series)series).ItemsSource;
                if (data != null)
                {
                    foreach (ChartDataPoint p in data)
                    {
                        var dp3d = MatrixData.Find(pp => pp.Index == p.Index);
                        if (dp3d != null)
                        {
                            dp3d.Z = Convert.ToDouble(p.Y);
                        }
                    }
                }
            }

            // MatrixData is packed in order into a 256-byte buffer, but InterpolateMatrixData only
            // reads its first 64 entries (an 8x8 coarse grid). Convert.ToByte rounds Z to the
            // nearest whole number and throws OverflowException outside 0..255. A throw here
            // reaches the caller's catch, so nothing is written to the controller.
            byte[] interpReady = new byte[256]; // interpolate the graph
            byte counter = 0;
            foreach (DataPoint3D point in MatrixData)
            {
                // counter is a byte, so after 256 entries it wraps to 0 and counter - 1 becomes
                // -1. The 257th point therefore throws IndexOutOfRangeException, which means
                // MatrixData must hold at most 256 points.
                counter++;
                interpReady[counter - 1] = Convert.ToByte(point.Z);
            }

            byte[] interpolatedGraph = InterpolateMatrixData(interpReady);

            //save the graph to ecu
            byte byteIndex = 0;
            byte newByte = 0;
            // The output is 16 rows by 16 columns in row-major order, so byteIndex = rowIndex * 16
            // + columnIndex. For example, row 2, column 3 gives byteIndex 35. byteIndex reaches
            // 255 on the last cell and only wraps to 0 after that cell, when it is no longer read.
            for (byte rowIndex = 0; rowIndex < 16; rowIndex++)
            {
                for (byte columnIndex = 0; columnIndex < 16; columnIndex++)
                {
                    // A delay comes before each cell. Each cell is sent as three calls to
                    // ThreePartWriteCallback, with codes 160, 161 and 162 carrying the row, the
                    // column and the flat index, and each call carries the new value. The total
                    // delay is 256 × (ECUOperationDelay + 8 − ECUDelayCompensation), and it keeps
                    // growing as the compensation value gets smaller.
                    await System.Threading.Tasks.Task.Delay(App.ECUOperationDelay + (8 - App.ECUDelayCompensation));
                    newByte = interpolatedGraph[byteIndex];
                    
                    this.ThreePartWriteCallback.Invoke(160, rowIndex, newByte);
                    this.ThreePartWriteCallback.Invoke(161, columnIndex, newByte);
                    this.ThreePartWriteCallback.Invoke(162, byteIndex, newByte);
                    byteIndex++;
                }
            }
            // The final command (230, 5, 2) is sent only after every cell write has been issued,
            // so the graph is saved once, after the whole table has been written.
            await System.Threading.Tasks.Task.Delay(App.ECUOperationDelay + (8 - App.ECUDelayCompensation));
            this.ThreePartWriteCallback.Invoke(230, 5, 2); // mode 2 to save graph
    }
}
