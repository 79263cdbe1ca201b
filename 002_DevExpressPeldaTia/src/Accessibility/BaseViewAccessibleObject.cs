using System.Drawing;
using DevExpress.Accessibility;
namespace DevExpress.PeldaTia.Accessibility {
	/// <summary>
	/// A view as accessibility clients see it, a child of the control's accessible object; its
	/// appointments' bounds are told in the control's client coordinates (OffsetAccessibleClientBounds).
	/// </summary>
	public abstract class BaseViewAccessibleObject : BaseAccessible {
		protected BaseViewAccessibleObject(SchedulerControlAccessibleObject parent, SchedulerViewBase view) {
			Parent = parent;
			View = view;
		}
		public SchedulerControlAccessibleObject Parent { get; private set; }
		public SchedulerViewBase View { get; private set; }
		public abstract Rectangle OffsetAccessibleClientBounds(Rectangle appointmentClientBounds);
	}
}
