/*
 * Shows the setup table's two charge-voltage compensation curves on one chart and lets the user
 * pick one, move a cursor along it and tune it. Each change is written back. Whether fuel or
 * timing is selected is kept only as fuelingImage's LimeGreen background, and FuelSelected, Points
 * and BindGraph all read it from there. After tuning, WriteGraphChange turns the selected curve's
 * points back into bytes, stores them in the setup table and passes them to the write callback.
 * While the page is visible, a "ReloadPage" message rebinds the chart from the table.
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

namespace MyApp.Views.Graphs
{
    /// <summary>
    /// The page's logic, which the first commit lacks, on AirTempGraphPage's pattern: series 0 timing
    /// (ChargeVoltageTimingCompesationChartData), 1 fuel (ChargeVoltageFuelCompesationChartData), both stored +100, 2 the cursor; point i at
    /// X = 6.5 + 0.5·i; a change goes out as {200 timing | 201 fuel, 21 bytes}.
    /// </summary>
    public partial class ChargeVoltageGraphPage
    {
        double width, height;
        Action<string> SetActiveRealTimePageCallback;
        Action FlashWriteCallback;
        Action<byte[]> GraphWriteCallback;

        public ChargeVoltageGraphPage(Action flashWriteCallback, Action<byte[]> graphWriteCallback, BaseViewModel vm, Action<string> setActiveRealTimePageCallback, Action exitCallback, Action offlineModeCallback)
        {
            try
            {
                InitializeComponent();
                BindingContext = vm;
                FlashWriteCallback = flashWriteCallback;
                GraphWriteCallback = graphWriteCallback;
                SetActiveRealTimePageCallback = setActiveRealTimePageCallback;
                // Seeded from the current size so that OnSizeAllocated skips calls which do not
                // change it.
                width = Width;
                height = Height;
                // Fuel is the curve selected when the page opens.
                fuelingImage.BackgroundColor = Color.LimeGreen;
                timingImage.BackgroundColor = Color.Transparent;
                showHideImage.BackgroundColor = vm.ShowAllGraphLines ? Color.LimeGreen : Color.Transparent;
                tuningModePicker.SelectedIndex = vm.GraphTuningModeIndex;
                // Runs after the selection and show-all images are set, because BindGraph reads
                // both of them.
                BindGraph();
                XAxis.Stroke = new Infragistics.XamarinForms.SolidColorBrush(Application.Current.RequestedTheme == OSAppTheme.Dark ? Color.Yellow : Color.Black);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            MessagingCenter.Subscribe<object, object>(this, "ReloadPage", (sender, args) => Device.BeginInvokeOnMainThread(BindGraph));
        }

        protected override void OnDisappearing()
        {
            // Reports ChartsPage as the active real-time page again when this page is left.
            SetActiveRealTimePageCallback("ChartsPage");
            MessagingCenter.Unsubscribe<object, object>(this, "ReloadPage");
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // Only a real change of size switches between the landscape grid and the portrait grid
            // with its rotate-device animation; a square size counts as portrait.
            if (this.width == width && this.height == height)
                return;
            this.width = width;
            this.height = height;
            horizontalGridView.IsVisible = width > height;
            verticalGridView.IsVisible = width <= height;
            rotateDeviceImage.IsAnimationPlaying = width <= height;
        }

        bool FuelSelected => fuelingImage.BackgroundColor == Color.LimeGreen;
        /// <summary>
        /// Series 1 is fuel and series 0 is timing; this is the list BindGraph bound, so whatever
        /// it holds is what WriteGraphChange sends.
        /// </summary>
        List<ChartDataPoint> Points => (List<ChartDataPoint>)chart.Series[FuelSelected ? 1 : 0].ItemsSource;
        /// <summary>
        /// The cursor's X is read from its first point, so this throws until MoveCursor has bound
        /// series 2.
        /// </summary>
        double CursorX => ((List<ChartDataPoint>)chart.Series[2].ItemsSource)[0].X;

        void BindGraph()
        {
            try
            {
                // With show-all off, only the selected curve is bound and the other series gets an
                // empty list.
                bool all = showHideImage.BackgroundColor != Color.Transparent;
                SetupTable setup = App.SharedConnectedDevice.SetupTableData;
                chart.Series[0].ItemsSource = all || !FuelSelected ? ToPoints(setup.ChargeVoltageTimingCompesationChartData) : new List<ChartDataPoint>();
                chart.Series[1].ItemsSource = all || FuelSelected ? ToPoints(setup.ChargeVoltageFuelCompesationChartData) : new List<ChartDataPoint>();
                Color color = FuelSelected ? Color.Blue : Color.Red;
                infoLabel.TextColor = color;
                XAxis.TitleTextColor = YAxis.TitleTextColor = new Infragistics.XamarinForms.SolidColorBrush(color);
                YAxis.Title = FuelSelected ? "Fuel Compensation %" : "Timing Compensation °";
                title.Text = "Charge Voltage Graph - " + YAxis.Title;
                // The cursor is placed at the axis minimum only on the first bind, so later
                // rebinds keep its position.
                if (chart.Series[2].ItemsSource == null)
                    MoveCursor(XAxis.MinimumValue);
                SetGraphInfoLabel();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Example: bytes {100, 112} give the points (6.5, 0) and (7.0, 12).
        /// </summary>
        static List<ChartDataPoint> ToPoints(byte[] data) => data.Select((b, i) => new ChartDataPoint(6.5 + 0.5 * i, b - 100)).ToList();

        /// <summary>
        /// Two points spanning the Y axis draw the cursor as a vertical line.
        /// </summary>
        void MoveCursor(double x) => chart.Series[2].ItemsSource = new List<ChartDataPoint> { new ChartDataPoint(x, YAxis.MinimumValue), new ChartDataPoint(x, YAxis.MaximumValue) };

        public Task WriteGraphChange()
        {
            // Convert.ToByte rounds and throws OverflowException outside 0–255, so every point
            // must lie between −100 and 155 (−100 gives 0, +12 gives 112); nothing here catches
            // it, so Tune's handler reports it.
            byte[] data = Points.Select(p => Convert.ToByte(p.Y + 100)).ToArray();
            if (FuelSelected)
                App.SharedConnectedDevice.SetupTableData.ChargeVoltageFuelCompesationChartData = data;
            else
                App.SharedConnectedDevice.SetupTableData.ChargeVoltageTimingCompesationChartData = data;
            // The whole curve is sent every time, behind its one-byte prefix.
            GraphWriteCallback(new byte[] { (byte)(FuelSelected ? 201 : 200) }.Concat(data).ToArray());
            return Task.CompletedTask;
        }

        void SetGraphInfoLabel()
        {
            // Labels the first point at or to the right of the cursor; if there is none, the label
            // keeps its previous text.
            ChartDataPoint point = Points.FirstOrDefault(p => p.X >= CursorX);
            if (point != null)
                infoLabel.Text = "Battery: " + Math.Round(point.X, 2) + " V; " + (FuelSelected ? "Fuel Compensation: " + Math.Round(point.Y) + "%" : "Timing Compensation: " + Math.Round(point.Y, 2) + "°");
        }

        async void Tune(double step, int mode)
        {
            try
            {
                // The label and the write below both read Points afresh, so they reflect whatever
                // CurveTuning.Tune left in that list.
                CurveTuning.Tune(Points, CursorX, step, mode, YAxis.MinimumValue, YAxis.MaximumValue);
                SetGraphInfoLabel();
                await WriteGraphChange();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        void MoveCursorBy(int step)
        {
            // A null result leaves both the cursor and the label unchanged.
            ChartDataPoint next = CurveTuning.Neighbour(Points, CursorX, step);
            if (next != null)
            {
                MoveCursor(next.X);
                SetGraphInfoLabel();
            }
        }

        void Select(bool fuel)
        {
            // Reselecting the current curve returns early instead of rebinding the chart.
            if (FuelSelected == fuel)
                return;
            fuelingImage.BackgroundColor = fuel ? Color.LimeGreen : Color.Transparent;
            timingImage.BackgroundColor = fuel ? Color.Transparent : Color.LimeGreen;
            BindGraph();
        }

        /// <summary>
        /// The view model receives the new show-all state, worked out from the background before it
        /// flips, so the saved setting and the image agree.
        /// </summary>
        void showHideImage_Tapped(object sender, EventArgs e)
        {
            ((BaseViewModel)BindingContext).ShowAllGraphLines = showHideImage.BackgroundColor == Color.Transparent;
            showHideImage.BackgroundColor = showHideImage.BackgroundColor == Color.Transparent ? Color.LimeGreen : Color.Transparent;
            BindGraph();
        }

        void tuneUp_Tapped(object sender, EventArgs e) => Tune(1, tuningModePicker.SelectedIndex);
        void tuneDown_Tapped(object sender, EventArgs e) => Tune(-1, tuningModePicker.SelectedIndex);
        void initialiseGraph_Tapped(object sender, EventArgs e) => Tune(0, 4);
        void tuneLeft_Tapped(object sender, EventArgs e) => MoveCursorBy(-1);
        void tuneRight_Tapped(object sender, EventArgs e) => MoveCursorBy(1);
        void fuelingImage_Tapped(object sender, EventArgs e) => Select(true);
        void timingImage_Tapped(object sender, EventArgs e) => Select(false);
        void flashWrite_Tapped(object sender, EventArgs e) => FlashWriteCallback();
        /// <summary>
        /// The chosen mode is saved on the view model, which the constructor reads to restore the
        /// picker.
        /// </summary>
        void tuningModePicker_SelectedIndexChanged(object sender, EventArgs e) => ((BaseViewModel)BindingContext).GraphTuningModeIndex = tuningModePicker.SelectedIndex;

        void tuneMenu_Tapped(object sender, EventArgs e)
        {
            BaseViewModel vm = (BaseViewModel)BindingContext;
            // Toggles the tune options size between hidden (0) and 175.
            vm.GraphTuneOptionsSize = vm.GraphTuneOptionsSize == 0 ? 175 : 0;
        }
    }
}
