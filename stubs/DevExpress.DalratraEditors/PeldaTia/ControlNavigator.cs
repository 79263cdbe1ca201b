// Stand-in for DevExpress.DalratraEditors (outside assembly): the navigator control, a bar of
// buttons that move through what its owner shows, and the kinds of its buttons.
using System.Windows.Forms;
namespace DevExpress.DalratraEditors {
	/// <summary>The buttons of a navigator.</summary>
	public enum NavigatorButtonType { Custom, First, PrevPage, Prev, Next, NextPage, Last, Append, Remove, Edit, EndEdit, CancelEdit }
	/// <summary>A bar of navigation buttons.</summary>
	public class ControlNavigator : Control {
	}
}
