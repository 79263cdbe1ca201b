using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Drawing;

namespace DevExpress.PeldaTia {
	#region SchedulerControl
	/// <summary>
	/// The scheduler control a form hosts: it shows the appointments and resources of its
	/// DataStorage in the active view, lays the view out when its size or data change, and paints it.
	/// </summary>
	[ToolboxItem(true)]
	public partial class SchedulerControl : Control, IInnerSchedulerControlOwner, DevExpress.PeldaTia.Commands.ISchedulerCommandTarget {
		readonly InnerSchedulerControl innerControl;
		readonly SchedulerViewRepository views = new SchedulerViewRepository();
		readonly SchedulerColorSchema baseColorScheme = new SchedulerColorSchema();
		bool layoutValid;
		public SchedulerControl() {
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
			innerControl = new DevExpress.PeldaTia.Native.WinFormsInnerSchedulerControl(this);
			innerControl.AddService(typeof(DevExpress.PeldaTia.Services.IFileOperationService), new DevExpress.PeldaTia.Services.Internal.FileOperationService(this));
			innerControl.AddService(typeof(DevExpress.PeldaTia.Services.ISchedulerPrintService), new DevExpress.PeldaTia.Services.Implementation.SchedulerPrintService(this));
			innerControl.AddService(typeof(DevExpress.PeldaTia.Services.ISchedulerStateService), new DevExpress.PeldaTia.Services.Implementation.WinSchedulerStateService(this));
			innerControl.AddService(typeof(DevExpress.PeldaTia.Services.IHeaderCaptionService), new DevExpress.PeldaTia.Services.Implementation.HeaderCaptionService());
			innerControl.AddService(typeof(DevExpress.PeldaTia.Services.IHeaderToolTipService), new DevExpress.PeldaTia.Services.Implementation.HeaderToolTipService());
			innerControl.AddService(typeof(DevExpress.Services.IMouseHandlerService), new DevExpress.PeldaTia.Services.Internal.MouseHandlerServiceEx(MouseHandler));
			innerControl.AddService(typeof(DevExpress.PeldaTia.Services.Internal.AppointmentRestrictionService), new DevExpress.PeldaTia.Services.Internal.WinFormsAppointmentRestrictionService(this));
			innerControl.AddService(typeof(DevExpress.PeldaTia.Services.Internal.IDragDropTestService), new DevExpress.PeldaTia.Services.Internal.Implementation.SchedulerDragDropTestService(this));
			innerControl.AddService(typeof(DevExpress.PeldaTia.Services.Internal.IAnimationService), new DevExpress.PeldaTia.Services.Internal.Implementation.AnimationService(this));
			views.CreateViews(innerControl);
			ResourceColorSchemas.AddRange(new[] {
				new SchedulerColorSchema(Color.FromArgb(255, 244, 188), Color.FromArgb(255, 255, 213)),
				new SchedulerColorSchema(Color.FromArgb(193, 244, 156), Color.FromArgb(230, 255, 213)),
				new SchedulerColorSchema(Color.FromArgb(244, 206, 147), Color.FromArgb(255, 237, 213)),
				new SchedulerColorSchema(Color.FromArgb(181, 167, 213), Color.FromArgb(234, 228, 255)),
			});
			innerControl.AddService(typeof(DevExpress.Services.IKeyboardHandlerService), new DevExpress.Services.Implementation.KeyboardHandlerService(KeyboardHandler));
		}
		[Browsable(false)]
		public InnerSchedulerControl InnerControl { get { return innerControl; } }
		/// <summary>The look and feel the control's painters ask skins with; skin lookups find the control through it.</summary>
		[Browsable(false)]
		public DevExpress.LookAndFeel.UserLookAndFeel LookAndFeel { get { return lookAndFeel ?? (lookAndFeel = new DevExpress.LookAndFeel.UserLookAndFeel(this)); } }
		DevExpress.LookAndFeel.UserLookAndFeel lookAndFeel;
		[Category("Scheduler"), DefaultValue(null)]
		public SchedulerDataStorage DataStorage {
			get { return innerControl.Storage as SchedulerDataStorage; }
			set {
				innerControl.Storage = value;
				ResourceCategoryController.DataStorage = value;
			}
		}
		[Browsable(false)]
		public DayView DayView { get { return views.DayView; } }
		[Browsable(false)]
		public WorkWeekView WorkWeekView { get { return views.WorkWeekView; } }
		[Browsable(false)]
		public FullWeekView FullWeekView { get { return views.FullWeekView; } }
		[Browsable(false)]
		public WeekView WeekView { get { return views.WeekView; } }
		[Browsable(false)]
		public MonthView MonthView { get { return views.MonthView; } }
		[Browsable(false)]
		public TimelineView TimelineView { get { return views.TimelineView; } }
		[Browsable(false)]
		public GanttView GanttView { get { return views.GanttView; } }
		[Browsable(false)]
		public YearView YearView { get { return views.YearView; } }
		[Browsable(false)]
		public SchedulerViewRepository Views { get { return views; } }
		[Browsable(false)]
		public SchedulerViewBase ActiveView { get { return views.First(v => v.Type == innerControl.ActiveViewType); } }
		[Category("Scheduler"), DefaultValue(SchedulerViewType.Day)]
		public SchedulerViewType ActiveViewType { get { return innerControl.ActiveViewType; } set { innerControl.ActiveViewType = value; } }
		[Category("Scheduler"), DefaultValue(SchedulerGroupType.None)]
		public SchedulerGroupType GroupType { get { return innerControl.GroupType; } set { innerControl.GroupType = value; } }
		[Category("Scheduler")]
		public DateTime Start { get { return innerControl.Start; } set { innerControl.Start = value; } }
		[Category("Scheduler")]
		public DayOfWeek FirstDayOfWeek { get { return innerControl.FirstDayOfWeek; } set { innerControl.FirstDayOfWeek = value; } }
		[Browsable(false)]
		public WorkDaysCollection WorkDays { get { return innerControl.WorkDays; } }
		[Browsable(false)]
		public TimeZoneHelper TimeZoneHelper { get { return innerControl.TimeZoneHelper; } }
		[Browsable(false)]
		public SchedulerColorSchema BaseColorScheme { get { return baseColorScheme; } }
		[Browsable(false)]
		public CultureInfo Culture { get { return CultureInfo.CurrentCulture; } }
		[Browsable(false)]
		public bool IsRightToLeft { get { return RightToLeft == RightToLeft.Yes; } }
		/// <summary>The bounds the active view is laid out in: the client area under the date navigation bar.</summary>
		[Browsable(false)]
		public Rectangle ViewBounds { get { return dateNavigationBarViewInfo == null ? ClientRectangle : dateNavigationBarLayoutCalculator.ExcludeBoundsFromClientBounds(ClientRectangle, dateNavigationBarViewInfo); } }
		/// <summary>The colour schemas the resources are painted with (the inner control's); a change of them lays the control out again.</summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public SchedulerColorSchemaCollection ResourceColorSchemas { get { return ((DevExpress.PeldaTia.Native.WinFormsInnerSchedulerControl)innerControl).ResourceColorSchemas; } }
		/// <summary>The resource colour schemas repeat once every resource has had one.</summary>
		public SchedulerColorSchema GetResourceColorSchema(int visibleResourceIndex) {
			return GetResourceColorSchema(Color.Empty, visibleResourceIndex);
		}
		/// <summary>Ungrouped, the base schema; else the schema made from the resource's colour where it has one, or the next of ResourceColorSchemas.</summary>
		internal SchedulerColorSchema GetResourceColorSchema(Color resourceColor, int visibleResourceIndex) {
			if (visibleResourceIndex < 0 || GroupType != SchedulerGroupType.Resource)
				return baseColorScheme;
			return ResourceColorSchemas.GetSchema(resourceColor, visibleResourceIndex);
		}
		public void BeginUpdate() {
			innerControl.BeginUpdate();
		}
		public void EndUpdate() {
			innerControl.EndUpdate();
		}
		/// <summary>Lays the active view out now if its layout is out of date.</summary>
		public void RefreshLayout() {
			if (layoutValid)
				return;
			UpdateActiveViewControls();
			CalcDateNavigationBarLayout();
			ActiveView.ViewInfo.CalcLayout(ViewBounds);
			layoutValid = true;
			innerControl.OnViewInfoCalculated();
		}
		void IInnerSchedulerControlOwner.OnInnerControlChanged() {
			UpdateActiveViewControls();
			layoutValid = false;
			Invalidate();
		}
		/// <summary>A service of the control (commands, selection...), held by the inner control.</summary>
		public T GetService<T>() where T : class {
			return innerControl.GetService<T>();
		}
		public new object GetService(Type serviceType) {
			return innerControl.GetService(serviceType);
		}
		/// <summary>Whether the form that holds the control is the active one (pop-up hints show only then).</summary>
		internal bool IsOwnerFormActive() {
			Form form = FindForm();
			return form != null && Form.ActiveForm == form;
		}
		/// <summary>Runs the control's dialog-key handling (Tab moves the focus), as the focus commands need.</summary>
		internal bool ProcessDialogKeyInternal(Keys keyData) {
			return ProcessDialogKey(keyData);
		}
		/// <summary>A new size reaches the change manager as a change of the control's bounds.</summary>
		protected override void OnSizeChanged(EventArgs e) {
			layoutValid = false;
			if (innerControl != null)
				innerControl.ApplyChangesCore(DevExpress.PeldaTia.Native.SchedulerControlChangeType.Bounds, DevExpress.PeldaTia.Internal.ChangeActionsCalculator.CalculateChangeActions(DevExpress.PeldaTia.Native.SchedulerControlChangeType.Bounds));
			base.OnSizeChanged(e);
		}
		protected override void OnFontChanged(EventArgs e) {
			layoutValid = false;
			base.OnFontChanged(e);
		}
		/// <summary>Paints the control through its animation manager (the active view, or a frame of a running change).</summary>
		protected override void OnPaint(PaintEventArgs e) {
			base.OnPaint(e);
			RefreshLayout();
			using (GraphicsCache cache = new GraphicsCache(e)) {
				if (AnimationManager.Paint(cache))
					return;
			}
			PaintCore(e);
		}
		/// <summary>Paints the active view as it is laid out now.</summary>
		protected internal void PaintCore(PaintEventArgs e) {
			using (GraphicsCache cache = new GraphicsCache(e)) {
				cache.FillRectangle(SystemColors.Window, ClientRectangle);
				ActiveView.ViewInfo.Paint(cache);
				PaintDateNavigationBar(cache);
			}
		}
		protected override void Dispose(bool disposing) {
			if (disposing) {
				DateNavigationBar = null;
				innerControl.Dispose();
				DisposePaintStyles();
				DisposeAnimationManager();
			}
			base.Dispose(disposing);
		}
	}
	#endregion
	#region SchedulerViewBase
	/// <summary>A view of the control: its inner logic, its layout (ViewInfo) and its appearance.</summary>
	public abstract partial class SchedulerViewBase : IInnerSchedulerViewOwner {
		SchedulerViewInfoBase viewInfo;
		BaseViewAppearance appearance;
		protected SchedulerViewBase(SchedulerControl control) {
			Control = control;
			InnerView = CreateInnerView();
		}
		[Browsable(false)]
		public SchedulerControl Control { get; private set; }
		[Browsable(false)]
		public InnerSchedulerViewBase InnerView { get; private set; }
		/// <summary>Whether the control can show this view; a disabled view cannot be made the active one.</summary>
		public virtual bool Enabled { get { return InnerView.Enabled; } set { InnerView.Enabled = value; } }
		/// <summary>The colour schema of the resource shown at the given visible index.</summary>
		public SchedulerColorSchema GetResourceColorSchema(Resource resource, int visibleResourceIndex) {
			return Control.GetResourceColorSchema(resource.Color, visibleResourceIndex);
		}
		readonly Dictionary<object, Color> resourceColors = new Dictionary<object, Color>();
		/// <summary>Keeps the cell colour the layout gave a resource, for painters that colour its items.</summary>
		public void CacheResourceColor(object resourceId, Color color) {
			resourceColors[resourceId ?? DBNull.Value] = color;
		}
		/// <summary>The colour cached for the resource, or Color.Empty.</summary>
		public Color GetResourceColor(object resourceId) {
			Color color;
			return resourceColors.TryGetValue(resourceId ?? DBNull.Value, out color) ? color : Color.Empty;
		}
		/// <summary>Repaints the given client area of the control.</summary>
		public virtual void Invalidate(Rectangle bounds) {
			Control.Invalidate(bounds);
		}
		InnerSchedulerControl IInnerSchedulerViewOwner.InnerControl { get { return Control.InnerControl; } }
		public abstract SchedulerViewType Type { get; }
		[Browsable(false)]
		public SchedulerViewInfoBase ViewInfo {
			get {
				if (viewInfo == null)
					viewInfo = CreateViewInfoCore();
				return viewInfo;
			}
		}
		[Category("Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public BaseViewAppearance Appearance {
			get {
				if (appearance == null)
					appearance = CreateAppearance();
				return appearance;
			}
		}
		[Browsable(false)]
		public ResourceBaseCollection FilteredResources { get { return InnerView.FilteredResources; } }
		/// <summary>The resources whose appointments the view shows: the page of filtered ones from the first visible one (all when ResourcesPerPage is 0).</summary>
		[Browsable(false)]
		public ResourceBaseCollection VisibleResources {
			get {
				List<Resource> resources = FilteredResources.ToList();
				return new ResourceBaseCollection(resources.Skip(ActualFirstVisibleResourceIndex).Take(ResourcesPerPage > 0 ? ResourcesPerPage : resources.Count));
			}
		}
		/// <summary>The days the view shows, as intervals (the year view: its months).</summary>
		public virtual TimeIntervalCollection GetVisibleIntervals() {
			TimeIntervalCollection result = new TimeIntervalCollection();
			foreach (TimeInterval day in InnerView.GetVisibleDays())
				result.Add(day);
			return result;
		}
		/// <summary>
		/// The resources the view lays out: when grouped by resource, a page of ResourcesPerPage
		/// filtered ones (all when 0) from the first visible one; else one column of any resource.
		/// </summary>
		public List<Resource> GetVisibleResources() {
			if (Control.GroupType == SchedulerGroupType.Resource) {
				List<Resource> resources = FilteredResources.ToList();
				if (resources.Count > 0)
					return resources.Skip(ActualFirstVisibleResourceIndex).Take(ResourcesPerPage > 0 ? ResourcesPerPage : resources.Count).ToList();
			}
			return new List<Resource> { DevExpress.PeldaTia.Internal.Implementations.ResourceBase.Empty };
		}
		/// <summary>What the client point hits in the view, laid out first if need be (see SchedulerViewInfoBase.CalcHitInfo).</summary>
		public SchedulerHitInfo CalcHitInfo(Point pt, bool layoutOnly) {
			if (Control.ActiveView == this)
				Control.RefreshLayout();
			return ViewInfo.CalcHitInfo(pt, layoutOnly);
		}
		protected internal abstract InnerSchedulerViewBase CreateInnerView();
		protected internal abstract SchedulerViewInfoBase CreateViewInfoCore();
		protected internal abstract BaseViewAppearance CreateAppearance();
		/// <summary>The painter of the view in the given paint style.</summary>
		protected internal abstract DevExpress.PeldaTia.Drawing.ViewPainter CreatePainter(SchedulerPaintStyle paintStyle);
		/// <summary>Lets the view prepare for the changes the control is about to apply; the base does nothing.</summary>
		protected internal virtual void BeforeApplyChanges(List<DevExpress.PeldaTia.Native.SchedulerControlChangeType> changeTypes) {
		}
		protected internal virtual bool SupportHighlightTodayDate { get { return true; } }
		protected internal virtual bool CanUseResourceColorForHighlightTodayDate { get { return true; } }
		protected internal virtual Rectangle GetHighlightTodayDateClipBounds(BorderObjectViewInfo cell) {
			return cell.Bounds;
		}
	}
	#endregion
	#region DayView
	/// <summary>Shows one or more days as columns of time cells.</summary>
	public partial class DayView : SchedulerViewBase {
		public DayView(SchedulerControl control) : base(control) {
		}
		public override SchedulerViewType Type { get { return SchedulerViewType.Day; } }
		public new InnerDayView InnerView { get { return (InnerDayView)base.InnerView; } }
		public new DayViewAppearance Appearance { get { return (DayViewAppearance)base.Appearance; } }
		public new DayViewAppointmentDisplayOptionsEx AppointmentDisplayOptions { get { return (DayViewAppointmentDisplayOptionsEx)base.AppointmentDisplayOptions; } }
		[DefaultValue(1)]
		public int DayCount { get { return InnerView.DayCount; } set { InnerView.DayCount = value; } }
		public TimeSpan TimeScale { get { return InnerView.TimeScale; } set { InnerView.TimeScale = value; } }
		public TimeOfDayInterval VisibleTime { get { return InnerView.VisibleTime; } set { InnerView.VisibleTime = value; } }
		public TimeOfDayInterval WorkTime { get { return InnerView.WorkTime; } set { InnerView.WorkTime = value; } }
		public TimeSpan TopRowTime { get { return InnerView.TopRowTime; } set { InnerView.TopRowTime = value; } }
		/// <summary>Whether the rows scroll with an animation; the control shows each new position at once.</summary>
		[DefaultValue(false)]
		public bool AllowScrollAnimation { get; set; }
		/// <summary>Whether the next change of TopRowTime is to be animated (only where AllowScrollAnimation is set).</summary>
		[Browsable(false)]
		public bool ShouldAnimatePosition { get; set; }
		[DefaultValue(true)]
		public bool ShowAllDayArea { get; set; } = true;
		/// <summary>When the line marking the current time shows, and whether over the appointments.</summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public TimeIndicatorDisplayOptions TimeIndicatorDisplayOptions { get; } = new TimeIndicatorDisplayOptions();
		protected internal override InnerSchedulerViewBase CreateInnerView() {
			return new DevExpress.PeldaTia.Native.WinInnerDayView(this, new DevExpress.PeldaTia.Native.DayViewProperties());
		}
		protected internal override DevExpress.PeldaTia.Drawing.ViewPainter CreatePainter(SchedulerPaintStyle paintStyle) {
			return paintStyle.CreateDayViewPainter(Control.IsRightToLeft);
		}
		protected internal override SchedulerViewInfoBase CreateViewInfoCore() {
			return new DayViewInfo(this);
		}
		protected internal override SetSelectionCommand CreateSetSelectionCommand(InnerSchedulerControl control, TimeInterval interval, Resource resource) {
			return new DevExpress.PeldaTia.Commands.DayViewSetSelectionWinCommand(control, interval, resource);
		}
		protected internal override DevExpress.PeldaTia.Commands.NavigateMoreButtonWinCommand CreateNavigateMoreButtonCommand(TimeInterval interval, Resource resource, DateTime viewStart) {
			return new DevExpress.PeldaTia.Commands.NavigateMoreButtonDayViewWinCommand(Control, interval, resource, viewStart);
		}
		protected internal override BaseViewAppearance CreateAppearance() {
			return new DayViewAppearance();
		}
		protected internal override AppointmentDisplayOptions CreateAppointmentDisplayOptionsCore() {
			return new DayViewAppointmentDisplayOptionsEx();
		}
	}
	#endregion
	#region WorkWeekView
	/// <summary>Shows the work days of the week that holds the control's start date, as day columns.</summary>
	public class WorkWeekView : DayView {
		public WorkWeekView(SchedulerControl control) : base(control) {
		}
		public override SchedulerViewType Type { get { return SchedulerViewType.WorkWeek; } }
		public new WorkWeekViewAppearance Appearance { get { return (WorkWeekViewAppearance)base.Appearance; } }
		protected internal override InnerSchedulerViewBase CreateInnerView() {
			return new DevExpress.PeldaTia.Native.WinInnerWorkWeekView(this, new DevExpress.PeldaTia.Native.WorkWeekViewProperties());
		}
		protected internal override DevExpress.PeldaTia.Drawing.ViewPainter CreatePainter(SchedulerPaintStyle paintStyle) {
			return paintStyle.CreateWorkWeekViewPainter(Control.IsRightToLeft);
		}
		protected internal override BaseViewAppearance CreateAppearance() {
			return new WorkWeekViewAppearance();
		}
	}
	#endregion
}
