/*
 * The classic calendar painter for the printed date navigator. It keeps everything from
 * ClassicNewCalendarPainter except the object painter.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using DevExpress.PeldaTia;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia.Services;
using DevExpress.PeldaTia.Drawing;
using DevExpress.Utils;
using DevExpress.PeldaTia.Services.Internal;
using DevExpress.Utils.Controls;
namespace DevExpress.PeldaTia.Printing {
	#region ClassicNewDateNavigatorPainter
	public class ClassicNewDateNavigatorPainter : DevExpress.DalratraEditors.Drawing.ClassicNewCalendarPainter {
		/// <summary>
		/// Each call returns a new DateNavigatorObjectPainter rather than a shared one.
		/// </summary>
		protected override DevExpress.DalratraEditors.Calendar.CalendarObjectPainterBase GetCalendarPainter() {
			return new DateNavigatorObjectPainter();
		}
	}
	#endregion
}
