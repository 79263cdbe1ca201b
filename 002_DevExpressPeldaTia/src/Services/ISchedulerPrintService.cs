namespace DevExpress.PeldaTia.Services {
	/// <summary>Prints the scheduler, shows its print preview, or lets the user set the page up.</summary>
	public interface ISchedulerPrintService {
		void Print();
		void PrintPreview();
		void PageSetup();
	}
}
