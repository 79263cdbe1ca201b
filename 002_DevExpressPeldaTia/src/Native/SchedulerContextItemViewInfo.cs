/*
 * Presents a context item as scheduler hit-test view info whose type is ContextItem, copying the
 * item's tooltip flag and text when constructed.
 */
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Drawing;

namespace DevExpress.PeldaTia.Native {
	public class SchedulerContextItemViewInfo : SelectableIntervalViewInfo {
		public override SchedulerHitTest HitTestType { get { return SchedulerHitTest.ContextItem; } }
		public SchedulerContextItemViewInfo(ContextItemViewInfo contextButtonViewInfo) {
			ContextItem item = contextButtonViewInfo.Item;
			ShouldShowToolTip = item.ShowToolTips;
			ToolTipText = item.ToolTip;
		}
	}
}
