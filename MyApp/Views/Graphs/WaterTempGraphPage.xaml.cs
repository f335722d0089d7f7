/*
 * Shows four water-temperature curves from the setup table and lets the user adjust the one whose
 * selector image is LimeGreen at a vertical cursor, sending each change to the device. Names,
 * Codes, Colors, curveImages and the Table switch are parallel, so an index from 0 to 3 picks the
 * same curve in each. Select colours the images and calls BindGraph, which rebuilds the series
 * from App.SharedConnectedDevice.SetupTableData. Tune edits Points at CursorX, refreshes the label
 * and writes the whole curve through WriteGraphChange. The file name of the increment-mode icon is
 * the only record of whether a step is 0.1 or 1 ms.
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
    /// <summary>
    /// The code-behind of WaterTempGraphPage.xaml, which the first commit lacks, on FuelGraphPage's
    /// pattern: four curves (series 0-3: start prime pulse, TPS and MAP acceleration, start
    /// enrichment), the one whose image is LimeGreen being tuned; point i at X = -40 + 10·i °C,
    /// Y = byte / 10 ms; steps of 0.1 or 1 ms as FuelLoadGraphPage's increment mode; a change goes
    /// out as {211|210|209|206, 18 bytes}.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WaterTempGraphPage : ContentPage
    {
        /// <summary>
        /// Display names per curve, in the same order as Codes, Colors, curveImages and Table.
        /// </summary>
        static readonly string[] Names = { "Start Prime Pulse", "TPS Acceleration", "MAP Acceleration", "Start Enrichment" };
        static readonly byte[] Codes = { 211, 210, 209, 206 };
        static readonly Color[] Colors = { Color.Green, Color.Blue, Color.Orange, Color.Red };
        double width, height;
        Action<string> SetActiveRealTimePageCallback;
        Action FlashWriteCallback;
        Action<byte[]> GraphWriteCallback;
        /// <summary>
        /// The four selector images; their background colour is the selection state that Selected
        /// reads.
        /// </summary>
        Image[] curveImages;

        public WaterTempGraphPage(Action flashWriteCallback, Action<byte[]> graphWriteCallback, BaseViewModel vm, Action<string> setActiveRealTimePageCallback, Action exitCallback, Action offlineModeCallback)
        {
            // Exceptions during setup go to Crashes.TrackError instead of being thrown, so the
            // steps after a failing one are skipped.
            try
            {
                InitializeComponent();
                BindingContext = vm;
                FlashWriteCallback = flashWriteCallback;
                GraphWriteCallback = graphWriteCallback;
                SetActiveRealTimePageCallback = setActiveRealTimePageCallback;
                width = Width;
                height = Height;
                // curveImages must be filled before Select(0), which colours the images and binds
                // the graph with the first curve selected.
                curveImages = new[] { waterCompensationStartPrimePulseImage, waterCompensationTPSAccelerationImage, waterCompensationMAPAccelerationImage, waterCompensationStartEnrichmentImage };
                showHideImage.BackgroundColor = vm.ShowAllGraphLines ? Color.LimeGreen : Color.Transparent;
                tuningModePicker.SelectedIndex = vm.GraphTuningModeIndex;
                Select(0);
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
            // BindGraph touches controls, so the rebind is posted to the main thread.
            MessagingCenter.Subscribe<object, object>(this, "ReloadPage", (sender, args) => Device.BeginInvokeOnMainThread(BindGraph));
        }

        protected override void OnDisappearing()
        {
            // Reports the charts list as the active real-time page again; dropping the
            // subscription stops a hidden page from rebinding.
            SetActiveRealTimePageCallback("ChartsPage");
            MessagingCenter.Unsubscribe<object, object>(this, "ReloadPage");
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            if (this.width == width && this.height == height)
                return;
            this.width = width;
            this.height = height;
            // Landscape shows the horizontal grid; portrait or square shows the vertical grid and
            // plays the rotate-device animation.
            horizontalGridView.IsVisible = width > height;
            verticalGridView.IsVisible = width <= height;
            rotateDeviceImage.IsAnimationPlaying = width <= height;
        }

        /// <summary>
        /// Index of the first LimeGreen image; Select leaves exactly one image green.
        /// </summary>
        int Selected => Array.FindIndex(curveImages, image => image.BackgroundColor == Color.LimeGreen);
        /// <summary>
        /// The series index equals the curve index, and BindGraph fills the selected series whether
        /// or not show-all is on.
        /// </summary>
        List<ChartDataPoint> Points => (List<ChartDataPoint>)chart.Series[Selected].ItemsSource;
        /// <summary>
        /// The cursor lives in its own overlay series, not in chart.Series, as two points sharing
        /// one X.
        /// </summary>
        double CursorX => ((List<ChartDataPoint>)adjustmentOverLay.ItemsSource)[0].X;

        /// <summary>
        /// Curves 0 to 2 have their own tables; any other index falls through to the start
        /// enrichment table.
        /// </summary>
        static byte[] Table(SetupTable setup, int curve) =>
            curve == 0 ? setup.WaterPrimeChartData : curve == 1 ? setup.WaterAccTPSChartData : curve == 2 ? setup.WaterAccMAPChartData : setup.WaterStartEnrichmentChartData;

        void BindGraph()
        {
            try
            {
                bool all = showHideImage.BackgroundColor != Color.Transparent;
                // Unselected curves get an empty list when show-all is off. Stored bytes are
                // tenths of a millisecond: byte 25 at index 2 gives the point (-20 °C, 2.5 ms).
                for (int curve = 0; curve < 4; curve++)
                    chart.Series[curve].ItemsSource = all || curve == Selected
                        ? Table(App.SharedConnectedDevice.SetupTableData, curve).Select((b, i) => new ChartDataPoint(-40 + 10 * i, b / 10.0)).ToList()
                        : new List<ChartDataPoint>();
                infoLabel.TextColor = Colors[Selected];
                XAxis.TitleTextColor = YAxis.TitleTextColor = new Infragistics.XamarinForms.SolidColorBrush(Colors[Selected]);
                title.Text = "Water Temperature Graph (" + Names[Selected] + ")";
                // The cursor is placed only when the overlay is still empty, so rebinding keeps
                // its position.
                if (adjustmentOverLay.ItemsSource == null)
                    MoveCursor(XAxis.MinimumValue);
                SetGraphInfoLabel();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        void MoveCursor(double x) => adjustmentOverLay.ItemsSource = new List<ChartDataPoint> { new ChartDataPoint(x, YAxis.MinimumValue), new ChartDataPoint(x, YAxis.MaximumValue) };

        public Task WriteGraphChange()
        {
            // Scales back to tenths; Convert.ToByte rounds to the nearest value and throws
            // OverflowException for Y outside about 0 to 25.5 ms, which Tune catches and reports.
            byte[] data = Points.Select(p => Convert.ToByte(p.Y * 10)).ToArray();
            // Copies into the existing setup-table array instead of replacing it, so every holder
            // of that array sees the new values.
            data.CopyTo(Table(App.SharedConnectedDevice.SetupTableData, Selected), 0);
            // The frame is Codes[Selected] followed by the curve's bytes; for example, with MAP
            // acceleration selected it starts with 209.
            GraphWriteCallback(new[] { Codes[Selected] }.Concat(data).ToArray());
            return Task.CompletedTask;
        }

        void SetGraphInfoLabel()
        {
            // Uses the first point at or to the right of the cursor; if none is found, the label
            // keeps its old text.
            ChartDataPoint point = Points.FirstOrDefault(p => p.X >= CursorX);
            if (point != null)
                infoLabel.Text = "Temperature: " + point.X + " °C; " + Names[Selected] + ": " + Math.Round(point.Y, 1) + " ms";
        }

        async void Tune(int direction, int mode)
        {
            try
            {
                // With the decimal-decrease icon showing, a step is 0.1 ms, otherwise 1 ms; tuning
                // down with that icon gives -0.1. Direction 0, from initialiseGraph_Tapped, always
                // gives a zero step.
                double step = direction * (((FileImageSource)waterCompensationIncrementModeImage.Source).File == "icon_decimaldecrease.png" ? 0.1 : 1);
                // Tune edits Points in place within the Y axis range, so the label and the write
                // that follow read the edited values.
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
            // When Neighbour returns null, the cursor and the label stay unchanged.
            ChartDataPoint next = CurveTuning.Neighbour(Points, CursorX, step);
            if (next != null)
            {
                MoveCursor(next.X);
                SetGraphInfoLabel();
            }
        }

        void Select(int curve)
        {
            // Exactly one image turns green, and BindGraph then redraws with that curve as Points.
            for (int i = 0; i < 4; i++)
                curveImages[i].BackgroundColor = i == curve ? Color.LimeGreen : Color.Transparent;
            BindGraph();
        }

        void showHideImage_Tapped(object sender, EventArgs e)
        {
            ((BaseViewModel)BindingContext).ShowAllGraphLines = showHideImage.BackgroundColor == Color.Transparent;
            // The view model flag was set from the old colour, so it already holds the state this
            // toggle produces.
            showHideImage.BackgroundColor = showHideImage.BackgroundColor == Color.Transparent ? Color.LimeGreen : Color.Transparent;
            BindGraph();
        }

        void waterCompensationIncrementMode_Tapped(object sender, EventArgs e) =>
            waterCompensationIncrementModeImage.Source = ((FileImageSource)waterCompensationIncrementModeImage.Source).File == "icon_decimaldecrease.png" ? "icon_decimalincrease.png" : "icon_decimaldecrease.png";

        void tuneUp_Tapped(object sender, EventArgs e) => Tune(1, tuningModePicker.SelectedIndex);
        void tuneDown_Tapped(object sender, EventArgs e) => Tune(-1, tuningModePicker.SelectedIndex);
        /// <summary>
        /// Calls Tune with a zero step and mode 4 instead of the picker's mode, then writes like
        /// any other tune.
        /// </summary>
        void initialiseGraph_Tapped(object sender, EventArgs e) => Tune(0, 4);
        void tuneLeft_Tapped(object sender, EventArgs e) => MoveCursorBy(-1);
        void tuneRight_Tapped(object sender, EventArgs e) => MoveCursorBy(1);
        void waterCompensationStartPrimePulse_Tapped(object sender, EventArgs e) => Select(0);
        void waterCompensationTPSAcceleration_Tapped(object sender, EventArgs e) => Select(1);
        void waterCompensationMAPAcceleration_Tapped(object sender, EventArgs e) => Select(2);
        void waterCompensationStartEnrichment_Tapped(object sender, EventArgs e) => Select(3);
        void flashWrite_Tapped(object sender, EventArgs e) => FlashWriteCallback();
        void tuningModePicker_SelectedIndexChanged(object sender, EventArgs e) => ((BaseViewModel)BindingContext).GraphTuningModeIndex = tuningModePicker.SelectedIndex;

        void tuneMenu_Tapped(object sender, EventArgs e)
        {
            BaseViewModel vm = (BaseViewModel)BindingContext;
            // Toggles the tuning options panel size between 0 and 175.
            vm.GraphTuneOptionsSize = vm.GraphTuneOptionsSize == 0 ? 175 : 0;
        }
    }
}
