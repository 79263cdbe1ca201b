/*
 * An immutable record of a row's vertical slot in the viewport: its node, offset and height, plus
 * its row data when built from GanttRowData. Equality and hashing use node, offset and height
 * only, so two rows that differ only in RowData compare equal.
 */
using DevExpress.Utils;
namespace DevExpress.Garsator.Gantt.Native {
	internal sealed class GanttViewportRow {
		public readonly GanttNode Node;
		public readonly double Offset;
		public readonly double Height;
		public readonly GanttRowData RowData;
		public GanttViewportRow(GanttNode node, double offset, double height) {
			this.Node = node;
			this.Offset = offset;
			this.Height = height;
		}
		public GanttViewportRow(GanttRowData ganttRowData, double offset, double height) : this(ganttRowData.Node(), offset, height) {
			RowData = ganttRowData;
		}
		public override bool Equals(object obj) {
			var row = obj as GanttViewportRow;
			if(row == null)
				return false;
			else
				return Node == row.Node && Offset == row.Offset && Height == row.Height;
		}
		public override int GetHashCode() {
			return HashCodeHelper.Calculate(Node.GetHashCode(), Offset.GetHashCode(), Height.GetHashCode());
		}
	}
	internal static class GanttViewportRowExtenstions {
		/// <summary>
		/// For example, offset 40 and height 20 give 60.
		/// </summary>
		public static double Bottom(this GanttViewportRow row) {
			return row.Offset + row.Height;
		}
	}
}
