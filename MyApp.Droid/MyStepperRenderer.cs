/*
 * Android renderer for the Forms Stepper that stretches its two native buttons to fill the control
 * and share its width equally.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Widget;
using Android.Graphics;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Util;

namespace MyApp.Droid
{
    public class MyStepperRenderer : StepperRenderer
    {
        public MyStepperRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Stepper> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null)
            {
                // The code expects the decrement button at child index 0 and the increment button
                // at index 1. A child that is not a Button is left unchanged. The -1 values are
                // MATCH_PARENT for width and height, and the equal 0.5 weights split the width
                // evenly.
                var layout = Control;
                if (layout != null)
                {
                    // Decrement button
                    if (layout.GetChildAt(0) is Android.Widget.Button decrementButton)
                    {
                        decrementButton.LayoutParameters = new LinearLayout.LayoutParams(-1, -1, 0.5f);
                    }

                    // Increment button
                    if (layout.GetChildAt(1) is Android.Widget.Button incrementButton)
                    {
                        incrementButton.LayoutParameters = new LinearLayout.LayoutParams(-1, -1, 0.5f);
                    }
                }
            }
        }
    }
}
