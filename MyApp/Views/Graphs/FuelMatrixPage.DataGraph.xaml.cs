/*
 * Turns the page's MatrixData points into up to sixteen chart series, one per X row, and handles
 * taps that toggle the settings panel or run the offline and exit callbacks. BindDataGraph first
 * clears every series and sizes both axes from MaxCellValue, MaxY, MatrixSize and IsTpsMatrix.
 * Only then does it convert the points, because each point's horizontal position is read back from
 * the X axis interval it has just set. Which series receive data depends on the showHideImage
 * background and the focus combo box selection. Exceptions in the binding method and the two
 * callback handlers are sent to App Center rather than rethrown.
 */
#nullable disable

using MyApp.Models;
using Infragistics.XamarinForms.Controls.Charts;
using Microsoft.AppCenter.Crashes;
using System;
using System.Collections.Generic;
using System.Globalization;
using Xamarin.Forms;

namespace MyApp.Views.Graphs
{
    public partial class FuelMatrixPage : ContentPage
    {
        /// <summary>
        /// Rebuilds the chart from MatrixData and does nothing when MatrixData is null. It reads
        /// chart series 0 through 16. Any exception is passed to Crashes.TrackError, so the chart
        /// is left in whatever state the method had reached.
        /// </summary>
        public void BindDataGraph()
        {
            try
            {
                if (MatrixData != null)
                {
                    // There is one list per matrix row: pts0 collects points with X == 1, and so
                    // on up to pts15 for X == 16.
                    List<ChartDataPoint> pts0 = new List<ChartDataPoint>();
                    List<ChartDataPoint> pts1 = new List<ChartDataPoint>();
                    List<ChartDataPoint> pts2 = new List<ChartDataPoint>();
                    List<ChartDataPoint> pts3 = new List<ChartDataPoint>();
                    List<ChartDataPoint> pts4 = new List<ChartDataPoint>();
                    List<ChartDataPoint> pts5 = new List<ChartDataPoint>();
                    List<ChartDataPoint> pts6 = new List<ChartDataPoint>();
                    List<ChartDataPoint> pts7 = new List<ChartDataPoint>();
                    List<ChartDataPoint> pts8 = new List<ChartDataPoint>();
                    List<ChartDataPoint> pts9 = new List<ChartDataPoint>();
                    List<ChartDataPoint> pts10 = new List<ChartDataPoint>();
                    List<ChartDataPoint> pts11 = new List<ChartDataPoint>();
                    List<ChartDataPoint> pts12 = new List<ChartDataPoint>();
                    List<ChartDataPoint> pts13 = new List<ChartDataPoint>();
                    List<ChartDataPoint> pts14 = new List<ChartDataPoint>();
                    List<ChartDataPoint> pts15 = new List<ChartDataPoint>();

                    if (chart != null)
                    {
                        // Every series is emptied first. In the single-row view below, rows that
                        // are not chosen then show nothing rather than keeping their previous
                        // data.
                        chart.Series[0].ItemsSource = null;
                        chart.Series[1].ItemsSource = null;
                        chart.Series[2].ItemsSource = null;
                        chart.Series[3].ItemsSource = null;
                        chart.Series[4].ItemsSource = null;
                        chart.Series[5].ItemsSource = null;
                        chart.Series[6].ItemsSource = null;
                        chart.Series[7].ItemsSource = null;
                        chart.Series[8].ItemsSource = null;
                        chart.Series[9].ItemsSource = null;
                        chart.Series[10].ItemsSource = null;
                        chart.Series[11].ItemsSource = null;
                        chart.Series[12].ItemsSource = null;
                        chart.Series[13].ItemsSource = null;
                        chart.Series[14].ItemsSource = null;
                        chart.Series[15].ItemsSource = null;

                        // Y ticks are set every 5 when the largest cell is 50 or more, otherwise
                        // every 2, with 2 units of headroom on top. For example, MaxCellValue 60
                        // gives interval 5 and maximum 62, while 30 gives interval 2 and maximum
                        // 32.
                        if (MaxCellValue >= 50)
                            matrixGraphYAxis.Interval = 5;
                        else
                            matrixGraphYAxis.Interval = 2;
                        matrixGraphYAxis.MaximumValue = MaxCellValue + 2;

                        double padding = 0;
                        // Invariant culture makes "." parse as the decimal separator on any device
                        // locale. Padding is therefore 0.1 for an 8-wide matrix and 0 for every
                        // other size.
                        if (MatrixSize == 8) { padding = Convert.ToDouble("0.1", CultureInfo.InvariantCulture); }

                        // Outside TPS mode the X axis runs up to MaxY in MatrixSize - 1 steps
                        // rounded to two decimals. For example, MaxY 1000 and MatrixSize 8 give
                        // interval 142.86, and the last point at 7 × 142.86 = 1000.02 still lies
                        // under the maximum of 1000.1. The same values are written to
                        // matrixGraphXAxis and to chart.Axes[0].
                        if(IsTpsMatrix == false)
                        {
                            matrixGraphXAxis.MaximumValue = Convert.ToDouble(MaxY + padding);
                            matrixGraphXAxis.Interval = Convert.ToDouble(Math.Round((Convert.ToDouble(MaxY) / (MatrixSize - 1)), 2));
                            ((NumericXAxis)chart.Axes[0]).MaximumValue = Convert.ToDouble(MaxY + padding);
                            ((NumericXAxis)chart.Axes[0]).Interval = Convert.ToDouble(Math.Round((Convert.ToDouble(MaxY) / (MatrixSize - 1)), 2));

                        }
                        else
                        {
                            // TPS mode uses a fixed scale of 100 split into MatrixSize - 1 steps.
                            // MatrixSize 8 gives interval round(100 / 7, 2) = 14.29, and the
                            // maximum of 105 leaves room beyond the last point at 7 × 14.29 =
                            // 100.03.
                            matrixGraphXAxis.Interval = Convert.ToDouble(Math.Round((Convert.ToDouble(100) / (MatrixSize - 1)), 2));
                            matrixGraphXAxis.MaximumValue = Convert.ToDouble(105);
                            ((NumericXAxis)chart.Axes[0]).MaximumValue = Convert.ToDouble(105);
                            ((NumericXAxis)chart.Axes[0]).Interval = Convert.ToDouble(Math.Round((Convert.ToDouble(100) / (MatrixSize - 1)), 2));
                        }

                        // The X interval must already be set before this loop, because each
                        // point's horizontal position is computed from matrixGraphXAxis.Interval.
                        foreach (DataPoint3D dataPoint in MatrixData)
                        {
                            // X is 1-based, so X - 1 selects the row list. Points whose X lies
                            // outside 1..16 match no case and are dropped silently.
                            switch (dataPoint.X - 1)
                            {
                                case 0:
                                    // The column order is reversed: Y = MatrixSize - 1 lands at 0
                                    // and Y = 0 lands at the far end. With MatrixSize 8 and
                                    // interval 14.29, Y = 5 gives (7 - 5) × 14.29 = 28.58. Z
                                    // becomes the plotted value and Index is passed into the point
                                    // as well.
                                    pts0.Add(new ChartDataPoint(((MatrixSize - 1) - dataPoint.Y) * matrixGraphXAxis.Interval, dataPoint.Z, dataPoint.Index));
                                    break;
                                case 1:
                                    pts1.Add(new ChartDataPoint(((MatrixSize - 1) - dataPoint.Y) * matrixGraphXAxis.Interval, dataPoint.Z, dataPoint.Index));
                                    break;
                                case 2:
                                    pts2.Add(new ChartDataPoint(((MatrixSize - 1) - dataPoint.Y) * matrixGraphXAxis.Interval, dataPoint.Z, dataPoint.Index));
                                    break;
                                case 3:
                                    pts3.Add(new ChartDataPoint(((MatrixSize - 1) - dataPoint.Y) * matrixGraphXAxis.Interval, dataPoint.Z, dataPoint.Index));
                                    break;
                                case 4:
                                    pts4.Add(new ChartDataPoint(((MatrixSize - 1) - dataPoint.Y) * matrixGraphXAxis.Interval, dataPoint.Z, dataPoint.Index));
                                    break;
                                case 5:
                                    pts5.Add(new ChartDataPoint(((MatrixSize - 1) - dataPoint.Y) * matrixGraphXAxis.Interval, dataPoint.Z, dataPoint.Index));
                                    break;
                                case 6:
                                    pts6.Add(new ChartDataPoint(((MatrixSize - 1) - dataPoint.Y) * matrixGraphXAxis.Interval, dataPoint.Z, dataPoint.Index));
                                    break;
                                case 7:
                                    pts7.Add(new ChartDataPoint(((MatrixSize - 1) - dataPoint.Y) * matrixGraphXAxis.Interval, dataPoint.Z, dataPoint.Index));
                                    break;
                                case 8:
                                    pts8.Add(new ChartDataPoint(((MatrixSize - 1) - dataPoint.Y) * matrixGraphXAxis.Interval, dataPoint.Z, dataPoint.Index));
                                    break;
                                case 9:
                                    pts9.Add(new ChartDataPoint(((MatrixSize - 1) - dataPoint.Y) * matrixGraphXAxis.Interval, dataPoint.Z, dataPoint.Index));
                                    break;
                                case 10:
                                    pts10.Add(new ChartDataPoint(((MatrixSize - 1) - dataPoint.Y) * matrixGraphXAxis.Interval, dataPoint.Z, dataPoint.Index));
                                    break;
                                case 11:
                                    pts11.Add(new ChartDataPoint(((MatrixSize - 1) - dataPoint.Y) * matrixGraphXAxis.Interval, dataPoint.Z, dataPoint.Index));
                                    break;
                                case 12:
                                    pts12.Add(new ChartDataPoint(((MatrixSize - 1) - dataPoint.Y) * matrixGraphXAxis.Interval, dataPoint.Z, dataPoint.Index));
                                    break;
                                case 13:
                                    pts13.Add(new ChartDataPoint(((MatrixSize - 1) - dataPoint.Y) * matrixGraphXAxis.Interval, dataPoint.Z, dataPoint.Index));
                                    break;
                                case 14:
                                    pts14.Add(new ChartDataPoint(((MatrixSize - 1) - dataPoint.Y) * matrixGraphXAxis.Interval, dataPoint.Z, dataPoint.Index));
                                    break;
                                case 15:
                                    pts15.Add(new ChartDataPoint(((MatrixSize - 1) - dataPoint.Y) * matrixGraphXAxis.Interval, dataPoint.Z, dataPoint.Index));
                                    break;

                            }
                        }

                        // A transparent showHideImage selects the single-row view, where only the
                        // series matching graphFocusLineComboBox.SelectedIndex receives data. Any
                        // other background shows all sixteen rows.
                        if (showHideImage.BackgroundColor == Color.Transparent)
                        {
                            switch (graphFocusLineComboBox.SelectedIndex)
                            {
                                case (1):
                                    chart.Series[1].ItemsSource = pts1;
                                    break;
                                case (2):
                                    chart.Series[2].ItemsSource = pts2;
                                    break;
                                case (3):
                                    chart.Series[3].ItemsSource = pts3;
                                    break;
                                case (4):
                                    chart.Series[4].ItemsSource = pts4;
                                    break;
                                case (5):
                                    chart.Series[5].ItemsSource = pts5;
                                    break;
                                case (6):
                                    chart.Series[6].ItemsSource = pts6;
                                    break;
                                case (7):
                                    chart.Series[7].ItemsSource = pts7;
                                    break;
                                case (8):
                                    chart.Series[8].ItemsSource = pts8;
                                    break;
                                case (9):
                                    chart.Series[9].ItemsSource = pts9;
                                    break;
                                case (10):
                                    chart.Series[10].ItemsSource = pts10;
                                    break;
                                case (11):
                                    chart.Series[11].ItemsSource = pts11;
                                    break;
                                case (12):
                                    chart.Series[12].ItemsSource = pts12;
                                    break;
                                case (13):
                                    chart.Series[13].ItemsSource = pts13;
                                    break;
                                case (14):
                                    chart.Series[14].ItemsSource = pts14;
                                    break;
                                case (15):
                                    chart.Series[15].ItemsSource = pts15;
                                    break;
                                // Index 0 and any value outside 1..15, negative ones included,
                                // fall back to showing row 0.
                                default:
                                    chart.Series[0].ItemsSource = pts0;
                                    break;
                            }
                        }
                        else
                        {
                            chart.Series[0].ItemsSource = pts0;
                            chart.Series[1].ItemsSource = pts1;
                            chart.Series[2].ItemsSource = pts2;
                            chart.Series[3].ItemsSource = pts3;
                            chart.Series[4].ItemsSource = pts4;
                            chart.Series[5].ItemsSource = pts5;
                            chart.Series[6].ItemsSource = pts6;
                            chart.Series[7].ItemsSource = pts7;
                            chart.Series[8].ItemsSource = pts8;
                            chart.Series[9].ItemsSource = pts9;
                            chart.Series[10].ItemsSource = pts10;
                            chart.Series[11].ItemsSource = pts11;
                            chart.Series[12].ItemsSource = pts12;
                            chart.Series[13].ItemsSource = pts13;
                            chart.Series[14].ItemsSource = pts14;
                            chart.Series[15].ItemsSource = pts15;
                        }
                    }

                    // Series 16 receives two points that share the X axis minimum and run from the
                    // Y axis minimum to its maximum, spanning the plot's full height at its left
                    // edge.
                    List<ChartDataPoint> chartdata = new List<ChartDataPoint>
                    {
                        new ChartDataPoint(((NumericXAxis)chart.Axes[0]).MinimumValue, ((NumericYAxis)chart.Axes[1]).MinimumValue),
                        new ChartDataPoint(((NumericXAxis)chart.Axes[0]).MinimumValue, ((NumericYAxis)chart.Axes[1]).MaximumValue)
                    };

                    chart.Series[16].ItemsSource = chartdata;

                    chart?.Focus();
                }
            }
            catch (Exception ex)
            {
                // The error is reported to App Center and swallowed, so the page stays open and
                // the chart may be only partly rebound.
                Crashes.TrackError(ex);
            }            
        }

        /// <summary>
        /// Each tap flips the settings panel between shown and hidden. Any exception here is
        /// ignored without being reported.
        /// </summary>
        private void openSettings_Tapped(object sender, EventArgs e)
        {
            try
            {
                settingsDialog.IsVisible = settingsDialog.IsVisible == false;
            }
            catch { }
        }

        /// <summary>
        /// Hides the panel whatever its current state, so repeated taps are harmless.
        /// </summary>
        private void closeSettings_Tapped(object sender, EventArgs e)
        {
            settingsDialog.IsVisible = false;
        }

        /// <summary>
        /// Runs OfflineModeCallback and reports any exception it throws to App Center instead of
        /// letting it escape the event handler.
        /// </summary>
        private void OfflineMode_Clicked(object sender, EventArgs e)
        {
            try
            {
                OfflineModeCallback();
                return;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Follows the same pattern as the offline handler, but for ExitCallback: the callback runs
        /// and any exception is reported, not rethrown.
        /// </summary>
        private void ExitThread_Clicked(object sender, EventArgs e)
        {
            try
            {
                ExitCallback();
                return;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
    }
}
