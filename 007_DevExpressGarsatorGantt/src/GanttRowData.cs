/*
 * Holds per-row state that the Gantt area binds to: which editing thumbs and adorners are shown,
 * the node being created, and the row's resource links. Each setter compares against the stored
 * value and raises PropertyChanged only on a real change. When the row is assigned another node
 * through AssignFromCore, SetNode refreshes ResourceLinks from that node's links.
 * EditableResourceLinks is filled by the resource editor behavior while its popup is open and
 * cleared when the popup closes.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using DevExpress.Data;
using DevExpress.Mvvm.Native;
using DevExpress.Garsator.Gantt.Native;
using DevExpress.Garsator.Grid;
using DevExpress.Garsator.Grid.Native;
namespace DevExpress.Garsator.Gantt {
	internal class GanttRowData : TreeListRowData {
		ConnectorPointType? activeConnectorThumb;
		bool showInteractionAdorner;
		bool isEditing;
		bool isHitTestableThumbs;
		GanttNode newTaskNode;
		bool showStartDateThumb;
		bool showDurationThumb;
		bool showProgressThumb;
		ConnectorThumbKind showInputConnectorThumb;
		ConnectorThumbKind showOutputConnectorThumb;
		bool showNewTaskThumb;
		TreeListNode ganttNode;
		/// <summary>
		/// Null when no connector thumb is active.
		/// </summary>
		public ConnectorPointType? ActiveConnectorThumb {
			get {
				return activeConnectorThumb;
			}
			internal set {
				if(activeConnectorThumb == value) {
					return;
				}
				activeConnectorThumb = value;
				RaisePropertyChanged("ActiveConnectorThumb");
			}
		}
		public bool ShowInteractionAdorner {
			get { return showInteractionAdorner; }
			internal set {
				if(showInteractionAdorner == value) return;
				showInteractionAdorner = value;
				RaisePropertyChanged("ShowInteractionAdorner");
			}
		}
		public bool IsEditing {
			get { return isEditing; }
			internal set {
				if(isEditing == value) {
					return;
				}
				isEditing = value;
				RaisePropertyChanged("IsEditing");
			}
		}
		public bool IsHitTestableThumbs {
			get { return isHitTestableThumbs; }
			internal set {
				if(isHitTestableThumbs == value) {
					return;
				}
				isHitTestableThumbs = value;
				RaisePropertyChanged("IsHitTestableThumbs");
			}
		}
		public GanttNode NewTaskNode {
			get { return newTaskNode; }
			internal set {
				// Compared by reference, so a different instance always counts as a change, even
				// if it is equal by value.
				if(ReferenceEquals(newTaskNode, value)) {
					return;
				}
				newTaskNode = value;
				RaisePropertyChanged("NewTaskNode");
			}
		}
		public bool ShowStartDateThumb {
			get { return showStartDateThumb; }
			internal set {
				if(showStartDateThumb == value) {
					return;
				}
				showStartDateThumb = value;
				RaisePropertyChanged("ShowStartDateThumb");
			}
		}
		public bool ShowDurationThumb {
			get { return showDurationThumb; }
			internal set {
				if(showDurationThumb == value) {
					return;
				}
				showDurationThumb = value;
				RaisePropertyChanged("ShowDurationThumb");
			}
		}
		public bool ShowProgressThumb {
			get { return showProgressThumb; }
			internal set {
				if (showProgressThumb == value) {
					return;
				}
				showProgressThumb = value;
				RaisePropertyChanged("ShowProgressThumb");
			}
		}
		public ConnectorThumbKind ShowInputConnectorThumb {
			get { return showInputConnectorThumb; }
			internal set {
				if(showInputConnectorThumb == value) {
					return;
				}
				showInputConnectorThumb = value;
				RaisePropertyChanged("ShowInputConnectorThumb");
			}
		}
		public ConnectorThumbKind ShowOutputConnectorThumb {
			get { return showOutputConnectorThumb; }
			internal set {
				if(showOutputConnectorThumb == value) {
					return;
				}
				showOutputConnectorThumb = value;
				RaisePropertyChanged("ShowOutputConnectorThumb");
			}
		}
		public bool ShowNewTaskThumb {
			get { return showNewTaskThumb; }
			internal set {
				if(showNewTaskThumb == value) {
					return;
				}
				showNewTaskThumb = value;
				RaisePropertyChanged("ShowNewTaskThumb");
			}
		}
		/// <summary>
		/// Remembers the node last seen by this row. Resource links are rebuilt only when the node
		/// differs.
		/// </summary>
		void SetNode(TreeListNode value) {
			if(ganttNode != value) {
				RaisePropertyChanged("Node");
				ganttNode = value;
				UpdateResourceLinks();
			}
		}
		internal GanttRowData(DataTreeBuilder treeBuilder)
			: base(treeBuilder) {
		}
		protected override void AssignFromCore(NodeContainer nodeContainer, RowNode rowNode) {
			base.AssignFromCore(nodeContainer, rowNode);
			// Called after the base assignment, so SetNode compares against the node that
			// assignment left in Node.
			SetNode(Node);
		}
		ReadOnlyCollection<EditableResourceLinkData> editableResourceLinks;
		/// <summary>
		/// Compared by reference. The resource editor sets a fresh list when its popup opens and
		/// null when it closes.
		/// </summary>
		public ReadOnlyCollection<EditableResourceLinkData> EditableResourceLinks {
			get {
				return editableResourceLinks;
			}
			internal set {
				if(editableResourceLinks != value) {
					editableResourceLinks = value;
					RaisePropertyChanged("EditableResourceLinks");
				}
			}
		}
		WrappingReadOnlyObservableCollection<GanttResourceLinkData, GanttResourceLinkData> resourceLinks;
		internal void UpdateResourceLinks() {
			// Direct cast: any non-null node that is not a GanttNode throws here.
			var node = (GanttNode)ganttNode;
			// With no node, or a node without links, the wrapper is dropped and ResourceLinks
			// becomes null.
			if(node == null || node.ResourceLinks == null) {
				SetResourceLinks(null);
				return;
			}
			// The first call creates a wrapper with identity conversions over the node's links.
			// Later calls keep the same wrapper instance and Assign it the new links, so no
			// ResourceLinks change notification is raised.
			if(ResourceLinks == null)
				SetResourceLinks(new WrappingReadOnlyObservableCollection<GanttResourceLinkData, GanttResourceLinkData>(node.ResourceLinks, x => x, x => x, null));
			else
				resourceLinks.Assign(node.ResourceLinks);
		}
		void SetResourceLinks(WrappingReadOnlyObservableCollection<GanttResourceLinkData, GanttResourceLinkData> value) {
			if(resourceLinks != value) {
				resourceLinks = value;
				RaisePropertyChanged("ResourceLinks");
			}
		}
		/// <summary>
		/// Exposes the wrapper as a list. It is null whenever the current node has no resource
		/// links.
		/// </summary>
		public IList<GanttResourceLinkData> ResourceLinks {
			get { return resourceLinks; }
		}
	}
}
