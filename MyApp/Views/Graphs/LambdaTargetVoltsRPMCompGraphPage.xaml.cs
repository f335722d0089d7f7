using MyApp.Models;
using MyApp.ViewModels;
using System;
using Xamarin.Forms.Xaml;

namespace MyApp.Views.Graphs
{
    /// <summary>
    /// The lambda target over RPM, on FuelGraphPage's pattern with one curve: point i of
    /// LambdaRPMCompensationChartData at X = RPMRange / 32 · i, Y = stored - 100; a change goes out as {203, 32 bytes}.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LambdaTargetVoltsRPMCompGraphPage : CurveGraphPage
    {
        public LambdaTargetVoltsRPMCompGraphPage(Action flashWriteCallback, Action<byte[]> graphWriteCallback, BaseViewModel vm, Action<string> setActiveRealTimePageCallback, Action exitCallback, Action offlineModeCallback)
            : base(flashWriteCallback, graphWriteCallback, setActiveRealTimePageCallback, exitCallback, offlineModeCallback, 203, 100)
        {
            InitializeComponent();
            Start(vm);
        }

        protected override byte[] Table { get => Setup.LambdaRPMCompensationChartData; set => Setup.LambdaRPMCompensationChartData = value; }
        protected override double Range(SetupTable setup) => XMax = setup.RPMRange;
        protected override string Info(ChartDataPoint point) => "RPM: " + Math.Round(point.X * 100) + "; Target Compensation: " + point.Y + "%";
    }
}
