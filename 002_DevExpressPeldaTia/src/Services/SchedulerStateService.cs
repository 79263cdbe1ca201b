namespace DevExpress.PeldaTia.Services {
	/// <summary>What the scheduler is busy with, as commands and pop-ups need to know it.</summary>
	public interface ISchedulerStateService {
		bool IsInplaceEditorOpened { get; }
		bool IsFlyoutDisplayAllowed { get; }
	}
	/// <summary>
	/// The scheduler's state: the in-place editor's being open is set by whoever opens and closes
	/// it; appointment flyouts may show while it is closed.
	/// </summary>
	public class SchedulerStateService : ISchedulerStateService {
		public bool IsInplaceEditorOpened { get; set; }
		public bool IsFlyoutDisplayAllowed { get { return IsFlyoutDisplayAllowedCore; } }
		protected virtual bool IsFlyoutDisplayAllowedCore { get { return !IsInplaceEditorOpened; } }
	}
}
