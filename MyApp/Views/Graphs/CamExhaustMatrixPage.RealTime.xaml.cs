/*
 * Moves a cell pointer over a cam exhaust matrix chart as live readings arrive, and switches
 * real-time following on and off. SetRealTimeValues turns the readings into a column X and a row
 * Y, and reframes the pointer chart's axes around that cell. It then draws crosshair and marker
 * series, and highlights the chart when the readings sit exactly on the cell centre. While
 * real-time mode is on, it also moves the focus-line overlay and the combo box selection on the
 * main chart. realtimeEnabled_Tapped flips that mode, using an image's background colour as the
 * on/off state.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using MyApp.Models;
using MyApp.ViewModels;
using Infragistics.XamarinForms.Controls.Charts;
using Microsoft.AppCenter.Crashes;

namespace MyApp.Views.Graphs
{
    public partial class CamExhaustMatrixPage : ContentPage
    {
        /// <summary>
        /// The column comes from the view model's RPMFull and the vertical crosshair from its RPM,
        /// while the mapTPSValue argument drives the row and the horizontal crosshair.
        /// </summary>
        public void SetRealTimeValues(int rpmFull, int mapTPSValue)
        {
            try
            {
                // A resolution below 1 skips the whole update, which also keeps the divisor of the
                // column formula from being zero.
                if (App.SharedConnectedDevice.SetupTableData.CamExhaustRPMResolution >= 1)
                {
                    var viewModel = (BaseViewModel)BindingContext;
                    // X is RPMFull divided by resolution*2*100 and rounded with decimal Math.Round
                    // (ties go to even): with resolution 5, 3000 gives 3 and 2500 gives 2.
                    int X = 0;
                    int Y = 0;

                    // x axis calculation here
                    X = (Convert.ToInt32(Math.Round(Convert.ToDecimal(viewModel.RPMFull) / (decimal)(App.SharedConnectedDevice.SetupTableData.CamExhaustRPMResolution * 2 * 100))));

                    // Rows are bands 32 wide centred on multiples of 32 (17–48 is row 1). Values
                    // above 272 match no band and leave Y at 0.
                    if (mapTPSValue <= 16)
                    {
                        Y = 0;
                    }
                    else if (mapTPSValue <= 48)
                    {
                        Y = 1;
                    }
                    else if (mapTPSValue <= 80)
                    {
                        Y = 2;
                    }
                    else if (mapTPSValue <= 112)
                    {
                        Y = 3;
                    }
                    else if (mapTPSValue <= 144)
                    {
                        Y = 4;
                    }
                    else if (mapTPSValue <= 176)
                    {
                        Y = 5;
                    }
                    else if (mapTPSValue <= 208)
                    {
                        Y = 6;
                    }
                    else if (mapTPSValue <= 240)
                    {
                        Y = 7;
                    }
                    else if (mapTPSValue <= 272)
                    {
                        Y = 8;
                    }

                    // The column is clamped to the last matrix column and made 1-based, so X = 3
                    // gives 4 and the combo box later uses 3.
                    var matrixColIndex = (X > MatrixSize - 1 ? MatrixSize - 1 : X) + 1;
                    var matrixRowIndex = Y > MatrixSize - 1 ? MatrixSize - 1 : Y;

                    int pointY = 0;
                    int pointX = 0;

                    // Interval is set before the bounds because both bound formulas multiply by
                    // it.
                    this.matrixPointerGraphXAxis.Interval = 1;
                    pointX = X * App.SharedConnectedDevice.SetupTableData.CamExhaustRPMResolution;
                    // The X window is pointX ± ceil(resolution/2): resolution 5 and X = 3 give
                    // pointX 15 and a window of 12 to 18.
                    this.matrixPointerGraphXAxis.MinimumValue = (X * App.SharedConnectedDevice.SetupTableData.CamExhaustRPMResolution) - (this.matrixPointerGraphXAxis.Interval * Convert.ToInt32(Math.Ceiling(Convert.ToDecimal(App.SharedConnectedDevice.SetupTableData.CamExhaustRPMResolution) / (decimal)2)));
                    this.matrixPointerGraphXAxis.MaximumValue = (X * App.SharedConnectedDevice.SetupTableData.CamExhaustRPMResolution) + (this.matrixPointerGraphXAxis.Interval * Convert.ToInt32(Math.Ceiling(Convert.ToDecimal(App.SharedConnectedDevice.SetupTableData.CamExhaustRPMResolution) / (decimal)2)));

                    // y axis calculation here
                    if (mapTPSValue <= 16)
                    {
                        // Each band gets a Y window of ±16 around its centre pointY. A value above
                        // 272 matches no branch, so the axis keeps its previous window and pointY
                        // stays 0.
                        this.matrixPointerGraphYAxis.MinimumValue = -16;
                        pointY = 0;
                        this.matrixPointerGraphYAxis.MaximumValue = 16;
                    }
                    else if (mapTPSValue >= 17 && mapTPSValue <= 48)
                    {
                        this.matrixPointerGraphYAxis.MinimumValue = 16;
                        pointY = 32;
                        this.matrixPointerGraphYAxis.MaximumValue = 48;
                    }
                    else if (mapTPSValue >= 49 && mapTPSValue <= 80)
                    {
                        this.matrixPointerGraphYAxis.MinimumValue = 48;
                        pointY = 64;
                        this.matrixPointerGraphYAxis.MaximumValue = 80;
                    }
                    else if (mapTPSValue >= 81 && mapTPSValue <= 112)
                    {
                        this.matrixPointerGraphYAxis.MinimumValue = 80;
                        pointY = 96;
                        this.matrixPointerGraphYAxis.MaximumValue = 112;
                    }
                    else if (mapTPSValue >= 113 && mapTPSValue <= 144)
                    {
                        this.matrixPointerGraphYAxis.MinimumValue = 112;
                        pointY = 128;
                        this.matrixPointerGraphYAxis.MaximumValue = 144;
                    }
                    else if (mapTPSValue >= 145 && mapTPSValue <= 176)
                    {
                        this.matrixPointerGraphYAxis.MinimumValue = 144;
                        pointY = 160;
                        this.matrixPointerGraphYAxis.MaximumValue = 176;
                    }
                    else if (mapTPSValue >= 177 && mapTPSValue <= 208)
                    {
                        this.matrixPointerGraphYAxis.MinimumValue = 176;
                        pointY = 192;
                        this.matrixPointerGraphYAxis.MaximumValue = 208;
                    }
                    else if (mapTPSValue >= 209 && mapTPSValue <= 240)
                    {
                        this.matrixPointerGraphYAxis.MinimumValue = 208;
                        pointY = 224;
                        this.matrixPointerGraphYAxis.MaximumValue = 240;
                    }
                    else if (mapTPSValue >= 241 && mapTPSValue <= 272)
                    {
                        this.matrixPointerGraphYAxis.MinimumValue = 240;
                        pointY = 256;
                        this.matrixPointerGraphYAxis.MaximumValue = 272;
                    }

                    // Adjust the line pointer
                    List<ChartDataPoint> dpX = new List<ChartDataPoint>();
                    // This vertical crosshair at the live RPM spans the Y window set just above,
                    // so it must be built after that window.
                    dpX.Add(new ChartDataPoint((double)viewModel.RPM, this.matrixPointerGraphYAxis.MinimumValue));
                    dpX.Add(new ChartDataPoint((double)viewModel.RPM, this.matrixPointerGraphYAxis.MaximumValue));

                    // Axis bounds are read on the calling thread, and only the ItemsSource
                    // assignment is queued to the main thread. Each lambda captures its own new
                    // list.
                    Device.BeginInvokeOnMainThread(() => { this.matrixPointerChart.Series[2].ItemsSource = dpX; });

                    // Adjust the line pointer
                    List<ChartDataPoint> dpY = new List<ChartDataPoint>();
                    // This horizontal crosshair at mapTPSValue spans the X window computed above.
                    dpY.Add(new ChartDataPoint(this.matrixPointerGraphXAxis.MinimumValue, (double)mapTPSValue));
                    dpY.Add(new ChartDataPoint(this.matrixPointerGraphXAxis.MaximumValue, (double)mapTPSValue));

                    Device.BeginInvokeOnMainThread(() => { this.matrixPointerChart.Series[1].ItemsSource = dpY; });

                    List<ChartDataPoint> dp = new List<ChartDataPoint>();
                    // The marker sits at the cell centre (pointX, pointY), not at the live
                    // reading.
                    dp.Add(new ChartDataPoint((double)pointX, (double)pointY));

                    Device.BeginInvokeOnMainThread(() => { this.matrixPointerChart.Series[0].ItemsSource = dp; });

                    // Yellow marks an exact hit: with resolution 5 and X = 3, it needs RPM of
                    // exactly 15 and mapTPSValue of exactly 32.
                    if (mapTPSValue == dp[0].Y && viewModel.RPM == dp[0].X)
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            // Comparing first skips setting the same colour again on every update.
                            if (this.matrixPointerChart.BackgroundColor != Color.Yellow)
                            {
                                this.matrixPointerChart.BackgroundColor = Color.Yellow;
                            }
                        });
                    }
                    else
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            if (this.matrixPointerChart.BackgroundColor != Color.Transparent)
                            {
                                this.matrixPointerChart.BackgroundColor = Color.Transparent;
                            }
                        });
                    }

                    // in real time mode, move the graph focus line automatically
                    if (viewModel.RealtimeEnabled)
                    {
                        // adjust overlay position
                        List<ChartDataPoint> data = (List<ChartDataPoint>)this.chart.Series[this.graphFocusLineComboBox.SelectedIndex].ItemsSource;

                        if (data != null)
                        {
                            // The index reduces to data[Y], which picks the point of the selected
                            // series at the current row.
                            var tmpX = Convert.ToDouble(data[MatrixSize - (MatrixSize - Y)].X);

                            // Adjust the pointer position to the selected cell RPM                            
                            if (((List<ChartDataPoint>)this.chart.Series[9].ItemsSource)[0].X != tmpX)
                            {
                                // The overlay is rebuilt only when its first point's X differs
                                // from tmpX, so a steady reading does not reassign the series.
                                List<ChartDataPoint> adjustmentOverlayData = new List<ChartDataPoint>();

                                // FindLast returns the last point with X at or below tmpX. It
                                // reads the series selected before this call changes the combo
                                // box.
                                ChartDataPoint tmpDataPoint = data.FindLast(p => p.X <= tmpX);
                                // The overlay line spans the full range of the main chart's second
                                // axis.
                                adjustmentOverlayData.Add(new ChartDataPoint((double)tmpDataPoint.X, ((NumericYAxis)this.chart.Axes[1]).MinimumValue));
                                adjustmentOverlayData.Add(new ChartDataPoint((double)tmpDataPoint.X, ((NumericYAxis)this.chart.Axes[1]).MaximumValue));

                                Device.BeginInvokeOnMainThread(() => { this.chart.Series[9].ItemsSource = adjustmentOverlayData; });
 
                            }
                        }

                        // Only when the column has changed is the combo box moved to the clamped
                        // 0-based column, and that change is queued to the main thread.
                        if (graphFocusLineComboBox.SelectedIndex != matrixColIndex - 1)
                        {
                            Device.BeginInvokeOnMainThread(() => { graphFocusLineComboBox.SelectedIndex = matrixColIndex - 1; });
                        }
                    }
                }
            }
            catch(Exception ex) {
                // Errors are reported to App Center and not rethrown, so a failing update just
                // skips that reading.
                Crashes.TrackError(ex);
            }
        }

        /// toggle real time updates ///
        void realtimeEnabled_Tapped(object sender, EventArgs e)
        {
            try
            {
                var viewModel = (BaseViewModel)BindingContext;

                // The image colour is the toggle state, so any colour other than Transparent is
                // treated as on.
                if (realtimeEnabledImage.BackgroundColor == Color.Transparent)
                {
                    realtimeEnabledImage.BackgroundColor = Color.LimeGreen;
                    viewModel.RealtimeEnabled = true;
                    // The combo box is disabled while real-time mode is on, so the live column
                    // drives the selection.
                    graphFocusLineComboBox.IsEnabled = !viewModel.RealtimeEnabled;

                    // disable showing all graph lines
                    viewModel.ShowAllGraphLines = false;
                    // Clearing the show-all highlight keeps the icon in line with
                    // ShowAllGraphLines being false.
                    showHideImage.BackgroundColor = Color.Transparent;

                    // The graph is rebound after the flags change so it reflects the single-line
                    // view.
                    BindDataGraph();
                }
                else
                {
                    realtimeEnabledImage.BackgroundColor = Color.Transparent;
                    viewModel.RealtimeEnabled = false;
                    // Turning real-time off hands focus-line selection back to the user.
                    graphFocusLineComboBox.IsEnabled = !viewModel.RealtimeEnabled;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
    }
}
