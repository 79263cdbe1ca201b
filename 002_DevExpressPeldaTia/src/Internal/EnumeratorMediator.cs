/*
 * Wraps the enumerator of a NotificationCollection<IN_T> and hands out its items as OUT_T through
 * an as-cast. An item that is not an OUT_T comes back as null rather than throwing. MoveNext and
 * Reset go straight to the inner enumerator.
 */
using System.Collections;
using System.Collections.Generic;
using DevExpress.Utils;
using DevExpress.PeldaTia;

namespace DevExpress.PeldaTia.Internal {
	#region EnumeratorMediator<IN_T, OUT_T>
	public class EnumeratorMediator<IN_T, OUT_T> : IEnumerator<OUT_T>
		where IN_T : class
		where OUT_T : class {
		IEnumerator<IN_T> enumerator;
		public EnumeratorMediator(NotificationCollection<IN_T> items) {
			this.enumerator = items.GetEnumerator();
		}
		#region IEnumerator<OUT_T> Members
		public OUT_T Current { get { return enumerator.Current as OUT_T; } }
		#endregion
		#region IEnumerator Members
		object IEnumerator.Current { get { return enumerator.Current as OUT_T; } }
		/// <summary>
		/// The inner enumerator is disposed once and then set to null, so later calls do nothing.
		/// </summary>
		public void Dispose() {
			if (enumerator != null) {
				enumerator.Dispose();
				enumerator = null;
			}
		}
		public bool MoveNext() {
			return enumerator.MoveNext();
		}
		public void Reset() {
			enumerator.Reset();
		}
		#endregion
	}
	#endregion
}
