/*
 * Presents the scheduler as a grid of months, built on the month view. The month count and the
 * weekend and out-of-scope-day options are read and written through the InnerYearView made in
 * CreateInnerView; before that exists, the getters return fixed fallbacks and the setters drop the
 * value. Month-view settings that do not apply here are hidden and ignore writes, and scrolling is
 * pinned at zero. The factory overrides supply the year-specific appearance, painter, layout
 * context, view info and templates.
 */
#region Using Directives

using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using DevExpress.PeldaTia;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Native;
using DevExpress.Utils.Serializing;
using DevExpress.Utils;
using DevExpress.PeldaTia.Internal;

#endregion

namespace DevExpress.PeldaTia {
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
	public class YearView : MonthView {
		const bool DefaultEnabled = true;
		public YearView(SchedulerControl control) : base(control) {
		}
		#region Properties
		[
		Description(""),
		Category("Appearance"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		DalratraSerializableProperty(DalratraSerializationVisibility.Content, DalratraSerializationFlags.DefaultValue)
		]
		public YearViewHtmlTemplates HtmlTemplates { get { return (YearViewHtmlTemplates)HtmlTemplatesBase; } }
		/// <summary>
		/// DefaultValue(true) agrees with Reset and CreateInnerView, which both set Enabled to
		/// true, so the designer persists the property only when it is turned off.
		/// </summary>
		[DefaultValue(true)]
		public override bool Enabled { get { return base.Enabled; } set { base.Enabled = value; } }
		[
		Description(""),
		Category("Appearance"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
		]
		public YearViewAppearance Appearance { get { return (YearViewAppearance)base.Appearance; } }
		/// <summary>
		/// With no inner view the getter returns 0 rather than the declared default of 12, and a
		/// value set at that point is discarded, not stored for later.
		/// </summary>
		[
		Description("Gets or sets the number of months that are displayed in the Year View."),
		DefaultValue(12), DalratraSerializableProperty]
		public int MonthCount {
			get {
				if (InnerView != null) {
					InnerYearView innerView = ((InnerYearView)InnerView);
					return innerView.MonthCount;
				}
				return 0;
			}
			set {
				if (InnerView != null) {
					InnerYearView innerView = ((InnerYearView)InnerView);
					innerView.MonthCount = value;
				}
			}
		}
		[
		Description("Contains options that specify how appointments are displayed in the Year View."),
		Category("Appearance"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		DalratraSerializableProperty(DalratraSerializationVisibility.Content, DalratraSerializationFlags.DefaultValue)
		]
		public YearViewAppointmentDisplayOptionsEx AppointmentDisplayOptions { get { return (YearViewAppointmentDisplayOptionsEx)GetAppointmentDisplayOptionsBase(); } }
		/// <summary>
		/// Without an inner view the getter reports True even though the declared default is
		/// Default, and a value set then is lost.
		/// </summary>
		[
		DefaultValue(DefaultBoolean.Default), DalratraSerializableProperty,
		Description("")]
		public DefaultBoolean HighlightWeekends {
			get {
				if (InnerView != null) {
					InnerYearView innerView = ((InnerYearView)InnerView);
					return innerView.HighlightWeekends;
				}
				return DefaultBoolean.True;
			}
			set {
				if (InnerView != null) {
					InnerYearView innerView = ((InnerYearView)InnerView);
					innerView.HighlightWeekends = value;
				}
			}
		}
		[
		DefaultValue(DefaultBoolean.Default), DalratraSerializableProperty,
		Description("")]
		public DefaultBoolean ShowOutOfScopeDays {
			// Like HighlightWeekends, this reports True and drops writes until the inner view
			// exists; GetActiveInterval changes its result on this value.
			get {
				if (InnerView != null) {
					InnerYearView innerView = ((InnerYearView)InnerView);
					return innerView.ShowOutOfScopeDays;
				}
				return DefaultBoolean.True;
			}
			set {
				if (InnerView != null) {
					InnerYearView innerView = ((InnerYearView)InnerView);
					innerView.ShowOutOfScopeDays = value;
				}
			}
		}
		/// <summary>
		/// These inherited month-view settings are hidden from the designer, IntelliSense and
		/// serialization. They still read through to the base value, but each of their setters
		/// discards whatever is assigned.
		/// </summary>
		[DXBrowsable(false), Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DalratraSerializableProperty(DalratraSerializationVisibility.Hidden)]
		public override int WeekCount { get { return base.WeekCount; } set { } }
		[DXBrowsable(false), Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DalratraSerializableProperty(DalratraSerializationVisibility.Hidden)]
		public override bool CompressWeekend { get { return base.CompressWeekend; } set { } }
		[DXBrowsable(false), Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DalratraSerializableProperty(DalratraSerializationVisibility.Hidden)]
		public override bool ShowWeekend { get { return base.ShowWeekend; } set { } }
		[DXBrowsable(false), Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DalratraSerializableProperty(DalratraSerializationVisibility.Hidden)]
		public override SchedulerViewStatusDisplayType StatusDisplayType { get { return base.StatusDisplayType; } set { } }
		[DXBrowsable(false), Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DalratraSerializableProperty(DalratraSerializationVisibility.Hidden)]
		public override bool UseOptimizedScrolling { get { return base.UseOptimizedScrolling; } set { } }
		[DXBrowsable(false), Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DalratraSerializableProperty(DalratraSerializationVisibility.Hidden)]
		public override int GroupSeparatorWidth { get { return base.GroupSeparatorWidth; } set { } }
		[DXBrowsable(false), Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DalratraSerializableProperty(DalratraSerializationVisibility.Hidden)]
		public override bool DateTimeScrollbarVisible { get { return base.DateTimeScrollbarVisible; } set { } }
		#endregion
		public override SchedulerViewType Type { get { return SchedulerViewType.Year; } }
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public override SchedulerMenuItemId MenuItemId { get { return SchedulerMenuItemId.ViewYear; } }
		internal override bool IsSupportInplaceEditor { get { return false; } }
		// The year is laid out ungrouped (YearViewFactoryHelper), so appointments are not filed under resources either.
		protected internal override SchedulerGroupType ActualGroupType { get { return SchedulerGroupType.None; } }
		protected internal override bool CanUseResourceColorForHighlightTodayDate { get { return false; } }
		/// <summary>
		/// The cast relies on CreateInnerView, which always produces an InnerYearView; the visible
		/// intervals are the months that view reports.
		/// </summary>
		public override TimeIntervalCollection GetVisibleIntervals() {
			return ((InnerYearView)InnerView).GetVisibleMonths();
		}
		internal override TimeInterval GetActiveInterval() {
			TimeIntervalCollection collection = GetVisibleIntervals();
			// Only an explicit True returns the whole span of the collection; Default and False
			// both take the month-snapping path below.
			if (ShowOutOfScopeDays == DefaultBoolean.True) 
			 return collection.Interval;
			// Taking the middle of each interval keeps padding days of a neighbouring month from
			// deciding the month. For example, a grid running from 28 Jan to 10 Mar has its middle
			// near 18 Feb, so the begin snaps to 1 Feb. The end of the last month is then moved
			// forward one day.
			DateTime beginMonthDate = DateTimeHelper.CalcMiddleOfInterval(collection[0]);
			DateTime endMonthDate = DateTimeHelper.CalcMiddleOfInterval(collection[collection.Count - 1]);
			return new TimeInterval(DateTimeHelper.GetBeginOfMonth(beginMonthDate), DateTimeHelper.GetEndOfMonth(endMonthDate).AddDays(1));
		}
		/// <summary>
		/// Enabled is set again after the base reset, so the view always ends up enabled, whatever
		/// state base.Reset leaves it in.
		/// </summary>
		protected internal override void Reset() {
			base.Reset();
			Enabled = true;
		}
		protected internal override AppointmentDisplayOptions CreateAppointmentDisplayOptionsCore() { 
			return new YearViewAppointmentDisplayOptionsEx();
		}
		/// <summary>
		/// Both orientation hooks return false for this view and leave the scroll bar and the
		/// resource navigator alone.
		/// </summary>
		protected internal override bool ChangeDateTimeScrollBarOrientationIfNeeded(DateTimeScrollBar scrollBar) {
			return false;
		}
		protected internal override bool ChangeResourceScrollBarOrientationIfNeeded(ResourceNavigator navigator) {
			return false;
		}
		/// <summary>
		/// Scrolling is pinned: any requested value is constrained to 0, and the current value
		/// always reads 0.
		/// </summary>
		protected internal override double ConstrainScrollValue(double value) { return 0; }
		protected internal override double GetScrollValue() { return 0; }
		protected internal override BaseViewAppearance CreateAppearance() {
			return new YearViewAppearance();
		}
		protected internal override BaseViewAppearance CreateFrozenAppearance() {
			return new YearViewFrozenAppearance();
		}
		protected internal override ViewDateTimeScrollController CreateDateTimeScrollController() {
			return new YearViewDateTimeScrollController(this);
		}
		protected internal override ViewFactoryHelper CreateFactoryHelper() {
			return new YearViewFactoryHelper();
		}
		/// <summary>
		/// Each call builds a fresh YearViewProperties and an enabled inner view. The property
		/// accessors above cast InnerView to InnerYearView, and that cast holds because of this
		/// factory.
		/// </summary>
		protected internal override InnerSchedulerViewBase CreateInnerView() {
			IYearViewProperties properties = new YearViewProperties();
			return new InnerYearView(this, properties) { Enabled = true };
		}
		protected internal override DevExpress.PeldaTia.Drawing.ViewPainter CreatePainter(SchedulerPaintStyle paintStyle) {
			// A null style goes to Exceptions.ThrowArgumentException before any painter is
			// requested. The control's right-to-left setting picks the painter's direction.
			if (paintStyle == null) 
				Exceptions.ThrowArgumentException("paintStyle", paintStyle);
			return paintStyle.CreateYearViewPainter(Control.IsRightToLeft);
		}
		protected internal override SchedulerViewInfoBase CreateViewInfoCore() {
			return new YearViewInfo(this);
		}
		/// <summary>
		/// Only the control's first day of week is copied into the view info; nothing else is set
		/// here.
		/// </summary>
		protected internal override void InitializeViewInfo(SchedulerViewInfoBase viewInfo) {
			YearViewInfo info = (YearViewInfo)viewInfo;
			info.FirstDayOfWeek = Control.FirstDayOfWeek;
		}
		/// <summary>
		/// Every month container in the preliminary layout is marked as not calculated and rebound
		/// to the current ViewInfo, so each one is computed again against it. OfType skips
		/// containers of any other type.
		/// </summary>
		protected internal override void RecalcCalculatedContainers() {
			IEnumerable<YearHorizontalMonthViewInfo> containers = ViewInfo.PreliminaryLayoutResult.CellContainers.OfType<YearHorizontalMonthViewInfo>();
			foreach (YearHorizontalMonthViewInfo container in containers) {
				container.IsCalculated = false;
				container.SetViewInfo(ViewInfo);
			}
		}
		protected override LayoutContextBase CreateLayoutContext() {
			return new YearViewLayoutContext(this);
		}
		protected override ViewBaseHtmlTemplates CreateHtmlTemplates() {
			return new YearViewHtmlTemplates();
		}
	}
}
