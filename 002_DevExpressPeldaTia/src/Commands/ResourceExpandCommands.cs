using System;
using System.Linq;
using DevExpress.Utils.Commands;
using DevExpress.PeldaTia.Localization;
using DevExpress.PeldaTia.Native;
namespace DevExpress.PeldaTia.Commands {
	#region ChangeResourceExpandedCommandBase
	/// <summary>
	/// Expands or collapses the selected resource of a resource tree: its child resources are
	/// shown or hidden, and the view is laid out again. It is enabled while the selected resource
	/// has children and is not already in the state the command gives.
	/// </summary>
	public abstract class ChangeResourceExpandedCommandBase : SchedulerCommand {
		protected ChangeResourceExpandedCommandBase(ISchedulerCommandTarget target) : base(target) { }
		public override SchedulerMenuItemId MenuId { get { return SchedulerMenuItemId.Custom; } }
		public override SchedulerStringId MenuCaptionStringId { get { return SchedulerStringId.MenuCmd_None; } }
		public override SchedulerStringId DescriptionStringId { get { return SchedulerStringId.MenuCmd_None; } }
		/// <summary>Whether the command expands (true) or collapses the resource.</summary>
		protected abstract bool Expand { get; }
		/// <summary>The change the command makes to the control: the resources the active view shows.</summary>
		protected internal SchedulerControlChangeType ChangeType { get { return SchedulerControlChangeType.ActiveView; } }
		protected internal Resource Resource { get { return InnerControl.Selection.Resource; } }
		protected internal bool HasChildResources(Resource resource) {
			ResourceDataStorage resources = InnerControl.Storage == null ? null : InnerControl.Storage.Resources as ResourceDataStorage;
			return resources != null && resource.Id != null && resources.Items.Any(r => Object.Equals(r.ParentId, resource.Id));
		}
		protected override void UpdateUIStateCore(ICommandUIState state) {
			Resource resource = Resource;
			state.Visible = true;
			state.Enabled = resource != null && resource.IsExpanded != Expand && HasChildResources(resource);
		}
		public override void ForceExecute(ICommandUIState state) {
			Resource resource = Resource;
			if (resource == null || resource.IsExpanded == Expand)
				return;
			resource.IsExpanded = Expand;
			InnerControl.RaiseChanged();
		}
	}
	#endregion
	public class ExpandResourceCommand : ChangeResourceExpandedCommandBase {
		public ExpandResourceCommand(ISchedulerCommandTarget target) : base(target) { }
		public override SchedulerCommandId Id { get { return SchedulerCommandId.ExpandResource; } }
		protected override bool Expand { get { return true; } }
	}
	public class CollapseResourceCommand : ChangeResourceExpandedCommandBase {
		public CollapseResourceCommand(ISchedulerCommandTarget target) : base(target) { }
		public override SchedulerCommandId Id { get { return SchedulerCommandId.CollapseResource; } }
		protected override bool Expand { get { return false; } }
	}
}
