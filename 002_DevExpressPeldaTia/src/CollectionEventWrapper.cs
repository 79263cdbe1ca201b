/*
 * Adapts any enumerable to INotifyCollectionChanged. SetSource drops the handler on the previous
 * source, then subscribes either to CollectionChanged or, failing that, to ListChanged of an
 * IBindingList that supports change notification. Collection events are forwarded unchanged. List
 * events are translated into collection-change arguments, and kinds with no translation are
 * dropped. Every forwarded or emulated event sets CollectionEventRaised, which nothing here
 * resets.
 */
#region Using Directives

using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using DevExpress.Utils;
using DevExpress.PeldaTia.Internal;

#endregion

namespace DevExpress.PeldaTia {
	class CollectionEventWrapper : INotifyCollectionChanged {
		INotifyCollectionChanged collectionChangedSource;
		IBindingList bindingListSource;
		IEnumerable source;
		public event NotifyCollectionChangedEventHandler CollectionChanged;
		/// <summary>
		/// Passing null detaches from the old source and subscribes to nothing.
		/// EmulateCollectionChangedEvent then also stays silent, because source is null.
		/// </summary>
		public void SetSource(IEnumerable source) {
			this.source = source;
			if (collectionChangedSource != null) {
				collectionChangedSource.CollectionChanged -= OnSourceCollectionChanged;
				collectionChangedSource = null;
			}
			if (bindingListSource != null) {
				bindingListSource.ListChanged -= OnSourceListChanged;
				bindingListSource = null;
			}
			// INotifyCollectionChanged is tested first, so a source that also implements
			// IBindingList is subscribed only once, through CollectionChanged.
			if (this.source is INotifyCollectionChanged) {
				collectionChangedSource = source as INotifyCollectionChanged;
				collectionChangedSource.CollectionChanged += OnSourceCollectionChanged;
			}
			else if (this.source is IBindingList) {
				bindingListSource = source as IBindingList;
				// A list without change notification is still stored, but no handler is attached,
				// so it raises no events.
				if (bindingListSource.SupportsChangeNotification)
					bindingListSource.ListChanged += OnSourceListChanged;
			}
		}
		public void EmulateCollectionChangedEvent(NotifyCollectionChangedAction action, object changedItem, int index) {
			if (source != null && CollectionChanged != null) {
				NotifyCollectionChangedEventArgs args = new NotifyCollectionChangedEventArgs(action, changedItem, index);
				RaiseCollectionChanged(source, args);
			}
		}
		public bool CollectionEventRaised { get; set; }
		private void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
			if (CollectionChanged != null) 
				RaiseCollectionChanged(sender, e);
		}
		private void OnSourceListChanged(object sender, ListChangedEventArgs e) {
			if (CollectionChanged != null) {
				NotifyCollectionChangedEventArgs args = ConvertToCollectionChangedEventArgs(e);
				if (args != null)
					RaiseCollectionChanged(sender, args);
			}
		}
		void RaiseCollectionChanged(object sender, NotifyCollectionChangedEventArgs args) {
			CollectionChanged(sender, args);
			// The flag is set only after the handlers return, so if a handler throws, it keeps its
			// old value.
			CollectionEventRaised = true;
		}
		NotifyCollectionChangedEventArgs ConvertToCollectionChangedEventArgs(ListChangedEventArgs e) {
			switch (e.ListChangedType) {
				case ListChangedType.ItemAdded:
					return new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, bindingListSource[e.NewIndex], e.NewIndex);
				case ListChangedType.ItemDeleted:
					// A deleted item is no longer in the list, so it is read from
					// ItemListChangedEventArgs when available. Otherwise a fresh placeholder
					// object stands in.
					return new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, GetNewItem(e), e.NewIndex);
				case ListChangedType.ItemChanged:
					// A non-null PropertyDescriptor means only one property changed. Returning
					// null makes OnSourceListChanged raise nothing for it.
					if (e.PropertyDescriptor == null)
						return new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, bindingListSource[e.NewIndex], GetOldItem(e), e.NewIndex);
					else
						return null;
				case ListChangedType.ItemMoved:
					// The new index is passed before the old index, matching the order of the
					// NotifyCollectionChangedEventArgs move constructor.
					return new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, bindingListSource[e.NewIndex], e.NewIndex, e.OldIndex);
				case ListChangedType.Reset:
					return new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);
				default: return null;
			}
		}
		object GetNewItem(ListChangedEventArgs e) {
			ItemListChangedEventArgs args = e as ItemListChangedEventArgs;
			if (args == null)
				return new object();
			else
				return args.NewItem;
		}
		object GetOldItem(ListChangedEventArgs e) {
			ItemListChangedEventArgs args = e as ItemListChangedEventArgs;
			if (args == null)
				return new object();
			else
				return args.OldItem;
		}
	}
}
