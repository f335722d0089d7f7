using MyApp.Models;
using MyApp.ViewModels;
using System;
using Xamarin.Forms.Xaml;

namespace MyApp.Views.Graphs
{
    /// <summary>
    /// The fuel pressure set point over manifold pressure, on CruiseTimingGraphPage's pattern with one curve on its
    /// MAP axis: point i of FuelPressureSetPointChartData at X = MapScale / 10 / 32 · i bar, Y = stored / 10 bar,
    /// steps of 0.1 bar; a change goes out as {214, 32 bytes}.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FuelSetpointGraphPage : CurveGraphPage
    {
        public FuelSetpointGraphPage(Action flashWriteCallback, Action<byte[]> graphWriteCallback, BaseViewModel vm, Action<string> setActiveRealTimePageCallback, Action exitCallback, Action offlineModeCallback)
            : base(flashWriteCallback, graphWriteCallback, setActiveRealTimePageCallback, exitCallback, offlineModeCallback, 214, scale: 10)
        {
            InitializeComponent();
            Start(vm);
        }

        protected override byte[] Table { get => Setup.FuelPressureSetPointChartData; set => Setup.FuelPressureSetPointChartData = value; }
        protected override double Range(SetupTable setup) => XMax = setup.MapScale / 10.0;
        protected override string Info(ChartDataPoint point) => "Map: " + Math.Round(point.X, 2) + " Bar; Fuel Pressure: " + Math.Round(point.Y, 1) + " Bar";
    }
}
