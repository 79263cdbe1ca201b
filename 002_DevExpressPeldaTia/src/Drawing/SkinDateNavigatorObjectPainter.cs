/*
 * Calendar painters for the date navigator. The Fluent painter supplies an object painter that
 * draws each day cell normally, then adds a hot-track overlay when the cell's view info is the
 * Fluent date navigator type and is marked HotTrack. The Vista painter uses the plain date
 * navigator object painter.
 */
using DevExpress.Skins;
using DevExpress.DalratraEditors;
using DevExpress.DalratraEditors.ButtonPanel;
using DevExpress.DalratraEditors.Drawing;
using DevExpress.PeldaTia.Buttons;
using DevExpress.Utils;
using DevExpress.LookAndFeel;
using DevExpress.Utils.Drawing;
using DevExpress.DalratraEditors.Calendar;
using DevExpress.PeldaTia.Buttons.Internal;
namespace DevExpress.PeldaTia.Drawing {
	public class FluentDateNavigatorPainter : FluentCalendarPainter {
		protected override CalendarObjectPainterBase GetCalendarPainter() {
			return new FluentDateNavigatorObjectPainter();
		}
	}
	public class FluentDateNavigatorObjectPainter : DateNavigatorObjectPainter {
		protected override void DrawDayCell(CalendarCellObjectInfoArgs e) {
			// The base cell is drawn first so the hot-track overlay lands on top.
			base.DrawDayCell(e);
			DateNavigatorFluentCalendarCellViewInfo viewInfo = e.ViewInfo as DateNavigatorFluentCalendarCellViewInfo;
			if(viewInfo != null && viewInfo.HotTrack) {
				DrawCellHotTrack(e.Cache, viewInfo);
			}
		}
	}
	public class VistaDateNavigatorPainter : VistaDateEditCalendarObjectPainter {
		protected override CalendarObjectPainterBase GetCalendarPainter() {
			return new DateNavigatorObjectPainter();
		}
	}
}
