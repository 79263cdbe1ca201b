/*
 * Defines the appearance set shared by scheduler views: BaseViewAppearance adds eleven appearance
 * objects on top of BaseHeaderAppearance, covering tabs, appointments, navigation and more
 * buttons, and resource captions. CreateAppearances creates all of them by name, and their private
 * setters mean nothing else assigns them. Dispose raises an internal Disposed event after the base
 * cleanup. The ShouldSerializeX/ResetX method pairs follow the Windows Forms designer naming
 * pattern, which the designer finds by reflection to decide whether a property is persisted and to
 * reset it. SchedulerAppearance derives from it without adding anything.
 */
using System;
using System.ComponentModel;
using DevExpress.Utils;
using DevExpress.Utils.Serializing;
namespace DevExpress.PeldaTia {
	#region BaseViewAppearance
	public class BaseViewAppearance : BaseHeaderAppearance {
		#region Properties
		[Description(""), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[DalratraSerializableProperty(DalratraSerializationVisibility.Content)]
		public AppearanceObject TabArea { get; private set; }
		[Description(""), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[DalratraSerializableProperty(DalratraSerializationVisibility.Content)]
		public AppearanceObject TabHeader { get; private set; }
		[Description(""), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[DalratraSerializableProperty(DalratraSerializationVisibility.Content)]
		internal AppearanceObject TabAreaButton { get; private set; }
		[Description(""), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[DalratraSerializableProperty(DalratraSerializationVisibility.Content)]
		internal AppearanceObject TabHeaderButton { get; private set; }
		[Description("Gets the appearance settings used to paint an appointment within the View.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public AppearanceObject Appointment{ get; private set; }
		[Description("Provides access to an object that specifies the appearance settings for the Navigation button.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public AppearanceObject NavigationButton { get; private set; }
		[Description("Provides access to an object that specifies the appearance settings for the disabled Navigation button.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public AppearanceObject NavigationButtonDisabled { get; private set; }
		[Description("Gets the appearance settings used to paint resource headers.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public AppearanceObject ResourceHeaderCaption { get; private set; }
		[Description("Gets the appearance settings used to paint the horizontal line under the resource header.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public AppearanceObject ResourceHeaderCaptionLine { get; private set; }
		[Description("")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public AppearanceObject MoreButton { get; private set; }
		[Description("")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public AppearanceObject MoreButtonHovered { get; private set; }
		#endregion
		/// <summary>
		/// Internal, so only code in the same assembly can learn when this appearance set is
		/// disposed.
		/// </summary>
		internal event EventHandler Disposed;
		/// <summary>
		/// The base is disposed before subscribers are told, so handlers see an already disposed
		/// object.
		/// </summary>
		public override void Dispose() {
			base.Dispose();
			// Copying the delegate to a local keeps the null check and the call on the same value,
			// even if a handler is removed in between.
			EventHandler handler = Disposed;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}
		/// <summary>
		/// The base call runs first so the header appearances exist before these are added; until
		/// this method runs, every property here is null.
		/// </summary>
		protected override void CreateAppearances() {
			base.CreateAppearances();
			Appointment = CreateAppearance("Appointment");
			NavigationButton = CreateAppearance("NavigationButton");
			NavigationButtonDisabled = CreateAppearance("NavigationButtonDisabled");
			ResourceHeaderCaption = CreateAppearance("ResourceHeaderCaption");
			ResourceHeaderCaptionLine = CreateAppearance("ResourceHeaderCaptionLine");
			TabArea = CreateAppearance("TabArea");
			TabHeader = CreateAppearance("TabHeader");
			TabAreaButton = CreateAppearance("TabAreaButton");
			TabHeaderButton = CreateAppearance("TabHeaderButton");
			MoreButton = CreateAppearance("MoreButton");
			MoreButtonHovered = CreateAppearance("MoreButtonHovered");
		}
		/// <summary>
		/// Persists TabArea only when its settings differ from the defaults; the same pattern
		/// repeats for each appearance below.
		/// </summary>
		bool ShouldSerializeTabArea() {
			return TabArea.ShouldSerialize();
		}
		/// <summary>
		/// Returns TabArea to its default settings, for example when a designer user chooses Reset
		/// on the property.
		/// </summary>
		void ResetTabArea() {
			TabArea.Reset();
		}
		bool ShouldSerializeTabHeader() {
			return TabHeader.ShouldSerialize();
		}
		void ResetTabHeader() {
			TabHeader.Reset();
		}
		bool ShouldSerializeTabAreaButton() {
			return TabAreaButton.ShouldSerialize();
		}
		void ResetTabAreaButton() {
			TabAreaButton.Reset();
		}
		bool ShouldSerializeTabHeaderButton() {
			return TabHeaderButton.ShouldSerialize();
		}
		void ResetTabHeaderButton() {
			TabHeaderButton.Reset();
		}
		bool ShouldSerializeAppointment() {
			return Appointment.ShouldSerialize();
		}
		void ResetAppointment() {
			Appointment.Reset();
		}
		bool ShouldSerializeNavigationButton() {
			return NavigationButton.ShouldSerialize();
		}
		void ResetNavigationButton() {
			NavigationButton.Reset();
		}
		bool ShouldSerializeNavigationButtonDisabled() {
			return NavigationButtonDisabled.ShouldSerialize();
		}
		void ResetNavigationButtonDisabled() {
			NavigationButtonDisabled.Reset();
		}
		bool ShouldSerializeResourceHeaderCaption() {
			return ResourceHeaderCaption.ShouldSerialize();
		}
		void ResetResourceHeaderCaption() {
			ResourceHeaderCaption.Reset();
		}
		bool ShouldSerializeResourceHeaderCaptionLine() {
			return ResourceHeaderCaptionLine.ShouldSerialize();
		}
		void ResetResourceHeaderCaptionLine() {
			ResourceHeaderCaptionLine.Reset();
		}
	}
	#endregion
	#region SchedulerAppearance
	/// <summary>
	/// Has no members of its own; it carries every BaseViewAppearance setting under the
	/// scheduler-level type name.
	/// </summary>
	public class SchedulerAppearance : BaseViewAppearance {
	}
	#endregion
}
