/*
 * Base for menu commands that run an IOperation: each execution asks the subclass for a new
 * operation through CreateOperation, stores it and then starts it.
 */
using DevExpress.Utils.Commands;
using DevExpress.PeldaTia.Services;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Localization;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Operations;
namespace DevExpress.PeldaTia.Commands {
	public abstract class OperationCommand : SchedulerMenuItemWinSimpleCommand {
		IOperation operation;
		protected internal abstract IOperation CreateOperation();
		protected OperationCommand(ISchedulerCommandTarget target)
			: base(target) {
		}
		internal IOperation Operation { get { return operation; } }
		protected internal override void ExecuteCore() {
			// The field is replaced on every run, so Operation exposes the latest operation and is
			// null before the first run.
			this.operation = CreateOperation();
			StartOperation();
		}
		protected internal virtual void StartOperation() {
			Operation.Start();
		}
	}
}
