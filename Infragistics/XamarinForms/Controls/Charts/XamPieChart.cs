/*
 * Pie chart control, drawn by XamPieChartRenderer, whose static constructor runs the renderer
 * registration once before the type is first used.
 */
using Xamarin.Forms;
using Infragistics.XamarinForms.Controls.DataVisualization;

namespace Infragistics.XamarinForms.Controls.Charts
{
    [RenderWith(typeof(XamPieChartRenderer))]
    public class XamPieChart : PieChartBase
    {
        static XamPieChart()
        {
            DataChartXfRendererExternalObjectRegistration.Init();
        }

        public XamPieChart()
        {
        }

        /// <summary>
        /// The body is empty, but calling it forces the static constructor, and so the
        /// registration, to run.
        /// </summary>
        public static void Init()
        {
        }
    }
}
