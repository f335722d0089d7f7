/*
 * Handles taps and value changes on the fuel load graph page. Each change is reflected on the
 * chart, stored in App.SharedConnectedDevice.SetupTableData, then sent to the device through
 * ThreePartWriteCallback. Chart series 2 to 6 each hold one vertical split marker. Each marker is
 * moved using the spacing of series 0 or 1 as its step and is bounded by the marker in the next
 * series. The numeric handlers depend on the page's loadCompleted flag, and most handlers report
 * failures to App Center instead of letting them propagate.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MyApp.Views.Graphs;
using MyApp.ViewModels;
using Microsoft.AppCenter.Crashes;
using MyApp.Models;
using Infragistics.XamarinForms.Controls.Charts;
using Microsoft.AppCenter.Analytics;

namespace MyApp.Views.Graphs
{
    public partial class FuelLoadGraphPage : ContentPage
    {
        /// <summary>
        /// Moves the split chosen in splitFuelPicker to the right by a quarter of the data step,
        /// never past the next marker, redraws it and writes its scaled value to the device.
        /// </summary>
        private void tuneSplitFuelRight_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The step comes from series 1 when fuelingImage has the LimeGreen background,
                // otherwise from series 0.
                int SeriesIndex = 0;
                if (fuelingImage.BackgroundColor == Color.LimeGreen)
                {
                    SeriesIndex = 1;
                }

                // The axis interval is only the fallback; when the reference series has points,
                // the X distance between its first two points replaces it.
                double xInterval = ((NumericXAxis)chart.Axes[0]).Interval;
                if (((List<ChartDataPoint>)((SeriesViewer)chart).Series[SeriesIndex].ItemsSource).Count > 0)
                {
                    xInterval = ((List<ChartDataPoint>)((SeriesViewer)chart).Series[SeriesIndex].ItemsSource).ElementAt(1).X
                        - ((List<ChartDataPoint>)((SeriesViewer)chart).Series[SeriesIndex].ItemsSource).ElementAt(0).X;
                }


                // One tap moves a quarter step; for example, points at X 0 and 400 give a move of
                // 100.
                xInterval = xInterval / 4;

                double newX = 0;
                double nextSplitPointRight = 0;
                double nextSplitPointOtherRight = 0;

                double nextSplitPointFullRight = 0;

                List<ChartDataPoint> SplitData = new List<ChartDataPoint>();
                // Picker indexes 0 to 3 move the marker in series index + 2; index 4 moves series
                // 6. Any other index changes nothing and writes nothing.
                switch (splitFuelPicker.SelectedIndex)
                {
                    case 0:
                        newX = ((List<ChartDataPoint>)((SeriesViewer)chart).Series[2].ItemsSource).ElementAt(0).X;
                        nextSplitPointRight = ((List<ChartDataPoint>)((SeriesViewer)chart).Series[3].ItemsSource).ElementAt(0).X;
                        // If the move would reach or pass the next marker, the marker snaps onto
                        // it so markers never cross. For example, X 300 with a step of 100 and the
                        // next marker at 350 ends at 350.
                        if (newX + xInterval < nextSplitPointRight)
                        {
                            newX = (double)(newX + xInterval);
                        }
                        else
                        {
                            newX = nextSplitPointRight;
                        }

                        // Two points at Y 0 and 20 draw the marker as a vertical line, and
                        // assigning a fresh list makes the series take the new position.
                        SplitData.Add(new ChartDataPoint(newX, 0));
                        SplitData.Add(new ChartDataPoint(newX, 20));
                        ((SeriesViewer)chart).Series[2].ItemsSource = SplitData;

                        (App.SharedConnectedDevice.SetupTableData.FirstSplitFuel) =
                            Convert.ToInt32(Math.Round(Convert.ToDecimal(Convert.ToDecimal(newX) * Convert.ToDecimal(255) / Convert.ToDecimal(App.SharedConnectedDevice.SetupTableData.MapScale)) * 10, 0));
                        // The stored value is X × 255 / MapScale × 10, rounded to a whole number.
                        // For example, X 100 with MapScale 1000 gives 25.5 × 10 = 255. Only the
                        // byte form is sent, under 230 and 93; the other cases differ only in the
                        // second argument.
                        ThreePartWriteCallback(230, 93, (Byte)App.SharedConnectedDevice.SetupTableData.FirstSplitFuel);
                        break;

                    // Same pattern for the marker in series 3, bounded by the marker in series 4,
                    // stored as SecondSplitFuel.
                    case 1:
                        nextSplitPointRight = ((List<ChartDataPoint>)((SeriesViewer)chart).Series[3].ItemsSource).ElementAt(0).X;
                        nextSplitPointOtherRight = ((List<ChartDataPoint>)((SeriesViewer)chart).Series[4].ItemsSource).ElementAt(0).X;
                        if (nextSplitPointRight + xInterval < nextSplitPointOtherRight)
                        {
                            nextSplitPointRight = (double)(nextSplitPointRight + xInterval);
                        }
                        else
                        {
                            nextSplitPointRight = nextSplitPointOtherRight;
                        }
                        SplitData.Add(new ChartDataPoint(nextSplitPointRight, 0));
                        SplitData.Add(new ChartDataPoint(nextSplitPointRight, 20));
                        ((SeriesViewer)chart).Series[3].ItemsSource = SplitData;
                        (App.SharedConnectedDevice.SetupTableData.SecondSplitFuel) = Convert.ToInt32(Math.Round(Convert.ToDecimal(Convert.ToDecimal(nextSplitPointRight) * Convert.ToDecimal(255) / Convert.ToDecimal(App.SharedConnectedDevice.SetupTableData.MapScale)) * 10, 0));
                        ThreePartWriteCallback(230, 40, (Byte)App.SharedConnectedDevice.SetupTableData.SecondSplitFuel);
                        break;

                    // Same pattern for the marker in series 4, bounded by series 5, stored as
                    // ThirdSplitFuel.
                    case 2:
                        nextSplitPointRight = ((List<ChartDataPoint>)((SeriesViewer)chart).Series[4].ItemsSource).ElementAt(0).X;
                        nextSplitPointOtherRight = ((List<ChartDataPoint>)((SeriesViewer)chart).Series[5].ItemsSource).ElementAt(0).X;
                        if (nextSplitPointRight + xInterval < nextSplitPointOtherRight)
                        {
                            nextSplitPointRight = (double)(nextSplitPointRight + xInterval);
                        }
                        else
                        {
                            nextSplitPointRight = nextSplitPointOtherRight;
                        }
                        SplitData.Add(new ChartDataPoint(nextSplitPointRight, 0));
                        SplitData.Add(new ChartDataPoint(nextSplitPointRight, 20));
                        ((SeriesViewer)chart).Series[4].ItemsSource = SplitData;
                        (App.SharedConnectedDevice.SetupTableData.ThirdSplitFuel) = Convert.ToInt32(Math.Round(Convert.ToDecimal(Convert.ToDecimal(nextSplitPointRight) * Convert.ToDecimal(255) / Convert.ToDecimal(App.SharedConnectedDevice.SetupTableData.MapScale)) * 10, 0));
                        ThreePartWriteCallback(230, 57, (Byte)App.SharedConnectedDevice.SetupTableData.ThirdSplitFuel);
                        break;

                    // Same pattern for the marker in series 5, bounded by series 6, stored as
                    // FourthSplitFuel.
                    case 3:
                        nextSplitPointRight = ((List<ChartDataPoint>)((SeriesViewer)chart).Series[5].ItemsSource).ElementAt(0).X;
                        nextSplitPointOtherRight = ((List<ChartDataPoint>)((SeriesViewer)chart).Series[6].ItemsSource).ElementAt(0).X;
                        if (nextSplitPointRight + xInterval < nextSplitPointOtherRight)
                        {
                            nextSplitPointRight = (double)(nextSplitPointRight + xInterval);
                        }
                        else
                        {
                            nextSplitPointRight = nextSplitPointOtherRight;
                        }

                        SplitData.Add(new ChartDataPoint(nextSplitPointRight, 0));
                        SplitData.Add(new ChartDataPoint(nextSplitPointRight, 20));
                        ((SeriesViewer)chart).Series[5].ItemsSource = SplitData;
                        (App.SharedConnectedDevice.SetupTableData.FourthSplitFuel) = Convert.ToInt32(Math.Round(Convert.ToDecimal(Convert.ToDecimal(nextSplitPointRight) * Convert.ToDecimal(255) / Convert.ToDecimal(App.SharedConnectedDevice.SetupTableData.MapScale)) * 10, 0));
                        ThreePartWriteCallback(230, 41, (Byte)App.SharedConnectedDevice.SetupTableData.FourthSplitFuel);
                        break;

                    case 4:
                        // The last marker has no neighbour to its right, so the axis MaximumValue
                        // is its bound instead.
                        nextSplitPointFullRight = ((List<ChartDataPoint>)((SeriesViewer)chart).Series[6].ItemsSource).ElementAt(0).X;
                        if (nextSplitPointFullRight + xInterval < ((NumericXAxis)chart.Axes[0]).MaximumValue)
                        {
                            nextSplitPointFullRight = (double)(nextSplitPointFullRight + xInterval);
                        }
                        else
                        {
                            nextSplitPointFullRight = ((NumericXAxis)chart.Axes[0]).MaximumValue;
                        }

                        SplitData.Add(new ChartDataPoint(nextSplitPointFullRight, 0));
                        SplitData.Add(new ChartDataPoint(nextSplitPointFullRight, 20));
                        ((SeriesViewer)chart).Series[6].ItemsSource = SplitData;
                        (App.SharedConnectedDevice.SetupTableData.FifthSplitFuel) = Convert.ToInt32(Math.Round(Convert.ToDecimal(Convert.ToDecimal(nextSplitPointFullRight) * Convert.ToDecimal(255) / Convert.ToDecimal(App.SharedConnectedDevice.SetupTableData.MapScale)) * 10, 0));
                        ThreePartWriteCallback(230, 96, (Byte)App.SharedConnectedDevice.SetupTableData.FifthSplitFuel);
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as a series whose ItemsSource is not a List of ChartDataPoint
                // or has too few points, is reported and swallowed. Steps already done, such as a
                // replaced ItemsSource, are not undone.
                Crashes.TrackError(ex);
            }
        }

        private void flashWrite_Tapped(object sender, EventArgs e)
        {
            // All flash writing is left to FlashWriteCallback; this handler adds no checks of its
            // own.
            FlashWriteCallback();
        }

        /// <summary>
        /// Copies the picker's index to the view model. If BindingContext is not a BaseViewModel,
        /// the cast throws and the error is only reported.
        /// </summary>
        private void tuningModePicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                ((BaseViewModel)BindingContext).GraphTuningModeIndex = tuningModePicker.SelectedIndex;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void tuneMenu_Tapped(object sender, EventArgs e)
        {
            try
            {
                var context = (BaseViewModel)BindingContext;
                // Toggles the tune options between hidden (size 0) and 175. Any nonzero size
                // counts as open, so the next tap closes it.
                if (context.GraphTuneOptionsSize == 0)
                {
                    context.GraphTuneOptionsSize = 175;
                }
                else
                {
                    context.GraphTuneOptionsSize = 0;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void closeSettings_Tapped(object sender, EventArgs e)
        {
            // Closing always hides the dialog, while openSettings_Tapped toggles it.
            settingsDialog.IsVisible = false;
        }

        private void openSettings_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Unlike the other handlers, a failure here is dropped without being reported.
                settingsDialog.IsVisible = !settingsDialog.IsVisible;
            }
            catch
            {

            }
        }

        private void fuelOffsetNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                // Nothing is stored or sent until loadCompleted is true, so value changes made
                // before then do not reach the device.
                if (loadCompleted == true && loadCompleted == true)
                {
                    (App.SharedConnectedDevice.SetupTableData.FuelOffset) = Convert.ToInt32((double)((double)fuelOffsetNumericUpDown.Value * (double)10.0));
                    // The offset is kept in tenths; for example, 2.5 becomes 25. Convert.ToByte
                    // throws for values outside 0 to 255, such as -1.0 becoming -10. By then
                    // FuelOffset has already been assigned, so the table keeps the new value even
                    // though nothing was sent.
                    ThreePartWriteCallback(230, 123, Convert.ToByte((App.SharedConnectedDevice.SetupTableData.FuelOffset)));
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void fuelRatioNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                if (loadCompleted == true && loadCompleted == true)
                {
                    (App.SharedConnectedDevice.SetupTableData.InjectorRatio) = Convert.ToInt32(fuelRatioNumericUpDown.Value);
                    // The ratio is stored unscaled, rounded to a whole number by Convert.ToInt32.
                    // As with the offset, a value outside the byte range makes Convert.ToByte
                    // throw after InjectorRatio has already been set.
                    ThreePartWriteCallback(230, 3, Convert.ToByte((App.SharedConnectedDevice.SetupTableData.InjectorRatio)));
                }
            }
            catch (Exception ex)
            {
                // Conversion or write failures are reported to App Center, and the page keeps
                // running.
                Crashes.TrackError(ex);
            }
        }
    }
}
