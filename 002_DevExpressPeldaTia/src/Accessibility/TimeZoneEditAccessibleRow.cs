#if !SL
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Accessibility;
namespace DevExpress.PeldaTia.Accessibility {
	public class TimeZoneEditAccessibleRow : IAccessibleGridRow {
		readonly IAccessibleGridRow row;
		public static TimeZoneEditAccessibleRow CreateAccessibleRow(IAccessibleGridRow row) {
			return new TimeZoneEditAccessibleRow(row);
		}
		#region IAccessibleGridRow Members
		public Rectangle Bounds { get { return row.Bounds; } }
		public int CellCount { get { return row.CellCount; } }
		public int Index { get { return row.Index; } }
		public int RowHandle { get { return -1; } }
		public bool HasFooter { get { return row.HasFooter; } }
		public int FooterCount { get { return row.FooterCount; } }
		int IAccessibleGridRow.SummaryCount { get { return row.SummaryCount; } }
		bool IAccessibleGridRow.HasSummary { get { return row.HasSummary; } }
		FooterCellAccessibleObject IAccessibleGridRow.GetSummary(int index) { return row.GetSummary(index); }
		public AccessibleRole Role { get { return row.Role; } }
		public IAccessibleGridRowCell GetCell(int index) {
			return row.GetCell(index);
		}
		public string GetValue() {
			return row.GetValue();
		}
		public GridFooterPanelAccessibleObject GetFooter(int index) {
			return row.GetFooter(index);
		}
		#endregion
		TimeZoneEditAccessibleRow(IAccessibleGridRow row) {
			this.row = row;
		}
		string IAccessibleGridRow.GetName() {
			return row.GetValue();
		}
		AccessibleStates IAccessibleGridRow.GetState() {
			return row.GetState();
		}
		string IAccessibleGridRow.GetDefaultAction() {
			return row.GetDefaultAction();
		}
		void IAccessibleGridRow.DoDefaultAction() {
			row.DoDefaultAction();
		}
	}
}
#endif
