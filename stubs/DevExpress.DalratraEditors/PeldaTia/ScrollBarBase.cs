// Stand-in for DevExpress.DalratraEditors (outside assembly): the base of the editors' scroll bars,
// holding its range and value; BeginUpdate/EndUpdate batch changes so the value is clamped into the
// range once, when the last EndUpdate comes.
using System;
using System.Windows.Forms;
namespace DevExpress.DalratraEditors {
	/// <summary>What happened near a scroll bar that shows itself on demand.</summary>
	public enum ScrollNotifyAction { MouseMove, Resize, Show, Hide, LayoutChanged }
	public class ScrollBarBase : Control {
		int minimum;
		int maximum = 100;
		int smallChange = 1;
		int largeChange = 10;
		int value;
		int updateCount;
		public int Minimum { get { return minimum; } set { minimum = value; OnRangeChanged(); } }
		public int Maximum { get { return maximum; } set { maximum = value; OnRangeChanged(); } }
		public int SmallChange { get { return smallChange; } set { smallChange = value; } }
		public int LargeChange { get { return largeChange; } set { largeChange = value; OnRangeChanged(); } }
		public int Value {
			get { return value; }
			set {
				int newValue = updateCount > 0 ? value : Clamp(value);
				if (this.value == newValue)
					return;
				this.value = newValue;
				ValueChanged?.Invoke(this, EventArgs.Empty);
			}
		}
		public event EventHandler ValueChanged;
		/// <summary>What the owner tells a scroll bar that shows itself on demand (touch); a plain one is always shown.</summary>
		public virtual void OnAction(ScrollNotifyAction action) {
		}
		public void BeginUpdate() { updateCount++; }
		public void EndUpdate() {
			if (updateCount > 0 && --updateCount == 0)
				OnRangeChanged();
		}
		void OnRangeChanged() {
			if (updateCount == 0)
				Value = value;
		}
		/// <summary>The highest value a user can scroll to is Maximum - LargeChange + 1.</summary>
		int Clamp(int v) {
			int max = Math.Max(minimum, maximum - Math.Max(largeChange, 1) + 1);
			return Math.Max(minimum, Math.Min(max, v));
		}
	}
}
