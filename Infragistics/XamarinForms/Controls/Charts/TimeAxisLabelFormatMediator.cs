/*
 * Keeps a Xamarin Forms TimeAxisLabelFormat and a native one in step. IXFMediator.SetSource
 * assigns XamarinFormElement, and its setter calls OnElementChanged. That call links the two
 * objects, replays every property the element already holds, then subscribes to PropertyChanged on
 * both. After that, element changes to Format and Range are pushed to the native object, while
 * native changes reach a hook that is empty here. One in-progress property name, shared by both
 * directions, stops a change from echoing back. Dispose detaches by passing a null new element.
 */
using Infragistics.Portable.Runtime;
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Linq;


using N = Infragistics.Controls.Charts;
using System.Windows;
using XF = Infragistics.XamarinForms.Controls;

namespace Infragistics.XamarinForms.Controls.Charts
{
	/// <summary>
	/// A Xamarin Forms mediator class for the <see cref="TimeAxisLabelFormat"/> class.
	/// </summary>
	internal class TimeAxisLabelFormatMediator<TElement, TNative> : IMediator, System.IDisposable, IXFMediator 
		where TElement : TimeAxisLabelFormat
		where TNative : N.TimeAxisLabelFormat
	{
		#region Members

	

		#region Source Backing

		// Used to monitor for a replace of the XamarinForm Element.
		internal TElement _previousXfElement = null;
		// Source
		private TElement _xamarinFormElement;

		#endregion // Source Backing 

		#region Target Backing

		// Target
		internal readonly TNative NativeElement;

		#endregion // Target Backing

		#endregion // Members

		// external translation tables for properties in case they are different
		internal static readonly System.Collections.Generic.IDictionary<string, string> NativeToInternalTable = new ConcurrentDictionary<string, string>();
		/// <summary>
		/// Static, so each closed generic type shares one pair of tables; while a table is empty,
		/// names pass through untranslated.
		/// </summary>
		internal static readonly System.Collections.Generic.IDictionary<string, string> XfToInternalTable = new ConcurrentDictionary<string, string>();

		/// <summary>
		/// Name of the property currently being forwarded, restored after each nested forward; the
		/// initial text is the value before any forwarding.
		/// </summary>
		private string _currentInternalPropertyChanged = "{_Nothing_}"; // protect from recursion

		/// <summary>
		/// Runs once per closed generic type, before the first instance or static member use, so
		/// DataChartXfRendererExternalObjectRegistration.Init precedes any mediation.
		/// </summary>
		static TimeAxisLabelFormatMediator()
		{
			DataChartXfRendererExternalObjectRegistration.Init();
		}
		/// <summary>
		/// Only the native side is fixed here; until a source arrives, both event handlers return
		/// early.
		/// </summary>
		internal TimeAxisLabelFormatMediator(TNative native)
		{
			this.NativeElement = native;

		}

		/// <summary>
		/// Does nothing when no element is attached; otherwise it runs the detach path, which
		/// unhooks the handlers.
		/// </summary>
		void IDisposable.Dispose()
		{
			if (this._xamarinFormElement != null)
			this.OnElementChanged(this._xamarinFormElement, null);
		}

		#region Properties

		#region "ELEMENT" Related Props

		/// <summary>
		/// Returns the Source element.
		/// </summary>
		global::System.Object IMediator.Source { get { return _xamarinFormElement; } }

		/// <summary>
		/// Returns the Target element.
		/// </summary>
		global::System.Object IMediator.Target { get { return this.NativeElement; } }

		/// <summary>
		/// Returns the Source element.
		/// </summary>
		internal TElement XamarinFormElement
		{
			get { return _xamarinFormElement; }
			// This setter is not really ever called externally - only by the
			// UX System via SetSource call.
			set
			{
				// Reference comparison, so reassigning the attached element causes no re-link or
				// replay.
				if (value != _xamarinFormElement)
				{ 
					var oldXamarinFormElement = _xamarinFormElement;
					// Set before OnElementChanged because the replay reads values through
					// _xamarinFormElement.
					this._xamarinFormElement = value;
					try
					{
						// Exposes the outgoing element only while OnElementChanged runs; finally
						// clears it even if that call throws.
						_previousXfElement = oldXamarinFormElement;
						this.OnElementChanged(oldXamarinFormElement, value);
					}
					finally
					{
						_previousXfElement = null;
					}
				}
			}
		}

		#endregion // "ELEMENT" Related Props

		#endregion // Properties

		#region Methods

		#region PUBLIC/OVERRIDES

		#region Platform Rendered API

		/// <summary>
		/// Invoked whenever the Source <see cref="TimeAxisLabelFormat"/> is changed.
		/// </summary>
		/// <param name="oldElement"></param>
		/// <param name="newElement"></param>
		protected virtual void OnElementChanged(TElement oldElement, TElement newElement)
		{
			// Swap Native Element info (alert Native Element to the change, if any).
			if (oldElement != null && oldElement.ConcreteObject == this.NativeElement)
				oldElement.ConcreteObject = null;

			// Gives the new element a back-link to this native object; the old link was cleared
			// above only if it still pointed here.
			if (newElement != null)
				newElement.ConcreteObject = this.NativeElement;

			// Assigned on every change, so detaching with null also clears the native side's
			// reference.
			this.NativeElement.Implementation.XfExternalObject = newElement;


			// Update Event Handlers
			if (oldElement != null)
				((INotifyPropertyChanged)oldElement).PropertyChanged -= OnElementPropertyChanged;

			// Dropped only when an old element existed, matching the subscription below, which is
			// added only with a new element.
			if (oldElement != null && this.NativeElement != null)
				((INotifyPropertyChanged)this.NativeElement).PropertyChanged -= OnNativePropertyChanged;

			// Calls the string overload directly, so the guard is not engaged; looping over a
			// copied list keeps enumeration stable if handling alters the element's valued
			// properties.
			if (newElement != null)
				foreach (var property in new System.Collections.Generic.List<System.String>(newElement.GetPropertiesWithValues()))
					OnElementPropertyChanged(property);

			if (newElement != null)
				((INotifyPropertyChanged)newElement).PropertyChanged += OnElementPropertyChanged;

			// Subscribed after the replay, so native change events raised by those initial writes
			// do not reach OnNativePropertyChanged.
			if (newElement != null && this.NativeElement != null)
				((INotifyPropertyChanged)this.NativeElement).PropertyChanged += OnNativePropertyChanged;

			// Render Complete Element for Native object
			if (newElement != null)
				this.OnNativePropertyChanged("");
		}

		#region Events

		private void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
		    if (_xamarinFormElement == null)
		        return;

		    var propertyName = e.PropertyName ?? "";
			// On a miss, TryGetValue sets propertyName to null, so the raw name is restored; the
			// translated name serves only the guard check.
			if (XfToInternalTable.Count > 0 && !XfToInternalTable.TryGetValue(propertyName, out propertyName)) // translate
				propertyName = e.PropertyName;

			// Drops an event for the same property already being forwarded further up the stack,
			// breaking element-native-element loops.
			if (propertyName == this._currentInternalPropertyChanged)
				return;
			// Saving and restoring lets a different property be forwarded inside this one; finally
			// restores it even on an exception.
			var oldChangingProperty = this._currentInternalPropertyChanged;
			this._currentInternalPropertyChanged = propertyName;
			try
			{
				OnElementPropertyChanged(e.PropertyName);
			}
			finally
			{
				this._currentInternalPropertyChanged = oldChangingProperty;
			}
		}

		/// <summary>
		/// Only Format and Range are forwarded here; derived mediators can override to add more.
		/// </summary>
		internal virtual void OnElementPropertyChanged(System.String propertyName)
		{
				switch (propertyName)
				{
					case "Format":
						NativeElement.Format = _xamarinFormElement.Format;
						break;
					case "Range":
						NativeElement.Range = _xamarinFormElement.Range;
						break;
				}
		}


		/// <summary>
		/// Mirrors the element handler and shares its guard field, so a native echo of the property
		/// being forwarded is ignored.
		/// </summary>
		private void OnNativePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (_xamarinFormElement == null)
				return;

			var propertyName = e.PropertyName ?? "";
			if (NativeToInternalTable.Count > 0 && !NativeToInternalTable.TryGetValue(propertyName, out propertyName)) // translate
				propertyName = e.PropertyName;

			if (propertyName == this._currentInternalPropertyChanged)
				return;
			var oldChangingProperty = this._currentInternalPropertyChanged;
			this._currentInternalPropertyChanged = propertyName;
			try
			{
				OnNativePropertyChanged(e.PropertyName);
			}
			finally
			{
				this._currentInternalPropertyChanged = oldChangingProperty;
			}
		}

		/// <summary>
		/// Empty here; OnElementChanged also calls it with an empty name after attaching.
		/// </summary>
		internal virtual void OnNativePropertyChanged(System.String propertyName)
		{

		}

		#endregion // Events

		#endregion // Platform Rendered API

		#region XF Rendered API

			/// <summary>
			/// A source of another type makes the cast throw InvalidCastException; null detaches
			/// the current element.
			/// </summary>
			void IXFMediator.SetSource(global::System.Object newSource)
			{
				this.XamarinFormElement = (TElement)newSource;
			}

		#endregion // XF Rendered API

		#endregion PUBLIC/OVERRIDES

		#endregion // Methods		   
		
	}
}
