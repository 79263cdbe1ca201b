/*
 * Public event handler delegates and small enums used across the scheduler, plus an internal event
 * args class for resource button clicks that can be cancelled.
 */
#region Using Directives

using System;
using System.ComponentModel;
using DevExpress.Utils.Menu;
using DevExpress.PeldaTia.Commands;
using DevExpress.PeldaTia.Drawing;

#endregion

namespace DevExpress.PeldaTia {
	#region Delegates
	public delegate void SchedulerControlPaintEventHandler(object sender, SchedulerControlPaintEventArgs e);
	public delegate void InplaceEditorEventHandler(object sender, InplaceEditorEventArgs e);
	public delegate void RemindersFormEventHandler(object sender, RemindersFormEventArgs e);
	public delegate void PopupMenuShowingEventHandler(object sender, PopupMenuShowingEventArgs e);
	public delegate void QueryAppointmentTemplateEventHandler(object sender, QueryAppointmentTemplateEventArgs e);

	/// <summary>
	/// An internal handler whose first parameter is named button. Its args carry the resource that
	/// was clicked and the resource's category.
	/// </summary>
	internal delegate void SchedulerButtonClickEventHandler(object button, SchedulerButtonClickEventArgs args);
	#endregion
	#region SchedulerButtonClickEventArgs
	/// <summary>
	/// Derives from CancelEventArgs, so a handler can set Cancel. The resource and category are
	/// fixed in the constructor and exposed through get-only properties.
	/// </summary>
	internal class SchedulerButtonClickEventArgs : CancelEventArgs {
		/// <summary>
		/// The constructor is internal, so only this assembly can create these args.
		/// </summary>
		internal SchedulerButtonClickEventArgs(Resource resource, ResourceCategory category) {
			this.Resource = resource;
			this.ResourceCategory = category;
		}
		public Resource Resource { get; }
		public ResourceCategory ResourceCategory { get; }
	}
	#endregion

	#region StretchAppointmentsMode

	/// <summary>
	/// GrowOnly is 0, so it is the default.
	/// </summary>
	public enum StretchAppointmentsMode {
		GrowOnly,
		GrowAndShrink
	}
	#endregion
	#region SchedulerColor
	#endregion
	/// <summary>
	/// A view's status can be hidden, shown as a status line, or shown in time cells. None is the
	/// zero default.
	/// </summary>
	public enum SchedulerViewStatusDisplayType { None, StatusLine, TimeCell }

	#region ResourceDisplayStyle
	public enum ResourceDisplayStyle { Headers, Tabs }
	#endregion

	#region LayoutElementKind
	public enum LayoutElementKind { DateHeader, ResourceHeader, Cell, TimeRulerItem }
	#endregion

	#region TimeMarkerStyle
	/// <summary>
	/// A flags enum with no zero member: default(TimeMarkerStyle) is 0, which matches none of
	/// Default, Line or Appearance. For example, Line | Appearance is 2 + 4 = 6.
	/// </summary>
	[Flags]
	public enum TimeMarkerStyle {
		Default = 1,
		Line = 2,
		Appearance = 4
	}
	#endregion

	#region TimeCellHighlightMode
	/// <summary>
	/// None is declared last, with value 2, so the zero default is PastDays.
	/// </summary>
	public enum TimeCellHighlightMode { PastDays, OddWeeks, None }
	#endregion

	#region TimeRegionBrushType
	public enum TimeRegionBrushType { Solid, OutlinedDiamond, ForwardDiagonal, BackwardDiagonal }
	#endregion

	/// <summary>
	/// Marked obsolete and hidden from editor completion. Using it raises a compiler warning that
	/// points to PopupMenuShowingEventHandler.
	/// </summary>
	[Obsolete("You should use the 'PopupMenuShowingEventHandler' instead.")]
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public delegate void PreparePopupMenuEventHandler(object sender, PreparePopupMenuEventArgs e);
	/// <summary>
	/// Marked obsolete and hidden in the same way as PreparePopupMenuEventHandler, with the same
	/// warning message.
	/// </summary>
	[Obsolete("You should use the 'PopupMenuShowingEventHandler' instead.")]
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public delegate void PrepareContextMenuEventHandler(object sender, PrepareContextMenuEventArgs e);

	/// <summary>
	/// The behavior for a zoom gesture, either switching views or zooming. SwitchView is 0, so it
	/// is the default.
	/// </summary>
	public enum SchedulerZoomGestureBehavior {
		SwitchView,
		Zoom
	}
}
