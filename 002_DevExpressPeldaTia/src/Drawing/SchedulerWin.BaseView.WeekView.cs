/*
 * Builds day-of-week header captions and tooltips for week-based views, and lays out appointments
 * for the week view. When CompressWeekend is on, the Saturday header stands for both Saturday and
 * Sunday. The fixed-format calculator takes a tooltip format from a service and hands the header
 * to a fallback calculator when no format is given. The layout calculator collects appointments
 * for each continuous run of cells, picks the resource and optional resource color for each
 * appointment view info, and places the "more" button at the bottom of a cell.
 */
namespace DevExpress.PeldaTia.Drawing {
	using System;
	using System.Collections.Generic;
	using DevExpress.PeldaTia.Native;
	using System.Drawing.Drawing2D;
	using System.Linq;
	using System.Drawing;
	using DevExpress.Skins;
	using DevExpress.PeldaTia.Services;
	using DevExpress.Utils.Drawing;
	using System.Threading;

	#region WeekBasedViewHeaderCaptionCalculator
	public abstract class WeekBasedViewHeaderCaptionCalculator {
		bool compressWeekend;
		public bool CompressWeekend { get { return compressWeekend; } set { compressWeekend = value; } }
		public abstract void CalculateFullHeaderCaption(DayOfWeekHeader header);
		public abstract void CalculateAbbreviatedHeaderCaption(DayOfWeekHeader header);
		public abstract void CalculateHeaderToolTip(DayOfWeekHeader header);
		/// <summary>
		/// A compressed-weekend Saturday always gets a tooltip because its caption joins two days.
		/// Any other header gets one only when its measured caption is wider than textSize, e.g. an
		/// 80px caption in a 60px area gives true.
		/// </summary>
		public virtual void CalculateShouldShowToolTip(DayOfWeekHeader header, Graphics gr, Size textSize) {
			if (CompressWeekend && header.DayOfWeek == DayOfWeek.Saturday) {
				header.ShouldShowToolTip = true;
				return;
			}
			header.ShouldShowToolTip = gr.MeasureString(header.Caption, header.CaptionAppearance.Font).Width > textSize.Width;
		}
	}
	#endregion
	#region WeekBasedViewOptimalHeaderCaptionCalculator
	public class WeekBasedViewOptimalHeaderCaptionCalculator : WeekBasedViewHeaderCaptionCalculator {
		public override void CalculateFullHeaderCaption(DayOfWeekHeader header) {
			header.Caption = CreateFullHeaderCaption(header.DayOfWeek);
		}
		public override void CalculateAbbreviatedHeaderCaption(DayOfWeekHeader header) {
			header.Caption = CreateAbbreviatedHeaderCaption(header.DayOfWeek);
			// An abbreviated caption is flagged for a tooltip whatever its width, so the full day
			// name can still be shown.
			header.ShouldShowToolTip = true;
		}
		public override void CalculateHeaderToolTip(DayOfWeekHeader header) {
			header.ToolTipText = CreateDayOfWeekToolTip(header.DayOfWeek);
		}
		/// <summary>
		/// Uses full day names from the preferred culture, so a compressed Saturday reads as both
		/// full names joined by "/", e.g. "Saturday/Sunday" in English.
		/// </summary>
		protected internal virtual string CreateDayOfWeekToolTip(DayOfWeek dayOfWeek) {
			System.Globalization.DateTimeFormatInfo dtf = DateTimeFormatHelper.PreferredDateTimeCulture.DateTimeFormat;
			if (CompressWeekend && dayOfWeek == DayOfWeek.Saturday)
				return dtf.GetDayName(dayOfWeek) + "/" + dtf.GetDayName(DayOfWeek.Sunday);
			return dtf.GetDayName(dayOfWeek);
		}
		/// <summary>
		/// Other days get their full name here, but a compressed Saturday joins the two abbreviated
		/// names (e.g. "Sat/Sun") to keep the caption short.
		/// </summary>
		protected internal virtual string CreateFullHeaderCaption(DayOfWeek dayOfWeek) {
			System.Globalization.DateTimeFormatInfo dtf = DateTimeFormatHelper.PreferredDateTimeCulture.DateTimeFormat;
			if (CompressWeekend && dayOfWeek == DayOfWeek.Saturday)
				return dtf.GetAbbreviatedDayName(dayOfWeek) + "/" + dtf.GetAbbreviatedDayName(DayOfWeek.Sunday);
			return dtf.GetDayName(dayOfWeek);
		}
		protected internal virtual string CreateAbbreviatedHeaderCaption(DayOfWeek dayOfWeek) {
			System.Globalization.DateTimeFormatInfo dtf = DateTimeFormatHelper.PreferredDateTimeCulture.DateTimeFormat;
			if (CompressWeekend && dayOfWeek == DayOfWeek.Saturday)
				return dtf.GetAbbreviatedDayName(dayOfWeek) + "/" + dtf.GetAbbreviatedDayName(DayOfWeek.Sunday);
			return dtf.GetAbbreviatedDayName(dayOfWeek);
		}
	}
	#endregion
	#region WeekViewBasedFixedFormatHeaderCaptionCalculator
	public class WeekViewBasedFixedFormatHeaderCaptionCalculator : WeekViewBasedFixedFormatHeaderCaptionCalculatorBase {
		readonly IHeaderToolTipService toolTipProvider;
		public WeekViewBasedFixedFormatHeaderCaptionCalculator(Services.Internal.HeaderCaptionFormatProviderBase captionProvider, IHeaderToolTipService toolTipProvider, WeekBasedViewHeaderCaptionCalculator fallbackCalculator)
			: base(captionProvider, fallbackCalculator) {
			if (toolTipProvider == null)
				Exceptions.ThrowArgumentNullException("headerToolTipProvider");
			this.toolTipProvider = toolTipProvider;
		}
		public IHeaderToolTipService ToolTipProvider { get { return toolTipProvider; } }
		public override void CalculateHeaderToolTip(DayOfWeekHeader header) {
			// A null or empty format from the service means no custom tooltip, so the fallback
			// calculator fills ToolTipText instead.
			string toolTipFormat = ToolTipProvider.GetDayOfWeekHeaderToolTip(header);
			if (string.IsNullOrEmpty(toolTipFormat)) {
				FallbackCalculator.CalculateHeaderToolTip(header);
				return;
			}
			System.Globalization.DateTimeFormatInfo dateTimeFormat = DateTimeFormatHelper.CurrentDateTimeFormat;
			// Format argument {0} is the day name from the current date format and {1} is the
			// header interval start, formatted with the preferred culture; a format such as "{0},
			// {1:d}" gives the day name followed by the date.
			header.ToolTipText = String.Format(DateTimeFormatHelper.PreferredDateTimeCulture, toolTipFormat, dateTimeFormat.GetDayName(header.DayOfWeek), header.Interval.Start);
		}
	}
	#endregion
	public class WeekViewAppointmentAutoHeightLayoutCalculator : HorizontalAppointmentAutoHeightLayoutCalculator {
		public WeekViewAppointmentAutoHeightLayoutCalculator(ISupportAppointments viewInfo, AppointmentContentLayoutCalculator contentCalculator, GraphicsCache cache, AppointmentPainter painter) : base(viewInfo, contentCalculator, cache, painter) {
			// Evaluated once in the constructor and stored in a get-only property, so skin or
			// label changes made later are not seen by this calculator instance.
			ColorizeUnlabeledAppointments = CanColorizeUnlabeledAppointments();
		}
		#region Properties
		bool ColorizeUnlabeledAppointments { get; }
		/// <summary>
		/// False here, so PrepareAppointments takes the per-run query path below unless a derived
		/// class returns true.
		/// </summary>
		protected virtual bool UseSmartPrepareAppointments { get { return false; } }
		#endregion
		protected internal override TimeScale CreateScale() {
			return new TimeScaleDay();
		}
		protected internal override AppointmentBaseComparer CreateAppointmentComparer() {
			return ViewInfo.AppointmentComparerProvider.CreateWeekViewAppointmentComparer();
		}
		protected internal override bool ShouldShowBorders(IAppointmentViewInfo viewInfo) {
			// Appointments spanning more than one day always get borders; same-day appointments
			// get them only when the week view display option asks for it.
			return !((IAppointmentView)viewInfo).Appointment.SameDay || ((WeekViewAppointmentDisplayOptions)(object)ViewInfo.AppointmentDisplayOptions).ShowBordersForSameDayAppointments;
		}
		public override PreparedAppointmentsCollection PrepareAppointments(Internal.LayoutContextBase layoutContext, List<Internal.EditedAppointmentTuple> editedAppointments, ResourceVisuallyContinuousCellsInfosCollection cellsInfos) {
			if(UseSmartPrepareAppointments)
				return base.PrepareAppointments(layoutContext, editedAppointments, cellsInfos);
			AppointmentBaseCollection list = new AppointmentBaseCollection();
			// Each run is queried over one interval, from its earliest cell start to its latest
			// cell end, so each run needs at least one cell for Min and Max to succeed.
			foreach(ResourceVisuallyContinuousCellsInfos info in cellsInfos) {
				TimeInterval timeRange = new TimeInterval(
					info.CellsInfoCollection.Min(ci => ci.Interval.Start),
					info.CellsInfoCollection.Max(ci => ci.Interval.End)
				);
				// The query key is the run's resource category when there is one, otherwise the
				// resource itself; edited appointments are merged per resource before the lists of
				// all runs are combined.
				object resourceId = info.ResourceCategory ?? info.Resource;
				AppointmentBaseCollection appointments = layoutContext.GetAppointments(timeRange, resourceId, CancellationToken.None);
				IncludeEditedAppointments(editedAppointments, appointments, info.Resource, timeRange);
				list.AddRange(appointments);
			}
			return base.PrepareAppointments(list, cellsInfos);
		}


		protected internal override void CalculateViewInfoProperties(AppointmentIntermediateViewInfoCore intermediateResult, IVisuallyContinuousCellsInfo cellsInfo) {
			AppointmentViewInfo viewInfo = intermediateResult.ViewInfo as AppointmentViewInfo;
			// The resource is set first because the colorization step below reads
			// viewInfo.Resource.Id.
			viewInfo.Resource = GetActualResource(intermediateResult.Appointment, cellsInfo);
			if(ColorizeUnlabeledAppointments) {
				var svi = ViewInfo as SchedulerViewInfoBase;
				var appointmentLabel = (AppointmentLabel)svi.View.Control.DataStorage.Appointments.Labels.GetById(viewInfo.Appointment.LabelKey);
				// Only appointments whose label has the NoneLabel color take the resource color;
				// labelled appointments keep their label color.
				if(appointmentLabel.ColorId == SchedulerColorId.NoneLabel) {
					viewInfo.ResourceColor = svi.View.GetResourceColor(viewInfo.Resource.Id);
				}
			}
			CalculateViewInfoBorders(intermediateResult);
		}
		protected override void CalculateMoreButtonLayout(MoreButton moreButton, SchedulerViewCellBase cell) {
			WeekViewInfo weekViewInfo = ViewInfo as WeekViewInfo;
			if(weekViewInfo == null || !weekViewInfo.ShowNumbersInMoreButtons) {
				base.CalculateMoreButtonLayout(moreButton, cell);
				return;
			}
			int y = cell.ContentBounds.Y;
			AppointmentPainter apPainter = weekViewInfo.Painter.AppointmentPainter;
			// The button is inset past the cell's leading border, which is the right border in
			// right-to-left layout and the left border otherwise.
			int borderWidth = Painter.IsRightToLeft ? cell.RightBorderBounds.Width : cell.LeftBorderBounds.Width;
			Rectangle apRect = new Rectangle(cell.ContentBounds.X + apPainter.LeftPadding + borderWidth, y,
				cell.ContentBounds.Width - (apPainter.LeftPadding + apPainter.RightPadding + borderWidth), cell.ContentBounds.Height);
			MoreButtonPainter moreButtonPainter = weekViewInfo.Painter.MoreButtonPainter;
			SkinPaddingEdges moreButtonPadding = moreButtonPainter.ContentPadding;
			int width = cell.ContentBounds.Width;
			int height = weekViewInfo?.LongMoreButtonHeight ?? 0;
			int rectLeft = apRect.Left;
			int rectRight = apRect.Right;
			// The appointment area is never wider than the content width, so left normally equals
			// rectLeft. Example: content X=100 and width 120, paddings 2 and 3, border 1 give
			// apRect 103..217, left=max(103, 97)=103 and buttonWidth=min(120, 114)=114.
			int left = IsRightToLeft ? Math.Min(rectRight, rectLeft) : Math.Max(rectLeft, rectRight - width);
			int buttonWidth = Math.Min(width, rectRight - rectLeft);
			// The button sits at the bottom of the appointment area, e.g. bottom 150, height 18
			// and interspacing 2 give top 129.
			int top = apRect.Bottom - height - 1 - Painter.VerticalInterspacing;
			moreButton.Bounds = new Rectangle(left, top, buttonWidth, height);
			// Content is inset horizontally by the skin padding and vertically by the appointment
			// painter's top and bottom padding.
			moreButton.ContentBounds = new Rectangle(left + moreButtonPadding.Left, top + apPainter.TopPadding,
				buttonWidth - moreButtonPadding.Width, height - apPainter.TopPadding - apPainter.BottomPadding);
		}

		bool CanColorizeUnlabeledAppointments() {
			var svi = ViewInfo as SchedulerViewInfoBase;
			// Colorization needs all of the following: the view option, the skin flag, a data
			// storage, and at least one label whose color is NoneLabel.
			if(svi == null || !svi.ColorizeUnlabeledAppointments || svi.View.Control == null)
				return false;

			if(!SkinPainterHelper.GetSkinBooleanProperty(svi.View.Control.LookAndFeel, SchedulerSkins.OptUseAppointmentColorization))
				return false;

			ISchedulerStorage storage = svi.View.Control.DataStorage;
			if(storage == null)
				return false;

			//check whether any labels with none color exist
			var noneLabels = storage.Appointments.Labels.FirstOrDefault(l => ((AppointmentLabel)l).ColorId == SchedulerColorId.NoneLabel);
			if(noneLabels == null)
				return false;

			return true;
		}
		/// <summary>
		/// Resolves the resource in this order: the run's resource when there are no visible cells,
		/// no category or an empty resource; then the run's resource when its id matches the
		/// appointment; then the category resource with the appointment's ResourceId; then the
		/// first category resource listed in ResourceIds; and finally the run's resource.
		/// </summary>
		Resource GetActualResource(Appointment appointment, IVisuallyContinuousCellsInfo cellsInfos) {
			Resource initialResource = cellsInfos.Resource;

			var visibleCells = cellsInfos?.VisibleCells;
			if(visibleCells == null || visibleCells.Count == 0)
				return initialResource;

			var cellResourceCategory = visibleCells[0].ResourceCategory;
			if(cellResourceCategory == null || initialResource == ResourceEmpty.Resource)
				return initialResource;

			if(initialResource.Id.Equals(appointment.ResourceId))
				return initialResource;

			var resource = cellResourceCategory.GetResourceById(appointment.ResourceId);
			if(resource != null)
				return resource;

			resource = cellResourceCategory.Resources.FirstOrDefault(r => appointment.ResourceIds.Contains(r.Id));
			return resource ?? initialResource;
		}
	}
}
