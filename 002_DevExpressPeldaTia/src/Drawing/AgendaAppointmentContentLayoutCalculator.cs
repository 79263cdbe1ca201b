/*
 * Fills the agenda's rows and sizes its time column. For each row, the content calculator clips
 * the appointment's client-time interval to the row's day. It marks the continue arrows where the
 * appointment runs past either end of that day, formats the clipped times in the control's culture
 * and joins the captions of the appointment's resources. The grid calculator measures a sample
 * time text the same way the rows build theirs, then adds room for the arrows and the padding.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.DirectXPaint;
using DevExpress.Utils.DPI;
using DevExpress.Utils.Svg;
namespace DevExpress.PeldaTia.Drawing {
	#region AgendaAppointmentContentLayoutCalculator
	/// <summary>
	/// Fills an agenda row: the appointment's time on the row's day ("All day" for a whole day),
	/// whether it goes on from an earlier day or to a later one, and its resources' captions.
	/// </summary>
	public class AgendaAppointmentContentLayoutCalculator : AppointmentContentLayoutCalculator {
		public AgendaAppointmentContentLayoutCalculator(AgendaViewInfo viewInfo, AppointmentPainter painter) : base(viewInfo, painter) {
		}
		public new AgendaViewInfo ViewInfo { get { return (AgendaViewInfo)base.ViewInfo; } }
		public override void CalculateContentLayout(AppointmentViewInfo viewInfo) {
			AgendaAppointmentViewInfo agendaViewInfo = (AgendaAppointmentViewInfo)viewInfo;
			CalculateViewInfoProperties(agendaViewInfo);
			AgendaViewAppointmentDisplayOptions options = ViewInfo.View.AppointmentDisplayOptions;
			// Client time keeps the interval comparable with the row's Date, which bounds the day.
			TimeInterval interval = agendaViewInfo.TimeZoneHelper.ToClientTime(((IInternalAppointment)agendaViewInfo.Appointment).CreateInterval(), true);
			DateTime dayStart = agendaViewInfo.Date;
			DateTime dayEnd = dayStart.AddDays(1);
			bool continueArrows = options.ContinueArrowDisplayType != AppointmentContinueArrowDisplayType.Never;
			// An arrow appears only for the side where the appointment crosses the day boundary;
			// display type Never turns both arrows off.
			agendaViewInfo.HasStartContinueItem = continueArrows && interval.Start < dayStart;
			agendaViewInfo.HasEndContinueItem = continueArrows && interval.End > dayEnd;
			agendaViewInfo.Time = CalculateTime(interval, dayStart, dayEnd, options);
			agendaViewInfo.ResourceText = CalculateResourceText(agendaViewInfo.Appointment);
		}
		string CalculateTime(TimeInterval interval, DateTime dayStart, DateTime dayEnd, AppointmentDisplayOptions options) {
			// Clips to the day. For example, 22:00 the day before until 02:00 gives 00:00 to
			// 02:00. An appointment covering the whole day clips to both bounds and shows "All
			// day".
			DateTime start = interval.Start > dayStart ? interval.Start : dayStart;
			DateTime end = interval.End < dayEnd ? interval.End : dayEnd;
			if (start == dayStart && end == dayEnd)
				return "All day";
			CultureInfo culture = ViewInfo.View.Control.Culture;
			bool showStart = options.StartTimeVisibility != AppointmentTimeVisibility.Never;
			// A zero-length appointment shows only its start, so it never reads "9:00 - 9:00".
			bool showEnd = options.EndTimeVisibility != AppointmentTimeVisibility.Never && end != start;
			string startText = start.ToString("t", culture);
			string endText = end == dayEnd ? dayEnd.ToString("t", culture) : end.ToString("t", culture);
			if (showStart && showEnd)
				return startText + " - " + endText;
			// With both times hidden, the row shows no time text.
			return showStart ? startText : showEnd ? endText : string.Empty;
		}
		string CalculateResourceText(Appointment appointment) {
			SchedulerDataStorage storage = ViewInfo.View.Control.DataStorage;
			if (storage == null || appointment.ResourceIds.HasDefaultId())
				return string.Empty;
			List<string> captions = new List<string>();
			foreach (object id in appointment.ResourceIds) {
				Resource resource = storage.GetResourceById(id);
				// Unknown ids and resources without a caption are skipped, so the joined text has
				// no empty entries.
				if (resource != null && !String.IsNullOrEmpty(resource.Caption))
					captions.Add(resource.Caption);
			}
			return String.Join(", ", captions);
		}
	}
	#endregion
	#region AgendaGridLayoutCalculator
	/// <summary>
	/// The width of the agenda's time column: the widest time text a row can show, with room for
	/// the continue arrows on both sides and the cell's padding.
	/// </summary>
	public class AgendaGridLayoutCalculator {
		readonly AgendaViewAppointmentDisplayOptions options;
		readonly int arrowWidth;
		readonly int imageIndent;
		readonly int horizontalPadding;
		readonly ScaleHelper scaleDPI;
		public AgendaGridLayoutCalculator(AgendaViewAppointmentDisplayOptions options, int arrowWidth, int imageIndent, int horizontalPadding, ScaleHelper scaleDPI, DirectXPaint directXPaint) {
			this.options = options;
			this.arrowWidth = arrowWidth;
			this.imageIndent = imageIndent;
			this.horizontalPadding = horizontalPadding;
			// Without a scale helper, the default DPI scale is used.
			this.scaleDPI = scaleDPI ?? ScaleHelper.DefaultDpiScale;
		}
		public int CalculateTimeWidth(AppearanceObject appearance) {
			// 23:59 has two-digit hours and minutes and falls in the PM half of the day. It stands
			// in for every row's time, formatted in the current culture.
			string sample = DateTime.Today.AddHours(23).AddMinutes(59).ToString("t", CultureInfo.CurrentCulture);
			string text = string.Empty;
			if (options.StartTimeVisibility != AppointmentTimeVisibility.Never)
				text = sample;
			if (options.EndTimeVisibility != AppointmentTimeVisibility.Never)
				text = text.Length > 0 ? text + " - " + sample : sample;
			int width = text.Length > 0 ? TextRenderer.MeasureText(text, appearance.GetFont()).Width : 0;
			if (options.ContinueArrowDisplayType != AppointmentContinueArrowDisplayType.Never)
				width += 2 * (arrowWidth + imageIndent);
			// The indent is added once more, scaled for DPI, followed by the cell's horizontal
			// padding.
			return width + scaleDPI.ScaleHorizontal(imageIndent) + horizontalPadding;
		}
	}
	#endregion
}
