namespace DevExpress.PeldaTia {
	/// <summary>
	/// What every scheduler storage offers its appointments and clients. Members that name the item
	/// storages join as those storages come into the build.
	/// </summary>
	public interface ISchedulerStorageBase {
		bool ResourceSharing { get; }
		bool RemindersEnabled { get; }
		bool UnboundMode { get; }
		bool IsUpdateLocked { get; }
	}
}
