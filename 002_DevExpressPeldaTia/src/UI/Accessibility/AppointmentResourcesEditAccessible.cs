/*
 * Supplies accessibility objects for a resource popup editor. The outer object reports a fixed
 * name and creates a text object for the editor's text part, which reports its own fixed name.
 */
using System.Windows.Forms;
using DevExpress.Accessibility;
using DevExpress.Data;
using DevExpress.DalratraEditors;



namespace DevExpress.PeldaTia.UI.Accessibility {
	public class AppointmentResourcesEditAccessible : PopupEditAccessible {
		public AppointmentResourcesEditAccessible(DevExpress.DalratraEditors.Repository.RepositoryItem item) : base(item) { }
		/// <summary>
		/// Returns a constant, so the reported name does not depend on the item's contents.
		/// </summary>
		protected override string GetName() {
			return "AppointmentResourcesEdit";
		}
		protected override DevExpress.Accessibility.TextAccessible CreateTextAccessible() {
			return new AppointmentResourcesEditTextAccessible(this.Item);
		}
	}

	public class AppointmentResourcesEditTextAccessible : DevExpress.Accessibility.TextAccessible {
		public AppointmentResourcesEditTextAccessible(DevExpress.DalratraEditors.Repository.RepositoryItemTextEdit item) : base(item) { }
		protected override string GetName() {
			return "AppointmentResourcesEditText";
		}
	}
}
