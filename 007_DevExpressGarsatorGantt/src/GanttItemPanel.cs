/*
 * Lays out one Gantt row: the task bar geometry, an optional baseline bar, a content element and,
 * when group highlighting is on, one border control per enclosing group, each tagged with the
 * ItemKind attached property. Measuring reports only a height, combined from child heights by a
 * content-position strategy. Arranging turns the node's start and finish dates into horizontal
 * screen offsets through the GanttView and FirstVisibleDate. A ContentLayoutStrategy picked from
 * ContentPosition places the content left of, right of, above or below the bar. The panel
 * re-measures on any PropertyChanged of the bound node and keeps group border controls at the
 * front of Children, in step with a list of group items.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DevExpress.Data.TreeList;
using DevExpress.Data.Utils;
using DevExpress.Mvvm;
using DevExpress.Mvvm.Native;
using DevExpress.Mvvm.UI.Native;
using DevExpress.Garsator.Core.Native;
using DevExpress.Garsator.Gantt.Native;
using DevExpress.Garsator.Grid;

namespace DevExpress.Garsator.Gantt {
	public class GanttItemPanel : Panel {
		public static readonly DependencyProperty ContentPositionProperty;
		public static readonly DependencyProperty ContentIndentProperty;
		public static readonly DependencyProperty FirstVisibleDateProperty;
		public static readonly DependencyProperty NodeProperty;
		public static readonly DependencyProperty HighlightGroupsProperty;
		public static readonly DependencyProperty ShowBaselineProperty;
		public static readonly DependencyProperty ViewProperty;
		public static readonly DependencyProperty ItemKindProperty;
		static GanttItemPanel() {
			// Properties registered with these flags re-run both measure and arrange when they
			// change.
			const FrameworkPropertyMetadataOptions invalidateTask = FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange;
			DependencyPropertyRegistrator<GanttItemPanel>.New()
				.Register(d => d.ContentPosition, out ContentPositionProperty, TaskContentPosition.Right,
					d => d.UpdateContentLayoutStrategy(), invalidateTask)
				.Register(d => d.ContentIndent, out ContentIndentProperty, 0d, invalidateTask)
				.Register(d => d.FirstVisibleDate, out FirstVisibleDateProperty, default(DateTime), FrameworkPropertyMetadataOptions.AffectsArrange)
				.Register(d => d.Node, out NodeProperty, null,  (d, o, n) => d.NodeChanged(o, n), invalidateTask | FrameworkPropertyMetadataOptions.AffectsParentArrange)
				.Register(d => d.HighlightGroups, out HighlightGroupsProperty, false, (d, o, n) => d.HighlightGroupsChanged(n), invalidateTask)
				.Register(d => d.ShowBaseline, out ShowBaselineProperty, false, invalidateTask)
				.Register(d => d.View, out ViewProperty, null)
				.RegisterAttached((Visual d) => GetItemKind(d), out ItemKindProperty, GanttItemKind.None);
		}
		/// <summary>
		/// Called only when ContentPosition changes, so the field initializer must match the
		/// registered default of Right.
		/// </summary>
		void UpdateContentLayoutStrategy() {
			contentLayoutStrategy = ContentLayoutStrategy.Create(ContentPosition);
		}
		/// <summary>
		/// A baseline child is measured at zero size when the node's baseline dates yield no range.
		/// All other children get infinite space so they report their natural size.
		/// </summary>
		Size GetMeasureSize(GanttItemKind childKind) {
			var ganttNode = Node as GanttNode;
			if(ganttNode != null && childKind == GanttItemKind.BaselineGeometry && !DateTimeRangeExtensions.MaybeRange(ganttNode.BaselineStartDate, ganttNode.BaselineFinishDate).HasValue)
				return new Size();
			return new Size(double.PositiveInfinity, double.PositiveInfinity);
		}
		protected override Size MeasureOverride(Size availableSize) {
			double height = 0d;
			var size = new Size();
			// Group highlight children are measured but never add to the height. Horizontal
			// strategies take the max of heights, and vertical ones sum them; e.g. Top with
			// geometry 20 and content 16 gives 36.
			foreach(UIElement child in Children) {
				var childKind = GetItemKind(child);
				child.Measure(GetMeasureSize(childKind));
				if(childKind != GanttItemKind.GroupHighlight)
					height = contentLayoutStrategy.AggregateHeight(height, child.DesiredSize.Height);
				if(childKind == GanttItemKind.Content)
					size = child.DesiredSize;
			}
			// The indent is added only when content has a size; horizontal strategies return 0 for
			// it anyway, so Top in the example above with indent 4 gives 40.
			if(!size.IsZero())
				height += contentLayoutStrategy.GetVerticalContentIndent(ContentIndent);
			// Width is reported as 0, and horizontal placement comes entirely from date offsets in
			// arrange.
			return new Size(0, height);
		}
		/// <summary>
		/// Builds one item per ancestor, pairing the node with that ancestor, outermost first
		/// because each is inserted at index 0. A node with children gets a final item paired with
		/// itself. Example: C under B under A, with children, yields (C,A), (C,B), (C,C). A null
		/// node yields an empty list.
		/// </summary>
		List<GanttGroupBorderItem> CreateGroupBorderItems(TreeListNode node) {
			return node.Return(x => {
				var result = new List<GanttGroupBorderItem>();
				var ganttNode = (GanttNode)node;
				var currentNode = ganttNode;
				while(currentNode.ParentNode != null) {
					currentNode = (GanttNode)currentNode.ParentNode;
					result.Insert(0, new GanttGroupBorderItem(ganttNode, currentNode));
				}
				if(x.HasChildren)
					result.Add(new GanttGroupBorderItem(ganttNode, ganttNode));
				return result;
			}, () => new List<GanttGroupBorderItem>());
		}
		/// <summary>
		/// Created once and reused, so the same Handler delegate can be removed from the old node
		/// that it was added to.
		/// </summary>
		PropertyChangedWeakEventHandler<GanttItemPanel> propertyChangedHandler;
		void NodeChanged(TreeListNode oldNode, TreeListNode newNode) {
			if(propertyChangedHandler == null)
				propertyChangedHandler = new PropertyChangedWeakEventHandler<GanttItemPanel>(this,
					(o, s, e) => o.OnGanttNodePropertyChanged(s, e));
			// Detach from the old node before attaching to the new one, so only the current node's
			// changes trigger re-measure.
			oldNode.Do(x => x.PropertyChanged -= propertyChangedHandler.Handler);
			newNode.Do(x => x.PropertyChanged += propertyChangedHandler.Handler);
			// With highlighting off, the border list is left as is, which HighlightGroupsChanged
			// has already emptied.
			if(HighlightGroups)
				ApplyGroupBorderItems(CreateGroupBorderItems(newNode));
		}
		void OnGanttNodePropertyChanged(object sender, PropertyChangedEventArgs e) {
			this.InvalidateMeasure();
		}
		void HighlightGroupsChanged(bool showGroupHighlight) {
			// Turning highlighting off passes an empty list, which removes every border control.
			var items = showGroupHighlight ? CreateGroupBorderItems(Node) : new List<GanttGroupBorderItem>();
			ApplyGroupBorderItems(items);
		}
		/// <summary>
		/// Reconciles groupBorderItemsSource with the new items by index: overlapping slots are
		/// reused via Assign, extra items are appended with a control inserted at the same index in
		/// Children, and surplus slots are dropped. This keeps border controls at
		/// Children[0..Count-1], aligned with the list.
		/// </summary>
		void ApplyGroupBorderItems(IList<GanttGroupBorderItem> items) {
			for(int i = 0; i < Math.Min(groupBorderItemsSource.Count, items.Count); ++i)
				groupBorderItemsSource[i].Assign(items[i]);
			for(int i = groupBorderItemsSource.Count; i < items.Count; ++i) {
				groupBorderItemsSource.Add(items[i]);
				Children.Insert(i, CreateBorderControl(items[i]));
			}
			// Removes from the back so lower indices stay valid; e.g. going from 3 items to 1
			// removes index 2, then index 1.
			for(int i = groupBorderItemsSource.Count - 1; i >= items.Count; i--) {
				groupBorderItemsSource.RemoveAt(i);
				Children.RemoveAt(i);
			}
		}
		GanttGroupBorderControl CreateBorderControl(GanttGroupBorderItem item) {
			// The item is kept as DataContext because GetArrangeRect reads it back from the
			// control to compute its rectangle.
			var control = new GanttGroupBorderControl {
				DataContext = item
			};
			SetItemKind(control, GanttItemKind.GroupHighlight);
			return control;
		}
		Rect CalculateGroupRects(GanttGroupBorderItem item, GanttItemsLayout layout, double finalHeight) {
			// A header item spans the area below the task bar down to the row bottom, and is empty
			// while the node is collapsed. Example: bar at Y 5.4 with height 10 and finalHeight 30
			// gives top floor(15.4)=15 and height ceil(15)=15.
			if(item.IsGroupHeader) {
				if(!item.Node.IsExpanded) return new Rect();
				var topLeftPoint = layout.TaskBounds.Location;
				topLeftPoint.Y = Math.Floor(topLeftPoint.Y + layout.TaskBounds.Height);
				var currHeight = Math.Max(0, Math.Ceiling(finalHeight - topLeftPoint.Y));
				return new Rect(topLeftPoint, new Size(layout.TaskBounds.Width, currHeight));
			} else {
				// Any other item is a full-height vertical band over the group node's own date
				// range, uncorrected, so milestones are not widened here.
				var node = (GanttNode)item.GroupNode;
				var lengthRange = GetLengthRange(node.StartDate, node.FinishDate, x => x);
				if(lengthRange == null) return new Rect();
				return new Rect(lengthRange.Value.Start, 0, lengthRange.Value.NonZeroDelta(), finalHeight);
			}
		}
		/// <summary>
		/// Milestones round only their location, other tasks also round width, and non-Gantt nodes
		/// are left unrounded.
		/// </summary>
		Rect RoundGeometryBounds(Rect bounds) => Node is GanttNode x ? 
			(x.IsMilestone() ? bounds.RoundLocationToDpi() : bounds.RoundLocationAndWidthToDpi()) : bounds;
		Rect GetArrangeRect(UIElement child, GanttItemsLayout layout, Size finalSize) {
			switch(GetItemKind(child)) {
				case GanttItemKind.Content:
					return layout.ContentBounds.RoundLocationToDpi();
				case GanttItemKind.Geometry:
					return RoundGeometryBounds(layout.TaskBounds);
				case GanttItemKind.BaselineGeometry:
					return RoundGeometryBounds(layout.BaselineBounds);
				case GanttItemKind.GroupHighlight:
					return CalculateGroupRects((GanttGroupBorderItem)((FrameworkElement)child).DataContext, layout, finalSize.Height).RoundToDpi();
				default:
					// Any child without a recognised kind fills the whole panel.
					return new Rect(new Point(), finalSize);
			}
		}
		UIElement GetChild(GanttItemKind childKind) {
			// First throws when no child has that kind, so a non-null Node requires Geometry,
			// Content and BaselineGeometry children.
			return Children.Cast<UIElement>().First(x => GetItemKind(x) == childKind);
		}
		Size GetChildSize(GanttItemKind childKind) {
			return GetChild(childKind).DesiredSize;
		}
		/// <summary>
		/// Returns null when the dates give no range. A range failing IsValid collapses to zero
		/// length at its start. The date range is mapped to offsets from FirstVisibleDate by the
		/// view, which must be a GanttView, and then passed through correctRange.
		/// </summary>
		Range<double>? GetLengthRange(DateTime? startDate, DateTime? finishDate, Func<Range<double>, Range<double>> correctRange) {
			var range = DateTimeRangeExtensions.MaybeRange(startDate, finishDate);
			if(range == null) return null;
			var scaleRange = range.Value.IsValid ? range.Value : new DateTimeRange(range.Value.Start, range.Value.Start);
			return correctRange(((GanttView)View).DateTimeRangeToScreenOffsets(scaleRange, FirstVisibleDate));
		}
		/// <summary>
		/// Only milestones are corrected, by inflating the range by half of the geometry's desired
		/// width; other task kinds keep the mapped range.
		/// </summary>
		Range<double> CorrectRange(Range<double> range, GanttTaskKind taskKind, double geometryDesiredWidth) {
			switch(taskKind) {
				case GanttTaskKind.Milestone:
					return range.Inflate(geometryDesiredWidth / 2);
			}
			return range;
		}
		/// <summary>
		/// Baseline bounds are computed only with ShowBaseline on. Content follows the task range,
		/// falls back to the baseline range, and otherwise gets an empty rect.
		/// </summary>
		GanttItemsLayout CalculateLayout(GanttNode node, Func<Range<double>, Range<double>> correctTaskRange, Func<Range<double>, Range<double>> correctBaselineRange, 
				Func<Range<double>, Rect> calculateTaskBounds, Func<Range<double>, Rect> calculateBaselineBounds, Func<Range<double>, Rect> caclulateContentBounds) {
			var taskLengthRange = GetLengthRange(node.StartDate, node.FinishDate, correctTaskRange);
			var taskBounds = taskLengthRange == null ? new Rect() : calculateTaskBounds(taskLengthRange.Value);
			var baselineLengthRange = !ShowBaseline ? null : GetLengthRange(node.BaselineStartDate, node.BaselineFinishDate, correctBaselineRange);
			var baselineBounds = baselineLengthRange == null ? new Rect() : calculateBaselineBounds(baselineLengthRange.Value);
			var contentBounds = taskLengthRange.Return(taskLengthRange_ => caclulateContentBounds(taskLengthRange_.Value),
				() => baselineLengthRange.Return(baselineLengthRange_ => caclulateContentBounds(baselineLengthRange_.Value), () => new Rect()));
			return new GanttItemsLayout(taskBounds, baselineBounds, contentBounds);
		}
		GanttItemsLayout CreateItemsLayout(Size finalSize) {
			var node = (GanttNode)Node;
			// With no node, the task bounds cover the whole panel and the other rects stay empty.
			if(node == null)
				return new GanttItemsLayout(new Rect(new Point(), finalSize), new Rect(), new Rect());
			var geometry = GetChild(GanttItemKind.Geometry);
			var geometrySize = geometry.DesiredSize;
			// The attachment-target element inside the geometry, when found, gives the height that
			// vertical geometry placement and baseline alignment use, otherwise 0.
			var geometryData = LayoutHelper.FindElement((FrameworkElement)geometry, x => GanttConnector.GetIsAttachmentTarget(x));
			var geometryDataDesiredHeight = geometryData == null ? 0 : geometryData.DesiredSize.Height;
			var contentSize = GetChildSize(GanttItemKind.Content);
			// Empty content takes no indent, so the bar is not shifted by space reserved for
			// nothing.
			double contentIndent = contentSize.IsZero() ? 0 : ContentIndent;
			var baselineGeometrySize = GetChildSize(GanttItemKind.BaselineGeometry);
			var geometryY = contentLayoutStrategy.CalculateVerticalGeometryLocation(contentSize,
				geometrySize.Height, geometryDataDesiredHeight, finalSize.Height, contentIndent);
			var contentY = contentLayoutStrategy.CalculateVerticalContentLocation(contentSize,
				geometrySize.Height, finalSize.Height, contentIndent);
			return CalculateLayout(node,
				taskRange => CorrectRange(taskRange, node.TaskKind, geometrySize.Width),
				baselineRange => CorrectRange(baselineRange, node.TaskKind, baselineGeometrySize.Width),
				taskRange => new Rect(
					contentLayoutStrategy.CalculateHorizontalGeometryLocation(taskRange),
					geometryY,
					taskRange.NonZeroDelta(),
					geometrySize.Height
				),
				baselineRange => new Rect(baselineRange.Start, 
					node.IsMilestone() ? geometryY : geometryY + geometryDataDesiredHeight - baselineGeometrySize.Height, 
					baselineRange.NonZeroDelta(), 
					baselineGeometrySize.Height
				),
				lengthRange => new Rect(
					contentLayoutStrategy.CalculateHorizontalContentLocation(lengthRange, contentSize, contentIndent),
					contentY,
					contentSize.Width, 
					contentSize.Height
				)
			);
		}
	  protected override Size ArrangeOverride(Size finalSize) {
			// The layout is computed once and shared by every child's arrange.
			var layout = CreateItemsLayout(finalSize);
			foreach(UIElement child in Children)
				child.Arrange(GetArrangeRect(child, layout, finalSize));
			return finalSize;
		}
		public TaskContentPosition ContentPosition {
			get { return (TaskContentPosition)GetValue(ContentPositionProperty); }
			set { SetValue(ContentPositionProperty, value); }
		}
		public double ContentIndent {
			get { return (double)GetValue(ContentIndentProperty); }
			set { SetValue(ContentIndentProperty, value); }
		}
		public DateTime FirstVisibleDate {
			get { return (DateTime)GetValue(FirstVisibleDateProperty); }
			set { SetValue(FirstVisibleDateProperty, value); }
		}
		public TreeListNode Node {
			get { return (TreeListNode)GetValue(NodeProperty); }
			set { SetValue(NodeProperty, value); }
		}
		public bool HighlightGroups {
			get { return (bool)GetValue(HighlightGroupsProperty); }
			set { SetValue(HighlightGroupsProperty, value); }
		}
		public bool ShowBaseline {
			get { return (bool)GetValue(ShowBaselineProperty); }
			set { SetValue(ShowBaselineProperty, value); }
		}
		public DataViewBase View {
			get { return (DataViewBase)GetValue(ViewProperty); }
			set { SetValue(ViewProperty, value); }
		}
		public static GanttItemKind GetItemKind(Visual d) {
			return (GanttItemKind)d.GetValue(ItemKindProperty);
		}
		public static void SetItemKind(Visual d, GanttItemKind value) {
			d.SetValue(ItemKindProperty, value);
		}
		IList<GanttGroupBorderItem> groupBorderItemsSource = new List<GanttGroupBorderItem>();
		ContentLayoutStrategy contentLayoutStrategy = ContentLayoutStrategy.Create(TaskContentPosition.Right);
		/// <summary>
		/// Vertical placement, content x, height aggregation and the extra indent all vary by
		/// content position. Geometry x is always the start of the range.
		/// </summary>
		abstract class ContentLayoutStrategy {
			public abstract double CalculateVerticalContentLocation(Size contentSize, double geometryHeight, double finalHeight, double contentIndent);
			public abstract double CalculateHorizontalContentLocation(Range<double> widthRange, Size contentSize, double contentIndent);
			public abstract double CalculateVerticalGeometryLocation(Size contentSize, double geometryHeight, double geometryDataHeight, double finalHeight, double contentIndent);
			public abstract double AggregateHeight(double height1, double height2);
			public abstract double GetVerticalContentIndent(double contentIndent);
			public static ContentLayoutStrategy Create(TaskContentPosition contentPosition) {
				switch(contentPosition) {
					case TaskContentPosition.Bottom:
						return new BottomContentLayoutStrategy();
					case TaskContentPosition.Left:
						return new LeftContentLayoutStrategy();
					case TaskContentPosition.Right:
						return new RightContentLayoutStrategy();
					case TaskContentPosition.Top:
						return new TopContentLayoutStrategy();
					default:
						// Thrown for any value other than the four positions.
						throw new Exception("Unknown TaskContentPosition member");
				}
			}
			public double CalculateHorizontalGeometryLocation(Range<double> widthRange) {
				return widthRange.Start;
			}
		}
		abstract class HorizontalContentLayoutStrategy : ContentLayoutStrategy {
			/// <summary>
			/// Geometry at least as tall as the row sits at 0. Otherwise it compares the offset
			/// that centres the data area with the space the geometry has outside it. Example: row
			/// 30, geometry 20, data 12 gives 9, above 8, so 9. A row of 24 gives 6, within 8, so
			/// 24-20=4.
			/// </summary>
			public override double CalculateVerticalGeometryLocation(Size contentSize, double geometryHeight, double geometryDataHeight, double finalHeight, double contentIndent) {
				double maxHeight = Math.Max(contentSize.Height, finalHeight);
				if(geometryHeight >= maxHeight) return 0d;
				double geometryEmptySpace = geometryHeight - geometryDataHeight;
				double halfGeometryEmptySpace = (maxHeight - geometryDataHeight) / 2;
				return halfGeometryEmptySpace <= geometryEmptySpace ? maxHeight - geometryHeight : halfGeometryEmptySpace;
			}
			public override double CalculateVerticalContentLocation(Size contentSize, double geometryHeight, double finalHeight, double contentIndent) {
				// Centres content in the taller of geometry and row; e.g. row 30, geometry 20 and
				// content 16 gives 7. Taller content sits at 0.
				double maxHeight = Math.Max(geometryHeight, finalHeight);
				return contentSize.Height >= maxHeight ? 0d : (maxHeight - contentSize.Height) / 2;
			}
			public override double GetVerticalContentIndent(double contentIndent) {
				// Side-by-side content adds no vertical indent, since the row height is the max of
				// the children.
				return 0;
			}
			public override double AggregateHeight(double height1, double height2) {
				return Math.Max(height1, height2);
			}
		}
		abstract class VerticalContentLayoutStrategy : ContentLayoutStrategy {
			public override double AggregateHeight(double height1, double height2) {
				return height1 + height2;
			}
			public override double GetVerticalContentIndent(double contentIndent) {
				return contentIndent;
			}
			public override double CalculateHorizontalContentLocation(Range<double> widthRange, Size contentSize, double contentIndent) {
				// Centres content over the bar; e.g. start 100, length 40 and content 60 gives 90,
				// so wider content overhangs both ends.
				return widthRange.Start + (widthRange.NonZeroDelta() - contentSize.Width) / 2;
			}
		}
		class LeftContentLayoutStrategy : HorizontalContentLayoutStrategy {
			public override double CalculateHorizontalContentLocation(Range<double> widthRange, Size contentSize, double contentIndent) {
				// Content ends one indent before the bar starts; e.g. start 100, width 50 and
				// indent 4 gives 46.
				return widthRange.Start - contentSize.Width - contentIndent;
			}
		}
		class TopContentLayoutStrategy : VerticalContentLayoutStrategy {
			public override double CalculateVerticalGeometryLocation(Size contentSize, double geometryHeight, double geometryDataHeight, double finalHeight, double contentIndent) {
				// Content sits at the top, with the bar below it after the indent.
				return contentSize.Height + contentIndent;
			}
			public override double CalculateVerticalContentLocation(Size contentSize, double geometryHeight, double finalHeight, double contentIndent) {
				return 0d;
			}
		}
		class RightContentLayoutStrategy : HorizontalContentLayoutStrategy {
			public override double CalculateHorizontalContentLocation(Range<double> widthRange, Size contentSize, double contentIndent) {
				// Content starts one indent after the bar's end offset.
				return widthRange.End + contentIndent;
			}
		}
		class BottomContentLayoutStrategy : VerticalContentLayoutStrategy {
			public override double CalculateVerticalGeometryLocation(Size contentSize, double geometryHeight, double geometryDataHeight, double finalHeight, double contentIndent) {
				// The bar sits at the top, with content below it after the indent.
				return 0;
			}
			public override double CalculateVerticalContentLocation(Size contentSize, double geometryHeight, double finalHeight, double contentIndent) {
				return geometryHeight + contentIndent;
			}
		}
		/// <summary>
		/// Immutable result of one arrange pass. An empty Rect arranges its child at zero size at
		/// the origin.
		/// </summary>
		class GanttItemsLayout {
			public GanttItemsLayout(Rect taskBounds, Rect baselineBounds, Rect contentBounds) {
				TaskBounds = taskBounds;
				BaselineBounds = baselineBounds;
				ContentBounds = contentBounds;
			}
			public Rect TaskBounds { get; }
			public Rect BaselineBounds { get; }
			public Rect ContentBounds { get; }
		}
	}
}
