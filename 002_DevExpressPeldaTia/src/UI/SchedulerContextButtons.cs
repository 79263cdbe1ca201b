using DevExpress.Utils;
namespace DevExpress.PeldaTia.UI {
	/// <summary>A button the scheduler shows over its appointments.</summary>
	public class SchedulerContextButton : ContextButton {
	}
	/// <summary>A check button the scheduler shows over its appointments.</summary>
	public class SchedulerCheckContextButton : CheckContextButton {
	}
}
