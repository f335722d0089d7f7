using MyApp.Models;
using MyApp.ViewModels;
using System;
using Xamarin.Forms.Xaml;

namespace MyApp.Views.Graphs
{
    /// <summary>
    /// The TPS compensation curve, on OilTemperature2KGraphPage's pattern with a 0-100 % X axis: point i of
    /// TPSCompensationChartData at X = 100 / 32 · i, Y = stored - 100; a change goes out as {202, 32 bytes}.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TPSGraphPage : CurveGraphPage
    {
        public TPSGraphPage(Action flashWriteCallback, Action<byte[]> graphWriteCallback, BaseViewModel vm, Action<string> setActiveRealTimePageCallback, Action exitCallback, Action offlineModeCallback)
            : base(flashWriteCallback, graphWriteCallback, setActiveRealTimePageCallback, exitCallback, offlineModeCallback, 202, 100)
        {
            InitializeComponent();
            Start(vm);
        }

        protected override byte[] Table { get => Setup.TPSCompensationChartData; set => Setup.TPSCompensationChartData = value; }
        protected override double Range(SetupTable setup) => 100;
        protected override string Info(ChartDataPoint point) => "TPS: " + Math.Round(point.X, 1) + " %; Compensation: " + point.Y + "%";
    }
}
