/*
 * Converts values between Xamarin.Forms and Android: font attribute flags to and from Android
 * typeface styles, and numbers, thicknesses, rectangles and points between device-independent
 * units and pixels. Every pixel conversion fixes the unit to Dip and hands the work to
 * AndroidAPIConverter, so callers never pass a unit type. ToPixelUnits and FromPixelUnits convert
 * in opposite directions for the same types, except for points: ToPixelUnits takes and returns
 * Core.Point, while FromPixelUnits takes and returns Xamarin.Forms.Point.
 */
using System;

using TypefaceStyle = Android.Graphics.TypefaceStyle;

namespace Infragistics.XamarinForms.Controls
{
    internal static class PlatformAPIConverter
    {
		#region Type Definitions

		#region Font Attributes
		/// <summary>
		/// Converts a <see cref="Xamarin.Forms.FontAttributes"/> value to its <see cref="TypefaceStyle"/> representation.
		/// </summary>
		/// <param name="attributes"><see cref="Xamarin.Forms.FontAttributes"/> value to convert.</param>
		/// <returns>A <see cref="TypefaceStyle"/> value.</returns>
		internal static TypefaceStyle ToTypefaceStyle(Xamarin.Forms.FontAttributes attributes)
		{
			// FontAttributes is a flags enum, so bold plus italic arrives as one combined value,
			// which the fourth case matches.
			switch (attributes)
			{
                case Xamarin.Forms.FontAttributes.None:
                    return TypefaceStyle.Normal;
                case Xamarin.Forms.FontAttributes.Bold:
                    return TypefaceStyle.Bold;
                case Xamarin.Forms.FontAttributes.Italic:
                    return TypefaceStyle.Italic;
                case Xamarin.Forms.FontAttributes.Bold | Xamarin.Forms.FontAttributes.Italic:
                    return TypefaceStyle.BoldItalic;
            }
			// Any value outside the four cases, such as an undefined flag combination, falls back
			// to a plain style.
			return TypefaceStyle.Normal;
		}

		/// <summary>
		/// Converts a <see cref="TypefaceStyle"/> value to its <see cref="Xamarin.Forms.FontAttributes"/> representation.
		/// </summary>
		/// <param name="typeFaceStyle"><see cref="TypefaceStyle"/> value to convert.</param>
		/// <returns>A <see cref="Xamarin.Forms.FontAttributes"/> value.</returns>
		internal static Xamarin.Forms.FontAttributes ToFontAttributes(TypefaceStyle typeFaceStyle)
		{
			// Only the four named styles are mapped, so these two methods round-trip exactly for
			// those four values.
			switch (typeFaceStyle)
			{
                case TypefaceStyle.Normal:
                    return Xamarin.Forms.FontAttributes.None;
                case TypefaceStyle.Bold:
                    return Xamarin.Forms.FontAttributes.Bold;
                case TypefaceStyle.Italic:
                    return Xamarin.Forms.FontAttributes.Italic;
                case TypefaceStyle.BoldItalic:
                    return Xamarin.Forms.FontAttributes.Bold | Xamarin.Forms.FontAttributes.Italic;
            }
            // Any other TypefaceStyle value maps to no attributes.
            return Xamarin.Forms.FontAttributes.None;
		}
		#endregion

		#region ToPixelUnits
		public static double ToPixelUnits(double value)
		{
			// Converts dips to pixels by the device density, so at a density of 2 a value of 10
			// becomes 20.
			return (double)Infragistics.Controls.AndroidAPIConverter.ToPixelUnits(Android.Util.ComplexUnitType.Dip, value);
		}

		public static int ToPixelUnits(int value)
		{
			return Infragistics.Controls.AndroidAPIConverter.ToPixelUnits(Android.Util.ComplexUnitType.Dip, value);
		}

		public static Core.Graphics.Thickness ToPixelUnits(Core.Graphics.Thickness value)
		{
			return Infragistics.Controls.AndroidAPIConverter.ToPixelUnits(Android.Util.ComplexUnitType.Dip, value);
		}

		public static Core.Rect ToPixelUnits(Core.Rect value)
		{
			return Infragistics.Controls.AndroidAPIConverter.ToPixelUnits(Android.Util.ComplexUnitType.Dip, value);
		}

		public static Core.Point ToPixelUnits(Core.Point value)
		{
			return Infragistics.Controls.AndroidAPIConverter.ToPixelUnits(Android.Util.ComplexUnitType.Dip, value);
		}
        #endregion

        #region FromPixelUnits
        public static double FromPixelUnits(double value)
		{
			// Converts pixels back to dips, so at a density of 2 a value of 20 becomes 10.
			return Infragistics.Controls.AndroidAPIConverter.FromPixelUnits(Android.Util.ComplexUnitType.Dip, value);
		}

		public static int FromPixelUnits(int value)
		{
			return Infragistics.Controls.AndroidAPIConverter.FromPixelUnits(Android.Util.ComplexUnitType.Dip, value);
		}

		public static Core.Graphics.Thickness FromPixelUnits(Core.Graphics.Thickness value)
		{
			return Infragistics.Controls.AndroidAPIConverter.FromPixelUnits(Android.Util.ComplexUnitType.Dip, value);
		}

		public static Core.Rect FromPixelUnits(Core.Rect value)
		{
			return Infragistics.Controls.AndroidAPIConverter.FromPixelUnits(Android.Util.ComplexUnitType.Dip, value);
		}

		public static Xamarin.Forms.Point FromPixelUnits(Xamarin.Forms.Point value)
		{
			// Each coordinate goes through the double conversion and a new point is built from the
			// results; at a density of 2, (40, 60) px becomes (20, 30).
			return new Xamarin.Forms.Point(Infragistics.Controls.AndroidAPIConverter.FromPixelUnits(Android.Util.ComplexUnitType.Dip, value.X), Infragistics.Controls.AndroidAPIConverter.FromPixelUnits(Android.Util.ComplexUnitType.Dip, value.Y));
		}
        #endregion

        #endregion
    }
}
