using System.Linq;

namespace Android.Graphics
{
    /// <summary>
    /// Provides extension methods for the <see cref="T:Android.Graphics.Color" /> type.
    /// </summary>
    public static class ColorExtensions
    {
        /// <summary>
        /// Returns a new <see cref="T:Infragistics.Core.Graphics.Color"/> from the specified <see cref="T:Android.Graphics.Color"/> value.
        /// </summary>
        /// <param name="color">An <see cref="T:Android.Graphics.Color" /> value to be converted.</param>
        /// <returns>A new <see cref="T:Infragistics.Core.Graphics.Color"/> from the specified <see cref="T:Android.Graphics.Color"/> value.</returns>
        public static Infragistics.Core.Graphics.Color ToIGColor(this Android.Graphics.Color color)
        {
            // Each channel is copied as-is, so alpha stays the first argument; swapping the order
            // would turn opaque colours transparent.
            return Infragistics.Core.Graphics.Color.FromArgb(color.A, color.R, color.G, color.B);
        }

        /// <summary>
        /// Returns a new solid color <see cref="T:Infragistics.Core.Graphics.Brush"/> from the specified <see cref="T:Android.Graphics.Color"/> value.
        /// </summary>
        /// <param name="color">An <see cref="T:Android.Graphics.Color" /> value to be converted.</param>
        /// <returns>A new solid color <see cref="T:Infragistics.Core.Graphics.Brush"/> from the specified <see cref="T:Android.Graphics.Color"/> value.</returns>
        public static Infragistics.Core.Graphics.Brush ToBrush(this Android.Graphics.Color color)
        {
            // Each call builds a new brush, so callers that compare brushes by reference will not
            // see two calls as the same brush.
            return new Infragistics.Core.Graphics.SolidColorBrush(ToIGColor(color));
        }

        /// <summary>
        /// Returns a new <see cref="T:Infragistics.Core.Graphics.Color"/> from the specified ARGB value.
        /// </summary>
        /// <param name="color">An ARGB value to be converted.</param>
        /// <returns>A new <see cref="T:Infragistics.Core.Graphics.Color"/> from the specified <see cref="int"/> value.</returns>
        public static Infragistics.Core.Graphics.Color ToIGColor(this int color)
        {
            // The int is read as packed ARGB with alpha in the top byte, so 0xFF0000FF becomes
            // A=255, R=0, G=0, B=255; a value whose top byte is zero comes out fully transparent.
            var c = new Android.Graphics.Color(color);
            return Infragistics.Core.Graphics.Color.FromArgb(c.A, c.R, c.G, c.B);
        }

        /// <summary>
        /// Returns a new solid color <see cref="T:Infragistics.Core.Graphics.Brush"/> from the specified ARGB value.
        /// </summary>
        /// <param name="color">An ARGB value to be converted.</param>
        /// <returns>A new solid color <see cref="T:Infragistics.Core.Graphics.Brush"/> from the specified <see cref="int"/> value.</returns>
        public static Infragistics.Core.Graphics.Brush ToBrush(this int color)
        {
            // Goes through the int overload above, so the same ARGB byte order applies here.
            return new Infragistics.Core.Graphics.SolidColorBrush(ToIGColor(color));
        }
    }
}
