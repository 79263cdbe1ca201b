using System.Drawing;
using DevExpress.Skins;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Native;
namespace DevExpress.PeldaTia.Drawing {
	#region AllDayAreaCell
	/// <summary>A day column's cell of the all-day area, where appointments of a day or longer lie.</summary>
	public class AllDayAreaCell : SchedulerViewCellBase {
		public AllDayAreaCell() {
		}
		public override SchedulerHitTest HitTestType { get { return SchedulerHitTest.AllDayArea; } }
		/// <summary>Where the cell's appointments go: the whole cell.</summary>
		public virtual Rectangle ContentBounds { get { return Bounds; } }
		/// <summary>The skin element tinted with the cell's resource colour that the cell is drawn from, where the skin paints with resource colours.</summary>
		internal SkinElement CachedSkinElement { get; set; }
		/// <summary>Takes the cell's colours, normal and selected, from the view's appearances: the today ones when the cell is today.</summary>
		internal virtual void CalculateFinalAppearance(DevExpress.Utils.AppearanceObject cellAppearance, DevExpress.Utils.AppearanceObject selectedCellAppearance, DevExpress.Utils.AppearanceObject todayCellAppearance, DevExpress.Utils.AppearanceObject todaySelectedCellAppearance) {
			bool today = Interval != null && Interval.Start.Date == System.DateTime.Today;
			Appearance.Assign(today ? todayCellAppearance : cellAppearance);
			SelectionAppearance.Assign(today ? todaySelectedCellAppearance : selectedCellAppearance);
		}
	}
	#endregion
	#region DayViewColumnPainter
	/// <summary>
	/// Paints a day column: its time cells (through the cell painter), the status line at its left
	/// edge, and its cell of the all-day area.
	/// </summary>
	public class DayViewColumnPainter : ViewPainterBase {
		public DayViewColumnPainter(bool isRightToLeft)
			: base(isRightToLeft) {
			CellPainter = CreateCellPainter();
		}
		public TimeCellPainter CellPainter { get; private set; }
		/// <summary>Space kept above and below the line under the all-day area.</summary>
		public virtual int AllDayAreaSeparatorVerticalMargin { get { return 2; } }
		/// <summary>The width of the strip at a column's left edge that shows its appointments' statuses.</summary>
		public virtual int StatusLineWidth { get { return 5; } }
		/// <summary>Whether the current day's all-day cell is drawn apart from the others.</summary>
		internal virtual bool HasTodayAllDayAreaState { get { return false; } }
		protected virtual TimeCellPainter CreateCellPainter() {
			return new TimeCellPainter(IsRightToLeft);
		}
		public override void Initialize() {
			base.Initialize();
			CellPainter.ScaleDPI = ScaleDPI;
			CellPainter.Initialize();
		}
		/// <summary>The column's cells in sight, then its status line.</summary>
		public virtual void DrawColumn(GraphicsCache cache, DayViewColumnsPaintArgs e, ISupportCustomDraw customDrawProvider) {
			CellPainter.DrawCells(cache, e.Column.Cells, e, customDrawProvider);
			DrawStatusLine(cache, e);
		}
		/// <summary>Fills the column's status line in its colour schema's cell colour, with a border line at its right.</summary>
		public virtual void DrawStatusLine(GraphicsCache cache, DayViewColumnsPaintArgs e) {
			Rectangle bounds = e.Column.StatusLineBounds;
			if (bounds.Width <= 0 || bounds.Height <= 0)
				return;
			cache.FillRectangle(GetStatusLineBrush(cache, e.Column), bounds);
			cache.FillRectangle(GetStatusLineBorderBrush(cache, e.Column), RectUtils.GetRightSideRect(bounds, 1));
		}
		/// <summary>An appointment's piece of a status line in the status's brush, closed by a line in its border colour where the appointment starts or ends.</summary>
		public virtual void DrawStatusLineAppointmentStatus(GraphicsCache cache, AppointmentStatusViewInfo status) {
			Rectangle bounds = status.Bounds;
			if (bounds.Width <= 0 || bounds.Height <= 0 || status.Status == null)
				return;
			cache.FillRectangle(status.Brush, bounds);
			if (status.HasTopBorder)
				cache.FillRectangle(status.BorderColor, new Rectangle(bounds.Left, bounds.Top, bounds.Width, 1));
			if (status.HasBottomBorder)
				cache.FillRectangle(status.BorderColor, new Rectangle(bounds.Left, bounds.Bottom - 1, bounds.Width, 1));
		}
		protected internal virtual Brush GetStatusLineBorderBrush(GraphicsCache cache, DayViewColumn column) {
			return cache.GetSolidBrush(column.ColorSchema != null ? column.ColorSchema.CellBorderDark : SystemColors.ControlDark);
		}
		protected internal virtual Brush GetStatusLineBrush(GraphicsCache cache, DayViewColumn column) {
			return cache.GetSolidBrush(SystemColors.Window);
		}
		/// <summary>Fills the all-day cell in its appearance (the selection's when selected) and draws its borders in the appearance's border colour.</summary>
		public virtual void DrawAllDayAreaCell(GraphicsCache cache, DayViewColumn column, AllDayAreaCell cell) {
			DevExpress.Utils.AppearanceObject appearance = cell.Selected ? cell.SelectionAppearance : cell.Appearance;
			appearance.FillRectangle(cache, cell.Bounds);
			Brush border = cell.Appearance.GetBorderBrush(cache);
			foreach (Rectangle side in new[] { cell.LeftBorderBounds, cell.TopBorderBounds, cell.RightBorderBounds, cell.BottomBorderBounds })
				if (side.Width > 0 && side.Height > 0)
					cache.FillRectangle(border, side);
		}
		internal virtual void PrepareCachedSkinElementInfo(ColoredSkinElementCache skinElementCache, AllDayAreaCell cell, Color color) {
		}
	}
	#endregion
}
