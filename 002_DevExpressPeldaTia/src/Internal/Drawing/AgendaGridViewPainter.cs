/*
 * Paints agenda rows in the scheduler's grid. Each appointment row gets computed bounds and is
 * offered to custom-draw handlers, which can replace its background and content. Otherwise it gets
 * the default grid row plus a status line and a label circle. DrawRow wraps the default drawing in
 * a delegate that is passed to both custom-draw events, so handlers can still call it. Draw paints
 * the whole grid first and then lets the agenda view's painter draw adorners over the grid
 * control.
 */
#region Using Directives

using System.Drawing;
using System.Windows.Forms;
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.DalratraGrid.Skins;
using DevExpress.DalratraGrid.Views.Grid;
using DevExpress.DalratraGrid.Views.Grid.Drawing;
using DevExpress.DalratraGrid.Views.Grid.ViewInfo;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Drawing.Internal;
using DevExpress.PeldaTia.Native;

#endregion

namespace DevExpress.PeldaTia.Internal.Drawing {
	#region AgendaGridViewPainter
	public class AgendaGridViewPainter : GridPainter {
		/// <summary>
		/// Fallback circle size in pixels, used when the skin image is not stretched; the indent is
		/// the distance from the circle's centre to the start of the Subject cell's text.
		/// </summary>
		internal const int LabelCircleDiameter = 12;
		internal const int LabelCircleHorizontalIndent = 12;
		SchedulerGridView SchedulerView { get { return (SchedulerGridView)View; } }
		SchedulerControl SchedulerControl { get { return SchedulerView.Scheduler; } }
		SchedulerCoordConverter CoordConverter { get { return SchedulerCoordConverter.CreateCoordConverter(SchedulerControl.IsRightToLeft); } }
		public AgendaGridViewPainter(SchedulerGridView view) : base(view) {
		}
		protected override void DrawRow(GridViewDrawArgs e, GridRowInfo ri) {
			SchedulerGridDataRowInfo info = ri as SchedulerGridDataRowInfo;
			// Default drawing: the base grid row, then the status line unless the display type is
			// Never, then the label circle if labels are shown; if the active view's options are
			// not agenda options, only the base row is drawn.
			DefaultDrawDelegate drawFullAppointment = delegate() {
				base.DrawRow(e, ri);
				AgendaViewAppointmentDisplayOptions options = SchedulerControl.ActiveView.AppointmentDisplayOptions as AgendaViewAppointmentDisplayOptions;
				if (options == null)
					return;
				if (options.StatusDisplayType != AppointmentStatusDisplayType.Never)
					DrawStatusLine(ri, e.Cache);
				if (options.ShowLabel)
					DrawLabelCircle(ri, e.Cache);
			};
			bool drawInplaceEditor = true;
			if (info != null) {
				// The appointment covers the row plus its preview area; this union becomes the
				// view info's Bounds, which the appointment custom-draw event reports.
				Rectangle appointmentBounds = RectUtils.UnionNonEmpty(info.Bounds, info.PreviewBounds);
				info.AppointmentViewInfo.Bounds = appointmentBounds;
				// Inner bounds drop the status line padding width from the left and then apply the
				// user cell padding. Example: if r is (6,0,194,40) and padding is 4 on every side,
				// Padding.Size is 8x8 and InnerBounds becomes (10,4,186,32).
				Rectangle r = RectUtils.CutFromLeft(appointmentBounds, SchedulerView.StatusLinePadding.Size.Width);
				Padding padding = SchedulerView.UserCellPadding;
				Rectangle innerBounds = new Rectangle(r.X + padding.Left, r.Y + padding.Top,
					r.Width - padding.Size.Width, r.Height - padding.Size.Height);
				info.AppointmentViewInfo.InnerBounds = innerBounds;
				// The background event's result is only recorded on the view info; only the
				// appointment event decides whether the default drawing runs, and a handler that
				// sets Handled suppresses it. Non-scheduler rows always get the default drawing.
				RaiseCustomDrawAppointmentBackground(e.Cache, info.AppointmentViewInfo, appointmentBounds, drawFullAppointment, ri);
				drawInplaceEditor = !RaiseCustomDrawAppointment(e.Cache, info.AppointmentViewInfo, drawFullAppointment);
			}
			if (drawInplaceEditor)
				drawFullAppointment();
		}
		/// <summary>
		/// The paint cache is exposed on the view info only while the event runs; the finally block
		/// clears it even if a handler throws, so the view info does not keep a cache from a
		/// finished paint.
		/// </summary>
		protected internal virtual bool RaiseCustomDrawAppointment(GraphicsCache cache, AppointmentViewInfo viewInfo, DefaultDrawDelegate defaultDrawDelegate) {
			viewInfo.Cache = cache;
			try {
				CustomDrawObjectEventArgs e = new CustomDrawObjectEventArgs(viewInfo, viewInfo.Bounds, defaultDrawDelegate);
				SchedulerControl.RaiseCustomDrawAppointment(e);
				return e.Handled;
			} finally {
				viewInfo.Cache = null;
			}
		}
		bool RaiseCustomDrawAppointmentBackground(GraphicsCache cache, AgendaAppointmentViewInfo viewInfo, Rectangle bounds, DefaultDrawDelegate defaultDrawDelegate, GridRowInfo rowInfo) {
			viewInfo.Cache = cache;
			try {
				CustomDrawObjectEventArgs e = new CustomDrawObjectEventArgs(viewInfo, bounds, defaultDrawDelegate);
				SchedulerControl.RaiseCustomDrawAppointmentBackground(e);
				if (e.Handled)
					viewInfo.BackgroundCustomized = true;
				return e.Handled;
			} finally {
				viewInfo.Cache = null;
			}
		}
		void DrawLabelCircle(GridRowInfo ri, GraphicsCache cache) {
			SchedulerGridView gridView = View as SchedulerGridView;
			GridDataRowInfo info = ri as GridDataRowInfo;
			if (gridView == null || info == null)
				return;
			// The label is looked up by the appointment's LabelKey; nothing is drawn without a
			// label, for a label with the none color id, or when the row has no Subject column
			// cell.
			AgendaAppointmentViewInfo agendaViewViewInfo = View.GetRow(ri.RowHandle) as AgendaAppointmentViewInfo;
			GridCellInfo subjectCellInfo = info.Cells.Find(delegate(GridCellInfo c) { return c.Column.FieldName == "Subject"; });
			SchedulerControl control = gridView.Scheduler;
			AppointmentLabel label = control.GetLabel(agendaViewViewInfo.Appointment.LabelKey);
			if (label == null || label.ColorId == SchedulerColorId.NoneLabel || subjectCellInfo == null)
				return;
			SchedulerViewInfoBase viewInfo = control.ActiveView.ViewInfo;
			SkinElement element;
			lock (SchedulerSkinManager.GlobalLock) {
				element = viewInfo.ColoredSkinElementCache.GetAppointmentSkinElement(SchedulerSkins.SkinLabelCircle, agendaViewViewInfo.LabelColor, SchedulerView.Scheduler.LookAndFeel);
			}
			SchedulerCoordConverter converter = CoordConverter;
			Rectangle cellValueRect = subjectCellInfo.CellValueRect;
			int rowHeight = ri.Appearance.CalcTextSizeInt(cache, "sW", 0).Height;
			SkinImage image = element.Image;
			Size labelCircleSize = image != null && image.Stretch == SkinImageStretch.Stretch ? image.GetImageBounds(0).Size : new Size(LabelCircleDiameter, LabelCircleDiameter);
			// The circle is centred LabelCircleHorizontalIndent pixels left of the text start and
			// centred vertically on one text line. Example: a cell value rect at (100,50), a 12x12
			// circle and a 16-pixel line give (100-12-6, 50+(16-12)/2) = (82,52).
			Point labelCircleLocation = new Point(cellValueRect.X - LabelCircleHorizontalIndent - labelCircleSize.Width / 2, cellValueRect.Y + (rowHeight - labelCircleSize.Height) / 2);
			Rectangle bounds = converter.Transform(cellValueRect, new Rectangle(labelCircleLocation, labelCircleSize));
			ObjectPainter.DrawObject(cache, SkinElementPainter.Default, new SkinElementInfo(element, bounds));
		}
		void DrawStatusLine(GridRowInfo ri, GraphicsCache cache) {
			GridDataRowInfo info = ri as GridDataRowInfo;
			SchedulerGridView gridView = this.View as SchedulerGridView;
			if (info == null || gridView == null)
				return;
			AgendaAppointmentViewInfo agendaViewViewInfo = View.GetRow(ri.RowHandle) as AgendaAppointmentViewInfo;
			Rectangle bounds = info.Bounds;
			// The bar starts inside the row's top-left padding and spans the row plus preview
			// height, minus the top and bottom padding. Example: a row height of 30, a preview of
			// 20 and padding 2 at top and bottom give a 46-pixel bar that is StatusLineWidth wide.
			Point location = new Point(bounds.X + gridView.StatusLinePadding.Left, bounds.Y + gridView.StatusLinePadding.Top);
			Size size = new Size(gridView.StatusLineWidth, info.Bounds.Height + info.PreviewBounds.Height - gridView.StatusLinePadding.Bottom - gridView.StatusLinePadding.Top);
			Brush brush = agendaViewViewInfo.Status.GetBrush();
			if (brush != null)
				cache.FillRectangle(brush, CoordConverter.Transform(bounds, new Rectangle(location, size)));
		}
		public override void Draw(ViewDrawArgs ee) {
			ee.ViewInfo.PaintAppearance.UpdateRightToLeft(SchedulerView.Scheduler.IsRightToLeft);
			base.Draw(ee);
			if (SchedulerView == null)
				return;
			SchedulerViewInfoBase viewInfo = SchedulerView.Scheduler.AgendaView.ViewInfo;
			AgendaViewPainter viewPainter = SchedulerView.Scheduler.AgendaView.ViewInfo.Painter as AgendaViewPainter;
			viewPainter.DrawAsAdorner(View.GridControl, ee, viewInfo);
		}
	}
	#endregion
}
