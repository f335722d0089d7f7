using MyApp.Models;
using System;
using System.Collections.Generic;

namespace MyApp.Views.Graphs
{
    /// <summary>
    /// The tuning rules the curve graph pages share (tune up/down by picker mode, cursor left/right).
    /// </summary>
    public static class CurveTuning
    {
        /// <summary>
        /// Mode 0 moves the cursor point, 1 all points, 2 those left of the cursor, 3 those right of
        /// it, each clamped to [min, max] and rounded to a tenth; 4 sets every point to the cursor
        /// point's value.
        /// </summary>
        public static void Tune(List<ChartDataPoint> points, double cursorX, double step, int mode, double min, double max)
        {
            ChartDataPoint at = points.Find(p => p.X == cursorX);
            foreach (ChartDataPoint p in points)
                if (mode == 4 && at != null)
                    p.Y = at.Y;
                else if (mode == 1 || mode == 0 && p == at || mode == 2 && p.X <= cursorX || mode == 3 && p.X >= cursorX)
                    p.Y = Math.Round(step > 0 ? Math.Min(max, p.Y + step) : Math.Max(min, p.Y + step), 1);
        }

        /// <summary>
        /// The point step places from the cursor's, or null past either end.
        /// </summary>
        public static ChartDataPoint Neighbour(List<ChartDataPoint> points, double cursorX, int step)
        {
            int i = points.FindIndex(p => p.X == cursorX);
            return (i >= 0 || step > 0) && i + step >= 0 && i + step < points.Count ? points[i + step] : null;
        }
    }
}
