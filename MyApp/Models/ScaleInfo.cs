/*
 * Holds named scale options for tap enabling, full circle and radius magnification, and
 * getScaleInfms fills one shared static list with four presets on its first call, returning that
 * same list on every call.
 */
using System.Collections.Generic;

namespace MyApp.Models
{
    public class ScaleInfo
    {
        public static List<ScaleInfo> Scales;

        public bool IsTapEnabled { get; set; } = false;
        public bool IsFullCircle { get; set; } = false;
        public bool ApplyRadiusMagnification { get; set; } = true;
        public string Name { get; set; }

        /// <summary>
        /// Name comes first here, followed by the tap, full circle and radius flags, which is the
        /// order the preset calls below use.
        /// </summary>
        public ScaleInfo(string name, bool isTapEnabled, bool isFullCircle, bool applyRadiusMagnification)
        {
            this.IsTapEnabled = isTapEnabled;
            this.IsFullCircle = isFullCircle;
            this.ApplyRadiusMagnification = applyRadiusMagnification;
            this.Name = name;
        }
        public static List<ScaleInfo> getScaleInfms()
        {
            if (Scales == null)
            {
                Scales = new List<ScaleInfo>();
                Scales.Add(new ScaleInfo("TapEnabled", true, false, true));
                Scales.Add(new ScaleInfo("FullCircle", false, true, true));
                Scales.Add(new ScaleInfo("DoNotUseRadiusFactor", false, false, false));
                Scales.Add(new ScaleInfo("NoTapFullCircleNotFactored", false, true, false));
            }
            return Scales;
        }
    }
}
