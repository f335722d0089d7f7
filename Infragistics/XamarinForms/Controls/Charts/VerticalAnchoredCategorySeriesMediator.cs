/*
 * Connects a Xamarin Forms VerticalAnchoredCategorySeries to its native series on top of
 * AnchoredCategorySeriesMediator. The only additions are the series' two axes. Each axis is
 * resolved from its Xamarin Forms object to the matching native axis, with a numeric X axis and a
 * category Y axis, before the name is passed to the base.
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
	/// A Xamarin Forms implementation mediator class for the <see cref="VerticalAnchoredCategorySeries"/> class.
	/// </summary>
	internal class VerticalAnchoredCategorySeriesMediator<TElement, TNative> : AnchoredCategorySeriesMediator<TElement, TNative>
		where TElement : VerticalAnchoredCategorySeries
		where TNative : N.VerticalAnchoredCategorySeries
	{

		#region Members



		#endregion // Members

		#region Constructor

		/// <summary>
		/// The native series is stored by the base class.
		/// </summary>
		internal VerticalAnchoredCategorySeriesMediator(TNative native)
			: base(native)
		{

		}

		#endregion // Constructor

		#region Methods

		#region PUBLIC/OVERRIDES

		#region Platform Rendered API

		/// <summary>
		/// Invoked whenever the Source <see cref="VerticalAnchoredCategorySeries"/> is changed.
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
						// WidgetUtilities.FromXfToNativeObject looks up the native counterpart; if
						// it returns a non-null object that is not a NumericXAxis, the explicit
						// cast throws InvalidCastException.
						this.NativeElement.XAxis = (N.NumericXAxis)WidgetUtilities.FromXfToNativeObject(((VerticalAnchoredCategorySeries)XamarinFormElement).XAxis);
						break;
					case "YAxis":
						// Same lookup as XAxis, but the native result must be a CategoryYAxis.
						this.NativeElement.YAxis = (N.CategoryYAxis)WidgetUtilities.FromXfToNativeObject(((VerticalAnchoredCategorySeries)XamarinFormElement).YAxis);
						break;
				}
				
            // Runs after the axis cases, so other properties and these names also reach the base
            // mediators.
            base.OnElementPropertyChanged(propertyName);
        }

        /// <summary>
        /// Native axis changes are not copied back to the element here.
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
