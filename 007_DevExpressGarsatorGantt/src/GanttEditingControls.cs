using System.Windows;
using System.Windows.Controls;
using DevExpress.Mvvm;
using DevExpress.Mvvm.Gantt;
using DevExpress.Mvvm.UI.Native;
using DevExpress.Garsator.Gantt.Native;

namespace DevExpress.Garsator.Gantt {
	/// <summary>
	/// Marks the baseline controls, so hit testing reports a baseline.
	/// </summary>
	public interface IBaselineControl { }
	/// <summary>
	/// The chart header above the rows; its data context is the view's header data.
	/// </summary>
	public class GanttHeaderControl : Control<GanttHeaderControl> {
		static GanttHeaderControl() {
			DependencyPropertyRegistrator<GanttHeaderControl>.New().OverrideDefaultStyleKey();
		}
	}
	/// <summary>
	/// A link that the user has drawn and that is to replace or add a predecessor link.
	/// </summary>
	sealed class NewConnector {
		public NewConnector(GanttNode beginNode, GanttNode endNode, PredecessorLinkType linkType) {
			BeginNode = beginNode;
			EndNode = endNode;
			LinkType = linkType;
		}
		public GanttNode BeginNode { get; }
		public GanttNode EndNode { get; }
		public PredecessorLinkType LinkType { get; }
	}
	/// <summary>
	/// One row of the resource editor: a resource, either linked to the task (with its allocation)
	/// or not yet linked.
	/// </summary>
	public sealed class EditableResourceLinkData : BindableBase {
		readonly GanttResourceLinkData link;
		readonly GanttResourceData resource;
		double allocationPercentage;
		internal EditableResourceLinkData(GanttResourceLinkData link) {
			this.link = link;
			allocationPercentage = link.AllocationPercentage;
		}
		internal EditableResourceLinkData(GanttResourceData resource) {
			this.resource = resource;
			allocationPercentage = 1;
		}
		public GanttResourceData ResourceData => link != null ? link.ResourceData : resource;
		public GanttResourceLinkData ResourceLink => link;
		public bool IsAssigned => link != null;
		public string Name => ResourceData?.Name;
		public double AllocationPercentage {
			get { return allocationPercentage; }
			set { SetProperty(ref allocationPercentage, value); }
		}
		internal void ResetAllocationPercentage() {
			AllocationPercentage = link != null ? link.AllocationPercentage : 1;
		}
		internal void NotifyNameChanged() {
			RaisePropertyChanged(nameof(Name));
		}
	}
	/// <summary>
	/// The content of an editing tooltip; it names the flyout control that shows it.
	/// </summary>
	public abstract class GanttToolTipInfoBase {
		internal abstract GanttEditFlyoutControlBase CreateFlyoutControl();
	}
	/// <summary>
	/// The flyout that shows a tooltip info as its data context; the theme gives its template.
	/// </summary>
	public class GanttEditFlyoutControlBase : ContentControl {
		static GanttEditFlyoutControlBase() {
			DependencyPropertyRegistrator<GanttEditFlyoutControlBase>.New().OverrideDefaultStyleKey();
		}
	}
	public sealed class GanttTaskEditToolTipInfo : GanttToolTipInfoBase {
		internal GanttTaskEditToolTipInfo(object content, GanttNode node, TaskEditKind editKind, HorizontalAlignment horizontalAlignment, UIElement target, string nodeName, double horizontalOffset) {
			Content = content;
			Node = node;
			EditKind = editKind;
			HorizontalAlignment = horizontalAlignment;
			Target = target;
			NodeName = nodeName;
			HorizontalOffset = horizontalOffset;
		}
		public object Content { get; }
		internal GanttNode Node { get; }
		internal TaskEditKind EditKind { get; }
		public HorizontalAlignment HorizontalAlignment { get; }
		public UIElement Target { get; }
		public string NodeName { get; }
		public double HorizontalOffset { get; }
		internal override GanttEditFlyoutControlBase CreateFlyoutControl() => new GanttEditFlyoutControlBase();
	}
	public sealed class GanttConnectorEditToolTipInfo : GanttToolTipInfoBase {
		internal GanttConnectorEditToolTipInfo(GanttNode startNode, GanttNode finishNode, GanttConnectorData connectorData, ConnectorPointType startPointType, ConnectorPointType? finishPointType, string header, UIElement target, double horizontalOffset) {
			StartNode = startNode;
			FinishNode = finishNode;
			ConnectorData = connectorData;
			StartPointType = startPointType;
			FinishPointType = finishPointType;
			Header = header;
			Target = target;
			HorizontalOffset = horizontalOffset;
		}
		internal GanttNode StartNode { get; }
		internal GanttNode FinishNode { get; }
		public GanttConnectorData ConnectorData { get; }
		public ConnectorPointType StartPointType { get; }
		public ConnectorPointType? FinishPointType { get; }
		public PredecessorLinkType? LinkType => StartPointType.GetLinkTypeFromStart(FinishPointType);
		public string Header { get; }
		public UIElement Target { get; }
		public double HorizontalOffset { get; }
		internal override GanttEditFlyoutControlBase CreateFlyoutControl() => new GanttEditFlyoutControlBase();
	}
	public sealed class GanttStripLineFlyoutInfo : GanttToolTipInfoBase {
		internal GanttStripLineFlyoutInfo(StripLineToolTipData data, StripLineControl control, double verticalOffset) {
			Data = data;
			Control = control;
			VerticalOffset = verticalOffset;
		}
		public StripLineToolTipData Data { get; }
		public StripLineControl Control { get; }
		public double VerticalOffset { get; }
		internal GanttStripLineFlyoutInfo SetOffset(double verticalOffset) => new GanttStripLineFlyoutInfo(Data, Control, verticalOffset);
		internal override GanttEditFlyoutControlBase CreateFlyoutControl() => new GanttEditFlyoutControlBase();
	}
	/// <summary>
	/// The small marker at the end of a link being drawn.
	/// </summary>
	public class GanttConnectorEditStateControl : Control<GanttConnectorEditStateControl> {
		static GanttConnectorEditStateControl() {
			DependencyPropertyRegistrator<GanttConnectorEditStateControl>.New().OverrideDefaultStyleKey();
		}
		internal GanttConnectorEditStateControl(Point location) {
			UpdateLocation(location);
		}
		public Point Location { get; private set; }
		internal void UpdateLocation(Point location) {
			Location = location;
			RenderTransform = new System.Windows.Media.TranslateTransform(location.X, location.Y);
		}
	}
	/// <summary>
	/// A handle at a task end from which a link is drawn; entering and leaving it is reported to
	/// the view.
	/// </summary>
	public abstract class ConnectorDragThumbBase : Control {
		public static readonly DependencyProperty ThumbKindProperty;
		public static readonly DependencyProperty IsActiveProperty;
		public static readonly DependencyProperty CanShowConnectorPreviewCursorProperty;
		static ConnectorDragThumbBase() {
			DependencyPropertyRegistrator<ConnectorDragThumbBase>.New()
				.Register(nameof(ThumbKind), out ThumbKindProperty, ConnectorPointType.End)
				.Register(nameof(IsActive), out IsActiveProperty, false)
				.Register(nameof(CanShowConnectorPreviewCursor), out CanShowConnectorPreviewCursorProperty, true);
		}
		public ConnectorPointType ThumbKind {
			get { return (ConnectorPointType)GetValue(ThumbKindProperty); }
			set { SetValue(ThumbKindProperty, value); }
		}
		public bool IsActive {
			get { return (bool)GetValue(IsActiveProperty); }
			set { SetValue(IsActiveProperty, value); }
		}
		public bool CanShowConnectorPreviewCursor {
			get { return (bool)GetValue(CanShowConnectorPreviewCursorProperty); }
			set { SetValue(CanShowConnectorPreviewCursorProperty, value); }
		}
		protected override void OnMouseEnter(System.Windows.Input.MouseEventArgs e) {
			base.OnMouseEnter(e);
			this.View()?.GanttConnectorDragThumbMouseEnter(this);
		}
		protected override void OnMouseLeave(System.Windows.Input.MouseEventArgs e) {
			base.OnMouseLeave(e);
			this.View()?.GanttConnectorDragThumbMouseLeave(this);
		}
	}
	/// <summary>
	/// The handle a new link starts from. When it stands for an existing link (Connector set), it
	/// is shown in place of that link's end and reports so to the view once loaded.
	/// </summary>
	public class OutputConnectorDragThumb : ConnectorDragThumbBase {
		public static readonly DependencyProperty ConnectorProperty;
		static OutputConnectorDragThumb() {
			DependencyPropertyRegistrator<OutputConnectorDragThumb>.New()
				.Register(nameof(Connector), out ConnectorProperty, (GanttConnector)null, d => d.OnConnectorChanged())
				.OverrideDefaultStyleKey();
		}
		public OutputConnectorDragThumb() {
			Loaded += (s, e) => OnConnectorChanged();
		}
		public GanttConnector Connector {
			get { return (GanttConnector)GetValue(ConnectorProperty); }
			set { SetValue(ConnectorProperty, value); }
		}
		void OnConnectorChanged() {
			if(Connector != null && IsLoaded)
				this.View()?.GanttFakeOutputConnectorDragThumbShown(this, Connector);
		}
		protected override void OnMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e) {
			base.OnMouseLeftButtonDown(e);
			var view = this.View();
			if(view == null) return;
			view.GanttOutputConnectorDragThumbMouseDown(this);
			e.Handled = true;
		}
	}
}
