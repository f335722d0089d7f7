/*
 * Shows one 32-byte setup table as an editable curve and sends each edit back to the device. A
 * derived page passes its write code, offset, scale and callbacks to the constructor. After its
 * own InitializeComponent it calls Start, which binds the view model, restores the tuning mode and
 * calls BindGraph to turn the table into chart points and place the cursor. The tune and cursor
 * buttons use CurveTuning on those points, refresh the info label, and then WriteGraphChange turns
 * the points back into bytes. While the page is shown, a "ReloadPage" message rebinds the graph
 * from the current table.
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
    /// What the one-curve graph pages share, with the layout in CurveGraphPage.xaml: point i of the page's 32-byte Table
    /// on dataSeries at X = Range / 32 · i, Y = (stored - offset) / scale; the cursor on adjustmentOverLay; tuning in
    /// steps of 1 / scale; a change goes out as {code, table}. A page's XAML sets the properties below; its code gives
    /// its table, range and info-label text.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public abstract partial class CurveGraphPage : ContentPage
    {
        /// <summary>
        /// The last size handled, so OnSizeAllocated only swaps layouts when the size really
        /// changes; Start seeds it from the current Width and Height.
        /// </summary>
        double width, height;
        /// <summary>
        /// Sent as the first byte of every graph write, for example 217 for DynamicTimingGraphPage.
        /// </summary>
        readonly byte code;
        /// <summary>
        /// offset and scale map a stored byte to a plotted value as Y = (stored - offset) / scale
        /// and back as stored = Y · scale + offset; with offset 100 and scale 2, byte 140 plots as
        /// 20.
        /// </summary>
        readonly int offset;
        readonly double scale;
        readonly Action<string> SetActiveRealTimePageCallback;
        readonly Action FlashWriteCallback, ExitCallback, OfflineModeCallback;
        readonly Action<byte[]> GraphWriteCallback;

        /// <summary>
        /// With the defaults (offset 0, scale 1) each byte is plotted as it is; scale must not be
        /// zero because every byte is divided by it.
        /// </summary>
        protected CurveGraphPage(Action flashWriteCallback, Action<byte[]> graphWriteCallback, Action<string> setActiveRealTimePageCallback, Action exitCallback, Action offlineModeCallback, byte code, int offset = 0, double scale = 1)
        {
            // Creates the shared controls (title, axes, series, picker) before the derived page's
            // XAML sets the properties below that write to them.
            InitializeComponent();
            FlashWriteCallback = flashWriteCallback;
            GraphWriteCallback = graphWriteCallback;
            SetActiveRealTimePageCallback = setActiveRealTimePageCallback;
            ExitCallback = exitCallback;
            OfflineModeCallback = offlineModeCallback;
            this.code = code;
            this.offset = offset;
            this.scale = scale;
        }

        /// <summary>
        /// Read from App.SharedConnectedDevice on every use, so it always refers to the currently
        /// shared device's table.
        /// </summary>
        protected SetupTable Setup => App.SharedConnectedDevice.SetupTableData;
        /// <summary>
        /// Expected to hold 32 bytes, because BindGraph spaces the points at Range / 32.
        /// </summary>
        protected abstract byte[] Table { get; set; }
        /// <summary>The X of the last point + 1 step; may set the page's axes.</summary>
        protected abstract double Range(SetupTable setup);
        protected abstract string Info(ChartDataPoint point);

        public string Heading { get => title.Text; set => title.Text = value; }
        /// <summary>
        /// The getter always returns null; setting it binds realTimeOverLay's items to the
        /// view-model path named by the string.
        /// </summary>
        public string Overlay { get => null; set => realTimeOverLay.SetBinding(Series.ItemsSourceProperty, value); }
        public string XTitle { get => XAxis.Title; set => XAxis.Title = value; }
        public double XMax { get => XAxis.MaximumValue; set => XAxis.MaximumValue = value; }
        public double XInterval { get => XAxis.Interval; set => XAxis.Interval = value; }
        public string YTitle { get => YAxis.Title; set => YAxis.Title = value; }
        public double YMin { get => YAxis.MinimumValue; set => YAxis.MinimumValue = value; }
        public double YMax { get => YAxis.MaximumValue; set => YAxis.MaximumValue = value; }
        public double YInterval { get => YAxis.Interval; set => YAxis.Interval = value; }
        public Color CurveColor
        {
            get => infoLabel.TextColor;
            set
            {
                infoLabel.TextColor = value;
                // A single brush is shared by both axis titles and by the series line, markers and
                // outline.
                XAxis.TitleTextColor = YAxis.TitleTextColor = dataSeries.Brush = dataSeries.MarkerBrush = dataSeries.MarkerOutline = new Infragistics.XamarinForms.SolidColorBrush(value);
            }
        }

        /// <summary>Runs after the page's InitializeComponent.</summary>
        protected void Start(BaseViewModel vm)
        {
            // BindingContext must be set before SelectedIndex, because setting the index raises
            // tuningModePicker_SelectedIndexChanged, which writes through the BindingContext.
            BindingContext = vm;
            width = Width;
            height = Height;
            tuningModePicker.SelectedIndex = vm.GraphTuningModeIndex;
            BindGraph();
            // The theme is read once here, so the axis keeps this colour if the theme changes
            // later.
            XAxis.Stroke = new Infragistics.XamarinForms.SolidColorBrush(Application.Current.RequestedTheme == OSAppTheme.Dark ? Color.Yellow : Color.Black);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Subscribed on each appearing and removed on disappearing, so only one handler exists
            // at a time; BeginInvokeOnMainThread runs BindGraph on the UI thread whichever thread
            // sends the message.
            MessagingCenter.Subscribe<object, object>(this, "ReloadPage", (sender, args) => Device.BeginInvokeOnMainThread(BindGraph));
        }

        protected override void OnDisappearing()
        {
            SetActiveRealTimePageCallback("ChartsPage");
            MessagingCenter.Unsubscribe<object, object>(this, "ReloadPage");
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // Skips repeated calls with an unchanged size.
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
        /// Null until BindGraph has run.
        /// </summary>
        List<ChartDataPoint> Points => (List<ChartDataPoint>)dataSeries.ItemsSource;
        /// <summary>
        /// The cursor overlay holds two points with the same X (see MoveCursor), so the first one
        /// gives the cursor position.
        /// </summary>
        double CursorX => ((List<ChartDataPoint>)adjustmentOverLay.ItemsSource)[0].X;

        void BindGraph()
        {
            try
            {
                double range = Range(Setup);
                // Worked example: range 80, offset 100, scale 1; byte 120 at index 4 becomes the
                // point (10, 20). The last point sits at X = range · 31/32.
                dataSeries.ItemsSource = Table.Select((b, i) => new ChartDataPoint(range / 32 * i, (b - offset) / scale)).ToList();
                // The cursor is placed only on the first bind, so a reload keeps it where it was.
                if (adjustmentOverLay.ItemsSource == null)
                    MoveCursor(XAxis.MinimumValue);
                SetGraphInfoLabel();
            }
            catch (Exception ex)
            {
                // Any failure, such as a null Table, is logged to App Center and the chart keeps
                // its previous data.
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Draws the cursor as a vertical line from the Y axis minimum to its maximum at x.
        /// </summary>
        void MoveCursor(double x) => adjustmentOverLay.ItemsSource = new List<ChartDataPoint> { new ChartDataPoint(x, YAxis.MinimumValue), new ChartDataPoint(x, YAxis.MaximumValue) };

        public Task WriteGraphChange()
        {
            // Convert.ToByte rounds to the nearest value, with ties going to the even number, and
            // throws outside 0–255. For example Y 20.5 with scale 2 and offset 100 gives 141.
            byte[] data = Points.Select(p => Convert.ToByte(p.Y * scale + offset)).ToArray();
            // The table is updated before the callback runs, so Setup already holds the new bytes.
            Table = data;
            // The packet is 33 bytes: the code followed by the table.
            GraphWriteCallback(new byte[] { code }.Concat(data).ToArray());
            return Task.CompletedTask;
        }

        void SetGraphInfoLabel()
        {
            // Uses the first point at or past the cursor; if there is none, the label keeps its
            // old text.
            ChartDataPoint point = Points.FirstOrDefault(p => p.X >= CursorX);
            if (point != null)
                infoLabel.Text = Info(point);
        }

        /// <summary>
        /// Tune is async void, so any exception is caught here rather than passed on to the tap
        /// handler.
        /// </summary>
        async void Tune(double step, int mode)
        {
            try
            {
                // The Y axis limits are used as the clamp range.
                CurveTuning.Tune(Points, CursorX, step, mode, YAxis.MinimumValue, YAxis.MaximumValue);
                SetGraphInfoLabel();
                // Every tap writes the whole table.
                await WriteGraphChange();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        void MoveCursorBy(int step)
        {
            // Neighbour returns null past either end, so the cursor stays on the first or last
            // point.
            ChartDataPoint next = CurveTuning.Neighbour(Points, CursorX, step);
            if (next != null)
            {
                MoveCursor(next.X);
                SetGraphInfoLabel();
            }
        }

        /// <summary>
        /// One step is one unit of the stored byte; with scale 2 that is 0.5 on the chart.
        /// </summary>
        protected void tuneUp_Tapped(object sender, EventArgs e) => Tune(1 / scale, tuningModePicker.SelectedIndex);
        protected void tuneDown_Tapped(object sender, EventArgs e) => Tune(-1 / scale, tuningModePicker.SelectedIndex);
        /// <summary>
        /// Mode 4 sets every point to the cursor point's Y; the step is not used in that mode.
        /// </summary>
        protected void initialiseGraph_Tapped(object sender, EventArgs e) => Tune(0, 4);
        protected void tuneLeft_Tapped(object sender, EventArgs e) => MoveCursorBy(-1);
        protected void tuneRight_Tapped(object sender, EventArgs e) => MoveCursorBy(1);
        protected void flashWrite_Tapped(object sender, EventArgs e) => FlashWriteCallback();
        protected void OfflineMode_Clicked(object sender, EventArgs e) => OfflineModeCallback();
        protected void ExitThread_Clicked(object sender, EventArgs e) => ExitCallback();
        /// <summary>
        /// Stores the choice in the view model, so Start restores it next time.
        /// </summary>
        protected void tuningModePicker_SelectedIndexChanged(object sender, EventArgs e) => ((BaseViewModel)BindingContext).GraphTuningModeIndex = tuningModePicker.SelectedIndex;

        protected void tuneMenu_Tapped(object sender, EventArgs e)
        {
            BaseViewModel vm = (BaseViewModel)BindingContext;
            // Toggles the tune options panel between size 0 and 175.
            vm.GraphTuneOptionsSize = vm.GraphTuneOptionsSize == 0 ? 175 : 0;
        }
    }
}
