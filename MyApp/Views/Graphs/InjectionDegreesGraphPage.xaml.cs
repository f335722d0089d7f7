/*
 * Draws the connected device's primary and secondary injection-degrees curves as chart series and
 * lets the user adjust them. BindGraph fills series 0 and 1 from
 * App.SharedConnectedDevice.SetupTableData. Series 2 holds a two-point vertical cursor line, and
 * its X sets the RPM that the label reports and the tune buttons act on. The background colours of
 * the image buttons double as state: LimeGreen marks the selected curve and whether all lines are
 * shown. The up/down handlers change the selected series' points in place, refresh the label and
 * then await WriteGraphChange, while left/right only move the cursor.
 */
#pragma warning disable CS8618
#pragma warning disable CS1998
#pragma warning disable XC0022
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using MyApp.ViewModels;
using Microsoft.AppCenter.Crashes;
using MyApp.Models;
using Infragistics.XamarinForms.Controls.Charts;
using SolidColorBrush = Infragistics.XamarinForms.SolidColorBrush;

namespace MyApp.Views.Graphs
{   
    /// <summary>
    /// Injection Degrees Graph Page
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InjectionDegreesGraphPage : ContentPage
    {
        /// <summary>
        /// Last size seen by OnSizeAllocated. The constructor copies Width and Height, which
        /// Xamarin.Forms leaves at -1 before layout, so the first real allocation differs and runs
        /// UpdateLayout.
        /// </summary>
        private double width = 0;
        private double height = 0;
        /// <summary>
        /// Receives the name of the page to treat as active; OnDisappearing passes "ChartsPage"
        /// when this page leaves the screen.
        /// </summary>
        private readonly Action<string> SetActiveRealTimePageCallback;
        private readonly Action FlashWriteCallback;
        private readonly Action<byte[]> GraphWriteCallback;
        #region Constructors

        /// <summary>
        /// The constructor requires a view model to be set as its context.
        /// </summary>
        /// <param name="vm"></param>
        public InjectionDegreesGraphPage(Action flashWriteCallback, Action<byte[]> graphWriteCallback, BaseViewModel vm, Action<string> setActiveRealTimePageCallback, Action exitCallback, Action offlineModeCallback)
        {
            // A failure anywhere in set-up, including InitializeComponent, is logged through
            // Crashes.TrackError and is not thrown to the code creating the page.
            try
            {
                InitializeComponent();
                BindingContext = vm;
                SetActiveRealTimePageCallback = setActiveRealTimePageCallback;
                FlashWriteCallback = flashWriteCallback;
                GraphWriteCallback = graphWriteCallback;
                width = Width;
                height = Height;

                // The primary curve starts selected. BindGraph, SetGraphInfoLabel and the tune
                // handlers read these colours, not a field, to decide which series to use.
                injectionDegreesPrimaryImage.BackgroundColor = Color.LimeGreen;
                injectionDegreesSecondaryImage.BackgroundColor = Color.Transparent;

                // The show-all toggle is restored from the view model, and showHideImage_Tapped
                // writes it back whenever it changes.
                if (vm.ShowAllGraphLines)
                {
                    showHideImage.BackgroundColor = Color.LimeGreen;
                }
                else
                {
                    showHideImage.BackgroundColor = Color.Transparent;
                }

                // The tune handlers switch on this index, so the order of the picker's items must
                // match their case numbers.
                tuningModePicker.SelectedIndex = vm.GraphTuningModeIndex;

                // Must run after the colours above are set, because BindGraph reads them to choose
                // which series to fill and how to colour the titles.
                BindGraph();

                // The X axis line is drawn yellow on a dark theme so it stays visible; the theme
                // is read once here and is not re-checked later.
                if (Xamarin.Forms.Application.Current.RequestedTheme == OSAppTheme.Dark)
                {
                    XAxis.Stroke = new SolidColorBrush(Color.Yellow);
                }
                else
                {
                    XAxis.Stroke = new SolidColorBrush(Color.Black);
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
            // Each appearance adds a handler that rebuilds the chart when any sender posts
            // "ReloadPage"; OnDisappearing removes it, so the two calls must stay paired.
            MessagingCenter.Subscribe<object, object>(this, "ReloadPage", (sender, args) =>
            {
                // BindGraph touches the chart and labels, so it is marshalled to the UI thread,
                // whatever thread sends the message.
                Device.BeginInvokeOnMainThread(() => { BindGraph(); });
            });
        }

        protected override void OnDisappearing()
        {
            try
            {
                // Invoked before unsubscribing, so a throwing callback skips the Unsubscribe call;
                // the exception is logged by the catch below.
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

                // Layout is redone only when the size really changes, which avoids flipping grid
                // visibility on repeated allocations of the same size.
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
                // Landscape shows the horizontal grid. Portrait, including the case where width
                // equals height, shows the vertical grid and plays the rotate-device animation.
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

        private void BindGraph()
        {
            try
            {
                // Fresh lists are built on each bind. Any in-place edits from the tune handlers
                // are replaced by whatever SetupTableData holds now.
                List<ChartDataPoint> injectionDegreesPrimaryPoints = new List<ChartDataPoint>();
                List<ChartDataPoint> injectionDegreesSecondaryPoints = new List<ChartDataPoint>();

                ((Series)chart.Series[0]).ItemsSource = null;
                ((Series)chart.Series[1]).ItemsSource = null;


                // With show-all on, both curves are drawn. With it off, only the selected one is
                // filled and the other series gets an empty list.
                bool isInjectionDegreesPrimaryEnabled = false;
                bool isInjectionDegreesSecondaryEnabled = false;

                if (showHideImage.BackgroundColor != Color.Transparent)
                {
                    isInjectionDegreesPrimaryEnabled = true;
                    isInjectionDegreesSecondaryEnabled = true;
                }
                else
                {
                    if (injectionDegreesPrimaryImage.BackgroundColor == Color.LimeGreen)
                    {
                        isInjectionDegreesPrimaryEnabled = true;
                    }
                    else
                    {
                        isInjectionDegreesSecondaryEnabled = true;
                    }
                }

                // The title and axis colours follow the selected curve, blue for primary and red
                // for secondary, even when both curves are drawn.
                if (injectionDegreesPrimaryImage.BackgroundColor == Color.LimeGreen)
                {
                    infoLabel.TextColor = Color.Blue;
                    title.Text = "Injection Degrees (Primary) BTDC – RPM";
                    YAxis.TitleTextColor = new SolidColorBrush(Color.Blue);
                    XAxis.TitleTextColor = new SolidColorBrush(Color.Blue);

                }
                else
                {
                    infoLabel.TextColor = Color.Red;
                    title.Text = "Injection Degrees (Secondary) BTDC – RPM";
                    YAxis.TitleTextColor = new SolidColorBrush(Color.Red);
                    XAxis.TitleTextColor = new SolidColorBrush(Color.Red);
                }

                // j is both the point count and the X step: point j is placed at X = j * 10.
                int j = 0;

                if (isInjectionDegreesPrimaryEnabled == true)
                {
                    foreach (byte primaryPoint in App.SharedConnectedDevice.SetupTableData.InjectionDegreesPrimaryChartData)
                    {
                        // Bytes are taken only while j * 10 stays within RPMRange. j stops
                        // increasing once the test fails, so every later byte is skipped too. For
                        // example, RPMRange 50 gives X = 0, 10, … 50, which is six points.
                        if (j * 10 <= App.SharedConnectedDevice.SetupTableData.RPMRange)
                        {
                            // Y is the raw byte times 10, capped at the Y axis maximum. A byte of
                            // 25 gives 250, or the axis maximum if that is lower.
                            double adjustment = Convert.ToDouble(primaryPoint) * Convert.ToDouble(10d);

                            if (adjustment > ((NumericYAxis)chart.Axes[1]).MaximumValue)
                            {
                                adjustment = ((NumericYAxis)chart.Axes[1]).MaximumValue;
                            }

                            injectionDegreesPrimaryPoints.Add(new ChartDataPoint(Convert.ToDouble(j * 10), adjustment));
                            j += 1;
                        }
                    }
                }

                // The secondary curve restarts at X = 0 so both curves share the same X positions.
                j = 0;

                if (isInjectionDegreesSecondaryEnabled == true)
                {
                    foreach (byte secondaryPoint in App.SharedConnectedDevice.SetupTableData.InjectionDegreesSecondaryChartData)
                    {
                        if (j * 10 <= App.SharedConnectedDevice.SetupTableData.RPMRange)
                        {
                            double adjustment = Convert.ToDouble(secondaryPoint) * Convert.ToDouble(10d);

                            if (adjustment > ((NumericYAxis)chart.Axes[1]).MaximumValue)
                            {
                                adjustment = ((NumericYAxis)chart.Axes[1]).MaximumValue;
                            }

                            // Same scaling and cap as the primary curve above.
                            injectionDegreesSecondaryPoints.Add(new ChartDataPoint(Convert.ToDouble(j * 10), adjustment));
                            j += 1;
                        }
                    }
                }

                ((Series)chart.Series[0]).ItemsSource = injectionDegreesPrimaryPoints;
                ((Series)chart.Series[1]).ItemsSource = injectionDegreesSecondaryPoints;

                // The cursor is only created when missing, so a rebind from ReloadPage or the
                // show-all toggle keeps its current position. Its first placement is at the X axis
                // minimum, spanning the full Y range.
                if (((Series)chart.Series[2]).ItemsSource == null)
                {
                    List<ChartDataPoint> overlays = new List<ChartDataPoint>()
                    {
                        new ChartDataPoint(((NumericXAxis)chart.Axes[0]).MinimumValue, ((NumericYAxis)chart.Axes[1]).MinimumValue),
                        new ChartDataPoint(((NumericXAxis)chart.Axes[0]).MinimumValue, ((NumericYAxis)chart.Axes[1]).MaximumValue)
                    };
                    ((Series)chart.Series[2]).ItemsSource = overlays;
                }

                // Runs last because it reads the freshly assigned series and the cursor.
                SetGraphInfoLabel();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        // Was empty: the selected curve goes out as {0xCC|0xC4, 15 bytes} (CheckForEcuAdjustmentData).
        public Task WriteGraphChange() => CheckForEcuAdjustmentData();

        public void SetGraphInfoLabel()
        {
            try
            {
                // The secondary series is used only when its image is LimeGreen; in every other
                // case series 0 is read.
                int dataPointIndex = 0;

                if (injectionDegreesSecondaryImage.BackgroundColor == Color.LimeGreen)
                {
                    dataPointIndex = 1;
                }

                List<ChartDataPoint> points = (List<ChartDataPoint>)((Series)chart.Series[dataPointIndex]).ItemsSource;
                List<ChartDataPoint> adjustmentPoints = (List<ChartDataPoint>)((Series)chart.Series[2]).ItemsSource;

                // Takes the first point at or to the right of the cursor X. If none exists, First
                // throws, the catch logs the exception, and the label keeps its old text.
                ChartDataPoint point = points.First(x => x.X >= adjustmentPoints[0].X);

                // RPM is shown as a whole number and BTDC to two decimals, for example "RPM: 1200;
                // BTDC: 12.5°".
                infoLabel.Text = "RPM: " + Math.Round(point.X).ToString() + "; BTDC: " + Math.Round(point.Y, 2).ToString() + "°";

            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
        #endregion

        #region Events

        /// <summary>
        /// This handler is async void, so the try/catch around the awaited write is the only place
        /// its exceptions are handled.
        /// </summary>
        private async void tuneUp_Tapped(object sender, EventArgs e)
        {
            try
            {
                int dataPointIndex = 0;

                if (injectionDegreesSecondaryImage.BackgroundColor == Color.LimeGreen)
                {
                    dataPointIndex = 1;
                }

                // The ChartDataPoint objects are changed in place, so this list is the same one
                // the series already holds.
                List<ChartDataPoint> points = (List<ChartDataPoint>)((Series)chart.Series[dataPointIndex]).ItemsSource;
                // The cursor's first point gives the RPM the tune modes compare against.
                double rpmMin = ((List<ChartDataPoint>)((Series)chart.Series[2]).ItemsSource)[0].X;
                double yMax = ((NumericYAxis)chart.Axes[1]).MaximumValue;
                // Each tap raises Y by 1. A point that would pass yMax is set to yMax, so with
                // yMax 300, Y 299.5 becomes 300 rather than 300.5.
                double increment = 1;

                switch (tuningModePicker.SelectedIndex)
                {
                    case 1: //ALL

                        foreach (ChartDataPoint point in points)
                        {
                            if ((point.Y + increment) <= yMax)
                            {
                                point.Y = point.Y + increment;
                            }
                            else
                            {
                                point.Y = yMax;
                            }
                        }

                        break;
                    case 3: // Above
                        foreach (ChartDataPoint point in points)
                        {
                            // Above includes the point under the cursor as well as every point to
                            // its right.
                            if (point.X >= rpmMin)
                            {
                                if ((point.Y + increment) <= yMax)
                                {
                                    point.Y = point.Y + increment;
                                }
                                else
                                {
                                    point.Y = yMax;
                                }
                            }
                        }
                        break;
                    case 2: //Below
                        foreach (ChartDataPoint point in points)
                        {
                            // Below includes the point under the cursor as well as every point to
                            // its left.
                            if (point.X <= rpmMin)
                            {
                                if ((point.Y + increment) <= yMax)
                                {
                                    point.Y = point.Y + increment;
                                }
                                else
                                {
                                    point.Y = yMax;
                                }
                            }
                        }
                        break;
                    case 0:// Single
                        foreach (ChartDataPoint point in points)
                        {
                            // Single needs an exact X match with the cursor. If the cursor sits
                            // between points, nothing changes.
                            if (point.X == rpmMin)
                            {
                                if ((point.Y + increment) <= yMax)
                                {
                                    point.Y = point.Y + increment;
                                }
                                else
                                {
                                    point.Y = yMax;
                                }
                                break;
                            }
                        }
                        break;
                    case 4: //Flat
                        foreach (ChartDataPoint point in points)
                        {
                            // Flat copies the cursor point's Y to every point without adding the
                            // increment, so up and down act the same in this mode.
                            if (point.X == rpmMin)
                            {
                                foreach (ChartDataPoint point2 in points)
                                {
                                    point2.Y = point.Y;
                                }
                                break;
                            }
                        }
                        break;
                }

                ((Series)chart.Series[dataPointIndex]).ItemsSource = points;

                // The label is refreshed before the write is awaited, so the new value shows even
                // while the write is pending.
                SetGraphInfoLabel();
                await WriteGraphChange();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Mirrors tuneUp_Tapped, subtracting 1 and flooring at the Y axis minimum instead of
        /// capping at the maximum.
        /// </summary>
        private async void tuneDown_Tapped(object sender, EventArgs e)
        {
            try
            {
                int dataPointIndex = 0;

                if (injectionDegreesSecondaryImage.BackgroundColor == Color.LimeGreen)
                {
                    dataPointIndex = 1;
                }

                List<ChartDataPoint> points = (List<ChartDataPoint>)((Series)chart.Series[dataPointIndex]).ItemsSource;
                double rpmMin = ((List<ChartDataPoint>)((Series)chart.Series[2]).ItemsSource)[0].X;
                // The floor for every mode. For example, with yMin 0, Y 0.4 becomes 0 rather than
                // -0.6.
                double yMin = ((NumericYAxis)chart.Axes[1]).MinimumValue;
                double decrement = 1;

                switch (tuningModePicker.SelectedIndex)
                {
                    case 1: //ALL
                        foreach (ChartDataPoint point in points)
                        {
                            if ((point.Y - decrement) >= yMin)
                            {
                                point.Y = point.Y - decrement;
                            }
                            else
                            {
                                point.Y = yMin;
                            }
                        }

                        break;
                    case 3: // Above
                        foreach (ChartDataPoint point in points)
                        {
                            if (point.X >= rpmMin)
                            {
                                if ((point.Y - decrement) >= yMin)
                                {
                                    point.Y = point.Y - decrement;
                                }
                                else
                                {
                                    point.Y = yMin;
                                }
                            }
                        }
                        break;
                    case 2: //Below
                        foreach (ChartDataPoint point in points)
                        {
                            if (point.X <= rpmMin)
                            {
                                if ((point.Y - decrement) >= yMin)
                                {
                                    point.Y = point.Y - decrement;
                                }
                                else
                                {
                                    point.Y = yMin;
                                }
                            }
                        }
                        break;
                    case 0:// Single
                        foreach (ChartDataPoint point in points)
                        {
                            if (point.X == rpmMin)
                            {
                                if ((point.Y - decrement) >= yMin)
                                {
                                    point.Y = point.Y - decrement;
                                }
                                else
                                {
                                    point.Y = yMin;
                                }
                                break;
                            }
                        }
                        break;
                    // As in tuneUp_Tapped, Flat ignores the direction and only levels the curve to
                    // the cursor point's Y.
                    case 4: //Flat
                        foreach (ChartDataPoint point in points)
                        {
                            if (point.X == rpmMin)
                            {
                                foreach (ChartDataPoint point2 in points)
                                {
                                    point2.Y = point.Y;
                                }
                                break;
                            }
                        }
                        break;
                }

                ((Series)chart.Series[dataPointIndex]).ItemsSource = points;

                SetGraphInfoLabel();
                await WriteGraphChange();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }


        /// <summary>
        /// Moves the cursor one data point left along the selected series. It changes no values and
        /// writes nothing.
        /// </summary>
        private void tuneLeft_Tapped(object sender, EventArgs e)
        {
            try
            {
                int dataPointIndex = 0;

                if (injectionDegreesSecondaryImage.BackgroundColor == Color.LimeGreen)
                {
                    dataPointIndex = 1;
                }

                List<ChartDataPoint> points = new List<ChartDataPoint>();
                List<ChartDataPoint> graphPoints = (List<ChartDataPoint>)((Series)chart.Series[dataPointIndex]).ItemsSource;
                List<ChartDataPoint> adjustmentPoints = (List<ChartDataPoint>)((Series)chart.Series[2]).ItemsSource;
                // The cursor must sit exactly on a point's X. Otherwise Find returns null, IndexOf
                // gives -1 and the cursor stays where it is.
                ChartDataPoint blockPoint = graphPoints.Find(p => (p.X == adjustmentPoints[0].X));
                int index = graphPoints.IndexOf(blockPoint);

                // Index 0 is the leftmost point, so the cursor cannot move past the start of the
                // curve.
                if (index >= 1)
                {
                    // The new cursor is a fresh two-point vertical line from the axis minimum to
                    // the axis maximum, replacing the old list.
                    points.Add(new ChartDataPoint(graphPoints[index - 1].X, ((NumericYAxis)chart.Axes[1]).MinimumValue));
                    points.Add(new ChartDataPoint(graphPoints[index - 1].X, ((NumericYAxis)chart.Axes[1]).MaximumValue));
                    ((Series)chart.Series[2]).ItemsSource = points;

                    SetGraphInfoLabel();
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Moves the cursor one data point right. With points at X 0, 10 and 20, a cursor at 10
        /// moves to 20, and a cursor at 20 stays put.
        /// </summary>
        private void tuneRight_Tapped(object sender, EventArgs e)
        {
            try
            {
                int dataPointIndex = 0;

                if (injectionDegreesSecondaryImage.BackgroundColor == Color.LimeGreen)
                {
                    dataPointIndex = 1;
                }

                List<ChartDataPoint> points = new List<ChartDataPoint>();
                List<ChartDataPoint> graphPoints = (List<ChartDataPoint>)((Series)chart.Series[dataPointIndex]).ItemsSource;
                List<ChartDataPoint> adjustmentPoints = (List<ChartDataPoint>)((Series)chart.Series[2]).ItemsSource;
                ChartDataPoint blockPoint = graphPoints.Find(p => (p.X == adjustmentPoints[0].X));
                int index = graphPoints.IndexOf(blockPoint);

                // If the cursor X matches no point, the index is -1, which passes this test, so
                // the cursor jumps to the first point of the curve.
                if (index < graphPoints.Count - 1)
                {
                    points.Add(new ChartDataPoint(graphPoints[index + 1].X, ((NumericYAxis)chart.Axes[1]).MinimumValue));
                    points.Add(new ChartDataPoint(graphPoints[index + 1].X, ((NumericYAxis)chart.Axes[1]).MaximumValue));
                    ((Series)chart.Series[2]).ItemsSource = points;

                    SetGraphInfoLabel();
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Toggles the show-all state. The image colour and the view model flag are updated
        /// together, and then the chart is rebuilt from the setup table.
        /// </summary>
        private void showHideImage_Tapped(object sender, EventArgs e)
        {
            try
            {
                BaseViewModel b = (BaseViewModel)BindingContext;

                if (showHideImage.BackgroundColor == Color.Transparent)
                {
                    showHideImage.BackgroundColor = Color.LimeGreen;
                    b.ShowAllGraphLines = true;
                }
                else
                {
                    showHideImage.BackgroundColor = Color.Transparent;
                    b.ShowAllGraphLines = false;
                }

                BindGraph();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
        #endregion
    }
}
