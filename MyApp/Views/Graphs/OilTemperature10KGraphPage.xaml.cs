/*
 * Shows a device curve stored as one byte per 10 °C step and lets the user edit it from tap
 * handlers, sending each edit back through callbacks supplied by whoever creates the page.
 * BindGraph reads the shared byte array from the connected device's setup table into chart series
 * 0. It also places a vertical marker as series 1, and the marker picks which points a tuning step
 * changes. The left and right handlers only move the marker. The up, down and initialise handlers
 * change series 0, refresh the label, then call WriteGraphChange, which encodes the points back
 * into the shared array and a 19-byte command. While the page is shown, a "ReloadPage" message
 * rebinds the chart, and size changes switch between landscape and portrait grids.
 */
namespace MyApp.Views.Graphs
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Infragistics.XamarinForms.Controls.Charts;
    using MyApp.Helpers;
    using MyApp.Models;
    using MyApp.ViewModels;
    using Microsoft.AppCenter.Crashes;
    using Xamarin.Essentials;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OilTemperature10KGraphPage : ContentPage
    {
        /// <summary>
        /// Last size seen by OnSizeAllocated, kept so the grid switch runs only when the size
        /// really changes.
        /// </summary>
        double width;
        double height;
        /// <summary>
        /// Actions supplied by the creator; the page itself sends nothing to the device, it only
        /// calls these.
        /// </summary>
        Action<string> SetActiveRealTimePageCallback;
        Action FlashWriteCallback;
        Action<byte[]> GraphWriteCallback;
        Action ExitCallback;
        Action OfflineModeCallback;
        public OilTemperature10KGraphPage(
            Action flashWriteCallback,
            Action<byte[]> graphWriteCallback,
            BaseViewModel vm,
            Action<string> setActiveRealTimePageCallback,
            Action exitCallback, Action offlineModeCallback)
        {
            // The view model becomes the binding context and holds the tuning mode index and the
            // options menu size, so both outlive this page instance.
            InitializeComponent();

            BindingContext = vm;
            SetActiveRealTimePageCallback = setActiveRealTimePageCallback;
            FlashWriteCallback = flashWriteCallback;
            GraphWriteCallback = graphWriteCallback;
            ExitCallback = exitCallback;
            OfflineModeCallback = offlineModeCallback;

            // Width and Height are read before any layout, when Xamarin.Forms reports -1, so the
            // first real OnSizeAllocated always differs and calls UpdateLayout.
            width = Width;
            height = Height;
            // Restores the saved tuning mode; the SelectedIndexChanged handler then writes the
            // same value back to the view model.
            tuningModePicker.SelectedIndex = vm.GraphTuningModeIndex;
            BindGraph();

            // The theme is read only here, so the axis stroke does not follow a theme change while
            // the page exists.
            if (Xamarin.Forms.Application.Current.RequestedTheme == OSAppTheme.Dark)
            {
                XAxis.Stroke = new Infragistics.XamarinForms.SolidColorBrush(Color.Yellow);
            }
            else
            {
                XAxis.Stroke = new Infragistics.XamarinForms.SolidColorBrush(Color.Black);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Any sender of "ReloadPage" triggers a rebind and its arguments are ignored; the work
            // is posted to the main thread because it touches chart and label controls.
            MessagingCenter.Subscribe<object, object>(this, "ReloadPage", (sender, args) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    BindGraph();
                });
            });
        }

        protected override void OnDisappearing()
        {
            // Reports "ChartsPage" as the active real-time page and drops the subscription so a
            // hidden page stops rebinding.
            SetActiveRealTimePageCallback.Invoke("ChartsPage");
            MessagingCenter.Unsubscribe<object, object>(this, "ReloadPage");
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            if (this.width != width || this.height != height)
            {
                this.width = width;
                this.height = height;

                UpdateLayout();
            }
        }

        void UpdateLayout()
        {
            // Width greater than height counts as landscape; a square size falls to portrait,
            // where the rotate animation plays and the vertical grid shows.
            if (width > height)
            {
                // Landscape
                horizontalGridView.IsVisible = true;
                verticalGridView.IsVisible = false;
                rotateDeviceImage.IsAnimationPlaying = false;
            }
            else
            {
                // Portrait
                horizontalGridView.IsVisible = false;
                verticalGridView.IsVisible = true;
                rotateDeviceImage.IsAnimationPlaying = true;
            }
        }

        void BindGraph()
        {
            try
            {
                var obj = new List<MyApp.Models.ChartDataPoint>();

                // Series 0 is cleared before reading, so if the read below throws, the chart is
                // left empty rather than showing stale points.
                chart.Series[0].ItemsSource = null;
                infoLabel.TextColor = Color.Green;
                // Point n gets X = -40 + 10n and Y = byte - 100; with the 18 bytes
                // WriteGraphChange stores, X runs from -40 to 130, and a byte of 130 at n = 2
                // plots as (-20, 30).
                int i = -40;

                foreach (byte value in App.SharedConnectedDevice.SetupTableData.OilTemperature10KGraphData)
                {
                    obj.Add(new MyApp.Models.ChartDataPoint(i, Convert.ToDouble(value) - 100));
                    i = i + 10;
                }

                chart.Series[0].ItemsSource = obj;

                // The marker is created only when none exists, so a reload keeps the user's marker
                // position; it starts at the X-axis minimum and spans the whole Y-axis range.
                if (chart.Series[1].ItemsSource == null)
                {
                    var obj2 = new List<MyApp.Models.ChartDataPoint>();
                    obj2.Add(new ChartDataPoint(((NumericAxisBase)chart.Axes[0]).MinimumValue, ((NumericAxisBase)chart.Axes[1]).MinimumValue));
                    obj2.Add(new ChartDataPoint(((NumericAxisBase)chart.Axes[0]).MinimumValue, ((NumericAxisBase)chart.Axes[1]).MaximumValue));
                    chart.Series[1].ItemsSource = obj2;
                }

                SetGraphInfoLabel();
            }
            catch (Exception ex)
            {
                var msg = ex.Message;
            }
        }

        /// <summary>
        /// Marked async but contains no await, so it runs to completion, including the callback,
        /// before the returned task is handed back.
        /// </summary>
        public async Task WriteGraphChange()
        {
            try
            {
                // Command layout: byte 0 holds 222 and bytes 1 to 18 hold the curve, one byte per
                // point in X order.
                byte[] commandMessage = new byte[19];
                // The shared array is replaced before it is filled, so fewer than 18 points leave
                // trailing zeros, more than 18 throw, and an exception midway leaves it partly
                // filled with nothing sent.
                App.SharedConnectedDevice.SetupTableData.OilTemperature10KGraphData = new byte[10
                    + 8];

                //update
                int i = 0;
                foreach (ChartDataPoint item in (List<ChartDataPoint>)chart.Series[0].ItemsSource)
                {
                    // Adding 100 undoes the offset from BindGraph; Convert.ToByte rounds to the
                    // nearest whole number and throws OverflowException outside 0 to 255, e.g. Y =
                    // 156 gives 256 and throws.
                    App.SharedConnectedDevice.SetupTableData
                        .OilTemperature10KGraphData[i] = Convert.ToByte((item.Y + (100)));
                    i++;
                }

                //write
                commandMessage[0] = Convert.ToByte(222);
                i = 1;
                // Copies the freshly encoded shared array into the command after the 222 header.
                foreach (byte value in App.SharedConnectedDevice.SetupTableData.OilTemperature10KGraphData)
                {
                    commandMessage[i] = value;
                    i++;
                }

                if (commandMessage.Length > 1)//Graph any data
                {
                    GraphWriteCallback.Invoke(commandMessage);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Describes the first point whose X is at or right of the marker, so the label still names
        /// a point if the marker sits between points; a marker at -40 over a byte of 100 gives
        /// "Temperature: -40 °C; Cycle Compensation: 0%". With no such point First throws and the
        /// old text stays.
        /// </summary>
        public void SetGraphInfoLabel()
        {
            try
            {
                var seriesIndex = 0;
                List<ChartDataPoint> chartDataPoints = chart.Series[seriesIndex].ItemsSource as List<ChartDataPoint>;
                List<ChartDataPoint> adjustmentPoints = chart.Series[1].ItemsSource as List<ChartDataPoint>;
                ChartDataPoint selectedDataPoint
                    = chartDataPoints.First(x => x.X >= adjustmentPoints[0].X);

                infoLabel.Text = "Temperature: " + Math.Round(selectedDataPoint.X, 2)
                    + " °C" + "; Cycle Compensation: "
                    + selectedDataPoint.Y + "%";
            }
            catch
            {
            }
        }

        /// <summary>
        /// Raises points by 1 according to the picker mode, clamping each at the Y-axis maximum;
        /// with a maximum of 50, a point at 49.5 becomes 50, not 50.5, and one at 48 becomes 49.
        /// </summary>
        async void tuneUp_Tapped(object sender, EventArgs e)
        {
            try
            {
                var seriesIndex = 0;
                List<ChartDataPoint> chartDataPoints = chart.Series[seriesIndex].ItemsSource as List<ChartDataPoint>;
                List<ChartDataPoint> adjustmentPoints = chart.Series[1].ItemsSource as List<ChartDataPoint>;

                double olValue = adjustmentPoints[0].X;
                double graphMaxThresholdValue = ((NumericAxisBase)chart.Axes[1]).MaximumValue;
                double minValue = 1;
                var tuningMode = tuningModePicker.SelectedIndex;
                // Picker index 0 is a single point, 1 all points, 2 the marker and everything left
                // of it, 3 the marker and everything right, 4 a flatten; any other index changes
                // nothing but still rewrites the curve.
                switch (tuningMode)
                {
                    case 1: //Tune All
                        foreach (ChartDataPoint chartDataPoint in chartDataPoints)
                        {
                            if ((chartDataPoint.Y + minValue) <= graphMaxThresholdValue)
                                chartDataPoint.Y = chartDataPoint.Y + minValue;
                            else
                                chartDataPoint.Y = graphMaxThresholdValue;
                        }
                        break;
                    case 3: //Tune All Right
                        foreach (ChartDataPoint chartDataPoint in chartDataPoints)
                        {
                            // Uses >= so the point under the marker is tuned along with those to
                            // its right; mode 2 likewise uses <=.
                            if (chartDataPoint.X >= olValue)
                            {
                                if ((chartDataPoint.Y + minValue) <= graphMaxThresholdValue)
                                    chartDataPoint.Y = chartDataPoint.Y + minValue;
                                else
                                    chartDataPoint.Y = graphMaxThresholdValue;
                            }
                        }
                        break;
                    case 2: //Tune All Left
                        foreach (ChartDataPoint chartDataPoint in chartDataPoints)
                        {
                            if (chartDataPoint.X <= olValue)
                            {
                                if ((chartDataPoint.Y + minValue) <= graphMaxThresholdValue)
                                    chartDataPoint.Y = chartDataPoint.Y + minValue;
                                else
                                    chartDataPoint.Y = graphMaxThresholdValue;
                            }
                        }
                        break;
                    case 0: //Tune Point
                        foreach (ChartDataPoint chartDataPoint in chartDataPoints)
                        {
                            // Exact double equality, so only a point whose X equals the marker's X
                            // is changed; the loop stops after the first match.
                            if (chartDataPoint.X == olValue)
                            {
                                if ((chartDataPoint.Y + minValue) <= graphMaxThresholdValue)
                                    chartDataPoint.Y = chartDataPoint.Y + minValue;
                                else
                                    chartDataPoint.Y = graphMaxThresholdValue;
                                break;
                            }
                        }
                        break;
                    // Copies the Y of the point under the marker onto every point; the step size
                    // plays no part, so up and down act the same here.
                    case 4: //Initialise
                        foreach (ChartDataPoint selectedPoint in chartDataPoints)
                        {
                            if (selectedPoint.X == olValue)
                            {
                                foreach (ChartDataPoint chartDataPoint in chartDataPoints)
                                {
                                    chartDataPoint.Y = selectedPoint.Y;
                                }
                                break;
                            }
                        }
                        break;
                    default: break;
                }

                // The same list is reassigned after its points were changed in place, then the
                // label and the device are updated in that order.
                chart.Series[seriesIndex].ItemsSource = chartDataPoints;
                SetGraphInfoLabel();
                await WriteGraphChange();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Mirror of tuneUp_Tapped: lowers points by 1 and clamps at the Y-axis minimum; with a
        /// minimum of -20, a point at -19.5 becomes -20.
        /// </summary>
        async void tuneDown_Tapped(object sender, EventArgs e)
        {
            try
            {
                var seriesIndex = 0;
                List<ChartDataPoint> chartDataPoints = chart.Series[seriesIndex].ItemsSource as List<ChartDataPoint>;
                List<ChartDataPoint> adjustmentPoints = chart.Series[1].ItemsSource as List<ChartDataPoint>;

                double olValue = adjustmentPoints[0].X;
                double graphMinThresholdValue = ((NumericAxisBase)chart.Axes[1]).MinimumValue;
                double minValue = 1;
                var tuningMode = tuningModePicker.SelectedIndex;
                switch (tuningMode)
                {
                    case 1: //Tune All
                        foreach (ChartDataPoint chartDataPoint in chartDataPoints)
                        {
                            if ((chartDataPoint.Y - minValue) >= graphMinThresholdValue)
                                chartDataPoint.Y = chartDataPoint.Y - minValue;
                            else
                                chartDataPoint.Y = graphMinThresholdValue;
                        }
                        break;
                    case 3: //Tune All Right
                        foreach (ChartDataPoint chartDataPoint in chartDataPoints)
                        {
                            if (chartDataPoint.X >= olValue)
                            {
                                if ((chartDataPoint.Y - minValue) >= graphMinThresholdValue)
                                    chartDataPoint.Y = chartDataPoint.Y - minValue;
                                else
                                    chartDataPoint.Y = graphMinThresholdValue;
                            }
                        }
                        break;
                    case 2: //Tune All Left
                        foreach (ChartDataPoint chartDataPoint in chartDataPoints)
                        {
                            if (chartDataPoint.X <= olValue)
                            {
                                if ((chartDataPoint.Y - minValue) >= graphMinThresholdValue)
                                    chartDataPoint.Y = chartDataPoint.Y - minValue;
                                else
                                    chartDataPoint.Y = graphMinThresholdValue;
                            }
                        }
                        break;
                    case 0: //Tune Point
                        foreach (ChartDataPoint chartDataPoint in chartDataPoints)
                        {
                            if (chartDataPoint.X == olValue)
                            {
                                if ((chartDataPoint.Y - minValue) >= graphMinThresholdValue)
                                    chartDataPoint.Y = chartDataPoint.Y - minValue;
                                else
                                    chartDataPoint.Y = graphMinThresholdValue;
                                break;
                            }
                        }
                        break;
                    case 4: //Initialise
                        foreach (ChartDataPoint selectedPoint in chartDataPoints)
                        {
                            if (selectedPoint.X == olValue)
                            {
                                foreach (ChartDataPoint chartDataPoint in chartDataPoints)
                                {
                                    chartDataPoint.Y = selectedPoint.Y;
                                }
                                break;
                            }
                        }
                        break;
                    default: break;
                }

                // As in tuneUp_Tapped, the modified list is reassigned, the label refreshed, then
                // the curve encoded and sent.
                chart.Series[seriesIndex].ItemsSource = chartDataPoints;
                SetGraphInfoLabel();
                await WriteGraphChange();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Moves the marker one point left by building a new two-point vertical line at the
        /// previous point's X; the curve and the device are untouched.
        /// </summary>
        void tuneLeft_Tapped(object sender, EventArgs e)
        {
            try
            {
                var seriesIndex = 0;
                var trendValues = new List<ChartDataPoint>();
                List<ChartDataPoint> chartDataPoints = chart.Series[seriesIndex].ItemsSource as List<ChartDataPoint>;
                List<ChartDataPoint> adjustmentPoints = chart.Series[1].ItemsSource as List<ChartDataPoint>;

                // The marker must sit exactly on a point's X for it to be found.
                ChartDataPoint currentPoint = chartDataPoints.Find(
                p => p.X == adjustmentPoints[0].X);

                var currentIndex = chartDataPoints.IndexOf(currentPoint);

                // Index 0 means the marker is on the first point, so it stays there.
                if (currentIndex >= 1)
                {
                    trendValues.Add(new ChartDataPoint(chartDataPoints[currentIndex - 1].X, ((NumericAxisBase)chart
                        .Axes[1]).MinimumValue));
                    trendValues.Add(new ChartDataPoint(chartDataPoints[currentIndex - 1].X, ((NumericAxisBase)chart
                        .Axes[1]).MaximumValue));
                    chart.Series[1].ItemsSource = trendValues;
                    SetGraphInfoLabel();
                }
            }
            catch
            {
            }
        }

        void tuneRight_Tapped(object sender, EventArgs e)
        {
            try
            {
                var seriesIndex = 0;
                var trendValues = new List<ChartDataPoint>();
                List<ChartDataPoint> chartDataPoints = chart.Series[seriesIndex].ItemsSource as List<ChartDataPoint>;
                List<ChartDataPoint> adjustmentPoints = chart.Series[1].ItemsSource as List<ChartDataPoint>;

                ChartDataPoint currentPoint = chartDataPoints.Find(
                p => p.X == adjustmentPoints[0].X);

                var currentIndex = chartDataPoints.IndexOf(currentPoint);
                // Index plus one is used, so on the last point the indexer throws
                // ArgumentOutOfRangeException and the catch leaves the marker where it is.
                if (currentIndex < chartDataPoints.Count)
                {
                    trendValues.Add(new ChartDataPoint(chartDataPoints[currentIndex + 1].X, ((NumericAxisBase)chart.Axes[1]).MinimumValue));
                    trendValues.Add(new ChartDataPoint(chartDataPoints[currentIndex + 1].X, ((NumericAxisBase)chart.Axes[1]).MaximumValue));
                    chart.Series[1].ItemsSource = trendValues;
                    SetGraphInfoLabel();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Flattens the whole curve to the value under the marker regardless of picker mode, then
        /// sends it; if no point matches the marker nothing changes but the unchanged curve is
        /// still written.
        /// </summary>
        async void initialiseGraph_Tapped(object sender, EventArgs e)
        {
            try
            {
                var seriesIndex = 0;
                List<ChartDataPoint> chartDataPoints = chart.Series[seriesIndex].ItemsSource as List<ChartDataPoint>;
                List<ChartDataPoint> adjustmentPoints = chart.Series[1].ItemsSource as List<ChartDataPoint>;

                double olValue = adjustmentPoints[0].X;

                foreach (ChartDataPoint selectedPoint in chartDataPoints)
                {
                    if (selectedPoint.X == olValue)
                    {
                        foreach (ChartDataPoint chartDataPoint in chartDataPoints)
                        {
                            chartDataPoint.Y = selectedPoint.Y;
                        }
                        break;
                    }
                }

                chart.Series[seriesIndex].ItemsSource = chartDataPoints;
                SetGraphInfoLabel();
                await WriteGraphChange();
            }
            catch
            {
            }
        }

        /// <summary>
        /// The flash write is handed wholly to the creator's callback; no curve data is passed from
        /// here.
        /// </summary>
        private void flashWrite_Tapped(object sender, EventArgs e)
        {
            FlashWriteCallback.Invoke();
        }

        /// <summary>
        /// Saves the mode into the view model so the constructor can restore it next time.
        /// </summary>
        private void tuningModePicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            ((BaseViewModel)BindingContext).GraphTuningModeIndex = tuningModePicker.SelectedIndex;
        }

        private void tuneMenu_Tapped(object sender, EventArgs e)
        {
            var obj = (BaseViewModel)BindingContext;

            // Toggles the options panel between 0 and 175; any other nonzero value also collapses
            // it to 0.
            if (obj.GraphTuneOptionsSize == 0)
            {
                obj.GraphTuneOptionsSize = 175;
            }
            else
            {
                obj.GraphTuneOptionsSize = 0;
            }
        }

        /// <summary>
        /// Unlike the tuning handlers, failures here are reported to App Center through
        /// Crashes.TrackError instead of being dropped.
        /// </summary>
        void OfflineMode_Clicked(object sender, System.EventArgs e)
        {
            try
            {
                OfflineModeCallback.Invoke();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Exit is delegated to the creator; exceptions from the callback are reported to App
        /// Center and the page stays.
        /// </summary>
        void ExitThread_Clicked(object sender, System.EventArgs e)
        {
            try
            {
                ExitCallback.Invoke();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
    }
}
