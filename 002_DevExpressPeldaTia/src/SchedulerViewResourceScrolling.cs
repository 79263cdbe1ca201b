using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using DevExpress.Utils.DPI;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Drawing.Internal;
using DevExpress.PeldaTia.Native;

namespace DevExpress.PeldaTia {
	#region ColumnWidthMode
	/// <summary>
	/// How the day view sizes its resource columns: to fill the view, to ColumnWidth per day, or
	/// to the appointment width of its display options (UserDefined is that mode's other name).
	/// </summary>
	public enum ColumnWidthMode { Auto, FixedColumnWidth, AppointmentWidth, UserDefined = AppointmentWidth }
	#endregion
	#region SchedulerCellAutoHeightMode
	/// <summary>Whether timeline cells grow with their appointments: not at all, up to a limit, or fully.</summary>
	public enum SchedulerCellAutoHeightMode { None, Limited, Full }
	#endregion
	#region SchedulerCellAutoHeightOptions
	/// <summary>How the cells of a timeline grow to show their appointments.</summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class SchedulerCellAutoHeightOptions {
		[DefaultValue(SchedulerCellAutoHeightMode.None)]
		public SchedulerCellAutoHeightMode AutoHeightMode { get; set; }
		[DefaultValue(0)]
		public int MinHeight { get; set; }
		/// <summary>The most a cell grows to; 0 sets no limit.</summary>
		[DefaultValue(0)]
		public int MaxHeight { get; set; }
	}
	#endregion
	#region SchedulerViewBase (resource scrolling)
	public abstract partial class SchedulerViewBase {
		/// <summary>The resource categories the view shows: its view info's (the month view, grouped, shows the control's categories).</summary>
		[Browsable(false)]
		public List<ResourceCategory> FilteredResourceCategories { get { return ViewInfo.VisibleResourceCategories; } }
		int IInnerSchedulerViewOwner.FilteredCategoryCount {
			get {
				int count = FilteredResourceCategories.Count;
				return count > 0 ? count : FilteredResources.Count;
			}
		}
		internal ScaleHelper ScaleDPI { get { return ViewInfo.ScaleDPI; } }
		/// <summary>
		/// Separator sizes measured with the header painter of a view that has one (the day
		/// view's); without it the resource scroll managers use the view's GroupSeparatorWidth.
		/// </summary>
		internal ViewInfoUICache ViewInfoUICache {
			get {
				DayViewInfo dayViewInfo = ViewInfo as DayViewInfo;
				return dayViewInfo == null ? null : new ViewInfoUICache(ViewInfo.UICache, dayViewInfo.HeaderPainter);
			}
		}
		/// <summary>Whether the view scrolls its resources by pixels rather than a resource at a time.</summary>
		protected internal virtual bool IsPerPixelScroll() {
			return false;
		}
		/// <summary>The manager of the inner view that scrolls the resources by pixels; null while they scroll a resource at a time.</summary>
		internal virtual IResourceScrollManager ResourcePerPixelScrollManager {
			get { return (InnerView as IWinInnerSchedulerView)?.ResourcePerPixelScrollManager; }
		}
		ResourceScrollController resourceScrollController;
		internal ResourceScrollController ResourceScrollController {
			get {
				if (resourceScrollController == null)
					resourceScrollController = new ResourceScrollController(this);
				return resourceScrollController;
			}
		}
		/// <summary>The per-pixel scroll manager while the view has one; resources then scroll by pixels.</summary>
		IResourceScrollManager PixelScrollManager { get { return IsPerPixelScroll() ? ResourcePerPixelScrollManager : null; } }
		/// <summary>The resource scroll bar's range: pixels, or resources (0 to the last one's index).</summary>
		internal int GetResourceScrollMaxValue() {
			IResourceScrollManager manager = PixelScrollManager;
			return manager != null ? manager.Maximum : Math.Max(0, FilteredResources.Count - 1);
		}
		internal int GetResourceSmallChange() {
			IResourceScrollManager manager = PixelScrollManager;
			return manager != null ? manager.SmallChange : 1;
		}
		/// <summary>A page: the view's height in pixels, or the resources it shows at once.</summary>
		internal int GetResourceScrollLargeChange() {
			IResourceScrollManager manager = PixelScrollManager;
			return manager != null ? manager.LargeChange : Math.Max(1, InnerView.ActualResourcesPerPage);
		}
		internal int GetResourceScrollValue() {
			IResourceScrollManager manager = PixelScrollManager;
			return manager != null ? manager.ResourceScrollOffset : ActualFirstVisibleResourceIndex;
		}
		/// <summary>
		/// Scrolls to the scroll bar's value. By pixels, the manager takes the offset and the view is
		/// laid out again within a pixel-first operation, so that the layout does not snap the
		/// offset back to the start of the first resource in sight.
		/// </summary>
		internal void SetResourceScrollValue(int value) {
			IResourceScrollManager manager = PixelScrollManager;
			if (manager == null) {
				FirstVisibleResourceIndex = value;
				return;
			}
			manager.UpdateState(value);
			manager.DoPixelFirstOperation(() => {
				InnerView.FirstVisibleResourceIndex = (int)manager.FirstVisibleIndex;
				Control.InnerControl.RaiseChanged();
				if (Control.ActiveView == this)
					Control.RefreshLayout();
			});
		}
	}
	#endregion
	#region ViewInfoUICache
	/// <summary>What a view measured with its painter: group separator sizes and the cache it measured on.</summary>
	internal class ViewInfoUICache {
		public ViewInfoUICache(DevExpress.Utils.Drawing.GraphicsCache cache, SchedulerHeaderPainter headerPainter) {
			Cache = cache;
			HeaderPainter = headerPainter;
		}
		public DevExpress.Utils.Drawing.GraphicsCache Cache { get; private set; }
		SchedulerHeaderPainter HeaderPainter { get; set; }
		public int GetVerticalGroupSeparatorWidth(SchedulerViewBase view) {
			return Math.Max(view.GroupSeparatorWidth, HeaderPainter.GetVerticalGroupSeparatorWidth(Cache));
		}
		public int GetHorizontalGroupSeparatorHeight(SchedulerViewBase view) {
			return Math.Max(view.GroupSeparatorWidth, HeaderPainter.GetHorizontalGroupSeparatorHeight(Cache));
		}
	}
	#endregion
	#region DayView (resource scrolling)
	public partial class DayView {
		/// <summary>Whether each day column shows its own more buttons, rather than one pair at the time ruler.</summary>
		[DefaultValue(false)]
		public bool ShowMoreButtonsOnEachColumn { get; set; }
		int columnWidth;
		ColumnWidthMode columnWidthMode;
		[Browsable(false)]
		public new DayViewInfo ViewInfo { get { return (DayViewInfo)base.ViewInfo; } }
		internal IWinInnerSchedulerView WinInnerView { get { return InnerView as IWinInnerSchedulerView; } }
		/// <summary>The width of one day of a resource's column when ColumnWidthMode is FixedColumnWidth.</summary>
		[DefaultValue(0)]
		public int ColumnWidth {
			get { return columnWidth; }
			set {
				value = Math.Max(0, value);
				if (columnWidth == value)
					return;
				columnWidth = value;
				OnResourceScrollingChanged();
			}
		}
		[DefaultValue(ColumnWidthMode.Auto)]
		public ColumnWidthMode ColumnWidthMode {
			get { return columnWidthMode; }
			set {
				if (columnWidthMode == value)
					return;
				columnWidthMode = value;
				OnResourceScrollingChanged();
			}
		}
		/// <summary>
		/// Resource columns of a set width are wider together than the view, so they scroll by
		/// pixels: a fixed column width, or the appointment width of the display options.
		/// </summary>
		protected internal override bool IsPerPixelScroll() {
			if (ColumnWidthMode == ColumnWidthMode.FixedColumnWidth)
				return ColumnWidth > 0;
			if (ColumnWidthMode == ColumnWidthMode.AppointmentWidth)
				return AppointmentDisplayOptions.AppointmentWidth > 0;
			return false;
		}
		void OnResourceScrollingChanged() {
			WinInnerView?.UpdateResourcePerPixelScrollManager();
			Control.InnerControl.RaiseChanged();
		}
	}
	#endregion
	#region TimelineView (resource scrolling)
	public partial class TimelineView {
		int resourceHeight;
		/// <summary>The height of each resource's row; 0 shares the view's height among the resources shown.</summary>
		[DefaultValue(0)]
		public int ResourceHeight {
			get { return resourceHeight; }
			set {
				value = Math.Max(0, value);
				if (resourceHeight == value)
					return;
				resourceHeight = value;
				OnResourceHeightChanged();
				Control.InnerControl.RaiseChanged();
			}
		}
		/// <summary>Lets the view's pixel scrolling follow the new height.</summary>
		partial void OnResourceHeightChanged();
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public SchedulerCellAutoHeightOptions CellsAutoHeightOptions { get; } = new SchedulerCellAutoHeightOptions();
		/// <summary>Rows of a set height, or rows as high as their appointments, are taller together than the view, so they scroll by pixels.</summary>
		protected internal override bool IsPerPixelScroll() {
			return ResourceHeight > 0 || CellsAutoHeightOptions.AutoHeightMode == SchedulerCellAutoHeightMode.Full;
		}
	}
	#endregion
	#region SchedulerControl (resource scrolling)
	public partial class SchedulerControl {
		ResourceNavigator resourceNavigator;
		[Browsable(false)]
		public ResourceNavigator ResourceNavigator {
			get {
				if (resourceNavigator == null)
					resourceNavigator = new ResourceNavigator(this);
				return resourceNavigator;
			}
		}
		/// <summary>Whether the scroll bars overlap the view and show on touch; the control's are plain ones.</summary>
		[Browsable(false)]
		public bool IsTouchScrollBar { get { return false; } }
		/// <summary>Gives the resource navigator the active view's resource scroll range and position.</summary>
		internal void UpdateResourceScrollBarValue() {
			ResourceNavigator.Update();
		}
		/// <summary>The client area the views are laid out in.</summary>
		[Browsable(false)]
		public Rectangle ClientBounds { get { return ClientRectangle; } }
		/// <summary>Raised as the day view lays out its columns, so a handler can give each its share of the width.</summary>
		public event EventHandler<CustomDayViewColumnWidthEventArgs> CustomDayViewColumnWidth;
		internal bool ShouldRaiseCustomDayViewColumnWidth() {
			return CustomDayViewColumnWidth != null;
		}
	}
	#endregion
}
namespace DevExpress.PeldaTia.Drawing {
	#region SchedulerViewInfoBase (resource scrolling)
	public abstract partial class SchedulerViewInfoBase {
		/// <summary>Whether the last layout ran to its end.</summary>
		public bool IsFinalLayoutValid { get; private set; }
		/// <summary>The view's per-pixel resource scroll manager; null while the view scrolls a resource at a time.</summary>
		internal IResourceScrollManager ResourcePerPixelScrollManager { get { return View.ResourcePerPixelScrollManager; } }
		/// <summary>The part of the view the resources scroll through: where their headers and cell containers lie within the view.</summary>
		internal Rectangle CalculateResourceScrollAreaBounds() {
			if (CellContainers.Count == 0)
				return Bounds;
			Rectangle area = CellContainers.Select(x => x.Bounds).Concat(ResourceHeaders.Select(x => x.Bounds)).Aggregate(Rectangle.Union);
			return Rectangle.Intersect(Bounds, area);
		}
		/// <summary>Where a point of the control lies in the layout of resources scrolled by pixels; points outside their area stay.</summary>
		Point PointToResourceScrollPoint(Point pt) {
			IPerPixelScrollInfo scrollInfo = ResourcePerPixelScrollManager as IPerPixelScrollInfo;
			if (scrollInfo == null || !IsFinalLayoutValid || !CalculateResourceScrollAreaBounds().Contains(pt))
				return pt;
			return scrollInfo.PointToScrollPoint(pt);
		}
		/// <summary>The container of the resource (or category) at the index among the filtered ones; null when it is not laid out.</summary>
		internal SchedulerViewCellContainer GetContainerByIndex(int index) {
			List<ResourceCategory> categories = View.FilteredResourceCategories;
			if (categories.Count > 0) {
				ResourceCategory category = index >= 0 && index < categories.Count ? categories[index] : null;
				return category == null ? null : CellContainers.FirstOrDefault(x => x.ResourceCategory == category);
			}
			ResourceBaseCollection resources = View.FilteredResources;
			Resource resource = index >= 0 && index < resources.Count ? resources[index] : null;
			return resource == null ? null : CellContainers.FirstOrDefault(x => x.Resource == resource);
		}
		/// <summary>The index among the filtered resources (or categories) of the container's; -1 for none.</summary>
		internal int GetIndexByContainer(SchedulerViewCellContainer container) {
			List<ResourceCategory> categories = View.FilteredResourceCategories;
			if (categories.Count > 0)
				return categories.IndexOf(container.ResourceCategory);
			return View.FilteredResources.IndexOf(container.Resource);
		}
		internal DevExpress.Utils.Drawing.GraphicsCache UICache { get { return MeasureCache; } }
		/// <summary>The least height a resource header takes: one line of its caption.</summary>
		internal int CalculateMinResourceHeadersHeight() {
			return HeaderHeight;
		}
		/// <summary>Marks the layout final, lets the view work out which resources are in sight and the resource navigator follow.</summary>
		void OnFinalLayoutCalculated() {
			IsFinalLayoutValid = true;
			View.InnerView.UpdateResourceScrollManagerVisibleIndexes();
			if (View.Control.ActiveView == View)
				View.Control.UpdateResourceScrollBarValue();
		}
	}
	#endregion
	#region TimelineViewInfo (resource scrolling)
	public partial class TimelineViewInfo {
		internal SchedulerViewCellContainerCollection GetCellContainers() {
			return CellContainers;
		}
		/// <summary>A row of ResourceHeight and the separator under it.</summary>
		int GetRowPitch() {
			return View.ResourceHeight + View.GroupSeparatorWidth;
		}
		/// <summary>
		/// The resources of rows ResourceHeight high that the height shows, from the first visible
		/// one, and one more that the pixel scroll offset may pull up into sight.
		/// </summary>
		List<Resource> GetResourcesInSight(int height) {
			int count = (int)Math.Ceiling(Math.Max(0, height) / (double)GetRowPitch()) + 1;
			return View.FilteredResources.Skip(View.ActualFirstVisibleResourceIndex).Take(count).ToList();
		}
		/// <summary>The time at the point's x within a cell of the bounds and interval given, in proportion.</summary>
		internal DateTime CalculateActualTime(Rectangle cellBounds, TimeInterval cellInterval, Point point) {
			if (cellBounds.Width <= 0)
				return cellInterval.Start;
			int x = Math.Max(cellBounds.Left, Math.Min(cellBounds.Right, point.X));
			return cellInterval.Start + TimeSpan.FromTicks(cellInterval.Duration.Ticks * (x - cellBounds.Left) / cellBounds.Width);
		}
	}
	#endregion
}
namespace DevExpress.PeldaTia.Native {
	#region SchedulerResourceNavigator
	/// <summary>The resource navigator's control: its scroll bar, with the navigator's buttons.</summary>
	public class SchedulerResourceNavigator : DevExpress.DalratraEditors.ControlNavigator {
		readonly DevExpress.DalratraEditors.ScrollBarBase scrollBar = new DevExpress.DalratraEditors.ScrollBarBase();
		public SchedulerResourceNavigator() {
			scrollBar.Dock = System.Windows.Forms.DockStyle.Fill;
			Controls.Add(scrollBar);
		}
		public DevExpress.DalratraEditors.ScrollBarBase ScrollBar { get { return scrollBar; } }
	}
	#endregion
}
