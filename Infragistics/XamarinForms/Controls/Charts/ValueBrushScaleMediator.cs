/*
 * Connects a Xamarin Forms ValueBrushScale to a native ValueBrushScale on top of
 * BrushScaleMediator. It pushes four scale settings from the element to the native object, and it
 * answers brush lookups by asking the native scale and converting the resulting brush back to a
 * Xamarin Forms Brush.
 */
using Infragistics.Portable.Runtime;
using System;

using Infragistics.Collections;
using XF = Infragistics.XamarinForms.Controls;

using N = Infragistics.Controls.Charts;


using Infragistics.Core;
using Infragistics.Core.FastData;
using Infragistics.XamarinForms;
namespace Infragistics.XamarinForms.Controls.Charts
{
	/// <summary>
	/// A Xamarin Forms implementation mediator class for the <see cref="ValueBrushScale"/> class.
	/// </summary>
	internal class ValueBrushScaleMediator<TElement, TNative> : BrushScaleMediator<TElement, TNative>, IValueBrushScaleImplementation
		where TElement : ValueBrushScale
		where TNative : Infragistics.Controls.Charts.ValueBrushScale
	{

		#region Members



		#endregion // Members

		#region Constructor

		/// <summary>
		/// The native scale is stored by the base class.
		/// </summary>
		internal ValueBrushScaleMediator(TNative native)
			: base(native)
		{

		}

		#endregion // Constructor

		#region Methods

		#region PUBLIC/OVERRIDES

		#region XF Rendered API
		/// <summary>
		/// The index and FillColumn pass through untouched. The native brush is turned into a
		/// Xamarin Forms Brush in two steps: APIConverter.Convert first, then
		/// XFAPIConverter.ConvertInternal.
		/// </summary>
		Brush IValueBrushScaleImplementation.GetBrushByIndex(int index, IFastItemColumn<double> FillColumn)
		{
			return XF.XFAPIConverter.ConvertInternal(APIConverter.Convert(this.NativeElement.GetBrushByIndex(index, FillColumn)));

		}
		/// <summary>
		/// Same two-step conversion as the index lookup, but the native scale picks the brush from
		/// a data value instead of a position.
		/// </summary>
		Brush IValueBrushScaleImplementation.GetBrushByValue(double value, IFastItemColumn<double> FillColumn)
		{
			return XF.XFAPIConverter.ConvertInternal(APIConverter.Convert(this.NativeElement.GetBrushByValue(value, FillColumn)));

		}

		#endregion // XF Rendered API

		#region Platform Rendered API

		/// <summary>
		/// Invoked whenever the Source <see cref="ValueBrushScale"/> is changed.
		/// </summary>
		/// <param name="oldElement"></param>
		/// <param name="newElement"></param>
		protected override void OnElementChanged(TElement oldElement, TElement newElement)
		{
		

			base.OnElementChanged(oldElement, newElement);
		}

		#region Events
        internal override void OnElementPropertyChanged(System.String propertyName)
        {
				// Each case copies one value from element to native without conversion; unmatched
				// names reach only the base.
				switch (propertyName)
				{
					case "IsLogarithmic":
					this.NativeElement.IsLogarithmic = XamarinFormElement.IsLogarithmic;
					break;
						// Copied even when IsLogarithmic is false, so the native scale always
						// holds the latest base.
						case "LogarithmBase":
					this.NativeElement.LogarithmBase = XamarinFormElement.LogarithmBase;
					break;
						case "MaximumValue":
					this.NativeElement.MaximumValue = XamarinFormElement.MaximumValue;
					break;
						case "MinimumValue":
					this.NativeElement.MinimumValue = XamarinFormElement.MinimumValue;
					break;
				}
				
            // Called for every name, so properties inherited from the brush scale level still
            // reach the native object.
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
