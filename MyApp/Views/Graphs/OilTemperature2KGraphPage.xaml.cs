/*
 * Displays and edits a temperature curve. BindGraph turns each byte of the shared connected
 * device's OilTemperature2KGraphData into a chart point, and the tune handlers change those points
 * and send them back through WriteGraphChange and the graph-write callback. Series 0 holds the
 * curve, and series 1 holds a two-point vertical line whose X marks the selected point. The
 * tuning, info-label and left/right handlers all read that X from series 1. The tuning mode comes
 * from a picker whose index is kept in the view model, while flash write, offline mode, exit and
 * active-page tracking are handed to callbacks given to the constructor.
 */
using MyApp.Helpers;
using MyApp.Models;
using MyApp.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyApp.Views.Graphs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OilTemperature2KGraphPage : ContentPage
    {
        /// <summary>
        /// Last size seen by OnSizeAllocated, kept so that UpdateLayout runs only when the
        /// allocated size really changes.
        /// </summary>
        double width;
        double height;

        /// <summary>
        /// Callbacks supplied by the page's creator; the page only invokes them and never reassigns
        /// them after construction.
        /// </summary>
        Action<string> SetActiveRealTimePageCallback;
        Action FlashWriteCallback;
        Action<byte[]> GraphWriteCallback;
        Action ExitCallback;
        Action OfflineModeCallback;

        public OilTemperature2KGraphPage(Action flashWriteCallback, Action<byte[]> graphWriteCallback,
            BaseViewModel vm, Action<string> setActiveRealTimePageCallback, Action exitCallback, Action offlineModeCallback)
        {
            InitializeComponent();           
            BindingContext = vm;
            SetActiveRealTimePageCallback = setActiveRealTimePageCallback;
            FlashWriteCallback = flashWriteCallback;
            GraphWriteCallback = graphWriteCallback;
            ExitCallback = exitCallback;
            OfflineModeCallback = offlineModeCallback;

            // Read before layout, when Xamarin.Forms reports -1 for both, so the first real
            // OnSizeAllocated always counts as a change and sets the initial layout.
            width = this.Width;
            height = this.Height;

            // Restores the tuning mode stored in the view model, so a new instance of this page
            // opens with the mode last chosen.
            tuningModePicker.SelectedIndex = vm.GraphTuningModeIndex;

            // Must follow InitializeComponent, because BindGraph reads the chart, its axes and the
            // info label created from XAML.
            BindGraph();

            // The theme is checked only here, so the X axis colour stays as chosen at construction
            // even if the app theme changes while the page is open.
            if (Xamarin.Forms.Application.Current.RequestedTheme == OSAppTheme.Dark)
            {
                XAxis.Stroke = new Infragistics.XamarinForms.SolidColorBrush(Xamarin.Forms.Color.Yellow);
            }
            else
            {
                XAxis.Stroke = new Infragistics.XamarinForms.SolidColorBrush(Xamarin.Forms.Color.Black);
            }

        }
        
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The subscription is added on appearing and removed in OnDisappearing, so a
            // "ReloadPage" message rebuilds the graph only while the page is visible; the rebuild
            // is queued on the main thread because the message can be sent from any thread and
            // BindGraph touches UI controls.
            MessagingCenter.Subscribe<object, object>(this, "ReloadPage", (sender, args) => 
            {

                Device.BeginInvokeOnMainThread(() => {
                    BindGraph();
                });
            });
        }

        protected override void OnDisappearing()
        {
            // Tells the owner that the charts page is again the active real-time page once this
            // one leaves view.
            SetActiveRealTimePageCallback("ChartsPage");
            MessagingCenter.Unsubscribe<object, object>(this, "ReloadPage");

        }
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // Exact comparison with the cached size; repeated allocations of the same size skip
            // UpdateLayout.
            if (this.width != width || this.height != height)
            {
                this.width = width;
                this.height = height;

                UpdateLayout();
            }
        }
        private void UpdateLayout()
        {
            // Landscape, for example 800 by 400, shows the horizontal grid and stops the rotate
            // prompt; portrait or square sizes show the vertical grid and animate the
            // rotate-device image.
            if (width > height)
            {
                this.horizontalGridView.IsVisible = true;
                this.verticalGridView.IsVisible = false;
                this.rotateDeviceImage.IsAnimationPlaying = false;
            }
            else
            {
                this.horizontalGridView.IsVisible = false;
                this.verticalGridView.IsVisible = true;
                this.rotateDeviceImage.IsAnimationPlaying = true;
            }
        }

        private void BindGraph()
        {        
            // Rebuilds series 0 from the device table on every call, but creates the adjustment
            // line only once, so a reload keeps the line where the user moved it.
            try
            {
                List<ChartDataPoint> points = new List<ChartDataPoint>();

                ((Infragistics.XamarinForms.Controls.Charts.Series)chart.Series[0]).ItemsSource = null;
 

                
                infoLabel.TextColor = Xamarin.Forms.Color.Green;

                // Points start at X = -40 and step by 10, with Y = byte - 100; bytes 100, 110, 95
                // give (-40, 0), (-30, 10), (-20, -5). An 18-byte table, the size WriteGraphChange
                // produces, runs from -40 to 130.
                double x = -40;
                foreach (byte item in App.SharedConnectedDevice.SetupTableData.OilTemperature2KGraphData)
                {
                    var p = new ChartDataPoint(x, Convert.ToDouble(item) - 100);
                    points.Add(p);
                    x = x + 10;
                }

                ((Infragistics.XamarinForms.Controls.Charts.Series)chart.Series[0]).ItemsSource = points;



                // Null only before the first bind, so this block sets the initial line position
                // and later reloads leave it alone.
                if (((Infragistics.XamarinForms.Controls.Charts.Series)chart.Series[1]).ItemsSource == null)
                {
                    List<ChartDataPoint> adjustmentPoints = new List<ChartDataPoint>();
                    // Both points sit at the X axis minimum, one at the Y axis minimum and one at
                    // the maximum, which draws a vertical line across the full plot height.
                    adjustmentPoints.Add(new ChartDataPoint(((Infragistics.XamarinForms.Controls.Charts.NumericXAxis)chart.Axes[0]).MinimumValue, ((Infragistics.XamarinForms.Controls.Charts.NumericYAxis)chart.Axes[1]).MinimumValue));
                    adjustmentPoints.Add(new ChartDataPoint(((Infragistics.XamarinForms.Controls.Charts.NumericXAxis)chart.Axes[0]).MinimumValue, ((Infragistics.XamarinForms.Controls.Charts.NumericYAxis)chart.Axes[1]).MaximumValue));
                    ((Infragistics.XamarinForms.Controls.Charts.Series)chart.Series[1]).ItemsSource = adjustmentPoints;
                }

                // Refreshes the label from the rebuilt series and the current line position.
                SetGraphInfoLabel();

            }
            catch (Exception ex)
            {
                var a = ex.Message;
            }

        }
        /// <summary>
        /// Converts series 0 back into the shared table and passes a 19-byte packet to
        /// GraphWriteCallback; it contains no await, so the returned Task is already complete when
        /// the method returns.
        /// </summary>
        public async Task WriteGraphChange()
        {
            try
            {
                int i = 0;

                // One leading byte plus the 18 table bytes.
                byte[] graphData = new byte[19];
                // The shared table is replaced, so other readers of SetupTableData see the edited
                // curve even before the device write happens.
                App.SharedConnectedDevice.SetupTableData.OilTemperature2KGraphData = new byte[18];

                List<ChartDataPoint> points = (List<ChartDataPoint>)((Infragistics.XamarinForms.Controls.Charts.Series)chart.Series[0]).ItemsSource;

                foreach (ChartDataPoint item in points)
                {
                    // Reverses BindGraph's Y = byte - 100, so Y = -5 becomes 95. Convert.ToByte
                    // rounds fractional values and throws OverflowException outside 0 to 255,
                    // which the empty catch absorbs, so in that case no packet is sent.
                    App.SharedConnectedDevice.SetupTableData.OilTemperature2KGraphData[i] = Convert.ToByte(item.Y + 100);
                    i = i + 1;
                }

                // The fixed value 223 always leads the packet, ahead of the table bytes copied in
                // order below.
                graphData[0] = Convert.ToByte(223);
                i = 1;
                foreach (byte b in App.SharedConnectedDevice.SetupTableData.OilTemperature2KGraphData)
                {
                    graphData[i] = b;
                    i = i + 1;
                }

                if (graphData.Length > 1)
                {
                    // The packet goes to the caller-supplied callback; this page does not talk to
                    // the device itself.
                    GraphWriteCallback(graphData);
                }

            }
            catch { }
            return;
        }

        public void SetGraphInfoLabel()
        {
            try
            {
                int seriesIndex = 0;

                List<ChartDataPoint> adjustmentPoints = (List<ChartDataPoint>)((Infragistics.XamarinForms.Controls.Charts.Series)chart.Series[1]).ItemsSource;
                List<ChartDataPoint> seriesPoints = (List<ChartDataPoint>)((Infragistics.XamarinForms.Controls.Charts.Series)chart.Series[seriesIndex]).ItemsSource;

                // Takes the first curve point at or to the right of the line. With the line at its
                // initial axis-minimum position, that is usually the first point, giving for
                // example "Temperature: -40 °C; Cycle Compensation: 0%". If no point qualifies,
                // First throws and the label keeps its previous text.
                var point = seriesPoints.First(x => x.X >= adjustmentPoints[0].X);

                infoLabel.Text = "Temperature: " + Math.Round(point.X, 2) + " °C; Cycle Compensation: " + point.Y + "%";
            }
            catch
            {

            }
        }

        /// <summary>
        /// Raises curve points by 1 according to the picker mode, clamping at the Y axis maximum,
        /// then updates the label and writes the curve to the device. The points are changed in
        /// place in the list that series 0 already holds.
        /// </summary>
        private async void tuneUp_Tapped(object sender, EventArgs e)
        {
            try
            {
                int seriesIndex = 0;

                List<ChartDataPoint> points = (List<ChartDataPoint>)((Infragistics.XamarinForms.Controls.Charts.Series)chart.Series[seriesIndex]).ItemsSource;
                var adjustmentLineX = ((List<ChartDataPoint>)((Infragistics.XamarinForms.Controls.Charts.Series)chart.Series[1]).ItemsSource)[0].X;
                var maxY = ((Infragistics.XamarinForms.Controls.Charts.NumericYAxis)chart.Axes[1]).MaximumValue;

                double increment = 1;
                // Picker indices follow the order in the comment below: 0 moves only the selected
                // point, 1 all points, 2 points left of and at the line, 3 points right of and at
                // the line, and 4 flattens the curve.
                switch (tuningModePicker.SelectedIndex)
                {
                    //"Easy Tune Off", "Tune All", "Tune All Left", "Tune All Right", "Initialise"
                    case 1:
                        foreach (var dataPoint in points)
                        {
                            // Clamp example: with an axis maximum of 50, Y = 49.5 would become
                            // 50.5, so it is set to 50 instead; Y = 40 simply becomes 41.
                            if (dataPoint.Y + increment <= maxY)
                            {
                                dataPoint.Y += increment;
                            }
                            else
                            {
                                dataPoint.Y = maxY;
                            }
                        }
                        break;
                    case 3:
                        foreach (var dataPoint in points)
                        {
                            // Uses X greater than or equal to the line, so the selected point
                            // itself moves along with everything to its right.
                            if (dataPoint.X >= adjustmentLineX)
                            {
                                if (dataPoint.Y + increment <= maxY)
                                {
                                    dataPoint.Y += increment;
                                }
                                else
                                {
                                    dataPoint.Y = maxY;
                                }
                            }
                        }
                        break;
                    case 2:
                        foreach (var dataPoint in points)
                        {
                            // Mirror of the right-hand case: the selected point and every point to
                            // its left move.
                            if (dataPoint.X <= adjustmentLineX)
                            {
                                if (dataPoint.Y + increment <= maxY)
                                {
                                    dataPoint.Y += increment;
                                }
                                else
                                {
                                    dataPoint.Y = maxY;
                                }
                            }
                        }
                        break;
                    case 0:
                        foreach (var dataPoint in points)
                        {
                            // Exact double equality works because the line's X is copied from a
                            // curve point by tuneLeft or tuneRight. While the line is still at an
                            // axis minimum that matches no point, nothing changes.
                            if (dataPoint.X == adjustmentLineX)
                            {
                                if (dataPoint.Y + increment <= maxY)
                                {
                                    dataPoint.Y += increment;
                                }
                                else
                                {
                                    dataPoint.Y = maxY;
                                }
                                break;
                            }
                        }
                        break;
                    case 4:
                        foreach (var dataPoint in points)
                        {
                            // Sets every point to the selected point's Y, whether up or down was
                            // tapped, the same as initialiseGraph_Tapped.
                            if (dataPoint.X == adjustmentLineX)
                            {
                                var y = dataPoint.Y;
                                foreach (var dataPoint2 in points)
                                {
                                    dataPoint2.Y = y;
                                }
                                break;
                            }
                        }
                        break;
                }

                ((Infragistics.XamarinForms.Controls.Charts.Series)chart.Series[seriesIndex]).ItemsSource = points;
                // The label is refreshed before the write, so it shows the new value even if the
                // conversion in WriteGraphChange fails.
                SetGraphInfoLabel();
                await WriteGraphChange();

            }
            catch { }
        }
        /// <summary>
        /// Mirror of tuneUp_Tapped: lowers the chosen points by 1 and clamps at the Y axis minimum,
        /// with the same picker modes, label refresh and device write.
        /// </summary>
        private async void tuneDown_Tapped(object sender, EventArgs e)
        {
            try
            {
                int seriesIndex = 0;

                List<ChartDataPoint> points = (List<ChartDataPoint>)((Infragistics.XamarinForms.Controls.Charts.Series)chart.Series[seriesIndex]).ItemsSource;
                var adjustmentLineX = ((List<ChartDataPoint>)((Infragistics.XamarinForms.Controls.Charts.Series)chart.Series[1]).ItemsSource)[0].X;
                var minY = ((Infragistics.XamarinForms.Controls.Charts.NumericYAxis)chart.Axes[1]).MinimumValue;

                double increment = 1;
                switch (tuningModePicker.SelectedIndex)
                {
                    //"Easy Tune Off", "Tune All", "Tune All Left", "Tune All Right", "Initialise"
                    case 1:
                        foreach (var dataPoint in points)
                        {
                            // Clamp example: with an axis minimum of -20, Y = -19.5 would become
                            // -20.5, so it is set to -20.
                            if (dataPoint.Y - increment >= minY)
                            {
                                dataPoint.Y -= increment;
                            }
                            else
                            {
                                dataPoint.Y = minY;
                            }
                        }
                        break;
                    case 3:
                        foreach (var dataPoint in points)
                        {
                            if (dataPoint.X >= adjustmentLineX)
                            {
                                if (dataPoint.Y - increment >= minY)
                                {
                                    dataPoint.Y -= increment;
                                }
                                else
                                {
                                    dataPoint.Y = minY;
                                }
                            }
                        }
                        break;
                    case 2:
                        foreach (var dataPoint in points)
                        {
                            if (dataPoint.X <= adjustmentLineX)
                            {
                                if (dataPoint.Y - increment >= minY)
                                {
                                    dataPoint.Y -= increment;
                                }
                                else
                                {
                                    dataPoint.Y = minY;
                                }
                            }
                        }
                        break;
                    case 0:
                        foreach (var dataPoint in points)
                        {
                            if (dataPoint.X == adjustmentLineX)
                            {
                                if (dataPoint.Y - increment >= minY)
                                {
                                    dataPoint.Y -= increment;
                                }
                                else
                                {
                                    dataPoint.Y = minY;
                                }
                                break;
                            }
                        }
                        break;
                    case 4:
                        foreach (var dataPoint in points)
                        {
                            if (dataPoint.X == adjustmentLineX)
                            {
                                var y = dataPoint.Y;
                                foreach (var dataPoint2 in points)
                                {
                                    dataPoint2.Y = y;
                                }
                                break;
                            }
                        }
                        break;
                }

                ((Infragistics.XamarinForms.Controls.Charts.Series)chart.Series[seriesIndex]).ItemsSource = points;
                SetGraphInfoLabel();
                await WriteGraphChange();

            }
            catch { }
        }
        /// <summary>
        /// Moves the adjustment line one point to the left by replacing series 1 with a new
        /// vertical pair at the previous point's X; the curve itself and the device are not
        /// changed.
        /// </summary>
        private void tuneLeft_Tapped(object sender, EventArgs e)
        {
            try
            {
                int seriesIndex = 0;
                List<ChartDataPoint> points = new List<ChartDataPoint>();

                List<ChartDataPoint> seriesPoints = (List<ChartDataPoint>)((Infragistics.XamarinForms.Controls.Charts.Series)chart.Series[seriesIndex]).ItemsSource;
                List<ChartDataPoint> adjustmentPoints = (List<ChartDataPoint>)((Infragistics.XamarinForms.Controls.Charts.Series)chart.Series[1]).ItemsSource;

                // If the line is not on a curve point, Find returns null and IndexOf returns -1,
                // so the index check below leaves the line where it is.
                var point = seriesPoints.Find(p => p.X == adjustmentPoints[0].X);
                int index = seriesPoints.IndexOf(point);
                if (index >= 1)
                {
                    // A fresh list is built instead of changing the existing pair, so the chart
                    // receives a new ItemsSource for series 1.
                    points.Add(new ChartDataPoint(seriesPoints[index - 1].X, ((Infragistics.XamarinForms.Controls.Charts.NumericYAxis)chart.Axes[1]).MinimumValue));
                    points.Add(new ChartDataPoint(seriesPoints[index - 1].X, ((Infragistics.XamarinForms.Controls.Charts.NumericYAxis)chart.Axes[1]).MaximumValue));

                    ((Infragistics.XamarinForms.Controls.Charts.Series)chart.Series[1]).ItemsSource = points;
                    SetGraphInfoLabel();
                }
            }
            catch { }
        }
        /// <summary>
        /// Moves the adjustment line one point to the right, in the same way as tuneLeft_Tapped
        /// moves it left.
        /// </summary>
        private void tuneRight_Tapped(object sender, EventArgs e)
        {
            try
            {
                int seriesIndex = 0;
                List<ChartDataPoint> points = new List<ChartDataPoint>();

                List<ChartDataPoint> seriesPoints = (List<ChartDataPoint>)((Infragistics.XamarinForms.Controls.Charts.Series)chart.Series[seriesIndex]).ItemsSource;
                List<ChartDataPoint> adjustmentPoints = (List<ChartDataPoint>)((Infragistics.XamarinForms.Controls.Charts.Series)chart.Series[1]).ItemsSource;

                // From the initial axis-minimum position no point matches, so index is -1 and
                // index + 1 is 0, which moves the line onto the first curve point; this is how the
                // line first reaches a real point.
                var point = seriesPoints.Find(p => p.X == adjustmentPoints[0].X);
                int index = seriesPoints.IndexOf(point);
                if (index < seriesPoints.Count)
                {
                    points.Add(new ChartDataPoint(seriesPoints[index + 1].X, ((Infragistics.XamarinForms.Controls.Charts.NumericYAxis)chart.Axes[1]).MinimumValue));
                    points.Add(new ChartDataPoint(seriesPoints[index + 1].X, ((Infragistics.XamarinForms.Controls.Charts.NumericYAxis)chart.Axes[1]).MaximumValue));

                    ((Infragistics.XamarinForms.Controls.Charts.Series)chart.Series[1]).ItemsSource = points;
                    SetGraphInfoLabel();
                }
            }
            catch { }
        }
        /// <summary>
        /// Flattens the whole curve to the Y value of the point under the line and writes it to the
        /// device; if the line is not on a point, the curve is unchanged, but it is still
        /// rewritten.
        /// </summary>
        private async void initialiseGraph_Tapped(object sender, EventArgs e)
        {
            try
            {
                int seriesIndex = 0;

                List<ChartDataPoint> points = (List<ChartDataPoint>)((Infragistics.XamarinForms.Controls.Charts.Series)chart.Series[seriesIndex]).ItemsSource;
                var adjustmentLineX = ((List<ChartDataPoint>)((Infragistics.XamarinForms.Controls.Charts.Series)chart.Series[1]).ItemsSource)[0].X;

                foreach (var dataPoint in points)
                {
                    if (dataPoint.X == adjustmentLineX)
                    {
                        var y = dataPoint.Y;
                        foreach (var dataPoint2 in points)
                        {
                            dataPoint2.Y = y;
                        }
                        break;
                    }
                }

                ((Infragistics.XamarinForms.Controls.Charts.Series)chart.Series[seriesIndex]).ItemsSource = points;
                SetGraphInfoLabel();
                await WriteGraphChange();

            }
            catch { }
        }
        private void flashWrite_Tapped(object sender, EventArgs e)
        {
            // Flash writing is handled entirely by the caller's callback.
            FlashWriteCallback();
        }
        private void tuningModePicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            BaseViewModel vm = (BaseViewModel)BindingContext;
            // Stores the mode in the view model, where the constructor reads it back for later
            // instances of the page.
            vm.GraphTuningModeIndex = tuningModePicker.SelectedIndex;
        }
        private void tuneMenu_Tapped(object sender, EventArgs e)
        {
            BaseViewModel vm = (BaseViewModel)BindingContext;

            // Each tap switches the tune options size between 0 and 175.
            if(vm.GraphTuneOptionsSize == 0)
            {
                vm.GraphTuneOptionsSize = 175;
            }
            else
            {
                vm.GraphTuneOptionsSize = 0;
            }
        }
        private void OfflineMode_Clicked(object sender, EventArgs e)
        {
            try
            {
                OfflineModeCallback();
            }
            catch (Exception ex)
            {

                // Exceptions from the callback are reported to App Center instead of ending the
                // tap handler.
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }

        private void ExitThread_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Same as offline mode: the exit work happens in the callback, and any exception
                // it throws is reported to App Center.
                ExitCallback();
            }
            catch (Exception ex)
            {

                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }
    }
}
