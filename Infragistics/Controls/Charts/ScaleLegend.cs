using Android.Content;
using Android.Util;
using Infragistics.Controls.Charts.Implementation;
using Infragistics.Portable;
using System;
using Object = Java.Lang.Object;

namespace Infragistics.Controls.Charts
{
	/// <summary>
	/// Renders a Legend for a ScaleColorModel property on a chart type which supports ScaleColorModel.
    /// </summary>
    /// <permission cref="System.Security.Permissions.SecurityPermission">For all scenarios. Demand value: SecurityAction.LinkDemand; Named permission set: FullTrust.</permission>

	public class ScaleLegend : LegendBase
	{
		/// <summary>
		/// A direct cast, so an engine of any other type throws InvalidCastException here. A null
		/// engine comes back as null.
		/// </summary>
		internal Implementation.ScaleLegend Implementation { get { return (Implementation.ScaleLegend)_implementation; } }

		#region Constructors (6)

        /// <summary>
        /// Initializes a new instance of the <see cref="ScaleLegend"/> class.
        /// </summary>
        /// <permission cref="System.Security.Permissions.SecurityPermission">For all scenarios. Demand value: SecurityAction.LinkDemand; Named permission set: FullTrust.</permission>

		public ScaleLegend(Context context)
			: this(new Implementation.ScaleLegend(), context)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ScaleLegend"/> class.
        /// </summary>
        /// <permission cref="System.Security.Permissions.SecurityPermission">For all scenarios. Demand value: SecurityAction.LinkDemand; Named permission set: FullTrust.</permission>

		public ScaleLegend(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ScaleLegend"/> class.
        /// </summary>
        /// <permission cref="System.Security.Permissions.SecurityPermission">For all scenarios. Demand value: SecurityAction.LinkDemand; Named permission set: FullTrust.</permission>

		public ScaleLegend(Context context, IAttributeSet attrs, int defStyle)
			: base(context, attrs, defStyle)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ScaleLegend"/> class.
        /// </summary>
        /// <permission cref="System.Security.Permissions.SecurityPermission">For all scenarios. Demand value: SecurityAction.LinkDemand; Named permission set: FullTrust.</permission>

		public ScaleLegend(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
			: base(context, attrs, defStyleAttr, defStyleRes)
		{
		}

		/// <summary>
		/// The context-only public constructor comes through here with a fresh engine. The layout
		/// constructors pass no engine of their own.
		/// </summary>
		internal ScaleLegend(Implementation.ScaleLegend impl, Context context)
			: base(impl, context)
		{
		}

		/// <summary>
		/// For internal use only.
		/// </summary>
        /// <permission cref="System.Security.Permissions.SecurityPermission">For all scenarios. Demand value: SecurityAction.LinkDemand; Named permission set: FullTrust.</permission>

		protected ScaleLegend(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}

		#endregion

		#region Methods (2)

		/// <summary>
		/// This must return the scale engine type, or the cast in Implementation fails.
		/// </summary>
		internal override Implementation.LegendBase CreateImplementationInstance()
		{
			return new Implementation.ScaleLegend();
		}
		
		/// <summary>
		/// Called when the implementation property changed.
		/// </summary>
		/// <param name="propertyName">Name of the property.</param>
		internal override void OnImplementation_PropertyChanged(string propertyName)
		{
			base.OnImplementation_PropertyChanged(propertyName);
		}

		#endregion

		#region Overrides (2)

        /// <summary>
        /// Gets the suggested minimum height of the legend.
        /// </summary>
        /// <permission cref="System.Security.Permissions.SecurityPermission">For all scenarios. Demand value: SecurityAction.LinkDemand; Named permission set: FullTrust.</permission>

		protected override int SuggestedMinimumHeight
		{
			get
			{
				// The 100 is in device-independent units, and the cast to int truncates the pixel
				// value. At 1.5 pixels per unit, this gives 150 pixels.
				return (int)DeviceUtils.ToPixelUnits(100);
			}
		}

        /// <summary>
        /// Gets the suggested minimum width of the legend.
        /// </summary>
        /// <permission cref="System.Security.Permissions.SecurityPermission">For all scenarios. Demand value: SecurityAction.LinkDemand; Named permission set: FullTrust.</permission>

		protected override int SuggestedMinimumWidth
		{
			get
			{
				// The same conversion applies to 75 units. At 1.5 pixels per unit that is 112.5,
				// truncated to 112 pixels. The legend is meant to be taller than it is wide.
				return (int)DeviceUtils.ToPixelUnits(75);
			}
		}

		#endregion
	}
}
