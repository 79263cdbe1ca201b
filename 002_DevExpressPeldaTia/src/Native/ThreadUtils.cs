using System.Threading;
namespace DevExpress.PeldaTia.Native {
	/// <summary>Waiting on wait handles.</summary>
	public static class ThreadUtils {
		/// <summary>Blocks until the handle is set.</summary>
		public static void WaitFor(WaitHandle handle) {
			handle.WaitOne();
		}
		/// <summary>Blocks until the handle is set or the cancel handle is; true when it was the handle.</summary>
		public static bool WaitFor(WaitHandle handle, WaitHandle cancelHandle) {
			return WaitHandle.WaitAny(new WaitHandle[] { handle, cancelHandle }) == 0;
		}
	}
}
