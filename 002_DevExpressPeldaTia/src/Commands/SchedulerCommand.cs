using DevExpress.Utils.Commands;
using DevExpress.PeldaTia.Localization;
using DevExpress.PeldaTia.Native;
namespace DevExpress.PeldaTia.Commands {
	/// <summary>What a scheduler command runs against: the control that holds the inner control.</summary>
	public interface ISchedulerCommandTarget {
		InnerSchedulerControl InnerControl { get; }
	}
	/// <summary>
	/// A command on the scheduler: its caption and description come from the localizer by string
	/// id; its state is worked out by UpdateUIStateCore.
	/// </summary>
	public abstract class SchedulerCommand : Command {
		readonly ISchedulerCommandTarget target;
		protected SchedulerCommand(ISchedulerCommandTarget target) {
			if (target == null)
				Exceptions.ThrowArgumentNullException("target");
			this.target = target;
		}
		public ISchedulerCommandTarget Target { get { return target; } }
		public InnerSchedulerControl InnerControl { get { return target.InnerControl; } }
		protected internal InnerSchedulerControl Control { get { return InnerControl; } }
		public virtual SchedulerCommandId Id { get { return SchedulerCommandId.None; } }
		public abstract SchedulerMenuItemId MenuId { get; }
		public abstract SchedulerStringId MenuCaptionStringId { get; }
		public abstract SchedulerStringId DescriptionStringId { get; }
		public override string MenuCaption { get { return SchedulerLocalizer.GetString(MenuCaptionStringId); } }
		public override string Description { get { return SchedulerLocalizer.GetString(DescriptionStringId); } }
		public override void UpdateUIState(ICommandUIState state) {
			UpdateUIStateCore(state);
		}
		protected abstract void UpdateUIStateCore(ICommandUIState state);
	}
	/// <summary>A command that runs one action, ExecuteCore, whatever its state holds.</summary>
	public abstract class SchedulerMenuItemSimpleCommand : SchedulerCommand {
		protected SchedulerMenuItemSimpleCommand(ISchedulerCommandTarget target) : base(target) { }
		protected internal abstract void ExecuteCore();
		public override void ForceExecute(ICommandUIState state) {
			ExecuteCore();
		}
	}
	/// <summary>A simple command of the WinForms control, which it reaches as SchedulerControl.</summary>
	public abstract class SchedulerMenuItemWinSimpleCommand : SchedulerMenuItemSimpleCommand {
		protected SchedulerMenuItemWinSimpleCommand(ISchedulerCommandTarget target) : base(target) { }
		protected internal SchedulerControl SchedulerControl { get { return (SchedulerControl)InnerControl.Owner; } }
	}
}
