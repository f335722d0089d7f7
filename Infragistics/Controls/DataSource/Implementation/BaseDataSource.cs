/*
 * Implements a data source that mirrors its settings onto a data provider it gets from a subclass.
 * Sort, group, filter and summary collections, property setters and provider schema events all
 * lead to QueueAutoRefresh, which posts at most one DoRefreshInternal to the execution context
 * until that call clears the _autoRefreshQueued flag. That refresh flushes the provider, copies
 * its schema, count and primary key into the Actual* properties, and raises SchemaChanged only
 * when a schema change is pending. Item changes flow both ways: Notify* calls go down to the
 * provider, and On*Item calls recount and pass the change up to UpdateNotifier. Every tracked
 * setter goes through OnPropertyUpdated, which raises PropertyChanged and then runs
 * PropertyUpdatedOverride, where most internal reactions live.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Infragistics.Portable.Runtime;
using Infragistics.Core.Controls.DataSource;
using System.Collections.Specialized;

namespace Infragistics.Controls.DataSource.Implementation
{
	/// <summary>
	/// Subclasses supply ActualBaseDataProvider and override the virtual hooks
	/// (RefreshInternalOverride, ResolveFullCount, row and section queries); the base members
	/// return neutral defaults such as null, -1, false or Normal.
	/// </summary>
	internal abstract class BaseDataSource : IDataSource, ISupportsDataChangeNotifications, IDataSourceSupportsIndexedAccess, IDataSourceSupportsCount
    {
        /* BEGIN PROPERTY BLOCK */

		private SortDescriptionCollection _sortDescriptions;

		/// <summary>
		/// Uses the same collection type as the sort descriptions; OnGroupDescriptionsChanged sets
		/// HasGroups from its count.
		/// </summary>
		private SortDescriptionCollection _groupDescriptions;

		private FilterExpressionCollection _filterExpressions;

		private SummaryDescriptionCollection _summaryDescriptions;

		[DontObfuscate]
		protected abstract IDataSourceDataProvider ActualBaseDataProvider { get; }

		private IDataSourceDataProvider _actualBaseDataProvider;
		internal const string ActualBaseDataProviderPropertyName = "ActualBaseDataProvider";

		internal const string ActualSchemaPropertyName = "ActualSchema";
		private IDataSourceSchema _actualSchema;

		internal const string ActualCountPropertyName = "ActualCount";
		private int _actualCount;

		internal const string FirstVisibleIndexRequestedPropertyName = "FirstVisibleIndexRequested";
		private int _firstVisibleIndexRequested;

		internal const string LastVisibleIndexRequestedPropertyName = "LastVisibleIndexRequested";
		private int _lastVisibleIndexRequested;

		internal const string UpdateNotifierPropertyName = "UpdateNotifier";
		private IDataSourceUpdateNotifier _updateNotifier;

		private IDataSourceDataProviderUpdateNotifier _dataProviderUpdateNotifier;

		internal const string ExecutionContextPropertyName = "ExecutionContext";
		private IDataSourceExecutionContext _executionContext;

		private bool _isInitializing;

		internal const string SummaryScopePropertyName = "SummaryScope";
		private DataSourceSummaryScope _summaryScope;

		internal const string DeferAutoRefreshPropertyName = "DeferAutoRefresh";
		private bool _deferAutoRefresh;

		internal const string PrimaryKeyPropertyName = "PrimaryKey";
		private string[] _primaryKey;

		internal const string ActualPrimaryKeyPropertyName = "ActualPrimaryKey";
		private string[] _actualPrimaryKey;

		internal const string PropertiesRequestedPropertyName = "PropertiesRequested";
		private string[] _propertiesRequested;

		internal const string NotifyUsingSourceIndexesPropertyName = "NotifyUsingSourceIndexes";
		private bool _notifyUsingSourceIndexes;

		/// <summary>
		/// Set by a provider schema change and cleared by RefreshInternal just before it raises
		/// SchemaChanged, so each pending schema change is announced once by the refresh path.
		/// </summary>
		private bool _schemaDirty;

		/// <summary>
		/// True from the moment a DoRefreshInternal is enqueued until that call runs or is skipped;
		/// it stops repeated QueueAutoRefresh calls from stacking up several refreshes in the same
		/// cycle.
		/// </summary>
		internal bool _autoRefreshQueued;

		// Grouping
		internal const string SectionHeaderDisplayModePropertyName = "SectionHeaderDisplayMode";
		private DataSourceSectionHeaderDisplayMode _sectionHeaderDisplayMode;

		internal const string IsSectionCollapsablePropertyName = "IsSectionCollapsable";
		private bool _isSectionCollapsable;

		internal const string IncludeSummaryRowsInSectionPropertyName = "IncludeSummaryRowsInSection";
		private bool _includeSummaryRowsInSection;

		internal const string IsSectionSummaryRowsAtBottomPropertyName = "IsSectionSummaryRowsAtBottom";
		private bool _isSectionSummaryRowsAtBottom;

		internal const string IsSectionHeaderNormalRowPropertyName = "IsSectionHeaderNormalRow";
		private bool _isSectionHeaderNormalRow;

		internal const string IsSectionContentVisiblePropertyName = "IsSectionContentVisible";
		private bool _isSectionExpandedDefault = true;
		private bool _isSectionContentVisible = true;

		internal const string ShouldEmitSectionHeadersPropertyName = "ShouldEmitSectionHeaders";
		private bool _shouldEmitSectionHeaders = true;

		internal const string ShouldEmitSectionFootersPropertyName = "ShouldEmitSectionFooters";
		private bool _shouldEmitSectionFooters;

		internal const string ShouldEmitShiftedRowsPropertyName = "ShouldEmitShiftedRows";
		private bool _shouldEmitShiftedRows = true;

		/// <summary>
		/// Set whenever the provider reports a new schema; EnsureComparables rebuilds bo only while
		/// this is true and clears it after a data row has been sampled.
		/// </summary>
		private bool _comparablesDirty;
		/// <summary>
		/// Filled by EnsureComparables with one entry per schema property, in the schema's
		/// PropertyNames order.
		/// </summary>
		protected bool[] bo;

		public BaseDataSource()
		{
			// The provider notifier is created once, here, and handed to each new provider in
			// OnActualDataProviderChanged, so a replaced provider and its successor report through
			// the same object.
			this._dataProviderUpdateNotifier = new DefaultDataSourceDataProviderUpdateNotifier(this);
			this._sortDescriptions = new SortDescriptionCollection();
			this._groupDescriptions = new SortDescriptionCollection();
			this._summaryDescriptions = new SummaryDescriptionCollection();
			// Each listener routes a collection change to its virtual On*Changed method, so any
			// add, remove or clear on these collections ends in a queued refresh unless a subclass
			// overrides that.
			this._sortDescriptions.AddListener(new NotifyCollectionChangedEventHandler(SortDescriptions_CollectionChanged));
			this._groupDescriptions.AddListener(new NotifyCollectionChangedEventHandler(GroupDescriptions_CollectionChanged));
			this._summaryDescriptions.AddListener(new NotifyCollectionChangedEventHandler(SummaryDescriptions_CollectionChanged));
			this._filterExpressions = new FilterExpressionCollection();
			this._filterExpressions.AddListener(new NotifyCollectionChangedEventHandler(FilterExpressions_CollectionChanged));
		}

		private void SortDescriptions_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			this.OnSortDescriptionsChanged(e);
		}
		private void GroupDescriptions_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			this.OnGroupDescriptionsChanged(e);
		}
		private void SummaryDescriptions_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			this.OnSummaryDescriptionsChanged(e);
		}
		private void FilterExpressions_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			this.OnFilterExpressionsChanged(e);
		}

		[DontObfuscate]
		protected virtual void OnSortDescriptionsChanged(NotifyCollectionChangedEventArgs args)
		{
			this.QueueAutoRefresh();
		}

		[DontObfuscate]
		protected virtual void OnGroupDescriptionsChanged(NotifyCollectionChangedEventArgs args)
		{
			// When grouping is not supported a group change does nothing here: HasGroups keeps its
			// value and no refresh is queued.
			if (IsGroupingSupported)
			{
				if (GroupDescriptions != null && GroupDescriptions.All.Count > 0)
				{
					HasGroups = true;
				}
				else
				{
					HasGroups = false;
				}

				this.QueueAutoRefresh();
			}
		}

		[DontObfuscate]
		protected virtual void OnSummaryDescriptionsChanged(NotifyCollectionChangedEventArgs args)
		{
			this.QueueAutoRefresh();
		}
		/// <summary>
		/// Reflects whether the group collection held at least one entry at its last change; it is
		/// not recomputed anywhere else in this class.
		/// </summary>
		protected bool HasGroups { get; set; }

		[DontObfuscate]
		protected virtual void OnFilterExpressionsChanged(NotifyCollectionChangedEventArgs args)
		{
			this.QueueAutoRefresh();
		}

		[DontObfuscate]
		internal virtual void OnRowExpansionChanged(int rowIndex, bool oldState, bool newState)
		{
			// Invokes the event's delegate list directly, so handlers run on the calling thread,
			// in the order they subscribed.
			if (RowExpansionChanged != null)
			{
				RowExpansionChanged(this, new DataSourceRowExpansionChangedEventArgs(rowIndex, oldState, newState));
			}
		}
		public virtual bool IsPlaceholderItem(int index)
		{
			return false;
		}
		protected internal object ExternalObject { get; set; }

		internal void OnEventChanged(string eventName)
		{
		}
		protected internal IExternalDataSource ExternalDataSource { get; set; }

		/// <summary>
		/// The setter compares references, so assigning a new schema object that describes the same
		/// columns still raises a property update.
		/// </summary>
		public IDataSourceSchema ActualSchema
		{
			get
			{
				return this._actualSchema;
			}
			internal set
			{
				// manually check for change (avoid equals) to raise event
				IDataSourceSchema oldActualSchema = this._actualSchema;
				this._actualSchema = value;
				if (oldActualSchema != this._actualSchema)
				{
					this.OnPropertyUpdated(ActualSchemaPropertyName, oldActualSchema, this._actualSchema);
				}
			}
		}


		public int ActualCount
		{
			get
			{
				return this._actualCount;
			}
			internal set
			{
				int oldActualCount = this._actualCount;
				this._actualCount = value;
				if (oldActualCount != this._actualCount)
				{
					this.OnPropertyUpdated(ActualCountPropertyName, oldActualCount, this._actualCount);
				}
			}
		}


		/// <summary>
		/// A change to either requested index reaches PropertyUpdatedOverride, which calls
		/// OnRequestedVisibleRangeChanged; the same range also bounds GetStickyRows and the row
		/// sampling in EnsureComparables.
		/// </summary>
		[JAVASuppressWidgetMember]
		public int FirstVisibleIndexRequested
		{
			get
			{
				return this._firstVisibleIndexRequested;
			}
			set
			{
				int oldFirstVisibleIndexRequested = this._firstVisibleIndexRequested;
				this._firstVisibleIndexRequested = value;
				if (oldFirstVisibleIndexRequested != this._firstVisibleIndexRequested)
				{
					this.OnPropertyUpdated(FirstVisibleIndexRequestedPropertyName, oldFirstVisibleIndexRequested, this._firstVisibleIndexRequested);
				}
			}
		}


		[JAVASuppressWidgetMember]
		public int LastVisibleIndexRequested
		{
			get
			{
				return this._lastVisibleIndexRequested;
			}
			set
			{
				int oldLastVisibleIndexRequested = this._lastVisibleIndexRequested;
				this._lastVisibleIndexRequested = value;
				if (oldLastVisibleIndexRequested != this._lastVisibleIndexRequested)
				{
					this.OnPropertyUpdated(LastVisibleIndexRequestedPropertyName, oldLastVisibleIndexRequested, this._lastVisibleIndexRequested);
				}
			}
		}


		[JAVASuppressWidgetMember]
		public IDataSourceUpdateNotifier UpdateNotifier
		{
			get
			{
				return this._updateNotifier;
			}
			set
			{
				// manually check for change (avoid equals) to raise event
				IDataSourceUpdateNotifier oldUpdateNotifier = this._updateNotifier;
				this._updateNotifier = value;
				if (oldUpdateNotifier != this._updateNotifier)
				{
					this.OnPropertyUpdated(UpdateNotifierPropertyName, oldUpdateNotifier, this._updateNotifier);
				}
			}
		}
		public virtual object GetItemAtIndex(int index)
		{
			return null;
		}
		/// <summary>
		/// Special rows are routed to GetSpecialRowItemValue before the provider is asked, because
		/// they are built by the data source and are not items the provider knows about; without a
		/// provider the result is null even for special rows.
		/// </summary>
		public virtual object GetItemProperty(object item, string propertyName)
		{
			// Will likely be overriden in a subclass.
			IDataSourceDataProvider provider = this.ActualBaseDataProvider;
			if (provider != null)
			{
				if (item is DataSourceSpecialRow)
				{
					return this.GetSpecialRowItemValue((DataSourceSpecialRow)item, propertyName);
				}

				return provider.GetItemValue(item, propertyName);
			}
			return null;
		}
		/// <summary>
		/// A shifted row resolves through GetItemProperty on its target row, so the value comes
		/// from the provider exactly as for a normal row; every other special row type answers from
		/// its own section values.
		/// </summary>
		[DontObfuscate]
		protected internal object GetSpecialRowItemValue(DataSourceSpecialRow item, string valueName)
		{
			if (item.RowType == DataSourceRowType.ShiftedRow)
			{
				return this.GetItemProperty(item.TargetRow, valueName);
			}
			else
			{
				return item.GetSectionValue(valueName);
			}
		}
		public virtual object GetItemPropertyAtIndex(int index, string valueName)
		{
			// Will likely be overriden in a subclass.
			return null;
		}
		[SuppressWidgetMember]
		public virtual bool FullSectionInformationWillForceLoad
		{
			get
			{
				// This might be overridden by subclasses. E.g. if a source may be aggregating something in a way that will no be 
				// completed in the current context, it can ensure it has it and the initial grouping by forverring the full section
				// information.
				return false;
			}
		}
		/* END PROPERTY BLOCK */

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// PropertyChanged is raised before PropertyUpdatedOverride runs, so outside listeners see
		/// a change before internal reactions such as queued refreshes or provider updates happen.
		/// </summary>
		[DontObfuscate]
		protected void OnPropertyUpdated(string propertyName, object oldValue, object newValue)
		{
			// Copying the handler into a local keeps the null check and the call on the same
			// delegate list even if a handler unsubscribes meanwhile.
			PropertyChangedEventHandler handler = this.PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}

			this.PropertyUpdatedOverride(propertyName, oldValue, newValue);
		}

		/// <summary>
		/// Dispatches on the property name passed by each setter; names with no case here are
		/// raised as PropertyChanged only and cause no internal reaction.
		/// </summary>
		[DontObfuscate]
		protected virtual void PropertyUpdatedOverride(string propertyName, object oldValue, object newValue)
		{
			switch (propertyName)
			{
				case BaseDataSource.PrimaryKeyPropertyName:
					// Setting ActualPrimaryKey re-enters OnPropertyUpdated under the
					// ActualPrimaryKey name, so a PrimaryKey change also reaches
					// OnActualPrimaryKeyChanged one level down.
					this.ActualPrimaryKey = this.PrimaryKey;
					break;
				case BaseDataSource.ActualPrimaryKeyPropertyName:
					this.OnActualPrimaryKeyChanged((string[])oldValue, (string[])newValue);
					break;
				case BaseDataSource.ExecutionContextPropertyName:
					// The provider gets the new context before the refresh is queued;
					// QueueAutoRefresh itself needs a non-null context to post anything, so a null
					// context here queues nothing.
					IDataSourceDataProvider provider = this.ActualBaseDataProvider;
					if (provider != null)
					{
						provider.ExecutionContext = this.ExecutionContext;
					}
					this.QueueAutoRefresh();
					break;
				case BaseDataSource.FirstVisibleIndexRequestedPropertyName:
				case BaseDataSource.LastVisibleIndexRequestedPropertyName:
					// Sizing may be changed. Needs to know. Really small change, can just call this always, no harm.
					this.OnRequestedVisibleRangeChanged();
					break;
				// This case is matched by a literal name that no setter in this class passes, so
				// it fires only when a subclass raises OnPropertyUpdated with that exact name and
				// the old and new providers as values.
				case "ActualDataProvider":
					this.OnActualDataProviderChanged(oldValue, newValue);
					break;
				case BaseDataSource.DeferAutoRefreshPropertyName:
					// The defer flag is mirrored to the provider before the refresh below, so the
					// provider's own defer guard is already lifted when QueueAutoRefresh forwards
					// to it.
					IDataSourceDataProvider provider1 = this.ActualBaseDataProvider;
					if (provider1 != null)
					{
						provider1.DeferAutoRefresh = this.DeferAutoRefresh;
					}
					if ((bool)newValue == false) // was enabled, need to call FlushAutoRefresh.
					{
						// This works since queued defer autorefresh flushes.
						this.QueueAutoRefresh();
					}
					break;
				case BaseDataSource.PropertiesRequestedPropertyName:
					IDataSourceDataProvider provider2 = this.ActualBaseDataProvider;
					if (provider2 != null)
					{
						provider2.PropertiesRequested = this.PropertiesRequested;
					}
					break;
				// These section display settings change only how rows are laid out, so the only
				// reaction is a queued refresh; the provider is not told about them.
				case BaseDataSource.ShouldEmitSectionFootersPropertyName:
				case BaseDataSource.ShouldEmitSectionHeadersPropertyName:
				case BaseDataSource.ShouldEmitShiftedRowsPropertyName:
				case BaseDataSource.SectionHeaderDisplayModePropertyName:
				case BaseDataSource.IsSectionCollapsablePropertyName:
				case BaseDataSource.IncludeSummaryRowsInSectionPropertyName:
				case BaseDataSource.IsSectionSummaryRowsAtBottomPropertyName:
				case BaseDataSource.IsSectionHeaderNormalRowPropertyName:
				case BaseDataSource.IsSectionContentVisiblePropertyName:
					this.QueueAutoRefresh();
					break;
				// The provider receives the new scope before the refresh is queued, so the refresh
				// recomputes summaries with the current scope.
				case BaseDataSource.SummaryScopePropertyName:
					IDataSourceDataProvider provider3 = this.ActualBaseDataProvider;
					if (provider3 != null)
					{
						provider3.SummaryScope = this.SummaryScope;
					}
					this.QueueAutoRefresh();
					break;
				default: break;
			}
		}

		[DontObfuscate]
		protected void OnActualPrimaryKeyChanged(string[] oldValue, string[] newValue)
		{
			this.OnActualPrimaryKeyChangedOverrride(oldValue, newValue);
		}

		[DontObfuscate]
		protected virtual void OnActualPrimaryKeyChangedOverrride(string[] oldValue, string[] newValue)
		{
		}

		public virtual bool IsVirtual
		{
			get { return false; }
		}

		[DontObfuscate]
		protected IDataSourceDataProviderUpdateNotifier DataProviderUpdateNotifier
		{
			get
			{
				return this._dataProviderUpdateNotifier;
			}
		}

		/// <summary>
		/// The steps run in pairs, detaching from the old provider before attaching to the new one,
		/// so the old provider stops reporting through the shared notifier and stops raising schema
		/// events here before the new one starts.
		/// </summary>
		[DontObfuscate]
		protected void OnActualDataProviderChanged(object oldValue, object newValue)
		{
			IDataSourceDataProvider oldBaseDataProvider = (IDataSourceDataProvider)oldValue;
			IDataSourceDataProvider baseDataProvider = (IDataSourceDataProvider)newValue;
			// Clearing the old provider's notifier keeps late changes it reports from recounting
			// this source against a provider it no longer uses.
			if (oldBaseDataProvider != null)
			{
				oldBaseDataProvider.UpdateNotifier = null;
			}

			if (baseDataProvider != null)
			{
				baseDataProvider.UpdateNotifier = this._dataProviderUpdateNotifier;
			}

			// Clean up old event shims
			if (oldBaseDataProvider != null)
			{
				oldBaseDataProvider.SchemaChanged -= this.BaseDataProvider_SchemaChanged;
			}

			// Install new event shims
			if (baseDataProvider != null)
			{
				baseDataProvider.SchemaChanged += this.BaseDataProvider_SchemaChanged;

				baseDataProvider.ExecutionContext = this.ExecutionContext;
				// NotifyUsingSourceIndexes is read from the ActualBaseDataProvider property rather
				// than from newValue, so this line relies on that property already returning the
				// new provider.
				this.NotifyUsingSourceIndexes = this.ActualBaseDataProvider.NotifyUsingSourceIndexes;
			}
			else
			{
				this.NotifyUsingSourceIndexes = false;
			}

			// Links to the old provider's collections are dropped first; otherwise the local
			// collections would stay tied to a provider that has been replaced.
			if (oldBaseDataProvider != null)
			{
				this.SortDescriptions.SyncTarget = null;
				this.GroupDescriptions.SyncTarget = null;
				this.FilterExpressions.SyncTarget = null;
				this.SummaryDescriptions.SyncTarget = null;
			}

			if (baseDataProvider != null)
			{
				this.SortDescriptions.SyncTarget = baseDataProvider.SortDescriptions;
				this.GroupDescriptions.SyncTarget = baseDataProvider.GroupDescriptions;
				this.FilterExpressions.SyncTarget = baseDataProvider.FilterExpressions;
				this.SummaryDescriptions.SyncTarget = baseDataProvider.SummaryDescriptions;

				// A null PropertiesRequested is not pushed, so the new provider keeps whatever
				// properties it already requests.
				if (this.PropertiesRequested != null)
				{
					baseDataProvider.PropertiesRequested = this.PropertiesRequested;
				}

				baseDataProvider.SummaryScope = this.SummaryScope;
			}

			// A refresh is queued in every case, including a switch to no provider, so
			// ActualSchema and ActualCount get re-read through the refresh path.
			this.QueueAutoRefresh();
		}

		[DontObfuscate]
		protected virtual void OnRequestedVisibleRangeChanged()
		{
		}

		public IDataSourceExecutionContext ExecutionContext
		{
			get
			{
				return this._executionContext;
			}
			set
			{
				IDataSourceExecutionContext oldExecutionContext = this._executionContext;
				this._executionContext = value;
				if (this._executionContext != oldExecutionContext)
				{
					this.OnPropertyUpdated(BaseDataSource.ExecutionContextPropertyName, oldExecutionContext, this._executionContext);
				}
			}
		}

		public event DataSourceSchemaChangedHandler SchemaChanged;

		public event DataSourceRowExpansionChangedHandler RowExpansionChanged;

		/// <summary>
		/// Initialization needs both an execution context and a provider; with either missing this
		/// returns false.
		/// </summary>
		[DontObfuscate]
		protected virtual bool CanInitialize()
		{
			if (this._executionContext != null
				&& this.ActualBaseDataProvider != null)
			{
				return true;
			}

			return false;
		}

		[DontObfuscate]
		protected bool IsInitializing
		{
			get
			{
				return this._isInitializing;
			}
		}


		public virtual bool IsSortingSupported
		{
			get { return false; }
		}

		public virtual bool IsFilteringSupported
		{
			get { return false; }
		}

		public SortDescriptionCollection SortDescriptions
		{
			get
			{
				return this._sortDescriptions;
			}
		}

		public SortDescriptionCollection GroupDescriptions
		{
			get
			{
				return this._groupDescriptions;
			}
		}

		public FilterExpressionCollection FilterExpressions
		{
			get
			{
				return this._filterExpressions;
			}
		}

		public SummaryDescriptionCollection SummaryDescriptions
		{
			get
			{
				return this._summaryDescriptions;
			}
		}

		public DataSourceSummaryScope SummaryScope
		{
			get
			{
				return this._summaryScope;
			}
			set
			{
				DataSourceSummaryScope oldSummaryScope = this._summaryScope;
				this._summaryScope = value;
				if (this._summaryScope != oldSummaryScope)
				{
					this.OnPropertyUpdated(BaseDataSource.SummaryScopePropertyName, oldSummaryScope, this._summaryScope);
				}
			}
		}


		[JAVASuppressWidgetMember]
		public bool DeferAutoRefresh
		{
			get
			{
				return this._deferAutoRefresh;
			}
			set
			{
				bool oldDeferAutoRefresh = this._deferAutoRefresh;
				this._deferAutoRefresh = value;
				if (this._deferAutoRefresh != oldDeferAutoRefresh)
				{
					this.OnPropertyUpdated(BaseDataSource.DeferAutoRefreshPropertyName, oldDeferAutoRefresh, this._deferAutoRefresh);
				}
			}
		}


		/// <summary>
		/// The change check compares array references: assigning a new array with the same names
		/// still counts as a change, while editing elements of the current array raises nothing.
		/// </summary>
		[JAVASuppressWidgetMember]
		public string[] PrimaryKey
		{
			get
			{
				return this._primaryKey;
			}
			set
			{
				string[] oldPrimaryKey = this._primaryKey;
				this._primaryKey = value;
				// A change here also updates ActualPrimaryKey through PropertyUpdatedOverride, so
				// an explicit key replaces the schema's key; RefreshInternal copies the schema key
				// only while this stays null.
				if (this._primaryKey != oldPrimaryKey)
				{
					this.OnPropertyUpdated(BaseDataSource.PrimaryKeyPropertyName, oldPrimaryKey, this._primaryKey);

				}
			}
		}


		/// <summary>
		/// Holds either the explicit PrimaryKey or, when that is null, the key taken from the
		/// schema in RefreshInternal; GetPrimaryKeyValue reads from this property.
		/// </summary>
		public string[] ActualPrimaryKey
		{
			get
			{
				return this._actualPrimaryKey;
			}
			internal set
			{
				string[] oldActualPrimaryKey = this._actualPrimaryKey;
				this._actualPrimaryKey = value;
				if (this._actualPrimaryKey != oldActualPrimaryKey)
				{
					this.OnPropertyUpdated(BaseDataSource.ActualPrimaryKeyPropertyName, oldActualPrimaryKey, this._actualPrimaryKey);

				}
			}
		}


		[JAVASuppressWidgetMember]
		public string[] PropertiesRequested
		{
			get
			{
				return this._propertiesRequested;
			}
			set
			{
				string[] oldPropertiesRequested = this._propertiesRequested;
				this._propertiesRequested = value;
				if (this._propertiesRequested != oldPropertiesRequested)
				{
					this.OnPropertyUpdated(BaseDataSource.PropertiesRequestedPropertyName, oldPropertiesRequested, this._propertiesRequested);
				}
			}
		}


		/// <summary>
		/// Set only when the provider changes, from the provider's own flag, and reset to false
		/// when there is no provider.
		/// </summary>
		public bool NotifyUsingSourceIndexes
		{
			get
			{
				return this._notifyUsingSourceIndexes;
			}
			internal set
			{
				bool oldNotifyUsingSourceIndexes = this._notifyUsingSourceIndexes;
				this._notifyUsingSourceIndexes = value;
				if (this._notifyUsingSourceIndexes != oldNotifyUsingSourceIndexes)
				{
					this.OnPropertyUpdated(BaseDataSource.NotifyUsingSourceIndexesPropertyName, oldNotifyUsingSourceIndexes, this._notifyUsingSourceIndexes);
				}
			}
		}

		public virtual bool IsItemIndexLookupSupported
		{
			get { return false; }
		}


		public virtual bool IsKeyIndexLookupSupported
		{
			get { return false; }
		}



		[DontObfuscate]
		protected virtual void InitializeOverride()
		{
		}


		/// <summary>
		/// Refresh and every item change pass the provider's count through this hook before storing
		/// it in ActualCount; the base returns it unchanged, for example 10 stays 10.
		/// </summary>
		[DontObfuscate]
		protected virtual int ResolveFullCount(int count)
		{
			return count;
		}

		/// <summary>
		/// The work runs through ExecutionContext.Execute, so the dirty flags and Actual*
		/// properties change on the context rather than on the thread that raised the event; the
		/// handler needs a non-null ExecutionContext when the event fires.
		/// </summary>
		private void BaseDataProvider_SchemaChanged(object sender, DataSourceDataProviderSchemaChangedEventArgs args)
		{
			this.ExecutionContext.Execute(delegate ()
			{

				this._schemaDirty = true;
				this._comparablesDirty = true;
				this.QueueAutoRefresh();

				// QueueAutoRefresh returns at once while refresh is deferred, so the new schema
				// and count are applied and announced here instead; _schemaDirty stays set, so the
				// next RefreshInternal announces the schema again.
				if (this.DeferAutoRefresh)
				{
					this.ActualSchema = args.Schema;
					this.ActualCount = this.ResolveFullCount(args.Count);
					this.NotifySchemaChanged();
				}
			});
		}

		/// <summary>
		/// The event arguments carry ActualSchema and ActualCount as they stand, so callers assign
		/// both before calling this.
		/// </summary>
		private void NotifySchemaChanged()
		{
			if (this.SchemaChanged != null)
			{
				this.SchemaChanged(this, new DataSourceSchemaChangedEventArgs(this.ActualSchema, this.ActualCount));
			}
		}

		/// <summary>
		/// These non-virtual entry points receive changes that come back from the provider; each
		/// one delegates to its Override, which subclasses can replace.
		/// </summary>
		[DontObfuscate]
		protected internal void OnSetItem(int index, object oldItem, object newItem)
		{
			this.OnSetItemOverride(index, oldItem, newItem);
		}

		[DontObfuscate]
		protected internal virtual void OnBroadcastSetItem(int index, object oldItem, object newItem)
		{
			// Update notifier is used by data providers to tell us about what they did independent of us. Our providers
			// are meant to propagate changes, but don't know how to notify us, since we "more encapsulated".
			IDataSourceUpdateNotifier updateNotifier = this.UpdateNotifier;
			if (updateNotifier != null)
			{
				updateNotifier.NotifySetItem(index, oldItem, newItem);
			}
		}

		/// <summary>
		/// ActualCount is recomputed from the provider before the change is broadcast, so
		/// UpdateNotifier listeners already see the new count when they are told about the item.
		/// </summary>
		[DontObfuscate]
		protected internal virtual void OnSetItemOverride(int index, object oldItem, object newItem)
		{
			if (this.ActualBaseDataProvider != null)
			{
				this.ActualCount = this.ResolveFullCount(this.ActualBaseDataProvider.ActualCount);
			}
			this.OnBroadcastSetItem(index, oldItem, newItem);
		}

		[DontObfuscate]
		protected internal void OnClearItems()
		{
			this.OnClearItemsOverride();
		}
		[DontObfuscate]
		protected internal virtual void OnBroadcastClearItems()
		{
			// Update notifier is used by data providers to tell us about what they did independent of us. Our providers
			// are meant to propagate changes, but don't know how to notify us, since we "more encapsulated".
			IDataSourceUpdateNotifier updateNotifier = this.UpdateNotifier;
			if (updateNotifier != null)
			{
				updateNotifier.NotifyClearItems();
			}
		}
		[DontObfuscate]
		protected internal virtual void OnClearItemsOverride()
		{
			if (this.ActualBaseDataProvider != null)
			{
				this.ActualCount = this.ResolveFullCount(this.ActualBaseDataProvider.ActualCount);
			}
			this.OnBroadcastClearItems();
		}

		[DontObfuscate]
		protected internal void OnInsertItem(int index, object newItem)
		{
			this.OnInsertItemOverride(index, newItem);
		}

		[DontObfuscate]
		protected internal virtual void OnBroadcastInsertItem(int index, object newItem)
		{
			// Update notifier is used by data providers to tell us about what they did independent of us. Our providers
			// are meant to propagate changes, but don't know how to notify us, since we "more encapsulated".
			IDataSourceUpdateNotifier updateNotifier = this.UpdateNotifier;
			if (updateNotifier != null)
			{
				updateNotifier.NotifyInsertItem(index, newItem);
			}
		}
		[DontObfuscate]
		protected internal virtual void OnInsertItemOverride(int index, object newItem)
		{
			if (this.ActualBaseDataProvider != null)
			{
				this.ActualCount = this.ResolveFullCount(this.ActualBaseDataProvider.ActualCount);
			}
			this.OnBroadcastInsertItem(index, newItem);
		}

		[DontObfuscate]
		protected internal void OnRemoveItem(int index, object oldItem)
		{
			this.OnRemoveItemOverride(index, oldItem);
		}

		[DontObfuscate]
		protected internal virtual void OnBroadcastRemoveItem(int index, object oldItem)
		{
			// Update notifier is used by data providers to tell us about what they did independent of us. Our providers
			// are meant to propagate changes, but don't know how to notify us, since we "more encapsulated".
			IDataSourceUpdateNotifier updateNotifier = this.UpdateNotifier;
			if (updateNotifier != null)
			{
				updateNotifier.NotifyRemoveItem(index, oldItem);
			}
		}

		[DontObfuscate]
		protected internal virtual void OnRemoveItemOverride(int index, object oldItem)
		{
			if (this.ActualBaseDataProvider != null)
			{
				this.ActualCount = this.ResolveFullCount(this.ActualBaseDataProvider.ActualCount);
			}
			this.OnBroadcastRemoveItem(index, oldItem);
		}

		/// <summary>
		/// The four Notify methods only pass inbound changes down to the provider; this class's
		/// count and listeners are updated later, when the change comes back through OnSetItem and
		/// its siblings.
		/// </summary>
		public void NotifySetItem(int index, object oldItem, object newItem)
		{
			if (this.ActualBaseDataProvider != null)
			{
				this.ActualBaseDataProvider.NotifySetItem(index, oldItem, newItem);
			}
		}

		public void NotifyClearItems()
		{
			if (this.ActualBaseDataProvider != null)
			{
				this.ActualBaseDataProvider.NotifyClearItems();
			}
		}

		public void NotifyInsertItem(int index, object newItem)
		{
			if (this.ActualBaseDataProvider != null)
			{
				this.ActualBaseDataProvider.NotifyInsertItem(index, newItem);
			}
		}

		public void NotifyRemoveItem(int index, object oldItem)
		{
			if (this.ActualBaseDataProvider != null)
			{
				this.ActualBaseDataProvider.NotifyRemoveItem(index, oldItem);
			}
		}

		/// <summary>
		/// While deferred, nothing is forwarded or queued; turning DeferAutoRefresh off queues a
		/// refresh through PropertyUpdatedOverride.
		/// </summary>
		public void QueueAutoRefresh()
		{
			if (this.DeferAutoRefresh)
			{
				return;
			}
			// The provider is told on every call, even when a refresh is already queued here, so
			// it can track its own pending work.
			if (this.ActualBaseDataProvider != null)
			{
				this.ActualBaseDataProvider.QueueAutoRefresh();
			}
			// The guard comes after the provider call, so a second call in the same cycle still
			// reaches the provider but enqueues no second DoRefreshInternal.
			if (this._autoRefreshQueued)
			{
				return;
			}
			// Without an execution context nothing is queued and the flag stays false, so the
			// change is seen only by an explicit Refresh or a later QueueAutoRefresh.
			if (this.ExecutionContext != null)
			{
				this._autoRefreshQueued = true;
				this.ExecutionContext.EnqueueAction(this.DoRefreshInternal);
			}
		}

		/// <summary>
		/// Runs on the execution context after QueueAutoRefresh and is also the body of
		/// FlushAutoRefresh; it refreshes only while _autoRefreshQueued is still true.
		/// </summary>
		internal void DoRefreshInternal()
		{
			// Turning deferral on after a refresh was queued drops that refresh here, and clearing
			// the flag lets the next QueueAutoRefresh enqueue again.
			if (this.DeferAutoRefresh)
			{
				this._autoRefreshQueued = false;
				return;
			}
			if (this.ActualBaseDataProvider != null)
			{
				// Ensures schema is up to date
				this.ActualBaseDataProvider.FlushAutoRefresh();
			}
			// If data provider did not trip refresh, we don't do extra checking.
			if (!this._autoRefreshQueued)
			{
				return;
			}
			// The flag is cleared before RefreshInternal, so a QueueAutoRefresh made during the
			// refresh enqueues a new one instead of being swallowed.
			this._autoRefreshQueued = false;
			this.RefreshInternal();
		}

		/// <summary>
		/// Pulls schema and count from the provider, derives the primary key, lets the subclass
		/// rebuild its view, and only then announces a pending schema change.
		/// </summary>
		internal void RefreshInternal()
		{
			if (this.ActualBaseDataProvider != null)
			{
				this.ActualSchema = this.ActualBaseDataProvider.ActualSchema;
				this.ActualCount = this.ResolveFullCount(this.ActualBaseDataProvider.ActualCount);
			}
			// The schema's key is used only while no explicit PrimaryKey is set; with a null
			// schema ActualPrimaryKey keeps its last value.
			if (this.ActualSchema != null && this.PrimaryKey == null)
			{
				this.ActualPrimaryKey = this.ActualSchema.PrimaryKey;
			}

			// The subclass hook runs after ActualSchema, ActualCount and ActualPrimaryKey are
			// current, so it can rely on them.
			this.RefreshInternalOverride();

			// clear first
			if (this._schemaDirty)
			{
				// With the flag cleared before the event, a handler that triggers another refresh
				// does not announce the same schema change twice.
				this._schemaDirty = false;
				// notify after
				this.NotifySchemaChanged();
			}
		}

		[DontObfuscate]
		protected virtual void RefreshInternalOverride()
		{
		}

		/// <summary>
		/// With no queued refresh this does not refresh: for example, after an earlier refresh has
		/// run and nothing new was queued, the flag is false and the call only flushes the
		/// provider.
		/// </summary>
		public void FlushAutoRefresh()
		{
			// need to make sure we update
			this.DoRefreshInternal();
		}

		/// <summary>
		/// Unlike FlushAutoRefresh, this always runs RefreshInternal and ignores DeferAutoRefresh
		/// and the queued flag, after asking the provider to refresh first.
		/// </summary>
		public void Refresh()
		{
			if (this.ActualBaseDataProvider != null)
			{
				this.ActualBaseDataProvider.Refresh();
			}
			this.RefreshInternal();
		}

		public virtual int IndexOfItem(object item)
		{
			// Overridable. Now does not do anything.
			return -1;
		}

		[JAVASuppressWidgetMember]
		public virtual int IndexOfKey(object[] key)
		{
			// Overridable. Now does not do anything.
			return -1;
		}

		/// <summary>
		/// Fills a key array the caller supplies, which needs at least ActualPrimaryKey.Length
		/// slots; for a key of Id and Region, key[0] gets the item's Id and key[1] its Region.
		/// </summary>
		[DontObfuscate]
		protected virtual void GetPrimaryKeyValue(object item, object[] key)
		{
			// With no key columns or no provider, the array is left exactly as the caller passed
			// it.
			if (this.ActualPrimaryKey == null || this.ActualPrimaryKey.Length < 1 || ActualBaseDataProvider == null)
			{
				return;
			}

			for (int i = 0; i < this.ActualPrimaryKey.Length; i++)
			{
				key[i] = this.ActualBaseDataProvider.GetItemValue(item, this.ActualPrimaryKey[i]);
			}
		}
		public virtual DataSourceRowType GetRowType(int row)
		{
			return DataSourceRowType.Normal;
		}
		public virtual string GetMainValuePath(DataSourceRowType rowType)
		{
			return "SectionInformation";
		}
		/// <summary>
		/// Uses the visible range requested last through FirstVisibleIndexRequested and
		/// LastVisibleIndexRequested; the base range lookup returns null.
		/// </summary>
		public virtual int[] GetStickyRows()
		{
			return this.GetStickyRowsInRange(this.FirstVisibleIndexRequested, this.LastVisibleIndexRequested);
		}
		public virtual int[] GetStickyRowsInRange(int firstRowIndex, int lastRowIndex)
		{
			return null;
		}
		/// <summary>
		/// Section headers and footers span the full row; every other row type, including summary
		/// and normal rows, does not.
		/// </summary>
		public virtual bool IsRowSpanning(DataSourceRowType rowType)
		{
			return rowType == DataSourceRowType.SectionHeader || rowType == DataSourceRowType.SectionFooter;
		}
		public virtual int GetStickyRowPriority(int row)
		{
			return -1;
		}
		public virtual bool IsExclusivelySticky(int row)
		{
			return false;
		}

		public virtual void PinRow(object[] key)
		{
		}

		public virtual void UnpinRow(object[] key)
		{
		}

		public virtual void ClearPinnedRows()
		{
		}

		public virtual bool IsRowPinned(int row)
		{
			return false;
		}

		public virtual bool IsGroupingSupported
		{
			get { return false; }
		}
		public virtual DataSourceSectionHeaderDisplayMode SectionHeaderDisplayMode
		{
			get
			{
				return this._sectionHeaderDisplayMode;
			}
			set
			{
				DataSourceSectionHeaderDisplayMode oldSectionHeaderDisplayMode = this._sectionHeaderDisplayMode;
				this._sectionHeaderDisplayMode = value;
				if (oldSectionHeaderDisplayMode != this._sectionHeaderDisplayMode)
				{
					this.OnPropertyUpdated(BaseDataSource.SectionHeaderDisplayModePropertyName, oldSectionHeaderDisplayMode, this._sectionHeaderDisplayMode);
				}
			}
		}
		public virtual bool IsSectionCollapsable
		{
			get
			{
				return this._isSectionCollapsable;
			}
			set
			{
				bool oldIsSectionCollapsable = this._isSectionCollapsable;
				this._isSectionCollapsable = value;
				if (this._isSectionCollapsable != oldIsSectionCollapsable)
				{
					this.OnPropertyUpdated(BaseDataSource.IsSectionCollapsablePropertyName, oldIsSectionCollapsable, this._isSectionCollapsable);
				}
			}
		}

		/// <summary>
		/// Unlike the other section settings, this setter raises no property update and queues no
		/// refresh, so a change takes effect only on the next refresh caused by something else.
		/// </summary>
		public virtual bool IsSectionExpandedDefault
		{
			get
			{
				return this._isSectionExpandedDefault;
			}
			set
			{
				this._isSectionExpandedDefault = value;
			}
		}

		public virtual bool IncludeSummaryRowsInSection
		{
			get
			{
				return this._includeSummaryRowsInSection;
			}
			set
			{
				bool oldIncludeSummaryRowsInSection = this._includeSummaryRowsInSection;
				this._includeSummaryRowsInSection = value;
				if (this._includeSummaryRowsInSection != oldIncludeSummaryRowsInSection)
				{
					this.OnPropertyUpdated(BaseDataSource.IncludeSummaryRowsInSectionPropertyName, oldIncludeSummaryRowsInSection, this._includeSummaryRowsInSection);
				}
			}
		}
		public virtual bool IsSectionSummaryRowsAtBottom
		{
			get
			{
				return this._isSectionSummaryRowsAtBottom;
			}
			set
			{
				bool oldIsSectionSummaryRowsAtBottom = this._isSectionSummaryRowsAtBottom;
				this._isSectionSummaryRowsAtBottom = value;
				if (this._isSectionSummaryRowsAtBottom != oldIsSectionSummaryRowsAtBottom)
				{
					this.OnPropertyUpdated(BaseDataSource.IsSectionSummaryRowsAtBottomPropertyName, oldIsSectionSummaryRowsAtBottom, this._isSectionSummaryRowsAtBottom);
				}
			}
		}
		public virtual bool IsSectionHeaderNormalRow
		{
			get
			{
				return this._isSectionHeaderNormalRow;
			}
			set
			{
				bool oldIsSectionHeaderNormalRow = this._isSectionHeaderNormalRow;
				this._isSectionHeaderNormalRow = value;
				if (this._isSectionHeaderNormalRow != oldIsSectionHeaderNormalRow)
				{
					this.OnPropertyUpdated(BaseDataSource.IsSectionHeaderNormalRowPropertyName, oldIsSectionHeaderNormalRow, this._isSectionHeaderNormalRow);
				}
			}
		}
		public virtual bool IsSectionContentVisible
		{
			get
			{
				return this._isSectionContentVisible;
			}
			set
			{
				bool oldIsSectionContentVisible = this._isSectionContentVisible;
				this._isSectionContentVisible = value;
				if (this._isSectionContentVisible != oldIsSectionContentVisible)
				{
					this.OnPropertyUpdated(BaseDataSource.IsSectionContentVisiblePropertyName, oldIsSectionContentVisible, this._isSectionContentVisible);
				}
			}
		}
		public bool ShouldEmitSectionHeaders
		{
			get
			{
				return this._shouldEmitSectionHeaders;
			}
			set
			{
				bool oldShouldEmitSectionHeaders = this._shouldEmitSectionHeaders;
				this._shouldEmitSectionHeaders = value;
				if (this._shouldEmitSectionHeaders != oldShouldEmitSectionHeaders)
				{
					this.OnPropertyUpdated(BaseDataSource.ShouldEmitSectionHeadersPropertyName, oldShouldEmitSectionHeaders, this._shouldEmitSectionHeaders);
				}
			}
		}
		public bool ShouldEmitSectionFooters
		{
			get
			{
				return this._shouldEmitSectionFooters;
			}
			set
			{
				bool oldShouldEmitSectionFooters = this._shouldEmitSectionFooters;
				this._shouldEmitSectionFooters = value;
				if (this._shouldEmitSectionFooters != oldShouldEmitSectionFooters)
				{
					this.OnPropertyUpdated(BaseDataSource.ShouldEmitSectionFootersPropertyName, oldShouldEmitSectionFooters, this._shouldEmitSectionFooters);
				}
			}
		}
		public bool ShouldEmitShiftedRows
		{
			get
			{
				return this._shouldEmitShiftedRows;
			}
			set
			{
				bool oldShouldEmitShiftedRows = this._shouldEmitShiftedRows;
				this._shouldEmitShiftedRows = value;
				if (this._shouldEmitShiftedRows != oldShouldEmitShiftedRows)
				{
					this.OnPropertyUpdated(BaseDataSource.ShouldEmitShiftedRowsPropertyName, oldShouldEmitShiftedRows, this._shouldEmitShiftedRows);
				}
			}
		}

		/// <summary>
		/// Samples one data row near the requested visible range to record, per schema property,
		/// whether its value can be compared; runs only after a schema change and only when there
		/// are rows and a provider.
		/// </summary>
		[DontObfuscate]
		protected void EnsureComparables(IDataSourceSchema schema)
		{
			if (_comparablesDirty && ActualCount > 0 && ActualBaseDataProvider != null)
			{
				// The array is reallocated before the sample row is found, so if no data row turns
				// up every entry reads false while _comparablesDirty stays true for the next call.
				this.bo = new bool[schema.PropertyNames.Length];

				// The scan starts at FirstVisibleIndexRequested and skips special rows up to
				// LastVisibleIndexRequested: with a range of 0 to 5 and section headers at 0 and
				// 1, row 2 is sampled.
				int i = this.FirstVisibleIndexRequested;
				object item = this.GetItemAtIndex(i);
				while (item is DataSourceSpecialRow && i < this.LastVisibleIndexRequested)
				{
					i++;
					item = this.GetItemAtIndex(i);
				}

				// Stops when the scan reaches the range end on a special row or the index has no
				// item; the dirty flag stays set so a later call with a different range can try
				// again.
				if (item == null || item is DataSourceSpecialRow)
				{
					return;
				}

				for (int i1 = 0; i1 < schema.PropertyNames.Length; i1++)
				{
					object val = this.ActualBaseDataProvider.GetItemValue(item, schema.PropertyNames[i1]);

					// A null value leaves its entry false, so a property that is null in the
					// sampled row counts as not comparable.
					if (val != null)
					{
						Type comparableType = typeof(IComparable);
						this.bo[i1] = comparableType.IsAssignableFrom(val.GetType());

						// A value that is not IComparable gets a second check against the
						// underlying type of a nullable, if its type has one.
						if (!bo[i1])
						{
							this.bo[i1] = comparableType.IsAssignableFrom(Nullable.GetUnderlyingType(val.GetType()));
						}
					}
				}

				// Cleared only after a data row has been sampled, so later calls keep these
				// results until the next provider schema change.
				_comparablesDirty = false;
			}
		}

		/// <summary>
		/// The lookup goes straight to the provider with no null check, so it needs a provider to
		/// be attached.
		/// </summary>
		public virtual DataSourceSchemaPropertyType ResolveSchemaPropertyType(string propertyPath)
		{
			return this.ActualBaseDataProvider.ResolveSchemaPropertyType(propertyPath);
		}

		public virtual void SetIsRowExpandedAtIndex(int rowIndex, bool state)
		{

		}

		public virtual bool GetIsRowExpandedAtIndex(int rowIndex)
		{
			return true;

		}

		public virtual int GetRowLevel(int rowIndex)
		{
			return 0;
		}

		public virtual int GetRootSummaryRowCount()
		{
			return 0;
		}

		public virtual ISummaryResult[] GetRootSummaryResults()
		{
			return null;
		}

		public virtual ISummaryResult[][] GetSectionSummaryResults(int sectionIndex)
		{
			return null;
		}

		public virtual IDataSource Clone()
		{
			return null;
		}

		/// <summary>
		/// Only targets derived from this base class receive settings; any other IDataSource is
		/// left unchanged.
		/// </summary>
		public virtual void CloneProperties(IDataSource dataSource)
		{
			BaseDataSource baseDataSource = dataSource as BaseDataSource;

			if (baseDataSource != null)
			{
				// The context is copied first, so the refreshes queued by the setters and
				// collection adds below can be posted on the target.
				baseDataSource.ExecutionContext = this.ExecutionContext;
				baseDataSource.IncludeSummaryRowsInSection = this.IncludeSummaryRowsInSection;
				baseDataSource.IsSectionCollapsable = this.IsSectionCollapsable;
				baseDataSource.IsSectionExpandedDefault = this.IsSectionExpandedDefault;
				baseDataSource.IsSectionHeaderNormalRow = this.IsSectionHeaderNormalRow;
				baseDataSource.IsSectionSummaryRowsAtBottom = this.IsSectionSummaryRowsAtBottom;
				baseDataSource.IsSectionContentVisible = this.IsSectionContentVisible;
				baseDataSource.PrimaryKey = this.PrimaryKey;
				baseDataSource.PropertiesRequested = this.PropertiesRequested;
				baseDataSource.SectionHeaderDisplayMode = this.SectionHeaderDisplayMode;
				baseDataSource.ShouldEmitSectionFooters = this.ShouldEmitSectionFooters;
				baseDataSource.ShouldEmitSectionHeaders = this.ShouldEmitSectionHeaders;
				baseDataSource.ShouldEmitShiftedRows = this.ShouldEmitShiftedRows;
				baseDataSource.SummaryScope = this.SummaryScope;

				// Descriptions are appended with Add, not replacing what the target already holds,
				// and the same description objects are added; each Add fires the target's change
				// handler and so queues a refresh.
				for (int i = 0; i < this.GroupDescriptions.All.Count; i++)
				{
					baseDataSource.GroupDescriptions.Add(this.GroupDescriptions.All[i]);
				}

				for (int i = 0; i < this.SortDescriptions.All.Count; i++)
				{
					baseDataSource.SortDescriptions.Add(this.SortDescriptions.All[i]);
				}

				for (int i = 0; i < this.FilterExpressions.All.Count; i++)
				{
					baseDataSource.FilterExpressions.Add(this.FilterExpressions.All[i]);
				}

				for (int i = 0; i < this.SummaryDescriptions.All.Count; i++)
				{
					baseDataSource.SummaryDescriptions.Add(this.SummaryDescriptions.All[i]);
				}

			}
		}

	}
}
