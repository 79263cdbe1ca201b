using System.Drawing;
namespace DevExpress.PeldaTia.Commands {
	/// <summary>
	/// A command that gives the selected appointments one value of a property (a label, a
	/// status); menus show it with the image of that value rather than the command's own image.
	/// </summary>
	public abstract class ChangeAppointmentPropertyImageCommand : SchedulerCommand {
		protected ChangeAppointmentPropertyImageCommand(ISchedulerCommandTarget target) : base(target) { }
		/// <summary>The image of the value the command sets.</summary>
		public new abstract Image Image { get; }
	}
}
