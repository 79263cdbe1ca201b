/*
 * Holds a single lazily created Log4NetProvider shared through static state. The file path must be
 * set through InitializeLogger before the first Logger access, because the provider reads the path
 * only once, when it is created.
 */
using System;
using DevExpress.DalratraReports.Design.Tool.Services.LoggerProviders;

namespace DevExpress.DalratraReports.Design.Tool.Services {
	class LogManager {
		static LoggerProvederBase logger;
		static string logFilePath;

		public static LoggerProvederBase Logger {
			get {
				if(logger == null) {
					logger = new Log4NetProvider();
					logger.InitializeLogger(logFilePath);
				}
				return logger;
			}
		}

		internal static ILog GetLogger(Type type) {
			return Logger.GetLogger(type);
		}

		internal static void InitializeLogger(string logFile) {
			// A blank or whitespace path is ignored, so any path set earlier is kept.
			if(!string.IsNullOrWhiteSpace(logFile)) {
				logFilePath = logFile;
			}
		}
	}
}
