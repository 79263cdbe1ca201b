namespace DevExpress.PeldaTia.Exchange {
	/// <summary>Changes a storage collects while it is locked; the data storages make none (they throw NotSupported).</summary>
	public class SchedulerStorageDeferredChanges {
	}
	/// <summary>The reminder engine of the older storage; the data storages use their RemindersController instead.</summary>
	public class ReminderEngine {
	}
}
namespace DevExpress.PeldaTia {
	/// <summary>
	/// The scheduler control's core (its views and layout). It belongs to the control layer, which is
	/// not in the build yet; storages only keep a register of the controls showing them.
	/// </summary>
	public class InnerSchedulerControl : IStorageVisualClient {
	}
}
