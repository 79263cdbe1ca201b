/*
 * Draws the links of a Gantt chart: WPF calls OnRender, which runs RenderCore, and RenderCore asks
 * the subclass for its screen points and corner radius. From those it strokes one open polyline
 * and then fills a triangle at the last point. GanttConnector supplies the points from the bound
 * connector data through LogicalToDisplay, and the corner radius from its CornerRadius property.
 * Every property registered with AffectsRender marks the control for a new render when it changes,
 * so no explicit invalidation is needed.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DevExpress.Mvvm.Gantt;
using DevExpress.Mvvm.UI.Native;
using DevExpress.Garsator.Gantt.Native;

namespace DevExpress.Garsator.Gantt {
	/// <summary>
	/// Draws a link as a polyline through its screen points, with an arrow at the last point.
	/// </summary>
	public abstract class GanttConnectorBase : Control {
		public static readonly DependencyProperty StrokeProperty;
		public static readonly DependencyProperty StrokeThicknessProperty;
		public static readonly DependencyProperty ArrowSizeProperty;
		/// <summary>
		/// Defaults are a black stroke, a thickness of 1 and a 4x4 arrow. AffectsRender makes a
		/// change to any of them redraw the link.
		/// </summary>
		static GanttConnectorBase() {
			DependencyPropertyRegistrator<GanttConnectorBase>.New()
				.Register(nameof(Stroke), out StrokeProperty, (Brush)Brushes.Black, FrameworkPropertyMetadataOptions.AffectsRender)
				.Register(nameof(StrokeThickness), out StrokeThicknessProperty, 1d, FrameworkPropertyMetadataOptions.AffectsRender)
				.Register(nameof(ArrowSize), out ArrowSizeProperty, new Size(4, 4), FrameworkPropertyMetadataOptions.AffectsRender);
		}
		public Brush Stroke {
			get { return (Brush)GetValue(StrokeProperty); }
			set { SetValue(StrokeProperty, value); }
		}
		public double StrokeThickness {
			get { return (double)GetValue(StrokeThicknessProperty); }
			set { SetValue(StrokeThicknessProperty, value); }
		}
		public Size ArrowSize {
			get { return (Size)GetValue(ArrowSizeProperty); }
			set { SetValue(ArrowSizeProperty, value); }
		}
		internal abstract int GetCornerRadius();
		internal abstract Point[] GetScreenPoints();
		protected override void OnRender(DrawingContext drawingContext) {
			base.OnRender(drawingContext);
			RenderCore(drawingContext);
		}
		/// <summary>
		/// Only the last segment decides the arrow's direction. The corner radius affects only the
		/// stroked polyline.
		/// </summary>
		internal void RenderCore(DrawingContext drawingContext) {
			var points = GetScreenPoints();
			// At least two points are needed for a segment and for the arrow's direction. A null
			// or one-point array draws nothing at all.
			if(points == null || points.Length < 2) return;
			var line = new StreamGeometry();
			using(var context = line.Open()) {
				// The figure is neither filled nor closed, so the line does not run back from the
				// last point to the first.
				context.BeginFigure(points[0], false, false);
				// The remaining points are passed with GetCornerRadius() and the first point. With
				// the default radius of 0, GanttConnector passes 0.
				context.PolyLineTo(points.Skip(1).ToList(), true, true, GetCornerRadius(), points[0]);
			}
			// The null brush draws the outline only, using a pen built from Stroke and
			// StrokeThickness.
			drawingContext.DrawGeometry(null, new Pen(Stroke, StrokeThickness), line);
			var end = points[points.Length - 1];
			// For example, with points (0,0), (10,0), (10,20), the direction is (0,20). It
			// normalizes to (0,1), and the normal is (-1,0).
			var direction = end - points[points.Length - 2];
			// When the last two points are equal, Normalize cannot give a unit vector. The line is
			// already drawn, so only the arrow is skipped.
			if(direction.Length == 0) return;
			direction.Normalize();
			var normal = new Vector(-direction.Y, direction.X);
			// Width is the arrow's length along the line, and Height is the half-width on each
			// side. In the example with a 4x4 arrow, the base centre is (10,16) and the corners
			// are (6,16) and (14,16).
			var arrowBase = end - direction * ArrowSize.Width;
			var arrow = new StreamGeometry();
			using(var context = arrow.Open()) {
				// The tip figure is filled and closed, so the two base corners form a triangle
				// with the tip.
				context.BeginFigure(end, true, true);
				context.PolyLineTo(new[] { arrowBase + normal * ArrowSize.Height, arrowBase - normal * ArrowSize.Height }, true, true);
			}
			// The arrow is filled with the Stroke brush and has no pen, so it matches the line's
			// colour.
			drawingContext.DrawGeometry(Stroke, null, arrow);
		}
	}
	/// <summary>
	/// The link between two tasks; its points come from the bound GanttConnectorData.
	/// </summary>
	public class GanttConnector : GanttConnectorBase {
		public static readonly DependencyProperty BeginPointProperty;
		public static readonly DependencyProperty EndPointProperty;
		public static readonly DependencyProperty PointsProperty;
		public static readonly DependencyProperty PredecessorLinkTypeProperty;
		public static readonly DependencyProperty LogicalToDisplayProperty;
		public static readonly DependencyProperty IsHighlightedProperty;
		public static readonly DependencyProperty LineMarginProperty;
		public static readonly DependencyProperty MilestoneLineMarginProperty;
		public static readonly DependencyProperty CornerRadiusProperty;
		public static readonly DependencyProperty IsAttachmentTargetProperty;
		/// <summary>
		/// Defaults are a LineMargin of 8, a MilestoneLineMargin of 4 and a CornerRadius of 0. The
		/// attached bool property can be set on any FrameworkElement through GetIsAttachmentTarget
		/// and SetIsAttachmentTarget.
		/// </summary>
		static GanttConnector() {
			DependencyPropertyRegistrator<GanttConnector>.New()
				.Register(nameof(BeginPoint), out BeginPointProperty, default(GanttAttachmentPoint), FrameworkPropertyMetadataOptions.AffectsRender)
				.Register(nameof(EndPoint), out EndPointProperty, default(GanttAttachmentPoint), FrameworkPropertyMetadataOptions.AffectsRender)
				.Register(nameof(Points), out PointsProperty, (ReadOnlyCollection<GanttPointF>)null, FrameworkPropertyMetadataOptions.AffectsRender)
				.Register(nameof(PredecessorLinkType), out PredecessorLinkTypeProperty, PredecessorLinkType.FinishToStart, FrameworkPropertyMetadataOptions.AffectsRender)
				.Register(nameof(LogicalToDisplay), out LogicalToDisplayProperty, (LogicalToDisplay)null, FrameworkPropertyMetadataOptions.AffectsRender)
				.Register(nameof(IsHighlighted), out IsHighlightedProperty, false, FrameworkPropertyMetadataOptions.AffectsRender)
				.Register(nameof(LineMargin), out LineMarginProperty, 8, FrameworkPropertyMetadataOptions.AffectsRender)
				.Register(nameof(MilestoneLineMargin), out MilestoneLineMarginProperty, 4, FrameworkPropertyMetadataOptions.AffectsRender)
				.Register(nameof(CornerRadius), out CornerRadiusProperty, 0, FrameworkPropertyMetadataOptions.AffectsRender)
				.RegisterAttached<FrameworkElement, bool>("GetIsAttachmentTarget", out IsAttachmentTargetProperty, false);
		}
		public static bool GetIsAttachmentTarget(DependencyObject element) => (bool)element.GetValue(IsAttachmentTargetProperty);
		public static void SetIsAttachmentTarget(DependencyObject element, bool value) => element.SetValue(IsAttachmentTargetProperty, value);
		public GanttAttachmentPoint BeginPoint {
			get { return (GanttAttachmentPoint)GetValue(BeginPointProperty); }
			set { SetValue(BeginPointProperty, value); }
		}
		public GanttAttachmentPoint EndPoint {
			get { return (GanttAttachmentPoint)GetValue(EndPointProperty); }
			set { SetValue(EndPointProperty, value); }
		}
		public ReadOnlyCollection<GanttPointF> Points {
			get { return (ReadOnlyCollection<GanttPointF>)GetValue(PointsProperty); }
			set { SetValue(PointsProperty, value); }
		}
		public PredecessorLinkType PredecessorLinkType {
			get { return (PredecessorLinkType)GetValue(PredecessorLinkTypeProperty); }
			set { SetValue(PredecessorLinkTypeProperty, value); }
		}
		internal LogicalToDisplay LogicalToDisplay {
			get { return (LogicalToDisplay)GetValue(LogicalToDisplayProperty); }
			set { SetValue(LogicalToDisplayProperty, value); }
		}
		public bool IsHighlighted {
			get { return (bool)GetValue(IsHighlightedProperty); }
			set { SetValue(IsHighlightedProperty, value); }
		}
		public int LineMargin {
			get { return (int)GetValue(LineMarginProperty); }
			set { SetValue(LineMarginProperty, value); }
		}
		public int MilestoneLineMargin {
			get { return (int)GetValue(MilestoneLineMarginProperty); }
			set { SetValue(MilestoneLineMarginProperty, value); }
		}
		public int CornerRadius {
			get { return (int)GetValue(CornerRadiusProperty); }
			set { SetValue(CornerRadiusProperty, value); }
		}
		internal override int GetCornerRadius() {
			return CornerRadius;
		}
		/// <summary>
		/// Returns null until both LogicalToDisplay and the connector data are set, so RenderCore
		/// draws nothing before binding. After that it returns the display-local points as an
		/// array.
		/// </summary>
		internal override Point[] GetScreenPoints() {
			return LogicalToDisplay == null || this.GetConnectorData() == null ? null : this.GetDisplayLocalPoints().ToArray();
		}
	}
}
