/*
 * Connects a Xamarin Forms TRIXIndicator to a native TRIXIndicator by building on the
 * strategy-based indicator mediator. Construction, element swaps and native changes all pass
 * straight to the base class. The one thing added here is copying "Period" from the Xamarin Forms
 * element onto the native object.
 */
using Infragistics.Portable.Runtime;
using System;

using Infragistics.Collections;
using Infragistics.XamarinForms.Controls;

using N = Infragistics.Controls.Charts;

namespace Infragistics.XamarinForms.Controls.Charts
{
	/// <summary>
	/// A Xamarin Forms implementation mediator class for the <see cref="TRIXIndicator"/> class.
	/// </summary>
	internal class TRIXIndicatorMediator<TElement, TNative> : StrategyBasedIndicatorMediator<TElement, TNative>
		where TElement : TRIXIndicator
		where TNative : N.TRIXIndicator
	{

		#region Members



		#endregion // Members

		#region Constructor

		/// <summary>
		/// Keeps no state of its own; the native indicator is handed to the base class.
		/// </summary>
		internal TRIXIndicatorMediator(TNative native)
			: base(native)
		{

		}

		#endregion // Constructor

		#region Methods

		#region PUBLIC/OVERRIDES

		#region Platform Rendered API

		/// <summary>
		/// Invoked whenever the Source <see cref="TRIXIndicator"/> is changed.
		/// </summary>
		/// <param name="oldElement"></param>
		/// <param name="newElement"></param>
		protected override void OnElementChanged(TElement oldElement, TElement newElement)
		{
		

			// Adds nothing before the base class handles the swap.
			base.OnElementChanged(oldElement, newElement);
		}

		#region Events
        internal override void OnElementPropertyChanged(System.String propertyName)
        {
				// Names are matched exactly and case-sensitively; any other name skips the switch
				// and goes only to the base.
				switch (propertyName)
				{
					case "Period":
					// One-way copy with no conversion; the native value never flows back here.
					this.NativeElement.Period = XamarinFormElement.Period;
					break;
				}
				
            // Runs for every name, including "Period", so properties declared higher in the
            // hierarchy still reach the native object.
            base.OnElementPropertyChanged(propertyName);
        }

        internal override void OnNativePropertyChanged(System.String propertyName)
        {
         
            // Native changes are not copied back to the element at this level.
            base.OnNativePropertyChanged(propertyName);
        }

		#endregion // Events

		#endregion // Platform Rendered API

		#endregion PUBLIC/OVERRIDES

		#endregion // Methods		   
		
	}
}
