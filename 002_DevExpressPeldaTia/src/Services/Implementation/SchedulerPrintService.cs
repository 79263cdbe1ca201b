/*
 * Routes page setup, printing and print preview requests straight to the SchedulerControl passed
 * to the constructor; the service keeps no state beyond that reference.
 */
namespace DevExpress.PeldaTia.Services.Implementation {
	using DevExpress.PeldaTia.Printing;
	using DevExpress.PeldaTia.Services;
	public class SchedulerPrintService : ISchedulerPrintService {
		SchedulerControl scheduler;
		public SchedulerPrintService(SchedulerControl scheduler) {
			this.scheduler = scheduler;
		}
		public void PageSetup() {
			scheduler.ShowPrintOptionsForm();
		}
		public void Print() {
			this.scheduler.Print();
		}
		public void PrintPreview() {
			this.scheduler.ShowPrintPreview();
		}
	}
}
