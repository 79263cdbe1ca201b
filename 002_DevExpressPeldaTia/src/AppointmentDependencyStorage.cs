/*
 * Re-declares the two mapping properties of the appointment dependency data storage with `new`, so
 * that they can carry designer category, description, serialization and editor attributes. Both
 * getters return the base class objects unchanged, and the class adds no state of its own.
 */
using System.ComponentModel;
using DevExpress.PeldaTia.Native;
namespace DevExpress.PeldaTia {
	#region AppointmentDependencyStorage
	public class AppointmentDependencyStorage : AppointmentDependencyDataStorage {
		/// <summary>
		/// The scheduler storage is passed straight to the base data storage, and nothing else is
		/// set up here.
		/// </summary>
		public AppointmentDependencyStorage(SchedulerStorage storage)
			: base(storage) {
		}
		#region Mappings
		/// <summary>
		/// DesignerSerializationVisibility.Content tells the designer to serialize the contents of
		/// the returned mapping object, which suits a property with no setter.
		/// </summary>
		[
		Category(SRCategoryNames.Data),
		Description("Gets an object that specifies bindings established between persistent properties of the appointment dependencies maintained by the current storage and appropriate fields in the data source."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
		]
		public new AppointmentDependencyMappingInfo Mappings { get { return base.Mappings; } }
		#endregion
		#region CustomFieldMappings
		/// <summary>
		/// The editor and its base type are named by assembly-qualified strings built from
		/// constants, so the design-time types are resolved by name.
		/// </summary>
		[
		Category(SRCategoryNames.Data),
		Description("Provides access to the collection of objects specifying how the custom properties of an appointment dependency map to the corresponding data fields."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		NotifyParentProperty(true),
		Editor("DevExpress.Utils.Design.DXCollectionEditorBase," + AssemblyInfo.SRAssemblyScheduler,
			  "System.Drawing.Design.UITypeEditor," + AssemblyInfo.SRAssemblySystemDrawing)
		]
		public new AppointmentDependencyCustomFieldMappingCollection CustomFieldMappings { get { return base.CustomFieldMappings; } }
		#endregion
	}
	#endregion
}
