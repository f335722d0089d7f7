/*
 * Draws the page's matrix as a line chart and handles its settings and toolbar events.
 * BindDataGraph clears the nine data series and scales the Y axis from MaxCellValue. It scales the
 * X axis from MaxY, or from a fixed 0 to 100 range for a TPS matrix. It then sorts every point
 * into one of nine lists by its X column and binds either all lists or only the one picked in the
 * focus combo box, plus a vertical marker line. The other handlers write the RPM resolution to the
 * device setup table, toggle the settings dialog and pass offline and exit taps to callbacks. Most
 * handlers report exceptions to App Center Crashes instead of rethrowing them.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Xamarin.Forms;
using MyApp.Models;
using Infragistics.XamarinForms.Controls.Gauges;
using Infragistics.XamarinForms.Controls.Charts;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;

namespace MyApp.Views.Graphs
{
    public partial class CamExhaustMatrixPage : ContentPage
    {
        /// <summary>
        /// Does nothing when MatrixData is null. Axis intervals must be set before the points are
        /// mapped, because each point's X position is computed from matrixGraphXAxis.Interval.
        /// </summary>
        public void BindDataGraph()
        {
            try
            {
                if (MatrixData != null)
                {
                    // Each list holds one matrix column: list2 takes points with X = 1 and list10
                    // takes points with X = 9, and they feed Series[0] to Series[8] in that order.
                    var list2 = new List<ChartDataPoint>();
                    var list3 = new List<ChartDataPoint>();
                    var list4 = new List<ChartDataPoint>();
                    var list5 = new List<ChartDataPoint>();
                    var list6 = new List<ChartDataPoint>();
                    var list7 = new List<ChartDataPoint>();
                    var list8 = new List<ChartDataPoint>();
                    var list9 = new List<ChartDataPoint>();
                    var list10 = new List<ChartDataPoint>();

                    if (chart != null)
                    {
                        // Clearing every series first matters in focus mode, where only one series
                        // is rebound below and the other eight must be left empty.
                        chart.Series[0].ItemsSource = null;
                        chart.Series[1].ItemsSource = null;
                        chart.Series[2].ItemsSource = null;
                        chart.Series[3].ItemsSource = null;
                        chart.Series[4].ItemsSource = null;
                        chart.Series[5].ItemsSource = null;
                        chart.Series[6].ItemsSource = null;
                        chart.Series[7].ItemsSource = null;
                        chart.Series[8].ItemsSource = null;

                        // For example, MaxCellValue 60 gives ticks every 5 up to 62, and
                        // MaxCellValue 30 gives ticks every 2 up to 32.
                        if (MaxCellValue >= 50)
                            matrixGraphYAxis.Interval = 5;
                        else
                            matrixGraphYAxis.Interval = 2;

                        matrixGraphYAxis.MaximumValue = MaxCellValue + 2;

                        // At 0.0 this adds nothing, so the X axis ends exactly at MaxY.
                        double XMaxExpansion = 0.0;

                        if (!IsTpsMatrix)
                        {
                            matrixGraphXAxis.MaximumValue = Convert.ToDouble(MaxY + XMaxExpansion);
                            // The column spacing is MaxY split into MatrixSize - 1 steps and
                            // rounded to two decimals. For example, MaxY 8000 with MatrixSize 9
                            // gives an interval of 1000.
                            matrixGraphXAxis.Interval = Convert.ToDouble(Math.Round((Convert.ToDouble(MaxY)) / (MatrixSize - 1), 2));
                           
                            ((NumericXAxis)chart.Axes[0]).MaximumValue = Convert.ToDouble(MaxY + XMaxExpansion);
                            ((NumericXAxis)chart.Axes[0]).Interval = Convert.ToDouble(Math.Round((Convert.ToDouble(MaxY)) / (MatrixSize - 1), 2));
                        }
                        else
                        {
                            // TPS is plotted on a fixed 0 to 100 scale, for example steps of 10
                            // when MatrixSize is 11. The maximum of 105 leaves room past the last
                            // point at 100.
                            matrixGraphXAxis.Interval = Convert.ToDouble(Math.Round((Convert.ToDouble(100)) / (MatrixSize - 1), 2));
                            matrixGraphXAxis.MaximumValue = 105;
                                     


                            ((NumericXAxis)chart.Axes[0]).MaximumValue = Convert.ToDouble(105);
                            ((NumericXAxis)chart.Axes[0]).Interval = Convert.ToDouble(Math.Round((Convert.ToDouble(100)) / (MatrixSize - 1), 2));
                        }

                        // The row index is reversed, so dp.Y = 0 lands at the right end. With
                        // MatrixSize 9 and interval 1000, dp.Y = 2 is placed at (8 - 2) * 1000 =
                        // 6000, and dp.Z becomes the height.
                        foreach (DataPoint3D dp in MatrixData)
                        {
                            // dp.X runs from 1, so cases 0 to 8 cover columns 1 to 9. A point with
                            // any other X falls to default and is dropped without error.
                            switch (dp.X - 1)
                            {
                                case 8:
                                    {
                                        list10.Add(new ChartDataPoint(((MatrixSize - 1) - dp.Y) * matrixGraphXAxis.Interval, dp.Z, dp.Index));
                                        break;
                                    }
                                case 7:
                                    {
                                        list9.Add(new ChartDataPoint(((MatrixSize - 1) - dp.Y) * matrixGraphXAxis.Interval, dp.Z, dp.Index));
                                        break;
                                    }
                                case 6:
                                    {
                                        list8.Add(new ChartDataPoint(((MatrixSize - 1) - dp.Y) * matrixGraphXAxis.Interval, dp.Z, dp.Index));
                                        break;
                                    }
                                case 5:
                                    {
                                        list7.Add(new ChartDataPoint(((MatrixSize - 1) - dp.Y) * matrixGraphXAxis.Interval, dp.Z, dp.Index));
                                        break;
                                    }
                                case 4:
                                    {
                                        list6.Add(new ChartDataPoint(((MatrixSize - 1) - dp.Y) * matrixGraphXAxis.Interval, dp.Z, dp.Index));
                                        break;
                                    }
                                case 3:
                                    {
                                        list5.Add(new ChartDataPoint(((MatrixSize - 1) - dp.Y) * matrixGraphXAxis.Interval, dp.Z, dp.Index));
                                        break;
                                    }
                                case 2:
                                    {
                                        list4.Add(new ChartDataPoint(((MatrixSize - 1) - dp.Y) * matrixGraphXAxis.Interval, dp.Z, dp.Index));
                                        break;
                                    }
                                case 1:
                                    {
                                        list3.Add(new ChartDataPoint(((MatrixSize - 1) - dp.Y) * matrixGraphXAxis.Interval, dp.Z, dp.Index));
                                        break;
                                    }
                                case 0:
                                    {
                                        list2.Add(new ChartDataPoint(((MatrixSize - 1) - dp.Y) * matrixGraphXAxis.Interval, dp.Z, dp.Index));
                                        break;
                                    }
                                default:
                                    {
                                        break;
                                    }
                            }
                        }

                        // With a transparent background on showHideImage, only the column selected
                        // in graphFocusLineComboBox is shown. Index 0, or any index outside 1 to 8
                        // such as -1, falls to default and shows the first column.
                        if (showHideImage.BackgroundColor == Color.Transparent)
                        {
                            switch (graphFocusLineComboBox.SelectedIndex)
                            {
                                case 1:
                                    chart.Series[1].ItemsSource = list3;
                                    break;
                                case 2:
                                    chart.Series[2].ItemsSource = list4;
                                    break;
                                case 3:
                                    chart.Series[3].ItemsSource = list5;
                                    break;
                                case 4:
                                    chart.Series[4].ItemsSource = list6;
                                    break;
                                case 5:
                                    chart.Series[5].ItemsSource = list7;
                                    break;
                                case 6:
                                    chart.Series[6].ItemsSource = list8;
                                    break;
                                case 7:
                                    chart.Series[7].ItemsSource = list9;
                                    break;
                                case 8:
                                    chart.Series[8].ItemsSource = list10;
                                    break;
                                default:
                                    chart.Series[0].ItemsSource = list2;
                                    break;
                            }
                        }
                        else
                        {
                            chart.Series[0].ItemsSource = list2;
                            chart.Series[1].ItemsSource = list3;
                            chart.Series[2].ItemsSource = list4;
                            chart.Series[3].ItemsSource = list5;
                            chart.Series[4].ItemsSource = list6;
                            chart.Series[5].ItemsSource = list7;
                            chart.Series[6].ItemsSource = list8;
                            chart.Series[7].ItemsSource = list9;
                            chart.Series[8].ItemsSource = list10;
                        }
                    }

                    // Series[9] draws a vertical line at the X-axis minimum from the Y minimum to
                    // the Y maximum. It is built after the axes are set, so it spans the new Y
                    // maximum, and it is bound in both display modes.
                    var pointerList = new List<ChartDataPoint>()
                    {
                        new ChartDataPoint(((NumericXAxis)chart.Axes[0]).MinimumValue, ((NumericYAxis)chart.Axes[1]).MinimumValue),
                        new ChartDataPoint(((NumericXAxis)chart.Axes[0]).MinimumValue, ((NumericYAxis)chart.Axes[1]).MaximumValue)
                    };

                    chart.Series[9].ItemsSource = pointerList;

                    if (chart != null)
                        chart.Focus();
                }
            }
            catch (Exception ex)
            {
                // An exception part way through leaves the chart as far as it got, so series that
                // were already cleared stay empty.
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Ignores value changes until loadCompleted is true, so no device write happens before
        /// then.
        /// </summary>
        void rpmIncrementNumericUpDown_ValueChanged(object sender, Xamarin.Forms.ValueChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    // The control value is stored in hundreds, e.g. 500 is stored as 5.
                    // Convert.ToInt32 rounds to even, so 250 becomes 2. Convert.ToByte throws for
                    // results above 255, and the catch then reports the error and skips the write.
                    // Offset 30 is CamExhaustRPMResolution.
                    App.SharedConnectedDevice.SetupTableData.CamExhaustRPMResolution = Convert.ToInt32(rpmIncrementNumericUpDown.Value / 100);
                    // The model value is assigned before the byte conversion. If Convert.ToByte
                    // throws, CamExhaustRPMResolution keeps the new value even though nothing was
                    // sent to the device.
                    ThreePartWriteCallback((byte)230, (byte)30, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.CamExhaustRPMResolution));
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        void openSettings_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Each tap flips the dialog between shown and hidden. Any exception is swallowed
                // without being reported.
                settingsDialog.IsVisible = settingsDialog.IsVisible == true ? false : true;
            }
            catch { }
        }

        void closeSettings_Tapped(object sender, EventArgs e)
        {
            // Hides the dialog whatever its state. There is no try here, so an exception would
            // propagate to the caller.
            settingsDialog.IsVisible = false;
        }
        
        void OfflineMode_Clicked(object sender, EventArgs e)
        {
            try
            {
                // All offline-mode work is done by OfflineModeCallback. This handler only reports
                // any exception the callback throws.
                OfflineModeCallback();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        void ExitThread_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Exit work is done by ExitCallback. Exceptions are reported and do not propagate.
                ExitCallback();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
    }
}
