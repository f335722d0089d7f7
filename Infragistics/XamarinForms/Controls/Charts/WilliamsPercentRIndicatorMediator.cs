/*
 * Connects a Xamarin Forms WilliamsPercentRIndicator to a native WilliamsPercentRIndicator on top
 * of StrategyBasedIndicatorMediator. The only addition is copying "Period" from the Xamarin Forms
 * element onto the native indicator. Construction, swaps and native changes go unchanged to the
 * base.
 */
using Infragistics.Portable.Runtime;
using System;

using Infragistics.Collections;
using Infragistics.XamarinForms.Controls;

using N = Infragistics.Controls.Charts;

namespace Infragistics.XamarinForms.Controls.Charts
{
	/// <summary>
	/// A Xamarin Forms implementation mediator class for the <see cref="WilliamsPercentRIndicator"/> class.
	/// </summary>
	internal class WilliamsPercentRIndicatorMediator<TElement, TNative> : StrategyBasedIndicatorMediator<TElement, TNative>
		where TElement : WilliamsPercentRIndicator
		where TNative : N.WilliamsPercentRIndicator
	{

		#region Members



		#endregion // Members

		#region Constructor

		/// <summary>
		/// The native indicator is stored by the base class.
		/// </summary>
		internal WilliamsPercentRIndicatorMediator(TNative native)
			: base(native)
		{

		}

		#endregion // Constructor

		#region Methods

		#region PUBLIC/OVERRIDES

		#region Platform Rendered API

		/// <summary>
		/// Invoked whenever the Source <see cref="WilliamsPercentRIndicator"/> is changed.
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
				// Names are matched exactly and case-sensitively; other names skip the switch.
				switch (propertyName)
				{
					case "Period":
					// One-way copy; the native value is never written back to the element.
					this.NativeElement.Period = XamarinFormElement.Period;
					break;
				}
				
            // Runs for every name, so inherited indicator properties still reach the native
            // object.
            base.OnElementPropertyChanged(propertyName);
        }

        internal override void OnNativePropertyChanged(System.String propertyName)
        {
         
            // Native changes are not copied back here.
            base.OnNativePropertyChanged(propertyName);
        }

		#endregion // Events

		#endregion // Platform Rendered API

		#endregion PUBLIC/OVERRIDES

		#endregion // Methods		   
		
	}
}
