/*
 * Input operation bound to a scheduler: the constructor hands the scheduler to the base as its
 * service container, and SchedulerControl casts it back.
 */
using DevExpress.Utils.DPI;
using DevExpress.PeldaTia.Operations;
using System.ComponentModel.Design;
namespace DevExpress.PeldaTia.Operations {
    public class SchedulerInputOperation : InputOperation {
        public SchedulerInputOperation(SchedulerControl scheduler)
            : base(scheduler) {
        }
        public SchedulerControl SchedulerControl { get { return (SchedulerControl)ServiceContainer; } }
    }
}
