// Stands in for Infragistics' chart brushes (Infragistics.XamarinForms.Brush, SolidColorBrush, BrushTypeConverter).
using Xamarin.Forms;

namespace Infragistics.XamarinForms
{
    [TypeConverter(typeof(BrushTypeConverter))]
    public abstract class Brush
    {
    }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush(Color color) => Color = color;

        public Color Color { get; }
    }

    // Colour names and hex strings, as Xamarin.Forms reads them for Color.
    public class BrushTypeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value) =>
            new SolidColorBrush((Color)new ColorTypeConverter().ConvertFromInvariantString(value));
    }
}
