using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DevExpress.PeldaTia.Internal;

namespace DevExpress.PeldaTia.Native {
	#region SchedulerViewTypedRepositoryBase<T>
	/// <summary>
	/// The views of a control, in the order they are registered, each found by its view type; a
	/// type no view is registered for gives null.
	/// </summary>
	public abstract class SchedulerViewTypedRepositoryBase<T> : IEnumerable<T> where T : SchedulerViewBase {
		readonly List<T> views = new List<T>();
		public T this[SchedulerViewType type] { get { return views.FirstOrDefault(v => v.Type == type); } }
		public int Count { get { return views.Count; } }
		/// <summary>The registered views, in order.</summary>
		public System.Collections.ObjectModel.ReadOnlyCollection<T> Views { get { return views.AsReadOnly(); } }
		/// <summary>Makes and registers the views of the control that owns the inner control.</summary>
		protected internal abstract void CreateViews(InnerSchedulerControl control);
		protected internal void RegisterView(T view) {
			views.Add(view);
		}
		public IEnumerator<T> GetEnumerator() {
			return views.GetEnumerator();
		}
		IEnumerator IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}
	}
	#endregion
}
