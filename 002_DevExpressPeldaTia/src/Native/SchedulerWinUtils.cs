using System.Drawing;
namespace DevExpress.PeldaTia.Native {
	public static class SchedulerWinUtils {
		/// <summary>Rounds both sides up to even numbers, so text turned about the centre of the size lands on whole pixels.</summary>
		public static Size FitSizeForVerticalText(Size size) {
			return new Size(size.Width + size.Width % 2, size.Height + size.Height % 2);
		}
	}
}
