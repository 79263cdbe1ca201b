using System;

namespace DevExpress.DalratraReports.Design.Tool.Services.LoggerProviders {
	/// <summary>
	/// A logging back end: it is set up once with the log file path, then hands out loggers by type.
	/// </summary>
	public abstract class LoggerProvederBase : IDisposable {
		public abstract ILog GetLogger(Type type);
		public abstract void InitializeLogger(string logFilePath);
		public abstract void Dispose();
	}
}
