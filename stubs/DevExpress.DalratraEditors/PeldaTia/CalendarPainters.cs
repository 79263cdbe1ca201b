// Stand-in for DevExpress.DalratraEditors (outside assembly): the calendar control's painters,
// drawing with System.Drawing: the control paints its background and border, each calendar (by
// the calendar object painter: header with caption and arrows, day names, day cells in their
// appearances, a frame around today) and the today button.
using System.Collections.Generic;
using System.Drawing;
using DevExpress.Utils.Drawing;
using DevExpress.DalratraEditors.Calendar;
using DevExpress.DalratraEditors.Controls;
namespace DevExpress.DalratraEditors.Calendar {
	/// <summary>What a calendar object painter draws: one calendar.</summary>
	public class CalendarControlObjectInfoArgs : ObjectInfoArgs {
		public CalendarControlObjectInfoArgs(GraphicsCache cache, CalendarObjectViewInfoBase viewInfo) : base(cache) {
			ViewInfo = viewInfo;
			Bounds = viewInfo.Bounds;
		}
		public CalendarObjectViewInfoBase ViewInfo { get; private set; }
	}
	/// <summary>What a calendar object painter draws: one day cell.</summary>
	public class CalendarCellObjectInfoArgs : ObjectInfoArgs {
		public CalendarCellObjectInfoArgs(GraphicsCache cache, CalendarCellViewInfo viewInfo) : base(cache) {
			ViewInfo = viewInfo;
			Bounds = viewInfo.Bounds;
		}
		public CalendarCellViewInfo ViewInfo { get; private set; }
	}
	/// <summary>Draws one calendar: its header, day names and day cells.</summary>
	public class CalendarObjectPainterBase {
		public virtual void DrawObject(CalendarControlObjectInfoArgs info) {
			CalendarObjectViewInfoBase viewInfo = info.ViewInfo;
			if (viewInfo.ShowHeader)
				DrawHeader(info);
			DrawDayNames(info);
			foreach (CalendarCellViewInfo cell in viewInfo.DayCells)
				DrawDayCell(new CalendarCellObjectInfoArgs(info.Cache, cell));
		}
		/// <summary>The header's background, caption and arrows.</summary>
		protected virtual void DrawHeader(CalendarControlObjectInfoArgs info) {
			CalendarObjectViewInfoBase viewInfo = info.ViewInfo;
			DevExpress.Utils.AppearanceObject appearance = viewInfo.CalendarInfo.PaintStyle.HeaderAppearance;
			appearance.FillRectangle(info.Cache, viewInfo.Header.Bounds);
			appearance.DrawString(info.Cache, viewInfo.Header.Caption, viewInfo.Header.ContentBounds);
			DrawArrow(info.Cache, appearance, viewInfo.Header.BackArrowBounds, false);
			DrawArrow(info.Cache, appearance, viewInfo.Header.ForwardArrowBounds, true);
		}
		void DrawArrow(GraphicsCache cache, DevExpress.Utils.AppearanceObject appearance, Rectangle bounds, bool forward) {
			if (bounds.IsEmpty)
				return;
			int size = System.Math.Max(2, System.Math.Min(bounds.Width, bounds.Height) / 4);
			Point center = new Point(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2);
			int tip = forward ? size : -size;
			Point[] points = { new Point(center.X - tip, center.Y - size), new Point(center.X + tip, center.Y), new Point(center.X - tip, center.Y + size) };
			cache.Graphics.FillPolygon(appearance.GetForeBrush(cache), points);
		}
		protected virtual void DrawDayNames(CalendarControlObjectInfoArgs info) {
			DevExpress.Utils.AppearanceObject appearance = info.ViewInfo.CalendarInfo.PaintStyle.WeekDayAppearance;
			foreach (KeyValuePair<string, Rectangle> name in info.ViewInfo.DayNames)
				appearance.DrawString(info.Cache, name.Key, name.Value);
		}
		/// <summary>The cell's background (selected days), its day number and a frame around today.</summary>
		protected virtual void DrawDayCell(CalendarCellObjectInfoArgs e) {
			CalendarCellViewInfo cell = e.ViewInfo;
			if (cell.Selected)
				cell.Appearance.FillRectangle(e.Cache, cell.Bounds);
			cell.Appearance.DrawString(e.Cache, cell.Text, cell.Bounds, cell.ViewInfo.CalendarInfo.PaintStyle.DayCellAppearance.GetStringFormat());
			if (cell.Today) {
				Rectangle frame = cell.Bounds;
				frame.Width--;
				frame.Height--;
				e.Cache.DrawRectangle(cell.ViewInfo.CalendarInfo.PaintStyle.DayCellTodayAppearance.GetBorderColor(), frame);
			}
		}
	}
}
namespace DevExpress.DalratraEditors.Drawing {
	/// <summary>Draws a calendar control: background, border, its calendars and the today button.</summary>
	public class CalendarPainter : BaseControlPainter {
		protected virtual CalendarObjectPainterBase GetCalendarPainter() {
			return new CalendarObjectPainter();
		}
		protected override void DrawContent(ControlGraphicsInfoArgs info) {
			CalendarViewInfoBase viewInfo = (CalendarViewInfoBase)info.ViewInfo;
			CalendarObjectPainterBase painter = GetCalendarPainter();
			foreach (CalendarObjectViewInfoBase calendar in viewInfo.Calendars)
				painter.DrawObject(new CalendarControlObjectInfoArgs(info.Cache, calendar));
			if (!viewInfo.TodayButtonBounds.IsEmpty) {
				Rectangle button = viewInfo.TodayButtonBounds;
				viewInfo.PaintStyle.HeaderAppearance.FillRectangle(info.Cache, button);
				viewInfo.PaintStyle.HeaderAppearance.DrawString(info.Cache, "Today", button);
			}
		}
	}
	public class ClassicNewCalendarPainter : CalendarPainter {
	}
	public class FluentCalendarPainter : CalendarPainter {
	}
	public class VistaDateEditCalendarObjectPainter : CalendarPainter {
	}
	/// <summary>Draws one calendar of a calendar control.</summary>
	public class CalendarObjectPainter : CalendarObjectPainterBase {
	}
}
