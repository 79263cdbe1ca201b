/*
 * Chart-area container that hosts the connector lines and the floating adorners used while a
 * connector is drawn or a strip line is hovered. It gets the connector collection in its
 * constructor and exposes it through a read-only dependency property to its template, whose
 * PART_ConnectorsControl is picked up in OnApplyTemplate. Three adorner containers are built up
 * front: the connector path preview, the thumb at the path's end, and a flyout for strip-line
 * tooltips. A preview is driven by ShowConnectorPreview, then repeated UpdateConnectorPreview
 * calls with the current path, then HideConnectorPreview; showing and hiding the preview also
 * shows and hides the thumb.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.Linq;
using DevExpress.Mvvm.UI.Native;
using DevExpress.Garsator.Bars;

namespace DevExpress.Garsator.Gantt.Native {
	/// <summary>
	/// If the template lacks this part or it has another type, the as cast in OnApplyTemplate
	/// leaves ConnectorsControl null.
	/// </summary>
	[TemplatePart(Name = PARTConnectorsControl, Type = typeof(GanttConnectorItemsControl))]
	public class GanttRowsPanelContainerControl : Control<GanttRowsPanelContainerControl>, ILogicalChildrenContainer {
		const string PARTConnectorsControl = "PART_ConnectorsControl";
		static GanttRowsPanelContainerControl() {
			// Both properties are registered read-only, so values can be set only through the
			// keys, which the private and internal setters below use.
			DependencyPropertyRegistrator<GanttRowsPanelContainerControl>.New()
				.RegisterReadOnly("Connectors", out ConnectorsPropertyKey, out ConnectorsProperty, default(ReadOnlyCollection<GanttConnectorData>))
				.RegisterReadOnly("FakeRowDataConnector", out FakeRowDataConnectorPropertyKey, out FakeRowDataConnectorProperty, default(GanttConnector));
		}
		internal GanttRowsPanelContainerControl(ReadOnlyCollection<GanttConnectorData> connectors) {
			Connectors = connectors;
			// Each adorner container takes this control as its owner.
			previewAdornerContainer = new GanttAdornerContainer<GanttRowsPanelContainerControl, GanttConnectorEditPreview>(this);
			previewStateAdornerContainer = new GanttAdornerContainer<GanttRowsPanelContainerControl, GanttConnectorEditStateControl>(this);
			stripLineToolTipContainer = new GanttFlyoutAdornerContainer<GanttRowsPanelContainerControl, GanttStripLineFlyoutInfo>(this);
		}
		internal GanttConnectorItemsControl ConnectorsControl { get; private set; }
		readonly GanttFlyoutAdornerContainer<GanttRowsPanelContainerControl, GanttStripLineFlyoutInfo> stripLineToolTipContainer;
		readonly GanttAdornerContainer<GanttRowsPanelContainerControl, GanttConnectorEditPreview> previewAdornerContainer;
		readonly GanttAdornerContainer<GanttRowsPanelContainerControl, GanttConnectorEditStateControl> previewStateAdornerContainer;
		bool isEditing;
		public override void OnApplyTemplate() {
			base.OnApplyTemplate();
			ConnectorsControl = GetTemplateChild(PARTConnectorsControl) as GanttConnectorItemsControl;
		}
		internal void ShowConnectorPreview(Point actualPoint) {
			// The preview does not take hit tests, so pointer input during the drag reaches the
			// elements under it.
			previewAdornerContainer.Show(() => new GanttConnectorEditPreview { IsHitTestVisible = false }, true, null, null, AdornerZOrder.Far);
			ShowPreviewThumb(actualPoint);
		}
		internal void HideConnectorPreview() {
			previewAdornerContainer.Hide();
			HidePreviewThumb();
		}
		internal void UpdateConnectorPreview(Point[] points) {
			previewAdornerContainer.Update(x => x.UpdatePoints(points));
			// The thumb follows the last point of the path; Last throws on an empty array, so
			// points must not be empty.
			previewStateAdornerContainer.Update(x => x.UpdateLocation(points.Last()));
		}
		internal void ShowStripLineToolTip(StripLineToolTipData toolTipData, StripLineControl control, double verticalOffset) {
			stripLineToolTipContainer.Show(() => new GanttStripLineFlyoutInfo(toolTipData, control, verticalOffset));
		}
		internal void UpdateStripLineToolTipVerticalOffset(double verticalOffset) {
			stripLineToolTipContainer.Update(x => x.SetOffset(verticalOffset));
		}
		internal void HideStripLineToolTip() {
			stripLineToolTipContainer.Hide();
		}
		internal void ShowPreviewToolTip(GanttNode startNode, GanttNode finishNode, GanttConnectorData connectorData, ConnectorPointType startPointType, ConnectorPointType? finishPointType, string header, UIElement target, double horizontalOffset) {
			// The tooltip belongs to the preview container, so HidePreviewToolTip removes it
			// without touching the preview path.
			previewAdornerContainer.ShowToolTip(x => new GanttConnectorEditToolTipInfo(startNode, finishNode, connectorData, startPointType, finishPointType, header, target, horizontalOffset));
		}
		internal void HidePreviewToolTip() {
			previewAdornerContainer.HideToolTip();
		}
		internal void HidePreviewThumb() {
			previewStateAdornerContainer.Hide();
		}
		internal void ShowPreviewThumb(Point point) {
			previewStateAdornerContainer.Show(() => new GanttConnectorEditStateControl(point), true, null, null, AdornerZOrder.Near);
		}
		internal bool IsEditing {
			get { return isEditing; }
			set {
				isEditing = value;
				// While editing, the whole container ignores hit testing, so mouse input passes
				// through to what lies beneath it.
				IsHitTestVisible = !value;
			}
		}
		/// <summary>
		/// These forward to FrameworkElement's protected AddLogicalChild and RemoveLogicalChild, so
		/// helpers outside the class can attach logical children through the interface.
		/// </summary>
		void ILogicalChildrenContainer.AddLogicalChild(object child) { AddLogicalChild(child); }
		void ILogicalChildrenContainer.RemoveLogicalChild(object child) { RemoveLogicalChild(child); }
		#region dependency properties
		/// <summary>
		/// Hidden from designers and browsing; only internal code sets it, through its key.
		/// </summary>
		[DPAccessModifier(MemberVisibility.Never, MemberVisibility.Never, false, NonBrowsable = true, SetterVisibility = MemberVisibility.Internal)]
		public static readonly DependencyProperty FakeRowDataConnectorProperty;
		public static readonly DependencyProperty ConnectorsProperty;
		static readonly DependencyPropertyKey ConnectorsPropertyKey;
		static readonly DependencyPropertyKey FakeRowDataConnectorPropertyKey;

		public ReadOnlyCollection<GanttConnectorData> Connectors {
			get { return (ReadOnlyCollection<GanttConnectorData>)GetValue(ConnectorsProperty); }
			private set { SetValue(ConnectorsPropertyKey, value); }
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public GanttConnector FakeRowDataConnector {
			get { return (GanttConnector)GetValue(FakeRowDataConnectorProperty); }
			internal set { SetValue(FakeRowDataConnectorPropertyKey, value); }
		}
		#endregion
	}
}
