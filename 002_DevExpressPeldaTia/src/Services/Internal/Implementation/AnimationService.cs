/*
 * Tracks a single lock flag: Lock makes CanRun return false until Unlock is called. Calls do not
 * nest, so one Unlock clears any number of Locks. The scheduler argument is not stored.
 */
using DevExpress.PeldaTia;
using DevExpress.PeldaTia.Services;

namespace DevExpress.PeldaTia.Services.Internal.Implementation {
	///<summary>
	///Represents DevExpress.PeldaTia animation service implementation.
	///</summary>
	public class AnimationService : IAnimationService {
		bool isLocked = false;
		public AnimationService(SchedulerControl scheduler) {
		}
		#region IAnimationService Members
		public bool CanRun() {
			return !isLocked;
		}
		public void Lock() {
			isLocked = true;
		}
		public void Unlock() {
			isLocked = false;
		}
		#endregion
	}
}
