/*
 * Android renderer that sizes and places a TemplateView by letting the Xamarin.Forms element
 * measure and lay itself out in device-independent units, converting between those units and
 * pixels at each step. OnMeasure keeps the element's size request and reports it to Android in
 * pixels. OnLayout fits the element into its full allotted area and then asks the renderer of its
 * Content, if there is one, to update its layout.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Xamarin.Forms.Platform.Android;
using Infragistics.Portable.Runtime;

using Color = Android.Graphics.Color;

namespace Infragistics.XamarinForms.Controls
{
    internal class TemplateViewRenderer : ViewRenderer<TemplateView, View>
    {
        Xamarin.Forms.SizeRequest _measuredSize;

        #region Overrides

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
            // Only the sizes are read from the measure specs; the mode part is not consulted.
            int wSize = MeasureSpec.GetSize(widthMeasureSpec);
            int hSize = MeasureSpec.GetSize(heightMeasureSpec);

            _measuredSize = Element.Measure(
                Portable.DeviceUtils.FromPixelUnits((double)wSize),
                Portable.DeviceUtils.FromPixelUnits((double)hSize));

            // The int casts truncate, so a width of 20.6 dips at a density of 2 becomes 41 pixels,
            // not 41.2.
            base.SetMeasuredDimension(
                (int)Portable.DeviceUtils.ToPixelUnits(_measuredSize.Request.Width),
                (int)Portable.DeviceUtils.ToPixelUnits(_measuredSize.Request.Height));
        }

        protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
            base.OnLayout(changed, left, top, right, bottom);

            var wSize = Portable.DeviceUtils.FromPixelUnits((double)(right - left));
            var hSize = Portable.DeviceUtils.FromPixelUnits((double)(bottom - top));

            // The rectangle starts at 0,0 because it is relative to this view's own bounds, not to
            // the parent's.
            Xamarin.Forms.Layout.LayoutChildIntoBoundingRegion(Element, new Xamarin.Forms.Rectangle(0, 0, wSize, hSize));

            // The renderer lookup is skipped when there is no content; the null-conditional call
            // also covers content that has no renderer.
            if(Element.Content != null)
            Xamarin.Forms.Platform.Android.Platform.GetRenderer(Element.Content)?.UpdateLayout();
        }
        #endregion

    }
}
