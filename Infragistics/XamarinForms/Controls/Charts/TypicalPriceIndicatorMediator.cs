/*
 * Connects a Xamarin Forms TypicalPriceIndicator to its native TypicalPriceIndicator. It adds no
 * properties or state of its own, so construction, element swaps, element property changes and
 * native property changes all pass unchanged to StrategyBasedIndicatorMediator.
 */
using Infragistics.Portable.Runtime;
using System;

using Infragistics.Collections;
using Infragistics.XamarinForms.Controls;

using N = Infragistics.Controls.Charts;

namespace Infragistics.XamarinForms.Controls.Charts
{
	/// <summary>
	/// A Xamarin Forms implementation mediator class for the <see cref="TypicalPriceIndicator"/> class.
	/// </summary>
	internal class TypicalPriceIndicatorMediator<TElement, TNative> : StrategyBasedIndicatorMediator<TElement, TNative>
		where TElement : TypicalPriceIndicator
		where TNative : N.TypicalPriceIndicator
	{

		#region Members



		#endregion // Members

		#region Constructor

		/// <summary>
		/// The native indicator is stored by the base class; nothing else is set up.
		/// </summary>
		internal TypicalPriceIndicatorMediator(TNative native)
			: base(native)
		{

		}

		#endregion // Constructor

		#region Methods

		#region PUBLIC/OVERRIDES

		#region Platform Rendered API

		/// <summary>
		/// Invoked whenever the Source <see cref="TypicalPriceIndicator"/> is changed.
		/// </summary>
		/// <param name="oldElement"></param>
		/// <param name="newElement"></param>
		protected override void OnElementChanged(TElement oldElement, TElement newElement)
		{
		

			// Nothing is done before the base class handles the swap.
			base.OnElementChanged(oldElement, newElement);
		}

		#region Events
        /// <summary>
        /// No indicator-specific properties exist at this level, so every name goes straight to the
        /// base.
        /// </summary>
        internal override void OnElementPropertyChanged(System.String propertyName)
        {
         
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
