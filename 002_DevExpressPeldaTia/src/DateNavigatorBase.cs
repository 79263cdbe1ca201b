using DevExpress.DalratraEditors.Controls;

namespace DevExpress.PeldaTia {
	#region DateNavigatorBase
	/// <summary>
	/// The calendar control the date navigators are built on.
	/// </summary>
	public abstract class DateNavigatorBase : CalendarControl {
	}
	#endregion
}
