/*
 * Raises the plotted values of the matrix graph by a fixed step, or sets them all to one value,
 * depending on the selected tuning mode. Each changed value is also copied into the Z field of the
 * matching MatrixData entry. The selected graph line picks the series to work on. The first point
 * of series 9 gives the focus column through its X. The Y axis maximum caps every raised value.
 * Only series 0 to 8 are ever edited. After the switch, WriteGraphChange is awaited, and any
 * exception along the way is reported to App Center instead of reaching the caller.
 */
using MyApp.Helpers;
using MyApp.Models;
using MyApp.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Microsoft.AppCenter.Crashes;
using Microsoft.AppCenter.Analytics;
using Infragistics.XamarinForms.Controls.Charts;
using Infragistics.XamarinForms.Controls.Primitives;

namespace MyApp.Views.Graphs
{
    public partial class CamIntakeMatrixPage : ContentPage
    {
        /// <summary>
        /// Tap handler declared async void, so the try/catch is the only place a failure from the
        /// casts, indexes or WriteGraphChange is handled, and no caller can observe when it
        /// completes.
        /// </summary>
        async void tuneUp_Tapped(object sender, EventArgs e)
        {
            try
            {
                
                // get graph line & setup rules
                int graphLine = graphFocusLineComboBox.SelectedIndex;
                // The combo box index is used directly as the series index, so it must match the
                // chart's series order. An index of -1, or one past the series count, throws here
                // and the tap ends in the catch with nothing changed.
                List<ChartDataPoint> dataPoints = (List<ChartDataPoint>)chart.Series[graphLine].ItemsSource;
                // Series 9 is read only for its first point, whose X marks the focus column. That
                // list must hold at least one point, or this throws before any edit is made.
                double focusColumn = ((List<ChartDataPoint>)chart.Series[9].ItemsSource)[0].X;
                // get graph max value
                NumericYAxis yAxis = (NumericYAxis)chart.Axes[1];
                // Upper clamp for every increment below, read from the axis as currently
                // configured, so a point already at the maximum stays there.
                double yMax = yAxis.MaximumValue;
                // level offset @ xxx kPa
                double increment = 1.0;
                int indexTemp;
                double yValueTemp;
                // A picker index with no matching case, such as -1 or anything above 9, changes no
                // data, yet WriteGraphChange below still runs.
                switch (tuningModePicker.SelectedIndex)
                {
                    // Modes 0 and 6 share this branch and raise only the selected line's point
                    // whose X equals the focus column.
                    case 0:
                    case 6:
                        // single cell
                        foreach (var p in dataPoints)
                        {
                            if (p.X == focusColumn)
                            {
                                // The sum is tested before it is stored, so the result never
                                // exceeds yMax. A sum exactly equal to yMax takes the first
                                // branch.
                                if (p.Y + increment <= yMax)
                                    p.Y = p.Y + increment;
                                else
                                    // set to max
                                    p.Y = yMax;
                                // store data
                                MatrixData[p.Index].Z = p.Y;
                                // MatrixData is written both by position p.Index and through the
                                // first entry whose Index property equals p.Index. When both refer
                                // to the same entry, it receives the same value twice.
                                var tempHolder = MatrixData.Find(pp => pp.Index == p.Index);
                                if (tempHolder != null)
                                    tempHolder.Z = Convert.ToDouble(p.Y);
                                // Stops the scan at the first match, so any later point with the
                                // same X keeps its old value.
                                break;
                            }
                        }
                        // re-draw graph
                        chart.Series[graphLine].ItemsSource = dataPoints;
                        break;
                    // Mode 1 raises every point on series 0 to 8. The iCount < 9 test skips series
                    // 9, the focus marker, and any series after it.
                    case 1:
                        // all cells
                        for (int iCount = 0; iCount <= chart.Series.Count-1; iCount++)
                        {
                            // don't update complex columns (> 75)
                            if (iCount < 9)
                            {
                                // dataPoints is reassigned to each series in turn, so after this
                                // loop it no longer refers to the selected line's list.
                                dataPoints = (List<ChartDataPoint>)chart.Series[iCount].ItemsSource;
                                // A series whose ItemsSource is null (or not this list type) casts
                                // to null and is skipped, rather than failing in the foreach.
                                if (dataPoints != null)
                                {
                                    foreach (var p in dataPoints)
                                    {
                                        // all cells
                                        if (p.Y + increment <= yMax)
                                            p.Y = p.Y + increment;
                                        else
                                            // set to max
                                            p.Y = yMax;
                                        // store data
                                        var tempHolder = MatrixData.Find(pp => pp.Index == p.Index);
                                        // Unlike modes 0 and 6, the positional write here happens
                                        // only when Find locates an entry with that Index.
                                        if (tempHolder != null)
                                        {
                                            tempHolder.Z = Convert.ToDouble(p.Y);
                                            MatrixData[p.Index].Z = p.Y;
                                        }
                                    }
                                    // re-draw graph
                                    chart.Series[iCount].ItemsSource = dataPoints;
                                }
                            }
                        }
                        break;
                    // Mode 2 works on the selected line only and raises every point whose X is
                    // less than or equal to the focus column's X.
                    case 2:
                        // all at or below focus  
                        foreach (var p in dataPoints)
                        {
                            if (p.X <= focusColumn)
                            {
                                if (p.Y + increment <= yMax)
                                    p.Y = p.Y + increment;
                                else
                                    p.Y = yMax;
                                var tempHolder = MatrixData.Find(pp => pp.Index == p.Index);
                                if (tempHolder != null)
                                {
                                    tempHolder.Z = Convert.ToDouble(p.Y);
                                    MatrixData[p.Index].Z = p.Y;
                                }
                            }
                        }
                        // re-draw graph
                        chart.Series[graphLine].ItemsSource = dataPoints;
                        break;
                    // Mode 3 is the mirror of mode 2: on the selected line only, it raises every
                    // point whose X is greater than or equal to the focus column's X.
                    case 3:
                        // all at or above focus 
                        foreach (var p in dataPoints)
                        {
                            if (p.X >= focusColumn)
                            {
                                if (p.Y + increment <= yMax)
                                    p.Y = p.Y + increment;
                                 else
                                     p.Y = yMax;
                                var tempHolder = MatrixData.Find(pp => pp.Index == p.Index);
                                if (tempHolder != null)
                                {
                                    tempHolder.Z = Convert.ToDouble(p.Y);
                                    MatrixData[p.Index].Z = p.Y;
                                }
                            }
                        }
                        // re-draw graph
                        chart.Series[graphLine].ItemsSource = dataPoints;
                        break;
                    case 4:
                        // all RPM below focus line only (focus column only)  
                        for (int iCount = 0; iCount <= chart.Series.Count-1; iCount++)
                        {
                            // don't update complex columns (> 75)
                            if (iCount < 9 && iCount >= graphFocusLineComboBox.SelectedIndex)
                            {
                                dataPoints = (List<ChartDataPoint>)chart.Series[iCount].ItemsSource;
                                if (dataPoints != null)
                                {
                                    foreach (var p in dataPoints)
                                    {
                                        // Exact double equality is used, so only points whose X is
                                        // the very same value as series 9's first X are touched.
                                        if (p.X == focusColumn)
                                        {
                                            if (p.Y + increment <= yMax)
                                                p.Y = p.Y + increment;
                                            else
                                                p.Y = yMax;
                                            var tempHolder = MatrixData.Find(pp => pp.Index == p.Index);
                                            if (tempHolder != null)
                                            {
                                                tempHolder.Z = Convert.ToDouble(p.Y);
                                                MatrixData[p.Index].Z = p.Y;
                                            }
                                        }
                                    }
                                    // re-draw graph
                                    chart.Series[iCount].ItemsSource = dataPoints;
                                }
                            }
                        }
                        break;
                    case 5:
                        // all RPM above focus line only (focus column only)  
                        for (int iCount = 0; iCount <= chart.Series.Count - 1; iCount++)
                        {
                            // don't update complex columns (> 75)
                            if (iCount < 9 && iCount <= graphFocusLineComboBox.SelectedIndex)
                            {
                                dataPoints = (List<ChartDataPoint>)chart.Series[iCount].ItemsSource;
                                if (dataPoints != null)
                                {
                                    foreach (var p in dataPoints)
                                    {
                                        if (p.X == focusColumn)
                                        {
                                            if (p.Y + increment <= yMax)
                                                p.Y = p.Y + increment;
                                            else
                                                p.Y = yMax;
                                            var tempHolder = MatrixData.Find(pp => pp.Index == p.Index);
                                            if (tempHolder != null)
                                            {
                                                tempHolder.Z = Convert.ToDouble(p.Y);
                                                MatrixData[p.Index].Z = p.Y;
                                            }
                                        }
                                    }
                                    // re-draw graph
                                    chart.Series[iCount].ItemsSource = dataPoints;
                                }
                            }
                        }
                        break;
                    // Mode 7 sets every point on series 0 to 8 to one value: the Y of the selected
                    // line's point at the focus column.
                    case 7:
                        // old UI MAT: level all cells to the focus value
                        indexTemp = 0;
                        // Counts points until the first X equal to focusColumn. If no point
                        // matches, indexTemp ends equal to the list count, the read below throws,
                        // and control lands in the catch with no values changed.
                        foreach (var p in dataPoints)
                        {
                            if (p.X == focusColumn)
                                break;
                            indexTemp = indexTemp + 1;
                        }
                        // The value is copied before the loop because the selected line's own list
                        // is overwritten inside it. No yMax clamp applies, since the value is
                        // taken from a point already on the chart.
                        yValueTemp = dataPoints[indexTemp].Y;
                        for (int iCount = 0; iCount <= chart.Series.Count - 1; iCount++)
                        {
                            // don't update complex columns (> 75)
                            if (iCount < 9)
                            {
                                dataPoints = (List<ChartDataPoint>)chart.Series[iCount].ItemsSource;
                                if (dataPoints != null)
                                {
                                    foreach (var p in dataPoints)
                                    {
                                        // Every point takes this value whatever its X, so all of
                                        // series 0 to 8 become flat at the focus reading.
                                        p.Y = yValueTemp;
                                        var tempHolder = MatrixData.Find(pp => pp.Index == p.Index);
                                        if (tempHolder != null)
                                        {
                                            tempHolder.Z = Convert.ToDouble(p.Y);
                                            MatrixData[p.Index].Z = p.Y;
                                        }
                                    }
                                    // re-draw graph
                                    chart.Series[iCount].ItemsSource = dataPoints;
                                }
                            }
                        }
                        break;
                    // Mode 8 uses the series range of mode 4 (selected index up to 8) with the
                    // column rule of mode 3, raising points whose X is at or above the focus
                    // column.
                    case 8:
                        // all RPM below focus line only (at or above focus column)  
                        for (int iCount = 0; iCount <= chart.Series.Count - 1; iCount++)
                        {
                            // don't update complex columns (> 75)
                            if (iCount < 9 && iCount >= graphFocusLineComboBox.SelectedIndex)
                            {
                                dataPoints = (List<ChartDataPoint>)chart.Series[iCount].ItemsSource;
                                if (dataPoints != null)
                                {
                                    foreach (var p in dataPoints)
                                    {
                                        // Unlike mode 4, this test lets every column from the
                                        // focus column upward change, not just the focus column
                                        // itself.
                                        if (p.X >= focusColumn)
                                        {
                                            if (p.Y + increment <= yMax)
                                                p.Y = p.Y + increment;
                                            else
                                                p.Y = yMax;
                                            var tempHolder = MatrixData.Find(pp => pp.Index == p.Index);
                                            if (tempHolder != null)
                                            {
                                                tempHolder.Z = Convert.ToDouble(p.Y);
                                                MatrixData[p.Index].Z = p.Y;
                                            }
                                        }
                                    }
                                    // re-draw graph
                                    chart.Series[iCount].ItemsSource = dataPoints;
                                }
                            }
                        }
                        break;
                    // Mode 9 uses the series range of mode 5 (series 0 up to the selected index)
                    // with the column rule of mode 2, raising points whose X is at or below the
                    // focus column.
                    case 9:
                        // all RPM above focus line only (at or below focus column)  
                        for (int iCount = 0; iCount <= chart.Series.Count - 1; iCount++)
                        {
                            // don't update complex columns (> 75)
                            if (iCount < 9 && iCount <= graphFocusLineComboBox.SelectedIndex)
                            {
                                dataPoints = (List<ChartDataPoint>)chart.Series[iCount].ItemsSource;
                                if (dataPoints != null)
                                {
                                    foreach (var p in dataPoints)
                                    {
                                        // Unlike mode 5, every column from the focus column
                                        // downward is raised here, not just the focus column.
                                        if (p.X <= focusColumn)
                                        {
                                            if (p.Y + increment <= yMax)
                                                p.Y = p.Y + increment;
                                            else
                                                p.Y = yMax;
                                            var tempHolder = MatrixData.Find(pp => pp.Index == p.Index);
                                            if (tempHolder != null)
                                            {
                                                tempHolder.Z = Convert.ToDouble(p.Y);
                                                MatrixData[p.Index].Z = p.Y;
                                            }
                                        }
                                    }
                                    // re-draw graph
                                    chart.Series[iCount].ItemsSource = dataPoints;
                                }
                            }
                        }
                        break;
                }
                // Runs after every branch, including unmatched modes, once all in-memory edits are
                // done. If it fails, the catch below handles it, but the chart and MatrixData keep
                // the new values.
                await WriteGraphChange();
            }
            catch (Exception ex)
            {
                // Reports the exception to App Center Crashes and swallows it. The user sees no
                // message, and edits made before the failure are not rolled back.
                Crashes.TrackError(ex);
            }
        }
    }
}
