using System;
using System.IO;
namespace DevExpress.PeldaTia.Exchange {
	/// <summary>Writes a storage's appointments to a stream in some calendar format.</summary>
	public abstract class AppointmentExporter {
		protected AppointmentExporter(SchedulerDataStorage storage) {
			Storage = storage;
		}
		public SchedulerDataStorage Storage { get; private set; }
		public abstract void Export(Stream stream);
	}
	/// <summary>Adds the appointments read from a stream to a storage.</summary>
	public abstract class AppointmentImporter {
		protected AppointmentImporter(SchedulerDataStorage storage) {
			Storage = storage;
		}
		public SchedulerDataStorage Storage { get; private set; }
		public abstract void Import(Stream stream);
	}
	/// <summary>Brings another calendar in line with the storage; ForeignIdFieldName holds the other calendar's ids.</summary>
	public abstract class AppointmentExportSynchronizer : AppointmentExporter {
		protected AppointmentExportSynchronizer(SchedulerDataStorage storage) : base(storage) { }
		public string ForeignIdFieldName { get; set; }
		public abstract void Synchronize();
	}
	/// <summary>Brings the storage in line with another calendar; ForeignIdFieldName holds the other calendar's ids.</summary>
	public abstract class AppointmentImportSynchronizer : AppointmentImporter {
		protected AppointmentImportSynchronizer(SchedulerDataStorage storage) : base(storage) { }
		public string ForeignIdFieldName { get; set; }
		public abstract void Synchronize();
	}
}
namespace DevExpress.PeldaTia.Outlook {
	using DevExpress.PeldaTia.Exchange;
	/// <summary>
	/// Stand-in for the Outlook exchange: it talks to an installed Outlook over COM, which a Linux
	/// machine does not have; every call reports that Outlook is not available.
	/// </summary>
	static class OutlookUnavailable {
		public static Exception Create() {
			return new NotSupportedException("Microsoft Outlook is not available on this machine.");
		}
	}
	public class OutlookExport : AppointmentExporter {
		public OutlookExport(SchedulerDataStorage storage) : base(storage) { }
		public override void Export(Stream stream) { throw OutlookUnavailable.Create(); }
	}
	public class OutlookImport : AppointmentImporter {
		public OutlookImport(SchedulerDataStorage storage) : base(storage) { }
		public override void Import(Stream stream) { throw OutlookUnavailable.Create(); }
	}
	public class OutlookExportSynchronizer : AppointmentExportSynchronizer {
		public OutlookExportSynchronizer(SchedulerDataStorage storage) : base(storage) { }
		public override void Export(Stream stream) { throw OutlookUnavailable.Create(); }
		public override void Synchronize() { throw OutlookUnavailable.Create(); }
	}
	public class OutlookImportSynchronizer : AppointmentImportSynchronizer {
		public OutlookImportSynchronizer(SchedulerDataStorage storage) : base(storage) { }
		public override void Import(Stream stream) { throw OutlookUnavailable.Create(); }
		public override void Synchronize() { throw OutlookUnavailable.Create(); }
	}
}
