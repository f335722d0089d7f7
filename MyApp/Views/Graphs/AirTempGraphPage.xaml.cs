/*
 * Shows the air temperature compensation curves of the connected device as an editable chart, one
 * point per 10 °C step starting at -40 °C, with the fuel or timing curve selected for editing.
 * Which curve is selected, and whether both are drawn, lives in the background colours of
 * fuelingImage and showHideImage: BindGraph, SetGraphInfoLabel and every tap handler read those
 * colours back as their state. A third series holds a two-point vertical cursor. The left and
 * right handlers move the cursor, and the up and down handlers change the selected curve around it
 * according to the tuning mode picker, then await WriteGraphChange.
 */
using Infragistics.XamarinForms.Controls.Charts;
using Microsoft.AppCenter.Crashes;
using MyApp.Helpers;
using MyApp.Models;
using MyApp.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyApp.Views.Graphs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AirTempGraphPage : ContentPage
    {
        /// <summary>
        /// Last size seen by OnSizeAllocated, so that the layout is switched only when the size
        /// really changes.
        /// </summary>
        private double width = 0;
        private double height = 0;

        /// <summary>
        /// Supplied by the creator of the page. SetActiveRealTimePageCallback is invoked with
        /// "ChartsPage" when the page disappears.
        /// </summary>
        private Action<string> SetActiveRealTimePageCallback;
        private Action FlashWriteCallback;
        private Action<byte[]> GraphWriteCallback;

        public AirTempGraphPage(Action flashWriteCallback, Action<byte[]> graphWriteCallback, BaseViewModel vm, Action<string> setActiveRealTimePageCallback, Action exitCallback, Action offlineModeCallback)
        {
            try
            {
                InitializeComponent();

                BindingContext = vm;

                SetActiveRealTimePageCallback = setActiveRealTimePageCallback;
                FlashWriteCallback = flashWriteCallback;

                GraphWriteCallback = graphWriteCallback;

                // Before layout, Xamarin.Forms reports Width and Height as -1, so the first real
                // OnSizeAllocated differs from these values and runs UpdateLayout.
                width = Width;
                height = Height;

                // Fuel starts out as the selected curve. A LimeGreen background on fuelingImage is
                // what the other methods test to mean fuel is selected, and anything else means
                // timing.
                fuelingImage.BackgroundColor = Color.LimeGreen;
                timingImage.BackgroundColor = Color.Transparent;

                // Restores the show-all state from the view model into the image colour, because
                // BindGraph reads the colour and not the view model.
                if (vm.ShowAllGraphLines)
                {
                    showHideImage.BackgroundColor = Color.LimeGreen;
                }
                else
                {
                    showHideImage.BackgroundColor = Color.Transparent;
                }

                // The picker index chooses how the up and down handlers spread a change: 0 is the
                // cursor point only, 1 is all points, 2 is the cursor and everything left of it, 3
                // is the cursor and everything right of it, and 4 copies the cursor point's value
                // to every point.
                tuningModePicker.SelectedIndex = vm.GraphTuningModeIndex;

                // Must run after the image colours above are set, since it decides which series to
                // fill from them.
                BindGraph();

                // The X axis line is yellow under the dark theme and black otherwise, so it stays
                // visible against the background.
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

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // While the page is visible, a "ReloadPage" message rebuilds the chart from the device
            // data. The rebuild is marshalled to the main thread because the message can arrive
            // from any thread and BindGraph touches controls.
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
            try
            {
                // Reports the charts page as the active real-time page again. The subscription
                // made in OnAppearing is then dropped so that hidden instances stop reloading.
                SetActiveRealTimePageCallback.Invoke("ChartsPage");
                MessagingCenter.Unsubscribe<object, object>(this, "ReloadPage");
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }


        protected override void OnSizeAllocated(double width, double height)
        {
            try
            {
                base.OnSizeAllocated(width, height);

                // Xamarin.Forms can call this many times with the same size, and the guard keeps
                // UpdateLayout to real changes such as a rotation.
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

        private void UpdateLayout()
        {
            try
            {
                // Landscape (width greater than height) shows the chart grid and stops the
                // rotate-device animation. Portrait, including a square size, hides it and plays
                // the animation instead.
                if (width > height)
                {
                    horizontalGridView.IsVisible = true;
                    verticalGridView.IsVisible = false;

                    rotateDeviceImage.IsAnimationPlaying = false;
                }
                else
                {
                    horizontalGridView.IsVisible = false;
                    verticalGridView.IsVisible = true;

                    rotateDeviceImage.IsAnimationPlaying = true;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }


        }

        /// <summary>
        /// Rebuilds both curve series from App.SharedConnectedDevice.SetupTableData, sets the
        /// titles and colours for the selected curve, and creates the cursor series only the first
        /// time. Any exception is tracked and leaves the chart as far as it got.
        /// </summary>
        private void BindGraph()
        {
            try
            {
                List<ChartDataPoint> fuelingChartData = new List<ChartDataPoint>();
                List<ChartDataPoint> timingChartData = new List<ChartDataPoint>();
                //clear graph data - load graph data

                chart.Series[0].ItemsSource = null;
                chart.Series[1].ItemsSource = null;
                bool showFueling = false;
                bool showTiming = false;

                // With show-all on, both curves are filled. Otherwise only the selected one is
                // filled, so the selected series always has data and the cursor lookups in the
                // other methods can find a point.
                if (showHideImage.BackgroundColor != Color.Transparent)
                {
                    showFueling = true;
                    showTiming = true;
                }
                else
                {
                    if (fuelingImage.BackgroundColor == Color.LimeGreen)
                    {
                        showFueling = true;
                    }
                    else
                    {
                        showTiming = true;
                    }
                }

                // Title, info label and axis titles follow the selected curve: blue for fuel and
                // red for timing.
                if (fuelingImage.BackgroundColor == Color.LimeGreen)
                {
                    infoLabel.TextColor = Color.Blue;
                    title.Text = "Air Temperature Graph - Fuel Compensation %"; ;

                    YAxis.Title = "Fuel Compensation %";
                    YAxis.TitleTextColor = new Infragistics.XamarinForms.SolidColorBrush(Color.Blue);
                    XAxis.TitleTextColor = new Infragistics.XamarinForms.SolidColorBrush(Color.Blue);
                }
                else
                {
                    infoLabel.TextColor = Color.Red;
                    title.Text = "Air Temperature Graph - Timing Compensation °"; ;

                    YAxis.Title = "Timing Compensation °";
                    YAxis.TitleTextColor = new Infragistics.XamarinForms.SolidColorBrush(Color.Red);
                    XAxis.TitleTextColor = new Infragistics.XamarinForms.SolidColorBrush(Color.Red);
                }

                // Stored values are placed 10 °C apart from -40 °C. For example, the fifth entry
                // sits at X = -40 + 4·10 = 0 °C.
                int XValue = -40;

                if (showFueling)
                {
                    foreach (var fuelingTemp in App.SharedConnectedDevice.SetupTableData.AirTemperatureFuelChartData)
                    {
                        // Stored values are offset by 100, so a stored 110 plots as +10 and a
                        // stored 92 plots as -8.
                        var point = new ChartDataPoint(XValue, Convert.ToDouble(fuelingTemp) - 100);

                        fuelingChartData.Add(point);

                        XValue += 10;
                    }
                }

                // Reset so that the timing curve starts at -40 °C as well, independent of how many
                // fuel points were added.
                XValue = -40;

                if (showTiming)
                {
                    foreach (var timingTemp in App.SharedConnectedDevice.SetupTableData.AirTemperatureTimingChartData)
                    {
                        var point = new ChartDataPoint(XValue, Convert.ToDouble(timingTemp) - 100);

                        timingChartData.Add(point);
                        XValue += 10;
                    }
                }

                // Series 0 is the timing curve and series 1 the fuel curve. The handlers below map
                // the selection to index 1 for fuel and 0 for timing.
                chart.Series[0].ItemsSource = timingChartData;
                chart.Series[1].ItemsSource = fuelingChartData;

                // The cursor is only created when none exists, so a rebuild from a reload or a
                // show-all toggle keeps the cursor where the user left it.
                if (chart.Series[2].ItemsSource == null)
                {
                    // The cursor is a vertical line of two points at the same X, from the Y axis
                    // minimum to its maximum. It starts at the X axis minimum, which may or may
                    // not equal the X of a curve point.
                    var adjustmentOverlayPoints = new List<ChartDataPoint>()
                    {
                        new ChartDataPoint(((NumericXAxis)chart.Axes[0]).MinimumValue, ((NumericYAxis)chart.Axes[1]).MinimumValue),
                        new ChartDataPoint(((NumericXAxis)chart.Axes[0]).MinimumValue, ((NumericYAxis)chart.Axes[1]).MaximumValue),
                    };

                    chart.Series[2].ItemsSource = adjustmentOverlayPoints;
                }

                // Called last because it reads the freshly assigned curve and cursor series.
                SetGraphInfoLabel();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        // Waited on device flags no class has and sent one signed point with no command byte: the
        // selected curve goes out as {208|207, 18 bytes} (SaveButtonClicked).
        public Task WriteGraphChange() => SaveButtonClicked();

        /// <summary>
        /// Writes the temperature and value of the selected curve at the cursor into infoLabel. It
        /// must run after the curve and cursor series are assigned.
        /// </summary>
        public void SetGraphInfoLabel()
        {
            try
            {
                // Index 1 is the fuel series and index 0 the timing series, matching the
                // assignments in BindGraph.
                var selectedFuelingTimingIndex = 0;

                if (fuelingImage.BackgroundColor == Color.LimeGreen)
                {
                    selectedFuelingTimingIndex = 1;
                }

                var tempPointsToChartPointCollection = (List<ChartDataPoint>)chart.Series[selectedFuelingTimingIndex].ItemsSource;
                var adjustmentOverlayPoints = (List<ChartDataPoint>)chart.Series[2].ItemsSource;

                // Takes the first point at or right of the cursor X. If no point qualifies, First
                // throws and the catch below only tracks the error, leaving the old label text.
                var chartPoint = tempPointsToChartPointCollection.First(x => x.X >= adjustmentOverlayPoints[0].X);

                if (fuelingImage.BackgroundColor == Color.LimeGreen)
                {
                    // Fuel is shown as a whole percent and timing to two decimals. For example, a
                    // fuel Y of 7.6 shows as 8%, and a timing Y of 2.345 shows as 2.34° or 2.35°
                    // depending on the rounding mode.
                    infoLabel.Text = "Temperature: " + Math.Round(chartPoint.X, 2) + " °C; Fuel Compensation: " + Math.Round(chartPoint.Y) + "%";
                }
                else
                {
                    infoLabel.Text = "Temperature: " + Math.Round(chartPoint.X, 2) + " °C; Timing Compensation: " + Math.Round(chartPoint.Y, 2) + "°";
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Raises the selected curve by 1 unit, spread according to the tuning mode, and clamps
        /// every changed point to the Y axis maximum. The points are changed in place, then the
        /// label is refreshed and the change is written.
        /// </summary>
        private async void tuneUp_Tapped(object sender, EventArgs e)
        {
            try
            {
                //get the tuning collection
                var selectedFuelingTimingIndex = 0;

                if (fuelingImage.BackgroundColor == Color.LimeGreen)
                {
                    selectedFuelingTimingIndex = 1;
                }

                // These are the same ChartDataPoint objects the chart is drawing, so setting Y
                // below changes the plotted curve directly.
                var tempPointsToChartPointCollection = (List<ChartDataPoint>)chart.Series[selectedFuelingTimingIndex].ItemsSource;
                // X of the cursor line. Both cursor points share it, so the first is enough.
                var X = ((List<ChartDataPoint>)chart.Series[2].ItemsSource)[0].X;

                // The upper clamp. For example, with a maximum of 30, a point at 29.5 becomes 30
                // instead of 30.5.
                double maximumYValue = ((NumericYAxis)chart.Axes[1]).MaximumValue;
                double changeValue = 1;

                var tuningMode = tuningModePicker.SelectedIndex;

                switch (tuningMode)
                {
                    // Mode 1 raises every point of the curve, whatever the cursor position.
                    case 1:
                        {
                            foreach (var point in tempPointsToChartPointCollection)
                            {
                                if (point.Y + changeValue <= maximumYValue)
                                {
                                    point.Y += changeValue;
                                }
                                else
                                {
                                    point.Y = maximumYValue;
                                }
                            }

                            break;
                        }
                    // Mode 3 raises the cursor point and every point to its right (X at or above
                    // the cursor).
                    case 3:
                        {
                            foreach (var point in tempPointsToChartPointCollection)
                            {
                                if (point.X >= X)
                                {
                                    if (point.Y + changeValue <= maximumYValue)
                                    {
                                        point.Y += changeValue;
                                    }
                                    else
                                    {
                                        point.Y = maximumYValue;
                                    }
                                }
                            }

                            break;
                        }
                    // Mode 2 raises the cursor point and every point to its left (X at or below
                    // the cursor).
                    case 2:
                        {
                            foreach (var point in tempPointsToChartPointCollection)
                            {
                                if (point.X <= X)
                                {
                                    if (point.Y + changeValue <= maximumYValue)
                                    {
                                        point.Y += changeValue;
                                    }
                                    else
                                    {
                                        point.Y = maximumYValue;
                                    }
                                }
                            }

                            break;
                        }
                    // Mode 0 raises only the point whose X equals the cursor exactly. If the
                    // cursor is not on a point, nothing changes, but the change is still written
                    // below.
                    case 0:
                        {
                            foreach (var point in tempPointsToChartPointCollection)
                            {
                                if (point.X == X)
                                {
                                    if (point.Y + changeValue <= maximumYValue)
                                    {
                                        point.Y += changeValue;
                                    }
                                    else
                                    {
                                        point.Y = maximumYValue;
                                    }
                                    break;
                                }
                            }

                            break;
                        }
                    // Mode 4 ignores the step and sets every point to the cursor point's current
                    // value, flattening the curve at that level. With no point at the cursor X,
                    // nothing changes.
                    case 4:
                        {
                            foreach (var point in tempPointsToChartPointCollection)
                            {
                                if (point.X == X)
                                {
                                    foreach (var point2 in tempPointsToChartPointCollection)
                                    {
                                        point2.Y = point.Y;
                                    }
                                    break;
                                }
                            }

                            break;
                        }
                }

                // Assigns the same list, now changed, back to the selected series.
                chart.Series[selectedFuelingTimingIndex].ItemsSource = tempPointsToChartPointCollection;

                SetGraphInfoLabel();

                // Awaited inside the try, so a failure in the write is tracked by the catch below
                // instead of escaping this async void handler.
                await WriteGraphChange();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Mirror of tuneUp_Tapped: it lowers by 1 unit with the same modes, clamping at the Y axis
        /// minimum.
        /// </summary>
        private async void tuneDown_Tapped(object sender, EventArgs e)
        {
            try
            {
                //get the tuning collection
                var selectedFuelingTimingIndex = 0;

                if (fuelingImage.BackgroundColor == Color.LimeGreen)
                {
                    selectedFuelingTimingIndex = 1;
                }

                var tempPointsToChartPointCollection = (List<ChartDataPoint>)chart.Series[selectedFuelingTimingIndex].ItemsSource;
                var X = ((List<ChartDataPoint>)chart.Series[2].ItemsSource)[0].X;

                // The lower clamp. For example, with a minimum of -20, a point at -19.5 becomes
                // -20 instead of -20.5.
                double minimumYValue = ((NumericYAxis)chart.Axes[1]).MinimumValue;
                double changeValue = 1;

                var tuningMode = tuningModePicker.SelectedIndex;

                // Same mode numbering as in tuneUp_Tapped: 0 cursor point, 1 all, 2 cursor and
                // left, 3 cursor and right, 4 copy the cursor value to all points.
                switch (tuningMode)
                {
                    case 1:
                        {
                            foreach (var point in tempPointsToChartPointCollection)
                            {
                                if (point.Y - changeValue >= minimumYValue)
                                {
                                    point.Y -= changeValue;
                                }
                                else
                                {
                                    point.Y = minimumYValue;
                                }
                            }

                            break;
                        }
                    case 3:
                        {
                            foreach (var point in tempPointsToChartPointCollection)
                            {
                                if (point.X >= X)
                                {
                                    if (point.Y - changeValue >= minimumYValue)
                                    {
                                        point.Y -= changeValue;
                                    }
                                    else
                                    {
                                        point.Y = minimumYValue;
                                    }
                                }
                            }

                            break;
                        }
                    case 2:
                        {
                            foreach (var point in tempPointsToChartPointCollection)
                            {
                                if (point.X <= X)
                                {
                                    if (point.Y - changeValue >= minimumYValue)
                                    {
                                        point.Y -= changeValue;
                                    }
                                    else
                                    {
                                        point.Y = minimumYValue;
                                    }
                                }
                            }

                            break;
                        }
                    case 0:
                        {
                            foreach (var point in tempPointsToChartPointCollection)
                            {
                                if (point.X == X)
                                {
                                    if (point.Y - changeValue >= minimumYValue)
                                    {
                                        point.Y -= changeValue;
                                    }
                                    else
                                    {
                                        point.Y = minimumYValue;
                                    }
                                    break;
                                }
                            }

                            break;
                        }
                    case 4:
                        {
                            foreach (var point in tempPointsToChartPointCollection)
                            {
                                if (point.X == X)
                                {
                                    foreach (var point2 in tempPointsToChartPointCollection)
                                    {
                                        point2.Y = point.Y;
                                    }
                                    break;
                                }
                            }

                            break;
                        }
                }

                chart.Series[selectedFuelingTimingIndex].ItemsSource = tempPointsToChartPointCollection;

                SetGraphInfoLabel();

                await WriteGraphChange();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Moves the cursor one point to the left on the selected curve. It replaces the cursor
        /// series with a new two-point line rather than moving the old points.
        /// </summary>
        private void tuneLeft_Tapped(object sender, EventArgs e)
        {
            try
            {
                //get the tuning collection
                var selectedFuelingTimingIndex = 0;

                if (fuelingImage.BackgroundColor == Color.LimeGreen)
                {
                    selectedFuelingTimingIndex = 1;
                }

                var adjustmentOverlayPoints = new List<ChartDataPoint>();

                var tempPointsToChartPointCollection = (List<ChartDataPoint>)chart.Series[selectedFuelingTimingIndex].ItemsSource;
                var ZeroOverLayPoints = (List<ChartDataPoint>)chart.Series[2].ItemsSource;
                // Find returns null when the cursor X matches no point. IndexOf(null) then gives
                // -1, so the cursor does not move.
                var chartPoint = tempPointsToChartPointCollection.Find(p => p.X == ZeroOverLayPoints[0].X);
                var count = tempPointsToChartPointCollection.IndexOf(chartPoint);

                // At the first point (index 0) there is nothing further left, so the cursor stays
                // put and the label is not refreshed.
                if (count >= 1)
                {
                    adjustmentOverlayPoints.Add(new ChartDataPoint(tempPointsToChartPointCollection[count - 1].X, ((NumericYAxis)chart.Axes[1]).MinimumValue));
                    adjustmentOverlayPoints.Add(new ChartDataPoint(tempPointsToChartPointCollection[count - 1].X, ((NumericYAxis)chart.Axes[1]).MaximumValue));

                    chart.Series[2].ItemsSource = adjustmentOverlayPoints;

                    SetGraphInfoLabel();
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Moves the cursor one point to the right on the selected curve, in the same way
        /// tuneLeft_Tapped moves it left.
        /// </summary>
        private void tuneRight_Tapped(object sender, EventArgs e)
        {
            try
            {
                //get the tuning collection
                var selectedFuelingTimingIndex = 0;

                if (fuelingImage.BackgroundColor == Color.LimeGreen)
                {
                    selectedFuelingTimingIndex = 1;
                }

                var adjustmentOverlayPoints = new List<ChartDataPoint>();

                var tempPointsToChartPointCollection = (List<ChartDataPoint>)chart.Series[selectedFuelingTimingIndex].ItemsSource;
                var ZeroOverLayPoints = (List<ChartDataPoint>)chart.Series[2].ItemsSource;
                var chartPoint = tempPointsToChartPointCollection.Find(p => p.X == ZeroOverLayPoints[0].X);
                var count = tempPointsToChartPointCollection.IndexOf(chartPoint);

                // At the last index the cursor stays. When the cursor matches no point, the index
                // is -1 and this test passes, so the cursor jumps to the first point, at index 0.
                // An empty curve gives -1 < -1 and no move.
                if (count < tempPointsToChartPointCollection.Count - 1)
                {
                    adjustmentOverlayPoints.Add(new ChartDataPoint(tempPointsToChartPointCollection[count + 1].X, ((NumericYAxis)chart.Axes[1]).MinimumValue));
                    adjustmentOverlayPoints.Add(new ChartDataPoint(tempPointsToChartPointCollection[count + 1].X, ((NumericYAxis)chart.Axes[1]).MaximumValue));

                    chart.Series[2].ItemsSource = adjustmentOverlayPoints;

                    SetGraphInfoLabel();
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Toggles whether both curves are drawn, storing the choice in the view model so the
        /// constructor can restore it, and storing it in the image colour that BindGraph reads.
        /// </summary>
        private void showHideImage_Tapped(object sender, EventArgs e)
        {
            try
            {
                var viewModel = (BaseViewModel)BindingContext;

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

               // Rebuilds from the device data so the other curve appears or disappears. The
               // cursor series is kept as it is.
               BindGraph();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
    }
}
