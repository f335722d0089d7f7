/*
 * Connects a Xamarin.Forms XamRadialGauge element to a native Android RadialGaugeView. The native
 * view is created on the first element change and then kept. A single mediator is bound to that
 * view and is pointed at whichever element is current. Its element is cleared when an element is
 * replaced and when the renderer is disposed. Background colour goes to the native view, while the
 * renderer's own view stays transparent.
 */
using Infragistics.XamarinForms.Controls.Internal;
using Xamarin.Forms.Platform.Android;

namespace Infragistics.XamarinForms.Controls.Gauges
{
    internal class XamRadialGaugeRenderer : ViewRenderer<XamRadialGauge, Infragistics.Controls.Gauges.RadialGaugeView>, Infragistics.XamarinForms.Controls.IControlRenderer
    {

        /// <summary>
        /// Runs the registration once for the type, before any renderer instance is used.
        /// </summary>
        static XamRadialGaugeRenderer()
        {
            GaugeXfRendererExternalObjectRegistration.Init();
        }
        #region Data members
            /// <summary>
            /// Created on the first non-null element and reused afterwards; it stays tied to the
            /// native control it was built with.
            /// </summary>
            private XamRadialGaugeMediator<XamRadialGauge, Infragistics.Controls.Gauges.RadialGaugeView>  _mediator;


        #endregion Data members

        #region IControlRenderer

            object IControlRenderer.Control
            {
                get
                {
                    return this.Control;
                }
            }

            #endregion IControlRenderer

        #region Overrides

            protected override void Dispose(bool disposing)
            {
                // The mediator is still null if no element ever arrived.
                if (this._mediator != null)
                {
                    this._mediator.XamarinFormElement = null;
                }

                base.Dispose(disposing);
            }


            private void OnControlCreated()
            {
                this.UpdateBackgroundColor();
            }

            protected override void OnElementChanged(ElementChangedEventArgs<XamRadialGauge> e)
            {

                base.OnElementChanged(e);

                // Control is null only on the first call, so later element swaps keep the same
                // native view.
                if (this.Control == null)
                {
                    var ctrl = new Infragistics.Controls.Gauges.RadialGaugeView(base.Context);
                    this.SetNativeControl(ctrl);
                    this.OnControlCreated();
                }

                if (e.OldElement != null)
                {
                    if (this._mediator != null)
                    {
                        this._mediator.XamarinFormElement = null;
                    }
                }

                if (e.NewElement != null)
                {
                    if (this._mediator == null)
                    {
                        this._mediator = new XamRadialGaugeMediator<XamRadialGauge, Infragistics.Controls.Gauges.RadialGaugeView>(this.Control);
                    }

                    // A reused mediator is simply repointed at the new element.
                    this._mediator.XamarinFormElement = e.NewElement;
                }
            }

            protected override void UpdateBackgroundColor()
            {
                this.SetBackgroundColor(Android.Graphics.Color.Transparent);
                // A Default colour leaves the native view's background as it was.
                if (this.Control != null && this.Element.BackgroundColor != global::Xamarin.Forms.Color.Default)
                {
                    this.Control.SetBackgroundColor(this.Element.BackgroundColor.ToAndroid());
                }
            }



            #endregion Overrides
        }
    }
