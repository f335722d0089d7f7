/*
 * Handles taps on a chart page that edits fuel curves. One of two line series (index 0, or 1 while
 * fuelingImage is highlighted LimeGreen) is edited point by point. Series 7 holds a two-point
 * vertical cursor whose X picks the point to tune, and series 2 to 6 hold five vertical split-fuel
 * markers. Up, down and initialise taps change Y values within the Y-axis range and then send the
 * curve through WriteGraphChange; left and right taps only move the cursor. Highlight colours and
 * the increment icon's source string are the page's state, and each handler reports exceptions to
 * App Center and swallows them.
 */
using Infragistics.XamarinForms.Controls.Charts;
using Microsoft.AppCenter.Crashes;
using MyApp.Models;
using MyApp.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyApp.Views.Graphs
{
    public partial class FuelLoadGraphPage : ContentPage
    {
        // Was a per-point three-part protocol of another firmware (SD-card addresses, calibration-reset
        // flag, four-byte RPM conversion; none exists here): the selected curve goes out as
        // {228, 64 bytes} or {222, 32 bytes} (OnSaveAndCloseButtonClickedAsync).
        public Task WriteGraphChange() => OnSaveAndCloseButtonClickedAsync();

        /// <summary>
        /// Shows the X and Y of the selected series' first point whose X is at or right of the
        /// cursor, with X rounded to 2 places and Y to 1. It runs after every cursor move or Y
        /// change, so the label always follows the edit.
        /// </summary>
        public void SetGraphInfoLabel()
        {
            try
            {
                int graphSelected = 0;

                // The highlight colour is the only record of which curve is active, so
                // fuelingImage_Tapped and microImage_Tapped must keep the two images' colours in
                // step.
                if (this.fuelingImage.BackgroundColor == Color.LimeGreen)
                {
                    graphSelected = 1;
                }

                var selectedGraphPoints = ((List<ChartDataPoint>)chart.Series[graphSelected].ItemsSource);

                var adjustmentPoints = ((List<ChartDataPoint>)this.chart.Series[7].ItemsSource);

                // First throws when no point lies at or right of the cursor; the catch below then
                // records the error and leaves the label unchanged.
                var selectedMapPoint = selectedGraphPoints.First(x => x.X >= adjustmentPoints[0].X);

                this.infoLabel.Text = "Map: " + Math.Round(selectedMapPoint.X, 2) + " Bar; Milliseconds: " + Math.Round(selectedMapPoint.Y, 1);
            }
            catch(Exception exception)
            {
            // Errors are only reported, so a failed lookup shows no message to the user.
            Crashes.TrackError(exception);
            }

        }

        /// <summary>
        /// Raises Y values of the selected series by the current step, in the way the tuning-mode
        /// picker sets, then refreshes the label and sends the curve. Each raised value is capped
        /// at the Y axis maximum: with a step of 1 and a maximum of 20, a Y of 19.5 becomes 20, not
        /// 20.5.
        /// </summary>
        private async void tuneUp_Tapped(object sender, EventArgs e)
        {
            try
            {
                int graphSelected = 0;

                if (this.fuelingImage.BackgroundColor == Color.LimeGreen)
                {
                    graphSelected = 1;
                }

                var selectedGraphPoints = ((List<ChartDataPoint>)chart.Series[graphSelected].ItemsSource);

                // The cursor X is read from the first point of series 7; both of its points share
                // that X.
                var MAPPoint = ((List<ChartDataPoint>)chart.Series[7].ItemsSource)[0].X;

                var maxValue = ((NumericYAxis)this.chart.Axes[1]).MaximumValue;

                double tune = 1;

                // FileImageSource turns into the text "File: " plus the file name, so this check
                // tells which icon incrementMode_Tapped last set. The decimal-decrease icon means
                // steps of 0.1, any other source means steps of 1.
                if (this.incrementModeImage.Source.ToString() == "File: icon_decimaldecrease.png")
                {
                    tune = Convert.ToDouble(0.1);
                }

                // A picker with no selection gives -1, which matches no case; the curve is then
                // left as it was but is still sent below.
                var index = this.tuningModePicker.SelectedIndex;

                switch (index)
                {
                    case 0: // current only
                        foreach (var point in selectedGraphPoints)
                        {
                            // Exact double comparison: only a point whose X equals the cursor X is
                            // changed, and if none matches, nothing changes. The cursor takes its
                            // X from a point of this series, so the values normally match.
                            if (point.X == MAPPoint)
                            {
                                if ((point.Y + tune) <= maxValue)
                                {
                                    point.Y += tune;
                                }
                                else
                                {
                                    point.Y = maxValue;
                                }
                                break;
                            }
                        }

                        break;
                    // Every point goes up by the step, and each is capped on its own, so points
                    // near the maximum flatten against it while lower ones keep rising.
                    case 1: // all
                        foreach (var point in selectedGraphPoints)
                        {
                            if (point.Y + tune <= maxValue)
                            {
                                point.Y += tune;
                            }
                            else
                            {
                                point.Y = maxValue;
                            }
                        }

                        break;
                    // Changes every point at or left of the cursor, the cursor point included.
                    case 2:
                        foreach (var point in selectedGraphPoints)
                        {
                            if (point.X <= MAPPoint)
                            {
                                if ((point.Y + tune) <= maxValue)
                                {
                                    point.Y += tune;
                                }
                                else
                                {
                                    point.Y = maxValue;
                                }
                            }
                        }

                        break;
                    // Changes every point at or right of the cursor, the cursor point included.
                    case 3:
                        foreach (var point in selectedGraphPoints)
                        {
                            if (point.X >= MAPPoint)
                            {
                                if ((point.Y + tune) <= maxValue)
                                {
                                    point.Y += tune;
                                }
                                else
                                {
                                    point.Y = maxValue;
                                }
                            }
                        }

                        break;
                    // The step plays no part here: every point takes the cursor point's Y, so this
                    // mode does the same in tuneUp_Tapped, tuneDown_Tapped and
                    // initialiseGraph_Tapped.
                    case 4: // = all
                        foreach (var point in selectedGraphPoints)
                        {
                            if (point.X == MAPPoint)
                            {
                                foreach (var selectedPoint in selectedGraphPoints)
                                    selectedPoint.Y = point.Y;
                                break;
                            }
                        }

                        break;
                }


                // The points were changed in place, so this assigns the same list object back to
                // the series.
                this.chart.Series[graphSelected].ItemsSource = selectedGraphPoints;

                this.SetGraphInfoLabel();

                // The curve is only sent after the label is refreshed; a failure while sending
                // lands in the catch below, and the chart keeps the new values.
                await this.WriteGraphChange();

            }
            catch (Exception ex)
            {
            Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Mirrors tuneUp_Tapped with subtraction, flooring each value at the Y axis minimum. With
        /// a step of 0.1 and a minimum of 0, a Y of 0.05 becomes 0, not -0.05.
        /// </summary>
        private async void tuneDown_Tapped(object sender, EventArgs e)
        {
            try
            {
                int graphSelected = 0;

                if (this.fuelingImage.BackgroundColor == Color.LimeGreen)
                {
                    graphSelected = 1;
                }

                var selectedGraphPoints = ((List<ChartDataPoint>)chart.Series[graphSelected].ItemsSource);

                var MAPPoint = ((List<ChartDataPoint>)chart.Series[7].ItemsSource)[0].X;

                var minValue = ((NumericYAxis)this.chart.Axes[1]).MinimumValue;

                double tune = 1;

                // Repeated 0.1 steps are done in double arithmetic, so values can drift by tiny
                // fractions from exact tenths.
                if (this.incrementModeImage.Source.ToString() == "File: icon_decimaldecrease.png")
                {
                    tune = Convert.ToDouble(0.1);
                }

                var index = this.tuningModePicker.SelectedIndex;

                switch (index)
                {
                    case 0: // current only
                        // Only a point whose X equals the cursor X exactly is lowered.
                        foreach (var point in selectedGraphPoints)
                        {
                            if (point.X == MAPPoint)
                            {
                                if ((point.Y - tune) >= minValue)
                                {
                                    point.Y -= tune;
                                }
                                else
                                {
                                    point.Y = minValue;
                                }
                                break;
                            }
                        }

                        break;
                    case 1: // all
                        foreach (var point in selectedGraphPoints)
                        {
                            if (point.Y - tune >= minValue)
                            {
                                point.Y -= tune;
                            }
                            else
                            {
                                point.Y = minValue;
                            }
                        }

                        break;
                    case 2:
                        foreach (var point in selectedGraphPoints)
                        {
                            if (point.X <= MAPPoint)
                            {
                                if ((point.Y - tune) >= minValue)
                                {
                                    point.Y -= tune;
                                }
                                else
                                {
                                    point.Y = minValue;
                                }
                            }
                        }

                        break;
                    case 3:
                        foreach (var point in selectedGraphPoints)
                        {
                            if (point.X >= MAPPoint)
                            {
                                if ((point.Y - tune) >= minValue)
                                {
                                    point.Y -= tune;
                                }
                                else
                                {
                                    point.Y = minValue;
                                }
                            }
                        }

                        break;
                    // Mode 4 needs no direction, so it flattens the curve exactly as in
                    // tuneUp_Tapped.
                    case 4: // = all
                        foreach (var point in selectedGraphPoints)
                        {
                            if (point.X == MAPPoint)
                            {
                                foreach (var selectedPoint in selectedGraphPoints)
                                    selectedPoint.Y = point.Y;
                                break;
                            }
                        }


                        break;
                }

                this.chart.Series[graphSelected].ItemsSource = selectedGraphPoints;

                this.SetGraphInfoLabel();

                // As in tuneUp_Tapped, the lowered curve is sent after the label update.
                await this.WriteGraphChange();

            }
            catch (Exception ex)
            {
            Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Moves the cursor one point left by rebuilding series 7 as a vertical line at the
        /// previous point's X, spanning the full Y axis. No curve value changes and nothing is
        /// sent.
        /// </summary>
        private void tuneLeft_Tapped(object sender, EventArgs e)
        {
            try
            {
                int graphSelected = 0;

                if (this.fuelingImage.BackgroundColor == Color.LimeGreen)
                {
                    graphSelected = 1;
                }

                var selectedAdjustmentGraphPoints = new List<ChartDataPoint>();

                var selectedGraphPoints = ((List<ChartDataPoint>)chart.Series[graphSelected].ItemsSource);

                var adjustmentPoints = ((List<ChartDataPoint>)this.chart.Series[7].ItemsSource);

                // Find gives null when no point has exactly the cursor X, and IndexOf(null) then
                // gives -1.
                var pointMAP = selectedGraphPoints.Find(p => p.X == adjustmentPoints[0].X);

                var tableIndex = selectedGraphPoints.IndexOf(pointMAP);

                // An index of 0 (cursor on the first point) or -1 (no match) fails this check, so
                // the cursor stays where it is.
                if (tableIndex >= 1)
                {
                    selectedAdjustmentGraphPoints.Add(new ChartDataPoint(selectedGraphPoints[tableIndex - 1].X, ((NumericYAxis)this.chart.Axes[1]).MinimumValue));
                    selectedAdjustmentGraphPoints.Add(new ChartDataPoint(selectedGraphPoints[tableIndex - 1].X, ((NumericYAxis)this.chart.Axes[1]).MaximumValue));

                    // A new list replaces series 7, so the two new points become the cursor that
                    // every other handler reads.
                    this.chart.Series[7].ItemsSource = selectedAdjustmentGraphPoints;

                    this.SetGraphInfoLabel();
                }
            }
            catch (Exception ex)
            {
            Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Moves the cursor one point right in the same way tuneLeft_Tapped moves it left.
        /// </summary>
        private void tuneRight_Tapped(object sender, EventArgs e)
        {
            try
            {
                int graphSelected = 0;

                if (this.fuelingImage.BackgroundColor == Color.LimeGreen)
                {
                    graphSelected = 1;
                }

                var selectedAdjustmentGraphPoints = new List<ChartDataPoint>();

                var selectedGraphPoints = ((List<ChartDataPoint>)chart.Series[graphSelected].ItemsSource);

                var adjustmentPoints = ((List<ChartDataPoint>)this.chart.Series[7].ItemsSource);

                var pointMAP = selectedGraphPoints.Find(p => p.X == adjustmentPoints[0].X);

                var tableIndex = selectedGraphPoints.IndexOf(pointMAP);

                // The last point fails this check and keeps the cursor. If the cursor X matches no
                // point, the index is -1 and passes, so the cursor jumps to the first point.
                if (tableIndex < selectedGraphPoints.Count - 1)
                {
                    selectedAdjustmentGraphPoints.Add(new ChartDataPoint(selectedGraphPoints[tableIndex + 1].X, ((NumericYAxis)this.chart.Axes[1]).MinimumValue));
                    selectedAdjustmentGraphPoints.Add(new ChartDataPoint(selectedGraphPoints[tableIndex + 1].X, ((NumericYAxis)this.chart.Axes[1]).MaximumValue));

                    this.chart.Series[7].ItemsSource = selectedAdjustmentGraphPoints;

                    this.SetGraphInfoLabel();
                }
            }
            catch (Exception ex)
            {
            Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Toggles showHideImage's highlight and the view model's ShowAllGraphLines flag together,
        /// then calls BindGraph. A BindingContext that is not a BaseViewModel throws here, is
        /// caught, and leaves both unchanged.
        /// </summary>
        private void showHideImage_Tapped(object sender, EventArgs e)
        {
            try
            {
                var viewModel = (BaseViewModel)BindingContext;

                if (this.showHideImage.BackgroundColor == Color.Transparent)
                {
                    this.showHideImage.BackgroundColor = Color.LimeGreen;
                    viewModel.ShowAllGraphLines = true;
                }
                else
                {
                    this.showHideImage.BackgroundColor = Color.Transparent;
                    viewModel.ShowAllGraphLines = false;
                }

                this.BindGraph();
            }
            catch (Exception ex)
            {
            Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Sets every point of the selected series to the Y of the point under the cursor, then
        /// refreshes the label and sends the curve. If no point has exactly the cursor X, nothing
        /// changes but the curve is still sent.
        /// </summary>
        private async void initialiseGraph_Tapped(object sender, EventArgs e)
        {
            try
            {
                int graphSelected = 0;

                if (this.fuelingImage.BackgroundColor == Color.LimeGreen)
                {
                    graphSelected = 1;
                }

                var selectedGraphPoints = ((List<ChartDataPoint>)chart.Series[graphSelected].ItemsSource);

                var MAPPoint = ((List<ChartDataPoint>)chart.Series[7].ItemsSource)[0].X;

                foreach (var point in selectedGraphPoints)
                {
                    // The break ends the outer loop after one match; every point, the matching one
                    // included, now holds that Y.
                    if (point.X == MAPPoint)
                    {
                        foreach (var selectedPoint in selectedGraphPoints)
                            selectedPoint.Y = point.Y;
                        break;
                    }
                }

                this.chart.Series[graphSelected].ItemsSource = selectedGraphPoints;


                this.SetGraphInfoLabel();

                await this.WriteGraphChange();

            }
            catch (Exception ex)
            {
            Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Makes the series-0 curve active when microImage is not already highlighted; tapping it
        /// while highlighted does nothing, so one of the two images stays highlighted.
        /// </summary>
        private void microImage_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (this.microImage.BackgroundColor == Color.Transparent)
                {
                    this.fuelingImage.BackgroundColor = Color.Transparent;
                    this.microImage.BackgroundColor = Color.LimeGreen;

                    // BindGraph runs only when the active curve changes.
                    this.BindGraph();
                }

            }
            catch (Exception ex)
            {
            Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Makes the series-1 curve active, the mirror of microImage_Tapped; from here on every
        /// handler reads index 1 because fuelingImage is LimeGreen.
        /// </summary>
        private void fuelingImage_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (this.fuelingImage.BackgroundColor == Color.Transparent)
                {
                    this.fuelingImage.BackgroundColor = Color.LimeGreen;
                    this.microImage.BackgroundColor = Color.Transparent;

                    this.BindGraph();
                }

            }
            catch (Exception ex)
            {
            Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Toggles the step size between 0.1 and 1 by swapping icons. The icon's source string is
        /// the only record of the mode, so the file names here must match the string checked in
        /// tuneUp_Tapped and tuneDown_Tapped.
        /// </summary>
        private void incrementMode_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (this.incrementModeImage.Source.ToString() == "File: icon_decimaldecrease.png")
                {
                    this.incrementModeImage.Source = ImageSource.FromFile("icon_decimalincrease.png");
                }
                else
                {
                    this.incrementModeImage.Source = ImageSource.FromFile("icon_decimaldecrease.png");
                }

            }
            catch (Exception ex)
            {
            Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Moves one split-fuel marker a quarter of the curve's point spacing to the left, redraws
        /// it, stores its scaled value in the shared device setup data and passes it to
        /// ThreePartWriteCallback. Each marker's lower bound is the marker before it, so SF1 to SF5
        /// keep their order; SF1 is bounded by the X axis minimum.
        /// </summary>
        private void tuneSplitFuelLeft_Tapped(object sender, EventArgs e)
        {
            try
            {
                int mainGraphSelected = 0;

                if (this.fuelingImage.BackgroundColor == Color.LimeGreen)
                {
                    mainGraphSelected = 1;
                }

                // The X axis interval is used only when the selected series is empty.
                double increment = ((NumericXAxis)this.chart.Axes[0]).Interval;

                if (((List<ChartDataPoint>)this.chart.Series[mainGraphSelected].ItemsSource).Count > 0)
                {
                    // The spacing of the first two points sets the step; a series with one point
                    // throws on index 1, is caught, and moves nothing. With points at X 0.0 and
                    // 0.2 the step below becomes 0.05.
                    increment = ((List<ChartDataPoint>)this.chart.Series[mainGraphSelected].ItemsSource)[1].X - ((List<ChartDataPoint>)this.chart.Series[mainGraphSelected].ItemsSource)[0].X;
                }

                increment = increment / 4;

                double selectedPoint1 = 0;
                double selectedPoint2 = 0;
                double selectedPoint3 = 0;
                double selectedPoint4 = 0;
                double selectedPoint5 = 0;

                var selectedFuelPoint = new List<ChartDataPoint>();

                // The picker index chooses which marker moves: index 0 moves series 2 (SF1) and
                // index 4 moves series 6 (SF5). A picker with no selection matches no case.
                switch (this.splitFuelPicker.SelectedIndex)
                {

                    case 0: // SF1
                        selectedPoint1 = ((List<ChartDataPoint>)this.chart.Series[2].ItemsSource)[0].X;

                        // A strict check: a marker that would land exactly on the minimum is set
                        // to the minimum anyway, with the same result.
                        if ((selectedPoint1 - increment) > ((NumericXAxis)this.chart.Axes[0]).MinimumValue)
                        {
                            selectedPoint1 -= increment;
                        }
                        else
                        {
                            selectedPoint1 = ((NumericXAxis)this.chart.Axes[0]).MinimumValue;
                        }


                        // Each marker is a vertical line from Y 0 to 20, with both points at the
                        // new X.
                        selectedFuelPoint.Add(new ChartDataPoint(selectedPoint1, 0));
                        selectedFuelPoint.Add(new ChartDataPoint(selectedPoint1, 20));

                        this.chart.Series[2].ItemsSource = selectedFuelPoint;

                        // Scales the marker X as X × 255 ÷ MapScale × 10, rounded to a whole
                        // number in decimal arithmetic. With X 2.0 and MapScale 255: 2.0 × 255 ÷
                        // 255 = 2, times 10 gives 20. A MapScale of 0 throws, and the catch then
                        // leaves the marker already redrawn but nothing stored or passed on.
                        App.SharedConnectedDevice.SetupTableData.FirstSplitFuel = Convert.ToInt32(Math.Round((Convert.ToDecimal(Convert.ToDecimal(selectedPoint1) * Convert.ToDecimal(255)) / Convert.ToDecimal(App.SharedConnectedDevice.SetupTableData.MapScale))* 10, 0));

                        // The (Byte) cast keeps only the low eight bits of the stored value. The
                        // second argument differs for each marker.
                        this.ThreePartWriteCallback.Invoke(230, 93, (Byte)App.SharedConnectedDevice.SetupTableData.FirstSplitFuel);

                        break;
                    case 1: // SF2

                        selectedPoint2 = ((List<ChartDataPoint>)this.chart.Series[3].ItemsSource)[0].X;
                        selectedPoint1 = ((List<ChartDataPoint>)this.chart.Series[2].ItemsSource)[0].X;

                        // SF2 cannot move below SF1; when the step would cross it, SF2 is placed
                        // exactly on SF1's X.
                        if ((selectedPoint2 - increment) > selectedPoint1)
                        {
                            selectedPoint2 -= increment;
                        }
                        else
                        {
                            selectedPoint2 = selectedPoint1;
                        }

                        selectedFuelPoint.Add(new ChartDataPoint(selectedPoint2, 0));
                        selectedFuelPoint.Add(new ChartDataPoint(selectedPoint2, 20));

                        this.chart.Series[3].ItemsSource = selectedFuelPoint;


                        // Same scaling as for SF1, stored in SecondSplitFuel.
                        App.SharedConnectedDevice.SetupTableData.SecondSplitFuel = Convert.ToInt32(Math.Round((Convert.ToDecimal(Convert.ToDecimal(selectedPoint2) * Convert.ToDecimal(255)) / Convert.ToDecimal(App.SharedConnectedDevice.SetupTableData.MapScale))* 10, 0));

                        this.ThreePartWriteCallback.Invoke(230, 40, (Byte)App.SharedConnectedDevice.SetupTableData.SecondSplitFuel);

                        break;
                    case 2: // SF3

                        selectedPoint3 = ((List<ChartDataPoint>)this.chart.Series[4].ItemsSource)[0].X;
                        selectedPoint2 = ((List<ChartDataPoint>)this.chart.Series[3].ItemsSource)[0].X;

                        // SF3 is held at or right of SF2 in the same way.
                        if ((selectedPoint3 - increment) > selectedPoint2)
                        {
                            selectedPoint3 -= increment;
                        }
                        else
                        {
                            selectedPoint3 = selectedPoint2;
                        }

                        selectedFuelPoint.Add(new ChartDataPoint(selectedPoint3, 0));
                        selectedFuelPoint.Add(new ChartDataPoint(selectedPoint3, 20));

                        this.chart.Series[4].ItemsSource = selectedFuelPoint;

                        App.SharedConnectedDevice.SetupTableData.ThirdSplitFuel = Convert.ToInt32(Math.Round((Convert.ToDecimal(Convert.ToDecimal(selectedPoint3) * Convert.ToDecimal(255)) / Convert.ToDecimal(App.SharedConnectedDevice.SetupTableData.MapScale))* 10, 0));

                        this.ThreePartWriteCallback.Invoke(230, 57, (Byte)App.SharedConnectedDevice.SetupTableData.ThirdSplitFuel);


                        break;
                    case 3: // SF4

                        selectedPoint4 = ((List<ChartDataPoint>)this.chart.Series[5].ItemsSource)[0].X;
                        selectedPoint3 = ((List<ChartDataPoint>)this.chart.Series[4].ItemsSource)[0].X;

                        // SF4 is held at or right of SF3 in the same way.
                        if ((selectedPoint4 - increment) > selectedPoint3)
                        {
                            selectedPoint4 -= increment;
                        }
                        else
                        {
                            selectedPoint4 = selectedPoint3;
                        }

                        selectedFuelPoint.Add(new ChartDataPoint(selectedPoint4, 0));
                        selectedFuelPoint.Add(new ChartDataPoint(selectedPoint4, 20));

                        this.chart.Series[5].ItemsSource = selectedFuelPoint;

                        App.SharedConnectedDevice.SetupTableData.FourthSplitFuel = Convert.ToInt32(Math.Round((Convert.ToDecimal(Convert.ToDecimal(selectedPoint4) * Convert.ToDecimal(255)) / Convert.ToDecimal(App.SharedConnectedDevice.SetupTableData.MapScale))* 10, 0));

                        this.ThreePartWriteCallback.Invoke(230, 41, (Byte)App.SharedConnectedDevice.SetupTableData.FourthSplitFuel);


                        break;
                    case 4: // SF5
                        selectedPoint5 = ((List<ChartDataPoint>)this.chart.Series[6].ItemsSource)[0].X;
                        selectedPoint4 = ((List<ChartDataPoint>)this.chart.Series[5].ItemsSource)[0].X;

                        // SF5 is held at or right of SF4, the last link in the chain that keeps
                        // all five markers in order.
                        if ((selectedPoint5 - increment) > selectedPoint4)
                        {
                            selectedPoint5 -= increment;
                        }
                        else
                        {
                            selectedPoint5 = selectedPoint4;
                        }

                        selectedFuelPoint.Add(new ChartDataPoint(selectedPoint5, 0));
                        selectedFuelPoint.Add(new ChartDataPoint(selectedPoint5, 20));

                        this.chart.Series[6].ItemsSource = selectedFuelPoint;

                        // Same scaling as the other markers, stored in FifthSplitFuel before it is
                        // passed on.
                        App.SharedConnectedDevice.SetupTableData.FifthSplitFuel = Convert.ToInt32(Math.Round((Convert.ToDecimal(Convert.ToDecimal(selectedPoint5) * Convert.ToDecimal(255)) / Convert.ToDecimal(App.SharedConnectedDevice.SetupTableData.MapScale))* 10, 0));

                        this.ThreePartWriteCallback.Invoke(230, 96, (Byte)App.SharedConnectedDevice.SetupTableData.FifthSplitFuel);

                        break;

                }

            }
            catch (Exception ex)
            {
            // Exceptions raised in any marker case, including the callback, are only reported;
            // markers already moved on the chart stay where they are.
            Crashes.TrackError(ex);
            }

        }
    }
}
