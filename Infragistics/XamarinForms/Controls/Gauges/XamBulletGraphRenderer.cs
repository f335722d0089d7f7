#if !XAMARIN_FORMS_4_0_AND_HIGHER
using Xamarin.Forms.Internals;
#endif
using Android.Content;
using Infragistics.Controls.Gauges;
using Infragistics.XamarinForms.Controls;
using Infragistics.XamarinForms.Controls.Gauges;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Infragistics.XamarinForms.Controls.Gauges
{
	internal class XamBulletGraphRenderer : ViewRenderer<XamBulletGraph, BulletGraphView>
								   , IControlRenderer
	{
		#region Private Members

		// Holder for view logic
		private XamBulletGraphMediator<XamBulletGraph, BulletGraphView> _mediator;

		#endregion {0Private Members}

		#region Constructor

		static XamBulletGraphRenderer()
		{
			GaugeXfRendererExternalObjectRegistration.Init();
		}

		#region IControlRenderer

		object IControlRenderer.Control
		{
			get { return base.Control; }
		}

		#endregion


		#endregion

		#region Overrides

		protected override void Dispose(bool disposing)
		{
			if (_mediator != null)
			{
				_mediator.XamarinFormElement = null;
			}

			base.Dispose(disposing);
		}

		private void OnControlCreated()
		{
			this.UpdateBackgroundColor();
		}

		protected override void OnElementChanged(ElementChangedEventArgs<XamBulletGraph> e)
		{
			base.OnElementChanged(e);

			if (Control == null)
			{
				var view = new BulletGraphView(this.Context);

				// sets both the native and .Net instance refs
				SetNativeControl(view);

				this.OnControlCreated();
			}

			if (e.OldElement != null && _mediator != null)
			{
				_mediator.XamarinFormElement = null;
			}

			if (e.NewElement != null)
			{
				if (_mediator == null)
				{
					_mediator = new XamBulletGraphMediator<XamBulletGraph, BulletGraphView>(this.Control);
				}

				_mediator.XamarinFormElement = e.NewElement;
			}
		}

		protected override void UpdateBackgroundColor()
		{
			this.SetBackgroundColor(Android.Graphics.Color.Transparent);

			if (this.Control != null && this.Element.BackgroundColor != Xamarin.Forms.Color.Default)
				this.Control.SetBackgroundColor(this.Element.BackgroundColor.ToAndroid());
		}

		#endregion
	}

}
