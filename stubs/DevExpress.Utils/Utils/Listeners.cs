// Stand-in for DevExpress.Utils (outside assembly): watches a notifying collection and its items.
using System;
namespace DevExpress.Utils {
	public interface ICollectionChangedListener {
		event EventHandler Changed;
	}
	/// <summary>Raises Changed when the collection changes; subclasses also watch each item.</summary>
	public class NotificationCollectionChangedListener<T> : ICollectionChangedListener, IDisposable {
		NotificationCollection<T> collection;
		public NotificationCollectionChangedListener(NotificationCollection<T> collection) {
			this.collection = collection;
			collection.CollectionChanged += OnCollectionChanged;
			foreach (T item in collection)
				SubscribeObjectEvents(item);
		}
		public event EventHandler Changed;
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
			collection.CollectionChanged -= OnCollectionChanged;
			foreach (T item in collection)
				UnsubscribeObjectEvents(item);
			collection = null;
		}
	}
}
