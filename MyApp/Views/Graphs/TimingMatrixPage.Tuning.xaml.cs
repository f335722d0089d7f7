/*
 * Handles the tuning controls of the timing matrix chart, and expands a packed matrix into a 16 by
 * 16 grid. Chart series 0 to 15 hold the editable lines. Series 16 holds a two-point vertical
 * marker, and its X picks the column being tuned; the left and right handlers move it to the
 * neighbouring X of the focus line chosen in graphFocusLineComboBox. The down handler lowers Y
 * values, or flattens them, over a region chosen by tuningModePicker, copies each new Y into the Z
 * of the matching MatrixData entry, and then awaits WriteGraphChange. InterpolateMatrixData places
 * 64 input bytes on the even rows and columns of a 256-byte grid and fills the gaps by midpoints
 * and edge extrapolation.
 */
using System;
using System.Collections.Generic;
using Microsoft.AppCenter.Crashes;
using MyApp.Models;
using MyApp.ViewModels;
using Xamarin.Forms;
using Infragistics.XamarinForms.Controls.Charts;

namespace MyApp.Views.Graphs
{
    public partial class TimingMatrixPage : ContentPage
    {
        /// <summary>
        /// Lowers chart values by one step in the region picked by tuningModePicker, around the
        /// marker X and the focus line. Each edited ChartDataPoint is changed in place inside the
        /// list the series already holds, and its new Y is mirrored into MatrixData. Any exception,
        /// including a bad cast or an out-of-range series index, is passed to Crashes.TrackError
        /// rather than rethrown.
        /// </summary>
        private async void tuneDown_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Get vital data.

                int i = graphFocusLineComboBox.SelectedIndex;
                // The series list itself is taken, not a copy, so setting p.Y below edits the
                // points the chart already holds.
                List<ChartDataPoint> data = ((List<ChartDataPoint>)chart.Series[i].ItemsSource);
                // Series 16 is the marker line; both of its points share one X, so its first point
                // gives the column being tuned.
                double xValue = ((List<ChartDataPoint>)chart.Series[16].ItemsSource)[0].X;
                double minY = ((NumericYAxis)chart.Axes[1]).MinimumValue;
                // Step size for every lowering mode below; the flat mode ignores it.
                double changeValue = 1.0;

                // Make adjustment.

                switch (tuningModePicker.SelectedIndex)
                {
                    // Single Point.

                    case 0:
                    // Mode 6 is handled exactly like single point mode 0.
                    case 6:

                        foreach (ChartDataPoint p in data)
                        {
                            // The X match uses exact double equality, so only a point whose X is
                            // the very value the marker was placed at is found.
                            if (p.X == xValue)
                            {
                                // Values are clamped at the Y axis minimum. For example, with a
                                // minimum of 0 and Y of 0.4, Y - 1 = -0.6 fails the test and Y
                                // becomes 0 rather than -0.6.
                                if ((p.Y - changeValue) >= ((NumericYAxis)chart.Axes[1]).MinimumValue)
                                {
                                    p.Y = p.Y - changeValue;
                                }
                                else
                                {
                                    p.Y = ((NumericYAxis)chart.Axes[1]).MinimumValue;
                                }
                                // Here the write by list position p.Index happens unconditionally,
                                // before the lookup by Index; in the other modes it only runs once
                                // Find has returned a match.
                                MatrixData[p.Index].Z = p.Y;
                                DataPoint3D dataPoint = MatrixData.Find(pp => pp.Index == p.Index);
                                if (dataPoint != null)
                                {
                                    dataPoint.Z = Convert.ToDouble(p.Y);
                                }
                                // Only the first point with the marker X is changed.
                                break;
                            }
                        }
                        chart.Series[i].ItemsSource = data;
                        break;

                    // Column.

                    case 1:

                        // Column mode lowers every point of every line series; the c < 16 test
                        // keeps the marker series 16, and anything after it, untouched.
                        for (int c = 0; c < chart.Series.Count; c++)
                        {
                            if (c < 16)
                            {
                                data = (List<ChartDataPoint>)chart.Series[c].ItemsSource;
                                // A line series with no ItemsSource is skipped instead of throwing
                                // on the cast result.
                                if (data != null)
                                {
                                    foreach (ChartDataPoint p in data)
                                    {
                                        if ((p.Y - changeValue) >= ((NumericYAxis)chart.Axes[1]).MinimumValue)
                                        {
                                            p.Y = p.Y - changeValue;
                                        }
                                        else
                                        {
                                            p.Y = ((NumericYAxis)chart.Axes[1]).MinimumValue;
                                        }
                                        // The matching 3D point is looked up by Index and updated;
                                        // the positional write into MatrixData follows only if
                                        // that lookup succeeded.
                                        DataPoint3D dataPoint = MatrixData.Find(pp => pp.Index == p.Index);
                                        if (dataPoint != null)
                                        {
                                            dataPoint.Z = Convert.ToDouble(p.Y);
                                            MatrixData[p.Index].Z = p.Y;
                                        }
                                    }
                                    chart.Series[c].ItemsSource = data;
                                }
                            }
                        }
                        break;

                    // Before.

                    case 2:
                        foreach (ChartDataPoint p in data)
                        {
                            // Before mode changes only the focus line, at the marker X and every
                            // point with a smaller X.
                            if (p.X <= xValue)
                            {
                                if ((p.Y - changeValue) >= ((NumericYAxis)chart.Axes[1]).MinimumValue)
                                {
                                    p.Y = p.Y - changeValue;
                                }
                                else
                                {
                                    p.Y = ((NumericYAxis)chart.Axes[1]).MinimumValue;
                                }
                                DataPoint3D dataPoint = MatrixData.Find(pp => pp.Index == p.Index);
                                if (dataPoint != null)
                                {
                                    dataPoint.Z = Convert.ToDouble(p.Y);
                                    MatrixData[p.Index].Z = p.Y;
                                }
                            }
                        }
                        chart.Series[i].ItemsSource = data;
                        break;

                    // After.

                    case 3:
                        foreach (ChartDataPoint p in data)
                        {
                            // After mode changes only the focus line, at the marker X and every
                            // point with a larger X.
                            if (p.X >= xValue)
                            {
                                if ((p.Y - changeValue) >= ((NumericYAxis)chart.Axes[1]).MinimumValue)
                                {
                                    p.Y = p.Y - changeValue;
                                }
                                else
                                {
                                    p.Y = ((NumericYAxis)chart.Axes[1]).MinimumValue;
                                }
                                DataPoint3D dataPoint = MatrixData.Find(pp => pp.Index == p.Index);
                                if (dataPoint != null)
                                {
                                    dataPoint.Z = Convert.ToDouble(p.Y);
                                    MatrixData[p.Index].Z = p.Y;
                                }
                            }
                        }
                        chart.Series[i].ItemsSource = data;
                        break;

                    // Before (Column).

                    case 4:
                        for (int c = 0; c < chart.Series.Count; c++)
                        {
                            // Lowers the marker column on the focus line and on every line series
                            // with a higher index, up to 15.
                            if ((c < 16) && (c >= graphFocusLineComboBox.SelectedIndex))
                            {
                                data = (List<ChartDataPoint>)chart.Series[c].ItemsSource;
                                if (data != null)
                                {
                                    foreach (ChartDataPoint p in data)
                                    {
                                        if (p.X == xValue)
                                        {
                                            if ((p.Y - changeValue) >= ((NumericYAxis)chart.Axes[1]).MinimumValue)
                                            {
                                                p.Y = p.Y - changeValue;
                                            }
                                            else
                                            {
                                                p.Y = ((NumericYAxis)chart.Axes[1]).MinimumValue;
                                            }
                                            DataPoint3D dataPoint = MatrixData.Find(pp => pp.Index == p.Index);
                                            if (dataPoint != null)
                                            {
                                                dataPoint.Z = Convert.ToDouble(p.Y);
                                                MatrixData[p.Index].Z = p.Y;
                                            }
                                        }
                                    }
                                    chart.Series[c].ItemsSource = data;
                                }
                            }
                        }
                        break;

                    // After (Column).

                    case 5:
                        for (int c = 0; c < chart.Series.Count; c++)
                        {
                            // Lowers the marker column on series 0 up to and including the focus
                            // line.
                            if ((c < 16) && (c <= graphFocusLineComboBox.SelectedIndex))
                            {
                                data = (List<ChartDataPoint>)chart.Series[c].ItemsSource;
                                if (data != null)
                                {
                                    foreach (ChartDataPoint p in data)
                                    {
                                        if (p.X == xValue)
                                        {
                                            if ((p.Y - changeValue) >= ((NumericYAxis)chart.Axes[1]).MinimumValue)
                                            {
                                                p.Y = p.Y - changeValue;
                                            }
                                            else
                                            {
                                                p.Y = ((NumericYAxis)chart.Axes[1]).MinimumValue;
                                            }
                                            DataPoint3D dataPoint = MatrixData.Find(pp => pp.Index == p.Index);
                                            if (dataPoint != null)
                                            {
                                                dataPoint.Z = Convert.ToDouble(p.Y);
                                                MatrixData[p.Index].Z = p.Y;
                                            }
                                        }
                                    }
                                    chart.Series[c].ItemsSource = data;
                                }
                            }
                        }
                        break;

                    // Flat.

                    case 7:
                        // Finds the position t of the marker point in the focus line. If no X
                        // matches, t ends at data.Count and data[t] throws, which the catch
                        // reports.
                        int t = 0;
                        foreach (ChartDataPoint p in data)
                        {
                            if (p.X == xValue)
                            {
                                break;
                            }
                            t++;
                        }
                        // The marker point's Y on the focus line becomes the level for the whole
                        // matrix.
                        double newValue = data[t].Y;
                        for (int c = 0; c < chart.Series.Count; c++)
                        {
                            if ((c < 16))
                            {
                                data = (List<ChartDataPoint>)chart.Series[c].ItemsSource;
                                if (data != null)
                                {
                                    // Every point of all sixteen line series is set to newValue,
                                    // with no clamp, so the entire grid becomes flat.
                                    foreach (ChartDataPoint p in data)
                                    {
                                        p.Y = newValue;
                                        DataPoint3D dataPoint = MatrixData.Find(pp => pp.Index == p.Index);
                                        if (dataPoint != null)
                                        {
                                            dataPoint.Z = Convert.ToDouble(p.Y);
                                            MatrixData[p.Index].Z = p.Y;
                                        }
                                    }
                                    chart.Series[c].ItemsSource = data;
                                }
                            }
                        }
                        break;

                    // After Column (All Direction).

                    case 8:
                        for (int c = 0; c < chart.Series.Count; c++)
                        {
                            // Covers the focus line and higher-index series, at the marker X and
                            // every larger X, so it forms a corner region of the grid.
                            if ((c < 16) && (c >= graphFocusLineComboBox.SelectedIndex))
                            {
                                data = (List<ChartDataPoint>)chart.Series[c].ItemsSource;
                                if (data != null)
                                {
                                    foreach (ChartDataPoint p in data)
                                    {
                                        if (p.X >= xValue)
                                        {
                                            if ((p.Y - changeValue) >= ((NumericYAxis)chart.Axes[1]).MinimumValue)
                                            {
                                                p.Y = p.Y - changeValue;
                                            }
                                            else
                                            {
                                                p.Y = ((NumericYAxis)chart.Axes[1]).MinimumValue;
                                            }
                                            DataPoint3D dataPoint = MatrixData.Find(pp => pp.Index == p.Index);
                                            if (dataPoint != null)
                                            {
                                                dataPoint.Z = Convert.ToDouble(p.Y);
                                                MatrixData[p.Index].Z = p.Y;
                                            }
                                        }
                                    }
                                    chart.Series[c].ItemsSource = data;
                                }
                            }
                        }
                        break;

                    // Before Column (All Direction).

                    case 9:
                        for (int c = 0; c < chart.Series.Count; c++)
                        {
                            // Covers series 0 through the focus line, at the marker X and every
                            // smaller X, so it forms the opposite corner region.
                            if ((c < 16) && (c <= graphFocusLineComboBox.SelectedIndex))
                            {
                                data = (List<ChartDataPoint>)chart.Series[c].ItemsSource;
                                if (data != null)
                                {
                                    foreach (ChartDataPoint p in data)
                                    {
                                        if (p.X <= xValue)
                                        {
                                            if ((p.Y - changeValue) >= ((NumericYAxis)chart.Axes[1]).MinimumValue)
                                            {
                                                p.Y = p.Y - changeValue;
                                            }
                                            else
                                            {
                                                p.Y = ((NumericYAxis)chart.Axes[1]).MinimumValue;
                                            }
                                            DataPoint3D dataPoint = MatrixData.Find(pp => pp.Index == p.Index);
                                            if (dataPoint != null)
                                            {
                                                dataPoint.Z = Convert.ToDouble(p.Y);
                                                MatrixData[p.Index].Z = p.Y;
                                            }
                                        }
                                    }
                                    chart.Series[c].ItemsSource = data;
                                }
                            }
                        }
                        break;
                }

                // Runs after every mode, including a picker index outside 0 to 9 that changes
                // nothing.
                await WriteGraphChange();
            }
            catch (Exception ex) { Crashes.TrackError(ex); }
        }

        /// <summary>
        /// Moves the marker to the previous X of the focus line and redraws it as a new two-point
        /// list.
        /// </summary>
        private void tuneLeft_Tapped(object sender, EventArgs e)
        {
            try
            {
                int i = graphFocusLineComboBox.SelectedIndex;
                List<ChartDataPoint> data = new List<ChartDataPoint>();
                List<ChartDataPoint> originalData = ((List<ChartDataPoint>)chart.Series[i].ItemsSource);
                List<ChartDataPoint> adjustmentPoints = ((List<ChartDataPoint>)chart.Series[16].ItemsSource);
                // Find returns null when no point has the marker X; IndexOf(null) then gives -1.
                ChartDataPoint searchPoint = originalData.Find(p => p.X == adjustmentPoints[0].X);
                int i3 = originalData.IndexOf(searchPoint);
                // Needs a point to the left: nothing moves when the marker is on the first point,
                // or when i3 is -1 because no point matched.
                if (i3 >= 1)
                {
                    // The two points run from the Y axis minimum to its maximum at one X, so the
                    // marker is drawn as a full-height vertical line.
                    data.Add(new ChartDataPoint(originalData[i3-1].X, ((NumericYAxis)chart.Axes[1]).MinimumValue));
                    data.Add(new ChartDataPoint(originalData[i3-1].X, ((NumericYAxis)chart.Axes[1]).MaximumValue));
                    chart.Series[16].ItemsSource = data;
                }
            }
            catch (Exception ex) { Crashes.TrackError(ex); }
        }

        /// <summary>
        /// Moves the marker to the next X of the focus line, with the same two-point vertical line
        /// as tuneLeft_Tapped.
        /// </summary>
        private void tuneRight_Tapped(object sender, EventArgs e)
        {
            try
            {
                int i = graphFocusLineComboBox.SelectedIndex;
                List<ChartDataPoint> data = new List<ChartDataPoint>();
                List<ChartDataPoint> originalData = ((List<ChartDataPoint>)chart.Series[i].ItemsSource);
                List<ChartDataPoint> adjustmentPoints = ((List<ChartDataPoint>)chart.Series[16].ItemsSource);
                ChartDataPoint searchPoint = originalData.Find(p => p.X == adjustmentPoints[0].X);
                int i3 = originalData.IndexOf(searchPoint);
                // Nothing moves when the marker is on the last point. If no point matched, i3 is
                // -1, which passes this test, so the marker goes to the first point.
                if (i3 < originalData.Count - 1)
                {
                    data.Add(new ChartDataPoint(originalData[i3+1].X, ((NumericYAxis)chart.Axes[1]).MinimumValue));
                    data.Add(new ChartDataPoint(originalData[i3+1].X, ((NumericYAxis)chart.Axes[1]).MaximumValue));
                    chart.Series[16].ItemsSource = data;
                }
            }
            catch (Exception ex) { Crashes.TrackError(ex); }
        }

        /// <summary>
        /// Expands an 8 by 8 byte matrix into a 16 by 16 one, stored row by row in 256 bytes, in
        /// three passes that must run in order. Pass one places the inputs, pass two fills each
        /// even row across, and pass three fills the odd rows from the complete even rows. Every
        /// computed value is clamped to 0 to 255, because Convert.ToByte throws OverflowException
        /// outside that range.
        /// </summary>
        public byte[] InterpolateMatrixData(byte[] data)
        {
            // i3 counts the column from 0 to 15 and i4 the row; when i3 wraps at 15, i4 advances.
            byte[] dataOut = new byte[256];
            byte r = 0;
            byte r2 = 0;
            bool isFirst = false;
            bool isSecond = false;
            int i3 = 0;
            int i4 = 0;
            int i5 = 0;
            int ti = 0;

            // Pass one copies input bytes, in order, to cells where both row and column are even,
            // and zeroes all other cells.
            for (int i = 0; i < 256; i++)
            {
                if ((i4 % 2 == 0))
                {
                    if ((i3 % 2 == 0))
                    {
                        // ti reaches 64 by the end, so data needs at least 64 bytes or indexing
                        // throws IndexOutOfRangeException.
                        dataOut[i] = data[ti];
                        ti++;
                    }
                    else
                    {
                        dataOut[i] = 0x00;
                    }
                }
                else
                {
                    dataOut[i] = 0x00;
                }
                
                if (i3 == 15)
                {
                    i3 = 0;
                    i4++;
                }
                else
                {
                    i3++;
                }
            }

            // Pass two walks the even rows and sets each odd column from its even neighbours.
            i3 = 0;
            i4 = 0;
            for (int i = 0; i < 256; i++)
            {
                if (Convert.ToInt32(i4) % 2 == 0 && Convert.ToInt32(i3) % 2 == 0)
                {
                    // The first even cell of a row only primes r; the next one sets r2 and
                    // triggers a fill.
                    if (!isFirst)
                    {
                        r = dataOut[i];
                        isFirst = true;
                    }
                    else if (isFirst && !isSecond)
                    {
                        r2 = dataOut[i];
                        isSecond = true;
                    }

                    if (isFirst && isSecond && i3 < 16)
                    {
                        // t = r2 - (r2 - r) / 2 gives the midpoint, with integer division
                        // truncating toward zero. For example, r = 10 and r2 = 20 gives i5 = 10
                        // and t = 15; r = 20 and r2 = 11 gives i5 = -9, -9 / 2 = -4, and t = 15.
                        i5 = Convert.ToInt32(r2) - Convert.ToInt32(r);
                        int t = (Convert.ToInt32(r2) - i5 / 2);
                        if (t < 0)
                        {
                            t = 0;
                        }
                        else if (t > 255)
                        {
                            t = 255;
                        }
                        // The cell to fill is the odd column just left of the current even column.
                        // It lies between r and r2.
                        dataOut[i - 1] = Convert.ToByte(t);
                        // The current cell becomes the left anchor for the next pair. isSecond is
                        // cleared so that the next even cell loads r2.
                        r = r2;
                        isSecond = false;
                    }
                }

                // Column 15 is odd and has no right neighbour, so at the end of a row the flags
                // reset and even rows extrapolate this cell instead.
                if (i3 == 15)
                {
                    isFirst = false;
                    isSecond = false;
                    i3 = 0;
                    if (Convert.ToInt32(i4) % 2 == 0)
                    {
                        // Continues the slope of columns 13 and 14. For example, 15 and 20 give 20
                        // + 5 = 25, while 240 and 250 give 260, which is clamped to 255.
                        r = dataOut[i - 2];
                        r2 = dataOut[i - 1];
                        i5 = Convert.ToInt32(r2) - Convert.ToInt32(r);
                        int t = (Convert.ToInt32(r2) + i5);
                        if (t < 0)
                        {
                            t = 0;
                        }
                        else if (t > 255)
                        {
                            t = 255;
                        }
                        dataOut[i] = Convert.ToByte(t);
                    }
                    i4++;
                }
                else
                {
                    i3++;
                }
            }

            // Pass three fills the odd rows, using even rows that pass two has already completed
            // across all 16 columns.
            i3 = 0;
            i4 = 0;
            for (int i = 0; i < 256; i++)
            {
                if (Convert.ToInt32(i4) % 2 == 1)
                {
                    // Row 15 has no row below, so it extrapolates from rows 13 and 14, 32 and 16
                    // cells back. Row 13 was filled earlier in this same pass, which is why the
                    // rows must be processed in ascending order.
                    if (Convert.ToInt32(i4) == 15)
                    {
                        r = dataOut[i - 32];
                        r2 = dataOut[i - 16];
                        i5 = Convert.ToInt32(r2) - Convert.ToInt32(r);
                        int t = (Convert.ToInt32(r2) + i5);
                        if (t < 0)
                        {
                            t = 0;
                        }
                        else if (t > 255)
                        {
                            t = 255;
                        }
                        dataOut[i] = Convert.ToByte(t);
                    }
                    else
                    {
                        // Inner odd rows take the midpoint of the cells directly above and below,
                        // using the same rounding as pass two. For row 13, i + 16 reaches row 14,
                        // which is still inside the array.
                        r = dataOut[i - 16];
                        r2 = dataOut[i + 16];
                        i5 = Convert.ToInt32(r2) - Convert.ToInt32(r);
                        int t = (Convert.ToInt32(r2) - i5 / 2);
                        if (t < 0)
                        {
                            t = 0;
                        }
                        else if (t > 255)
                        {
                            t = 255;
                        }
                        dataOut[i] = Convert.ToByte(t);
                    }
                }

                if (i3 == 15)
                {
                    i3 = 0;
                    i4++;
                }
                else
                {
                    i3++;
                }
            }

            return dataOut;
        }

        /// <summary>
        /// Opens or collapses the tuning options panel by switching the bound view model's size
        /// between 0 and 175.
        /// </summary>
        private void tuneMenu_Tapped(object sender, EventArgs e)
        {
            try
            {
                var vm = (BaseViewModel)BindingContext;
                // Any nonzero size counts as open, so the next tap sets it back to 0.
                if (vm.GraphTuneOptionsSize == 0)
                {
                    vm.GraphTuneOptionsSize = 175;
                }
                else
                {
                    vm.GraphTuneOptionsSize = 0;
                }
            }
            catch (Exception ex) { Crashes.TrackError(ex); }
        }

        /// <summary>
        /// Changing the focus line rebinds the graph data through BindDataGraph.
        /// </summary>
        private void graphFocusLineComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindDataGraph();
        }

        /// <summary>
        /// A new matrix size rebuilds the page through buildPage.
        /// </summary>
        private void matrixSizeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            buildPage();
        }
    }
}
