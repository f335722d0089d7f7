using MyApp.Models;
using MyApp.ViewModels;
using System;
using Xamarin.Forms.Xaml;

namespace MyApp.Views.Graphs
{
    /// <summary>
    /// The lambda target over manifold pressure, on OilTemperature2KGraphPage's pattern with CruiseTimingGraphPage's
    /// MAP axis: point i of LambdaManifoldPressureChartData at X = MapScale / 10 / 32 · i bar, Y = stored - 100;
    /// a change goes out as {205, 32 bytes}.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LambdaTargetVoltsManPresGraphPage : CurveGraphPage
    {
        public LambdaTargetVoltsManPresGraphPage(Action flashWriteCallback, Action<byte[]> graphWriteCallback, BaseViewModel vm, Action<string> setActiveRealTimePageCallback, Action exitCallback, Action offlineModeCallback)
            : base(flashWriteCallback, graphWriteCallback, setActiveRealTimePageCallback, exitCallback, offlineModeCallback, 205, 100)
        {
            InitializeComponent();
            Start(vm);
        }

        protected override byte[] Table { get => Setup.LambdaManifoldPressureChartData; set => Setup.LambdaManifoldPressureChartData = value; }
        protected override double Range(SetupTable setup) => XMax = setup.MapScale / 10.0;
        protected override string Info(ChartDataPoint point) => "Map: " + Math.Round(point.X, 2) + " Bar; Target Compensation: " + point.Y + "%";
    }
}
