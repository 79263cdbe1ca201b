using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Internal;
using DevExpress.PeldaTia.Native;
namespace DevExpress.PeldaTia {
	#region SchedulerViewBase
	/// <summary>
	/// The settings every view shares and the points where a view differs: its menu entry, its
	/// display options and HTML templates, the controls it hosts while active, and how it scrolls.
	/// </summary>
	public abstract partial class SchedulerViewBase {
		string menuCaption;
		AppointmentDisplayOptions appointmentDisplayOptions;
		ViewBaseHtmlTemplates htmlTemplates;
		ViewFactoryHelper factoryHelper;
		SchedulerViewStatusDisplayType statusDisplayType = SchedulerViewStatusDisplayType.StatusLine;
		[Browsable(false)]
		public virtual SchedulerMenuItemId MenuItemId { get { return SchedulerMenuItemId.None; } }
		/// <summary>The caption of the view's menu item; the view type's name until one is set.</summary>
		public virtual string MenuCaption { get { return menuCaption ?? Type.ToString(); } set { menuCaption = value; } }
		/// <summary>The name accessibility clients are told the view by; none until one is set.</summary>
		[DefaultValue(null)]
		public string DisplayName { get; set; }
		[DefaultValue(0)]
		public virtual int GroupSeparatorWidth { get; set; }
		/// <summary>How many resources the view shows at once when grouped by resource; 0 shows them all.</summary>
		[DefaultValue(0)]
		public int ResourcesPerPage { get { return InnerView.ResourcesPerPage; } set { InnerView.ResourcesPerPage = value; } }
		/// <summary>When the buttons to a resource's previous and next appointments show at the view's edges.</summary>
		[DefaultValue(NavigationButtonVisibility.Auto)]
		public NavigationButtonVisibility NavigationButtonVisibility { get { return InnerView.NavigationButtonVisibility; } set { InnerView.NavigationButtonVisibility = value; } }
		/// <summary>The index, among the filtered resources, of the first one shown when grouped by resource.</summary>
		[Browsable(false), DefaultValue(0)]
		public int FirstVisibleResourceIndex { get { return InnerView.FirstVisibleResourceIndex; } set { InnerView.FirstVisibleResourceIndex = value; } }
		[DefaultValue(true)]
		public bool ShowMoreButtons { get; set; } = true;
		/// <summary>Set while something else (an animation) paints the view's appointments; the painter then leaves them out.</summary>
		[Browsable(false)]
		public bool SuppressDrawAppointments { get; set; }
		/// <summary>Set while something else paints over the view; the painter then leaves out its navigation and more buttons.</summary>
		[Browsable(false)]
		public bool SuppressDrawNavigationButtons { get; set; }
		/// <summary>Whether the view draws its buttons on an adorner layer above the view, and so only while that layer renders.</summary>
		protected internal virtual bool SupportsAdornerLayerRender { get { return false; } }
		/// <summary>Set while the adorner layer above the view renders.</summary>
		protected internal bool InAdornerLayerRendering { get; set; }
		[DefaultValue(true)]
		public virtual bool DateTimeScrollbarVisible { get; set; } = true;
		public virtual SchedulerViewStatusDisplayType StatusDisplayType { get { return statusDisplayType; } set { statusDisplayType = value; } }
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public AppointmentDisplayOptions AppointmentDisplayOptions {
			get {
				if (appointmentDisplayOptions == null) {
					appointmentDisplayOptions = CreateAppointmentDisplayOptionsCore();
					appointmentDisplayOptions.Changed += (sender, e) => Control.InnerControl.RaiseChanged();
				}
				return appointmentDisplayOptions;
			}
		}
		[Browsable(false)]
		protected internal ViewBaseHtmlTemplates HtmlTemplatesBase {
			get {
				if (htmlTemplates == null)
					htmlTemplates = CreateHtmlTemplates();
				return htmlTemplates;
			}
		}
		/// <summary>The grouping the view lays out by; the control's unless the view cannot group.</summary>
		protected internal virtual SchedulerGroupType ActualGroupType { get { return Control.GroupType; } }
		/// <summary>Whether the view shows itself through child controls it hosts while it is active.</summary>
		internal virtual bool IsControlContainer { get { return false; } }
		/// <summary>Raised when a handled part of the view is drawn, with the area it covers.</summary>
		public event EventHandler<CustomDrawObjectEventArgs> CustomDraw;
		/// <summary>Creates the child controls the view shows itself through, as it becomes active.</summary>
		public virtual void InitializeViewControls() {
		}
		/// <summary>Removes the child controls the view hosted, as another view becomes active.</summary>
		public virtual void DisposeViewControls() {
		}
		protected internal virtual bool ChangeDateTimeScrollBarOrientationIfNeeded(DateTimeScrollBar scrollBar) {
			return false;
		}
		protected internal virtual bool ChangeResourceScrollBarOrientationIfNeeded(ResourceNavigator navigator) {
			return false;
		}
		protected internal virtual BaseViewAppearance CreateFrozenAppearance() {
			return CreateAppearance();
		}
		protected internal virtual ViewDateTimeScrollController CreateDateTimeScrollController() {
			return new ViewDateTimeScrollController(this);
		}
		/// <summary>What the view lays itself out with; views that lay out by themselves have none.</summary>
		protected internal virtual ViewFactoryHelper CreateFactoryHelper() {
			return null;
		}
		internal ViewFactoryHelper FactoryHelper {
			get {
				if (factoryHelper == null)
					factoryHelper = CreateFactoryHelper();
				return factoryHelper;
			}
		}
		/// <summary>The index of the first resource the view lays out (see GetVisibleResources).</summary>
		protected internal virtual int ActualFirstVisibleResourceIndex {
			get {
				if (Control.GroupType != SchedulerGroupType.Resource)
					return 0;
				int count = FilteredResources.Count;
				return Math.Max(0, Math.Min(FirstVisibleResourceIndex, count - InnerView.ActualResourcesPerPage));
			}
		}
		protected internal virtual void InitializeViewInfo(SchedulerViewInfoBase viewInfo) {
		}
		/// <summary>The command that selects cells of this view.</summary>
		protected internal virtual SetSelectionCommand CreateSetSelectionCommand(InnerSchedulerControl control, TimeInterval interval, Resource resource) {
			return new SetSelectionCommand(control, interval, resource);
		}
		protected internal virtual double ConstrainScrollValue(double value) {
			return value;
		}
		protected internal virtual double GetScrollValue() {
			return 0;
		}
		protected virtual ViewBaseHtmlTemplates CreateHtmlTemplates() {
			return null;
		}
		protected internal virtual AppointmentDisplayOptions CreateAppointmentDisplayOptionsCore() {
			return new AppointmentDisplayOptions();
		}
		protected internal virtual bool GetAllowHtmlText() {
			return false;
		}
		protected internal virtual Point PointToScreen(Point point) {
			return Control.PointToScreen(point);
		}
		/// <summary>The intervals the view shows (days, or a timeline's cells), in order.</summary>
		[Browsable(false)]
		public TimeIntervalCollection InnerVisibleIntervals { get { return InnerView.InnerVisibleIntervals; } }
		/// <summary>The appointments that meet the visible days, in start order (longer first for equal starts).</summary>
		public AppointmentBaseCollection GetAppointments() {
			AppointmentBaseCollection appointments = Control.InnerControl.GetAppointments(InnerView.GetVisibleInterval());
			AppointmentBaseCollection result = new AppointmentBaseCollection();
			foreach (Appointment appointment in appointments.Cast<Appointment>().OrderBy(a => a.Start).ThenByDescending(a => a.End))
				result.Add(appointment);
			return result;
		}
		/// <summary>Whether text rows cut by the bottom of their area are drawn.</summary>
		protected internal virtual bool GetAllowPartiallyVisibleTextRows() {
			return false;
		}
		/// <summary>Drops the layout, to be made anew when next asked for.</summary>
		internal void ResetViewInfo() {
			if (viewInfo == null)
				return;
			viewInfo.Dispose();
			viewInfo = null;
		}
		protected internal void RaiseCustomDraw(object sender, CustomDrawObjectEventArgs e) {
			if (CustomDraw != null)
				CustomDraw(sender, e);
		}
	}
	#endregion
	#region ViewDateTimeScrollController
	/// <summary>Moves a view's dates as its date-time scroll bar is scrolled.</summary>
	public class ViewDateTimeScrollController {
		public ViewDateTimeScrollController(SchedulerViewBase view) {
			View = view;
		}
		public SchedulerViewBase View { get; private set; }
	}
	/// <summary>The year view's: it has no continuous scroll position (see YearView.GetScrollValue).</summary>
	public class YearViewDateTimeScrollController : ViewDateTimeScrollController {
		public YearViewDateTimeScrollController(SchedulerViewBase view) : base(view) {
		}
	}
	#endregion
	#region ResourceNavigator
	/// <summary>
	/// The control's resource scroll bar and its buttons, shown while the active view groups by
	/// resource (the panel containers place it); its scroll bar scrolls the active view's
	/// resources through the view's ResourceScrollController.
	/// </summary>
	public class ResourceNavigator {
		readonly SchedulerControl control;
		SchedulerResourceNavigator navigatorControl;
		public ResourceNavigator(SchedulerControl control) {
			this.control = control;
		}
		/// <summary>The navigator control, made and added to the scheduler on first use.</summary>
		[Browsable(false)]
		public SchedulerResourceNavigator NavigatorControl {
			get {
				if (navigatorControl == null) {
					navigatorControl = new SchedulerResourceNavigator();
					navigatorControl.ScrollBar.ValueChanged += (sender, e) => control.ActiveView.ResourceScrollController.ResourceNavigatorScrollValueChanged(this);
				}
				return navigatorControl;
			}
		}
		[Browsable(false)]
		public bool Visible { get { return control.ActiveView.ActualGroupType == SchedulerGroupType.Resource; } }
		/// <summary>Whether the navigator runs downwards, beside resources listed one under another.</summary>
		[DefaultValue(false)]
		public bool Vertical { get; set; }
		/// <summary>Shows or hides the navigator for the active view and gives its scroll bar the view's range and position.</summary>
		internal void Update() {
			if (navigatorControl == null && !Visible)
				return;
			NavigatorControl.Visible = Visible;
			if (Visible)
				control.ActiveView.ResourceScrollController.UpdateResourceNavigator(this);
		}
	}
	#endregion
}
namespace DevExpress.PeldaTia.Native {
	#region DateTimeScrollBar
	/// <summary>The control's scroll bar that moves the visible dates.</summary>
	public class DateTimeScrollBar {
		/// <summary>How wide the bar stands beside the view; 0 while the control shows none.</summary>
		public int Width { get; set; }
	}
	#endregion
}
