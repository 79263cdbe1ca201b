/*
 * Carries the flyout's subject auto-height switch alongside the scheduler notification options.
 * ResetCore sets the switch back to false, its declared default.
 */
using System.ComponentModel;
using DevExpress.Utils;
namespace DevExpress.PeldaTia {
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class AppointmentFlyoutOptions : SchedulerNotificationOptions {
		private bool subjectAutoHeight;
		[DefaultValue(false), Description("Gets or sets whether the subject area height is automatically adjusted to fit the text.")]
		public bool SubjectAutoHeight {
			get { return subjectAutoHeight; }
			set { subjectAutoHeight = value; }
		}
		protected internal override void ResetCore() {
			this.SubjectAutoHeight = false;
		}
	}
}
