/*
 * Tracks the links source and the attached link list for one owner. A private sentinel object
 * marks the source as invalid, so the next UpdateLinksSource call always forwards its value
 * through SetLinksSource, null included. Assigning a different AttachedData list raises the change
 * callback given to the constructor, and Uninitialize clears the handler, the list and the source.
 */
using DevExpress.Mvvm.Native;
using System;
using System.Collections.Generic;

namespace DevExpress.Garsator.Gantt.Native {
	class NodeLinksProcessor<TItemData> where TItemData : IItemData {
		public Action<object> SetLinksSource;
		/// <summary>
		/// No real source can equal this object, so null is still treated as a change after
		/// invalidation.
		/// </summary>
		static readonly object InvalidSource = new object();
		IList<TItemData> attachedData;
		readonly Action onAttachedDataChanged;
		object LinksSource = NodeLinksProcessor<TItemData>.InvalidSource;
		public bool LinksSourceInvalidated => LinksSource == NodeLinksProcessor<TItemData>.InvalidSource;
		public void InvalidateLinksSource() => LinksSource = NodeLinksProcessor<TItemData>.InvalidSource;
		public DataSourceHandler<TItemData> SourceHandler { get; set; }
		public IList<TItemData> AttachedData {
			get { return attachedData; }
			set {
				// Comparison is by reference, so reassigning the same list raises no notification.
				if(attachedData == value) return; 
				attachedData = value; 
				onAttachedDataChanged();
			}
		}
		public NodeLinksProcessor(Action onAttachedDataChanged) {
			this.onAttachedDataChanged = onAttachedDataChanged;
		}
		public void UpdateLinksSource(object newSource) {
			if(newSource != LinksSource) {
				LinksSource = newSource;
				SetLinksSource?.Invoke(newSource);
			}
		}
		/// <summary>
		/// Setting AttachedData to null here fires onAttachedDataChanged only if a list was
		/// attached before.
		/// </summary>
		public void Uninitialize() {
			SetLinksSource = null;
			SourceHandler?.Unsubscribe();
			SourceHandler = null;
			AttachedData = null;
			InvalidateLinksSource();
		}
	}
}
