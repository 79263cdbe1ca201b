using DevExpress.DalratraEditors.Controls;

namespace DevExpress.PeldaTia {
	#region DateNavigatorBase
	/// <summary>
	/// The calendar control the date navigators are built on.
	/// </summary>
	public abstract class DateNavigatorBase : CalendarControl {
		/// <summary>Keeps the navigator and its scheduler in step (the dates that hold appointments...).</summary>
		public DevExpress.PeldaTia.Native.DateNavigatorControllerBase Controller { get { return ControllerCore; } }
		protected abstract DevExpress.PeldaTia.Native.DateNavigatorControllerBase ControllerCore { get; }
	}
	#endregion
}
