// Stand-in for DevExpress.DalratraGrid (outside assembly): what accessibility clients are told of a
// grid row (the scheduler's time zone editor wraps one); plain declarations.
using System.Drawing;
using System.Windows.Forms;
namespace DevExpress.Accessibility {
	public interface IAccessibleGridRowCell {
	}
	public class FooterCellAccessibleObject : BaseAccessible {
	}
	public class GridFooterPanelAccessibleObject : BaseAccessible {
	}
	public interface IAccessibleGridRow {
		Rectangle Bounds { get; }
		int CellCount { get; }
		int Index { get; }
		int RowHandle { get; }
		bool HasFooter { get; }
		int FooterCount { get; }
		int SummaryCount { get; }
		bool HasSummary { get; }
		AccessibleRole Role { get; }
		FooterCellAccessibleObject GetSummary(int index);
		IAccessibleGridRowCell GetCell(int index);
		GridFooterPanelAccessibleObject GetFooter(int index);
		string GetValue();
		string GetName();
		AccessibleStates GetState();
		string GetDefaultAction();
		void DoDefaultAction();
	}
}
