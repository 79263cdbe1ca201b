/*
 * Groups scheduler headers into levels. Each SchedulerHeaderLevel owns one header collection,
 * which its Dispose method disposes item by item and then empties. SchedulerHeaderLevelCollection
 * is a list of levels whose extra InsertRange puts the items of any non-generic collection at a
 * position in their original order.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using DevExpress.Utils.Drawing;
using DevExpress.Skins;
using DevExpress.PeldaTia.Localization;
using DevExpress.PeldaTia.Internal;
#endregion

namespace DevExpress.PeldaTia.Drawing {
	#region SchedulerHeaderLevel
	public class SchedulerHeaderLevel : IDisposable {
		internal bool IsCalculated { get; set; }
		readonly SchedulerHeaderCollection headers = new SchedulerHeaderCollection();
		internal List<int> IntervalCountAnchor {get; set;}
		public void Dispose() {
			headers.ForEach(x => x.Dispose());
			headers.Clear();
		}
		public SchedulerHeaderCollection Headers { get { return headers; } }
	}
	#endregion
	#region SchedulerHeaderLevelCollection
	public class SchedulerHeaderLevelCollection : List<SchedulerHeaderLevel> {
	public SchedulerHeaderLevelCollection()
			: base() {
		}
		public SchedulerHeaderLevelCollection(int capacity)
			: base(capacity) {
		}
		/// <summary>
		/// Each level goes in at a running index, so {A, B} inserted at 2 lands at 2 and 3 in that
		/// order. An item that is not a SchedulerHeaderLevel makes the foreach cast throw.
		/// </summary>
		public void InsertRange(int index, System.Collections.ICollection c) {
			foreach(SchedulerHeaderLevel level in c) {
				Insert(index, level);
				index++;
			}
		}
	}
	#endregion
}
