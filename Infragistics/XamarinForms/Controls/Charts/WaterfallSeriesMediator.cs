/*
 * Connects a Xamarin Forms WaterfallSeries to a native WaterfallSeries. Unlike the generic
 * mediators it is a closed class, fixing both type arguments of
 * HorizontalAnchoredCategorySeriesMediator. It forwards the negative-value brushes, converted
 * between brush models, and the two corner radii. Every other name is handled by the base.
 */
using Infragistics.Portable.Runtime;
using System;

using Infragistics.Collections;
using XF = Infragistics.XamarinForms.Controls;

using N = Infragistics.Controls.Charts;


using Infragistics.Core;
using Infragistics.XamarinForms;
namespace Infragistics.XamarinForms.Controls.Charts
{
	/// <summary>
	/// A Xamarin Forms implementation mediator class for the <see cref="WaterfallSeries"/> class.
	/// </summary>
	internal class WaterfallSeriesMediator : HorizontalAnchoredCategorySeriesMediator<WaterfallSeries, Infragistics.Controls.Charts.WaterfallSeries>
	{

		#region Members



		#endregion // Members

		#region Constructor

		/// <summary>
		/// The native series is stored by the base class.
		/// </summary>
		internal WaterfallSeriesMediator(Infragistics.Controls.Charts.WaterfallSeries native)
			: base(native)
		{

		}

		#endregion // Constructor

		#region Methods

		#region PUBLIC/OVERRIDES

		#region Platform Rendered API

		/// <summary>
		/// Invoked whenever the Source <see cref="WaterfallSeries"/> is changed.
		/// </summary>
		/// <param name="oldElement"></param>
		/// <param name="newElement"></param>
		protected override void OnElementChanged(WaterfallSeries oldElement, WaterfallSeries newElement)
		{
		

			// Nothing is done before the base class handles the swap.
			base.OnElementChanged(oldElement, newElement);
		}

		#region Events
        internal override void OnElementPropertyChanged(System.String propertyName)
        {
				switch (propertyName)
				{
					case "NegativeBrush":
					// Converted in two steps, XFAPIConverter.ConvertInternal and then
					// APIConverter.Convert, the reverse order of the brush lookups in the brush
					// scale mediator.
					this.NativeElement.NegativeBrush = APIConverter.Convert(XF.XFAPIConverter.ConvertInternal(XamarinFormElement.NegativeBrush));
					break;
						case "NegativeOutline":
					// Same conversion path as NegativeBrush, applied to the outline of negative
					// values.
					this.NativeElement.NegativeOutline = APIConverter.Convert(XF.XFAPIConverter.ConvertInternal(XamarinFormElement.NegativeOutline));
					break;
						case "RadiusX":
					// Radii are numeric values copied without conversion, as is RadiusY below.
					this.NativeElement.RadiusX = XamarinFormElement.RadiusX;
					break;
						case "RadiusY":
					this.NativeElement.RadiusY = XamarinFormElement.RadiusY;
					break;
				}
				
            // Called for every name, so anchored-series properties keep syncing.
            base.OnElementPropertyChanged(propertyName);
        }

        internal override void OnNativePropertyChanged(System.String propertyName)
        {
         
            base.OnNativePropertyChanged(propertyName);
        }

		#endregion // Events

		#endregion // Platform Rendered API

		#endregion PUBLIC/OVERRIDES

		#endregion // Methods		   
		
	}
}
