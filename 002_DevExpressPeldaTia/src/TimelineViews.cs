using System;
using System.ComponentModel;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Native;

namespace DevExpress.PeldaTia {
	#region TimelineView
	/// <summary>
	/// Shows time along a horizontal axis: header rows for the enabled time scales over a row of
	/// cells of the finest one, per resource when grouped by resource, with appointments drawn
	/// across the cells they cover.
	/// </summary>
	public partial class TimelineView : SchedulerViewBase {
		public TimeIndicatorDisplayOptions TimeIndicatorDisplayOptions { get; } = new TimeIndicatorDisplayOptions();
		public TimelineView(SchedulerControl control) : base(control) {
		}
		public override SchedulerViewType Type { get { return SchedulerViewType.Timeline; } }
		public new InnerTimelineView InnerView { get { return (InnerTimelineView)base.InnerView; } }
		public new TimelineViewAppearance Appearance { get { return (TimelineViewAppearance)base.Appearance; } }
		public new TimelineViewAppointmentDisplayOptions AppointmentDisplayOptions { get { return (TimelineViewAppointmentDisplayOptions)base.AppointmentDisplayOptions; } }
		[Browsable(false)]
		public new TimelineViewInfo ViewInfo { get { return (TimelineViewInfo)base.ViewInfo; } }
		/// <summary>Whether the rows show scroll bars of their own, to reach the appointments that do not fit.</summary>
		[Browsable(false)]
		public bool TimelineScrollBarVisible { get { return ViewInfo != null && ViewInfo.ShouldShowContainerScrollBar(); } }
		/// <summary>The time scales; enabled ones make the header levels, the finest enabled one the cells.</summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public TimeScaleCollection Scales { get { return InnerView.Scales; } }
		[Browsable(false)]
		public TimeScaleCollection ActualScales { get { return InnerView.ActualScales; } }
		public TimeOfDayInterval WorkTime { get { return InnerView.WorkTime; } set { InnerView.WorkTime = value; } }
		SelectionBarOptions selectionBar;
		/// <summary>The selection bar under the time scale headers.</summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public SelectionBarOptions SelectionBar {
			get {
				if (selectionBar == null) {
					selectionBar = new SelectionBarOptions();
					selectionBar.Changed += (sender, e) => Control.InnerControl.RaiseChanged();
				}
				return selectionBar;
			}
		}
		protected internal override ViewFactoryHelper CreateFactoryHelper() {
			return new TimelineViewFactoryHelper();
		}
		protected internal override InnerSchedulerViewBase CreateInnerView() {
			return new WinInnerTimelineView(this, new TimelineViewProperties());
		}
		protected internal override DevExpress.PeldaTia.Drawing.ViewPainter CreatePainter(SchedulerPaintStyle paintStyle) {
			return paintStyle.CreateTimelineViewPainter(Control.IsRightToLeft);
		}
		protected internal override SchedulerViewInfoBase CreateViewInfoCore() {
			return new TimelineViewInfo(this);
		}
		protected override DevExpress.PeldaTia.Internal.LayoutContextBase CreateLayoutContext() {
			return new DevExpress.PeldaTia.Internal.TimelineViewLayoutContext(this);
		}
		protected internal override SetSelectionCommand CreateSetSelectionCommand(InnerSchedulerControl control, TimeInterval interval, Resource resource) {
			return new DevExpress.PeldaTia.Commands.TimelineViewSetSelectionWinCommand(control, interval, resource);
		}
		protected internal override BaseViewAppearance CreateAppearance() {
			return new TimelineViewAppearance();
		}
		protected internal override AppointmentDisplayOptions CreateAppointmentDisplayOptionsCore() {
			return new TimelineViewAppointmentDisplayOptionsEx();
		}
	}
	#endregion
	#region GanttView
	/// <summary>A timeline of the control's own (not a task Gantt chart) whose appointments are joined by their dependencies.</summary>
	public class GanttView : TimelineView {
		public GanttView(SchedulerControl control) : base(control) {
		}
		public override SchedulerViewType Type { get { return SchedulerViewType.Gantt; } }
		public new GanttViewAppearance Appearance { get { return (GanttViewAppearance)base.Appearance; } }
		public new GanttViewAppointmentDisplayOptionsEx AppointmentDisplayOptions { get { return (GanttViewAppointmentDisplayOptionsEx)base.AppointmentDisplayOptions; } }
		[Browsable(false)]
		public new GanttViewInfo ViewInfo { get { return (GanttViewInfo)base.ViewInfo; } }
		protected internal override InnerSchedulerViewBase CreateInnerView() {
			return new WinInnerGanttView(this, new GanttViewProperties());
		}
		protected internal override SchedulerViewInfoBase CreateViewInfoCore() {
			return new GanttViewInfo(this);
		}
		protected internal override DevExpress.PeldaTia.Drawing.ViewPainter CreatePainter(SchedulerPaintStyle paintStyle) {
			return paintStyle.CreateGanttViewPainter(Control.IsRightToLeft);
		}
		protected internal override BaseViewAppearance CreateAppearance() {
			return new GanttViewAppearance();
		}
		protected internal override AppointmentDisplayOptions CreateAppointmentDisplayOptionsCore() {
			return new GanttViewAppointmentDisplayOptionsEx();
		}
	}
	#endregion
}
