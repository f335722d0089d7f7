/*
 * Shows and edits two manifold-pressure timing-compensation curves (low and high RPM) from
 * App.SharedConnectedDevice.SetupTableData in an Infragistics chart. Series 0 holds the low curve,
 * series 1 the high curve, and series 2 a two-point vertical cursor. Which curve is active, and
 * whether both are drawn, is stored only as the LimeGreen or Transparent background of
 * manifoldPressureHighImage and showHideImage; BindGraph, SetGraphInfoLabel and the tune handlers
 * all read these colours. Left and right taps move the cursor between points, while up and down
 * taps change Y values of the active list in place, refresh the label and call WriteGraphChange.
 * The page rebinds on a ReloadPage message while shown and switches between landscape and portrait
 * grids as its size changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MyApp.Models;
using MyApp.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Infragistics.XamarinForms.Controls.Charts;
using Device = Xamarin.Forms.Device;
using Image = Xamarin.Forms.Image;
using Color = Xamarin.Forms.Color;
using Microsoft.AppCenter.Crashes;
using System.Threading.Tasks;

namespace MyApp.Views.Graphs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CruiseTimingGraphPage : ContentPage
    {
        #region Private Fields

        /// <summary>
        /// Last size seen by OnSizeAllocated; UpdateLayout runs only when a new allocation differs
        /// from these values.
        /// </summary>
        private double width;
        private double height;
        /// <summary>
        /// Called with "ChartsPage" when this page disappears, telling the owner which real-time
        /// page is active.
        /// </summary>
        private readonly Action<string> SetActiveRealTimePageCallback;
        private readonly Action FlashWriteCallback;
        private readonly Action<byte[]> GraphWriteCallback;

        #endregion Private Fields

        #region Public Constructor

        /// <summary>
        /// Any exception while building the page is sent to Crashes.TrackError and swallowed, so
        /// the constructor itself never throws.
        /// </summary>
        public CruiseTimingGraphPage(Action flashWriteCallback, Action<byte[]> graphWriteCallback, BaseViewModel vm, Action<string> setActiveRealTimePageCallback, Action exitCallback, Action offlineModeCallback)
        {
            try
            {
                InitializeComponent();
                BindingContext = vm;
                SetActiveRealTimePageCallback = setActiveRealTimePageCallback;
                FlashWriteCallback = flashWriteCallback;
                GraphWriteCallback = graphWriteCallback;

                // Before the first layout pass Xamarin.Forms reports Width and Height as -1, so
                // the first real OnSizeAllocated differs from these values and triggers
                // UpdateLayout.
                width = Width;
                height = Height;

                //manage buttons and bind graph
                manifoldPressureLowImage.BackgroundColor = Color.LimeGreen;
                // The page opens on the low-RPM curve. LimeGreen on these images is the selection
                // state that BindGraph and the handlers test, not only a visual cue.
                manifoldPressureHighImage.BackgroundColor = Color.Transparent;

                // Mirrors the view model's ShowAllGraphLines into the toggle colour, because
                // BindGraph decides which curves to fill from the colour and not from the view
                // model.
                if (vm.ShowAllGraphLines)
                {
                    showHideImage.BackgroundColor = Color.LimeGreen;
                }
                else
                {
                    showHideImage.BackgroundColor = Color.Transparent;
                }

                // Set before BindGraph; the tune handlers read this index as a
                // Constants.TuningMode value.
                tuningModePicker.SelectedIndex = vm.GraphTuningModeIndex;
                BindGraph();

                // The axis colour is chosen once, at construction, so a theme change while the
                // page is open does not recolour it.
                if (Application.Current.RequestedTheme == OSAppTheme.Dark)
                {
                    XAxis.Stroke = new Infragistics.XamarinForms.SolidColorBrush(Color.Yellow);
                }
                else
                {
                    XAxis.Stroke = new Infragistics.XamarinForms.SolidColorBrush(Color.Black);
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        #endregion Public Constructor

        #region Protected Methods
        /// <summary>
        /// Subscribes on each appearance and OnDisappearing unsubscribes, so ReloadPage only
        /// rebinds while the page is shown.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            MessagingCenter.Subscribe<object, object>(this, "ReloadPage", (sender, args) =>
           {
               // The message may arrive off the UI thread, and BindGraph touches chart and
               // controls, so the call is marshalled to the main thread.
               Device.BeginInvokeOnMainThread((() =>
               {
                   BindGraph();
               }));
           });
        }

        protected override void OnDisappearing()
        {
            try
            {
                SetActiveRealTimePageCallback("ChartsPage");
                MessagingCenter.Unsubscribe<object, object>(this, "ReloadPage");
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// The parameters shadow the fields, so this.width and this.height are the stored values
        /// being compared with the new allocation.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            try
            {
                base.OnSizeAllocated(width, height);
                if (this.width != width || this.height != height)
                {
                    this.width = width;
                    this.height = height;

                    UpdateLayout();
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
        #endregion Protected Methods

        #region Private Methods

        private void UpdateLayout()
        {
            try
            {
                // Only strictly wider than tall counts as landscape; a square size shows the
                // portrait grid. Example: 800x400 shows horizontalGridView and stops the rotate
                // hint animation, while 400x800 shows verticalGridView and plays it.
                if (width > height)
                {
                    horizontalGridView.IsVisible = true;
                    verticalGridView.IsVisible = false;

                    rotateDeviceImage.IsAnimationPlaying = false;
                }
                else
                {
                    horizontalGridView.IsVisible = false;
                    verticalGridView.IsVisible = true; ;

                    rotateDeviceImage.IsAnimationPlaying = true;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Rebuilds the curve lists as new ChartDataPoint objects from the setup table, so Y edits
        /// made in place by the tune handlers are replaced by table values on every rebind. Which
        /// lists are filled depends on the toggle colours; a curve that is not shown gets an empty
        /// list rather than null.
        /// </summary>
        private void BindGraph()
        {
            try
            {
                List<MyApp.Models.ChartDataPoint> HighPoints = new List<MyApp.Models.ChartDataPoint>();
                List<MyApp.Models.ChartDataPoint> LowPoints = new List<MyApp.Models.ChartDataPoint>();

                ((Series)chart.Series[0]).ItemsSource = null;
                ((Series)chart.Series[1]).ItemsSource = null;

                bool hasHighPoints = false;
                bool hasLowPoints = false;
                // Show-all overrides the selection. With show-all off, any state other than high
                // selected counts as low.
                if (showHideImage.BackgroundColor != Color.Transparent)
                {
                    hasHighPoints = true;
                    hasLowPoints = true;
                }
                else if (manifoldPressureHighImage.BackgroundColor == Color.LimeGreen)
                {
                    hasHighPoints = true;
                }
                else
                {
                    hasLowPoints = true;
                }


                // Text colours and the title follow the selected curve even when both curves are
                // drawn: red for high, blue for low.
                if (manifoldPressureHighImage.BackgroundColor == Color.LimeGreen)
                {
                    infoLabel.TextColor = Color.Red;
                    YAxis.TitleTextColor = new Infragistics.XamarinForms.SolidColorBrush(Color.Red);
                    XAxis.TitleTextColor = new Infragistics.XamarinForms.SolidColorBrush(Color.Red);
                    title.Text = "Cruise Timing Graph (High RPM) – Manifold Pressure Compensation (Bar)";
                }
                else
                {
                    infoLabel.TextColor = Color.Blue;
                    YAxis.TitleTextColor = new Infragistics.XamarinForms.SolidColorBrush(Color.Blue);
                    XAxis.TitleTextColor = new Infragistics.XamarinForms.SolidColorBrush(Color.Blue);
                    title.Text = "Cruise Timing Graph (Low RPM) – Manifold Pressure Compensation (Bar)";
                }
                var pointIncrement = 0;

                ((NumericXAxis)chart.Axes[0]).MaximumValue = (Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.MapScale) / 10d);
                ((NumericXAxis)chart.Axes[0]).Interval = Convert.ToDouble(0.1);

                // Points are spaced MapScale/10/32 bar apart on X, and Y is the stored value minus
                // 100. Example: MapScale 25 gives an axis maximum of 2.5 and a step of 0.078125,
                // so a third value (index 2) of 112 becomes the point (0.15625, 12).
                if (hasHighPoints)
                {
                    foreach (var val in App.SharedConnectedDevice.SetupTableData.ManifoldPressureChartDataHighData)
                    {
                        HighPoints.Add(new ChartDataPoint(Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.MapScale) / 10d / 32d * Convert.ToDouble(pointIncrement), val - 100));
                        pointIncrement++;
                    }
                }

                // Restarts the counter so the low curve uses the same X positions as the high
                // curve.
                pointIncrement = 0;
                if (hasLowPoints)
                {
                    foreach (var val in App.SharedConnectedDevice.SetupTableData.ManifoldPressureChartDataLowData)
                    {
                        LowPoints.Add(new ChartDataPoint(Convert.ToDouble(App.SharedConnectedDevice.SetupTableData.MapScale) / 10d / 32d * Convert.ToDouble(pointIncrement), val - 100));
                        pointIncrement++;
                    }
                }

                ((Series)chart.Series[0]).ItemsSource = LowPoints;
                ((Series)chart.Series[1]).ItemsSource = HighPoints;

                // The cursor is created only while series 2 is empty, at the X axis minimum and
                // spanning the full Y range. Later rebinds keep its current X, so the selected
                // point stays put across reloads.
                if (((Series)chart.Series[2]).ItemsSource == null)
                {
                    List<ChartDataPoint> overLayPoints = new List<ChartDataPoint>
                    {
                        new ChartDataPoint(((NumericXAxis)chart.Axes[0]).MinimumValue, ((NumericYAxis)chart.Axes[1]).MinimumValue),
                        new ChartDataPoint(((NumericXAxis)chart.Axes[0]).MinimumValue, ((NumericYAxis)chart.Axes[1]).MaximumValue)
                    };

                    ((Series)chart.Series[2]).ItemsSource = overLayPoints;
                }

                // Relies on series 2 being set, which the block above guarantees.
                SetGraphInfoLabel();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
        // Sent both curves with no command byte and stored a List<byte> in a byte[] member (CS0029):
        // the selected curve goes out as {219|218, 32 bytes} (UploadButton_ReleasedAsync).
        public Task WriteGraphChange() => UploadButton_ReleasedAsync(null, null);

        /// <summary>
        /// Labels the first point of the active curve whose X is at or past the cursor X. If no
        /// point qualifies, for example when the list is empty, First throws and the exception is
        /// only tracked, leaving the previous label text. The high branch rounds Y to whole
        /// degrees; X is rounded to two decimals in both branches.
        /// </summary>
        public void SetGraphInfoLabel()
        {
            try
            {
                int index = 0;
                if (manifoldPressureHighImage.BackgroundColor == Color.LimeGreen)
                {
                    index = 1;
                }
                // These casts depend on BindGraph having set List<ChartDataPoint> sources; any
                // other ItemsSource type throws into the catch.
                var dataPoints = ((List<MyApp.Models.ChartDataPoint>)((Series)chart.Series[index]).ItemsSource);
                var adjustmentPoints = ((List<MyApp.Models.ChartDataPoint>)((Series)chart.Series[2]).ItemsSource);

                var vaildPoint = dataPoints.First(x => x.X >= adjustmentPoints[0].X);

                if (manifoldPressureHighImage.BackgroundColor == Color.LimeGreen)
                {
                    infoLabel.Text = "Map: " + Math.Round(vaildPoint.X, 2).ToString() + " Bar; Timing Compensation: " + Math.Round(vaildPoint.Y).ToString() + "°";
                }
                else
                {
                    // The point is a manifold pressure in bar; Y rounds to two decimals here.
                    infoLabel.Text = "Map: " + Math.Round(vaildPoint.X, 2).ToString() + " Bar; Timing Compensation: " + Math.Round(vaildPoint.Y, 2).ToString() + "°";
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
        #endregion Private Methods

        #region Event Handlers

        /// <summary>
        /// Raises Y of the active curve by 1 for the points the picker mode selects, clamped at the
        /// Y axis maximum. Example: with a maximum of 20, a point at 19.5 becomes 20 and one at 10
        /// becomes 11. The edited objects are the ones BindGraph built, not the setup table values.
        /// </summary>
        private async void tuneUp_Tapped(object sender, EventArgs e)
        {
            try
            {
                int index = 0;
                if (manifoldPressureHighImage.BackgroundColor == Color.LimeGreen)
                {
                    index = 1;
                }
                var dataPoints = ((List<MyApp.Models.ChartDataPoint>)((Series)chart.Series[index]).ItemsSource);

                // Cursor X taken from series 2; every mode compares each point's X against it.
                var matchPoint = ((List<MyApp.Models.ChartDataPoint>)((Series)chart.Series[2]).ItemsSource)[0].X;
                var maxValue = ((NumericYAxis)chart.Axes[1]).MaximumValue;
                var adjustment = 1.0;

                // The picker order must match Constants.TuningMode. An index with no matching case
                // leaves the points unchanged but still relabels and writes.
                int mode = this.tuningModePicker.SelectedIndex;

                switch (mode)
                {
                    case (int)Constants.TuningMode.AllPoints:
                        // all points
                        {
                            foreach (var point in dataPoints)
                            {
                                if ((point.Y + adjustment) <= maxValue)
                                    point.Y += adjustment;
                                else
                                    point.Y = maxValue;
                            }
                            break;
                        }
                    // Uses >= so the cursor point itself is included; PointsLeft uses <= in the
                    // same way.
                    case (int)Constants.TuningMode.PointsRight:
                        // points to the right
                        {
                            foreach (var point in dataPoints)
                            {
                                if (point.X >= matchPoint)
                                {
                                    if ((point.Y + adjustment) <= maxValue)
                                        point.Y += adjustment;
                                    else
                                        point.Y = maxValue;
                                }
                            }
                            break;
                        }
                    case (int)Constants.TuningMode.PointsLeft:
                        // points to the left
                        {
                            foreach (var point in dataPoints)
                            {
                                if (point.X <= matchPoint)
                                {
                                    if ((point.Y + adjustment) <= maxValue)
                                        point.Y += adjustment;
                                    else
                                        point.Y = maxValue;
                                }
                            }
                            break;
                        }
                    // Exact double equality only matches when the cursor X was copied from a
                    // point's X, as tuneLeft_Tapped and tuneRight_Tapped do; otherwise no point
                    // changes.
                    case (int)Constants.TuningMode.OnePoint:
                        //one point
                        {
                            foreach (var point in dataPoints)
                            {
                                if (point.X == matchPoint)
                                {
                                    if ((point.Y + adjustment) <= maxValue)
                                        point.Y += adjustment;
                                    else
                                        point.Y = maxValue;

                                    break;
                                }
                            }
                            break;
                        }
                    // Copies the cursor point's Y to every point with no ±1 step, so FlatOut gives
                    // the same result from tune up and tune down. If no point matches the cursor
                    // X, nothing changes.
                    case (int)Constants.TuningMode.FlatOut:
                        //flat
                        {
                            foreach (var point in dataPoints)
                            {
                                if (point.X == matchPoint)
                                {
                                    foreach (var setPoint in dataPoints)
                                    {
                                        setPoint.Y = point.Y;
                                    }
                                    break;
                                }
                            }
                            break;
                        }
                }

                ((Series)chart.Series[index]).ItemsSource = dataPoints;
                // The label is refreshed before the upload, so a failing write is tracked after
                // the label already shows the new value.
                SetGraphInfoLabel();
                await WriteGraphChange();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Counterpart of tuneUp_Tapped: lowers Y by 1 for the selected points, clamped at the Y
        /// axis minimum. Example: with a minimum of -10, a point at -9.5 becomes -10 and one at 3
        /// becomes 2.
        /// </summary>
        private async void tuneDown_Tapped(object sender, EventArgs e)
        {
            try
            {
                int index = 0;
                if (manifoldPressureHighImage.BackgroundColor == Color.LimeGreen)
                {
                    index = 1;
                }
                var dataPoints = ((List<MyApp.Models.ChartDataPoint>)((Series)chart.Series[index]).ItemsSource);
                var matchPoint = ((List<MyApp.Models.ChartDataPoint>)((Series)chart.Series[2]).ItemsSource)[0].X;
                var minValue = ((NumericYAxis)chart.Axes[1]).MinimumValue;
                var adjustment = 1.0;

                int mode = this.tuningModePicker.SelectedIndex;

                switch (mode)
                {
                    case (int)Constants.TuningMode.AllPoints:
                        // all points

                        foreach (var point in dataPoints)
                        {
                            if ((point.Y - adjustment) >= minValue)
                                point.Y -= adjustment;
                            else
                                point.Y = minValue;
                        }
                        break;

                    case (int)Constants.TuningMode.PointsRight:
                        // points to the right
                        {
                            foreach (var point in dataPoints)
                            {
                                if (point.X >= matchPoint)
                                {
                                    if ((point.Y - adjustment) >= minValue)
                                        point.Y -= adjustment;
                                    else
                                        point.Y = minValue;
                                }
                            }
                            break;
                        }
                    case (int)Constants.TuningMode.PointsLeft:
                        // points to the left
                        {
                            foreach (var point in dataPoints)
                            {
                                if (point.X <= matchPoint)
                                {
                                    if ((point.Y - adjustment) >= minValue)
                                        point.Y -= adjustment;
                                    else
                                        point.Y = minValue;
                                }
                            }
                            break;
                        }
                    case (int)Constants.TuningMode.OnePoint:
                        //one point
                        {
                            foreach (var point in dataPoints)
                            {
                                if (point.X == matchPoint)
                                {
                                    if ((point.Y - adjustment) >= minValue)
                                        point.Y -= adjustment;
                                    else
                                        point.Y = minValue;

                                    break;
                                }
                            }
                            break;
                        }
                    case (int)Constants.TuningMode.FlatOut:
                        //flat
                        {
                            foreach (var point in dataPoints)
                            {
                                if (point.X == matchPoint)
                                {
                                    foreach (var setPoint in dataPoints)
                                    {
                                        setPoint.Y = point.Y;
                                    }
                                    break;
                                }
                            }
                            break;
                        }
                }

                ((Series)chart.Series[index]).ItemsSource = dataPoints;
                SetGraphInfoLabel();
                await WriteGraphChange();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Moves the cursor to the previous point's X, spanning the Y axis range. The cursor must
        /// sit exactly on a point: if none matches, Find returns null, IndexOf gives -1 and the
        /// cursor does not move. At the first point (index 0) it also stays.
        /// </summary>
        private void tuneLeft_Tapped(object sender, EventArgs e)
        {
            try
            {
                int index = 0;
                if (manifoldPressureHighImage.BackgroundColor == Color.LimeGreen)
                {
                    index = 1;
                }

                List<ChartDataPoint> overLayPoints = new List<ChartDataPoint>();
                List<MyApp.Models.ChartDataPoint> dataPoints = (List<MyApp.Models.ChartDataPoint>)((Series)chart.Series[index]).ItemsSource;
                List<MyApp.Models.ChartDataPoint> adjustmentPoints = (List<MyApp.Models.ChartDataPoint>)((Series)chart.Series[2]).ItemsSource;

                var itemPoint = dataPoints.Find(p => (p.X == adjustmentPoints[0].X));
                var indexValue = dataPoints.IndexOf(itemPoint);
                if (indexValue >= 1)
                {
                    overLayPoints.Add(new ChartDataPoint(dataPoints[indexValue - 1].X, ((NumericYAxis)chart.Axes[1]).MinimumValue));
                    overLayPoints.Add(new ChartDataPoint(dataPoints[indexValue - 1].X, ((NumericYAxis)chart.Axes[1]).MaximumValue));

                    ((Series)chart.Series[2]).ItemsSource = overLayPoints;
                    SetGraphInfoLabel();
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Moves the cursor to the next point's X. If the cursor X matches no point, IndexOf gives
        /// -1, which passes the check, so the cursor jumps to the first point (index 0). At the
        /// last point, or with an empty list, the cursor stays.
        /// </summary>
        private void tuneRight_Tapped(object sender, EventArgs e)
        {
            try
            {
                int index = 0;
                if (manifoldPressureHighImage.BackgroundColor == Color.LimeGreen)
                {
                    index = 1;
                }


                List<ChartDataPoint> overLayPoints = new List<ChartDataPoint>();
                List<MyApp.Models.ChartDataPoint> dataPoints = (List<MyApp.Models.ChartDataPoint>)((Series)chart.Series[index]).ItemsSource;
                List<MyApp.Models.ChartDataPoint> adjustmentPoints = (List<MyApp.Models.ChartDataPoint>)((Series)chart.Series[2]).ItemsSource;


                var itemPoint = dataPoints.Find(p => (p.X == adjustmentPoints[0].X));
                var indexValue = dataPoints.IndexOf(itemPoint);
                if (indexValue < dataPoints.Count - 1)
                {
                    overLayPoints.Add(new ChartDataPoint(dataPoints[indexValue + 1].X, ((NumericYAxis)chart.Axes[1]).MinimumValue));
                    overLayPoints.Add(new ChartDataPoint(dataPoints[indexValue + 1].X, ((NumericYAxis)chart.Axes[1]).MaximumValue));

                    ((Series)chart.Series[2]).ItemsSource = overLayPoints;
                    SetGraphInfoLabel();
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Flips the toggle colour and the view model flag together, then rebinds so the hidden
        /// curve's series is emptied or refilled. The cursor position is kept because series 2 is
        /// already set.
        /// </summary>
        private void showHideImage_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Throws into the catch if BindingContext is not a BaseViewModel, leaving the
                // toggle unchanged.
                BaseViewModel viewModel = (BaseViewModel)BindingContext;
                if (showHideImage.BackgroundColor == Color.Transparent)
                {
                    showHideImage.BackgroundColor = Color.LimeGreen;
                    viewModel.ShowAllGraphLines = true;
                }
                else
                {
                    showHideImage.BackgroundColor = Color.Transparent;
                    viewModel.ShowAllGraphLines = false;
                }
                BindGraph();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
        #endregion Event Handlers
    }
}
