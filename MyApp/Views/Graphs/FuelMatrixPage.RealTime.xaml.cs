/*
 * Handles live engine readings and the realtime toggle for the fuel matrix page. The ratio spinner
 * writes the injector ratio into the shared setup table in App.SharedConnectedDevice and sends it
 * as one byte through ThreePartWriteCallback. SetRealTimeValues turns the bound model's RPM and a
 * map/TPS reading into a matrix cell. It then recenters a small pointer chart on that cell, draws
 * a crosshair and marker there, and turns the chart yellow when the reading hits the cell center
 * exactly. In realtime mode it also moves an overlay line and the focus-line picker on the main
 * chart, and realtimeEnabled_Tapped switches that mode through model.RealtimeEnabled. Every
 * handler reports exceptions to App Center and swallows them instead of letting them escape.
 */
using System;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using MyApp.ViewModels;
using MyApp.Models;
using Infragistics.XamarinForms.Controls.Charts;
using System.Collections.Generic;
using Xamarin.Forms;

namespace MyApp.Views.Graphs
{

    public partial class FuelMatrixPage : ContentPage
    {

        /// <summary>
        /// Runs on each spinner change, but only writes once loadCompleted is set, so values pushed
        /// into the control while the page loads are not sent back to the device. The value goes
        /// into the shared setup table first and is then sent with the two fixed leading arguments
        /// shown.
        /// </summary>
        private void fuelRatioNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                if (loadCompleted && loadCompleted == true)
                {
                    // Convert.ToInt32 on the spinner's double rounds to the nearest integer, with
                    // halves going to the even neighbour, so 2.5 becomes 2 and 3.5 becomes 4.
                    App.SharedConnectedDevice.SetupTableData.InjectorRatio = Convert.ToInt32(fuelRatioNumericUpDown.Value);
                    // Convert.ToByte throws OverflowException for values outside 0 to 255. By then
                    // the setup table already holds the new ratio, and the exception goes to the
                    // catch below, so nothing is sent.
                    ThreePartWriteCallback(0xE6, 0x3, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.InjectorRatio));
                }
            }
            catch (Exception ex)
            {
                // Failures are reported to App Center and swallowed, so a bad value does not
                // escape the handler.
                Crashes.TrackError(ex);
            }
        }

        public void SetRealTimeValues(int rpmFull, int mapTPSValue)
        {
            // Everything below touches chart axes, series and pickers, so the whole body is posted
            // to the main thread and the method can be called from any thread.
            Device.BeginInvokeOnMainThread(() =>
            {
            try
            {
                // A resolution below 1 skips the whole update, which also keeps the divisions
                // below from dividing by zero.
                if (App.SharedConnectedDevice.SetupTableData.FuelMatrixRPMResolution >= 1)
                {
                    BaseViewModel model = (BaseViewModel)BindingContext;

                    int matrixRow = 0;
                    int matrixCol = 0;

                    // Index 0 uses eight TPS bands and cells twice the resolution wide, the same
                    // doubling the MatrixSize == 8 branch uses below. Any other index uses sixteen
                    // bands at the plain resolution.
                    if (matrixSizeComboBox.SelectedIndex == 0)
                    {
                        // The row is RPM divided by the cell width in RPM, rounded on decimal with
                        // halves to even. Example: resolution 5 gives 1000 RPM per row, so RPMFull
                        // 3250 gives 3.25, row 3, while 3500 gives 3.5, which rounds to row 4.
                        matrixRow = Convert.ToInt32(Math.Round(Convert.ToDecimal(model.RPMFull) / (App.SharedConnectedDevice.SetupTableData.FuelMatrixRPMResolution * 2 * 100)));

                        // Eight bands 34 wide with a half-width first band: 0 to 17 is column 0,
                        // 18 to 51 is column 1, and so on up to 222 to 255 as column 7. Negative
                        // values land in column 0, and values above 255 match no branch and keep
                        // column 0.
                        if (mapTPSValue <= 17)
                        {
                            matrixCol = 0;
                        }
                        else if (mapTPSValue <= 51)
                        {
                            matrixCol = 1;
                        }
                        else if (mapTPSValue <= 85)
                        {
                            matrixCol = 2;
                        }
                        else if (mapTPSValue <= 119)
                        {
                            matrixCol = 3;
                        }
                        else if (mapTPSValue <= 153)
                        {
                            matrixCol = 4;
                        }
                        else if (mapTPSValue <= 187)
                        {
                            matrixCol = 5;
                        }
                        else if (mapTPSValue <= 221)
                        {
                            matrixCol = 6;
                        }
                        else if (mapTPSValue <= 255)
                        {
                            matrixCol = 7;
                        }
                    }
                    else
                    {
                        // The same rounding at the plain resolution: resolution 5 gives 500 RPM
                        // per row, so 3250 gives 6.5, which rounds to the even row 6.
                        matrixRow = Convert.ToInt32(Math.Round(Convert.ToDecimal(model.RPMFull) / (App.SharedConnectedDevice.SetupTableData.FuelMatrixRPMResolution * 100)));

                        // Sixteen bands 17 wide with a half-width first band: 0 to 9 is column 0,
                        // 10 to 26 is column 1, and so on up to 248 to 264 as column 15. Negative
                        // values land in column 0, and anything above 264 also keeps column 0.
                        if (mapTPSValue <= 9)
                        {
                            matrixCol = 0;
                        }
                        else if (mapTPSValue <= 26)
                        {
                            matrixCol = 1;
                        }
                        else if (mapTPSValue <= 43)
                        {
                            matrixCol = 2;
                        }
                        else if (mapTPSValue <= 60)
                        {
                            matrixCol = 3;
                        }
                        else if (mapTPSValue <= 77)
                        {
                            matrixCol = 4;
                        }
                        else if (mapTPSValue <= 94)
                        {
                            matrixCol = 5;
                        }
                        else if (mapTPSValue <= 111)
                        {
                            matrixCol = 6;
                        }
                        else if (mapTPSValue <= 128)
                        {
                            matrixCol = 7;
                        }
                        else if (mapTPSValue <= 145)
                        {
                            matrixCol = 8;
                        }
                        else if (mapTPSValue <= 162)
                        {
                            matrixCol = 9;
                        }
                        else if (mapTPSValue <= 179)
                        {
                            matrixCol = 10;
                        }
                        else if (mapTPSValue <= 196)
                        {
                            matrixCol = 11;
                        }
                        else if (mapTPSValue <= 213)
                        {
                            matrixCol = 12;
                        }
                        else if (mapTPSValue <= 230)
                        {
                            matrixCol = 13;
                        }
                        else if (mapTPSValue <= 247)
                        {
                            matrixCol = 14;
                        }
                        else if (mapTPSValue <= 264)
                        {
                            matrixCol = 15;
                        }
                    }

                    // Clamps the row to the last line the matrix has and makes it one-based. It
                    // later picks the focus line, so it follows RPM rather than TPS. Example:
                    // MatrixSize 16 and row 20 give 16, which selects picker index 15.
                    int matrixColIndex = (matrixRow > MatrixSize - 1 ? MatrixSize - 1 : matrixRow) + 1;

                    // These hold the center of the current cell in chart units and become the
                    // single marker point. They stay 0 when no branch below sets them.
                    int tpsAxisMinVal = 0;
                    int rpmAxisMinVal = 0;

                    // With an interval of 1, the window half-width below is just half the cell
                    // width, rounded up.
                    matrixPointerGraphXAxis.Interval = 1;

                    // The X window is centered on row times the cell width, which is RPMFull/100
                    // rounded to the cell, and spans about one cell. Example: resolution 5 and row
                    // 3 give center 30 with half-width 5, so the axis runs 25 to 35.
                    if (MatrixSize == 8)
                    {
                        rpmAxisMinVal = matrixRow * (App.SharedConnectedDevice.SetupTableData.FuelMatrixRPMResolution * 2);
                        matrixPointerGraphXAxis.MinimumValue = (matrixRow * (App.SharedConnectedDevice.SetupTableData.FuelMatrixRPMResolution * 2)) - matrixPointerGraphXAxis.Interval * Convert.ToInt32(Math.Ceiling(Convert.ToDecimal((App.SharedConnectedDevice.SetupTableData.FuelMatrixRPMResolution * 2)) / 2));
                        matrixPointerGraphXAxis.MaximumValue = (matrixRow * (App.SharedConnectedDevice.SetupTableData.FuelMatrixRPMResolution * 2)) + matrixPointerGraphXAxis.Interval * Convert.ToInt32(Math.Ceiling(Convert.ToDecimal((App.SharedConnectedDevice.SetupTableData.FuelMatrixRPMResolution * 2)) / 2));
                    }
                    else
                    {
                        // Plain-resolution cells: resolution 5 and row 6 give center 30 with
                        // half-width ceil(2.5) = 3, so 27 to 33. An odd resolution makes the
                        // window one unit wider than a cell.
                        rpmAxisMinVal = matrixRow * App.SharedConnectedDevice.SetupTableData.FuelMatrixRPMResolution;
                        matrixPointerGraphXAxis.MinimumValue = (matrixRow * App.SharedConnectedDevice.SetupTableData.FuelMatrixRPMResolution) - matrixPointerGraphXAxis.Interval * Convert.ToInt32(Math.Ceiling(Convert.ToDecimal(App.SharedConnectedDevice.SetupTableData.FuelMatrixRPMResolution) / 2));
                        matrixPointerGraphXAxis.MaximumValue = (matrixRow * App.SharedConnectedDevice.SetupTableData.FuelMatrixRPMResolution) + matrixPointerGraphXAxis.Interval * Convert.ToInt32(Math.Ceiling(Convert.ToDecimal(App.SharedConnectedDevice.SetupTableData.FuelMatrixRPMResolution) / 2));
                    }

                    // The Y window runs from the previous band's upper edge to this band's upper
                    // edge, and the center is 17 times the column. Example: 50 falls in 44 to 60,
                    // giving window 43 to 60 and center 51. The first band is mirrored around 0 so
                    // that its center 0 sits mid-window. A value above 264, or a MatrixSize other
                    // than 8 or 16, leaves the axis unchanged and the center at 0.
                    if (MatrixSize == 16)
                    {
                        if (mapTPSValue <= 9)
                        {
                            matrixPointerGraphYAxis.MinimumValue = -9;
                            tpsAxisMinVal = 0;
                            matrixPointerGraphYAxis.MaximumValue = 9;
                        }
                        else if (mapTPSValue >= 10 && mapTPSValue <= 26)
                        {
                            matrixPointerGraphYAxis.MinimumValue = 9;
                            tpsAxisMinVal = 17;
                            matrixPointerGraphYAxis.MaximumValue = 26;
                        }
                        else if (mapTPSValue >= 27 && mapTPSValue <= 43)
                        {
                            matrixPointerGraphYAxis.MinimumValue = 26;
                            tpsAxisMinVal = 34;
                            matrixPointerGraphYAxis.MaximumValue = 43;
                        }
                        else if (mapTPSValue >= 44 && mapTPSValue <= 60)
                        {
                            matrixPointerGraphYAxis.MinimumValue = 43;
                            tpsAxisMinVal = 51;
                            matrixPointerGraphYAxis.MaximumValue = 60;
                        }
                        else if (mapTPSValue >= 61 && mapTPSValue <= 77)
                        {
                            matrixPointerGraphYAxis.MinimumValue = 60;
                            tpsAxisMinVal = 68;
                            matrixPointerGraphYAxis.MaximumValue = 77;
                        }
                        else if (mapTPSValue >= 78 && mapTPSValue <= 94)
                        {
                            matrixPointerGraphYAxis.MinimumValue = 77;
                            tpsAxisMinVal = 85;
                            matrixPointerGraphYAxis.MaximumValue = 94;
                        }
                        else if (mapTPSValue >= 95 && mapTPSValue <= 111)
                        {
                            matrixPointerGraphYAxis.MinimumValue = 94;
                            tpsAxisMinVal = 102;
                            matrixPointerGraphYAxis.MaximumValue = 111;
                        }
                        else if (mapTPSValue >= 112 && mapTPSValue <= 128)
                        {
                            matrixPointerGraphYAxis.MinimumValue = 111;
                            tpsAxisMinVal = 119;
                            matrixPointerGraphYAxis.MaximumValue = 128;
                        }
                        else if (mapTPSValue >= 129 && mapTPSValue <= 145)
                        {
                            matrixPointerGraphYAxis.MinimumValue = 128;
                            tpsAxisMinVal = 136;
                            matrixPointerGraphYAxis.MaximumValue = 145;
                        }
                        else if (mapTPSValue >= 146 && mapTPSValue <= 162)
                        {
                            matrixPointerGraphYAxis.MinimumValue = 145;
                            tpsAxisMinVal = 153;
                            matrixPointerGraphYAxis.MaximumValue = 162;
                        }
                        else if (mapTPSValue >= 163 && mapTPSValue <= 179)
                        {
                            matrixPointerGraphYAxis.MinimumValue = 162;
                            tpsAxisMinVal = 170;
                            matrixPointerGraphYAxis.MaximumValue = 179;
                        }
                        else if (mapTPSValue >= 180 && mapTPSValue <= 196)
                        {
                            matrixPointerGraphYAxis.MinimumValue = 179;
                            tpsAxisMinVal = 187;
                            matrixPointerGraphYAxis.MaximumValue = 196;
                        }
                        else if (mapTPSValue >= 197 && mapTPSValue <= 213)
                        {
                            matrixPointerGraphYAxis.MinimumValue = 196;
                            tpsAxisMinVal = 204;
                            matrixPointerGraphYAxis.MaximumValue = 213;
                        }
                        else if (mapTPSValue >= 214 && mapTPSValue <= 230)
                        {
                            matrixPointerGraphYAxis.MinimumValue = 213;
                            tpsAxisMinVal = 221;
                            matrixPointerGraphYAxis.MaximumValue = 230;
                        }
                        else if (mapTPSValue >= 231 && mapTPSValue <= 247)
                        {
                            matrixPointerGraphYAxis.MinimumValue = 230;
                            tpsAxisMinVal = 238;
                            matrixPointerGraphYAxis.MaximumValue = 247;
                        }
                        else if (mapTPSValue >= 248 && mapTPSValue <= 264)
                        {
                            matrixPointerGraphYAxis.MinimumValue = 247;
                            tpsAxisMinVal = 255;
                            matrixPointerGraphYAxis.MaximumValue = 264;
                        }
                    }
                    else if (MatrixSize == 8)
                    {
                        // The eight-band version in 34-unit steps: 100 falls in 86 to 119, giving
                        // window 85 to 119 and center 102. Values above 255 change nothing.
                        if (mapTPSValue <= 17)
                        {
                            matrixPointerGraphYAxis.MinimumValue = -17;
                            tpsAxisMinVal = 0;
                            matrixPointerGraphYAxis.MaximumValue = 17;
                        }
                        else if (mapTPSValue >= 18 && mapTPSValue <= 51)
                        {
                            matrixPointerGraphYAxis.MinimumValue = 17;
                            tpsAxisMinVal = 34;
                            matrixPointerGraphYAxis.MaximumValue = 51;
                        }
                        else if (mapTPSValue >= 52 && mapTPSValue <= 85)
                        {
                            matrixPointerGraphYAxis.MinimumValue = 51;
                            tpsAxisMinVal = 68;
                            matrixPointerGraphYAxis.MaximumValue = 85;
                        }
                        else if (mapTPSValue >= 86 && mapTPSValue <= 119)
                        {
                            matrixPointerGraphYAxis.MinimumValue = 85;
                            tpsAxisMinVal = 102;
                            matrixPointerGraphYAxis.MaximumValue = 119;
                        }
                        else if (mapTPSValue >= 120 && mapTPSValue <= 153)
                        {
                            matrixPointerGraphYAxis.MinimumValue = 119;
                            tpsAxisMinVal = 136;
                            matrixPointerGraphYAxis.MaximumValue = 153;
                        }
                        else if (mapTPSValue >= 154 && mapTPSValue <= 187)
                        {
                            matrixPointerGraphYAxis.MinimumValue = 153;
                            tpsAxisMinVal = 170;
                            matrixPointerGraphYAxis.MaximumValue = 187;
                        }
                        else if (mapTPSValue >= 188 && mapTPSValue <= 221)
                        {
                            matrixPointerGraphYAxis.MinimumValue = 187;
                            tpsAxisMinVal = 204;
                            matrixPointerGraphYAxis.MaximumValue = 221;
                        }
                        else if (mapTPSValue >= 222 && mapTPSValue <= 255)
                        {
                            matrixPointerGraphYAxis.MinimumValue = 221;
                            tpsAxisMinVal = 238;
                            matrixPointerGraphYAxis.MaximumValue = 255;
                        }
                    }

                    // A vertical line at the model's RPM spanning the whole Y window, forming the
                    // RPM half of the crosshair.
                    List<ChartDataPoint> dpX = new List<ChartDataPoint>();
                    dpX.Add(new ChartDataPoint(model.RPM, matrixPointerGraphYAxis.MinimumValue));
                    dpX.Add(new ChartDataPoint(model.RPM, matrixPointerGraphYAxis.MaximumValue));
                    // The nested BeginInvokeOnMainThread posts the assignment as a later
                    // main-thread callback instead of running it inline. Each call builds new
                    // lists, so a queued assignment never sees a list that a later call changes.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        ((XamDataChart)matrixPointerChart).Series[2].ItemsSource = dpX;
                    });

                    // A horizontal line at the live TPS value across the X window, forming the
                    // other half of the crosshair.
                    List<ChartDataPoint> dpY = new List<ChartDataPoint>();
                    dpY.Add(new ChartDataPoint(matrixPointerGraphXAxis.MinimumValue, mapTPSValue));
                    dpY.Add(new ChartDataPoint(matrixPointerGraphXAxis.MaximumValue, mapTPSValue));
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        ((XamDataChart)matrixPointerChart).Series[1].ItemsSource = dpY;
                    });

                    // A single point at the cell center computed above, marking the cell the
                    // readings fall in.
                    List<ChartDataPoint> dp = new List<ChartDataPoint>();
                    dp.Add(new ChartDataPoint(rpmAxisMinVal, tpsAxisMinVal));
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        ((XamDataChart)matrixPointerChart).Series[0].ItemsSource = dp;
                    });

                    // The chart turns yellow only when the readings sit exactly on the cell
                    // center. For example, with MatrixSize 8 that needs TPS 34 and model.RPM equal
                    // to row times twice the resolution. Any other reading sets it back to
                    // transparent.
                    if (mapTPSValue == ((List<ChartDataPoint>)dp)[0].Y && model.RPM == ((List<ChartDataPoint>)dp)[0].X)
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            // The color is only assigned when it differs, so repeated updates do
                            // not set the same value again.
                            if (((XamDataChart)matrixPointerChart).BackgroundColor != Color.Yellow)
                            {
                                ((XamDataChart)matrixPointerChart).BackgroundColor = Color.Yellow;
                            }
                        });
                    }
                    else
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            if (((XamDataChart)matrixPointerChart).BackgroundColor != Color.Transparent)
                            {
                                ((XamDataChart)matrixPointerChart).BackgroundColor = Color.Transparent;
                            }
                        });
                    }

                    // In realtime mode the main chart follows the readings: its overlay line moves
                    // to the current TPS column and the focus picker moves to the current row.
                    if (model.RealtimeEnabled)
                    {
                        // The series shown for the current focus line. Because the picker change
                        // below is only queued, this uses the line selected before this call.
                        List<ChartDataPoint> dataX = ((List<ChartDataPoint>)((XamDataChart)chart).Series[graphFocusLineComboBox.SelectedIndex].ItemsSource);
                        if (dataX != null)
                        {
                            // The index reduces to matrixCol, so this is the X of the point in the
                            // focus line that matches the TPS column. An index past the end throws
                            // and ends in the catch.
                            double xValue = Convert.ToDouble(dataX[MatrixSize - (MatrixSize - matrixCol)].X);
                            List<ChartDataPoint> overlayData = (List<ChartDataPoint>)((XamDataChart)chart).Series[16].ItemsSource;
                            // Series 16 is replaced only when its first point is not already at
                            // this X, so a steady reading does not rebuild it. An empty or missing
                            // overlay list throws into the catch.
                            if (overlayData[0].X != xValue)
                            {
                                List<ChartDataPoint> adjustmentOverlayData = new List<ChartDataPoint>();
                                // Takes the last point whose X is at or below xValue. The point at
                                // matrixCol itself qualifies, so one is always found.
                                ChartDataPoint prevPoint = dataX.FindLast(p => p.X <= xValue);
                                // The overlay runs from the bottom to the top of the main chart's
                                // second axis, drawing a full-height marker.
                                adjustmentOverlayData.Add(new ChartDataPoint(prevPoint.X, ((NumericYAxis)((XamDataChart)chart).Axes[1]).MinimumValue));
                                adjustmentOverlayData.Add(new ChartDataPoint(prevPoint.X, ((NumericYAxis)((XamDataChart)chart).Axes[1]).MaximumValue));
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    ((XamDataChart)chart).Series[16].ItemsSource = adjustmentOverlayData;
                                });
                            }
                        }
                        // The picker is reselected only when the clamped row differs from the
                        // current selection, so a steady RPM leaves it alone.
                        if (((Picker)graphFocusLineComboBox).SelectedIndex != matrixColIndex - 1)
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                ((Picker)graphFocusLineComboBox).SelectedIndex = matrixColIndex - 1;
                            });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure ends this update early. It is reported, and the next call starts
                // over from scratch.
                Crashes.TrackError(ex);
            }
            });
        }

        /// <summary>
        /// Toggles realtime mode, using the image's background as the on/off state. Only
        /// Transparent counts as off, so any other color is treated as on and the next tap turns it
        /// off.
        /// </summary>
        private void realtimeEnabled_Tapped(object sender, EventArgs e)
        {
            try
            {
                BaseViewModel model = (BaseViewModel)BindingContext;
                if (((Image)realtimeEnabledImage).BackgroundColor == Color.Transparent)
                {
                    ((Image)realtimeEnabledImage).BackgroundColor = Color.LimeGreen;
                    // SetRealTimeValues reads this flag on every update to decide whether to drive
                    // the main chart; the focus picker is disabled and the tune buttons hidden
                    // while it is set.
                    model.RealtimeEnabled = true;
                    ((VisualElement)graphFocusLineComboBox).IsEnabled = !model.RealtimeEnabled;
                    ((VisualElement)tuneLeftButton).IsVisible = !model.RealtimeEnabled;
                    ((VisualElement)tuneRightButton).IsVisible = !model.RealtimeEnabled;
                    // Turning realtime on also turns off the show-all view and clears its
                    // indicator. BindDataGraph is called only after these flags change, so it sees
                    // the new values.
                    model.ShowAllGraphLines = false;
                    ((Image)showHideImage).BackgroundColor = Color.Transparent;
                    BindDataGraph();
                }
                else
                {
                    ((Image)realtimeEnabledImage).BackgroundColor = Color.Transparent;
                    // Turning realtime off only restores the picker and tune buttons. The show-all
                    // setting stays off and BindDataGraph is not called.
                    model.RealtimeEnabled = false;
                    ((VisualElement)graphFocusLineComboBox).IsEnabled = !model.RealtimeEnabled;
                    ((VisualElement)tuneLeftButton).IsVisible = !model.RealtimeEnabled;
                    ((VisualElement)tuneRightButton).IsVisible = !model.RealtimeEnabled;
                }
            }
            catch (Exception ex)
            {
                // Errors, including a BindingContext that is not a BaseViewModel, are reported and
                // swallowed.
                Crashes.TrackError(ex);
            }
        }
    }

}
