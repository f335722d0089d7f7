using MyApp.Models;
using MyApp.ViewModels;
using System;
using Xamarin.Forms.Xaml;

namespace MyApp.Views.Graphs
{
    /// <summary>
    /// The fuel correction over fuel pressure, on OilTemperature2KGraphPage's pattern with an X axis of the fuel sensor's
    /// range: point i of FuelPressureCorrectionChartData at X = FuelSensorValue / 10 / 32 · i bar, Y = stored - 100;
    /// a change goes out as {199, 32 bytes}.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FuelPressureGraphPage : CurveGraphPage
    {
        public FuelPressureGraphPage(Action flashWriteCallback, Action<byte[]> graphWriteCallback, BaseViewModel vm, Action<string> setActiveRealTimePageCallback, Action exitCallback, Action offlineModeCallback)
            : base(flashWriteCallback, graphWriteCallback, setActiveRealTimePageCallback, exitCallback, offlineModeCallback, 199, 100)
        {
            InitializeComponent();
            Start(vm);
        }

        protected override byte[] Table { get => Setup.FuelPressureCorrectionChartData; set => Setup.FuelPressureCorrectionChartData = value; }
        protected override double Range(SetupTable setup) => XMax = setup.FuelSensorValue / 10.0;
        protected override string Info(ChartDataPoint point) => "Fuel Pressure: " + Math.Round(point.X, 2) + " Bar; Fuel Correction: " + point.Y + "%";
    }
}
