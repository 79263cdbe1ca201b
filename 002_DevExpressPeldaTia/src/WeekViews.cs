/*
 * Declares three scheduler views that plug into the base view only by overriding its factory
 * methods. Each returns its own inner view built with a fresh properties object, a painter that
 * the paint style creates for the control's right-to-left setting, and a view info. WeekView also
 * supplies its layout context, appearance and appointment display options, and its typed
 * properties cast what the base view holds back to the week types. MonthView inherits from
 * WeekView and swaps each of those objects, plus the factory helper, HTML templates and animation
 * info, for month versions. FullWeekView inherits from DayView.
 */
using System;
using System.ComponentModel;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Native;

namespace DevExpress.PeldaTia {
	#region FullWeekView
	/// <summary>Shows the seven days of the week that holds the control's start date, as day columns.</summary>
	public class FullWeekView : DayView {
		public FullWeekView(SchedulerControl control) : base(control) {
		}
		public override SchedulerViewType Type { get { return SchedulerViewType.FullWeek; } }
		protected internal override InnerSchedulerViewBase CreateInnerView() {
			return new WinInnerFullWeekView(this, new FullWeekViewProperties());
		}
		protected internal override DevExpress.PeldaTia.Drawing.ViewPainter CreatePainter(SchedulerPaintStyle paintStyle) {
			// Asks the paint style for the work-week painter, so this view is drawn by the same
			// kind of painter as the work week.
			return paintStyle.CreateWorkWeekViewPainter(Control.IsRightToLeft);
		}
		protected internal override SchedulerViewInfoBase CreateViewInfoCore() {
			return new FullWeekViewInfo(this);
		}
	}
	#endregion
	#region WeekView
	/// <summary>Shows whole weeks as rows of day cells, each cell listing the appointments of its day.</summary>
	public class WeekView : SchedulerViewBase {
		public WeekView(SchedulerControl control) : base(control) {
		}
		public override SchedulerViewType Type { get { return SchedulerViewType.Week; } }
		/// <summary>
		/// Each typed getter below casts the object the base view built through the matching Create
		/// override; if an override returns another type, the getter throws InvalidCastException on
		/// first use.
		/// </summary>
		public new InnerWeekView InnerView { get { return (InnerWeekView)base.InnerView; } }
		public new WeekViewAppearance Appearance { get { return (WeekViewAppearance)base.Appearance; } }
		public new WeekViewAppointmentDisplayOptions AppointmentDisplayOptions { get { return (WeekViewAppointmentDisplayOptions)base.AppointmentDisplayOptions; } }
		[Browsable(false)]
		public new WeekViewInfo ViewInfo { get { return (WeekViewInfo)base.ViewInfo; } }
		/// <summary>How many weeks the view shows.</summary>
		public virtual int WeekCount { get { return InnerView.WeekCount; } set { InnerView.WeekCount = value; } }
		/// <summary>Whether Saturday and Sunday share one cell (where the weekend is shown).</summary>
		public virtual bool CompressWeekend { get; set; }
		/// <summary>Whether the weekend days are shown.</summary>
		public virtual bool ShowWeekend { get; set; } = true;
		/// <summary>
		/// The inner view owns WeekCount: the property above only forwards to it, so the count
		/// lives with the properties object made here.
		/// </summary>
		protected internal override InnerSchedulerViewBase CreateInnerView() {
			return new InnerWeekView(this, new WeekViewProperties());
		}
		protected internal override DevExpress.PeldaTia.Drawing.ViewPainter CreatePainter(SchedulerPaintStyle paintStyle) {
			return paintStyle.CreateWeekViewPainter(Control.IsRightToLeft);
		}
		protected internal override SchedulerViewInfoBase CreateViewInfoCore() {
			return new WeekViewInfo(this);
		}
		protected override DevExpress.PeldaTia.Internal.LayoutContextBase CreateLayoutContext() {
			return new DevExpress.PeldaTia.Internal.WeekViewLayoutContext(this);
		}
		protected internal override BaseViewAppearance CreateAppearance() {
			return new WeekViewAppearance();
		}
		protected internal override AppointmentDisplayOptions CreateAppointmentDisplayOptionsCore() {
			// The Ex options object must also be a WeekViewAppointmentDisplayOptions, or the
			// AppointmentDisplayOptions getter fails its cast.
			return new WeekViewAppointmentDisplayOptionsEx();
		}
	}
	#endregion
	#region MonthView
	/// <summary>
	/// Shows several weeks (five at first) as rows of day cells, laid out by the month view info
	/// through the strategies of its factory helper.
	/// </summary>
	public class MonthView : WeekView {
		public MonthView(SchedulerControl control) : base(control) {
		}
		public override SchedulerViewType Type { get { return SchedulerViewType.Month; } }
		protected internal override SchedulerViewInfoBase CreateViewInfoCore() {
			return new MonthViewInfo(this);
		}
		protected override DevExpress.PeldaTia.Internal.LayoutContextBase CreateLayoutContext() {
			return new DevExpress.PeldaTia.Internal.MonthViewLayoutContext(this);
		}
		protected internal override ViewFactoryHelper CreateFactoryHelper() {
			return new MonthViewFactoryHelper();
		}
		protected override ViewBaseHtmlTemplates CreateHtmlTemplates() {
			return new MonthViewHtmlTemplates();
		}
		public new MonthViewAppearance Appearance { get { return (MonthViewAppearance)base.Appearance; } }
		public new MonthViewAppointmentDisplayOptionsEx AppointmentDisplayOptions { get { return (MonthViewAppointmentDisplayOptionsEx)base.AppointmentDisplayOptions; } }
		/// <summary>
		/// DefaultValue only tells the designer which value need not be serialized; it does not set
		/// the count, which still comes from the inner view's properties.
		/// </summary>
		[DefaultValue(5)]
		public override int WeekCount { get { return base.WeekCount; } set { base.WeekCount = value; } }
		/// <summary>
		/// Starts at OddWeeks, matching the DefaultValue on the property, so a designer does not
		/// write it out while unchanged.
		/// </summary>
		TimeCellHighlightMode timeCellHighlightMode = TimeCellHighlightMode.OddWeeks;
		/// <summary>Which day cells are shaded: those of odd months (OddWeeks), past days, or none.</summary>
		[DefaultValue(TimeCellHighlightMode.OddWeeks)]
		public TimeCellHighlightMode TimeCellHighlightMode {
			get { return timeCellHighlightMode; }
			set {
				timeCellHighlightMode = value;
				// Raises the control's Changed event on every set, even when the mode equals the
				// old one, since no comparison is made.
				InnerView.Control.RaiseChanged();
			}
		}
		/// <summary>
		/// Replaces WeekView's inner view; WeekCount still forwards through WeekView's cast to
		/// InnerWeekView, so the object made here has to pass that cast.
		/// </summary>
		protected internal override InnerSchedulerViewBase CreateInnerView() {
			return new InnerMonthView(this, new MonthViewProperties());
		}
		protected internal override DevExpress.PeldaTia.Drawing.ViewPainter CreatePainter(SchedulerPaintStyle paintStyle) {
			return paintStyle.CreateMonthViewPainter(Control.IsRightToLeft);
		}
		protected internal override BaseViewAppearance CreateAppearance() {
			return new MonthViewAppearance();
		}
		protected internal override AppointmentDisplayOptions CreateAppointmentDisplayOptionsCore() {
			return new MonthViewAppointmentDisplayOptionsEx();
		}
		protected internal override DevExpress.PeldaTia.Native.SchedulerAnimationInfo CreateAnimationInfo(DevExpress.PeldaTia.Native.SchedulerControlBitmapInfo bitmapInfo) {
			return new DevExpress.PeldaTia.Native.MonthViewAnimationInfo(this, bitmapInfo);
		}
	}
	#endregion
}
