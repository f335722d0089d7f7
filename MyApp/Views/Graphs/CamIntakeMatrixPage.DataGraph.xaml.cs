/*
 * Fills an Infragistics chart with the cam intake matrix and handles the page's settings, offline
 * and exit actions, reporting any caught exception to App Center Crashes. BindDataGraph first
 * clears the data series, sets the y axis from MaxCellValue and the x axis from either MaxY or a
 * fixed 0 to 100 scale when IsTpsMatrix is set. It then sorts each MatrixData point into one of
 * nine series by its X value. Depending on showHideImage's background, it shows one chosen series
 * or all nine, then draws a tenth two-point series at the axis minimum. The value-changed handler
 * writes the RPM resolution to the connected device's setup table through ThreePartWriteCallback.
 */
using Infragistics.XamarinForms.Controls.Charts;
using Microsoft.AppCenter.Crashes;
using MyApp.Models;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace MyApp.Views.Graphs
{
    public partial class CamIntakeMatrixPage : ContentPage
    {
        /// <summary>
        /// Rebuilds the chart's series from the current MatrixData and axis settings, so it must
        /// run after MatrixData, MaxCellValue, MaxY and MatrixSize hold their new values; it does
        /// nothing at all when MatrixData is null.
        /// </summary>
        public void BindDataGraph()
        {
            try
            {
                if (MatrixData != null)
                {
                    List<ChartDataPoint> DataSeries0 = new List<ChartDataPoint>();
                    List<ChartDataPoint> DataSeries1 = new List<ChartDataPoint>();
                    List<ChartDataPoint> DataSeries2 = new List<ChartDataPoint>();
                    List<ChartDataPoint> DataSeries3 = new List<ChartDataPoint>();
                    List<ChartDataPoint> DataSeries4 = new List<ChartDataPoint>();
                    List<ChartDataPoint> DataSeries5 = new List<ChartDataPoint>();
                    List<ChartDataPoint> DataSeries6 = new List<ChartDataPoint>();
                    List<ChartDataPoint> DataSeries7 = new List<ChartDataPoint>();
                    List<ChartDataPoint> DataSeries8 = new List<ChartDataPoint>();
                    List<ChartDataPoint> DataSeries9;
                    if (chart != null)
                    {
                        // Clearing every series first makes sure that, in single-series mode,
                        // lines from an earlier call do not stay on screen next to the newly
                        // chosen one.
                        chart.Series[0].ItemsSource = null;
                        chart.Series[1].ItemsSource = null;
                        chart.Series[2].ItemsSource = null;
                        chart.Series[3].ItemsSource = null;
                        chart.Series[4].ItemsSource = null;
                        chart.Series[5].ItemsSource = null;
                        chart.Series[6].ItemsSource = null;
                        chart.Series[7].ItemsSource = null;
                        chart.Series[8].ItemsSource = null;

                        // The y axis top is two above the largest cell value: a MaxCellValue of 60
                        // gives interval 5 and maximum 62, while 30 gives interval 2 and maximum
                        // 32.
                        if (MaxCellValue >= 50) { matrixGraphYAxis.Interval = 5; } else { matrixGraphYAxis.Interval = 2; }
                        matrixGraphYAxis.MaximumValue = MaxCellValue + 2;

                        // addition stays 0 here, so the x maximum equals MaxY.
                        double addition = 0;
                        if (!IsTpsMatrix)
                        {
                            matrixGraphXAxis.MaximumValue = Convert.ToDouble(MaxY + addition);
                            // One x step is MaxY split into MatrixSize - 1 gaps, rounded to two
                            // decimals; MaxY 1000 with MatrixSize 7 gives 166.67.
                            matrixGraphXAxis.Interval = Convert.ToDouble(Math.Round((Convert.ToDouble(MaxY) / (MatrixSize - 1)), 2));

                            (chart.Axes[0] as NumericXAxis).MaximumValue = Convert.ToDouble(MaxY + addition);
                            (chart.Axes[0] as NumericXAxis).Interval = Convert.ToDouble(Math.Round((Convert.ToDouble(MaxY) / (MatrixSize - 1)), 2));
                        }
                        else
                        {
                            // The TPS scale is fixed at 0 to 100 with 5 extra units of room;
                            // MatrixSize 9 gives a step of 12.5 and a maximum of 105.
                            matrixGraphXAxis.Interval = Convert.ToDouble(Math.Round((Convert.ToDouble(100) / (MatrixSize - 1)), 2));
                            matrixGraphXAxis.MaximumValue = 105;

                            (chart.Axes[0] as NumericXAxis).MaximumValue = Convert.ToDouble(100 + 5);
                            (chart.Axes[0] as NumericXAxis).Interval = Convert.ToDouble(Math.Round((Convert.ToDouble(100) / (MatrixSize - 1)), 2));
                        }

                        // Each point's x position is its reversed Y column times the step, so Y 0
                        // lands at the right end; with MatrixSize 9 and step 12.5, Y 2 gives (8 -
                        // 2) * 12.5 = 75. Z becomes the plotted value and Index is passed as the
                        // third argument.
                        foreach (var dp in MatrixData)
                        {
                            // X is taken as 1 to 9 and shifted to a series number 0 to 8; points
                            // with any other X fall through the switch and are not plotted.
                            switch (dp.X - 1)
                            {
                                case 0:
                                    DataSeries0.Add(new ChartDataPoint((((MatrixSize - 1) - dp.Y) * matrixGraphXAxis.Interval), dp.Z, dp.Index));
                                    break;

                                case 1:
                                    DataSeries1.Add(new ChartDataPoint((((MatrixSize - 1) - dp.Y) * matrixGraphXAxis.Interval), dp.Z, dp.Index));
                                    break;

                                case 2:
                                    DataSeries2.Add(new ChartDataPoint((((MatrixSize - 1) - dp.Y) * matrixGraphXAxis.Interval), dp.Z, dp.Index));
                                    break;

                                case 3:
                                    DataSeries3.Add(new ChartDataPoint((((MatrixSize - 1) - dp.Y) * matrixGraphXAxis.Interval), dp.Z, dp.Index));
                                    break;

                                case 4:
                                    DataSeries4.Add(new ChartDataPoint((((MatrixSize - 1) - dp.Y) * matrixGraphXAxis.Interval), dp.Z, dp.Index));
                                    break;

                                case 5:
                                    DataSeries5.Add(new ChartDataPoint((((MatrixSize - 1) - dp.Y) * matrixGraphXAxis.Interval), dp.Z, dp.Index));
                                    break;

                                case 6:
                                    DataSeries6.Add(new ChartDataPoint((((MatrixSize - 1) - dp.Y) * matrixGraphXAxis.Interval), dp.Z, dp.Index));
                                    break;

                                case 7:
                                    DataSeries7.Add(new ChartDataPoint((((MatrixSize - 1) - dp.Y) * matrixGraphXAxis.Interval), dp.Z, dp.Index));
                                    break;

                                case 8:
                                    DataSeries8.Add(new ChartDataPoint((((MatrixSize - 1) - dp.Y) * matrixGraphXAxis.Interval), dp.Z, dp.Index));
                                    break;
                            }
                        }

                        // With a transparent background only the series picked in
                        // graphFocusLineComboBox gets data; index 0 and any index outside 1 to 8,
                        // including -1 when nothing is selected, show series 0.
                        if (showHideImage.BackgroundColor == Color.Transparent)
                        {
                            switch (graphFocusLineComboBox.SelectedIndex)
                            {
                                case 1:
                                    chart.Series[1].ItemsSource = DataSeries1;
                                    break;

                                case 2:
                                    chart.Series[2].ItemsSource = DataSeries2;
                                    break;

                                case 3:
                                    chart.Series[3].ItemsSource = DataSeries3;
                                    break;

                                case 4:
                                    chart.Series[4].ItemsSource = DataSeries4;
                                    break;

                                case 5:
                                    chart.Series[5].ItemsSource = DataSeries5;
                                    break;

                                case 6:
                                    chart.Series[6].ItemsSource = DataSeries6;
                                    break;

                                case 7:
                                    chart.Series[7].ItemsSource = DataSeries7;
                                    break;

                                case 8:
                                    chart.Series[8].ItemsSource = DataSeries8;
                                    break;

                                default:
                                    chart.Series[0].ItemsSource = DataSeries0;
                                    break;
                            }
                        }
                        else
                        {
                            // Otherwise all nine lines are shown together.
                            chart.Series[0].ItemsSource = DataSeries0;
                            chart.Series[1].ItemsSource = DataSeries1;
                            chart.Series[2].ItemsSource = DataSeries2;
                            chart.Series[3].ItemsSource = DataSeries3;
                            chart.Series[4].ItemsSource = DataSeries4;
                            chart.Series[5].ItemsSource = DataSeries5;
                            chart.Series[6].ItemsSource = DataSeries6;
                            chart.Series[7].ItemsSource = DataSeries7;
                            chart.Series[8].ItemsSource = DataSeries8;
                        }
                    }

                    // The axis limits are read after they were set above, so this vertical segment
                    // runs from the y minimum to the y maximum at the x axis minimum.
                    DataSeries9 = new List<ChartDataPoint>() { new ChartDataPoint((chart.Axes[0] as NumericXAxis).MinimumValue, (chart.Axes[1] as NumericYAxis).MinimumValue), new ChartDataPoint((chart.Axes[0] as NumericXAxis).MinimumValue, (chart.Axes[1] as NumericYAxis).MaximumValue) }; // line to preload chart area
                    chart.Series[9].ItemsSource = DataSeries9;

                    if (chart != null)
                    {
                        // Moves input focus to the chart once its data has been set.
                        chart.Focus();
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are reported rather than thrown, so a failure midway can leave the series
                // that were cleared above empty until the next call.
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Runs whenever the RPM increment control changes and stores the new resolution in the
        /// shared device's setup table.
        /// </summary>
        private void rpmIncrementNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                // Changes made before loadCompleted is set, such as when the page fills in its
                // controls, are not sent to the device.
                if (loadCompleted)
                {
                    // The control's value is divided by 100 before it is stored, so a control
                    // value of 500 is sent as 5. Convert.ToInt32 rounds to the nearest even
                    // number, and Convert.ToByte throws for results outside 0 to 255, which ends
                    // up in the catch.
                    // Offset 29 is CamIntakeRPMResolution.
                    App.SharedConnectedDevice.SetupTableData.CamIntakeRPMResolution = Convert.ToInt32(rpmIncrementNumericUpDown.Value / 100);
                    // The model value is set before the byte conversion, so if that conversion
                    // throws, the setup table keeps the new value but nothing is written.
                    ThreePartWriteCallback(230, 29, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.CamIntakeRPMResolution));
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Each tap flips the settings dialog between shown and hidden; any exception here is
        /// ignored without being reported.
        /// </summary>
        private void openSettings_Tapped(object sender, EventArgs e)
        {
            try
            {
                settingsDialog.IsVisible = !settingsDialog.IsVisible;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Always hides the dialog, whatever its current state.
        /// </summary>
        private void closeSettings_Tapped(object sender, EventArgs e)
        {
            settingsDialog.IsVisible = false;
        }

        /// <summary>
        /// Hands offline mode to OfflineModeCallback, and reports any exception it throws.
        /// </summary>
        private void OfflineMode_Clicked(object sender, EventArgs e)
        {
            try
            {
                OfflineModeCallback();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Hands exiting to ExitCallback, and reports any exception it throws.
        /// </summary>
        private void ExitThread_Clicked(object sender, EventArgs e)
        {
            try
            {
                ExitCallback();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
    }
}
