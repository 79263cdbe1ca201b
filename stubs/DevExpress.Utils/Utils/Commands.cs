// Stand-in for DevExpress.Utils.Commands (outside assembly): the command base with its UI state, and operations.
using System.Drawing;
namespace DevExpress.Utils.Commands {
	/// <summary>Where a command was started from.</summary>
	public enum CommandSourceType { Unknown, Menu, Keyboard, Mouse }
	/// <summary>The state a command's menu item or button shows.</summary>
	public interface ICommandUIState {
		bool Enabled { get; set; }
		bool Visible { get; set; }
		bool Checked { get; set; }
		object EditValue { get; set; }
	}
	public class DefaultCommandUIState : ICommandUIState {
		public DefaultCommandUIState() { Enabled = true; Visible = true; }
		public bool Enabled { get; set; }
		public bool Visible { get; set; }
		public bool Checked { get; set; }
		public object EditValue { get; set; }
	}
	/// <summary>A long-running action a command starts.</summary>
	public interface IOperation {
		void Start();
	}
	/// <summary>An action with a caption, images and a UI state; Execute runs it only where the state is enabled and visible.</summary>
	public abstract class Command {
		public abstract string MenuCaption { get; }
		public abstract string Description { get; }
		public virtual Image Image { get { return null; } }
		public virtual Image LargeImage { get { return null; } }
		public virtual DevExpress.Utils.Svg.SvgImage SvgImage { get { return null; } }
		public CommandSourceType CommandSourceType { get; set; }
		public virtual ICommandUIState CreateDefaultCommandUIState() { return new DefaultCommandUIState(); }
		public abstract void UpdateUIState(ICommandUIState state);
		public abstract void ForceExecute(ICommandUIState state);
		public virtual bool CanExecute() {
			ICommandUIState state = CreateDefaultCommandUIState();
			UpdateUIState(state);
			return state.Enabled && state.Visible;
		}
		public virtual void Execute() {
			ICommandUIState state = CreateDefaultCommandUIState();
			UpdateUIState(state);
			if (state.Enabled && state.Visible)
				ForceExecute(state);
		}
	}
}
