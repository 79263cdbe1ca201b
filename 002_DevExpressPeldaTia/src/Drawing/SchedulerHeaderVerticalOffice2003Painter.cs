/*
 * Adds only a constructor; all metrics and drawing come from SchedulerHeaderOffice2003Painter.
 */
#region Using Directives

#endregion
namespace DevExpress.PeldaTia.Drawing {
	public class SchedulerHeaderVerticalOffice2003Painter : SchedulerHeaderOffice2003Painter {
		public SchedulerHeaderVerticalOffice2003Painter(bool isRightToLeft)
			: base(isRightToLeft) {
		}
	}
}
