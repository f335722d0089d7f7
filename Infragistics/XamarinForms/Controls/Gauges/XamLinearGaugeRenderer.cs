/*
 * Hosts a Xamarin.Forms XamLinearGauge on Android by wrapping a native LinearGaugeView.
 * OnElementChanged creates the native view once, then points a single reused mediator at whichever
 * element is current. Dispose clears the mediator's element. The renderer itself stays
 * transparent, and only the native control shows the element's background colour.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

using AColor = Android.Graphics.Color;
using Infragistics.Controls.Gauges;
using Infragistics.XamarinForms.Controls.Common;
using Infragistics.XamarinForms.Controls.Base;
using Infragistics.XamarinForms.Controls.Input;

namespace Infragistics.XamarinForms.Controls.Gauges
{
    internal class XamLinearGaugeRenderer : ViewRenderer<XamLinearGauge, LinearGaugeView>, IControlRenderer
    {
        /// <summary>
        /// Runs once per type, before the first renderer is created.
        /// </summary>
        static XamLinearGaugeRenderer()
        {
            GaugeXfRendererExternalObjectRegistration.Init();
        }
        XamLinearGaugeMediator<XamLinearGauge, LinearGaugeView> _mediator;

        protected override void Dispose(bool disposing)
        {
            // Clears the mediator's element link before base disposal, leaving the mediator object
            // itself in place.
            if (_mediator != null)
                _mediator.XamarinFormElement = null;
        
            base.Dispose(disposing);
        }
        private void OnControlCreated()
        {
            UpdateBackgroundColor();
        }
        protected override void OnElementChanged(ElementChangedEventArgs<XamLinearGauge> e)
        {
            base.OnElementChanged(e);

            if (Control == null)
            {
                var control = new LinearGaugeView(Context);
                SetNativeControl(control);

                // Colour is applied here because UpdateBackgroundColor skips the control while
                // Control is null.
                OnControlCreated();
            }

            if (e.OldElement != null && _mediator != null)
            {
                _mediator.XamarinFormElement = null;
            }
            if (e.NewElement != null)
            {
                if (_mediator == null)
                    _mediator = new XamLinearGaugeMediator<XamLinearGauge, LinearGaugeView>(Control);

                _mediator.XamarinFormElement = e.NewElement;
            }
        }

        #region IControlRenderer
        object IControlRenderer.Control { get { return Control; } }
        #endregion IControlRenderer
        protected override void UpdateBackgroundColor()
        {
            SetBackgroundColor(AColor.Transparent);

            // A Default colour leaves the native control's background unchanged.
            if (Control != null && Element.BackgroundColor != Xamarin.Forms.Color.Default)
            {
                Control.SetBackgroundColor(Element.BackgroundColor.ToAndroid());
            }
        }
    }
}
