/*
 * Raises the Y value of chosen points on a timing chart by one step, capping each at the Y axis
 * maximum, and copies every new value into the Z of the matching MatrixData entry. A tap handler
 * reads the focused line from a combo box, the clicked X from the first point of series 16 and the
 * mode from a picker, then walks line series 0 to 15 and changes their points in place. The mode
 * picks which lines change (focused only, all, or those above or below it by index) and which
 * points (equal to, left of or right of the clicked X); one mode copies the clicked value to every
 * point instead. After any mode WriteGraphChange is awaited, and any exception along the way is
 * reported to App Center rather than shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infragistics.XamarinForms.Controls.Charts;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MyApp.Models;

namespace MyApp.Views.Graphs
{
    public partial class TimingMatrixPage : ContentPage
    {
        /// <summary>
        /// Everything runs inside one try block, so a bad cast, an index out of range or a failure
        /// in WriteGraphChange ends the handler quietly; points already changed before the failure
        /// stay changed, and WriteGraphChange is not reached.
        /// </summary>
        private async void tuneUp_Tapped(object sender, EventArgs e)
        {
            try
            {
                // A value of -1, meaning nothing is picked, makes the Series lookup below throw,
                // and the catch handles it.
                int selectedLine = graphFocusLineComboBox.SelectedIndex;
                // The cast expects each line series to hold a List of ChartDataPoint; points are
                // edited in place, so the list the chart already holds is what changes.
                var data = (List<ChartDataPoint>)chart.Series[selectedLine].ItemsSource;
                // Series 16 is read as a marker whose first point carries the clicked X; the
                // checks below compare against it with exact double equality, so a point matches
                // only when its X is the identical value.
                var clickedRPM = ((List<ChartDataPoint>)chart.Series[16].ItemsSource)[0].X;
                // The second axis's maximum is the ceiling for every increment; there is no floor
                // because values only go up.
                double p100 = ((NumericYAxis)chart.Axes[1]).MaximumValue;
                // Step added per tap. Example with p100 = 40: a Y of 38 becomes 39, while a Y of
                // 39.5 would give 40.5 and is set to 40 instead.
                double acdkAdjustAmt = 1;
                // Assigned only in mode 7, where it holds the Y of the clicked point on the
                // focused line.
                double prevDelta;
                // Indices outside 0 to 9 change nothing but still reach WriteGraphChange.
                switch (tuningModePicker.SelectedIndex)
                {
                    // Modes 0 and 6 share one path: only the focused line, and only its first
                    // point at the clicked X.
                    case 0:
                    case 6:
                        foreach (var point in data)
                        {
                            if (point.X == clickedRPM)
                            {
                                if ((point.Y + acdkAdjustAmt) <= p100)
                                {
                                    point.Y += acdkAdjustAmt;
                                }
                                else
                                {
                                    point.Y = p100;
                                }

                                // In this mode the positional write runs before the lookup and
                                // without a check, so an Index past the end of MatrixData throws
                                // into the catch; in the other modes the positional write runs
                                // only when Find matched.
                                MatrixData[point.Index].Z = point.Y;
                                // Update the MatrixData object
                                var data3D = MatrixData.Find(pp => pp.Index == point.Index);
                                if (data3D != null)
                                {
                                    data3D.Z = Convert.ToDouble(point.Y);
                                }
                                // Leaving the loop here means a duplicated X on the same line is
                                // raised only once.
                                break;
                            }
                        }
                        // data is the same list object read from ItemsSource, so this assigns that
                        // reference back rather than a new list.
                        chart.Series[selectedLine].ItemsSource = data;
                        break;
                    // Mode 1 raises every point of every line series, each capped at p100.
                    case 1:
                        for (int i = 0; i < chart.Series.Count; i++)
                        {
                            // Series past the first sixteen, including the marker series 16, are
                            // skipped.
                            if (i < 16)
                            {
                                data = (List<ChartDataPoint>)chart.Series[i].ItemsSource;
                                // Series whose ItemsSource is null are passed over; a non-null
                                // source of another type would already have thrown at the cast.
                                if (data != null)
                                {
                                    foreach (var point in data)
                                    {
                                        if ((point.Y + acdkAdjustAmt) <= p100)
                                        {
                                            point.Y += acdkAdjustAmt;
                                        }
                                        else
                                        {
                                            point.Y = p100;
                                        }
                                        // Update the MatrixData object
                                        var data3D = MatrixData.Find(pp => pp.Index == point.Index);
                                        if (data3D != null)
                                        {
                                            data3D.Z = Convert.ToDouble(point.Y);
                                            // Both writes land on the same entry only while each
                                            // MatrixData entry sits at the list position equal to
                                            // its Index.
                                            MatrixData[point.Index].Z = point.Y;
                                        }
                                    }
                                    chart.Series[i].ItemsSource = data;
                                }
                            }
                        }
                        break;
                    case 2: //Left of tuneclick
                        foreach (var point in data)
                        {
                            // The test is inclusive: the point at the clicked X is raised along
                            // with every point that has a smaller X.
                            if (point.X <= clickedRPM)
                            {
                                if ((point.Y + acdkAdjustAmt) <= p100)
                                {
                                    point.Y += acdkAdjustAmt;
                                }
                                else
                                {
                                    point.Y = p100;
                                }
                                // Update the MatrixData object
                                var data3D = MatrixData.Find(pp => pp.Index == point.Index);
                                if (data3D != null)
                                {
                                    data3D.Z = Convert.ToDouble(point.Y);
                                    MatrixData[point.Index].Z = point.Y;
                                }
                            }
                        }
                        chart.Series[selectedLine].ItemsSource = data;
                        break;
                    // Mode 3 mirrors mode 2: the focused line from the clicked X rightward,
                    // inclusive.
                    case 3:
                        foreach (var point in data)
                        {
                            if (point.X >= clickedRPM)
                            {
                                if ((point.Y + acdkAdjustAmt) <= p100)
                                {
                                    point.Y += acdkAdjustAmt;
                                }
                                else
                                {
                                    point.Y = p100;
                                }
                                // Update the MatrixData object
                                var data3D = MatrixData.Find(pp => pp.Index == point.Index);
                                if (data3D != null)
                                {
                                    data3D.Z = Convert.ToDouble(point.Y);
                                    MatrixData[point.Index].Z = point.Y;
                                }
                            }
                        }
                        chart.Series[selectedLine].ItemsSource = data;
                        break;
                    // Mode 4 raises the clicked-X point on the focused line and on every line with
                    // a higher series index up to 15; unlike modes 0 and 6 it does not stop at the
                    // first match, so duplicated X values on a line all move.
                    case 4:
                        for (int i = 0; i < chart.Series.Count; i++)
                        {
                            if (i < 16 && i >= graphFocusLineComboBox.SelectedIndex)
                            {
                                data = (List<ChartDataPoint>)chart.Series[i].ItemsSource;
                                if (data != null)
                                {
                                    foreach (var point in data)
                                    {
                                        if (point.X == clickedRPM)
                                        {
                                            if ((point.Y + acdkAdjustAmt) <= p100)
                                            {
                                                point.Y += acdkAdjustAmt;
                                            }
                                            else
                                            {
                                                point.Y = p100;
                                            }
                                            // Update the MatrixData object
                                            var data3D = MatrixData.Find(pp => pp.Index == point.Index);
                                            if (data3D != null)
                                            {
                                                data3D.Z = Convert.ToDouble(point.Y);
                                                MatrixData[point.Index].Z = point.Y;
                                            }
                                        }
                                    }
                                    chart.Series[i].ItemsSource = data;
                                }
                            }
                        }
                        break;
                    // Mode 5 matches mode 4 but covers the focused line and every line with a
                    // lower series index.
                    case 5:
                        for (int i = 0; i < chart.Series.Count; i++)
                        {
                            if (i < 16 && i <= graphFocusLineComboBox.SelectedIndex)
                            {
                                data = (List<ChartDataPoint>)chart.Series[i].ItemsSource;
                                if (data != null)
                                {
                                    foreach (var point in data)
                                    {
                                        if (point.X == clickedRPM)
                                        {
                                            if ((point.Y + acdkAdjustAmt) <= p100)
                                            {
                                                point.Y += acdkAdjustAmt;
                                            }
                                            else
                                            {
                                                point.Y = p100;
                                            }
                                            // Update the MatrixData object
                                            var data3D = MatrixData.Find(pp => pp.Index == point.Index);
                                            if (data3D != null)
                                            {
                                                data3D.Z = Convert.ToDouble(point.Y);
                                                MatrixData[point.Index].Z = point.Y;
                                            }
                                        }
                                    }
                                    chart.Series[i].ItemsSource = data;
                                }
                            }
                        }
                        break;
                    case 7:
                        // Find on clicked point in data. get value.
                        int index = 0;
                        // Counts positions up to the first X match; if nothing matches, index ends
                        // equal to data.Count and the read below throws into the catch before any
                        // point is changed.
                        foreach (var point in data)
                        {
                            if (point.X == clickedRPM)
                            {
                                break;
                            }
                            index++;
                        }
                        prevDelta = data[index].Y;
                        // The focused line is included, so its clicked point keeps its value while
                        // all its other points are overwritten.
                        for (int i = 0; i < chart.Series.Count; i++)//All lines.
                        {
                            if (i < 16)
                            {
                                data = (List<ChartDataPoint>)chart.Series[i].ItemsSource;
                                if (data != null)
                                {
                                    foreach (var point in data)
                                    {
                                        // Every point in the line is set, whatever its X, so the
                                        // clicked X plays no part after prevDelta is read.
                                        point.Y = prevDelta;
                                        // Update the MatrixData object
                                        var data3D = MatrixData.Find(pp => pp.Index == point.Index);
                                        if (data3D != null)
                                        {
                                            data3D.Z = Convert.ToDouble(point.Y);
                                            MatrixData[point.Index].Z = point.Y;
                                        }
                                    }
                                    chart.Series[i].ItemsSource = data;
                                }
                            }
                        }
                        break;
                    // Mode 8 joins modes 3 and 4: lines from the focused index upward, points at
                    // or right of the clicked X.
                    case 8:
                        for (int i = 0; i < chart.Series.Count; i++)
                        {
                            if (i < 16 && i >= graphFocusLineComboBox.SelectedIndex)
                            {
                                data = (List<ChartDataPoint>)chart.Series[i].ItemsSource;
                                if (data != null)
                                {
                                    foreach (var point in data)
                                    {
                                        if (point.X >= clickedRPM)
                                        {
                                            if ((point.Y + acdkAdjustAmt) <= p100)
                                            {
                                                point.Y += acdkAdjustAmt;
                                            }
                                            else
                                            {
                                                point.Y = p100;
                                            }
                                            // Update the MatrixData object
                                            var data3D = MatrixData.Find(pp => pp.Index == point.Index);
                                            if (data3D != null)
                                            {
                                                data3D.Z = Convert.ToDouble(point.Y);
                                                MatrixData[point.Index].Z = point.Y;
                                            }
                                        }
                                    }
                                    chart.Series[i].ItemsSource = data;
                                }
                            }
                        }
                        break;
                    // Mode 9 joins modes 2 and 5: lines from the focused index downward, points at
                    // or left of the clicked X.
                    case 9:
                        for (int i = 0; i < chart.Series.Count; i++)
                        {
                            if (i < 16 && i <= graphFocusLineComboBox.SelectedIndex)
                            {
                                data = (List<ChartDataPoint>)chart.Series[i].ItemsSource;
                                if (data != null)
                                {
                                    foreach (var point in data)
                                    {
                                        if (point.X <= clickedRPM)
                                        {
                                            if ((point.Y + acdkAdjustAmt) <= p100)
                                            {
                                                point.Y += acdkAdjustAmt;
                                            }
                                            else
                                            {
                                                point.Y = p100;
                                            }
                                            // Update the MatrixData object
                                            var data3D = MatrixData.Find(pp => pp.Index == point.Index);
                                            if (data3D != null)
                                            {
                                                data3D.Z = Convert.ToDouble(point.Y);
                                                MatrixData[point.Index].Z = point.Y;
                                            }
                                        }
                                    }
                                    chart.Series[i].ItemsSource = data;
                                }
                            }
                        }
                        break;
                }
                // Awaited inside the try so its failures reach the same catch; it runs once per
                // tap after whichever mode applied, including when no mode matched.
                await WriteGraphChange();
            }
            catch (Exception ex)
            {
                // The null argument attaches no extra properties to the report, and the user is
                // shown nothing.
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex, null);
            }
        }
    }
}
