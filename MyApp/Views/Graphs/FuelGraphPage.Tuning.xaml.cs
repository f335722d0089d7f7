/*
 * Handles taps and picker changes on a fuel graph page where five chart series (indices 0–4) hold
 * editable compensation points and series 5 holds a two-point vertical guide line. Which series is
 * being edited is not stored in a field; each handler works it out again from which of five
 * selector images has a LimeGreen background. The left and right handlers move the guide's X to a
 * neighbouring point. The tune-down and flatten handlers change the Y values of the selected
 * series in place, refresh the info label and await WriteGraphChange. Errors in most handlers are
 * reported through Crashes.TrackError and are not rethrown.
 */
using Infragistics.XamarinForms.Controls.Charts;
using Microsoft.AppCenter.Crashes;
using MyApp.Models;
using MyApp.ViewModels;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyApp.Views.Graphs
{
    public partial class FuelGraphPage : ContentPage
    {
        /// <summary>
        /// Lowers Y values of the selected series by one unit, never below the Y axis minimum,
        /// limited to the points the tuning mode covers relative to the guide line.
        /// </summary>
        private async void tuneDown_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Index 0 is used when the Low image is selected and also when no image is green,
                // because none of the branches below applies in either case.
                int selectedAdjustmentPointsIndex = 0;
                if (fuelRPMCompesationLowCruiseImage.BackgroundColor == Color.LimeGreen)
                {
                    selectedAdjustmentPointsIndex = 1;
                }
                else if (fuelRPMCompesationCruiseImage.BackgroundColor == Color.LimeGreen)
                {
                    selectedAdjustmentPointsIndex = 2;
                }
                else if (fuelRPMCompesationHighCruiseImage.BackgroundColor == Color.LimeGreen)
                {
                    selectedAdjustmentPointsIndex = 3;
                }
                else if (fuelRPMCompesationWOTImage.BackgroundColor == Color.LimeGreen)
                {
                    selectedAdjustmentPointsIndex = 4;
                }
                // The cast requires the series ItemsSource to be a List of ChartDataPoint. Any
                // other type throws, and the catch block below reports it.
                List<ChartDataPoint> adjustmentPoints = (List<ChartDataPoint>)chart.Series[selectedAdjustmentPointsIndex].ItemsSource;
                // The guide line's first point gives the X of the point being tuned. Its second
                // point has the same X, as set by the left and right handlers.
                double guidePointX = ((List<ChartDataPoint>)chart.Series[5].ItemsSource)[0].X;
                double yAxisMinimum = ((NumericYAxis)chart.Axes[1]).MinimumValue;
                double tuneNudgeAmount = 1;
                var selectedTuneMode = tuningModePicker.SelectedIndex;
                // Picker index 0 tunes one point, 1 tunes all points, 2 tunes points left of the
                // guide, 3 tunes points right of it, and 4 flattens. With no selection (-1) no
                // case runs, but the label update and write still happen.
                switch (selectedTuneMode)
                {
                    case 1: //global
                        {
                            foreach (ChartDataPoint point in adjustmentPoints)
                            {
                                // Clamp example: with Y 5, a nudge of 1 and an axis minimum of
                                // 4.5, 5 - 1 = 4 is below 4.5, so Y becomes 4.5 rather than 4.
                                if (point.Y - tuneNudgeAmount >= yAxisMinimum) point.Y -= tuneNudgeAmount;
                                else point.Y = yAxisMinimum;
                            }
                            break;
                        }
                    case 0: //single point
                        {
                            // Matching uses exact double equality. This works because the guide's
                            // X is copied directly from a point's X in the left and right
                            // handlers.
                            foreach (ChartDataPoint point in adjustmentPoints)
                                if (point.X == guidePointX)
                                {
                                    if (point.Y - tuneNudgeAmount >= yAxisMinimum) point.Y -= tuneNudgeAmount;
                                    else point.Y = yAxisMinimum;
                                    // Stops after the first match, so only one point changes even
                                    // if two points share that X.
                                    break;
                                }
                            break;
                        }
                    case 3: //to right
                        {
                            // The comparison is inclusive, so the point under the guide is lowered
                            // along with every point to its right.
                            foreach (ChartDataPoint point in adjustmentPoints)
                                if (point.X >= guidePointX)
                                {
                                    if (point.Y - tuneNudgeAmount >= yAxisMinimum) point.Y -= tuneNudgeAmount;
                                    else point.Y = yAxisMinimum;
                                }
                            break;
                        }
                    case 2: //to left
                        {
                            // The comparison is inclusive, so the point under the guide is lowered
                            // along with every point to its left.
                            foreach (ChartDataPoint point in adjustmentPoints)
                                if (point.X <= guidePointX)
                                {
                                    if (point.Y - tuneNudgeAmount >= yAxisMinimum) point.Y -= tuneNudgeAmount;
                                    else point.Y = yAxisMinimum;
                                }
                            break;
                        }
                    case 4: //offset
                        {
                            // The offset mode copies the guide point's Y to every point, which
                            // flattens the series. If no point matches the guide's X, nothing
                            // changes.
                            ChartDataPoint guidePoint = null;
                            foreach (ChartDataPoint point in adjustmentPoints)
                                if (point.X == guidePointX)
                                {
                                    guidePoint = point;
                                    break;
                                }

                            if (guidePoint != null) foreach (ChartDataPoint point in adjustmentPoints)
                                    point.Y = guidePoint.Y;

                            break;
                        }
                }
                chart.Series[selectedAdjustmentPointsIndex].ItemsSource = adjustmentPoints;
                SetGraphInfoLabel();
                // Because the handler is async void, awaiting inside the try means a failed write
                // is still caught and reported below.
                await WriteGraphChange();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Moves the guide line one point to the left within the selected series. The Y values are
        /// not changed, and nothing is written.
        /// </summary>
        private void tuneLeft_Tapped(object sender, EventArgs e)
        {
            try
            {
                int selectedAdjustmentPointsIndex = 0;
                if (fuelRPMCompesationLowCruiseImage.BackgroundColor == Color.LimeGreen)
                {
                    selectedAdjustmentPointsIndex = 1;
                }
                else if (fuelRPMCompesationCruiseImage.BackgroundColor == Color.LimeGreen)
                {
                    selectedAdjustmentPointsIndex = 2;
                }
                else if (fuelRPMCompesationHighCruiseImage.BackgroundColor == Color.LimeGreen)
                {
                    selectedAdjustmentPointsIndex = 3;
                }
                else if (fuelRPMCompesationWOTImage.BackgroundColor == Color.LimeGreen)
                {
                    selectedAdjustmentPointsIndex = 4;
                }
                List<ChartDataPoint> guidePoints = new List<ChartDataPoint>();
                List<ChartDataPoint> adjustmentPoints = (List<ChartDataPoint>)chart.Series[selectedAdjustmentPointsIndex].ItemsSource;
                var adjustmentGuidePoints = (List<ChartDataPoint>)chart.Series[5].ItemsSource;
                // Find returns null when no point has the guide's X. IndexOf(null) then returns
                // -1.
                ChartDataPoint adjustmentGuidePoint = adjustmentPoints.Find(p => p.X == adjustmentGuidePoints[0].X);
                var index = adjustmentPoints.IndexOf(adjustmentGuidePoint);
                // The guide moves only when a match exists and is not the first point. An index of
                // 0 or -1 leaves the guide where it is.
                if (index >= 1)
                {
                    // The new guide spans the full Y axis, from its minimum to its maximum, at the
                    // X of the previous point.
                    guidePoints.Add(new ChartDataPoint(adjustmentPoints[index - 1].X, ((NumericYAxis)chart.Axes[1]).MinimumValue));
                    guidePoints.Add(new ChartDataPoint(adjustmentPoints[index - 1].X, ((NumericYAxis)chart.Axes[1]).MaximumValue));
                    // A new list replaces series 5. The old guide list is not changed.
                    chart.Series[5].ItemsSource = guidePoints;
                    SetGraphInfoLabel();
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
        /// <summary>
        /// Moves the guide line one point to the right within the selected series. The Y values are
        /// not changed, and nothing is written.
        /// </summary>
        private void tuneRight_Tapped(object sender, EventArgs e)
        {
            try
            {
                int selectedAdjustmentPointsIndex = 0;
                if (fuelRPMCompesationLowCruiseImage.BackgroundColor == Color.LimeGreen)
                {
                    selectedAdjustmentPointsIndex = 1;
                }
                else if (fuelRPMCompesationCruiseImage.BackgroundColor == Color.LimeGreen)
                {
                    selectedAdjustmentPointsIndex = 2;
                }
                else if (fuelRPMCompesationHighCruiseImage.BackgroundColor == Color.LimeGreen)
                {
                    selectedAdjustmentPointsIndex = 3;
                }
                else if (fuelRPMCompesationWOTImage.BackgroundColor == Color.LimeGreen)
                {
                    selectedAdjustmentPointsIndex = 4;
                }
                List<ChartDataPoint> guidePoints = new List<ChartDataPoint>();
                List<ChartDataPoint> adjustmentPoints = (List<ChartDataPoint>)chart.Series[selectedAdjustmentPointsIndex].ItemsSource;
                var adjustmentGuidePoints = (List<ChartDataPoint>)chart.Series[5].ItemsSource;
                ChartDataPoint adjustmentGuidePoint = adjustmentPoints.Find(p => p.X == adjustmentGuidePoints[0].X);
                var index = adjustmentPoints.IndexOf(adjustmentGuidePoint);
                // The last point fails this check, so the guide stops there. An index of -1 passes
                // it, so a guide that matches no point jumps to the first point (index 0).
                if (index < adjustmentPoints.Count - 1)
                {
                    guidePoints.Add(new ChartDataPoint(adjustmentPoints[index + 1].X, ((NumericYAxis)chart.Axes[1]).MinimumValue));
                    guidePoints.Add(new ChartDataPoint(adjustmentPoints[index + 1].X, ((NumericYAxis)chart.Axes[1]).MaximumValue));
                    chart.Series[5].ItemsSource = guidePoints;
                    SetGraphInfoLabel();
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
        /// <summary>
        /// Toggles showing all graph lines. The image background doubles as the on/off state, and
        /// the view model flag mirrors it before the graph is rebound.
        /// </summary>
        private void showHideImage_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The BindingContext is assumed to be a BaseViewModel. A different or null context
                // throws, and the exception is caught below.
                var vm = (BaseViewModel)BindingContext;
                if (showHideImage.BackgroundColor == Color.Transparent)
                {
                    showHideImage.BackgroundColor = Color.LimeGreen;
                    vm.ShowAllGraphLines = true;
                }
                else
                {
                    showHideImage.BackgroundColor = Color.Transparent;
                    vm.ShowAllGraphLines = false;
                }
                // BindGraph runs after the flag is set, so the rebind can see the new
                // ShowAllGraphLines value.
                BindGraph();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Sets every point in the selected series to the Y of the point under the guide line, then
        /// writes the change. This matches tune-down's offset mode, except that it ignores the
        /// picker.
        /// </summary>
        private async void initialiseGraph_Tapped(object sender, EventArgs e)
        {
            try
            {
                int selectedAdjustmentPointsIndex = 0;
                if (fuelRPMCompesationLowCruiseImage.BackgroundColor == Color.LimeGreen)
                {
                    selectedAdjustmentPointsIndex = 1;
                }
                else if (fuelRPMCompesationCruiseImage.BackgroundColor == Color.LimeGreen)
                {
                    selectedAdjustmentPointsIndex = 2;
                }
                else if (fuelRPMCompesationHighCruiseImage.BackgroundColor == Color.LimeGreen)
                {
                    selectedAdjustmentPointsIndex = 3;
                }
                else if (fuelRPMCompesationWOTImage.BackgroundColor == Color.LimeGreen)
                {
                    selectedAdjustmentPointsIndex = 4;
                }
                List<ChartDataPoint> adjustmentPoints = (List<ChartDataPoint>)chart.Series[selectedAdjustmentPointsIndex].ItemsSource;
                double guidePointX = ((List<ChartDataPoint>)chart.Series[5].ItemsSource)[0].X;
                // When the guide matches no point, the loop ends without changes, but the label
                // refresh and write still happen.
                foreach (ChartDataPoint point in adjustmentPoints)
                    if (point.X == guidePointX)
                    {
                        foreach (ChartDataPoint pointTune in adjustmentPoints)
                            pointTune.Y = point.Y;
                        // Stops the outer loop after flattening, so a second point at the same X
                        // is not used.
                        break;
                    }
                chart.Series[selectedAdjustmentPointsIndex].ItemsSource = adjustmentPoints;
                SetGraphInfoLabel();
                await WriteGraphChange();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Selects the Low series (index 0). Together, the five selector handlers act as a radio
        /// group: each sets its own image to LimeGreen and the other four to Transparent.
        /// </summary>
        private void low_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Tapping an image that is already selected does nothing, so BindGraph is skipped
                // when the selection does not change.
                if (fuelRPMCompesationLowImage.BackgroundColor != Color.LimeGreen)
                {
                    fuelRPMCompesationLowImage.BackgroundColor = Color.LimeGreen;
                    fuelRPMCompesationLowCruiseImage.BackgroundColor = Color.Transparent;
                    fuelRPMCompesationCruiseImage.BackgroundColor = Color.Transparent;
                    fuelRPMCompesationHighCruiseImage.BackgroundColor = Color.Transparent;
                    fuelRPMCompesationWOTImage.BackgroundColor = Color.Transparent;
                    BindGraph();
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
        /// <summary>
        /// Selects the Low Cruise series, which the tuning handlers map to chart series index 1.
        /// </summary>
        private void lowCruise_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (fuelRPMCompesationLowCruiseImage.BackgroundColor != Color.LimeGreen)
                {
                    fuelRPMCompesationLowImage.BackgroundColor = Color.Transparent;
                    fuelRPMCompesationLowCruiseImage.BackgroundColor = Color.LimeGreen;
                    fuelRPMCompesationCruiseImage.BackgroundColor = Color.Transparent;
                    fuelRPMCompesationHighCruiseImage.BackgroundColor = Color.Transparent;
                    fuelRPMCompesationWOTImage.BackgroundColor = Color.Transparent;
                    BindGraph();
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
        /// <summary>
        /// Selects the Cruise series, which the tuning handlers map to chart series index 2.
        /// </summary>
        private void cruise_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (fuelRPMCompesationCruiseImage.BackgroundColor != Color.LimeGreen)
                {
                    fuelRPMCompesationLowImage.BackgroundColor = Color.Transparent;
                    fuelRPMCompesationLowCruiseImage.BackgroundColor = Color.Transparent;
                    fuelRPMCompesationCruiseImage.BackgroundColor = Color.LimeGreen;
                    fuelRPMCompesationHighCruiseImage.BackgroundColor = Color.Transparent;
                    fuelRPMCompesationWOTImage.BackgroundColor = Color.Transparent;
                    BindGraph();
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
        /// <summary>
        /// Selects the High Cruise series, which the tuning handlers map to chart series index 3.
        /// </summary>
        private void highCruise_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (fuelRPMCompesationHighCruiseImage.BackgroundColor != Color.LimeGreen)
                {
                    fuelRPMCompesationLowImage.BackgroundColor = Color.Transparent;
                    fuelRPMCompesationLowCruiseImage.BackgroundColor = Color.Transparent;
                    fuelRPMCompesationCruiseImage.BackgroundColor = Color.Transparent;
                    fuelRPMCompesationHighCruiseImage.BackgroundColor = Color.LimeGreen;
                    fuelRPMCompesationWOTImage.BackgroundColor = Color.Transparent;
                    BindGraph();
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
        /// <summary>
        /// Selects the WOT series, which the tuning handlers map to chart series index 4.
        /// </summary>
        private void wot_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (fuelRPMCompesationWOTImage.BackgroundColor != Color.LimeGreen)
                {
                    fuelRPMCompesationLowImage.BackgroundColor = Color.Transparent;
                    fuelRPMCompesationLowCruiseImage.BackgroundColor = Color.Transparent;
                    fuelRPMCompesationCruiseImage.BackgroundColor = Color.Transparent;
                    fuelRPMCompesationHighCruiseImage.BackgroundColor = Color.Transparent;
                    fuelRPMCompesationWOTImage.BackgroundColor = Color.LimeGreen;
                    BindGraph();
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
        /// <summary>
        /// Passes the tap to the FlashWriteCallback delegate field. Unlike the other handlers, this
        /// call is not wrapped in a try/catch.
        /// </summary>
        private void flashWrite_Tapped(object sender, EventArgs e)
        {
            FlashWriteCallback();
        }
        /// <summary>
        /// Saves the picker's index on the view model. The tune-down handler still reads the mode
        /// from the picker itself at tap time.
        /// </summary>
        private void tuningModePicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                var vm = (BaseViewModel)BindingContext;
                vm.GraphTuningModeIndex = tuningModePicker.SelectedIndex;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
        /// <summary>
        /// Opens or closes the tune options area by switching the view model size between 0 and
        /// 175. Any nonzero size counts as open, so the next tap sets it to 0.
        /// </summary>
        private void tuneMenu_Tapped(object sender, EventArgs e)
        {
            try
            {
                var vm = (BaseViewModel)BindingContext;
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
    }
}
