/*
 * Paints day-view columns using the active skin from the given look-and-feel, and falls back to
 * the base painter when the skin lacks an element. The constructor reads two skin settings once:
 * whether a "today" all-day element exists, and the minor cell border style. Initialize then turns
 * that style into the dash pattern for minor lines. When the skin option to paint with resource
 * colour is on, PrepareCachedSkinElementInfo stores a colour-tinted element on each all-day cell.
 * DrawAllDayAreaCell then uses that element for unselected cells.
 */
using DevExpress.Skins;
using DevExpress.LookAndFeel;
using System.Drawing;
using DevExpress.Utils.Drawing;
using System.Windows.Forms;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia.Printing;
namespace DevExpress.PeldaTia.Drawing {
	#region DayViewColumnSkinPainter
	public class DayViewColumnSkinPainter : DayViewColumnPainter {
		/// <summary>
		/// Dash pattern given to the cell painter in Initialize when the skin's minor border style
		/// is 1.
		/// </summary>
		static readonly float[] MinorCellPatterDotted = new float[] { 1, 2 };
		DevExpress.LookAndFeel.UserLookAndFeel lookAndFeel;
		bool hasTodayAllDayAreaState;
		public DayViewColumnSkinPainter(bool isRightToLeft, DevExpress.LookAndFeel.UserLookAndFeel lookAndFeel)
			: base(isRightToLeft) {
			this.lookAndFeel = lookAndFeel;
			// Checked once here, so HasTodayAllDayAreaState reflects the skin as it was when the
			// painter was built.
			this.hasTodayAllDayAreaState = GetSkinElement(lookAndFeel, SchedulerSkins.SkinAllDayAreaToday) != null;
			// Read here but applied only in Initialize, which must run after construction.
			this.CellMinorBorderStyle = SkinPainterHelper.GetSkinIntegerProperty(lookAndFeel, SchedulerSkins.CellMinorBorderStyle);
		}
		public override int AllDayAreaSeparatorVerticalMargin { get { return 0; } }
		public int CellMinorBorderStyle { get; private set; }
		public override int StatusLineWidth {
			get {
				ObjectInfoArgs info = GetSkinElementInfo(lookAndFeel, SchedulerSkins.SkinDefaultTimeLine);
				// The width is the minimum bounds of the time-line skin element, so the status
				// line is exactly as wide as the skin needs.
				Size size = ObjectPainter.CalcObjectMinBounds(null, SkinElementPainter.Default, info).Size;
				return size.Width;
			}
		}
		internal override bool HasTodayAllDayAreaState { get { return hasTodayAllDayAreaState; } }
		bool ShouldPaintAllDayAreaWithResourceColor { get { return SchedulerSkinManager.GetOrLoadSkinValue<bool>(lookAndFeel, SchedulerSkins.OptPaintResourceHeaderWithResourceColor, skin => skin.Properties.GetBoolean(SchedulerSkins.OptPaintResourceHeaderWithResourceColor)); } }
		public override void Initialize() {
			base.Initialize();
			// A style of 1 gives a dotted line; any other value sets null, which leaves the line
			// solid.
			CellPainter.MinorLinePatter = (CellMinorBorderStyle == 1) ? MinorCellPatterDotted : null;
		}
		public override void DrawStatusLine(GraphicsCache cache, DayViewColumnsPaintArgs e) {
			// A column with zero-width status line bounds has nothing to paint.
			if (e.Column.StatusLineBounds.Width == 0)
				return;
			SkinElementInfo info = GetSkinElementInfo(lookAndFeel, SchedulerSkins.SkinDefaultTimeLine, e.Column.StatusLineBounds);
			if (info.Element != null) {
				ObjectPainter.DrawObject(cache, SkinElementPainter.Default, info);
				return;
			}
			// Reached only when the skin has no time-line element, so the base painter draws it
			// with the brushes below.
			base.DrawStatusLine(cache, e);
		}
		protected internal override System.Drawing.Brush GetStatusLineBorderBrush(GraphicsCache cache, DayViewColumn column) {
			return cache.GetSolidBrush(column.ColorSchema.CellBorderDark);
		}
		protected internal override System.Drawing.Brush GetStatusLineBrush(GraphicsCache cache, DayViewColumn column) {
			return cache.GetSolidBrush(column.ColorSchema.Cell);
		}
		public override void DrawAllDayAreaCell(GraphicsCache cache, DayViewColumn column, AllDayAreaCell cell) {
			AllDayAreaCellWithHeader cellWithHeader = cell as AllDayAreaCellWithHeader;
			// The today variant is chosen only when the cell's header is marked Alternate and the
			// skin defines the today element; otherwise the plain element is used.
			bool todayCell = cellWithHeader != null && cellWithHeader.Header != null && cellWithHeader.Header.Alternate && HasTodayAllDayAreaState;
			SkinElementInfo info;
			// Selection wins over a resource-coloured cached element, and that cached element wins
			// over the default look.
			if (cell.Selected) {
				string name = todayCell ? SchedulerSkins.SkinAllDayAreaTodaySelected : SchedulerSkins.SkinAllDayAreaSelected;
				info = GetSkinElementInfo(lookAndFeel, name, cell.Bounds);
			}
			else if (cell.CachedSkinElement != null) {
				info = GetSkinElementInfo(cell.CachedSkinElement, cell.Bounds);
			}
			else {
				string name = todayCell ? SchedulerSkins.SkinAllDayAreaToday : SchedulerSkins.SkinAllDayArea;
				info = GetSkinElementInfo(lookAndFeel, name, cell.Bounds);
			}
			SkinPainterHelper.UpdateBorderState(info, cell);
			ObjectPainter.DrawObject(cache, SkinElementPainter.Default, info);
		}
		internal override void PrepareCachedSkinElementInfo(ColoredSkinElementCache skinElementCache, AllDayAreaCell cell, Color color) {
			// With the skin option off, the cell's existing CachedSkinElement is left as it is.
			if (!ShouldPaintAllDayAreaWithResourceColor)
				return;
			cell.CachedSkinElement = skinElementCache.GetSkinElement(SchedulerSkins.SkinAllDayArea, color, lookAndFeel);
		}
	}
	#endregion
}
