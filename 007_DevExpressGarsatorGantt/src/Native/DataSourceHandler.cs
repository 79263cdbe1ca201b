/*
 * Keeps an ObservableCollection of wrapper items of type T in step, index for index, with a bound
 * data source. SetDataSource extracts an IList from the source, subscribes to its ListChanged
 * event when it has one, and rebuilds the wrappers through a Reset. After that, OnListChanged
 * turns every list notification into createItem, attach, detach or update calls on the matching
 * wrapper. For lists that raise no notifications, Add, RemoveAt and AddNew write to the source and
 * then raise the matching event themselves. DataAccessor bundles the read and write delegates used
 * to reach the fields of nodes, links, resources and resource links.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using DevExpress.Data.Helpers;
using static DevExpress.Garsator.Core.Native.DataBindingHelper;
using DevExpress.Mvvm.Native;
using System.Linq;
using System.Reflection;
using DevExpress.Garsator.Core.Native;

namespace DevExpress.Garsator.Gantt.Native;

/// <summary>
/// GetValue reads a field, and the two setters write one. SetValue goes through the view for nodes,
/// while SetNonCalculatedValue writes directly.
/// </summary>
class DataAccessor<TItem> {
	public Func<TItem, string, object> GetValue { get; }
	public Action<TItem, string, object> SetNonCalculatedValue { get; }
	public Action<TItem, string, object> SetValue { get; }
	internal DataAccessor(Func<TItem, string, object> getValue, Action<TItem, string, object> setValue, Action<TItem, string, object> setNonCalculatedValue) {
		GetValue = getValue;
		SetValue = setValue;
		SetNonCalculatedValue = setNonCalculatedValue;
	}
}
static class DataAccessor {
	public static DataAccessor<GanttNode> CreateNodeAccessor(GanttView view) {
		return new DataAccessor<GanttNode>(
			(item, fieldName) => view.TasksController().DataHelper.GetValue(item, fieldName),
			(item, fieldName, value) => view.SetNodeValue(item, fieldName, value),
			(item, fieldName, value) => view.SetNodeValueCore(item, fieldName, value));
	}
	/// <summary>
	/// The accessor looks up a column's PropertyDescriptor by field name and reads or writes it on
	/// item.Content. An unknown field reads as null and a write to it is ignored. SetValue is not
	/// supported for these items and throws.
	/// </summary>
	static DataAccessor<TItemData> CreateDataAccessor<TItemData>(Func<string, PropertyDescriptor> getDescriptor) where TItemData : IItemData {
		return new DataAccessor<TItemData>(
			(item, fieldName) => getDescriptor(fieldName)?.GetValue(item.Content),
			(item, fieldName, value) => throw new NotSupportedException(),
			(item, fieldName, value) => {
				var descriptor = getDescriptor(fieldName);
				if (descriptor == null) return;
				descriptor.SetValueFrom(item.Content, value);
			});
	}
	public static DataAccessor<GanttConnectorData> CreateConnectorDataAccessor(GanttView view) => CreateDataAccessor<GanttConnectorData>(fieldName => view.PredecessorLinksController().Columns[fieldName]?.PropertyDescriptor);
	public static DataAccessor<GanttResourceData> CreateResourceDataAccessor(GanttView view) => CreateDataAccessor<GanttResourceData>(fieldName => view.ResourcesController().Columns[fieldName]?.PropertyDescriptor);
	public static DataAccessor<GanttResourceLinkData> CreateResourceLinkDataAccessor(GanttView view) => CreateDataAccessor<GanttResourceLinkData>(fieldName => view.ResourceLinksController().Columns[fieldName]?.PropertyDescriptor);
}



/// <summary>
/// Position i in items always wraps element i of extractedList. The index-based events depend on
/// this alignment.
/// </summary>
sealed class DataSourceHandler<T> {
	ObservableCollection<T> items = new ObservableCollection<T>();

	public void Unsubscribe() {
		extractedList.AsEnabledBindingList().Do(x => x.ListChanged -= OnListChanged);
	}

	readonly Func<ObservablePropertySchemeNode[]> observablePropertyScheme;
	readonly Action<IList> setDataControllerSource;
	readonly Func<object, T> createItem;
	readonly Action<T> attach;
	readonly Action<T> detach;
	readonly Action<T, string> update;
	readonly Func<bool> stopProcessing;
	readonly Func<object, bool> beginAddFirstItem;
	readonly Action<ObservableCollection<T>> setCollection;
	IList extractedList;

	void OnListChanged(object sender, ListChangedEventArgs e) {
		// A change to a single property updates the existing wrapper in place. This is checked
		// before stopProcessing, so property updates still arrive after processing would otherwise
		// stop.
		if(e.ListChangedType == ListChangedType.ItemChanged && e.PropertyDescriptor != null) {
			update(items[e.NewIndex], e.PropertyDescriptor.Name);
			return;
		}
		// Once stopProcessing returns true, any structural event unsubscribes the handler, and the
		// list is no longer tracked.
		if(stopProcessing()) {
			Unsubscribe();
			return;
		}
		switch(e.ListChangedType) {
			// Reset detaches all old wrappers before building new ones. It is the only case that
			// publishes a new collection through setCollection. Every other case changes the
			// current collection in place.
			case ListChangedType.Reset:
				foreach(var item in items) detach(item);
				items = new ObservableCollection<T>(extractedList?.Cast<object>().Select(createItem) ?? Enumerable.Empty<T>());
				foreach(var item in items) attach(item);
				setCollection(items);
				break;
			case ListChangedType.ItemAdded:
				var itemContent = extractedList[e.NewIndex];
				// The first element is mirrored only if beginAddFirstItem agrees. Later elements
				// are always wrapped and inserted at the same index.
				if(items.Count > 0 || beginAddFirstItem(itemContent)) {
					var newItem = createItem(itemContent);
					attach(newItem);
					items.Insert(e.NewIndex, newItem);
				}
				break;
			case ListChangedType.ItemDeleted:
				var deletedItem = items[e.NewIndex];
				detach(deletedItem);
				items.RemoveAt(e.NewIndex);
				break;
			case ListChangedType.ItemMoved:
				// Moving an element onto its own index is treated as a full refresh of that
				// wrapper (update with a null name). Otherwise the elements in between shift one
				// step. For example, OldIndex 1 and NewIndex 3 copies 2 to 1 and 3 to 2, then puts
				// the moved wrapper at 3.
				if (e.NewIndex == e.OldIndex)
					update(items[e.NewIndex], null);
				else if (e.NewIndex < e.OldIndex) {
					var movingItem = items[e.OldIndex];
					for (var i = e.OldIndex; i > e.NewIndex; i--)
						items[i] = items[i - 1];
					items[e.NewIndex] = movingItem;
				}
				else {
					var movingItem = items[e.OldIndex];
					for (var i = e.OldIndex; i < e.NewIndex; i++)
						items[i] = items[i + 1];
					items[e.NewIndex] = movingItem;
				}
				break;
			// Without a PropertyDescriptor, the whole wrapper is replaced by a fresh one built
			// from the current element.
			case ListChangedType.ItemChanged:
				var oldItem = items[e.NewIndex];
				detach(oldItem);
				var newItem2 = createItem(extractedList[e.NewIndex]);
				attach(newItem2);
				items[e.NewIndex] = newItem2;
				break;
		}
	}
	/// <summary>
	/// Tries four ways in order: an object from tryAddingNew, the binding list's own AddNew when
	/// AllowNew is set, a value from extractValue, and finally the default constructor of the
	/// list's item type. If no way works, addingNewFailed runs and an InvalidOperationException is
	/// thrown. The return value is the new element's index in the source list.
	/// </summary>
	int AddNewCore(Func<object> tryAddingNew, Func<object> extractValue, Action addingNewFailed) {
		Func<object, int> add = (item) => {
			if (extractedList == null) throw new Exception("Target collection is null.");
			var index = extractedList.Add(item);
			// A list that raises no notifications gets a synthesized ItemAdded, so items stays
			// aligned.
			if(extractedList.AsObservableBindingList() == null)
				OnListChanged(null, new ListChangedEventArgs(ListChangedType.ItemAdded, index));
			return index;
		};
		var enabledList = extractedList.AsActualEnabledBindingList();
		var viewModel = tryAddingNew();
		if (viewModel != null) return add(viewModel);
		if (enabledList != null && enabledList.AllowNew) {
			int newIndex = -1;
			// OnListChanged is unsubscribed while AddNew and EndNew run, so their events are not
			// mirrored. A temporary handler only records the new index. The single ItemAdded is
			// raised by hand after the item is committed and the handler is back.
			enabledList.ListChanged -= OnListChanged;
			try {
				ListChangedEventHandler d = delegate (object _, ListChangedEventArgs e) {
					newIndex = e.NewIndex;
				};
				enabledList.ListChanged += d;
				try {
					enabledList.AddNew();
					// If AddNew raised no event, the index is unknown, so the operation fails
					// instead of guessing.
					if (newIndex < 0) throw new InvalidOperationException();
				}
				finally {
					enabledList.ListChanged -= d;
				}
				if (enabledList is ICancelAddNew enabledList2) enabledList2.EndNew(newIndex);
			} finally {
				enabledList.ListChanged += OnListChanged;
			}
			OnListChanged(null, new ListChangedEventArgs(ListChangedType.ItemAdded, newIndex));
			return newIndex;
		}
		var content = extractValue();
		if (content != null) return add(content);
		var type = extractedList.GetItemType();
		// For example, a list whose item type has no parameterless constructor ends here.
		if (type == null || type.GetConstructor(Type.EmptyTypes) == null) {
			addingNewFailed();
			throw new InvalidOperationException();
		}
		return add(Activator.CreateInstance(type));
	}
	/// <summary>
	/// Pairs the wrapper at the new index with that index, relying on OnListChanged having inserted
	/// it there.
	/// </summary>
	public Item_Index<T> AddNew(Func<object> tryAddingNew, Func<object> extractValue, Action addingNewFailed) {
		var index = AddNewCore(tryAddingNew, extractValue, addingNewFailed);
		return Item_Index.Create(items[index], index);
	}
	public int IndexOf(T item) {
		return items.IndexOf(item);
	}
	public int Remove(T item) {
		var index = items.IndexOf(item);
		RemoveAt(index);
		return index;
	}
	/// <summary>
	/// Writes to the source list. The wrapper is created by the resulting ItemAdded, either raised
	/// by the list or synthesized below.
	/// </summary>
	public void Add(int index, object itemContent) {
		extractedList.Insert(index, itemContent);
		if(extractedList.AsObservableBindingList() == null)
			OnListChanged(null, new ListChangedEventArgs(ListChangedType.ItemAdded, index));
	}
	/// <summary>
	/// Removes from the source list. The wrapper is detached by the resulting ItemDeleted, either
	/// raised by the list or synthesized below.
	/// </summary>
	public void RemoveAt(int index) {
		extractedList.RemoveAt(index);
		if(extractedList.AsObservableBindingList() == null)
			OnListChanged(null, new ListChangedEventArgs(ListChangedType.ItemDeleted, index));
	}

	static IList ExtractList(object dataSource) {
		return dataSource is ICollectionView listDataSource ? ExtractDataSourceFromCollectionView(listDataSource, ItemPropertyNotificationMode.PropertyChanged) : ExtractDataSource(dataSource, ItemPropertyNotificationMode.PropertyChanged | ItemPropertyNotificationMode.ObservableCollection, false, false, true, false);
	}
	public DataSourceHandler(Func<ObservablePropertySchemeNode[]> observablePropertyScheme, Action<IList> setDataControllerSource, Func<object, T> createItem, Action<T> attach, Action<T> detach, Action<T, string> update, Func<bool> stopProcessing, Func<object, bool> beginAddFirstItem, Action<ObservableCollection<T>> setCollection) {
		this.observablePropertyScheme = observablePropertyScheme;
		this.setDataControllerSource = setDataControllerSource;
		this.createItem = createItem;
		this.attach = attach;
		this.detach = detach;
		this.update = update;
		this.stopProcessing = stopProcessing;
		this.beginAddFirstItem = beginAddFirstItem;
		this.setCollection = setCollection;
	}
	/// <summary>
	/// Unsubscribe runs first, while extractedList still refers to the old list, so no handler
	/// stays on it. The handler is attached before the Reset so that later changes are not missed.
	/// </summary>
	public void SetDataSource(object dataSource) {
		Unsubscribe();
		extractedList = ExtractList(dataSource);
		(extractedList as BindingListAdapter).Do(x => x.ObservablePropertyScheme = observablePropertyScheme());
		extractedList.AsEnabledBindingList().Do(x => x.ListChanged += OnListChanged);
		setDataControllerSource(extractedList);
		OnListChanged(null, new ListChangedEventArgs(ListChangedType.Reset, -1));
	}
}
static class DataSourceHandler {
	public static DataSourceHandler<T> Handle<T>(Func<ObservablePropertySchemeNode[]> observablePropertyScheme, Action<IList> setDataControllerSource, Func<object, T> createItem, Action<T> attach, Action<T> detach, Action<T, string> update, Func<bool> stopProcessing, Func<object, bool> beginAddFirstItem, Action<ObservableCollection<T>> setCollection) => new DataSourceHandler<T>(observablePropertyScheme, setDataControllerSource, createItem, attach, detach, update, stopProcessing, beginAddFirstItem, setCollection);
	
	/// <summary>
	/// A null source gives null. A collection view is enumerated directly, and any other source is
	/// extracted without change notifications.
	/// </summary>
	public static object GetFirstItem(this object dataSource) {
		if (dataSource == null) return null;
		var listCollection = dataSource as ICollectionView;
		if (listCollection != null) return listCollection.Cast<object>().FirstOrDefault();
		var list = ExtractDataSource(dataSource, ItemPropertyNotificationMode.None, false, false, false, false);
		return list?.Cast<object>().FirstOrDefault();
	}
	/// <summary>
	/// Array types give their element type. Otherwise the indexer's type is used, with the
	/// IList&lt;&gt; type argument as a fallback. For example, string[] gives string.
	/// </summary>
	public static Type GetItemType(this IList listSource) {
		if (listSource == null) return null;
		Type listType = ListDataControllerHelper.GetListType(listSource);
		if (listType.IsArray)
			return listType.GetElementType();
		Type type = ListDataControllerHelper.GetIndexerPropertyType(listType);
		if (type == null)
			type = GenericTypeHelper.GetGenericIListTypeArgument(listType);
		return type;
	}
}
struct Item_Index<T> {
	public readonly T Item;
	public readonly int Index;
	public Item_Index(T item, int index) {
		Item = item;
		Index = index;
	}
}
static class Item_Index {
	public static Item_Index<T> Create<T>(T item, int index) => new Item_Index<T>(item, index);
}
