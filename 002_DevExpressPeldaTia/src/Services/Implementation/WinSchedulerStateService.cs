/*
 * Narrows flyout display to cases where the base rules allow it and the wrapped control's owner
 * form is active. The constructor rejects a null control through Guard.
 */
using DevExpress.Utils;
using DevExpress.Utils.Extensions;
namespace DevExpress.PeldaTia.Services.Implementation {
	#region WinSchedulerStateService
	public class WinSchedulerStateService : SchedulerStateService {
		readonly SchedulerControl control;
		public WinSchedulerStateService(SchedulerControl control) {
			Guard.ArgumentNotNull(control, "control");
			this.control = control;
		}
		protected override bool IsFlyoutDisplayAllowedCore {
			get { return base.IsFlyoutDisplayAllowedCore && IsOwnerFormActive; }
		}
		protected virtual bool IsOwnerFormActive {
			get { return control.IsOwnerFormActive(); }
		}
	}
	#endregion
}
