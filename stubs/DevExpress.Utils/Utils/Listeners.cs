// Stand-in for DevExpress.Utils (outside assembly): watches a notifying collection and its items.
using System;
namespace DevExpress.Utils {
	/// <summary>
	/// Watches a NotificationCollection: Changing relays the collection's cancellable change notice
	/// and copies the handler's cancel back, each add or remove calls the item hooks before
	/// Changed, and Dispose detaches once.
	/// </summary>
	public interface ICollectionChangedListener {
		event System.ComponentModel.CancelEventHandler Changing;
		event EventHandler Changed;
	}
	/// <summary>Raises Changed when the collection changes; subclasses also watch each item.</summary>
	public class NotificationCollectionChangedListener<T> : ICollectionChangedListener, IDisposable {
		NotificationCollection<T> collection;
		public NotificationCollectionChangedListener(NotificationCollection<T> collection) {
			this.collection = collection;
			collection.CollectionChanging += OnCollectionChanging;
			collection.CollectionChanged += OnCollectionChanged;
			foreach (T item in collection)
				SubscribeObjectEvents(item);
		}
		/// <summary>Raised before the collection changes; a handler that cancels it keeps the collection as it is.</summary>
		public event System.ComponentModel.CancelEventHandler Changing;
		public event EventHandler Changed;
		void OnCollectionChanging(object sender, CollectionChangingEventArgs<T> e) {
			if (Changing == null)
				return;
			System.ComponentModel.CancelEventArgs args = new System.ComponentModel.CancelEventArgs(e.Cancel);
			Changing(this, args);
			e.Cancel = args.Cancel;
		}
		protected NotificationCollection<T> Collection { get { return collection; } }
		protected virtual void SubscribeObjectEvents(T obj) { }
		protected virtual void UnsubscribeObjectEvents(T obj) { }
		void OnCollectionChanged(object sender, CollectionChangedEventArgs<T> e) {
			if (e.Action == CollectionChangedAction.Add)
				SubscribeObjectEvents(e.Element);
			else if (e.Action == CollectionChangedAction.Remove)
				UnsubscribeObjectEvents(e.Element);
			RaiseChanged();
		}
		protected virtual void RaiseChanged() {
			if (Changed != null)
				Changed(this, EventArgs.Empty);
		}
		public virtual void Dispose() {
			if (collection == null)
				return;
			collection.CollectionChanging -= OnCollectionChanging;
			collection.CollectionChanged -= OnCollectionChanged;
			foreach (T item in collection)
				UnsubscribeObjectEvents(item);
			collection = null;
		}
	}
}
