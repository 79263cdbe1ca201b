namespace DevExpress.DalratraReports.Design.Tool.Services {
	/// <summary>
	/// The tool's log: one logger per class, all writing through the provider LogManager sets up.
	/// </summary>
	public interface ILog {
		void Error(string msg);
		void Info(string msg);
		void Warn(string msg);
	}
}
