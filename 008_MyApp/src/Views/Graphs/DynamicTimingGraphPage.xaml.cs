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
    /// The timing curve over RPM, on CruiseTimingGraphPage's pattern with FuelGraphPage's RPM axis: point i of
    /// TimingChartData at X = RPMRange / 32 · i, Y = the stored degrees; a change goes out as {217, 32 bytes}.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DynamicTimingGraphPage : ContentPage
    {
        double width, height;
        Action<string> SetActiveRealTimePageCallback;
        Action FlashWriteCallback, ExitCallback, OfflineModeCallback;
        Action<byte[]> GraphWriteCallback;

        public DynamicTimingGraphPage(Action flashWriteCallback, Action<byte[]> graphWriteCallback, BaseViewModel vm, Action<string> setActiveRealTimePageCallback, Action exitCallback, Action offlineModeCallback)
        {
            InitializeComponent();
            BindingContext = vm;
            FlashWriteCallback = flashWriteCallback;
            GraphWriteCallback = graphWriteCallback;
            SetActiveRealTimePageCallback = setActiveRealTimePageCallback;
            ExitCallback = exitCallback;
            OfflineModeCallback = offlineModeCallback;
            width = Width;
            height = Height;
            tuningModePicker.SelectedIndex = vm.GraphTuningModeIndex;
            BindGraph();
            MessagingCenter.Subscribe<object, object>(this, "ReloadPage", (sender, args) => Device.BeginInvokeOnMainThread(BindGraph));
            XAxis.Stroke = new Infragistics.XamarinForms.SolidColorBrush(Application.Current.RequestedTheme == OSAppTheme.Dark ? Color.Yellow : Color.Black);
        }

        protected override void OnDisappearing()
        {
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
            horizontalGridView.IsVisible = width > height;
            verticalGridView.IsVisible = width <= height;
            rotateDeviceImage.IsAnimationPlaying = width <= height;
        }

        List<ChartDataPoint> Points => (List<ChartDataPoint>)dataSeries.ItemsSource;
        double CursorX => ((List<ChartDataPoint>)adjustmentOverLay.ItemsSource)[0].X;

        void BindGraph()
        {
            try
            {
                SetupTable setup = App.SharedConnectedDevice.SetupTableData;
                XAxis.MaximumValue = setup.RPMRange;
                dataSeries.ItemsSource = setup.TimingChartData.Select((b, i) => new ChartDataPoint(setup.RPMRange / 32.0 * i, b)).ToList();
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
            byte[] data = Points.Select(p => Convert.ToByte(p.Y)).ToArray();
            App.SharedConnectedDevice.SetupTableData.TimingChartData = data;
            GraphWriteCallback(new byte[] { 217 }.Concat(data).ToArray());
            return Task.CompletedTask;
        }

        void SetGraphInfoLabel()
        {
            ChartDataPoint point = Points.FirstOrDefault(p => p.X >= CursorX);
            if (point != null)
                infoLabel.Text = "RPM: " + Math.Round(point.X * 100) + "; Timing: " + point.Y + "°";
        }

        // Mode 0 moves the cursor point, 1 all points, 2 those left of the cursor, 3 those right of
        // it, each clamped to the Y axis; 4 sets every point to the cursor point's value.
        async void Tune(double step, int mode)
        {
            try
            {
                ChartDataPoint at = Points.Find(p => p.X == CursorX);
                foreach (ChartDataPoint p in Points)
                    if (mode == 4 && at != null)
                        p.Y = at.Y;
                    else if (mode == 1 || mode == 0 && p == at || mode == 2 && p.X <= CursorX || mode == 3 && p.X >= CursorX)
                        p.Y = step > 0 ? Math.Min(YAxis.MaximumValue, p.Y + step) : Math.Max(YAxis.MinimumValue, p.Y + step);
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
            int i = Points.FindIndex(p => p.X == CursorX);
            if ((i >= 0 || step > 0) && i + step >= 0 && i + step < Points.Count)
            {
                MoveCursor(Points[i + step].X);
                SetGraphInfoLabel();
            }
        }

        void tuneUp_Tapped(object sender, EventArgs e) => Tune(1, tuningModePicker.SelectedIndex);
        void tuneDown_Tapped(object sender, EventArgs e) => Tune(-1, tuningModePicker.SelectedIndex);
        void initialiseGraph_Tapped(object sender, EventArgs e) => Tune(0, 4);
        void tuneLeft_Tapped(object sender, EventArgs e) => MoveCursorBy(-1);
        void tuneRight_Tapped(object sender, EventArgs e) => MoveCursorBy(1);
        void flashWrite_Tapped(object sender, EventArgs e) => FlashWriteCallback();
        void OfflineMode_Clicked(object sender, EventArgs e) => OfflineModeCallback();
        void ExitThread_Clicked(object sender, EventArgs e) => ExitCallback();
        void tuningModePicker_SelectedIndexChanged(object sender, EventArgs e) => ((BaseViewModel)BindingContext).GraphTuningModeIndex = tuningModePicker.SelectedIndex;

        void tuneMenu_Tapped(object sender, EventArgs e)
        {
            BaseViewModel vm = (BaseViewModel)BindingContext;
            vm.GraphTuneOptionsSize = vm.GraphTuneOptionsSize == 0 ? 175 : 0;
        }
    }
}
