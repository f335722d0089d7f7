/*
 * Handles a tap on the tune-up control by raising Y values of chart line series by one step,
 * capped at the Y axis maximum, and copying each new Y into the Z of the matching MatrixData
 * entry. The X position being tuned comes from the first point of series 9, and the focus line
 * comes from graphFocusLineComboBox. tuningModePicker chooses which lines and which X positions
 * move. Points are edited in place, and each edited list is assigned back to its series'
 * ItemsSource. WriteGraphChange is then awaited once; any exception skips it and is reported
 * through App Center Crashes.
 */
using System;
using System.Collections.Generic;
using MyApp.Models;
using Infragistics.XamarinForms.Controls.Charts;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;

namespace MyApp.Views.Graphs;

public partial class CamExhaustMatrixPage
{
    /// <summary>
    /// Because this is an async void event handler, the try/catch is where its failures are
    /// handled, and it wraps every step, including the awaited write.
    /// </summary>
    private async void tuneUp_Tapped(object sender, EventArgs e)
    {
        try
        {
            // This index picks the focus series, and in modes 4, 5, 8 and 9 it is also the bound
            // on which series are touched.
            var focusIndex = graphFocusLineComboBox.SelectedIndex;

            // ItemsSource must be a List<ChartDataPoint>; any other type makes the cast throw
            // InvalidCastException, which the catch reports.
            var focusSeries = (List<ChartDataPoint>)chart.Series[focusIndex].ItemsSource;
            // The first point's X in series 9 is the tuned position; series 9 itself is never
            // changed, because the multi-line modes stop at index 8.
            double xFocusValue = ((List<ChartDataPoint>)chart.Series[9].ItemsSource)[0].X;
            // The Y axis maximum is the upper cap for every raised value.
            double graphLimit = ((NumericYAxis)chart.Axes[1]).MaximumValue;
            double chartMoveIncrement = 1;
            // A picker index with no case below changes nothing but still reaches
            // WriteGraphChange.
            switch (tuningModePicker.SelectedIndex)
            {
                // Modes 0 and 6 behave the same: they raise one point on the focus line.
                case 0:
                case 6:
                    // tune up one series line value only
                    foreach (var point in focusSeries)
                    {
                        // Exact double equality is used, so only a point whose X equals
                        // xFocusValue exactly is raised; the break below stops after the first
                        // such point.
                        if (point.X == xFocusValue)
                        {
                            // With graphLimit 100, a Y of 98 becomes 99 and a Y of 99.5 becomes
                            // 100; a Y already above the limit is pulled down to it.
                            if (point.Y + chartMoveIncrement <= graphLimit)
                                point.Y = point.Y + chartMoveIncrement;
                            else
                                point.Y = graphLimit;
                            // This positional write runs before any lookup, so a point.Index
                            // outside MatrixData throws here and the catch skips the write-out.
                            MatrixData[point.Index].Z = point.Y;
                            // Find returns the first entry whose Index field matches, or null;
                            // when Index equals list position this is the same entry just written.
                            var dp3d = MatrixData.Find(pp => pp.Index == point.Index);
                            if (dp3d != null)
                                dp3d.Z = Convert.ToDouble(point.Y);

                            break;
                        }
                    }

                    // The same list instance, already mutated in place, is handed back to the
                    // series.
                    chart.Series[focusIndex].ItemsSource = focusSeries;

                    break;
                // Mode 1 raises every point of every line with index 0 to 8 by one step.
                case 1: 
                    // tune up all series lines (first 9 only)
                    for (int i = 0; i < chart.Series.Count; i++)
                    {
                        // Only series 0 to 8 are edited, however many series the chart holds.
                        if (i < 9)
                        {
                            // tune up all lines equally
                            focusSeries = (List<ChartDataPoint>)chart.Series[i].ItemsSource;
                            // A series with no ItemsSource is skipped rather than failing the
                            // whole tap.
                            if (focusSeries != null)
                            {
                                foreach (var point in focusSeries)
                                {
                                    if (point.Y + chartMoveIncrement <= graphLimit)
                                        point.Y = point.Y + chartMoveIncrement;
                                    else
                                        point.Y = graphLimit;
                                    // Unlike mode 0, the positional write here happens only after
                                    // Find has matched an entry.
                                    var dp3d = MatrixData.Find(pp => pp.Index == point.Index);
                                    if (dp3d != null)
                                    {
                                        dp3d.Z = Convert.ToDouble(point.Y);
                                        MatrixData[point.Index].Z = point.Y;
                                    }
                                }

                                // Assigning back only happens for series that had a list to edit.
                                chart.Series[i].ItemsSource = focusSeries;
                            }
                        }
                    }
                    break;
                // Mode 2 works on the focus line only.
                case 2:
                    // from tuned value and smaller x values (equal or less than xFocusValue) - up
                    foreach (var point in focusSeries)
                    {
                        // With xFocusValue 3000 and points at X 1000, 2000, 3000 and 4000, the
                        // first three are raised.
                        if (point.X <= xFocusValue)
                        {
                            if (point.Y + chartMoveIncrement <= graphLimit)
                                point.Y = point.Y + chartMoveIncrement;
                            else
                                point.Y = graphLimit;
                            var dp3d = MatrixData.Find(pp => pp.Index == point.Index);
                            if (dp3d != null)
                            {
                                dp3d.Z = Convert.ToDouble(point.Y);
                                MatrixData[point.Index].Z = point.Y;
                            }
                        }
                    }

                    chart.Series[focusIndex].ItemsSource = focusSeries;

                    break;
                // Mode 3 mirrors mode 2 on the focus line, raising from the tuned X upward.
                case 3:
                    // from tuned value and larger x values (equal or more than xFocusValue) - up
                    foreach (var point in focusSeries)
                    {
                        // With xFocusValue 3000 and points at X 1000, 2000, 3000 and 4000, only
                        // the last two are raised.
                        if (point.X >= xFocusValue)
                        {
                            if (point.Y + chartMoveIncrement <= graphLimit)
                                point.Y = point.Y + chartMoveIncrement;
                            else
                                point.Y = graphLimit;
                            var dp3d = MatrixData.Find(pp => pp.Index == point.Index);
                            if (dp3d != null)
                            {
                                dp3d.Z = Convert.ToDouble(point.Y);
                                MatrixData[point.Index].Z = point.Y;
                            }
                        }
                    }

                    chart.Series[focusIndex].ItemsSource = focusSeries;

                    break;
                // Mode 4 raises the tuned X position on several lines.
                case 4:
                    // tuned x value only - up, lines from the selected line onwards (first 9 only)
                    for (int i = 0; i < chart.Series.Count; i++)
                    {
                        // With focus index 3, series 3 to 8 are edited at the tuned X.
                        if (i < 9 && i >= graphFocusLineComboBox.SelectedIndex)
                        {
                            focusSeries = (List<ChartDataPoint>)chart.Series[i].ItemsSource;
                            if (focusSeries != null)
                            {
                                foreach (var point in focusSeries)
                                {
                                    if (point.X == xFocusValue)
                                    {
                                        if (point.Y + chartMoveIncrement <= graphLimit)
                                            point.Y = point.Y + chartMoveIncrement;
                                        else
                                            point.Y = graphLimit;
                                        var dp3d = MatrixData.Find(pp => pp.Index == point.Index);
                                        if (dp3d != null)
                                        {
                                            dp3d.Z = Convert.ToDouble(point.Y);
                                            MatrixData[point.Index].Z = point.Y;
                                        }
                                    }
                                }

                                chart.Series[i].ItemsSource = focusSeries;
                            }
                        }
                    }
                    break;
                // Mode 5 also raises only the tuned X position, but on the lower lines.
                case 5:
                    // tuned x value only - up, lines up to the selected line (first 9 only)
                    for (int i = 0; i < chart.Series.Count; i++)
                    {
                        // With focus index 3, series 0 to 3 are edited.
                        if (i < 9 && i <= graphFocusLineComboBox.SelectedIndex)
                        {
                            focusSeries = (List<ChartDataPoint>)chart.Series[i].ItemsSource;
                            if (focusSeries != null)
                            {
                                foreach (var point in focusSeries)
                                {
                                    if (point.X == xFocusValue)
                                    {
                                        if (point.Y + chartMoveIncrement <= graphLimit)
                                            point.Y = point.Y + chartMoveIncrement;
                                        else
                                            point.Y = graphLimit;
                                        var dp3d = MatrixData.Find(pp => pp.Index == point.Index);
                                        if (dp3d != null)
                                        {
                                            dp3d.Z = Convert.ToDouble(point.Y);
                                            MatrixData[point.Index].Z = point.Y;
                                        }
                                    }
                                }

                                chart.Series[i].ItemsSource = focusSeries;
                            }
                        }
                    }
                    break;
                case 7:
                    // tune flat only one line value  
                    int selIdx = 0;
                    // selIdx ends as the position of the first point at xFocusValue; with no match
                    // it equals the list count.
                    foreach (var point in focusSeries)
                    {
                        if (point.X == xFocusValue)
                            break;
                        selIdx++;
                    }

                    // If no point matched, this indexer throws ArgumentOutOfRangeException and
                    // nothing is changed; no cap is applied to the copied value.
                    var yValue = focusSeries[selIdx].Y;
                    for (int i = 0; i < chart.Series.Count; i++)
                    {
                        if (i < 9)
                        {
                            // set all lines to the selected value
                            focusSeries = (List<ChartDataPoint>)chart.Series[i].ItemsSource;
                            if (focusSeries != null)
                            {
                                foreach (var point in focusSeries)
                                {
                                    // Every point is set regardless of its X, so all nine lines
                                    // become flat at yValue, including the focus line itself.
                                    point.Y = yValue;
                                    var dp3d = MatrixData.Find(pp => pp.Index == point.Index);
                                    if (dp3d != null)
                                    {
                                        dp3d.Z = Convert.ToDouble(point.Y);
                                        MatrixData[point.Index].Z = point.Y;
                                    }
                                }

                                chart.Series[i].ItemsSource = focusSeries;
                            }
                        }
                    }
                    break;
                // Mode 8 combines mode 3's X range with mode 4's series range.
                case 8:
                    // from tuned value and larger x values (equal or more than xFocusValue) - up, all lines (first 9 only)
                    for (int i = 0; i < chart.Series.Count; i++)
                    {
                        // With focus index 3 and xFocusValue 3000, series 3 to 8 are raised at
                        // every X of 3000 or more.
                        if (i < 9 && i >= graphFocusLineComboBox.SelectedIndex)
                        {
                            // tune up all lines greater or equal than selected opening (graphFocusLineComboBox.SelectedIndex)
                            focusSeries = (List<ChartDataPoint>)chart.Series[i].ItemsSource;
                            if (focusSeries != null)
                            {
                                foreach (var point in focusSeries)
                                {
                                    if (point.X >= xFocusValue)
                                    {
                                        if (point.Y + chartMoveIncrement <= graphLimit)
                                            point.Y = point.Y + chartMoveIncrement;
                                        else
                                            point.Y = graphLimit;
                                        var dp3d = MatrixData.Find(pp => pp.Index == point.Index);
                                        if (dp3d != null)
                                        {
                                            dp3d.Z = Convert.ToDouble(point.Y);
                                            MatrixData[point.Index].Z = point.Y;
                                        }
                                    }
                                }

                                chart.Series[i].ItemsSource = focusSeries;
                            }
                        }
                    }
                    break;
                // Mode 9 combines mode 2's X range with mode 5's series range.
                case 9:
                    // from tuned value and smaller x values (equal or less than xFocusValue) - up, lines up to the selected line (first 9 only)
                    for (int i = 0; i < chart.Series.Count; i++)
                    {
                        // With focus index 3 and xFocusValue 3000, series 0 to 3 are raised at
                        // every X of 3000 or less.
                        if (i < 9 && i <= graphFocusLineComboBox.SelectedIndex)
                        {
                            focusSeries = (List<ChartDataPoint>)chart.Series[i].ItemsSource;
                            if (focusSeries != null)
                            {
                                foreach (var point in focusSeries)
                                {
                                    if (point.X <= xFocusValue)
                                    {
                                        if (point.Y + chartMoveIncrement <= graphLimit)
                                            point.Y = point.Y + chartMoveIncrement;
                                        else
                                            point.Y = graphLimit;
                                        var dp3d = MatrixData.Find(pp => pp.Index == point.Index);
                                        if (dp3d != null)
                                        {
                                            dp3d.Z = Convert.ToDouble(point.Y);
                                            MatrixData[point.Index].Z = point.Y;
                                        }
                                    }
                                }

                                chart.Series[i].ItemsSource = focusSeries;
                            }
                        }
                    }
                    break;
            }

            // The write runs once, after all points and MatrixData entries for the chosen mode are
            // updated.
            await WriteGraphChange();
        }
        catch (Exception ex)
        {
            // The error is reported and then dropped; points and MatrixData entries changed before
            // the throw keep their new values, but WriteGraphChange is not called for them.
            Crashes.TrackError(ex);
        }
    }
}
