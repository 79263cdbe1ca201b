using System;
namespace DevExpress.PeldaTia {
	/// <summary>
	/// What a point of the scheduler control is over; flags, so that a hit-info chain can be searched for several kinds at
	/// once. The layout elements (cells, headers, the selection bar's cells) are the bits of
	/// SchedulerHitInfo.FindFirstLayoutHitInfo's mask 0x18101E.
	/// </summary>
	[Flags]
	public enum SchedulerHitTest {
		None = 0, Undefined = 0x1,
		Cell = 0x2, AllDayArea = 0x4, HeaderCell = 0x8, ResourceHeader = 0x10,
		AppointmentContent = 0x20, AppointmentStatus = 0x40, AgendaViewAppointment = 0x80, ContextItem = 0x100,
		DalratraBarsToolbarButton = 0x200, GroupSeparator = 0x400, HeaderTab = 0x800,
		SelectionBarCell = 0x1000,
		HeaderTabArea = 0x2000, HeaderTabCloseButton = 0x4000, ResourceGroup = 0x8000, ScrollContainerMoreButton = 0x10000, SelectionBar = 0x20000, TabAreaSeparator = 0x40000,
		DayOfWeek = 0x80000, YearViewMonthHeader = 0x100000,
		TimeIndicator = 0x200000, UpperLeftCorner = 0x400000, MoreButton = 0x800000, NavigationButton = 0x1000000
	}
	public enum SchedulerMenuItemId { None, Custom, AgendaView, ViewYear, NavigateScrollMoreButton, SplitAppointment }
	public enum SchedulerCommandId { None, AgendaViewMoveNextInterval, AgendaViewMovePrevInterval, AgendaViewSelectNextAppointment, AgendaViewSelectPrevAppointment, CloseResourceTab, CollapseResource, DecrementResourcePerPageCount, ExpandResource, GotoToday, IncrementResourcePerPageCount, MoreResourcesMenu, MoveFocusNext, MoveFocusPrev, NavigateFirstResource, NavigateLastResource, NavigateNextResource, NavigatePrevResource, NavigateResourcePageBackward, NavigateResourcePageForward, NavigateViewBackward, NavigateViewForward, ScrollHorizontallyByPhysicalOffset, ScrollVerticallyByPhysicalOffset, SelectNextAppointment, SelectPrevAppointment, ShowCategoryResourceSelector, SplitAppointment, SwitchActiveTab, YearViewExtendMoveDown, YearViewExtendMoveNextDay, YearViewExtendMovePrevDay, YearViewExtendMoveUp, YearViewMoveDown, YearViewMoveNextDay, YearViewMovePrevDay, YearViewMoveUp }
	public enum SchedulerViewType { Day, WorkWeek, Week, Month, Timeline, FullWeek, Gantt, Agenda, Year }
	public enum SchedulerGroupType { None, Date, Resource }
	/// <summary>Where an appointment's status is shown.</summary>
	public enum AppointmentStatusDisplayType { Never, None, Bounds, Fill, Appointment }
	public enum AppointmentSnapToCellsMode { Auto, Always, Never }
	public enum AppointmentTimeDisplayType { Auto, Full, Text }
	public enum TimeIndicatorVisibility { Never, Always, TodayView }
	/// <summary>When the control marks the current time (OptionsBehavior.ShowCurrentTime).</summary>
	public enum CurrentTimeVisibility { Auto, Always, Never }
	public enum PercentCompleteDisplayType { Bar, Both }
	[Flags]
	public enum ChangeActions { None = 0, RecalcPreliminaryLayout = 1, ApplyResourceDisplayStyle = 2, Redraw = 4, Draw = 8, RaiseControlChanged = 16, DisableChangeStacks = 32, EnsureSelectionVisible = 64, ShowEditForm = 128, RaiseDragIsOverControlChanged = 256 }
}
namespace DevExpress.PeldaTia.Native {
	/// <summary>What changed in the control, so only that is laid out again.</summary>
	[Flags]
	public enum SchedulerControlChangeType { None = 0, OptionsView = 1, DayCount = 2, ResourceCategories = 4, AppointmentDisplaySelect = 8, AppointmentViewInfosCalculated = 16, ActiveView = 32, Repaint = 64, Bounds = 128, All = OptionsView | DayCount | ResourceCategories | AppointmentDisplaySelect | AppointmentViewInfosCalculated | ActiveView | Repaint | Bounds }
}
namespace DevExpress.PeldaTia {
	public enum AppointmentContinueArrowDisplayType { None, Never }
}
namespace DevExpress.PeldaTia.Localization {
	public enum AppointmentImageType { Custom }
}
namespace DevExpress.PeldaTia.Drawing {
	public enum ViewInfoItemAlignment { Left, Top, Right, Bottom }
}
namespace DevExpress.PeldaTia {
	/// <summary>
	/// How appointment layout runs: on the calling thread (Disabled, and the names the calculators
	/// use for it), on worker threads (Async and its names), or on worker threads with one update
	/// at the end; EnableSyncMode and DisableAsyncMode are the requests a drag makes to force it.
	/// </summary>
	public enum SchedulerAsyncMode {
		Disabled = 0, Sync = Disabled, Off = Disabled, Sequential = Disabled,
		Async = 1, Asynchronously = Async, Threaded = Async,
		AsyncWithOptimizedUpdate = 2, EnableSyncMode = 3, DisableAsyncMode = 4
	}
}
namespace DevExpress.PeldaTia {
	/// <summary>Draws an element the default way; a custom-draw handler may call it before or after its own drawing.</summary>
	public delegate void DefaultDrawDelegate();
}
namespace DevExpress.PeldaTia {
	/// <summary>Whether a resource category shows the appointments of all its resources or of the selected one only.</summary>
	public enum AppointmentDisplayMode { AllResources, SelectedResource }
}
