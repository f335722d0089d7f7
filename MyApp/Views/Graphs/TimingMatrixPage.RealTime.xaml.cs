/*
 * Moves a live marker over a grid chart so it follows a running RPM reading and a load (MAP/TPS)
 * reading. SetRealTimeValues snaps the readings to a grid cell and re-centres the pointer chart's
 * axes on that cell. It then draws crosshair and cell-point series, and tints the chart yellow
 * when the reading sits exactly on the cell. While the view model's RealtimeEnabled flag is on, it
 * also moves an overlay line on the main chart and selects the matching focus line in
 * graphFocusLineComboBox. realtimeEnabled_Tapped turns that mode on and off and locks the manual
 * tuning controls while it is on.
 */
using MyApp.ViewModels;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using Infragistics.XamarinForms.Controls.Gauges.RadialGauge;
using Infragistics.XamarinForms.Controls.Gauges;
using Infragistics.XamarinForms.Controls.Charts;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using MyApp.Models;
using System.Timers;

namespace MyApp.Views.Graphs
{
    public partial class TimingMatrixPage : ContentPage
    {
        /// <summary>
        /// Takes a raw RPM and a load value, finds their grid cell and redraws the pointer chart.
        /// All of the work is posted to the main thread, so it may be called from a background
        /// thread such as a timer.
        /// </summary>
        public void SetRealTimeValues(int rpmFull, int mapTPSValue)
        {
            // Every control access below runs inside this delegate. The inner
            // BeginInvokeOnMainThread calls are queued behind it and only run after it returns.
            // Exceptions thrown in those queued delegates are not caught by the try/catch here.
            Device.BeginInvokeOnMainThread(() =>
            {
            try
            {
                // A resolution below 1 skips the whole update, which also keeps the RPM divisions
                // below from dividing by zero.
                if (App.SharedConnectedDevice.SetupTableData.TimingMatrixRPMResolution >= 1)
                {
                    var viewModel = (BaseViewModel)BindingContext;

                    int rpmRow = 0;
                    int kpaTPSRow = 0;

                    // The first combo entry selects the 8-row layout: RPM cells twice as wide and
                    // 34-wide load bands. Any other entry selects the 16-row layout with 17-wide
                    // bands. The X and Y axis code further down branches on MatrixSize, not on
                    // this combo.
                    if (matrixSizeComboBox.SelectedIndex == 0)
                    {
                        // Math.Round on a decimal with no mode uses banker's rounding. With
                        // resolution 5 the divisor is 1000, so 3500 gives 3.5, which rounds to 4,
                        // and 2500 gives 2.5, which rounds to 2.
                        rpmRow = Convert.ToInt32(Math.Round(Convert.ToDecimal(rpmFull) / (App.SharedConnectedDevice.SetupTableData.TimingMatrixRPMResolution * 2 * 100), 0));

                        // Eight load bands, 34 wide after the first, which covers 0 to 17. Values
                        // of 17 or less, including negatives, give row 0. For example, 100 falls
                        // in 86 to 119 and gives row 3. A value above 255 matches no branch and
                        // leaves row 0.
                        if (mapTPSValue <= 17)
                        {
                            kpaTPSRow = 0;
                        }
                        else if (mapTPSValue <= 51)
                        {
                            kpaTPSRow = 1;
                        }
                        else if (mapTPSValue <= 85)
                        {
                            kpaTPSRow = 2;
                        }
                        else if (mapTPSValue <= 119)
                        {
                            kpaTPSRow = 3;
                        }
                        else if (mapTPSValue <= 153)
                        {
                            kpaTPSRow = 4;
                        }
                        else if (mapTPSValue <= 187)
                        {
                            kpaTPSRow = 5;
                        }
                        else if (mapTPSValue <= 221)
                        {
                            kpaTPSRow = 6;
                        }
                        else if (mapTPSValue <= 255)
                        {
                            kpaTPSRow = 7;
                        }
                    }
                    else
                    {
                        // The divisor is half the 8-row one. With resolution 5, 3500 / 500 gives
                        // 7.
                        rpmRow = Convert.ToInt32(Math.Round(Convert.ToDecimal(rpmFull) / (App.SharedConnectedDevice.SetupTableData.TimingMatrixRPMResolution * 100), 0));

                        // Sixteen load bands, 17 wide after the first, which covers 0 to 9. For
                        // example, 100 falls in 95 to 111 and gives row 6. A value above 264
                        // leaves row 0.
                        if (mapTPSValue <= 9)
                        {
                            kpaTPSRow = 0;
                        }
                        else if (mapTPSValue <= 26)
                        {
                            kpaTPSRow = 1;
                        }
                        else if (mapTPSValue <= 43)
                        {
                            kpaTPSRow = 2;
                        }
                        else if (mapTPSValue <= 60)
                        {
                            kpaTPSRow = 3;
                        }
                        else if (mapTPSValue <= 77)
                        {
                            kpaTPSRow = 4;
                        }
                        else if (mapTPSValue <= 94)
                        {
                            kpaTPSRow = 5;
                        }
                        else if (mapTPSValue <= 111)
                        {
                            kpaTPSRow = 6;
                        }
                        else if (mapTPSValue <= 128)
                        {
                            kpaTPSRow = 7;
                        }
                        else if (mapTPSValue <= 145)
                        {
                            kpaTPSRow = 8;
                        }
                        else if (mapTPSValue <= 162)
                        {
                            kpaTPSRow = 9;
                        }
                        else if (mapTPSValue <= 179)
                        {
                            kpaTPSRow = 10;
                        }
                        else if (mapTPSValue <= 196)
                        {
                            kpaTPSRow = 11;
                        }
                        else if (mapTPSValue <= 213)
                        {
                            kpaTPSRow = 12;
                        }
                        else if (mapTPSValue <= 230)
                        {
                            kpaTPSRow = 13;
                        }
                        else if (mapTPSValue <= 247)
                        {
                            kpaTPSRow = 14;
                        }
                        else if (mapTPSValue <= 264)
                        {
                            kpaTPSRow = 15;
                        }
                    }

                    // Clamps the RPM cell to the last column and makes it 1-based. For example,
                    // with MatrixSize 8 an rpmRow of 11 becomes 8, which is later used as combo
                    // index 7.
                    var matrixColIndex = ((rpmRow > (MatrixSize - 1) ? (MatrixSize - 1) : rpmRow)) + 1;

                    int y = 0;
                    int x = 0;

                    // The interval is set before the window math because both bounds are scaled by
                    // it.
                    matrixPointerGraphXAxis.Interval = 1;

                    // x is the cell's grid position in RPM/100 units. The X window spans half a
                    // cell on each side of it. With resolution 5, rpmRow 4 gives x 40, ceil(10/2)
                    // is 5, so the window is 35 to 45.
                    if (MatrixSize == 8)
                    {
                        x = rpmRow * (App.SharedConnectedDevice.SetupTableData.TimingMatrixRPMResolution * 2);

                        matrixPointerGraphXAxis.MinimumValue = (rpmRow * (App.SharedConnectedDevice.SetupTableData.TimingMatrixRPMResolution * 2)) - (matrixPointerGraphXAxis.Interval * Convert.ToInt32(Math.Ceiling(Convert.ToDecimal(App.SharedConnectedDevice.SetupTableData.TimingMatrixRPMResolution * 2) / 2)));
                        matrixPointerGraphXAxis.MaximumValue = (rpmRow * (App.SharedConnectedDevice.SetupTableData.TimingMatrixRPMResolution * 2)) + (matrixPointerGraphXAxis.Interval * Convert.ToInt32(Math.Ceiling(Convert.ToDecimal(App.SharedConnectedDevice.SetupTableData.TimingMatrixRPMResolution * 2) / 2)));
                    }
                    else
                    {
                        // With resolution 5 and rpmRow 7, x is 35 and ceil(5/2) is 3, so the
                        // window is 32 to 38.
                        x = rpmRow * App.SharedConnectedDevice.SetupTableData.TimingMatrixRPMResolution;

                        matrixPointerGraphXAxis.MinimumValue = (rpmRow * App.SharedConnectedDevice.SetupTableData.TimingMatrixRPMResolution) - (matrixPointerGraphXAxis.Interval * Convert.ToInt32(Math.Ceiling(Convert.ToDecimal(App.SharedConnectedDevice.SetupTableData.TimingMatrixRPMResolution) / 2)));
                        matrixPointerGraphXAxis.MaximumValue = (rpmRow * App.SharedConnectedDevice.SetupTableData.TimingMatrixRPMResolution) + (matrixPointerGraphXAxis.Interval * Convert.ToInt32(Math.Ceiling(Convert.ToDecimal(App.SharedConnectedDevice.SetupTableData.TimingMatrixRPMResolution) / 2)));
                    }

                    // For each load band, y is the row's grid value (a multiple of 17) and the Y
                    // window runs from the previous band's top to this band's top. For example,
                    // 100 gives y 102 and a window of 94 to 111. When no branch matches, y stays 0
                    // and the Y axis keeps the previous call's range.
                    if (MatrixSize == 16)
                    {
                        // The first band is centred on 0, so its window is mirrored to -9 to 9.
                        if (mapTPSValue <= 9)
                        {
                            matrixPointerGraphYAxis.MinimumValue = -9;
                            y = 0;
                            matrixPointerGraphYAxis.MaximumValue = 9;
                        }
                        else if (mapTPSValue >= 10 && mapTPSValue <= 26)
                        {
                            matrixPointerGraphYAxis.MinimumValue = 9;
                            y = 17;
                            matrixPointerGraphYAxis.MaximumValue = 26;
                        }
                        else if (mapTPSValue >= 27 && mapTPSValue <= 43)
                        {
                            matrixPointerGraphYAxis.MinimumValue = 26;
                            y = 34;
                            matrixPointerGraphYAxis.MaximumValue = 43;
                        }
                        else if (mapTPSValue >= 44 && mapTPSValue <= 60)
                        {
                            matrixPointerGraphYAxis.MinimumValue = 43;
                            y = 51;
                            matrixPointerGraphYAxis.MaximumValue = 60;
                        }
                        else if (mapTPSValue >= 61 && mapTPSValue <= 77)
                        {
                            matrixPointerGraphYAxis.MinimumValue = 60;
                            y = 68;
                            matrixPointerGraphYAxis.MaximumValue = 77;
                        }
                        else if (mapTPSValue >= 78 && mapTPSValue <= 94)
                        {
                            matrixPointerGraphYAxis.MinimumValue = 77;
                            y = 85;
                            matrixPointerGraphYAxis.MaximumValue = 94;
                        }
                        else if (mapTPSValue >= 95 && mapTPSValue <= 111)
                        {
                            matrixPointerGraphYAxis.MinimumValue = 94;
                            y = 102;
                            matrixPointerGraphYAxis.MaximumValue = 111;
                        }
                        else if (mapTPSValue >= 112 && mapTPSValue <= 128)
                        {
                            matrixPointerGraphYAxis.MinimumValue = 111;
                            y = 119;
                            matrixPointerGraphYAxis.MaximumValue = 128;
                        }
                        else if (mapTPSValue >= 129 && mapTPSValue <= 145)
                        {
                            matrixPointerGraphYAxis.MinimumValue = 128;
                            y = 136;
                            matrixPointerGraphYAxis.MaximumValue = 145;
                        }
                        else if (mapTPSValue >= 146 && mapTPSValue <= 162)
                        {
                            matrixPointerGraphYAxis.MinimumValue = 145;
                            y = 153;
                            matrixPointerGraphYAxis.MaximumValue = 162;
                        }
                        else if (mapTPSValue >= 163 && mapTPSValue <= 179)
                        {
                            matrixPointerGraphYAxis.MinimumValue = 162;
                            y = 170;
                            matrixPointerGraphYAxis.MaximumValue = 179;
                        }
                        else if (mapTPSValue >= 180 && mapTPSValue <= 196)
                        {
                            matrixPointerGraphYAxis.MinimumValue = 179;
                            y = 187;
                            matrixPointerGraphYAxis.MaximumValue = 196;
                        }
                        else if (mapTPSValue >= 197 && mapTPSValue <= 213)
                        {
                            matrixPointerGraphYAxis.MinimumValue = 196;
                            y = 204;
                            matrixPointerGraphYAxis.MaximumValue = 213;
                        }
                        else if (mapTPSValue >= 214 && mapTPSValue <= 230)
                        {
                            matrixPointerGraphYAxis.MinimumValue = 213;
                            y = 221;
                            matrixPointerGraphYAxis.MaximumValue = 230;
                        }
                        else if (mapTPSValue >= 231 && mapTPSValue <= 247)
                        {
                            matrixPointerGraphYAxis.MinimumValue = 230;
                            y = 238;
                            matrixPointerGraphYAxis.MaximumValue = 247;
                        }
                        else if (mapTPSValue >= 248 && mapTPSValue <= 264)
                        {
                            matrixPointerGraphYAxis.MinimumValue = 247;
                            y = 255;
                            matrixPointerGraphYAxis.MaximumValue = 264;
                        }
                    }
                    else if (MatrixSize == 8)
                    {
                        // Here y is a multiple of 34. For example, 100 lands in 86 to 119, giving
                        // y 102 and a window of 85 to 119. The first band's window is -17 to 17.
                        if (mapTPSValue <= 17)
                        {
                            matrixPointerGraphYAxis.MinimumValue = -17;
                            y = 0;
                            matrixPointerGraphYAxis.MaximumValue = 17;
                        }
                        else if (mapTPSValue >= 18 && mapTPSValue <= 51)
                        {
                            matrixPointerGraphYAxis.MinimumValue = 17;
                            y = 34;
                            matrixPointerGraphYAxis.MaximumValue = 51;
                        }
                        else if (mapTPSValue >= 52 && mapTPSValue <= 85)
                        {
                            matrixPointerGraphYAxis.MinimumValue = 51;
                            y = 68;
                            matrixPointerGraphYAxis.MaximumValue = 85;
                        }
                        else if (mapTPSValue >= 86 && mapTPSValue <= 119)
                        {
                            matrixPointerGraphYAxis.MinimumValue = 85;
                            y = 102;
                            matrixPointerGraphYAxis.MaximumValue = 119;
                        }
                        else if (mapTPSValue >= 120 && mapTPSValue <= 153)
                        {
                            matrixPointerGraphYAxis.MinimumValue = 119;
                            y = 136;
                            matrixPointerGraphYAxis.MaximumValue = 153;
                        }
                        else if (mapTPSValue >= 154 && mapTPSValue <= 187)
                        {
                            matrixPointerGraphYAxis.MinimumValue = 153;
                            y = 170;
                            matrixPointerGraphYAxis.MaximumValue = 187;
                        }
                        else if (mapTPSValue >= 188 && mapTPSValue <= 221)
                        {
                            matrixPointerGraphYAxis.MinimumValue = 187;
                            y = 204;
                            matrixPointerGraphYAxis.MaximumValue = 221;
                        }
                        else if (mapTPSValue >= 222 && mapTPSValue <= 255)
                        {
                            matrixPointerGraphYAxis.MinimumValue = 221;
                            y = 238;
                            matrixPointerGraphYAxis.MaximumValue = 255;
                        }
                    }

                    // Series 2 is the vertical crosshair line, drawn at the view model's RPM
                    // across the whole Y window just set. It uses the view model's RPM, not the
                    // rpmFull argument.
                    var dpX = new List<ChartDataPoint>();
                    dpX.Add(new ChartDataPoint(viewModel.RPM, matrixPointerGraphYAxis.MinimumValue));
                    dpX.Add(new ChartDataPoint(viewModel.RPM, matrixPointerGraphYAxis.MaximumValue));

                    // The list is built before queuing and never changed afterwards, so the queued
                    // delegate only hands it to the series.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        matrixPointerChart.Series[2].ItemsSource = dpX;
                    });

                    // Series 1 is the horizontal crosshair line, drawn at the raw load value
                    // across the X window.
                    var dpY = new List<ChartDataPoint>();
                    dpY.Add(new ChartDataPoint(matrixPointerGraphXAxis.MinimumValue, mapTPSValue));
                    dpY.Add(new ChartDataPoint(matrixPointerGraphXAxis.MaximumValue, mapTPSValue));

                    Device.BeginInvokeOnMainThread(() =>
                    {
                        matrixPointerChart.Series[1].ItemsSource = dpY;
                    });

                    // Series 0 is a single point at the snapped cell position.
                    var dp = new List<ChartDataPoint>();
                    dp.Add(new ChartDataPoint(x, y));

                    Device.BeginInvokeOnMainThread(() =>
                    {
                        matrixPointerChart.Series[0].ItemsSource = dp;
                    });

                    // Exact equality only: the view model's RPM must equal x and the load value
                    // must equal y. For example, a load of 102 with y 102 passes. Any in-between
                    // reading clears the tint.
                    if (mapTPSValue == dp[0].Y && viewModel.RPM == dp[0].X)
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            // Assigns the colour only when it differs, so repeated calls in the
                            // same state do not set it again.
                            if (matrixPointerChart.BackgroundColor != Color.Yellow)
                            {
                                matrixPointerChart.BackgroundColor = Color.Yellow;
                            }
                        });
                    }
                    else
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            if (matrixPointerChart.BackgroundColor != Color.Transparent)
                            {
                                matrixPointerChart.BackgroundColor = Color.Transparent;
                            }
                        });
                    }

                    // This part runs only in realtime mode, which realtimeEnabled_Tapped switches
                    // on.
                    if (viewModel.RealtimeEnabled == true)
                    {
                        // Reads the points of the main chart series that the focus combo currently
                        // selects. The cast expects that series to hold a List of ChartDataPoint.
                        var data = (List<ChartDataPoint>)chart.Series[graphFocusLineComboBox.SelectedIndex].ItemsSource;

                        if (data != null)
                        {
                            // MatrixSize - (MatrixSize - kpaTPSRow) reduces to kpaTPSRow, so this
                            // takes the X of the point at the current load row.
                            var xValue = Convert.ToDouble(data[MatrixSize - (MatrixSize - kpaTPSRow)].X);

                            // Series 16 holds the overlay line. It is rebuilt only when its first
                            // point's X differs from the target, which skips identical redraws on
                            // repeated readings.
                            if (((List<ChartDataPoint>)chart.Series[16].ItemsSource)[0].X != xValue)
                            {
                                var adjustmentOverlayData = new List<ChartDataPoint>();

                                // Picks the last point whose X is no greater than the target. The
                                // data[kpaTPSRow] point already satisfies this, so a match is
                                // found.
                                var point = data.FindLast(p => p.X <= xValue);

                                // The overlay is a vertical line at that X, spanning the main
                                // chart's second axis, cast as a numeric Y axis, from its minimum
                                // to its maximum.
                                adjustmentOverlayData.Add(new ChartDataPoint(point.X, ((NumericYAxis)chart.Axes[1]).MinimumValue));
                                adjustmentOverlayData.Add(new ChartDataPoint(point.X, ((NumericYAxis)chart.Axes[1]).MaximumValue));

                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    chart.Series[16].ItemsSource = adjustmentOverlayData;
                                });
                            }
                        }

                        // Makes the focus combo follow the RPM column. The overlay above was read
                        // from the series selected on entry, so after a column change the overlay
                        // follows the new series on the next call.
                        if (graphFocusLineComboBox.SelectedIndex != matrixColIndex - 1)
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                graphFocusLineComboBox.SelectedIndex = matrixColIndex - 1;
                            });
                        }
                    }
                }
            }
            catch (Exception er)
            {
                // Failures are reported to App Center instead of being rethrown.
                Crashes.TrackError(er);
            }
            });
        }

        /// <summary>
        /// Toggles realtime mode. The indicator image's background colour doubles as the stored
        /// state: Transparent means off, and any other colour is treated as on.
        /// </summary>
        private void realtimeEnabled_Tapped(object sender, EventArgs e)
        {
            try
            {
                var viewModel = (BaseViewModel)BindingContext;

                if (realtimeEnabledImage.BackgroundColor == Color.Transparent)
                {
                    realtimeEnabledImage.BackgroundColor = Color.LimeGreen;
                    viewModel.RealtimeEnabled = true;
                    // While realtime drives the focus line, the combo is disabled and the
                    // left/right tune buttons are hidden, so manual selection and tuning cannot
                    // compete with live updates.
                    graphFocusLineComboBox.IsEnabled = !viewModel.RealtimeEnabled;
                    tuneLeftButton.IsVisible = !viewModel.RealtimeEnabled;
                    tuneRightButton.IsVisible = !viewModel.RealtimeEnabled;
                    // Turning realtime on also turns off show-all-lines, resets its indicator, and
                    // rebinds the main graph in that state.
                    viewModel.ShowAllGraphLines = false;
                    showHideImage.BackgroundColor = Color.Transparent;
                    BindDataGraph();
                }
                else
                {
                    // Turning realtime off restores the manual controls only. It does not rebind
                    // the graph or restore show-all-lines.
                    realtimeEnabledImage.BackgroundColor = Color.Transparent;
                    viewModel.RealtimeEnabled = false;
                    graphFocusLineComboBox.IsEnabled = !viewModel.RealtimeEnabled;
                    tuneLeftButton.IsVisible = !viewModel.RealtimeEnabled;
                    tuneRightButton.IsVisible = !viewModel.RealtimeEnabled;
                }
            }
            catch (Exception er)
            {
                // As in SetRealTimeValues, errors are reported to App Center and not rethrown.
                Crashes.TrackError(er);
            }
        }
    }
}
