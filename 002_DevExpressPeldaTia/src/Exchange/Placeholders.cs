namespace DevExpress.PeldaTia.Exchange {
	/// <summary>Changes a storage collects while it is locked; the data storages make none (they throw NotSupported).</summary>
	public class SchedulerStorageDeferredChanges {
	}
	/// <summary>The reminder engine of the older storage; the data storages use their RemindersController instead.</summary>
	public class ReminderEngine {
	}
}
