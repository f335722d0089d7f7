/*
 * Six layout choices, numbered 0 to 5 in the order they are declared.
 */
namespace MyApp.Models
{
    public enum LayoutType
    {
        Magnify,
        Centered,
        Horizontal,
        Vertical,
        Large,
        Small
    }
}
