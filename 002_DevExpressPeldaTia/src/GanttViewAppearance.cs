/*
 * Adds normal and selected dependency appearances to the timeline view's appearance set. Both
 * objects are created in CreateAppearances after the base appearances. The designer uses the
 * ShouldSerialize and Reset pairs to decide what to save and how to restore defaults.
 */
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;
using System.Drawing.Printing;
using System.Security.Permissions;
using DevExpress.Utils;
using DevExpress.PeldaTia.Localization;
using DevExpress.PeldaTia.Drawing;
using DevExpress.Utils.Drawing.Helpers;
#pragma warning disable 1591
namespace DevExpress.PeldaTia {
	#region GanttViewAppearance
	public class GanttViewAppearance : TimelineViewAppearance {
		#region Fields
		AppearanceObject dependency;
		AppearanceObject selectedDependency;
		#endregion
		#region Properties
		[Description("Gets the appearance settings used to paint a dependency within the View."),
DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public AppearanceObject Dependency { get { return dependency; } }
		/// <summary>
		/// Found by name by the designer. Each call goes through the field, which stays null until
		/// CreateAppearances has run.
		/// </summary>
		bool ShouldSerializeDependency() { return Dependency.ShouldSerialize(); }
		void ResetDependency() { Dependency.Reset(); }
		[Description("Gets the appearance settings used to paint a selected dependency within the View."),
DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public AppearanceObject SelectedDependency { get { return selectedDependency; } }
		bool ShouldSerializeSelectedDependency() { return SelectedDependency.ShouldSerialize(); }
		void ResetSelectedDependency() { SelectedDependency.Reset(); }
		#endregion
		/// <summary>
		/// The base call runs first so the inherited appearances exist before the dependency
		/// appearances are added under their names.
		/// </summary>
		protected override void CreateAppearances() {
			base.CreateAppearances();
			this.dependency = CreateAppearance("Dependency");
			this.selectedDependency = CreateAppearance("SelectedDependency");
		}
	}
	#endregion
}
