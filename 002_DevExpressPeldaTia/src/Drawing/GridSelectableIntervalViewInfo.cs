/*
 * Wraps a grid hit result as a selectable interval that reports a resource-group hit. Its tooltip
 * text is computed once, from the hit row, when the object is constructed.
 */
using System;
using DevExpress.PeldaTia;
using DevExpress.DalratraGrid.Views.Grid.ViewInfo;
using DevExpress.PeldaTia.Internal;
using DevExpress.Utils;
using DevExpress.DalratraGrid.Columns;
using DevExpress.Utils.Drawing;
using System.Resources;
using DevExpress.Data.Utils;
using DevExpress.Skins;
using DevExpress.LookAndFeel;

namespace DevExpress.PeldaTia.Drawing {
	#region GridSelectableIntervalViewInfo
	public class GridSelectableIntervalViewInfo : SelectableIntervalViewInfo {
		#region Initialization
		public GridSelectableIntervalViewInfo(GridHitInfo hitInfo) {
			// A null hitInfo is rejected before any of its members are read.
			Guard.ArgumentNotNull(hitInfo, "hitTest");
			GridHitInfo = hitInfo;
			ToolTipText = CalculateToolTipText(GridHitInfo.RowInfo);
		}
		#endregion
		public override SchedulerHitTest HitTestType { get { return SchedulerHitTest.ResourceGroup; } }
		public GridHitInfo GridHitInfo { get; private set; }
		/// <summary>
		/// Returns an empty string if the row is not a scheduler group row or has no header.
		/// Otherwise it returns the header's tooltip text.
		/// </summary>
		string CalculateToolTipText(GridRowInfo rowInfo) {
			SchedulerGridGroupRowInfo groupRowInfo = rowInfo as SchedulerGridGroupRowInfo;
			if (groupRowInfo == null || groupRowInfo.Header == null)
				return String.Empty;
			return groupRowInfo.Header.ToolTipText;
		}
	}
	#endregion
}
