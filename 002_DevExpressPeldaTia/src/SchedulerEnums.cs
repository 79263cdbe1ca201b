using System;
namespace DevExpress.PeldaTia {
	/// <summary>What a point of the scheduler control is over.</summary>
	public enum SchedulerHitTest { None, Undefined, AppointmentContent, AppointmentStatus, AgendaViewAppointment, ContextItem, DalratraBarsToolbarButton, DayOfWeek, GroupSeparator, HeaderCell, HeaderTab, HeaderTabArea, HeaderTabCloseButton, ResourceGroup, ScrollContainerMoreButton, SelectionBar, SelectionBarCell, TabAreaSeparator, TimeIndicator, UpperLeftCorner, YearViewMonthHeader }
	public enum SchedulerMenuItemId { None, Custom, AgendaView, ViewYear, NavigateScrollMoreButton }
	public enum SchedulerCommandId { None, AgendaViewMoveNextInterval, AgendaViewMovePrevInterval, AgendaViewSelectNextAppointment, AgendaViewSelectPrevAppointment, CloseResourceTab, CollapseResource, DecrementResourcePerPageCount, ExpandResource, GotoToday, IncrementResourcePerPageCount, MoreResourcesMenu, MoveFocusNext, MoveFocusPrev, NavigateFirstResource, NavigateLastResource, NavigateNextResource, NavigatePrevResource, NavigateResourcePageBackward, NavigateResourcePageForward, NavigateViewBackward, NavigateViewForward, ScrollHorizontallyByPhysicalOffset, ScrollVerticallyByPhysicalOffset, SelectNextAppointment, SelectPrevAppointment, ShowCategoryResourceSelector, SplitAppointment, SwitchActiveTab, YearViewExtendMoveDown, YearViewExtendMoveNextDay, YearViewExtendMovePrevDay, YearViewExtendMoveUp, YearViewMoveDown, YearViewMoveNextDay, YearViewMovePrevDay, YearViewMoveUp }
	public enum SchedulerViewType { Day, WorkWeek, Week, Month, Timeline, FullWeek, Gantt, Agenda, Year }
	public enum SchedulerGroupType { None, Date, Resource }
	/// <summary>Where an appointment's status is shown.</summary>
	public enum AppointmentStatusDisplayType { Never, None, Bounds, Fill, Appointment }
	public enum AppointmentSnapToCellsMode { Auto, Always, Never }
	public enum AppointmentTimeDisplayType { Auto, Full, Text }
	public enum TimeIndicatorVisibility { Never, Always, TodayView }
	public enum ItemHorizontalAlignment { Center }
	public enum ItemVerticalAlignment { Center }
	public enum PercentCompleteDisplayType { Bar, Both }
	[Flags]
	public enum ChangeActions { None = 0, RecalcPreliminaryLayout = 1, ApplyResourceDisplayStyle = 2 }
}
namespace DevExpress.PeldaTia.Native {
	/// <summary>What changed in the control, so only that is laid out again.</summary>
	[Flags]
	public enum SchedulerControlChangeType { None = 0, OptionsView = 1, DayCount = 2, ResourceCategories = 4, AppointmentDisplaySelect = 8, AppointmentViewInfosCalculated = 16, All = OptionsView | DayCount | ResourceCategories | AppointmentDisplaySelect | AppointmentViewInfosCalculated }
}
namespace DevExpress.PeldaTia.Localization {
	public enum AppointmentContinueArrowDisplayType { None, Never }
	public enum AppointmentImageType { Custom }
}
namespace DevExpress.PeldaTia.Drawing {
	public enum ViewInfoItemAlignment { Left }
}
