/*
 * Scheduler wrapper over AsyncSkinInfo that sets up and clears look-and-feel state for painting on
 * non-UI threads, forwarding to the base class.
 */
using DevExpress.LookAndFeel;
using DevExpress.Utils.Animation;

namespace DevExpress.PeldaTia.Native {
	class SchedulerAsyncSkinInfo : AsyncSkinInfo  {
		#region static
		internal static void InitLookAndFeelForNonUIThread(SchedulerAsyncSkinInfo asyncSkinInfo) {
			// A null argument leaves the thread's look-and-feel untouched.
			if (asyncSkinInfo == null)
				return;
			AsyncSkinInfo.InitLookAndFeelForNonUIThread(asyncSkinInfo);
		}
		internal static void ClearLookAndFeelForNonUIThread() {
			AsyncSkinInfo.ClearLookAndFeelForNonUIThread();
		}
		#endregion
		public SchedulerAsyncSkinInfo(UserLookAndFeel lookAndFeel)
			: base(lookAndFeel) { }
	}
}
