using Infragistics.Portable.Runtime;
using System;
using System.Collections.Generic;
using System.Linq;

using Infragistics.Collections;
using System.Collections.ObjectModel;
using Infragistics.XamarinForms.Controls;

using N = Infragistics.Controls.Charts;

namespace Infragistics.XamarinForms.Controls.Charts
{
	/// <summary>
	/// A Xamarin Forms implementation mediator class for the <see cref="TimeXAxis"/> class.
	/// </summary>
	internal class TimeXAxisMediator<TElement, TNative> : TimeAxisBaseMediator<TElement, TNative>, ITimeXAxisImplementation
		where TElement : TimeXAxis
		where TNative : N.TimeXAxis
	{

		#region Members

		#region Collection Mediators

		/// <summary>
		/// Each collection mediator is null whenever no element is attached or either list is null.
		/// </summary>
		private CollectionMediator<TimeAxisBreak, N.TimeAxisBreak> _breaksMediator = null;
		private CollectionMediator<TimeAxisInterval, N.TimeAxisInterval> _intervalsMediator = null;
		private CollectionMediator<TimeAxisLabelFormat, N.TimeAxisLabelFormat> _labelFormatsMediator = null;

				private const bool IsTwoWayBreaksMediator = true;
				private const bool IsTwoWayIntervalsMediator = true;
				private const bool IsTwoWayLabelFormatsMediator = true;

		#endregion // Collection Mediators

		#region Event Backing

		private EventHandler<EventArgs> _visibleRangeChanged;

		#endregion // Event Backing

		#endregion // Members

		#region Constructor

		internal TimeXAxisMediator(TNative native)
			: base(native)
		{

		}

		#endregion // Constructor

		#region Methods

		#region PUBLIC/OVERRIDES

		#region Initial Collection Mediator Creation

		/// <summary>
		/// Creates the instance of <see cref="CollectionMediator{TSource, TTarget}"/> between the 
		/// Breaks of the <see cref="TimeXAxis"/> and the Breaks of the native <see href="TimeXAxis" />.
		/// </summary>
		/// <param name="source">XC.TimeXAxis.Breaks.</param>
		/// <param name="target">N.TimeXAxis.Breaks.</param>
		/// <returns></returns>
		private CollectionMediator<TimeAxisBreak, N.TimeAxisBreak> CreateBreaksMediator(
            IList<TimeAxisBreak> source,
            IList<N.TimeAxisBreak> target)
		{
			// A null list on either side leaves that collection unsynchronised instead of failing.
			if (source == null || target == null)
				return null;

			return new CollectionMediator<TimeAxisBreak, N.TimeAxisBreak>(
				source,
				target,
				TimeXAxisMediator<TElement, TNative>.IsTwoWayBreaksMediator,
				// package <TTarget> to <TSource>
				p => (N.TimeAxisBreak)WidgetUtilities.FromXfToNativeObject(p),
				// unpackage from <TSource> to <TTarget>
				n => (TimeAxisBreak)ExternalObjectFactory.GetOrCreateXf(n, null)
			);
		}

		/// <summary>
		/// Creates the instance of <see cref="CollectionMediator{TSource, TTarget}"/> between the 
		/// Intervals of the <see cref="TimeXAxis"/> and the Intervals of the native <see href="TimeXAxis" />.
		/// </summary>
		/// <param name="source">XC.TimeXAxis.Intervals.</param>
		/// <param name="target">N.TimeXAxis.Intervals.</param>
		/// <returns></returns>
		private CollectionMediator<TimeAxisInterval, N.TimeAxisInterval> CreateIntervalsMediator(
            IList<TimeAxisInterval> source,
            IList<N.TimeAxisInterval> target)
		{
			if (source == null || target == null)
				return null;

			return new CollectionMediator<TimeAxisInterval, N.TimeAxisInterval>(
				source,
				target,
				TimeXAxisMediator<TElement, TNative>.IsTwoWayIntervalsMediator,
				// package <TTarget> to <TSource>
				p => (N.TimeAxisInterval)WidgetUtilities.FromXfToNativeObject(p),
				// unpackage from <TSource> to <TTarget>
				n => (TimeAxisInterval)ExternalObjectFactory.GetOrCreateXf(n, null)
			);
		}

		/// <summary>
		/// Creates the instance of <see cref="CollectionMediator{TSource, TTarget}"/> between the 
		/// LabelFormats of the <see cref="TimeXAxis"/> and the LabelFormats of the native <see href="TimeXAxis" />.
		/// </summary>
		/// <param name="source">XC.TimeXAxis.LabelFormats.</param>
		/// <param name="target">N.TimeXAxis.LabelFormats.</param>
		/// <returns></returns>
		private CollectionMediator<TimeAxisLabelFormat, N.TimeAxisLabelFormat> CreateLabelFormatsMediator(
            IList<TimeAxisLabelFormat> source,
            IList<N.TimeAxisLabelFormat> target)
		{
			if (source == null || target == null)
				return null;

			return new CollectionMediator<TimeAxisLabelFormat, N.TimeAxisLabelFormat>(
				source,
				target,
				TimeXAxisMediator<TElement, TNative>.IsTwoWayLabelFormatsMediator,
				// package <TTarget> to <TSource>
				p => (N.TimeAxisLabelFormat)WidgetUtilities.FromXfToNativeObject(p),
				// unpackage from <TSource> to <TTarget>
				n => (TimeAxisLabelFormat)ExternalObjectFactory.GetOrCreateXf(n, null)
			);
		}

		#endregion // Initial Collection Mediator Creation

		#region Platform Rendered API

		/// <summary>
		/// Invoked whenever the Source <see cref="TimeXAxis"/> is changed.
		/// </summary>
		/// <param name="oldElement"></param>
		/// <param name="newElement"></param>
		protected override void OnElementChanged(TElement oldElement, TElement newElement)
		{
			// Dispose of old Mediators.
			if (this._breaksMediator != null)
			{
				// Old collection mediators are disposed before new ones are made, so the old
				// element's lists stop feeding the shared native lists.
				this._breaksMediator.Dispose();
				this._breaksMediator = null;
			}
			if (this._intervalsMediator != null)
			{
				this._intervalsMediator.Dispose();
				this._intervalsMediator = null;
			}
			if (this._labelFormatsMediator != null)
			{
				this._labelFormatsMediator.Dispose();
				this._labelFormatsMediator = null;
			}
	
			// Create new Mediators.
			if (newElement != null)
			{
					this._breaksMediator = CreateBreaksMediator(newElement.Breaks, this.NativeElement.Breaks);
					this._intervalsMediator = CreateIntervalsMediator(newElement.Intervals, this.NativeElement.Intervals);
					this._labelFormatsMediator = CreateLabelFormatsMediator(newElement.LabelFormats, this.NativeElement.LabelFormats);
			}

			// Propagate collection mediators with object model collection changes
			if (newElement != null)
			{
				var breaksMediator = _breaksMediator;
				var intervalsMediator = _intervalsMediator;
				var labelFormatsMediator = _labelFormatsMediator;

				// Pushing the element's current items happens before base.OnElementChanged hooks
				// property handlers and triggers the full refresh.
				if (breaksMediator != null)
					breaksMediator.UpdateFromSource();

				if (intervalsMediator != null)
					intervalsMediator.UpdateFromSource();

				if (labelFormatsMediator != null)
					labelFormatsMediator.UpdateFromSource();
			}

			// Must run last so the base class links the elements only after the collections are in
			// place.
			base.OnElementChanged(oldElement, newElement);
		}

		#region Events
        internal override void OnElementPropertyChanged(System.String propertyName)
        {
            base.OnElementPropertyChanged(propertyName);
        }

        internal override void OnNativePropertyChanged(System.String propertyName)
        {
            base.OnNativePropertyChanged(propertyName);
        }

        /// <summary>
        /// Forwards with the mediator as sender; it is hooked only while at least one handler
        /// exists, so the delegate is not null here.
        /// </summary>
        private void OnNativeElement_VisibleRangeChanged(Object sender, EventArgs e)
		{
			var xfEventArgs = e;
			this._visibleRangeChanged(this, xfEventArgs);
		}

		event EventHandler<EventArgs> ITimeXAxisImplementation.VisibleRangeChanged
		{
			add
			{
				var oldVisibleRangeChanged = _visibleRangeChanged;
				_visibleRangeChanged += value;
				// The native event is subscribed only on the transition from no handlers to one,
				// so it is hooked at most once.
				if (_visibleRangeChanged != null && oldVisibleRangeChanged == null)
					((N.TimeXAxis)this.NativeElement).VisibleRangeChanged += OnNativeElement_VisibleRangeChanged;
			}
			remove
			{
				var oldVisibleRangeChanged = _visibleRangeChanged;
				_visibleRangeChanged -= value;
				// The native event is unsubscribed only once the last handler is gone; removing an
				// unknown handler changes nothing.
				if (_visibleRangeChanged == null && oldVisibleRangeChanged != null)
					((N.TimeXAxis)this.NativeElement).VisibleRangeChanged -= OnNativeElement_VisibleRangeChanged;
			}
		}

		#endregion // Events

		#endregion // Platform Rendered API

		#endregion PUBLIC/OVERRIDES

		#endregion // Methods		   
		
	}
}
