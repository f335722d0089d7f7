/*
 * Describes gauge layout presets: each LayoutInfo pairs a LayoutType with width and height factors
 * and a display name, and getLayoutInfms builds one shared static list of seven presets on its
 * first call and returns that same list afterwards.
 */
using Infragistics.XamarinForms.Gauges;
using System.Collections.Generic;

namespace MyApp.Models
{
    public class LayoutInfo
    {
        /// <summary>
        /// Null until getLayoutInfms first runs; callers get this list itself, so changes made to
        /// it are seen by every later caller.
        /// </summary>
        public static List<LayoutInfo> Layouts;
        public double LayoutWidthFactor { get; set; } = 0.95;
        public double LayoutHeightFactor { get; set; } = 0.65;
        public LayoutType LayoutInfoType { get; set; } = LayoutType.Centered;
        public string Name { get; set; }

        public LayoutInfo(LayoutType layoutInfoType, double layoutWidthFactor, double layoutHeightFactor, string name)
        {
            this.LayoutWidthFactor = layoutWidthFactor;
            this.LayoutHeightFactor = layoutHeightFactor;
            this.LayoutInfoType = layoutInfoType;
            this.Name = name;
        }
        public static List<LayoutInfo> getLayoutInfms()
        {
            // The null check builds the presets only once; for example, Magnify gets factors 1.0
            // by 1.0, while Arched Half Scale gets 0.4 by 0.35.
            if (Layouts == null)
            {
                Layouts = new List<LayoutInfo>();
                Layouts.Add(new LayoutInfo(LayoutType.Magnify, 1.0, 1.0, "Magnify"));
                Layouts.Add(new LayoutInfo(LayoutType.Centered, 0.95, 0.65, "Centered"));
                Layouts.Add(new LayoutInfo(LayoutType.Centered, 0.4, 0.35, "Arched Half Scale"));
                Layouts.Add(new LayoutInfo(LayoutType.Horizontal, 1.0, 0.35, "Horizontal Half Scale"));
                Layouts.Add(new LayoutInfo(LayoutType.Vertical, 1.0, 0.35, "Vertical Half Scale"));
                Layouts.Add(new LayoutInfo(LayoutType.Large, 1.0, 1.0, "Large"));
                Layouts.Add(new LayoutInfo(LayoutType.Small, 1.0, 1.0, "Small"));
            }
            return Layouts;
        }
    }
}
