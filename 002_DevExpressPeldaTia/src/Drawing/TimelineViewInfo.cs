using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Internal;

namespace DevExpress.PeldaTia.Drawing {
	#region TimelineViewInfo
	/// <summary>
	/// The timeline's layout: one header row per actual time scale, coarsest on top, over one row
	/// of cells per resource (resource headers at the left when grouped by resource). As many cells
	/// of the base scale are shown as fit at the scale's width. Appointments are laid in lines
	/// over each row by the preliminary calculator and given bounds across the cells they cover by
	/// the final one; one wholly in time the scale hides is not shown.
	/// </summary>
	public partial class TimelineViewInfo : SchedulerViewInfoBase, ISupportTimeline {
		public const int ResourceHeaderWidth = 100;
		readonly SchedulerHeaderPainter cellsLayoutPainter = new SchedulerHeaderUltraFlatPainter(false);
		public TimelineViewInfo(TimelineView view) : base(view) {
			PreliminaryLayoutResult = new ViewInfoBasePreliminaryLayoutResult { VisibleIntervalsCount = view.InnerView.VisibleIntervalCount };
		}
		public new TimelineView View { get { return (TimelineView)base.View; } }
		/// <summary>The scale of the timeline's cells, each of its width.</summary>
		public TimeScale BaseScale { get { return View.InnerView.BaseScale; } }
		public TimeScaleCollection Scales { get { return View.Scales; } }
		/// <summary>The cells of the base scale that the last layout showed.</summary>
		public new TimeScaleIntervalCollection VisibleIntervals { get; private set; }
		protected override void CalcLayoutCore(Rectangle bounds) {
			List<Resource> resources = View.GetVisibleResources();
			bool groupByResource = View.Control.InnerControl.GroupType == SchedulerGroupType.Resource && !(resources.Count == 1 && Object.Equals(resources[0].Id, EmptyResourceId.Id));
			int cellsLeft = bounds.Left + (groupByResource ? ResourceHeaderWidth : 0);
			int cellsWidth = Math.Max(1, bounds.Right - cellsLeft);
			TimeScale baseScale = View.InnerView.BaseScale;
			PreliminaryLayoutResult = new ViewInfoBasePreliminaryLayoutResult { VisibleIntervalsCount = Math.Max(1, cellsWidth / baseScale.Width) };
			View.InnerView.VisibleIntervalCount = PreliminaryLayoutResult.VisibleIntervalsCount;
			VisibleIntervals = View.InnerView.GetVisibleIntervals();
			int count = VisibleIntervals.Count;
			int[] lefts = Enumerable.Range(0, count + 1).Select(i => cellsLeft + (int)((long)cellsWidth * i / count)).ToArray();
			TimeInterval visible = VisibleIntervals.Interval;
			// The headers and rows come from the calculators the timeline's strategy names for the
			// grouping: time scale headers over a row per resource header, or over one row.
			ViewGroupTypeStrategy strategy = View.FactoryHelper.CreateGroupTypeStrategy(groupByResource ? SchedulerGroupType.Resource : SchedulerGroupType.None);
			layoutResources = resources;
			TimelineViewGroupHeadersLayoutCalculator headersCalculator = (TimelineViewGroupHeadersLayoutCalculator)strategy.CreateHeadersLayoutCalculator(MeasureCache, this, cellsLayoutPainter);
			int top = headersCalculator.CalculateScaleHeadersLayout(lefts, bounds.Top, HeaderHeight);
			SelectionBar = null;
			if (View.SelectionBar.Visible) {
				SchedulerHeaderCollection anchorHeaders = new SchedulerHeaderCollection();
				anchorHeaders.AddRange(DateHeaders.Where(h => ((TimeScaleHeader)h).Scale == baseScale));
				SelectionBarLayoutCalculator selectionBarCalculator = ((TimelineViewGroupTypeStrategy)strategy).CreateSelectionBarLayoutCalculator(MeasureCache, this, cellsLayoutPainter, anchorHeaders);
				selectionBarCalculator.CalcLayout(Rectangle.FromLTRB(cellsLeft, top, lefts[count], top + HeaderHeight));
				SelectionBar = selectionBarCalculator.SelectionBar;
				foreach (SelectionBarCell cell in SelectionBar.Cells)
					cell.CalcBorderBounds(selectionBarPainter);
				UpdateSelectionBarSelection(View.Control.Selection);
				top += HeaderHeight;
			}
			if (groupByResource && View.ResourceHeight > 0)
				resources = GetResourcesInSight(bounds.Bottom - top);
			layoutResources = resources;
			int height = groupByResource && View.ResourceHeight > 0 ? resources.Count * GetRowPitch() : Math.Max(resources.Count, bounds.Bottom - top);
			headersCalculator.CalculatePreliminaryLayout();
			headersCalculator.CalcLayout(Rectangle.FromLTRB(bounds.Left, top, cellsLeft, top + height));
			SchedulerViewCellsLayoutCalculator cellsCalculator = strategy.CreateCellsLayoutCalculator(MeasureCache, this, cellsLayoutPainter);
			cellsCalculator.CalculatePreliminaryLayout();
			cellsCalculator.CalcLayout(Rectangle.FromLTRB(cellsLeft, top, lefts[count], top + height));
			// The rows' appointments, fetched anew from the storage: laid in lines by the preliminary
			// pass, then given bounds across the cells they cover by the final one.
			View.LayoutContext.Clear();
			View.LayoutContext.UpdateVisibleAppointmentsCache();
			PreliminaryLayoutResult.AppointmentLayoutInfoCollections.AddRange(CreateAppointmentPreliminaryLayoutCalculator().CalculatePreliminaryLayout());
			// The navigation buttons' data, whose intervals the final calculator has found once done.
			CalcPreliminaryNavigationButtons(CancellationToken.Token);
			CreateAppointmentFinalLayoutCalculator(MeasureCache).CalculateLayout();
		}
		/// <summary>Appointments as high as their content are laid in rows by the auto-height calculators, others in lines of one height.</summary>
		internal virtual AppointmentPreliminaryLayoutCalculator CreateAppointmentPreliminaryLayoutCalculator() {
			if (AppointmentAutoHeight)
				return new TimelineViewAppointmentAutoHeightPreliminaryLayoutCalculator(this);
			return new TimelineViewAppointmentPreliminaryLayoutCalculator(this);
		}
		internal virtual AppointmentFinalLayoutCalculator CreateAppointmentFinalLayoutCalculator(GraphicsCache cache) {
			if (AppointmentAutoHeight)
				return new TimelineViewAppointmentAutoHeightFinalLayoutCalculator(this, cache);
			return new TimelineViewAppointmentFinalLayoutCalculator(this, cache);
		}
		/// <summary>Whether the rows are scrolled by pixels, through the view's per-pixel scroll manager.</summary>
		internal bool IsPerPixelScrollActive { get { return View.IsPerPixelScroll() && View.ResourcePerPixelScrollManager != null; } }
		/// <summary>Whether the rows grow to show their appointments (the view's CellsAutoHeightOptions).</summary>
		internal bool IsAutoHeightCellsEnabled() {
			return View.CellsAutoHeightOptions.AutoHeightMode != SchedulerCellAutoHeightMode.None;
		}
		/// <summary>
		/// The height each row needs for the appointments the preliminary pass laid in it (its lines
		/// of minAppointmentHeight with the appointments' vertical interspacing between them, or the
		/// pixels they take where appointments are as high as their content, within the painter's
		/// paddings), kept within the auto-height options' MinHeight
		/// and, when Limited, MaxHeight; empty where every row has that height already.
		/// </summary>
		internal int[] RecalculateCellContainerHeights(int minAppointmentHeight) {
			AppointmentPainter painter = LayoutAppointmentPainter;
			SchedulerCellAutoHeightOptions options = View.CellsAutoHeightOptions;
			int spacing = View.AppointmentDisplayOptions.InnerAppointmentVerticalInterspacing;
			if (spacing < 0)
				spacing = painter.VerticalInterspacing;
			int[] heights = new int[CellContainers.Count];
			bool changed = false;
			for (int i = 0; i < heights.Length; i++) {
				SchedulerViewCellContainer row = CellContainers[i];
				AppointmentLayoutInfoCollection layoutInfos = PreliminaryLayoutResult.AppointmentLayoutInfoCollections.Find(c => c.Resource == row.Resource && c.Interval.Equals(row.Interval));
				int lines = layoutInfos == null ? 0 : layoutInfos.MaxPosition;
				int content = AppointmentAutoHeight || lines == 0 ? lines : lines * (minAppointmentHeight + spacing) - spacing;
				int height = Math.Max(options.MinHeight > 0 ? options.MinHeight : minAppointmentHeight, painter.TopPadding + content + painter.BottomPadding);
				if (options.AutoHeightMode == SchedulerCellAutoHeightMode.Limited && options.MaxHeight > 0)
					height = Math.Min(height, options.MaxHeight);
				heights[i] = height;
				changed |= height != row.Bounds.Height;
			}
			return changed ? heights : new int[0];
		}
		/// <summary>Gives each row's scroll bar the range of its appointments: from its top down to the lowest one's bottom, a row's height at a time.</summary>
		internal void UpdateContainerScrollBars() {
			foreach (SchedulerViewCellContainer row in CellContainers) {
				int contentHeight = 0;
				lock (row.AppointmentViewInfos) {
					foreach (AppointmentViewInfo viewInfo in row.AppointmentViewInfos)
						contentHeight = Math.Max(contentHeight, viewInfo.GetBoundsInContainer().Bottom + LayoutAppointmentPainter.BottomPadding);
				}
				row.ScrollController.SetScrollRange(contentHeight, row.ContentBounds.Height);
			}
		}
		/// <summary>
		/// Stacks the rows, with their cells and resource headers, at the heights given from the top
		/// of the first one, keeping the gaps between them.
		/// </summary>
		internal void CalculateAutoHeightHeadersAndCells(GraphicsCache cache, int[] heights) {
			if (CellContainers.Count == 0)
				return;
			int top = CellContainers[0].Bounds.Top;
			for (int i = 0; i < CellContainers.Count && i < heights.Length; i++) {
				SchedulerViewCellContainer row = CellContainers[i];
				int gap = i + 1 < CellContainers.Count ? Math.Max(0, CellContainers[i + 1].Bounds.Top - row.Bounds.Bottom) : 0;
				row.Bounds = new Rectangle(row.Bounds.Left, top, row.Bounds.Width, heights[i]);
				foreach (SchedulerViewCellBase cell in row.Cells)
					cell.Bounds = new Rectangle(cell.Bounds.Left, top, cell.Bounds.Width, heights[i]);
				if (i < ResourceHeaders.Count) {
					SchedulerHeader header = ResourceHeaders[i];
					header.Bounds = new Rectangle(header.Bounds.Left, top, header.Bounds.Width, heights[i]);
					header.AnchorBounds = header.Bounds;
				}
				top += heights[i] + gap;
			}
		}
		protected internal override AppointmentContentLayoutCalculator CreateAppointmentContentLayoutCalculator() {
			return new TimelineViewAppointmentContentLayoutCalculator(this, LayoutAppointmentPainter);
		}
		/// <summary>The resources given a row each: those the view shows (the empty resource when it is not grouped by resource).</summary>
		public ResourceBaseCollection VisibleResources { get { return new ResourceBaseCollection(layoutResources ?? View.GetVisibleResources()); } }
		List<Resource> layoutResources;
		/// <summary>The selection bar under the time scale headers, while the view shows it; null otherwise.</summary>
		public SelectionBar SelectionBar { get; private set; }
		readonly SelectionBarPainter selectionBarPainter = new SelectionBarPainter(false);
		/// <summary>The bar's cells that the selection overlaps are selected.</summary>
		internal void UpdateSelectionBarSelection(SchedulerViewSelection selection) {
			if (SelectionBar == null || selection.Interval == null)
				return;
			foreach (SchedulerViewCellBase cell in SelectionBar.Cells)
				cell.UpdateSelection(selection);
		}
		public override void Paint(GraphicsCache cache) {
			base.Paint(cache);
			if (SelectionBar == null)
				return;
			UpdateSelectionBarSelection(View.Control.Selection);
			// The cell painter fills on below its last cell down to the clip, so the bar is clipped
			// to its bounds (else its last cell's colour covers the rows under it).
			using (new IntersectClipper(cache, SelectionBar.Bounds))
				selectionBarPainter.Draw(cache, SelectionBar, View.Control);
		}
		/// <summary>Whether borders are worked out the skins' enhanced way; the view's painter says.</summary>
		public bool EnhancedBorderCalculation { get { return Painter != null && Painter.EnhancedBorderCalculation; } }
		#region ISupportTimeline
		public WorkDaysCollection WorkDays { get { return View.Control.WorkDays; } }
		public BaseViewAppearance TimelinePaintAppearance { get { return View.Appearance; } }
		#endregion
		/// <summary>What scrolls the rows pixel by pixel; nothing does: the rows share the view's height.</summary>
		internal DevExpress.PeldaTia.Drawing.Internal.IPerPixelScrollInfo PerPixelScrollInfo { get { return null; } }
		/// <summary>Whether rows grow to their appointments and are scrolled pixel by pixel.</summary>
		internal bool IsPerPixelAutoHeightScroll { get { return PerPixelScrollInfo != null; } }
		/// <summary>The x of a time: within the cell holding it in proportion; a time no cell holds goes to the left of the next cell.</summary>
		internal int TimeToX(int[] lefts, DateTime time) {
			for (int i = 0; i < VisibleIntervals.Count; i++) {
				TimeInterval cell = VisibleIntervals[i];
				if (time < cell.Start)
					return lefts[i];
				if (time < cell.End)
					return lefts[i] + (int)Math.Round((lefts[i + 1] - lefts[i]) * (double)(time - cell.Start).Ticks / cell.Duration.Ticks);
			}
			return lefts[VisibleIntervals.Count];
		}
	}
	#endregion
	#region TimeScaleHeader
	/// <summary>The header over one interval of a time scale, in the timeline's header row of that scale.</summary>
	public class TimeScaleHeader : SchedulerHeader, DevExpress.PeldaTia.Services.Internal.ITimeScaleHeaderCaptionServiceObject {
		public TimeScaleHeader(TimeScale scale, TimeInterval interval, Resource resource) : base(interval, resource, scale.FormatCaption(interval.Start, interval.End)) {
			Scale = scale;
		}
		public TimeScale Scale { get; private set; }
	}
	#endregion
	#region GanttViewInfo
	/// <summary>
	/// The Gantt view's layout: the timeline's, and a connector for each dependency between two
	/// appointments in sight, from the parent's box to the dependent's.
	/// </summary>
	public class GanttViewInfo : TimelineViewInfo {
		readonly DependencyViewInfoCollection dependencyViewInfos = new DependencyViewInfoCollection();
		public GanttViewInfo(GanttView view) : base(view) {
		}
		public new GanttView View { get { return (GanttView)base.View; } }
		public DependencyViewInfoCollection DependencyViewInfos { get { return dependencyViewInfos; } }
		/// <summary>The connectors are laid out anew by the final calculator once the bars are.</summary>
		protected override void CalcLayoutCore(Rectangle bounds) {
			dependencyViewInfos.Clear();
			base.CalcLayoutCore(bounds);
		}
		/// <summary>The Gantt view's calculators: the bars keep within the Gantt options, and the connectors are laid out after them.</summary>
		internal override AppointmentPreliminaryLayoutCalculator CreateAppointmentPreliminaryLayoutCalculator() {
			if (AppointmentAutoHeight)
				return new GanttViewAppointmentAutoHeightPreliminaryLayoutCalculator(this);
			return new GanttViewAppointmentPreliminaryLayoutCalculator(this);
		}
		internal override AppointmentFinalLayoutCalculator CreateAppointmentFinalLayoutCalculator(GraphicsCache cache) {
			if (AppointmentAutoHeight)
				return new GanttViewAppointmentAutoHeightFinalLayoutCalculator(this, cache);
			return new GanttViewAppointmentFinalLayoutCalculator(this, cache);
		}
		/// <summary>The bars show their percent complete.</summary>
		protected internal override AppointmentContentLayoutCalculator CreateAppointmentContentLayoutCalculator() {
			return new GanttViewAppointmentContentLayoutCalculator(this, LayoutAppointmentPainter);
		}
		/// <summary>The view's appointment painter draws the bars, with their percent complete.</summary>
		protected override void PaintAppointment(GraphicsCache cache, AppointmentViewInfo viewInfo, AppearanceObject appearance) {
			if (Painter == null)
				base.PaintAppointment(cache, viewInfo, appearance);
			else
				Painter.AppointmentPainter.DrawAppointment(cache, viewInfo, View.Control);
		}
		/// <summary>Lays out a connector for each dependency whose two appointments are laid out now.</summary>
		protected internal virtual void ExecuteDependenciesLayoutCalculator() {
			dependencyViewInfos.Clear();
			SchedulerDataStorage storage = View.Control.DataStorage;
			if (storage == null)
				return;
			// Each bar in sight stands once for the dependency layout: as an obstacle to the paths of
			// the others, and as the corner where the connectors of its dependencies meet.
			GanttAppointmentViewInfoCollection bars = new GanttAppointmentViewInfoCollection(AppointmentViewInfos.Select(x => new GanttAppointmentViewInfoWrapper(x)));
			IntersectionObjectsInfo intersectionObjects = new IntersectionObjectsInfo(bars);
			Dictionary<GanttAppointmentViewInfoWrapper, DependencyViewInfoCorner> corners = bars.ToDictionary(x => x, x => new DependencyViewInfoCorner(x));
			foreach (AppointmentDependency dependency in storage.AppointmentDependencies.Items) {
				if (dependency.ParentId == null || dependency.DependentId == null)
					continue;
				GanttAppointmentViewInfoWrapper parent = bars.FirstOrDefault(x => Object.Equals(x.Appointment.Id, dependency.ParentId));
				GanttAppointmentViewInfoWrapper dependent = bars.FirstOrDefault(x => Object.Equals(x.Appointment.Id, dependency.DependentId));
				if (parent == null || dependent == null)
					continue;
				DependencyViewInfo dependencyViewInfo = new DependencyViewInfo(dependency, parent, dependent, intersectionObjects, Bounds);
				dependencyViewInfo.StartCorner = corners[parent];
				dependencyViewInfo.EndCorner = corners[dependent];
				corners[parent].AdjacentDependencyViewInfos.Add(dependencyViewInfo);
				corners[dependent].AdjacentDependencyViewInfos.Add(dependencyViewInfo);
				dependencyViewInfos.Add(dependencyViewInfo);
			}
			dependencyViewInfos.CalculateBounds(System.Threading.CancellationToken.None);
		}
		/// <summary>The connectors are drawn over the bars in the fore colour of the view's dependency appearance (dark where it has none).</summary>
		public override void Paint(GraphicsCache cache) {
			base.Paint(cache);
			Color color = View.Appearance.Dependency.GetForeColor();
			foreach (DependencyViewInfo dependency in dependencyViewInfos)
				cache.Graphics.DrawLines(cache.GetPen(color.IsEmpty ? SystemColors.ControlDarkDark : color), dependency.Points);
		}
	}
	#endregion
	#region DependencyViewInfo
	/// <summary>A drawn dependency: a connector from the end of the parent's box to the start of the dependent's.</summary>
	public class DependencyViewInfo {
		public DependencyViewInfo(AppointmentDependency dependency, GanttAppointmentViewInfoWrapper parent, GanttAppointmentViewInfoWrapper dependent, IntersectionObjectsInfo intersectionObjects, Rectangle availableBounds) {
			Dependency = dependency;
			StartGanttViewInfo = parent;
			EndGanttViewInfo = dependent;
			IntersectionObjects = intersectionObjects;
			AvailableBounds = availableBounds;
		}
		public AppointmentDependency Dependency { get; private set; }
		public GanttAppointmentViewInfoWrapper StartGanttViewInfo { get; private set; }
		public GanttAppointmentViewInfoWrapper EndGanttViewInfo { get; private set; }
		public AppointmentViewInfo Parent { get { return StartGanttViewInfo.ViewInfo; } }
		public AppointmentViewInfo Dependent { get { return EndGanttViewInfo.ViewInfo; } }
		public AppointmentViewInfo EndAppointmentViewInfo { get { return Dependent; } }
		/// <summary>Where the connector leaves the parent's bar and where it meets the dependent's, with the other connectors there.</summary>
		public DependencyViewInfoCorner StartCorner { get; set; }
		public DependencyViewInfoCorner EndCorner { get; set; }
		/// <summary>The other bars, which the connector's vertical run keeps clear of, within the view's bounds.</summary>
		public IntersectionObjectsInfo IntersectionObjects { get; private set; }
		public Rectangle AvailableBounds { get; private set; }
		public Point[] Points { get; private set; }
		/// <summary>
		/// Routes the connector between the two boxes as they are laid out now: from the parent's end
		/// (finish-to-...) or start (start-to-...) to the dependent's start (...-to-start) or end
		/// (...-to-finish), its vertical run between the two, or just outside both when they leave
		/// from the same side; a vertical run that would cross another bar moves out past it, to
		/// its left where the connector ends at a start and to its right where it ends at a finish.
		/// </summary>
		protected internal virtual void CalculateBounds() {
			AppointmentDependencyType type = Dependency.Type;
			bool fromFinish = type == AppointmentDependencyType.FinishToStart || type == AppointmentDependencyType.FinishToFinish;
			bool toStart = type == AppointmentDependencyType.FinishToStart || type == AppointmentDependencyType.StartToStart;
			Point from = new Point(fromFinish ? Parent.Bounds.Right : Parent.Bounds.Left, Parent.Bounds.Top + Parent.Bounds.Height / 2);
			Point to = new Point(toStart ? Dependent.Bounds.Left : Dependent.Bounds.Right, Dependent.Bounds.Top + Dependent.Bounds.Height / 2);
			int middle;
			if (fromFinish == toStart)
				middle = fromFinish ? Math.Max(from.X + 4, Math.Min(to.X - 4, (from.X + to.X) / 2)) : Math.Min(from.X - 4, Math.Max(to.X + 4, (from.X + to.X) / 2));
			else
				middle = fromFinish ? Math.Max(from.X, to.X) + 8 : Math.Min(from.X, to.X) - 8;
			GanttAppointmentViewInfoCollection owners = new GanttAppointmentViewInfoCollection { StartGanttViewInfo, EndGanttViewInfo };
			PathVerticalItem verticalRun = new PathVerticalItem(new Point(middle, from.Y), new Point(middle, to.Y), IntersectionObjects, toStart ? PathVerticalItemType.MoveLeft : PathVerticalItemType.MoveRight, AvailableBounds, owners);
			verticalRun.Validate();
			Points = new[] { from, verticalRun.Start, verticalRun.End, to };
		}
	}
	#endregion
}
