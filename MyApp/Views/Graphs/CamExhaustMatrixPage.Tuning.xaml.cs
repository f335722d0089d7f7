/*
 * Tap handlers for editing the matrix curves drawn on the chart, where series indexes below 9 are
 * treated as editable curves and series 9 is a vertical marker whose first point's X selects the
 * column being tuned. tuneLeft and tuneRight step that marker to the neighbouring X of the curve
 * chosen in graphFocusLineComboBox. tuneDown then lowers or levels points picked by
 * tuningModePicker, mutating the chart's ChartDataPoint lists in place and copying each new Y into
 * the Z of the matching MatrixData entry. After every tuneDown tap, WriteGraphChange is awaited.
 * The remaining handlers toggle the tuning panel size or call BindDataGraph or buildPage when a
 * combo box changes.
 */
using Infragistics.XamarinForms.Controls.Charts;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using MyApp.Models;
using MyApp.Services;
using MyApp.ViewModels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyApp.Views.Graphs
{
    public partial class CamExhaustMatrixPage : ContentPage
    {
        #region Graph Tuning functions
        /// <summary>
        /// Lowers points by delta, clamped at the Y axis minimum, or levels every curve (mode 7),
        /// then persists via WriteGraphChange. It is async void, so the surrounding try/catch is
        /// the only place an exception from any step, including the await, is handled.
        /// </summary>
        private async void tuneDown_Tapped(object sender, EventArgs e)
        {
            try
            {
                int index = graphFocusLineComboBox.SelectedIndex;
                // The focus combo index doubles as the series index, so the combo order must match
                // the chart's series order. An index of -1 (nothing selected) throws here and ends
                // in the catch.
                List<ChartDataPoint> lstSingleLoad = (List<ChartDataPoint>)chart.Series[index].ItemsSource;
                // The marker's X is the column of interest. Points are matched to it with exact
                // double equality, which holds because tuneLeft and tuneRight copy the marker X
                // straight from a curve point.
                double ptOfInterestX = ((List<ChartDataPoint>)chart.Series[9].ItemsSource)[0].X;
                double minValue = ((NumericYAxis)chart.Axes[1]).MinimumValue;
                // Every lowering mode uses this fixed step of one Y unit; mode 7 ignores it.
                double delta = 1;
                int item;
                double levelY;
                // Each mode chooses which curves and which points to change. A picker index
                // outside 0 to 9 matches no case, yet WriteGraphChange still runs below.
                switch (tuningModePicker.SelectedIndex)
                {
                    case 0: // "Single point"
                        foreach (var item2 in lstSingleLoad)
                        {
                            if (item2.X == ptOfInterestX)
                            {
                                // This is a clamp rather than a plain subtraction. With an axis
                                // minimum of 0, a Y of 0.5 would become -0.5, so it is set to 0
                                // instead; a Y of 3 becomes 2.
                                if (item2.Y - delta >= ((NumericYAxis)chart.Axes[1]).MinimumValue)
                                {
                                    item2.Y -= delta;
                                }
                                else
                                {
                                    item2.Y = ((NumericYAxis)chart.Axes[1]).MinimumValue;
                                }

                                // In this mode the write by list position runs before the lookup
                                // by Index. An Index outside MatrixData's range therefore throws
                                // and reaches the catch before the null-checked write.
                                MatrixData[item2.Index].Z = item2.Y;
                                var dp = MatrixData.Find(pp => pp.Index == item2.Index);
                                if (dp != null)
                                {
                                    dp.Z = Convert.ToDouble(item2.Y);
                                }
                                // Only the first point at the marker X is changed, even if several
                                // share that X.
                                break;
                            }

                        }

                        chart.Series[index].ItemsSource = lstSingleLoad;
                        break;
                    case 1: // "Entire graph"
                        for (int i1 = 0; i1 < chart.Series.Count; i1++)
                        {
                            // Series 9 and any later series are skipped, so the marker itself is
                            // never lowered.
                            if (i1 >= 9)
                                continue;

                            lstSingleLoad = (List<ChartDataPoint>)chart.Series[i1].ItemsSource;
                            // A curve with no data bound is skipped rather than failing the whole
                            // tap.
                            if (lstSingleLoad == null)
                                continue;

                            foreach (var item2 in lstSingleLoad)
                            {
                                if (item2.Y - delta >= ((NumericYAxis)chart.Axes[1]).MinimumValue)
                                {
                                    item2.Y -= delta;
                                }
                                else
                                {
                                    item2.Y = ((NumericYAxis)chart.Axes[1]).MinimumValue;
                                }

                                var dp = MatrixData.Find(pp => pp.Index == item2.Index);
                                if (dp != null)
                                {
                                    dp.Z = Convert.ToDouble(item2.Y);
                                    // Here the positional write sits inside the null check, so it
                                    // only runs when an entry with that Index exists.
                                    MatrixData[item2.Index].Z = item2.Y;
                                }
                            }

                            chart.Series[i1].ItemsSource = lstSingleLoad;
                        }

                        break;
                    case 2: // "Before point"
                        // Mode 2 lowers every point of the focused curve at or left of the marker,
                        // including the marker column itself.
                        foreach (var item2 in lstSingleLoad)
                        {
                            if (item2.X <= ptOfInterestX)
                            {
                                if (item2.Y - delta >= ((NumericYAxis)chart.Axes[1]).MinimumValue)
                                {
                                    item2.Y -= delta;
                                }
                                else
                                {
                                    item2.Y = ((NumericYAxis)chart.Axes[1]).MinimumValue;
                                }

                                var dp = MatrixData.Find(pp => pp.Index == item2.Index);
                                if (dp != null)
                                {
                                    dp.Z = Convert.ToDouble(item2.Y);
                                    MatrixData[item2.Index].Z = item2.Y;
                                }
                            }
                        }

                        chart.Series[index].ItemsSource = lstSingleLoad;
                        break;
                    case 3: // "After point" 
                        // Mode 3 mirrors mode 2, lowering points at or right of the marker on the
                        // focused curve only.
                        foreach (var item2 in lstSingleLoad)
                        {
                            if (item2.X >= ptOfInterestX)
                            {
                                if (item2.Y - delta >= ((NumericYAxis)chart.Axes[1]).MinimumValue)
                                {
                                    item2.Y -= delta;
                                }
                                else
                                {
                                    item2.Y = ((NumericYAxis)chart.Axes[1]).MinimumValue;
                                }

                                var dp = MatrixData.Find(pp => pp.Index == item2.Index);
                                if (dp != null)
                                {
                                    dp.Z = Convert.ToDouble(item2.Y);
                                    MatrixData[item2.Index].Z = item2.Y;
                                }
                            }
                        }

                        chart.Series[index].ItemsSource = lstSingleLoad;
                        break;
                    case 4:
                        // Mode 4 lowers only the marker column, on the focused curve and every
                        // curve above it. For example, focus index 3 changes series 3 through 8.
                        for (int i1 = 0; i1 < chart.Series.Count; i1++)
                        {
                            if (i1 >= 9 || i1 < index)
                                continue;

                            lstSingleLoad = (List<ChartDataPoint>)chart.Series[i1].ItemsSource;
                            if (lstSingleLoad == null)
                                continue;

                            foreach (var item2 in lstSingleLoad)
                            {
                                if (item2.X == ptOfInterestX)
                                {
                                    if (item2.Y - delta >= ((NumericYAxis)chart.Axes[1]).MinimumValue)
                                    {
                                        item2.Y -= delta;
                                    }
                                    else
                                    {
                                        item2.Y = ((NumericYAxis)chart.Axes[1]).MinimumValue;
                                    }

                                    var dp = MatrixData.Find(pp => pp.Index == item2.Index);
                                    if (dp != null)
                                    {
                                        dp.Z = Convert.ToDouble(item2.Y);
                                        MatrixData[item2.Index].Z = item2.Y;
                                    }

                                }
                            }

                            chart.Series[i1].ItemsSource = lstSingleLoad;
                        }
                        break;
                    case 5: // "Curve and before points" and "Entire curve + before"
                        for (int i1 = 0; i1 < chart.Series.Count; i1++)
                        {
                            // Mode 5 is the opposite range: series 0 up to and including the
                            // focused index, again only at the marker X.
                            if (i1 >= 9 || i1 > index)
                                continue;

                            lstSingleLoad = (List<ChartDataPoint>)chart.Series[i1].ItemsSource;
                            if (lstSingleLoad == null)
                                continue;

                            foreach (var item2 in lstSingleLoad)
                            {
                                if (item2.X == ptOfInterestX)
                                {
                                    if (item2.Y - delta >= ((NumericYAxis)chart.Axes[1]).MinimumValue)
                                    {
                                        item2.Y -= delta;
                                    }
                                    else
                                    {
                                        item2.Y = ((NumericYAxis)chart.Axes[1]).MinimumValue;
                                    }

                                    var dp = MatrixData.Find(pp => pp.Index == item2.Index);
                                    if (dp != null)
                                    {
                                        dp.Z = Convert.ToDouble(item2.Y);
                                        MatrixData[item2.Index].Z = item2.Y;
                                    }

                                }
                            }

                            chart.Series[i1].ItemsSource = lstSingleLoad;
                        }
                        break;
                    case 6: // "Single point"
                        // Mode 6 performs exactly the same single-point lowering as mode 0.
                        foreach (var item2 in lstSingleLoad)
                        {
                            if (item2.X == ptOfInterestX)
                            {
                                if (item2.Y - delta >= ((NumericYAxis)chart.Axes[1]).MinimumValue)
                                {
                                    item2.Y -= delta;
                                }
                                else
                                {
                                    item2.Y = ((NumericYAxis)chart.Axes[1]).MinimumValue;
                                }

                                MatrixData[item2.Index].Z = item2.Y;

                                var dp = MatrixData.Find(pp => pp.Index == item2.Index);
                                if (dp != null)
                                {
                                    dp.Z = Convert.ToDouble(item2.Y);
                                }
                                break;
                            }
                        }

                        chart.Series[index].ItemsSource = lstSingleLoad;
                        break;
                    case 7: // Level all curves to the selected point's value
                        // Finds the marker's position in the focused curve. If no point has the
                        // marker X, item ends equal to Count, and the indexer below throws into
                        // the catch without changing anything.
                        item = 0;
                        foreach (var item2 in lstSingleLoad)
                        {
                            if (item2.X == ptOfInterestX)
                                break;
                            item++;
                        }

                        // The level value is read before any list is modified, so the focused
                        // curve's own update cannot change it.
                        levelY = lstSingleLoad[item].Y;
                        for (int i1 = 0; i1 < chart.Series.Count; i1++)
                        {
                            if (i1 >= 9)
                                continue;

                            lstSingleLoad = (List<ChartDataPoint>)chart.Series[i1].ItemsSource;
                            if (lstSingleLoad == null)
                                continue;

                            foreach (var item2 in lstSingleLoad)
                            {
                                // Every point of every curve is set to the same Y, with no clamp
                                // and no delta. Points left of the marker change as well as points
                                // right of it.
                                item2.Y = levelY;

                                var dp = MatrixData.Find(pp => pp.Index == item2.Index);
                                if (dp != null)
                                {
                                    dp.Z = Convert.ToDouble(item2.Y);
                                    MatrixData[item2.Index].Z = item2.Y;
                                }
                            }

                            chart.Series[i1].ItemsSource = lstSingleLoad;
                        }

                        break;
                    case 8: // Curve and after points
                        for (int i1 = 0; i1 < chart.Series.Count; i1++)
                        {
                            // Mode 8 combines modes 3 and 4: curves from the focused index upward,
                            // and points at or right of the marker. Focus 2 with marker X 40
                            // changes points with X of 40 or more on series 2 through 8.
                            if (i1 >= 9 || i1 < graphFocusLineComboBox.SelectedIndex) 
                                continue;

                            lstSingleLoad = (List<ChartDataPoint>)chart.Series[i1].ItemsSource;
                            if (lstSingleLoad == null)
                                continue;

                            foreach (var item2 in lstSingleLoad)
                            {
                                if (item2.X >= ptOfInterestX)
                                {
                                    if (item2.Y - delta >= ((NumericYAxis)chart.Axes[1]).MinimumValue)
                                    {
                                        item2.Y -= delta;
                                    }
                                    else
                                    {
                                        item2.Y = ((NumericYAxis)chart.Axes[1]).MinimumValue;
                                    }

                                    var dp = MatrixData.Find(pp => pp.Index == item2.Index);
                                    if (dp != null)
                                    {
                                        dp.Z = Convert.ToDouble(item2.Y);
                                        MatrixData[item2.Index].Z = item2.Y;
                                    }
                                }
                            }

                            chart.Series[i1].ItemsSource = lstSingleLoad;
                        }

                        break;
                    case 9: // Curve and before points
                        for (int i1 = 0; i1 < chart.Series.Count; i1++)
                        {
                            // Mode 9 combines modes 2 and 5: curves 0 through the focused index,
                            // and points at or left of the marker.
                            if (i1 >= 9 || i1 > graphFocusLineComboBox.SelectedIndex)
                                continue;

                            lstSingleLoad = (List<ChartDataPoint>)chart.Series[i1].ItemsSource;
                            if (lstSingleLoad == null)
                                continue;

                            foreach (var item2 in lstSingleLoad)
                            {
                                if (item2.X <= ptOfInterestX)
                                {
                                    if (item2.Y - delta >= ((NumericYAxis)chart.Axes[1]).MinimumValue)
                                    {
                                        item2.Y -= delta;
                                    }
                                    else
                                    {
                                        item2.Y = ((NumericYAxis)chart.Axes[1]).MinimumValue;
                                    }

                                    var dp = MatrixData.Find(pp => pp.Index == item2.Index);
                                    if (dp != null)
                                    {
                                        dp.Z = Convert.ToDouble(item2.Y);
                                        MatrixData[item2.Index].Z = item2.Y;
                                    }

                                }
                            }

                            chart.Series[i1].ItemsSource = lstSingleLoad;
                        }
                        break;
                }

                // The write-out runs after every branch, including modes that found no matching
                // point, so each tap produces one write.
                await WriteGraphChange();
            }
            catch (Exception ex)
            {
                // Failures are only reported to App Center. Points already lowered before the
                // exception keep their new values.
                Crashes.TrackError(ex);
            }
        }
        /// <summary>
        /// Moves the marker one point to the left along the focused curve. The curve data itself is
        /// not changed and nothing is written.
        /// </summary>
        private void tuneLeft_Tapped(object sender, EventArgs e)
        {
            try
            {
                int index = graphFocusLineComboBox.SelectedIndex;
                List<ChartDataPoint> adjustmentPoints = new List<ChartDataPoint>();
                List<ChartDataPoint> lstSingleLoad = (List<ChartDataPoint>)chart.Series[index].ItemsSource;
                // If series 9 has no points, the [0] below throws and the tap ends in the catch.
                List<ChartDataPoint> lstAdjustmentPoint = (List<ChartDataPoint>)chart.Series[9].ItemsSource;
                // If no curve point has the marker's X, selectedPoint is null and IndexOf returns
                // -1, so the left move is refused.
                ChartDataPoint selectedPoint = lstSingleLoad.Find(p => p.X == lstAdjustmentPoint[0].X);
                int pointIndex = lstSingleLoad.IndexOf(selectedPoint);
                // At index 0 there is no left neighbour, so the marker stays on the first point.
                if (pointIndex >= 1)
                {
                    // The new marker is a fresh two-point list at one X, from the axis minimum to
                    // its maximum, which draws a vertical line across the plot. Its first point
                    // supplies the X that tuneDown reads.
                    adjustmentPoints.Add(new ChartDataPoint(lstSingleLoad[pointIndex - 1].X, ((NumericYAxis)chart.Axes[1]).MinimumValue));
                    adjustmentPoints.Add(new ChartDataPoint(lstSingleLoad[pointIndex - 1].X, ((NumericYAxis)chart.Axes[1]).MaximumValue));
                    chart.Series[9].ItemsSource = adjustmentPoints;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
        /// <summary>
        /// Moves the marker one point to the right along the focused curve, leaving the data
        /// untouched.
        /// </summary>
        private void tuneRight_Tapped(object sender, EventArgs e)
        {
            try
            {
                int index = graphFocusLineComboBox.SelectedIndex;
                List<ChartDataPoint> adjustmentPoints = new List<ChartDataPoint>();
                List<ChartDataPoint> lstSingleLoad = (List<ChartDataPoint>)chart.Series[index].ItemsSource;
                List<ChartDataPoint> lstAdjustmentPoint = (List<ChartDataPoint>)chart.Series[9].ItemsSource;
                ChartDataPoint selectedPoint = lstSingleLoad.Find(p => p.X == lstAdjustmentPoint[0].X);
                int pointIndex = lstSingleLoad.IndexOf(selectedPoint);
                // With 10 points, index 9 fails this test and the marker stays put. If the marker
                // X is not on the curve, pointIndex is -1, so the test passes and the marker jumps
                // to the curve's first point at index 0.
                if (pointIndex < lstSingleLoad.Count - 1)
                {
                    // Rebuilt the same way as in tuneLeft, spanning the full Y axis at the
                    // neighbour's X.
                    adjustmentPoints.Add(new ChartDataPoint(lstSingleLoad[pointIndex + 1].X, ((NumericYAxis)chart.Axes[1]).MinimumValue));
                    adjustmentPoints.Add(new ChartDataPoint(lstSingleLoad[pointIndex + 1].X, ((NumericYAxis)chart.Axes[1]).MaximumValue));
                    chart.Series[9].ItemsSource = adjustmentPoints;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
        /// <summary>
        /// Shows or hides the tuning options by toggling the view model's GraphTuneOptionsSize.
        /// </summary>
        private void tuneMenu_Tapped(object sender, EventArgs e)
        {
            try
            {
                // A BindingContext that is not a BaseViewModel throws an invalid cast here, which
                // the catch records.
                BaseViewModel vm = (BaseViewModel)BindingContext;
                // Only an exact 0 counts as hidden. Any other size, not just 175, is treated as
                // shown and set back to 0.
                if (vm.GraphTuneOptionsSize == 0)
                {
                    vm.GraphTuneOptionsSize = 175;
                }
                else
                {
                    vm.GraphTuneOptionsSize = 0;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
        #endregion

        #region Other events
        /// <summary>
        /// The tune handlers read this combo's index as the series to edit, so BindDataGraph is
        /// called on every change of focus.
        /// </summary>
        private void graphFocusLineComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindDataGraph();
        }
        /// <summary>
        /// A new matrix size calls buildPage. This handler has no try/catch, unlike the tuning
        /// handlers.
        /// </summary>
        private void matrixSizeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            buildPage();
        }
        #endregion
    }
}
