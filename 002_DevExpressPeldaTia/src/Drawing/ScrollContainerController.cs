using DevExpress.DalratraEditors;
using DevExpress.PeldaTia.Drawing;

namespace DevExpress.PeldaTia {
	#region ScrollContainerController
	/// <summary>
	/// Scrolls a cell container that holds more appointments than it shows (the day view's all-day
	/// area) up and down: its scroll bar's value is how far, in pixels, the content is scrolled.
	/// </summary>
	public class ScrollContainerController {
		readonly SchedulerViewCellContainer container;
		readonly ScrollBarBase scrollBar = new ScrollBarBase { Minimum = 0, Maximum = 0, LargeChange = 1 };
		public ScrollContainerController(SchedulerViewCellContainer container) {
			this.container = container;
		}
		public SchedulerViewCellContainer Container { get { return container; } }
		public ScrollBarBase ScrollBar { get { return scrollBar; } }
		public int ScrollPosition { get { return scrollBar.Value; } }
		/// <summary>Whether the content is higher than the container shows, so that there is somewhere to scroll.</summary>
		public bool CanScroll { get { return scrollBar.Maximum - scrollBar.LargeChange + 1 > scrollBar.Minimum; } }
		/// <summary>Sets how high the content is and how much of it shows; the position is kept within the new range.</summary>
		public void SetScrollRange(int contentHeight, int visibleHeight) {
			scrollBar.BeginUpdate();
			scrollBar.Maximum = System.Math.Max(0, contentHeight - 1);
			scrollBar.LargeChange = System.Math.Max(1, visibleHeight);
			scrollBar.SmallChange = System.Math.Max(1, visibleHeight / 2);
			scrollBar.EndUpdate();
		}
		public void SetScrollPosition(int value) {
			scrollBar.Value = value;
		}
		public void ScrollUp() {
			SetScrollPosition(scrollBar.Value - scrollBar.SmallChange);
		}
		public void ScrollDown() {
			SetScrollPosition(scrollBar.Value + scrollBar.SmallChange);
		}
	}
	#endregion
}
