/*
 * A factory whose one method returns a new SchedulerDeferredScrollingOption, typed as its
 * interface, on each call.
 */
using DevExpress.PeldaTia.Drawing;
namespace DevExpress.PeldaTia.Native {
	#region PropertyCreator
	public static class PropertyCreator {
		public static ISchedulerDeferredScrollingOption CreateDeferredScrollingOption() {
			return new SchedulerDeferredScrollingOption();
		}
	}
	#endregion
}
