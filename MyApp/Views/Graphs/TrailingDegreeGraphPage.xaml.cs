using MyApp.Models;
using MyApp.ViewModels;
using System;
using Xamarin.Forms.Xaml;

namespace MyApp.Views.Graphs
{
    /// <summary>
    /// The rotary trailing degrees over RPM, on InjectionDegreesGraphPage's pattern (RPM X, degrees Y capped by the
    /// Y axis, here MaxTrailingDegrees): point i of TrailingDegreesChartData at X = RPMRange / 32 · i, Y = the
    /// stored degrees; a change goes out as {216, 32 bytes}.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TrailingDegreeGraphPage : CurveGraphPage
    {
        public TrailingDegreeGraphPage(Action flashWriteCallback, Action<byte[]> graphWriteCallback, BaseViewModel vm, Action<string> setActiveRealTimePageCallback, Action exitCallback, Action offlineModeCallback)
            : base(flashWriteCallback, graphWriteCallback, setActiveRealTimePageCallback, exitCallback, offlineModeCallback, 216)
        {
            InitializeComponent();
            Start(vm);
        }

        protected override byte[] Table { get => Setup.TrailingDegreesChartData; set => Setup.TrailingDegreesChartData = value; }
        protected override double Range(SetupTable setup)
        {
            XMax = setup.RPMRange;
            YMax = setup.MaxTrailingDegrees;
            return XMax;
        }
        protected override string Info(ChartDataPoint point) => "RPM: " + Math.Round(point.X * 100) + "; Trailing: " + point.Y + "°";
    }
}
