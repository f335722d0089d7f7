/*
 * Fills the page's timing-matrix line chart from MatrixData and handles the page's settings,
 * RPM-step, offline and exit controls. BindDataGraph clears sixteen line series and sizes the Y
 * axis from MaxCellValue. It sizes the X axis from MaxY, or from a fixed 0 to 100 scale when
 * IsTpsMatrix is set. It then sorts each 3D point into one of sixteen lists by its X column,
 * placing it along the X axis by its reversed Y row. Depending on showHideImage's background
 * colour it binds one list chosen in graphFocusLineComboBox or all sixteen, then adds a vertical
 * marker series.
 */
using Infragistics.XamarinForms.Controls.Charts;
using Microsoft.AppCenter.Crashes;
using MyApp.Models;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace MyApp.Views.Graphs
{
    public partial class TimingMatrixPage : ContentPage
    {
        /// <summary>
        /// Rebuilds every series from scratch on each call, so it can be called again after
        /// MatrixData, MatrixSize or the focus selection change. All errors are reported to App
        /// Center and swallowed, which can leave the chart partly updated.
        /// </summary>
        public void BindDataGraph()
        {
            try
            {
                // With no MatrixData nothing is touched and the chart keeps whatever it showed
                // before.
                if (MatrixData != null)
                {
                    // One list per matrix column: list n receives the points whose X is n, for at
                    // most sixteen columns.
                    List<ChartDataPoint> series1Data = new List<ChartDataPoint>();
                    List<ChartDataPoint> series2Data = new List<ChartDataPoint>();
                    List<ChartDataPoint> series3Data = new List<ChartDataPoint>();
                    List<ChartDataPoint> series4Data = new List<ChartDataPoint>();
                    List<ChartDataPoint> series5Data = new List<ChartDataPoint>();
                    List<ChartDataPoint> series6Data = new List<ChartDataPoint>();
                    List<ChartDataPoint> series7Data = new List<ChartDataPoint>();
                    List<ChartDataPoint> series8Data = new List<ChartDataPoint>();
                    List<ChartDataPoint> series9Data = new List<ChartDataPoint>();
                    List<ChartDataPoint> series10Data = new List<ChartDataPoint>();
                    List<ChartDataPoint> series11Data = new List<ChartDataPoint>();
                    List<ChartDataPoint> series12Data = new List<ChartDataPoint>();
                    List<ChartDataPoint> series13Data = new List<ChartDataPoint>();
                    List<ChartDataPoint> series14Data = new List<ChartDataPoint>();
                    List<ChartDataPoint> series15Data = new List<ChartDataPoint>();
                    List<ChartDataPoint> series16Data = new List<ChartDataPoint>();

                    // Every series is unbound first, because single-line mode below rebinds just
                    // one series and the other fifteen must stay empty.
                    if (chart != null)
                    {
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

                        //VIP-4071 timing grapd y axis interval added 
                        if (MaxCellValue >= 50)
                        {
                            // Example: MaxCellValue 48 gives ticks every 2 and a top of 50, while
                            // MaxCellValue 60 gives ticks every 5 and a top of 62.
                            matrixGraphYAxis.Interval = 5;
                        }
                        else
                        {
                            matrixGraphYAxis.Interval = 2;
                        }

                        // The 2 added to MaxCellValue keeps the highest cell off the top edge of
                        // the plot.
                        matrixGraphYAxis.MaximumValue = MaxCellValue + 2;

                        // Extra room past the last X tick, used only for an 8-wide matrix; any
                        // other size gets no padding.
                        double AxisMaximumValue = 0;
                       
                        if (MatrixSize == 8)
                        {
                            AxisMaximumValue = Convert.ToDouble("0.1");
                        }

                        if (IsTpsMatrix == false)
                        {
                            // The same range and tick step go to both matrixGraphXAxis and
                            // chart.Axes[0]. The plotting below multiplies by
                            // matrixGraphXAxis.Interval, so the two should agree.
                            matrixGraphXAxis.MaximumValue = Convert.ToDouble(MaxY + AxisMaximumValue);
                            // Spreads MaxY over MatrixSize - 1 steps, so the MatrixSize rows land
                            // on evenly spaced ticks from 0 to MaxY. Example: MaxY 7000 with
                            // MatrixSize 8 gives an interval of 1000 and a maximum of 7000.1.
                            matrixGraphXAxis.Interval = Convert.ToDouble(Math.Round((Convert.ToDouble(MaxY) / (MatrixSize - 1)), 2));

                            ((NumericXAxis)chart.Axes[0]).MaximumValue = Convert.ToDouble(MaxY + AxisMaximumValue);
                            ((NumericXAxis)chart.Axes[0]).Interval = Convert.ToDouble(Math.Round((Convert.ToDouble(MaxY) / (MatrixSize - 1)), 2));
                        }
                        else
                        {
                            // Fixed 0 to 100 scale split into MatrixSize - 1 steps. Example:
                            // MatrixSize 8 gives 100 / 7 = 14.2857, rounded to 14.29.
                            matrixGraphXAxis.Interval = Convert.ToDouble(Math.Round((Convert.ToDouble(100) / (MatrixSize - 1)), 2));
                          
                            // The maximum of 105 leaves room past the last point, which can land
                            // slightly above 100 after rounding (7 × 14.29 = 100.03).
                            matrixGraphXAxis.MaximumValue = Convert.ToDouble(105);

                            ((NumericXAxis)chart.Axes[0]).MaximumValue = Convert.ToDouble(105);
                            ((NumericXAxis)chart.Axes[0]).Interval = Convert.ToDouble(Math.Round((Convert.ToDouble(100) / (MatrixSize - 1)), 2));
                        }

                        matrixGraphXAxis.TitleTextColor = new Infragistics.XamarinForms.SolidColorBrush(Color.Blue);

                        // Each point's X picks its series, Z is its plotted height, and Index is
                        // carried along into the chart point. Points whose X is outside 1 to 16
                        // match no case and are silently dropped.
                        foreach (DataPoint3D dataPoint in MatrixData)
                        {
                            switch (dataPoint.X - 1)
                            {
                                case 0:
                                    // The row is flipped so that Y = MatrixSize - 1 sits at 0 and
                                    // Y = 0 sits at the far right. Example: MatrixSize 8, interval
                                    // 1000 and Y 2 give (7 - 2) × 1000 = 5000.
                                    series1Data.Add(new ChartDataPoint(((MatrixSize - 1) - dataPoint.Y) * matrixGraphXAxis.Interval, dataPoint.Z, dataPoint.Index));
                                    break;
                                case 1:
                                    series2Data.Add(new ChartDataPoint(((MatrixSize - 1) - dataPoint.Y) * matrixGraphXAxis.Interval, dataPoint.Z, dataPoint.Index));
                                    break;
                                case 2:
                                    series3Data.Add(new ChartDataPoint(((MatrixSize - 1) - dataPoint.Y) * matrixGraphXAxis.Interval, dataPoint.Z, dataPoint.Index));
                                    break;
                                case 3:
                                    series4Data.Add(new ChartDataPoint(((MatrixSize - 1) - dataPoint.Y) * matrixGraphXAxis.Interval, dataPoint.Z, dataPoint.Index));
                                    break;
                                case 4:
                                    series5Data.Add(new ChartDataPoint(((MatrixSize - 1) - dataPoint.Y) * matrixGraphXAxis.Interval, dataPoint.Z, dataPoint.Index));
                                    break;
                                case 5:
                                    series6Data.Add(new ChartDataPoint(((MatrixSize - 1) - dataPoint.Y) * matrixGraphXAxis.Interval, dataPoint.Z, dataPoint.Index));
                                    break;
                                case 6:
                                    series7Data.Add(new ChartDataPoint(((MatrixSize - 1) - dataPoint.Y) * matrixGraphXAxis.Interval, dataPoint.Z, dataPoint.Index));
                                    break;
                                case 7:
                                    series8Data.Add(new ChartDataPoint(((MatrixSize - 1) - dataPoint.Y) * matrixGraphXAxis.Interval, dataPoint.Z, dataPoint.Index));
                                    break;
                                case 8:
                                    series9Data.Add(new ChartDataPoint(((MatrixSize - 1) - dataPoint.Y) * matrixGraphXAxis.Interval, dataPoint.Z, dataPoint.Index));
                                    break;
                                case 9:
                                    series10Data.Add(new ChartDataPoint(((MatrixSize - 1) - dataPoint.Y) * matrixGraphXAxis.Interval, dataPoint.Z, dataPoint.Index));
                                    break;
                                case 10:
                                    series11Data.Add(new ChartDataPoint(((MatrixSize - 1) - dataPoint.Y) * matrixGraphXAxis.Interval, dataPoint.Z, dataPoint.Index));
                                    break;
                                case 11:
                                    series12Data.Add(new ChartDataPoint(((MatrixSize - 1) - dataPoint.Y) * matrixGraphXAxis.Interval, dataPoint.Z, dataPoint.Index));
                                    break;
                                case 12:
                                    series13Data.Add(new ChartDataPoint(((MatrixSize - 1) - dataPoint.Y) * matrixGraphXAxis.Interval, dataPoint.Z, dataPoint.Index));
                                    break;
                                case 13:
                                    series14Data.Add(new ChartDataPoint(((MatrixSize - 1) - dataPoint.Y) * matrixGraphXAxis.Interval, dataPoint.Z, dataPoint.Index));
                                    break;
                                case 14:
                                    series15Data.Add(new ChartDataPoint(((MatrixSize - 1) - dataPoint.Y) * matrixGraphXAxis.Interval, dataPoint.Z, dataPoint.Index));
                                    break;
                                case 15:
                                    series16Data.Add(new ChartDataPoint(((MatrixSize - 1) - dataPoint.Y) * matrixGraphXAxis.Interval, dataPoint.Z, dataPoint.Index));
                                    break;
                            }
                        }

                        // A transparent showHideImage means single-line mode: only the column
                        // chosen in graphFocusLineComboBox is drawn. Any other colour draws all
                        // sixteen columns.
                        if (showHideImage.BackgroundColor == Color.Transparent)
                        {
                            switch (graphFocusLineComboBox.SelectedIndex)
                            {
                                // The combo index maps straight to the series index, so index 1
                                // shows the second column.
                                case 1:
                                    chart.Series[1].ItemsSource = series2Data;
                                    break;
                                case 2:
                                    chart.Series[2].ItemsSource = series3Data;
                                    break;
                                case 3:
                                    chart.Series[3].ItemsSource = series4Data;
                                    break;
                                case 4:
                                    chart.Series[4].ItemsSource = series5Data;
                                    break;
                                case 5:
                                    chart.Series[5].ItemsSource = series6Data;
                                    break;
                                case 6:
                                    chart.Series[6].ItemsSource = series7Data;
                                    break;
                                case 7:
                                    chart.Series[7].ItemsSource = series8Data;
                                    break;
                                case 8:
                                    chart.Series[8].ItemsSource = series9Data;
                                    break;
                                case 9:
                                    chart.Series[9].ItemsSource = series10Data;
                                    break;
                                case 10:
                                    chart.Series[10].ItemsSource = series11Data;
                                    break;
                                case 11:
                                    chart.Series[11].ItemsSource = series12Data;
                                    break;
                                case 12:
                                    chart.Series[12].ItemsSource = series13Data;
                                    break;
                                case 13:
                                    chart.Series[13].ItemsSource = series14Data;
                                    break;
                                case 14:
                                    chart.Series[14].ItemsSource = series15Data;
                                    break;
                                case 15:
                                    chart.Series[15].ItemsSource = series16Data;
                                    break;
                                // Index 0, and any index outside 1 to 15 such as -1 for no
                                // selection, falls back to the first column.
                                default:
                                    chart.Series[0].ItemsSource = series1Data;
                                    break;
                            }
                        }
                        else
                        {
                            // All-lines mode. Columns with no points still get an empty list
                            // bound.
                            chart.Series[0].ItemsSource = series1Data;
                            chart.Series[1].ItemsSource = series2Data;
                            chart.Series[2].ItemsSource = series3Data;
                            chart.Series[3].ItemsSource = series4Data;
                            chart.Series[4].ItemsSource = series5Data;
                            chart.Series[5].ItemsSource = series6Data;
                            chart.Series[6].ItemsSource = series7Data;
                            chart.Series[7].ItemsSource = series8Data;
                            chart.Series[8].ItemsSource = series9Data;
                            chart.Series[9].ItemsSource = series10Data;
                            chart.Series[10].ItemsSource = series11Data;
                            chart.Series[11].ItemsSource = series12Data;
                            chart.Series[12].ItemsSource = series13Data;
                            chart.Series[13].ItemsSource = series14Data;
                            chart.Series[14].ItemsSource = series15Data;
                            chart.Series[15].ItemsSource = series16Data;
                        }
                    }

                    // Two points at the X axis minimum, one at the Y minimum and one at the Y
                    // maximum, draw a vertical line along the left edge. The points are built from
                    // the axes' values at this moment, so the Y maximum set above is already in
                    // effect.
                    List<ChartDataPoint> series17Data = new List<ChartDataPoint>
                    {
                        new ChartDataPoint(((NumericXAxis)chart.Axes[0]).MinimumValue, ((NumericYAxis)chart.Axes[1]).MinimumValue),
                        new ChartDataPoint(((NumericXAxis)chart.Axes[0]).MinimumValue, ((NumericYAxis)chart.Axes[1]).MaximumValue)
                    };

                    chart.Series[16].ItemsSource = series17Data;
                    
                    if (chart != null)
                    {
                        // Moves input focus to the chart once it has been rebound.
                        chart.Focus();
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs the exception to App Center without rethrowing, so the page stays open.
                Crashes.TrackError(ex);
            }
        }

        private void rpmIncrementNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                // Changes made before loadCompleted is true, such as the control's value being set
                // while the page loads, are not stored or written to the device.
                if (loadCompleted == true)
                {
                    // The control's value is divided by 100 before storing, and Convert.ToInt32
                    // rounds halves to even. Example: 1500 stores 15, and 1250 gives 12.5, which
                    // stores 12. The shared setup table is updated before the write, so it keeps
                    // the new value even if the write below throws.
                    App.SharedConnectedDevice.SetupTableData.TimingMatrixRPMResolution = Convert.ToInt32(rpmIncrementNumericUpDown.Value / 100);

                    // Convert.ToByte throws for values above 255, so a step above roughly 25500
                    // RPM is never sent and ends in the catch below.
                    // (230, 114): setup write at TimingMatrixRPMResolution's offset; the enums named here exist nowhere.
                    ThreePartWriteCallback(230, 114, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.TimingMatrixRPMResolution));
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void openSettings_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Each tap flips the settings dialog between shown and hidden. Any exception is
                // discarded without being logged.
                settingsDialog.IsVisible = !settingsDialog.IsVisible;
            }
            catch (Exception)
            {
            }
        }

        private void closeSettings_Tapped(object sender, EventArgs e)
        {
            // Always hides the dialog, whatever its current state. It has no try block, so an
            // exception here reaches the caller.
            settingsDialog.IsVisible = false;
        }
        
        private void OfflineMode_Clicked(object sender, EventArgs e)
        {
            try
            {
                // All offline-mode work is done by OfflineModeCallback, and this handler only
                // reports what it throws.
                OfflineModeCallback();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void ExitThread_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Exiting is done by ExitCallback, and any exception it throws is logged rather
                // than left to end the app.
                ExitCallback();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
    }
}
