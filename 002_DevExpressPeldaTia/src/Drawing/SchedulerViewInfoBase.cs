using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Native;

namespace DevExpress.PeldaTia {
	#region SchedulerColorSchema
	/// <summary>
	/// The colours of one resource's cells: CellLight for the usual cells (work time), Cell for the
	/// alternate ones (time off, days out of scope), and the border colours of each.
	/// </summary>
	public class SchedulerColorSchema : SchedulerColorSchemaBase, ICloneable {
		public SchedulerColorSchema() : this(Color.FromArgb(255, 244, 188), Color.FromArgb(255, 255, 213)) {
		}
		public SchedulerColorSchema(Color cell, Color cellLight) {
			Cell = cell;
			CellLight = cellLight;
			CellBorderDark = ControlPaint.Dark(cell, 0.1f);
			CellLightBorderDark = ControlPaint.Dark(cellLight, 0.1f);
		}
		public Color Cell { get; set; }
		public Color CellLight { get; set; }
		public Color CellBorderDark { get; set; }
		public Color CellLightBorderDark { get; set; }
		public object Clone() {
			return MemberwiseClone();
		}
		static class ControlPaint {
			public static Color Dark(Color color, float percent) {
				return Color.FromArgb(color.A, (int)(color.R * (1 - percent)), (int)(color.G * (1 - percent)), (int)(color.B * (1 - percent)));
			}
		}
	}
	#endregion
}
namespace DevExpress.PeldaTia.Drawing {
	#region SchedulerViewCellBase
	/// <summary>One cell of a view: an interval of one resource at its bounds.</summary>
	public abstract class SchedulerViewCellBase : BorderObjectViewInfo, ISchedulerObjectAnchor, ITimeCell {
		AppearanceObject appearance = new AppearanceObject();
		AppearanceObject selectionAppearance = new AppearanceObject();
		protected SchedulerViewCellBase() {
		}
		protected SchedulerViewCellBase(TimeInterval interval, Resource resource) {
			Interval = interval;
			Resource = resource;
		}
		public SchedulerColorSchema ColorSchema { get; set; }
		/// <summary>The cell's colours (back and border) when it is not selected, and when it is.</summary>
		public AppearanceObject Appearance { get { return appearance; } set { appearance = value; } }
		public AppearanceObject SelectionAppearance { get { return selectionAppearance; } set { selectionAppearance = value; } }
		/// <summary>A cell of the view's grid, unless the cell says otherwise.</summary>
		public override SchedulerHitTest HitTestType { get { return SchedulerHitTest.Cell; } }
		/// <summary>The cell inside its borders.</summary>
		public virtual Rectangle ContentBounds {
			get {
				return Rectangle.FromLTRB(LeftBorderBounds.IsEmpty ? Bounds.Left : LeftBorderBounds.Right, TopBorderBounds.IsEmpty ? Bounds.Top : TopBorderBounds.Bottom,
					RightBorderBounds.IsEmpty ? Bounds.Right : RightBorderBounds.Left, BottomBorderBounds.IsEmpty ? Bounds.Bottom : BottomBorderBounds.Top);
			}
		}
		/// <summary>Where the content is shown once scrolled.</summary>
		public Rectangle ScrollContentBounds { get { Rectangle result = ContentBounds; result.Offset(0, -ScrollOffset); return result; } }
		/// <summary>The colour the cell is filled with: the schema's CellLight unless the cell says otherwise.</summary>
		protected internal virtual Color CalculateAppearanceBackColor(SchedulerColorSchema colorSchema) {
			return colorSchema.CellLight;
		}
		protected internal virtual Color CalculateAppearanceBorderColor(SchedulerColorSchema colorSchema) {
			return colorSchema.CellBorderDark;
		}
		/// <summary>The cell is selected when the selection holds its whole interval.</summary>
		protected internal virtual void UpdateSelection(SchedulerViewSelection selection) {
			Selected = selection.Interval.Contains(Interval);
		}
	}
	#endregion
	#region TimeCell
	/// <summary>A cell of the day view's time grid; work-time cells are painted with the schema's CellLight colour.</summary>
	public class TimeCell : SchedulerViewCellBase {
		public TimeCell() {
		}
		public TimeCell(TimeInterval interval, Resource resource) : base(interval, resource) {
		}
		public override SchedulerHitTest HitTestType { get { return SchedulerHitTest.Cell; } }
		public bool IsWorkTime { get; set; }
		protected internal override Color CalculateAppearanceBackColor(SchedulerColorSchema colorSchema) {
			return IsWorkTime ? colorSchema.CellLight : colorSchema.Cell;
		}
		/// <summary>Whether the cell ends at a full hour (its bottom border is drawn solid).</summary>
		public bool EndOfHour { get { return Interval.End.TimeOfDay.Ticks % TimeSpan.TicksPerHour == 0; } }
	}
	#endregion
	#region SchedulerViewCellContainer
	/// <summary>A run of cells of one resource (a day column, a week): its cells and the appointments drawn over them.</summary>
	public partial class SchedulerViewCellContainer {
		readonly SchedulerViewCellBaseCollection cells = new SchedulerViewCellBaseCollection();
		readonly AppointmentViewInfoCollection appointmentViewInfos = new AppointmentViewInfoCollection();
		readonly Dictionary<TimeIntervalWrapper, MoreButton[]> moreButtons = new Dictionary<TimeIntervalWrapper, MoreButton[]>();
		public SchedulerViewCellContainer(TimeInterval interval, Resource resource) {
			Interval = interval;
			Resource = resource;
		}
		/// <summary>A container of no interval or resource of its own, in the given colours.</summary>
		public SchedulerViewCellContainer(SchedulerColorSchema colorSchema)
			: this(TimeInterval.Empty, DevExpress.PeldaTia.Internal.Implementations.ResourceBase.Empty) {
			ColorSchema = colorSchema;
		}
		/// <summary>The colours of the container's resource.</summary>
		public SchedulerColorSchema ColorSchema { get; set; }
		public virtual SchedulerHitTest HitTestType { get { return SchedulerHitTest.None; } }
		/// <summary>A new cell of the kind the container holds.</summary>
		protected internal virtual SchedulerViewCellBase CreateCellInstance() {
			return new TimeCell();
		}
		/// <summary>A new cell of the kind the container holds, over the interval.</summary>
		protected internal SchedulerViewCellBase CreateCell(TimeInterval interval) {
			SchedulerViewCellBase cell = CreateCellInstance();
			InitializeCell(cell, interval);
			return cell;
		}
		/// <summary>The cells' colours: back and border from the colour schema, the selection the system's.</summary>
		protected internal virtual void CalculateFinalAppearance(BaseViewAppearance appearance, SchedulerColorSchema colorSchema) {
			foreach (SchedulerViewCellBase cell in Cells) {
				cell.Appearance.BackColor = cell.CalculateAppearanceBackColor(colorSchema);
				cell.Appearance.BorderColor = cell.CalculateAppearanceBorderColor(colorSchema);
				cell.SelectionAppearance.BackColor = SystemColors.Highlight;
				cell.SelectionAppearance.BorderColor = colorSchema.CellBorderDark;
			}
		}
		/// <summary>A new cell of the container gets the interval, and the container's resource and colours.</summary>
		protected internal virtual void InitializeCell(SchedulerViewCellBase cell, TimeInterval interval) {
			cell.Interval = interval;
			cell.Resource = Resource;
			cell.ColorSchema = ColorSchema;
		}
		public TimeInterval Interval { get; set; }
		public Resource Resource { get; protected set; }
		/// <summary>Whether the container was laid out in an earlier pass and is kept as it is.</summary>
		public bool IsCalculated { get; set; }
		/// <summary>The resource category the container shows, when resources are grouped by category.</summary>
		public ResourceCategory ResourceCategory { get; set; }
		public virtual Rectangle Bounds { get; set; }
		/// <summary>The part of the container that shows on the control; its bounds until another is set.</summary>
		public Rectangle ClipBounds { get { return clipBounds.IsEmpty ? Bounds : clipBounds; } set { clipBounds = value; } }
		Rectangle clipBounds;
		/// <summary>The part of the container that holds its cells' content; its bounds until another is set.</summary>
		public Rectangle ContentBounds { get { return contentBounds.IsEmpty ? Bounds : contentBounds; } set { contentBounds = value; } }
		Rectangle contentBounds;
		/// <summary>Relative: the appointments' and more buttons' positions are measured from the top of ContentBounds.</summary>
		internal AppointmentLayoutMode AppointmentLayoutMode { get; set; }
		public SchedulerViewCellBaseCollection Cells { get { return cells; } }
		public AppointmentViewInfoCollection AppointmentViewInfos { get { return appointmentViewInfos; } }
		/// <summary>The more buttons of each run of cells, keyed by the run's interval; MoreButton.Empty stands where a cell has none.</summary>
		public Dictionary<TimeIntervalWrapper, MoreButton[]> MoreButtons { get { return moreButtons; } }
		/// <summary>The more buttons of all runs, the empty places left out.</summary>
		public IEnumerable<MoreButton> AllMoreButtons { get { return moreButtons.Values.SelectMany(x => x).Where(x => x != MoreButton.Empty); } }
		/// <summary>Which sides of the container have a border drawn.</summary>
		public bool HasLeftBorder { get; set; }
		public bool HasTopBorder { get; set; }
		public bool HasRightBorder { get; set; }
		public bool HasBottomBorder { get; set; }
	}
	#endregion
	#region DayViewColumn
	/// <summary>One day of one resource in the day view.</summary>
	public class DayViewColumn : SchedulerViewCellContainer {
		public DayViewColumn(TimeInterval interval, Resource resource) : base(interval, resource) {
		}
		/// <summary>The strip at the column's left edge that shows its appointments' statuses.</summary>
		public Rectangle StatusLineBounds { get; set; }
		/// <summary>The column's cell of the all-day area; null where the area is hidden.</summary>
		public AllDayAreaCell AllDayAreaCell { get; set; }
		TimeInterval actualInterval;
		/// <summary>The time of the column's day the view shows (its visible time); the whole day until set.</summary>
		public TimeInterval ActualInterval { get { return actualInterval ?? Interval; } set { actualInterval = value; } }
		/// <summary>The time the column's cells in sight cover; its actual interval where it has no cells.</summary>
		public TimeInterval VisibleInterval {
			get { return Cells.Count == 0 ? ActualInterval : new TimeInterval(Cells[0].Interval.Start, Cells[Cells.Count - 1].Interval.End); }
		}
	}
	#endregion
	#region SchedulerHeaderCollection
	public class SchedulerHeaderCollection : DXCollection<SchedulerHeader> {
		public SchedulerHeaderCollection() : base(DXCollectionUniquenessProviderType.PerReferenceUniqueness) {
		}
	}
	#endregion
	#region AppointmentViewInfoCollection
	public class AppointmentViewInfoCollection : DXCollection<AppointmentViewInfo> {
		public AppointmentViewInfoCollection() : base(DXCollectionUniquenessProviderType.PerReferenceUniqueness) {
		}
	}
	#endregion
	#region MoreButton
	/// <summary>
	/// Shows that a column holds appointments out of sight; Interval's start is the time to scroll to
	/// so that the nearest hidden appointment comes into view.
	/// </summary>
	public class MoreButton : SelectableIntervalViewInfo {
		static Image moreButtonUp;
		static Image moreButtonDown;
		static readonly MoreButton empty = new MoreButton(null, null) { Visible = false };
		public MoreButton(TimeInterval interval, Resource resource, bool isUp) : this(null, null) {
			Interval = interval;
			Resource = resource;
			DirectionUp = isUp;
		}
		/// <summary>A more button drawn with default appearances (printed more items give their own).</summary>
		protected MoreButton() : this(null, null) {
		}
		/// <summary>A more button drawn with the given appearances, normal and hovered.</summary>
		public MoreButton(AppearanceObject appearance, AppearanceObject appearanceHovered) {
			Appearance = appearance ?? new AppearanceObject();
			AppearanceHovered = appearanceHovered ?? Appearance;
			Visible = true;
		}
		/// <summary>The placeholder of a place that has no more button.</summary>
		public static MoreButton Empty { get { return empty; } }
		/// <summary>The arrows drawn where the look and feel gives no more button image.</summary>
		public static Image MoreButtonUp { get { return moreButtonUp ?? (moreButtonUp = CreateArrowImage(true)); } }
		public static Image MoreButtonDown { get { return moreButtonDown ?? (moreButtonDown = CreateArrowImage(false)); } }
		static Image CreateArrowImage(bool up) {
			Bitmap bitmap = new Bitmap(10, 10);
			using (Graphics graphics = Graphics.FromImage(bitmap)) {
				Point[] arrow = up
					? new[] { new Point(0, 9), new Point(9, 9), new Point(5, 1) }
					: new[] { new Point(0, 1), new Point(9, 1), new Point(5, 9) };
				graphics.FillPolygon(new SolidBrush(SystemColors.ControlDarkDark), arrow);
			}
			return bitmap;
		}
		public virtual AppearanceObject Appearance { get; private set; }
		public AppearanceObject AppearanceHovered { get; private set; }
		/// <summary>Whether the hidden appointments lie above (true) or below the visible area.</summary>
		public bool DirectionUp { get; set; }
		/// <summary>The date the view goes to when the button is clicked.</summary>
		public DateTime TargetViewStart { get; set; }
		public bool IsUp { get { return DirectionUp; } }
		public bool Visible { get; set; }
		public bool HotTracked { get { return HotTrackedInternal; } }
		/// <summary>How many appointments are out of sight; shown as the button's text where it is more than zero.</summary>
		public int AppointmentCount { get; set; }
		public virtual string Text { get { return AppointmentCount > 0 ? AppointmentCount.ToString() : null; } }
		public bool HasContent { get { return !String.IsNullOrEmpty(Text); } }
		/// <summary>Where the text is drawn within the button.</summary>
		public Rectangle ContentBounds { get; set; }
		/// <summary>Which image of the skin element shows the state: 0 normal, 1 hot-tracked.</summary>
		public int CalculateImageIndex() {
			return HotTracked ? 1 : 0;
		}
		protected internal override bool AllowHotTrack { get { return true; } }
		public override SchedulerHitTest HitTestType { get { return SchedulerHitTest.MoreButton; } }
	}
	#endregion
	#region SchedulerViewInfoBase
	/// <summary>
	/// The laid-out state of a view: cell containers, headers, appointment boxes and more buttons,
	/// in control client coordinates, and their painting.
	/// </summary>
	public abstract partial class SchedulerViewInfoBase {
		readonly SchedulerViewCellContainerCollection cellContainers = new SchedulerViewCellContainerCollection();
		readonly SchedulerHeaderCollection resourceHeaders = new SchedulerHeaderCollection();
		readonly SchedulerHeaderCollection dateHeaders = new SchedulerHeaderCollection();
		protected SchedulerViewInfoBase(SchedulerViewBase view) {
			View = view;
		}
		public SchedulerViewBase View { get; private set; }
		public Rectangle Bounds { get; private set; }
		public SchedulerViewCellContainerCollection CellContainers { get { return cellContainers; } }
		/// <summary>The buttons that move the view to the previous or next appointment.</summary>
		public NavigationButtonCollection NavigationButtons { get; } = new NavigationButtonCollection();
		/// <summary>How far the view's cells are scrolled up, in pixels.</summary>
		public int ScrollOffset { get; set; }
		public SchedulerHeaderCollection ResourceHeaders { get { return resourceHeaders; } }
		public SchedulerHeaderCollection DateHeaders { get { return dateHeaders; } }
		public TimeZoneHelper TimeZoneHelper { get { return View.Control.InnerControl.TimeZoneHelper; } }
		public IEnumerable<AppointmentViewInfo> AppointmentViewInfos { get { return CellContainers.SelectMany(c => c.AppointmentViewInfos); } }
		public IEnumerable<MoreButton> MoreButtons { get { return CellContainers.SelectMany(c => c.AllMoreButtons); } }
		protected Font Font { get { return View.Control.Font; } }
		protected int HeaderHeight { get { return Font.Height + 8; } }
		/// <summary>Lays the view out anew in the bounds given.</summary>
		public void CalcLayout(Rectangle bounds) {
			Bounds = bounds;
			IsFinalLayoutValid = false;
			CellContainers.Clear();
			ResourceHeaders.Clear();
			DateHeaders.Clear();
			CalcLayoutCore(bounds);
			OnFinalLayoutCalculated();
		}
		/// <summary>
		/// Lays the view out in two passes: a preliminary one (its cell containers and the
		/// appointments in them), run only when the view's change actions ask for it, then the
		/// final one in the bounds.
		/// </summary>
		protected virtual void CalcLayoutCore(Rectangle bounds) {
			if (preliminaryLayoutResult == null || (PrepareChangeActionsCore(null, bounds) & ChangeActions.RecalcPreliminaryLayout) != 0) {
				preliminaryLayoutResult = CreatePreliminaryLayoutResult();
				CalcPreliminaryLayout();
				CalcPreliminaryAppointments();
			}
			CalcPreliminaryNavigationButtons(CancellationToken.Token);
			CalcFinalLayout();
		}
		/// <summary>
		/// What the point hits, innermost first: an appointment or more button, then the cell
		/// under it; or a header. With layoutOnly, appointments and more buttons are passed over.
		/// </summary>
		/// <summary>Where the item is shown: its bounds moved by its scroll offset.</summary>
		public Rectangle GetItemScrollBounds(SelectableIntervalViewInfo item) {
			return item.ScrollBounds;
		}
		public SchedulerHitInfo CalcHitInfo(Point pt, bool layoutOnly) {
			pt = PointToResourceScrollPoint(pt);
			SchedulerHitInfo layoutHitInfo = CalculateLayoutHitInfo(pt);
			return layoutOnly ? layoutHitInfo : CalculateAppointmentsHitInfo(pt, layoutHitInfo);
		}
		/// <summary>What the point hits among the headers and cells.</summary>
		protected internal virtual SchedulerHitInfo CalculateLayoutHitInfo(Point pt) {
			SchedulerHitInfo result = SchedulerHitInfo.None;
			foreach (SchedulerHeader header in ResourceHeaders.Concat(DateHeaders))
				result = header.CalculateHitInfo(pt, result);
			foreach (SchedulerViewCellContainer container in CellContainers)
				foreach (SchedulerViewCellBase cell in container.Cells)
					result = cell.CalculateHitInfo(pt, result);
			return result;
		}
		/// <summary>What the point hits among the appointments and more buttons, over what it hits in the layout.</summary>
		protected internal virtual SchedulerHitInfo CalculateAppointmentsHitInfo(Point pt, SchedulerHitInfo layoutHitInfo) {
			SchedulerHitInfo result = layoutHitInfo;
			foreach (SelectableIntervalViewInfo item in GetAppointmentLayerItems())
				result = item.CalculateHitInfo(pt, result);
			return result;
		}
		protected virtual IEnumerable<SelectableIntervalViewInfo> GetAppointmentLayerItems() {
			return AppointmentViewInfos.Cast<SelectableIntervalViewInfo>().Concat(MoreButtons).Concat(NavigationButtons.Where(x => x.Visible));
		}
		/// <summary>
		/// The appointments the view shows for a container: those of its resource (an appointment of
		/// no resource shows in every resource) whose client interval meets the container's.
		/// </summary>
		protected internal IEnumerable<AppointmentViewInfo> CreateAppointmentViewInfos(AppointmentBaseCollection appointments, TimeInterval interval, Resource resource) {
			foreach (Appointment appointment in appointments) {
				if (!AppointmentBelongsTo(appointment, resource))
					continue;
				AppointmentViewInfo viewInfo = new AppointmentViewInfo(appointment, TimeZoneHelper);
				if (viewInfo.Interval.IntersectsWithExcludingBounds(interval) || (viewInfo.Interval.Duration == TimeSpan.Zero && interval.Contains(viewInfo.Interval.Start))) {
					viewInfo.Resource = resource;
					yield return viewInfo;
				}
			}
		}
		static bool AppointmentBelongsTo(Appointment appointment, Resource resource) {
			if (resource == null || Object.Equals(resource.Id, EmptyResourceId.Id))
				return true;
			return appointment.ResourceIds.HasDefaultId() || appointment.ResourceIds.Contains(resource.Id);
		}
		#region Painting
		// Each today border is a strip two scaled pixels thick along its side of the bounds the cell gives.
		protected internal virtual Rectangle CalcHighlightTodayLeftBorderBounds(BorderObjectViewInfo cell, BorderObjectPainter painter) {
			Rectangle bounds = cell.GetHighlightTodayLeftBorderBounds(painter);
			return new Rectangle(bounds.Left, bounds.Top, painter.ScaleDPI.ScaleHorizontal(2), bounds.Height);
		}
		protected internal virtual Rectangle CalcHighlightTodayTopBorderBounds(BorderObjectViewInfo cell, BorderObjectPainter painter) {
			Rectangle bounds = cell.GetHighlightTodayTopBorderBounds(painter);
			return new Rectangle(bounds.Left, bounds.Top, bounds.Width, painter.ScaleDPI.ScaleVertical(2));
		}
		protected internal virtual Rectangle CalcHighlightTodayRightBorderBounds(BorderObjectViewInfo cell, BorderObjectPainter painter) {
			Rectangle bounds = cell.GetHighlightTodayRightBorderBounds(painter);
			int width = painter.ScaleDPI.ScaleHorizontal(2);
			return new Rectangle(bounds.Right - width, bounds.Top, width, bounds.Height);
		}
		protected internal virtual Rectangle CalcHighlightTodayBottomBorderBounds(BorderObjectViewInfo cell, BorderObjectPainter painter) {
			Rectangle bounds = cell.GetHighlightTodayBottomBorderBounds(painter);
			int height = painter.ScaleDPI.ScaleVertical(2);
			return new Rectangle(bounds.Left, bounds.Bottom - height, bounds.Width, height);
		}
		public virtual void Paint(GraphicsCache cache) {
			BaseViewAppearance appearance = View.Appearance;
			foreach (SchedulerHeader header in DateHeaders)
				PaintHeader(cache, header, appearance.HeaderCaption);
			PaintTimeRuler(cache);
			// Resources scrolled by pixels are drawn moved by the part of the first one scrolled out
			// of sight, clipped to the area they scroll in.
			DevExpress.PeldaTia.Drawing.Internal.IResourceScrollManager scrollManager = ResourcePerPixelScrollManager;
			scrollManager?.BeginResourceScroll(cache);
			using (scrollManager != null ? scrollManager.ApplyScrollModifier(cache) : DevExpress.PeldaTia.Drawing.Internal.ScrollContainerModifier.Empty) {
				foreach (SchedulerHeader header in ResourceHeaders) {
					if (header is TabArea && Painter != null)
						Painter.TabAreaPainter.Draw(cache, header, View.Control);
					else
						PaintHeader(cache, header, appearance.HeaderCaption);
				}
				foreach (SchedulerViewCellContainer container in CellContainers) {
					foreach (SchedulerViewCellBase cell in container.Cells) {
						SchedulerColorSchema schema = cell.ColorSchema ?? View.Control.BaseColorScheme;
						cache.FillRectangle(cell.CalculateAppearanceBackColor(schema), cell.Bounds);
						cache.DrawRectangle(cell.CalculateAppearanceBorderColor(schema), cell.Bounds);
					}
				}
				foreach (SchedulerViewCellContainer container in CellContainers) {
					if (!View.SuppressDrawAppointments)
						foreach (AppointmentViewInfo viewInfo in container.AppointmentViewInfos)
							PaintAppointment(cache, viewInfo, appearance.Appointment);
					foreach (MoreButton button in container.AllMoreButtons)
						PaintMoreButton(cache, button);
				}
				// The buttons stand by their resources' containers, so they scroll with them.
				if (Painter != null)
					Painter.DrawNavigationButtons(cache, this, NavigationButtons, View.Control);
			}
			scrollManager?.EndResourceScroll();
		}
		protected virtual void PaintTimeRuler(GraphicsCache cache) {
		}
		protected void PaintHeader(GraphicsCache cache, SchedulerHeader header, AppearanceObject appearance) {
			Color back = appearance.GetBackColor();
			cache.FillRectangle(back.IsEmpty ? SystemColors.Control : back, header.Bounds);
			cache.DrawRectangle(SystemColors.ControlDark, header.Bounds);
			DrawText(cache, header.Caption, appearance, header.Bounds, StringAlignment.Center);
		}
		protected void DrawText(GraphicsCache cache, string text, AppearanceObject appearance, Rectangle bounds, StringAlignment alignment) {
			Color fore = appearance.GetForeColor();
			using (StringFormat format = new StringFormat { Alignment = alignment, LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter })
				cache.DrawString(text, Font, cache.GetSolidBrush(fore.IsEmpty ? SystemColors.ControlText : fore), bounds, format);
		}
		protected virtual void PaintAppointment(GraphicsCache cache, AppointmentViewInfo viewInfo, AppearanceObject appearance) {
			Color back = appearance.GetBackColor();
			cache.FillRectangle(back.IsEmpty ? Color.White : back, viewInfo.Bounds);
			cache.DrawRectangle(Color.FromArgb(93, 140, 201), viewInfo.Bounds);
			Rectangle textBounds = Rectangle.Inflate(viewInfo.Bounds, -3, -1);
			using (StringFormat format = new StringFormat { Trimming = StringTrimming.EllipsisCharacter })
				cache.DrawString(viewInfo.DisplayText, Font, cache.GetSolidBrush(SystemColors.WindowText), textBounds, format);
		}
		void PaintMoreButton(GraphicsCache cache, MoreButton button) {
			Rectangle r = button.Bounds;
			Point[] arrow = button.IsUp
				? new[] { new Point(r.Left, r.Bottom), new Point(r.Right, r.Bottom), new Point(r.Left + r.Width / 2, r.Top) }
				: new[] { new Point(r.Left, r.Top), new Point(r.Right, r.Top), new Point(r.Left + r.Width / 2, r.Bottom) };
			cache.Graphics.FillPolygon(cache.GetSolidBrush(SystemColors.ControlDarkDark), arrow);
		}
		#endregion
	}
	#endregion
}
