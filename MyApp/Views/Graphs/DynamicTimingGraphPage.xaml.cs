using MyApp.Models;
using MyApp.ViewModels;
using System;
using Xamarin.Forms.Xaml;

namespace MyApp.Views.Graphs
{
    /// <summary>
    /// The timing curve over RPM, on CruiseTimingGraphPage's pattern with FuelGraphPage's RPM axis: point i of
    /// TimingChartData at X = RPMRange / 32 · i, Y = the stored degrees; a change goes out as {217, 32 bytes}.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DynamicTimingGraphPage : CurveGraphPage
    {
        public DynamicTimingGraphPage(Action flashWriteCallback, Action<byte[]> graphWriteCallback, BaseViewModel vm, Action<string> setActiveRealTimePageCallback, Action exitCallback, Action offlineModeCallback)
            : base(flashWriteCallback, graphWriteCallback, setActiveRealTimePageCallback, exitCallback, offlineModeCallback, 217)
        {
            InitializeComponent();
            Start(vm);
        }

        protected override byte[] Table { get => Setup.TimingChartData; set => Setup.TimingChartData = value; }
        protected override double Range(SetupTable setup) => XMax = setup.RPMRange;
        protected override string Info(ChartDataPoint point) => "RPM: " + Math.Round(point.X * 100) + "; Timing: " + point.Y + "°";
    }
}
