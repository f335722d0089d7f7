/*
 * Wraps a legend as an Android view that delegates its behaviour to an
 * Implementation.FinancialLegend object. The context-only constructor builds that object itself
 * and hands it to the base, while the attribute-based constructors pass only context and
 * attributes on. The Implementation property casts the base's stored object back to the financial
 * type.
 */
using System;
using Android.Content;
using Android.Database;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

using System.Runtime.CompilerServices;

using ABaseAdapter = Android.Widget.BaseAdapter;
using ABaseSavedState = Android.Views.View.BaseSavedState;
using ABaseSavedStateCreator = Infragistics.Controls.Charts.BaseSavedStateCreator;
namespace Infragistics.Controls.Charts
{
    public class FinancialLegend 
        : LegendBase
    {
		public FinancialLegend(Android.Content.Context context)
			: this(new Implementation.FinancialLegend(), context)
        {
        }

		public FinancialLegend(Android.Content.Context context, Android.Util.IAttributeSet attrs)
			: base(context, attrs)
        {
        }

		public FinancialLegend(Android.Content.Context context, Android.Util.IAttributeSet attrs, int defStyle)
			: base(context, attrs, defStyle)
        {
        }

		public FinancialLegend(Android.Content.Context context, Android.Util.IAttributeSet attrs, int defStyleAttr, int defStyleRes)
			: base(context, attrs, defStyleAttr, defStyleRes) 
        {
		}

		internal FinancialLegend(Implementation.FinancialLegend impl, Android.Content.Context context)
			: base(impl, context)
		{
		}

		/// <summary>
		/// Xamarin's JNI constructor, used when a managed wrapper is made for an existing Java
		/// object; transfer states who owns the handle.
		/// </summary>
		protected FinancialLegend(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

        #region Implementation Property
		internal new Implementation.FinancialLegend Implementation
		{
			get
			{
				// The cast throws InvalidCastException if _implementation holds a different
				// implementation type.
				return (Implementation.FinancialLegend)_implementation;
			}
		}
        #endregion Implementation Property

        /// <summary>
        /// Returns a new financial implementation on every call, so the base gets the financial
        /// variant rather than a generic legend.
        /// </summary>
        internal override Implementation.LegendBase CreateImplementationInstance()
        {
			return new Implementation.FinancialLegend();
        }

		/// <summary>
		/// Only forwards to the base; no property names get financial-specific handling here.
		/// </summary>
		internal override void OnImplementation_PropertyChanged(string propertyName)
		{
			base.OnImplementation_PropertyChanged(propertyName);
		}
    }
}
