/*
 * Supplies the appearance set for an agenda view and a frozen variant of it. The agenda set adds
 * no appearances of its own and hides three slots, each of which returns null. The frozen variant
 * replaces each appearance object it creates with a FrozenAppearance that carries only the
 * requested name.
 */
using System.ComponentModel;
namespace DevExpress.PeldaTia {
	#region AgendaViewAppearance
	public class AgendaViewAppearance : BaseViewAppearance { 
		#region Fields
		/// <summary>
		/// This slot is hidden from the designer, from IntelliSense and from serialization, and it
		/// yields null, so any code that reads it has to cope with no appearance.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DevExpress.Utils.AppearanceObject ResourceHeaderCaption { get { return null; } }
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DevExpress.Utils.AppearanceObject ResourceHeaderCaptionLine { get { return null; } }
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DevExpress.Utils.AppearanceObject Selection { get { return null; } }
		#endregion
		protected override void CreateAppearances() {
			base.CreateAppearances();
		}
	}
	#endregion
	#region AgendaViewFrozenAppearance
	class AgendaViewFrozenAppearance : AgendaViewAppearance {
		/// <summary>
		/// The parent argument is ignored, so the frozen object inherits nothing from a parent
		/// appearance; only its Name is set.
		/// </summary>
		protected override Utils.AppearanceObject CreateAppearanceInstance(Utils.AppearanceObject parent, string name) {
			return new Utils.FrozenAppearance() { Name = name };
		}
	}
	#endregion
}
