namespace DevExpress.PeldaTia {
	/// <summary>The older name of the scheduler's storage: a SchedulerDataStorage in all it does.</summary>
	public class SchedulerStorage : SchedulerDataStorage {
	}
}
