/*
 * Shows scheduler appointments as an agenda list by binding one row per appointment to an embedded
 * grid and letting the grid measure, paint and hit-test them. The preliminary pass builds the row
 * objects, applies display options, binds them as the grid's data source and syncs selection. The
 * final pass sizes the resource, time and preview areas from the view's bounds. Grid events,
 * subscribed in the constructor and removed in Dispose, style and custom-draw the time, subject
 * and resource cells and size rows to match that drawing. Painting and hit testing route through
 * the grid, with points mapped between the two controls' coordinates.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Drawing.Helpers;
using DevExpress.Utils;
using DevExpress.Utils.Text;
using DevExpress.PeldaTia.Internal;
using DevExpress.PeldaTia.Native;
using DevExpress.DalratraGrid.Columns;
using DevExpress.DalratraGrid.Drawing;
using DevExpress.DalratraGrid.Views.Base;
using DevExpress.DalratraGrid.Views.Grid;
using DevExpress.DalratraGrid.Views.Grid.ViewInfo;
using DevExpress.DalratraGrid;
using DevExpress.PeldaTia.Internal.Drawing;
using DevExpress.PeldaTia.Drawing.Internal;
using DevExpress.Utils.Html;
using DevExpress.Skins;
using DevExpress.Utils.Text.Internal;
using System.Threading;
using DevExpress.Utils.Svg;
using System.Linq;
using DevExpress.Utils.Drawing.DirectX;

namespace DevExpress.PeldaTia.Drawing {
	#region AgendaViewInfo
	public class AgendaViewInfo : SchedulerViewInfoBase {
		#region Constants
		/// <summary>
		/// Gap in pixels placed before the first image or text in a cell and after each image, in
		/// both drawing and row-height measuring.
		/// </summary>
		const int AppointmentImageIndent = 3;
		/// <summary>
		/// Extra pixels added to the resource column's best-fit width so its text does not touch
		/// the next column.
		/// </summary>
		const int ResourceRightPadding = 10;
		#endregion
		/// <summary>
		/// Keeps the scheduler's appointment selection and the grid's row selection in step;
		/// disposed in Dispose.
		/// </summary>
		readonly SchedulerToGridSelectionSynchronizer selectionSynchronizer;
		readonly Image appointmentStartContinueArrow;
		readonly Image appointmentEndContinueArrow;
		readonly SvgImage appointmentStartContinueArrowSvg;
		readonly SvgImage appointmentEndContinueArrowSvg;
		public AgendaViewInfo(AgendaView view)
			: base(view) {
			SubscribeGridViewEvents();
			selectionSynchronizer = CreateSelectionSynchronizer();

			Image arrowRight = AppointmentContentLayoutCalculator.GetArrowImage("AppointmentStartContinueArrow");
			Image arrowLeft = AppointmentContentLayoutCalculator.GetArrowImage("AppointmentEndContinueArrow");
			SvgImage arrowRightSvg = AppointmentContentLayoutCalculator.GetArrowImageSvg("AppointmentStartContinueArrow");
			SvgImage arrowLeftSvg = AppointmentContentLayoutCalculator.GetArrowImageSvg("AppointmentEndContinueArrow");
			// In right-to-left layouts the start and end arrow images are swapped, so the start
			// arrow drawn at the cell's leading edge is the left-hand image.
			if (view.Control.IsRightToLeft) {
				appointmentStartContinueArrow = arrowLeft;
				appointmentEndContinueArrow = arrowRight;
				appointmentStartContinueArrowSvg = arrowLeftSvg;
				appointmentEndContinueArrowSvg = arrowRightSvg;
			}
			else {
				appointmentStartContinueArrow = arrowRight;
				appointmentEndContinueArrow = arrowLeft;
				appointmentStartContinueArrowSvg = arrowRightSvg;
				appointmentEndContinueArrowSvg = arrowLeftSvg;
			}
		}
		#region Properties
		public GridControl GridControl { get { return View.GridControl; } }
		public List<AgendaAppointmentViewInfo> AgendaAppointmentViewInfos { get { return PreliminaryLayoutResult.AgendaAppointmentViewInfos; } }
		public new AgendaView View { get { return (AgendaView)base.View; } }
		internal new AgendaViewPreliminaryLayoutResult PreliminaryLayoutResult { get { return (AgendaViewPreliminaryLayoutResult)base.PreliminaryLayoutResult; } }
		internal override bool HasVerticalSeparator { get { return false; } }
		#endregion
		/// <summary>
		/// Order matters: appointments are computed first, the top row is remembered, and changes
		/// are batched between BeginUpdate and EndUpdate. Calculated is set before selection is
		/// synced, and the saved top row is restored after the data source is replaced so the
		/// scroll position survives rebinding.
		/// </summary>
		public override void CalcPreliminaryAppointments() {
			base.CalcPreliminaryAppointments();
			CalculateAppointments();
			SchedulerGridView gridView = GridControl.MainView as SchedulerGridView;
			// int.MinValue marks that no grid view was found, so no top row is restored later.
			int currentTopRowIndex = int.MinValue;
			if (gridView != null)
				currentTopRowIndex = gridView.TopRowIndex;
			gridView.BeginUpdate();
			ApplyAppointmentDisplayOptions(gridView, View.AppointmentDisplayOptions);
			GridControl.DataSource = PreliminaryLayoutResult.AgendaAppointmentViewInfos;
			CalcPreliminaryNavigationButtons(System.Threading.CancellationToken.None);
			// PrepareChangeActionsCore keeps asking for a preliminary recalculation until this
			// flag is set.
			PreliminaryLayoutResult.Calculated = true;
			selectionSynchronizer.SynchronizeWithGrid();
			if (currentTopRowIndex != int.MinValue)
				gridView.TopRowIndex = currentTopRowIndex;
			gridView.EndUpdate();
			gridView.AssignAppearance();
		}
		/// <summary>
		/// Sizes the resource column first, then lets the base class lay out, then fits the grid to
		/// the view's bounds and sizes the time column and preview indent.
		/// </summary>
		public override void CalcFinalLayout() {
			SchedulerGridView gridView = GridControl.MainView as SchedulerGridView;
			if(View.AppointmentDisplayOptions.ShowResource) {
				GridColumn resourceColumn = gridView.Columns["ResourceText"];
				// Clearing the limits lets best fit measure the column freely; limits are set
				// again only when the best width does not fit.
				resourceColumn.MinWidth = 0;
				resourceColumn.MaxWidth = 0;
				if(View.AppointmentDisplayOptions.ResourceAreaWidth != 0)
					resourceColumn.Width = View.AppointmentDisplayOptions.ResourceAreaWidth;
				else {
					bool isColumnWidthFixed = resourceColumn.OptionsColumn.FixedWidth;
					resourceColumn.OptionsColumn.FixedWidth = false;
					gridView.BestFitColumns();
					Padding userCellPadding = gridView.UserCellPadding;
					// Worked case: bounds 800, status line padding 10, cell padding 10 give 780;
					// minus a 100 px time column gives 680; with subject 300 and left padding 5
					// the cap is 375. A best width of 120 becomes 130 and fits, so no limits are
					// set.
					int contentWidth = Bounds.Width - gridView.StatusLinePadding.Size.Width - userCellPadding.Size.Width;
					int contentWidthWithoutTimeColumn = contentWidth - gridView.Columns["Time"]?.Width ?? 0;
					int subjectColumnWidth = gridView.Columns["Subject"]?.Width ?? 0;
					int resourceColumnWidth = resourceColumn.GetBestWidth() + ResourceRightPadding;
					int maxResourceColumnWidth = contentWidthWithoutTimeColumn - subjectColumnWidth - userCellPadding.Left;
					// When the best width exceeds the space left, the cap stays as computed while
					// the subject column is narrower than it, otherwise it drops to a third of the
					// width without the time column; MinWidth is the cap or 50, whichever is
					// smaller.
					if(maxResourceColumnWidth < resourceColumnWidth) {
						if(subjectColumnWidth < maxResourceColumnWidth)
							maxResourceColumnWidth = System.Math.Max(1, maxResourceColumnWidth);
						else
							maxResourceColumnWidth = contentWidthWithoutTimeColumn / 3;
						resourceColumn.MaxWidth = maxResourceColumnWidth;
						resourceColumn.MinWidth = System.Math.Min(50, maxResourceColumnWidth);
					}
					resourceColumn.Width = resourceColumnWidth;
					// Restores the fixed-width setting that was lifted for best fit.
					resourceColumn.OptionsColumn.FixedWidth = isColumnWidthFixed;
				}
			}
			base.CalcFinalLayout();
			if(!GridControl.IsLoaded)
				GridControl.ForceInitialize();
			GridViewInfo gridViewInfo = gridView.GetViewInfo() as GridViewInfo;
			int timeColumnWidth2 = CalculateTimeWidth((AgendaViewAppointmentDisplayOptions)this.AppointmentDisplayOptions, gridViewInfo != null ? gridViewInfo.CellPadding.Horizontal : 0);
			GridControl.Bounds = Bounds;
			GridColumn column = gridView.Columns["Time"];
			// The time column never takes more than half of the view: with bounds 800 and a
			// measured width of 450 it gets 400.
			column.Width = timeColumnWidth2 > Bounds.Width / 2 ? Bounds.Width / 2 : timeColumnWidth2;
			if (gridViewInfo == null)
				return;
			int indentCorrection = CalculatePreviewIndentCorrection(gridViewInfo);
			// Preview text starts right of the time column: with a correction of -4, left cell
			// padding 2 and a 100 px time column, the indent is -4 + 3 + 2 + 100 = 101.
			gridView.PreviewIndent = indentCorrection + AppointmentImageIndent + gridViewInfo.CellPadding.Left + column.Width;
			ExecuteNavigationButtonsIntervalCalculation(CancellationToken.Token);
		}
		/// <summary>The control paints the agenda as its grid draws itself, at the view's place.</summary>
		public override void Paint(GraphicsCache cache) {
			// Shifts the origin so the grid, which draws from its own top-left, lands at the
			// view's bounds; the second transform undoes the shift for later painting.
			cache.Graphics.TranslateTransform(Bounds.X, Bounds.Y);
			((AgendaGridControl)GridControl).DrawToBitmap(cache.Graphics, GridControl.ClientRectangle);
			cache.Graphics.TranslateTransform(-Bounds.X, -Bounds.Y);
		}
		public override bool MakeAppointmentVisibleInScrollContainers(Appointment appointment) {
			return base.MakeAppointmentVisibleInScrollContainers(appointment);
		}
		/// <summary>
		/// Returns the row object below the focused row, or the focused row itself when it is the
		/// last one; null when the main view is not a grid view or the row is not an appointment
		/// row.
		/// </summary>
		internal AgendaAppointmentViewInfo SelectNextAppointmentViewInfo() {
			GridView gridView = View.GridControl.MainView as GridView;
			if(gridView == null)
				return null;
			return GetViewInfoByRowHandle(gridView, gridView.IsLastRow ? gridView.FocusedRowHandle : (gridView.FocusedRowHandle + 1));
		}
		/// <summary>
		/// Mirror of SelectNextAppointmentViewInfo: stays on the first row instead of moving above
		/// it.
		/// </summary>
		internal AgendaAppointmentViewInfo SelectPrevAppointmentViewInfo() {
			GridView gridView = View.GridControl.MainView as GridView;
			if(gridView == null)
				return null;
			return GetViewInfoByRowHandle(gridView, gridView.IsFirstRow ? gridView.FocusedRowHandle : (gridView.FocusedRowHandle - 1));
		}
		protected internal override ViewInfoBasePreliminaryLayoutResult CreatePreliminaryLayoutResult() {
			return new AgendaViewPreliminaryLayoutResult();
		}
		/// <summary>
		/// Empty because content layout for every row already runs in CalculateAppointments during
		/// the preliminary pass.
		/// </summary>
		protected internal override void ExecuteAppointmentLayoutCalculatorCore(GraphicsCache cache) {
		}
		/// <summary>
		/// Asks the grid what lies under the point; empty space and group row selectors fall back
		/// to the scheduler's own hit testing, anything else is wrapped so its grid hit info
		/// travels to CalculateAppointmentsHitInfo.
		/// </summary>
		protected internal override SchedulerHitInfo CalculateLayoutHitInfo(Point pt) {
			BaseView gridView = View.GridControl.MainView;
			GridHitInfo hitInfo = (GridHitInfo)gridView.CalcHitInfo(TranslateToGridFromSchedulerPoint(pt));
			if(hitInfo.HitTest == GridHitTest.None || hitInfo.HitTest == GridHitTest.GroupRowSelector)
				return base.CalculateLayoutHitInfo(pt);
			return new AgendaGridSchedulerHitInfo(hitInfo);
		}
		/// <summary>
		/// Layout customization is not raised for this view; the method always reports false.
		/// </summary>
		protected internal override bool RaiseLayoutViewInfoCustomizing(LayoutElementKind kind, GraphicsCache cache) {
			return false;
		}
		/// <summary>
		/// Rows, empty rows and row indicators become scheduler hits on the wrapped view info,
		/// selectable-interval cells go to the base logic, and other grid hits are returned
		/// unchanged.
		/// </summary>
		protected internal override SchedulerHitInfo CalculateAppointmentsHitInfo(Point pt, SchedulerHitInfo layoutHitInfo) {
			AgendaGridSchedulerHitInfo hit = layoutHitInfo as AgendaGridSchedulerHitInfo;
			if(hit == null)
				return base.CalculateAppointmentsHitInfo(pt, layoutHitInfo);
			GridHitInfo gridHitInfo = hit.GridHitInfo;
			if(hit.ViewInfo is GridSelectableIntervalViewInfo)
				return base.CalculateAppointmentsHitInfo(pt, layoutHitInfo);
			if(gridHitInfo.HitTest == GridHitTest.EmptyRow || gridHitInfo.HitTest == GridHitTest.Row || gridHitInfo.HitTest == GridHitTest.RowIndicator) {
				SelectableIntervalViewInfo vi = hit.ViewInfo;
				return new SchedulerHitInfo(vi, hit.ViewInfo.HitTestType);
			}
			else return layoutHitInfo;
		}
		/// <summary>
		/// Each handler here is removed in UnsubscribeGridViewEvents; removing a new delegate over
		/// the same method detaches the earlier one, so the two lists must stay identical.
		/// </summary>
		protected internal virtual void SubscribeGridViewEvents() {
			GridView gridView = View.GridControl.MainView as GridView;
			gridView.FocusedRowChanged += new FocusedRowChangedEventHandler(OnGridViewFocusedRowChanged);
			gridView.GroupRowCollapsing += new RowAllowEventHandler(OnGridViewGroupRowCollapsing);
			gridView.RowCellStyle += new RowCellStyleEventHandler(OnGridViewRowCellStyle);
			gridView.CustomDrawCell += new RowCellCustomDrawEventHandler(OnGridViewCustomDrawCell);
			gridView.CalcRowHeight += new RowHeightEventHandler(OnGridViewCalcRowHeight);
		}
		protected internal virtual void UnsubscribeGridViewEvents() {
			GridView gridView = View.GridControl.MainView as GridView;
			if (gridView == null)
				return;
			gridView.FocusedRowChanged -= new FocusedRowChangedEventHandler(OnGridViewFocusedRowChanged);
			gridView.GroupRowCollapsing -= new RowAllowEventHandler(OnGridViewGroupRowCollapsing);
			gridView.RowCellStyle -= new RowCellStyleEventHandler(OnGridViewRowCellStyle);
			gridView.CustomDrawCell -= new RowCellCustomDrawEventHandler(OnGridViewCustomDrawCell);
			gridView.CalcRowHeight -= new RowHeightEventHandler(OnGridViewCalcRowHeight);
		}
		protected internal virtual SchedulerToGridSelectionSynchronizer CreateSelectionSynchronizer() {
			return new SchedulerToGridSelectionSynchronizer(View.Control.AppointmentSelectionController, GridControl);
		}
		/// <summary>
		/// Returns a new list, so callers cannot change the row collection bound to the grid.
		/// </summary>
		protected internal override IList<IAppointmentView> GetVisibleAppointmentViewInfos() {
			return new List<IAppointmentView>(PreliminaryLayoutResult.AgendaAppointmentViewInfos);
		}
		protected internal override DxHtmlRootElement GetHorizontalAppointmentHtmlElement(Appointment appointment) {
			return View.Control.HtmlElementController.GetHtmlElement(appointment, View.HtmlTemplates.Appointment);
		}
		protected override void ClearCellContainerAppointments() {
		}
		/// <summary>
		/// Only reports that preliminary layout is needed until CalcPreliminaryAppointments has run
		/// once.
		/// </summary>
		protected override ChangeActions PrepareChangeActionsCore(GraphicsCache cache, Rectangle bounds) {
			if(!PreliminaryLayoutResult.Calculated)
				return ChangeActions.RecalcPreliminaryLayout;
			return ChangeActions.None;
		}
		/// <summary>
		/// Returns a negative shift that pulls preview text left: by the skin's left content margin
		/// when the preview skin defines margins, otherwise by half of the preview text's
		/// horizontal padding.
		/// </summary>
		int CalculatePreviewIndentCorrection(GridViewInfo gridViewInfo) {
			int indent;
			SkinPaddingEdges rowMargins = GetPreviewRowContentMargins();
			if(rowMargins == null || rowMargins.IsEmpty)
				indent = -gridViewInfo.Painter.ElementsPainter.RowPreview.GetPreviewTextHorizontalPadding(gridViewInfo) / 2;
			else
				indent = -GetPreviewRowContentMargins().Left;
			return indent;
		}
		/// <summary>
		/// The grid is a separate control, so scheduler client points go through screen coordinates
		/// to become grid client points.
		/// </summary>
		Point TranslateToGridFromSchedulerPoint(Point pt) {
			Point drawingPoint = View.Control.PointToScreen(pt);
			return GridControl.PointToClient(drawingPoint);
		}
		void ApplyAppointmentDisplayOptions(SchedulerGridView gridView, AgendaViewAppointmentDisplayOptions options) {
			gridView.Columns["ResourceText"].Visible = options.ShowResource;
			// The time column holds start and end times, continue arrows and labels, so it is
			// shown when any of them is on and is then moved to the first position.
			gridView.Columns["Time"].Visible = options.StartTimeVisibility != AppointmentTimeVisibility.Never
												|| options.EndTimeVisibility != AppointmentTimeVisibility.Never
												|| options.ContinueArrowDisplayType != AppointmentContinueArrowDisplayType.Never
												|| options.ShowLabel;
			if (gridView.Columns["Time"].Visible)
				gridView.Columns["Time"].VisibleIndex = 0;
			gridView.RowHeight = options.SubjectAreaHeight;
		}
		/// <summary>
		/// Builds one row object per appointment in the visible interval, then lays out each row's
		/// content. The control's layout events are attached to the calculator only for the loop.
		/// Selection is then applied to the first cell container, which must exist.
		/// </summary>
		void CalculateAppointments() {
			AgendaViewAppointmentsCalculator calculator = new AgendaViewAppointmentsCalculator();
			calculator.CalculateAppointmentViewInfos(View.GetAppointments(), VisibleIntervals.Interval, TimeZoneHelper, this, PreliminaryLayoutResult);
			AgendaAppointmentContentLayoutCalculator layoutCalculator = new AgendaAppointmentContentLayoutCalculator(this, Painter.AppointmentPainter);
			View.Control.SubscribeAppointmentContentLayoutCalculatorEvents(layoutCalculator);
			foreach (var viewInfo in PreliminaryLayoutResult.AgendaAppointmentViewInfos)
				layoutCalculator.CalculateContentLayout(viewInfo);
			View.Control.UnsubscribeAppointmentContentLayoutCalculatorEvents(layoutCalculator);
			UpdateAppointmentsSelection(PreliminaryLayoutResult.CellContainers[0]);
		}
		int CalculateTimeWidth(AgendaViewAppointmentDisplayOptions options, int horizontalPadding) {
			AgendaGridLayoutCalculator calculator = new AgendaGridLayoutCalculator(options, GetArrowImageWidth(), AppointmentImageIndent, horizontalPadding, ScaleDPI, View.Control?.DirectXProvider?.DirectXPaint);
			return calculator.CalculateTimeWidth(PaintAppearance.Appointment);
		}
		int GetArrowImageWidth() {
			if(appointmentEndContinueArrow != null)
				return appointmentStartContinueArrow.Width;
			return (int)(appointmentStartContinueArrowSvg?.Width ?? 0);
		}
		/// <summary>
		/// Subject text is bolded when requested, and all three content columns align text to the
		/// top so multi-line rows start on the first line.
		/// </summary>
		void OnGridViewRowCellStyle(object sender, RowCellStyleEventArgs e) {
			string fieldName = e.Column.FieldName;
			if(fieldName == "Subject" && View.AppointmentDisplayOptions.SubjectBold)
				e.Appearance.Font = new Font(e.Appearance.Font, FontStyle.Bold);
			if(fieldName == "Subject" || fieldName == "Time" || fieldName == "ResourceText")
				e.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
		}
		/// <summary>
		/// Group rows cannot be collapsed, so every appointment row stays visible.
		/// </summary>
		void OnGridViewGroupRowCollapsing(object sender, RowAllowEventArgs e) {
			e.Allow = false;
		}
		/// <summary>
		/// Focus is kept off negative handles. A new focus with no previous row goes to handle 0, a
		/// mouse click restores the previous handle, and keyboard movement steps one row past the
		/// skipped row in the travel direction.
		/// </summary>
		void OnGridViewFocusedRowChanged(object sender, FocusedRowChangedEventArgs e) {
			if (e.FocusedRowHandle == DevExpress.DalratraGrid.GridControl.NewItemRowHandle || e.FocusedRowHandle == DevExpress.DalratraGrid.GridControl.AutoFilterRowHandle)
				return;
			GridView gridView = (GridView)sender;
			if(e.FocusedRowHandle < 0) {  
				int rowHandle;
				if(e.PrevFocusedRowHandle == int.MinValue) 
					rowHandle = 0;
				else if(Control.MouseButtons == MouseButtons.Left || Control.MouseButtons == MouseButtons.Right)
					rowHandle = e.PrevFocusedRowHandle; 
				else {
					int prevVisibleIndex = gridView.GetVisibleIndex(e.PrevFocusedRowHandle);
					int focusedVisibleIndex = gridView.GetVisibleIndex(e.FocusedRowHandle);
					// Moving up from handle 4 onto a row with a negative handle focuses handle 3,
					// moving down focuses 5; the result is then clamped to 0 through DataRowCount
					// - 1.
					if(prevVisibleIndex > focusedVisibleIndex) 
						rowHandle = e.PrevFocusedRowHandle - 1;
					else
						rowHandle = e.PrevFocusedRowHandle + 1; 
					if(rowHandle < 0)
						rowHandle = 0;
					if(rowHandle >= gridView.DataRowCount)
						rowHandle = gridView.DataRowCount - 1;
				}
				gridView.FocusedRowHandle = rowHandle < 0 ? 0 : rowHandle;
			}
		}
		/// <summary>
		/// Draws the time, subject and resource cells itself and marks them handled. Icons are
		/// centered against one line of text and positions pass through the coordinate converter so
		/// the layout mirrors in right-to-left mode.
		/// </summary>
		void OnGridViewCustomDrawCell(object sender, RowCellCustomDrawEventArgs e) {
			SchedulerGridView grid = sender as SchedulerGridView;
			if (grid == null)
				return;
			SchedulerCoordConverter converter = SchedulerCoordConverter.CreateCoordConverter(View.Control.IsRightToLeft);
			Rectangle initialBounds = e.Bounds;
			int avarageTextHeight = e.Appearance.CalcTextSizeInt(e.Cache, "sW", 0).Height;
			// Rounding the line height up to even lets icons center evenly: a 15 px line becomes
			// 16, so a 12 px icon gets a 2 px top offset.
			if(avarageTextHeight % 2 != 0)
				avarageTextHeight++;
			SvgPalette svgPalette = GetPalette(e.Appearance.ForeColor);
			// Time cell: optional start arrow, then text, then an optional end arrow placed after
			// the measured text. With a 10 px arrow and 60 px text, text starts at 13 and the end
			// arrow at 13 + 3 + 60 = 76.
			if(e.Column.FieldName == "Time") {
				int textIndent = AppointmentImageIndent;
				AgendaAppointmentViewInfo vi = GetViewInfoByRowHandle(grid, e.RowHandle);
				if (vi.HasStartContinueItem) {
					Size imageSize = CalcImageSize(appointmentStartContinueArrow, appointmentStartContinueArrowSvg, e.Cache.ScaleFactor);
					Rectangle bounds = new Rectangle(new Point(initialBounds.X, initialBounds.Y + (avarageTextHeight - imageSize.Height) / 2), imageSize);
					DrawStartContinueItem(e.Cache, converter.Transform(initialBounds, bounds), svgPalette);
					textIndent += imageSize.Width;
				}
				Rectangle textBounds = converter.Transform(initialBounds, Rectangle.FromLTRB(initialBounds.Left + textIndent, initialBounds.Top, initialBounds.Right, initialBounds.Bottom));
				e.Appearance.DrawString(e.Cache, e.DisplayText, textBounds);
				if (vi.HasEndContinueItem) {
					Size textSize = e.Appearance.CalcTextSizeInt(e.Cache, e.DisplayText, 0);
					Size imageSize = CalcImageSize(appointmentEndContinueArrow, appointmentEndContinueArrowSvg, e.Cache.ScaleFactor);
					Rectangle bounds = new Rectangle(new Point(initialBounds.X + textIndent + AppointmentImageIndent + textSize.Width, initialBounds.Y + (avarageTextHeight - imageSize.Height) / 2), imageSize);
					DrawEndContinueItem(e.Cache, converter.Transform(initialBounds, bounds), svgPalette);
				}
				e.Handled = true;
			}
			// Subject cell: image items go left to right, each advancing the indent by its width
			// plus 3, so two 16 px images put text at 3 + 19 + 19 = 41. Text then draws as
			// formatted string, HTML element or plain text.
			if(e.Column.FieldName == "Subject") {
				int textIndent = AppointmentImageIndent;
				AgendaAppointmentViewInfo vi = GetViewInfoByRowHandle(grid, e.RowHandle);
				foreach (ViewInfoItem item in vi.Items) {
					ViewInfoImageItem imageItem = item as ViewInfoImageItem;
					if (imageItem == null)
						continue;
					Size imageSize = CalcImageSize(imageItem.Image, imageItem.SvgImage, e.Cache.ScaleFactor);
					int yOffset = (avarageTextHeight - imageSize.Height) / 2;
					Rectangle bounds = converter.Transform(initialBounds, new Rectangle(new Point(initialBounds.X + textIndent, initialBounds.Y + yOffset), imageSize));
					DrawImageItem(e.Cache, imageItem, bounds, svgPalette);
					textIndent += imageSize.Width + AppointmentImageIndent;
				}
				Rectangle imageRectangle = converter.Transform(initialBounds, Rectangle.FromLTRB(initialBounds.Left + textIndent, initialBounds.Top, initialBounds.Right, initialBounds.Bottom));
				// Without a fixed subject height, multi-line subjects or auto height, the text box
				// is cut to one line height.
				if (View.AppointmentDisplayOptions.SubjectAreaHeight != 0 || View.AppointmentDisplayOptions.AllowMultiLineSubject || AppointmentAutoHeight)
					e.Appearance.TextOptions.WordWrap = WordWrap.Wrap;
				else
					imageRectangle.Height = avarageTextHeight;
				if (View.GetAllowHtmlText()) {
					e.Appearance.TextOptions.WordWrap = WordWrap.Wrap;
					StringCalculateArgs args = new StringCalculateArgs(e.Cache, e.Appearance, e.DisplayText, imageRectangle, View);
					args.AllowPartiallyVisibleRows = true;
					args.RoundTextHeight = false;
					StringPainter.Default.DrawString(e.Cache, StringPainter.Default.Calculate(args));
				}
				else if (vi.HtmlElement != null) {
					using (var wrapper = new GraphicsCacheDxHtmlWrapper(e.Cache, grid.Scheduler.HtmlTemplateContext)) {
						vi.HtmlElement.Calc(wrapper, imageRectangle, vi.Appearance.GetFont(), vi.Appearance.GetForeColor());
						vi.HtmlElement.Draw(wrapper);
					}
				}
				else
					e.Appearance.DrawString(e.Cache, e.DisplayText, imageRectangle);
				e.Handled = true;
			}
			if(e.Column.FieldName == "ResourceText") {
				e.Appearance.TextOptions.WordWrap = WordWrap.Wrap;
				e.Appearance.DrawString(e.Cache, e.DisplayText, e.Bounds);
				e.Handled = true;
			}
		}
		/// <summary>
		/// Uses the control's cached appointment image palette for the color, or builds a new
		/// palette when the control or the cache yields none.
		/// </summary>
		SvgPalette GetPalette(Color color) {
			return View?.Control?.ColoredSkinElementCache.GetAppointmentImagePalette(color) ?? AppointmentContentImageContainer.CreateAppointmentImageSvgPalette(color);
		}
		/// <summary>
		/// Bitmap images fill the bounds; SVG images are drawn at their content size centered
		/// inside them.
		/// </summary>
		void DrawImageItem(GraphicsCache cache, ViewInfoImageItem imageItem, Rectangle bounds, SvgPalette palette) {
			if(imageItem.Image != null) {
				cache.DrawImage(imageItem.Image, bounds);
				return;
			}
			if(imageItem.SvgImage != null) {
				Size svgSize = imageItem.CalcContentSize(cache, bounds);
				cache.DrawSvgImage(imageItem.SvgImage, RectangleHelper.GetCenterBounds(bounds, svgSize), palette);
			}
		}
		void DrawStartContinueItem(GraphicsCache cache, Rectangle bounds, SvgPalette palette) {
			if (appointmentStartContinueArrow != null)
				cache.DrawImage(appointmentStartContinueArrow, bounds);
			else if (appointmentStartContinueArrowSvg != null)
				cache.DrawSvgImage(appointmentStartContinueArrowSvg, bounds, palette);
		}

		void DrawEndContinueItem(GraphicsCache cache, Rectangle bounds, SvgPalette palette) {
			if (appointmentEndContinueArrow != null)
				cache.DrawImage(appointmentEndContinueArrow, bounds);
			else if (appointmentEndContinueArrowSvg != null) 
				cache.DrawSvgImage(appointmentEndContinueArrowSvg, bounds, palette);
		}
		/// <summary>
		/// Bitmaps keep their pixel size while SVG sizes are scaled, so a 16 px SVG at factor 1.5
		/// becomes 24 px; with no image the size is empty and adds no indent.
		/// </summary>
		Size CalcImageSize(Image img, SvgImage svgImage, float? scaleFactor) {
			if(img != null)
				return img.Size;
			if(svgImage == null)
				return Size.Empty;
			return new Size((int)(svgImage.Width * (scaleFactor ?? 1.0f)), (int)(svgImage.Height * (scaleFactor ?? 1.0f)));
		}
		/// <summary>
		/// Handlers are detached before the synchronizer is disposed and before the base class
		/// releases its resources.
		/// </summary>
		protected override void Dispose(bool disposing) {
			UnsubscribeGridViewEvents();
			if (selectionSynchronizer != null) {
				selectionSynchronizer.Dispose();
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// Grows a row to fit its subject only when no fixed subject height is set and auto height
		/// or multi-line subjects are on. The text width repeats the subject-cell drawing
		/// arithmetic so measured and drawn wrapping agree.
		/// </summary>
		void OnGridViewCalcRowHeight(object sender, RowHeightEventArgs e) {
			if(View.AppointmentDisplayOptions.SubjectAreaHeight != 0)
				return;
			if (!(AppointmentAutoHeight || View.AppointmentDisplayOptions.AllowMultiLineSubject) || e.RowHandle < 0)
				return;
			SchedulerGridView grid = sender as SchedulerGridView;
			if (grid == null)
				return;
			GridViewInfo viewInfo = grid.GetViewInfo() as GridViewInfo;
			int imageRectangleWidth = AppointmentImageIndent;
			AgendaAppointmentViewInfo gridViewInfo = GetViewInfoByRowHandle(grid, e.RowHandle);
			GraphicsInfo gInfo = new GraphicsInfo();
			// A screen-compatible graphics context scaled by the view's DPI is used for measuring
			// and is released before the height is applied.
			gInfo.AddGraphics(null, ScaleDPI);
			foreach (ViewInfoItem item in gridViewInfo.Items) {
				ViewInfoImageItem imageItem = item as ViewInfoImageItem;
				if (imageItem != null) {
					Size imageSize = CalcImageSize(imageItem.Image, imageItem.SvgImage, gInfo.Cache.ScaleFactor);
					// In auto height mode each image alone can also raise the row to its height
					// plus top and bottom padding.
					if(AppointmentAutoHeight) {
						if(e.RowHeight < imageSize.Height + viewInfo.CellPadding.Bottom + viewInfo.CellPadding.Top)
							e.RowHeight = imageSize.Height + viewInfo.CellPadding.Bottom + viewInfo.CellPadding.Top;
					}
					imageRectangleWidth += imageSize.Width + AppointmentImageIndent;
				}
			}
			GridColumn subjectColumn = grid.Columns["Subject"];
			int width = subjectColumn.VisibleWidth;
			// The width from the grid's current column layout is preferred over the column's
			// VisibleWidth when such an entry exists.
			GridColumnInfoArgs ci = viewInfo.ColumnsInfo.FirstOrDefault<GridColumnInfoArgs>(c => c.Caption == "Subject");
			if (ci != null)
				width = ci.Bounds.Width;
			int imageRectangleTextWidth = width - imageRectangleWidth - viewInfo.CellPadding.Right - viewInfo.CellPadding.Left;
			string text = grid.GetRowCellDisplayText(e.RowHandle, subjectColumn);
			SizeF size = SizeF.Empty;
			// Word wrap is forced on the shared row appearance so CalcTextSize wraps at the given
			// width.
			viewInfo.PaintAppearance.Row.TextOptions.WordWrap = WordWrap.Wrap;
			if (View.GetAllowHtmlText()) {
				StringCalculateArgs calcHotkeyArgs = new StringCalculateArgs(gInfo.Cache, viewInfo.PaintAppearance.Row, text, new Rectangle(0, 0, imageRectangleTextWidth, int.MaxValue), View);
				calcHotkeyArgs.AllowPartiallyVisibleRows = View.GetAllowPartiallyVisibleTextRows();
				calcHotkeyArgs.RoundTextHeight = false;
				size = StringPainter.Default.Calculate(calcHotkeyArgs).Bounds.Size;
			}
			else if (gridViewInfo.HtmlElement != null) {
				using (var wrapper = new GraphicsCacheDxHtmlWrapper(gInfo.Cache, grid.Scheduler.HtmlTemplateContext)) {
					size = gridViewInfo.HtmlElement.Calc(wrapper, new Rectangle(0, 0, imageRectangleTextWidth, int.MaxValue), gridViewInfo.Appearance.GetFont(), gridViewInfo.Appearance.GetForeColor());
				}
			}
			else {
				// The bold font is set only for measuring; the original font is put back and the
				// temporary one disposed.
				var oldFont = viewInfo.PaintAppearance.Row.Font;
				Font boldFont = null;
				if (View.AppointmentDisplayOptions.SubjectBold)
					viewInfo.PaintAppearance.Row.Font = boldFont = new Font(viewInfo.PaintAppearance.Row.Font, FontStyle.Bold);
				size = viewInfo.PaintAppearance.Row.CalcTextSize(gInfo.Cache, text, imageRectangleTextWidth);
				viewInfo.PaintAppearance.Row.Font = oldFont;
				boldFont?.Dispose();
			}
			gInfo.ReleaseGraphics();
			// The row only ever grows: a 37.6 px text height with 2 px top and bottom padding asks
			// for 37 + 4 = 41 px.
			if (e.RowHeight < size.Height + viewInfo.CellPadding.Bottom + viewInfo.CellPadding.Top)
				e.RowHeight = (int)Math.Floor(size.Height) + viewInfo.CellPadding.Bottom + viewInfo.CellPadding.Top;
		}
		/// <summary>
		/// Row objects in the grid are the bound AgendaAppointmentViewInfo items; any other row
		/// gives null.
		/// </summary>
		AgendaAppointmentViewInfo GetViewInfoByRowHandle(BaseView gridView, int rowHandle) {
			return gridView.GetRow(rowHandle) as AgendaAppointmentViewInfo;
		}
		/// <summary>
		/// Returns empty margins when the grid's skin has no preview element.
		/// </summary>
		SkinPaddingEdges GetPreviewRowContentMargins() {
			SkinElement element = GridSkins.GetSkin(GridControl.MainView)[GridSkins.SkinGridPreview];
			if (element == null)
				return SkinPaddingEdges.Empty;
			return element.ContentMargins;
		}
	}
	#endregion
}
