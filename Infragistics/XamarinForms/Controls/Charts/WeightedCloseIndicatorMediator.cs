/*
 * Connects a Xamarin Forms WeightedCloseIndicator to its native WeightedCloseIndicator. It adds no
 * properties or state of its own. All work, including element swaps and property forwarding, is
 * left to ItemwiseStrategyBasedIndicatorMediator.
 */
using Infragistics.Portable.Runtime;
using System;

using Infragistics.Collections;
using Infragistics.XamarinForms.Controls;

using N = Infragistics.Controls.Charts;

namespace Infragistics.XamarinForms.Controls.Charts
{
	/// <summary>
	/// A Xamarin Forms implementation mediator class for the <see cref="WeightedCloseIndicator"/> class.
	/// </summary>
	internal class WeightedCloseIndicatorMediator<TElement, TNative> : ItemwiseStrategyBasedIndicatorMediator<TElement, TNative>
		where TElement : WeightedCloseIndicator
		where TNative : N.WeightedCloseIndicator
	{

		#region Members



		#endregion // Members

		#region Constructor

		/// <summary>
		/// The native indicator is stored by the base class.
		/// </summary>
		internal WeightedCloseIndicatorMediator(TNative native)
			: base(native)
		{

		}

		#endregion // Constructor

		#region Methods

		#region PUBLIC/OVERRIDES

		#region Platform Rendered API

		/// <summary>
		/// Invoked whenever the Source <see cref="WeightedCloseIndicator"/> is changed.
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
        /// No indicator-specific properties are forwarded here, so every name goes to the base.
        /// </summary>
        internal override void OnElementPropertyChanged(System.String propertyName)
        {
         
            base.OnElementPropertyChanged(propertyName);
        }

        /// <summary>
        /// Native changes are not copied back here.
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
