/*
 * Connects a Xamarin Forms VerticalStackedSeriesBase to its native counterpart on top of
 * StackedSeriesBaseMediator. The only additions are the two axes. Each Xamarin Forms axis is
 * resolved to its native object, a numeric X axis and a category Y axis, and assigned to the
 * native series before the name goes to the base.
 */
using Infragistics.Portable.Runtime;
using System;

using Infragistics.Collections;
using Infragistics.XamarinForms.Controls;

using N = Infragistics.Controls.Charts;
using System.Windows;
using XF = Infragistics.XamarinForms.Controls;
namespace Infragistics.XamarinForms.Controls.Charts
{
	/// <summary>
	/// A Xamarin Forms implementation mediator class for the <see cref="VerticalStackedSeriesBase"/> class.
	/// </summary>
	internal class VerticalStackedSeriesBaseMediator<TElement, TNative> : StackedSeriesBaseMediator<TElement, TNative>
		where TElement : VerticalStackedSeriesBase
		where TNative : N.VerticalStackedSeriesBase
	{

		#region Members



		#endregion // Members

		#region Constructor

		/// <summary>
		/// The native series is stored by the base class.
		/// </summary>
		internal VerticalStackedSeriesBaseMediator(TNative native)
			: base(native)
		{

		}

		#endregion // Constructor

		#region Methods

		#region PUBLIC/OVERRIDES

		#region Platform Rendered API

		/// <summary>
		/// Invoked whenever the Source <see cref="VerticalStackedSeriesBase"/> is changed.
		/// </summary>
		/// <param name="oldElement"></param>
		/// <param name="newElement"></param>
		protected override void OnElementChanged(TElement oldElement, TElement newElement)
		{
		

			// Nothing is done before the base class handles the swap.
			base.OnElementChanged(oldElement, newElement);
		}

		#region Events
        internal override void OnElementPropertyChanged(System.String propertyName)
        {
				switch (propertyName)
				{
					case "XAxis":
						// The native lookup result is cast explicitly; a non-null result of
						// another type than NumericXAxis throws InvalidCastException.
						this.NativeElement.XAxis = (N.NumericXAxis)WidgetUtilities.FromXfToNativeObject(((VerticalStackedSeriesBase)XamarinFormElement).XAxis);
						break;
					case "YAxis":
						// Same lookup as XAxis, but the native result must be a CategoryYAxis.
						this.NativeElement.YAxis = (N.CategoryYAxis)WidgetUtilities.FromXfToNativeObject(((VerticalStackedSeriesBase)XamarinFormElement).YAxis);
						break;
				}
				
            // Called for every name, so stacked-series properties from the base level still sync.
            base.OnElementPropertyChanged(propertyName);
        }

        /// <summary>
        /// Native changes are not copied back to the element here.
        /// </summary>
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
