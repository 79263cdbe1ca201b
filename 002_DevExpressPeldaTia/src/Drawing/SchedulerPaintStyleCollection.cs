/*
 * Holds a scheduler's paint styles and owns them. Removing a style or clearing the collection
 * disposes it, and disposing the collection clears it. The name indexer searches from the end, so
 * when two styles share a name the last one added wins, and an unknown name gives null.
 */
using System;
using System.ComponentModel;
using DevExpress.Utils;

namespace DevExpress.PeldaTia.Drawing {
	public class SchedulerPaintStyleCollection : DXCollection<SchedulerPaintStyle>, IDisposable {
		bool isDisposed = false;
		public SchedulerPaintStyle this[string name] {
			get {
				for (int i = Count - 1; i >= 0; i--) {
					if (this[i].Name == name)
						return this[i];
				}
				return null;
			}
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		internal bool IsDisposed { get { return isDisposed; } }
		protected override void OnRemoveComplete(int index, SchedulerPaintStyle value) {
			value.Dispose();
			base.OnRemoveComplete(index, value);
		}
		protected override bool OnClear() {
			int count = Count;
			for (int i = 0; i < count; i++) {
				this[i].Dispose();
			}
			return base.OnClear();
		}
		protected virtual void Dispose(bool disposing) {
			if (disposing) {
				this.Clear();
			}
			// The disposed flag is set whether or not disposing is true.
			isDisposed = true;
		}
		public void Dispose() {
			Dispose(true);
		}
	}
}
