/*
 * Moves a pointer over the intake cam matrix chart as live RPM and mapTPSValue readings arrive,
 * and lets the user switch that live mode on and off. SetRealTimeValues maps the readings to a
 * matrix cell and redraws a crosshair and cell marker on matrixPointerChart. In realtime mode it
 * also moves a vertical line on the main chart and selects the matching graph line in
 * graphFocusLineComboBox. realtimeEnabled_Tapped flips the view model's RealtimeEnabled flag,
 * which gates that last step, and locks the combo box so the live data drives the selection. Both
 * methods report any exception to App Center and swallow it.
 */
using Microsoft.AppCenter.Crashes;
using MyApp.ViewModels;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Infragistics.XamarinForms.Controls.Charts;
using NumericYAxis = Infragistics.XamarinForms.Controls.Charts.NumericYAxis;
using MyApp.Models;

namespace MyApp.Views.Graphs;

public partial class CamIntakeMatrixPage : ContentPage
{
        public void SetRealTimeValues(int rpmFull, int mapTPSValue)
        {
            try
            {
                // A resolution below 1 skips the whole update, which also keeps the divisor below
                // from being zero.
                if (App.SharedConnectedDevice.SetupTableData.CamIntakeRPMResolution >= 1)
                {
                    BaseViewModel viewModel = ((BaseViewModel)this.BindingContext);
                    // matrixIndex comes from viewModel.RPMFull divided by resolution × 200,
                    // rounded with Math.Round's default to-even rule; e.g. RPMFull 3000 with
                    // resolution 5 gives 3000 / 1000 = 3.
                    int matrixIndex = 0;
                    int matrixRowsIndex = 0;

                    // Determine row/column of the X-axis
                    matrixIndex = Convert.ToInt32(Math.Round((Convert.ToDecimal(viewModel.RPMFull) / ((App.SharedConnectedDevice.SetupTableData.CamIntakeRPMResolution * 2) * 100))));
                    // mapTPSValue falls into nine rows 32 wide, centred on multiples of 32: up to
                    // 16 is row 0, 17–48 is row 1, and so on up to 241–272 as row 8. A value above
                    // 272 matches no branch and keeps row 0.
                    if (mapTPSValue <= 16)
                    {
                        matrixRowsIndex = 0;
                    }
                    else if (mapTPSValue <= 48)
                    {
                        matrixRowsIndex = 1;
                    }
                    else if (mapTPSValue <= 80)
                    {
                        matrixRowsIndex = 2;
                    }
                    else if (mapTPSValue <= 112)
                    {
                        matrixRowsIndex = 3;
                    }
                    else if (mapTPSValue <= 144)
                    {
                        matrixRowsIndex = 4;
                    }
                    else if (mapTPSValue <= 176)
                    {
                        matrixRowsIndex = 5;
                    }
                    else if (mapTPSValue <= 208)
                    {
                        matrixRowsIndex = 6;
                    }
                    else if (mapTPSValue <= 240)
                    {
                        matrixRowsIndex = 7;
                    }
                    else if (mapTPSValue <= 272)
                    {
                        matrixRowsIndex = 8;
                    }
                    // Clamps the column to the last matrix column and makes it 1-based, so a
                    // matrixIndex beyond MatrixSize - 1 becomes MatrixSize. The combo box later
                    // uses matrixColIndex - 1.
                    int matrixColIndex = (matrixIndex > (MatrixSize - 1) ? (MatrixSize - 1) : matrixIndex) + 1;

                    // Convert Index to Actual Value - Determine X and Y axis
                    int ValueY = 0;
                    int ValueX = 0;
                    matrixPointerGraphXAxis.Interval = 1;
                    // The X window is centred on ValueX = matrixIndex × resolution, with
                    // half-width ceil(resolution / 2); e.g. index 3 and resolution 5 give ValueX
                    // 15 and a range of 12 to 18.
                    ValueX = matrixIndex * App.SharedConnectedDevice.SetupTableData.CamIntakeRPMResolution;
                    matrixPointerGraphXAxis.MinimumValue = (matrixIndex * App.SharedConnectedDevice.SetupTableData.CamIntakeRPMResolution) - matrixPointerGraphXAxis.Interval * Convert.ToInt32((Math.Ceiling(Convert.ToDecimal(App.SharedConnectedDevice.SetupTableData.CamIntakeRPMResolution) / 2)));
                    matrixPointerGraphXAxis.MaximumValue = (matrixIndex * App.SharedConnectedDevice.SetupTableData.CamIntakeRPMResolution) + matrixPointerGraphXAxis.Interval * Convert.ToInt32((Math.Ceiling(Convert.ToDecimal(App.SharedConnectedDevice.SetupTableData.CamIntakeRPMResolution) / 2)));
                    // Each band sets a Y window of ±16 around its centre ValueY. Above 272 no
                    // branch runs, so the Y axis keeps its previous range and ValueY stays 0.
                    if (mapTPSValue <= 16)
                    {
                        matrixPointerGraphYAxis.MinimumValue = -16;
                        ValueY = 0;
                        matrixPointerGraphYAxis.MaximumValue = 16;
                    }
                    else if (mapTPSValue >= 17 && mapTPSValue <= 48)
                    {
                        matrixPointerGraphYAxis.MinimumValue = 16;
                        ValueY = 32;
                        matrixPointerGraphYAxis.MaximumValue = 48;
                    }
                    else if (mapTPSValue >= 49 && mapTPSValue <= 80)
                    {
                        matrixPointerGraphYAxis.MinimumValue = 48;
                        ValueY = 64;
                        matrixPointerGraphYAxis.MaximumValue = 80;
                    }
                    else if (mapTPSValue >= 81 && mapTPSValue <= 112)
                    {
                        matrixPointerGraphYAxis.MinimumValue = 80;
                        ValueY = 96;
                        matrixPointerGraphYAxis.MaximumValue = 112;
                    }
                    else if (mapTPSValue >= 113 && mapTPSValue <= 144)
                    {
                        matrixPointerGraphYAxis.MinimumValue = 112;
                        ValueY = 128;
                        matrixPointerGraphYAxis.MaximumValue = 144;
                    }
                    else if (mapTPSValue >= 145 && mapTPSValue <= 176)
                    {
                        matrixPointerGraphYAxis.MinimumValue = 144;
                        ValueY = 160;
                        matrixPointerGraphYAxis.MaximumValue = 176;
                    }
                    else if (mapTPSValue >= 177 && mapTPSValue <= 208)
                    {
                        matrixPointerGraphYAxis.MinimumValue = 176;
                        ValueY = 192;
                        matrixPointerGraphYAxis.MaximumValue = 208;
                    }
                    else if (mapTPSValue >= 209 && mapTPSValue <= 240)
                    {
                        matrixPointerGraphYAxis.MinimumValue = 208;
                        ValueY = 224;
                        matrixPointerGraphYAxis.MaximumValue = 240;
                    }
                    else if (mapTPSValue >= 241 && mapTPSValue <= 272)
                    {
                        matrixPointerGraphYAxis.MinimumValue = 240;
                        ValueY = 256;
                        matrixPointerGraphYAxis.MaximumValue = 272;
                    }

                    // Vertical crosshair at the live RPM spanning the Y window, drawn by series 2.
                    // The lists are built here, and only the ItemsSource assignment is posted to
                    // the main thread.
                    List<MyApp.Models.ChartDataPoint> dpY = new List<MyApp.Models.ChartDataPoint>
                    {
                        new MyApp.Models.ChartDataPoint(viewModel.RPM, matrixPointerGraphYAxis.MinimumValue),
                        new MyApp.Models.ChartDataPoint(viewModel.RPM, matrixPointerGraphYAxis.MaximumValue)
                    };
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        matrixPointerChart.Series[2].ItemsSource = dpY;
                    });

                    // Horizontal crosshair at the live mapTPSValue across the X window, drawn by
                    // series 1.
                    List<MyApp.Models.ChartDataPoint> dpX = new List<MyApp.Models.ChartDataPoint>
                    {
                        new MyApp.Models.ChartDataPoint(matrixPointerGraphXAxis.MinimumValue, mapTPSValue),
                        new MyApp.Models.ChartDataPoint(matrixPointerGraphXAxis.MaximumValue, mapTPSValue)
                    };
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        matrixPointerChart.Series[1].ItemsSource = dpX;
                    });

                    // Single marker at the cell's nominal X and Y, drawn by series 0.
                    List<MyApp.Models.ChartDataPoint> dp = new List<MyApp.Models.ChartDataPoint>
                    {
                            new MyApp.Models.ChartDataPoint(ValueX, ValueY)
                    };
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        matrixPointerChart.Series[0].ItemsSource = dp;
                    });


                    // The chart turns yellow only when the live readings hit the cell's nominal
                    // values exactly, with viewModel.RPM equal to ValueX and mapTPSValue equal to
                    // ValueY. The colour checks inside avoid reassigning an unchanged background.
                    if ((mapTPSValue == dp[0].Y) && ((viewModel.RPM == dp[0].X)))
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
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

                    // The main chart follows the live values only in realtime mode.
                    if (viewModel.RealtimeEnabled)
                    {
                        // itemSrc is the data of the graph line currently chosen in the combo box.
                        // A source that is not this list type throws, and the exception is caught
                        // below.
                        List<MyApp.Models.ChartDataPoint> itemSrc = (List<MyApp.Models.ChartDataPoint>)chart.Series[graphFocusLineComboBox.SelectedIndex].ItemsSource;

                        if (itemSrc != null)
                        {
                            // The index simplifies to matrixRowsIndex, so nextX is the X of that
                            // row's point in the selected line.
                            double nextX = Convert.ToDouble(itemSrc[(MatrixSize) - ((MatrixSize) - matrixRowsIndex)].X);

                            // Series 9 is redrawn only when its first point's X differs from
                            // nextX, so repeated readings in the same row keep its current source.
                            if (((List<MyApp.Models.ChartDataPoint>)chart.Series[9].ItemsSource)[0].X != nextX)
                            {
                                List<MyApp.Models.ChartDataPoint> data2 = new List<MyApp.Models.ChartDataPoint>();
                                // FindLast returns the last point whose X is at most nextX. The
                                // row point itself qualifies, so a match is always found. The new
                                // line runs vertically through it, from the minimum to the maximum
                                // of the chart's second axis.
                                MyApp.Models.ChartDataPoint point = itemSrc.FindLast(p => p.X <= nextX);
                                data2.Add(new MyApp.Models.ChartDataPoint(point.X, ((NumericYAxis)chart.Axes[1]).MinimumValue));
                                data2.Add(new MyApp.Models.ChartDataPoint(point.X, ((NumericYAxis)chart.Axes[1]).MaximumValue));

                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    chart.Series[9].ItemsSource = data2;
                                });
                            }
                        }

                        // Keeps the combo box on the clamped column. A change here also changes
                        // which line itemSrc reads on the next call.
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
            catch (Exception exc)
            {
                // Errors are reported to App Center Crashes and not rethrown, so a failing reading
                // skips this update without stopping later calls.
                Crashes.TrackError(exc);
            }
        }
    private void realtimeEnabled_Tapped(object sender, EventArgs e)
    {
        try
        {
            BaseViewModel viewModel = ((BaseViewModel)this.BindingContext);

            // The image's background colour holds the on/off state: Transparent means off, and any
            // other colour is treated as on.
            if (realtimeEnabledImage.BackgroundColor == Color.Transparent)
            {
                realtimeEnabledImage.BackgroundColor = Color.LimeGreen;
                viewModel.RealtimeEnabled = true;
                // While realtime is on, the combo box is locked and the tune buttons are hidden,
                // so only SetRealTimeValues moves the selection.
                graphFocusLineComboBox.IsEnabled = !viewModel.RealtimeEnabled;
                tuneLeftButton.IsVisible = !viewModel.RealtimeEnabled;
                tuneRightButton.IsVisible = !viewModel.RealtimeEnabled;
                // Switching on also turns off ShowAllGraphLines and resets its toggle image before
                // BindDataGraph is called.
                viewModel.ShowAllGraphLines = false;
                showHideImage.BackgroundColor = Color.Transparent;

                BindDataGraph();
            }
            else
            {
                // Switching off restores the combo box and tune buttons, but leaves
                // ShowAllGraphLines off and does not call BindDataGraph.
                realtimeEnabledImage.BackgroundColor = Color.Transparent;
                viewModel.RealtimeEnabled = false;
                graphFocusLineComboBox.IsEnabled = !viewModel.RealtimeEnabled;
                tuneLeftButton.IsVisible = !viewModel.RealtimeEnabled;
                tuneRightButton.IsVisible = !viewModel.RealtimeEnabled;
            }
        }
        catch (Exception exc)
        {
            Crashes.TrackError(exc);
        }
    }
}
