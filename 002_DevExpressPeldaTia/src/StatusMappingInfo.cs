/*
 * Describes how data source columns map onto appointment status objects, plus a typed collection
 * of custom field mappings for statuses. The status mapping info registers Id, DisplayName,
 * MenuCaption and Brush by name. Its public properties read and write each field's column name,
 * converter and conversion behavior through base-class helpers keyed by those same strings.
 * CreateMapping turns a registered name into a concrete mapping object when the base class asks
 * for one. The custom field classes only narrow the generic base types to the status-specific
 * mapping type and attach a column-name converter for design-time editing.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils.Serializing;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using DevExpress.PeldaTia.Design;
using DevExpress.PeldaTia.Native;
using DevExpress.Utils.Design;
using DevExpress.LookAndFeel;
using DevExpress.Utils.Serializing.Helpers;
using System.Xml.Serialization;
using System.ComponentModel.Design;
namespace DevExpress.PeldaTia {
	#region AppointmentStatusCustomFieldMapping
	/// <summary>
	/// Adds no state of its own; each constructor passes its arguments straight to the generic
	/// base.
	/// </summary>
	public class AppointmentStatusCustomFieldMapping : CustomFieldMappingBase<AppointmentStatus> {
		public AppointmentStatusCustomFieldMapping() : base() {
		}
		public AppointmentStatusCustomFieldMapping(string name, string member) : base(name, member) {
		}
		public AppointmentStatusCustomFieldMapping(string name, string member, FieldValueType valueType)
			: base(name, member, valueType) {
		}
		/// <summary>
		/// Overrides Member only to attach attributes: the converter offers status column names in
		/// the designer, and NotifyParentProperty makes the owning property refresh when this value
		/// changes.
		/// </summary>
		[TypeConverter(typeof(AppointmentStatusColumnNameConverter))]
		[DefaultValue(""), NotifyParentProperty(true)]
		public override string Member { get { return base.Member; } set { base.Member = value; } }
	}
	#endregion
	#region AppointmentStatusCustomFieldMappingCollection
	public class AppointmentStatusCustomFieldMappingCollection : CustomFieldMappingCollectionBase<AppointmentStatus> {
		/// <summary>
		/// Both indexers hide the base indexers with new and cast the result; an element of another
		/// mapping type makes the cast throw InvalidCastException, while a null result from the
		/// base stays null.
		/// </summary>
		public new AppointmentStatusCustomFieldMapping this[int index] { get { return (AppointmentStatusCustomFieldMapping)base[index]; } }
		public new AppointmentStatusCustomFieldMapping this[string name] { get { return (AppointmentStatusCustomFieldMapping)base[name]; } }
		/// <summary>
		/// Accepts only the status-specific mapping type and returns the base Add result unchanged.
		/// </summary>
		public int Add(AppointmentStatusCustomFieldMapping mapping) {
			return base.Add(mapping);
		}
	}
	#endregion
	#region StatusMappingInfo
	/// <summary>
	/// The editor is named by a string, so its type is resolved only when a designer asks for it.
	/// </summary>
	[Editor("DevExpress.PeldaTia.Design.StatusMappingInfoTypeEditor,DevExpress.PeldaTia.v22.1.Design", typeof(UITypeEditor))]
	public class StatusMappingInfo : MappingInfoBase<AppointmentStatus> {
		/// <summary>
		/// Set once in the constructor and exposed to the base class only through ObjectStorage.
		/// </summary>
		readonly AppointmentStatusDataStorage itemStorage;
		/// <summary>
		/// Keeps the type's default value until BrushSaving is assigned.
		/// </summary>
		BrushSavingType brushSaving;
		public StatusMappingInfo(AppointmentStatusDataStorage itemStorage) {
			this.itemStorage = itemStorage;
			// These four names are the keys used by the property accessors and by the
			// CreateMapping switch; adding a field means repeating the same string in all three
			// places.
			RegisterMappingProperty("Id", string.Empty);
			RegisterMappingProperty("DisplayName", string.Empty);
			RegisterMappingProperty("MenuCaption", string.Empty);
			RegisterMappingProperty("Brush", string.Empty);
		}
		#region Properties	
		[Description("Gets or sets the data source field that stores unique Status IDs. This mapping is required.")]
		[DefaultValue(""), TypeConverter(typeof(AppointmentStatusColumnNameConverter))]
		public string Id { get { return GetMappingMember("Id", false); } set { SetMappingMember("Id", value); } }
		/// <summary>
		/// The converter and conversion-behavior properties are hidden from the property grid and
		/// from designer code serialization, so only the column-name properties are edited and
		/// persisted at design time.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ISchedulerMappingConverter IdConverter { get { return GetMappingConverter("Id", false); } set { SetMappingConverter("Id", value); } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public MappingConversionBehavior IdConversionBehavior { get { return GetMappingConversionBehavior("Id"); } set { SetMappingConversionBehavior("Id", value); } }
		[Description("Gets or sets the data source field that stores Statuses’ primary names. These names are displayed at runtime in the Edit Appointment dialog.")]
		[DefaultValue(""), TypeConverter(typeof(AppointmentStatusColumnNameConverter))]
		public string DisplayName { get { return GetMappingMember("DisplayName", false); } set { SetMappingMember("DisplayName", value); } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ISchedulerMappingConverter DisplayNameConverter { get { return GetMappingConverter("DisplayName", false); } set { SetMappingConverter("DisplayName", value); } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public MappingConversionBehavior DisplayNameConversionBehavior { get { return GetMappingConversionBehavior("DisplayName"); } set { SetMappingConversionBehavior("DisplayName", value); } }
		[Description("Gets or sets the data source field that stores Statuses’ secondary names. These names are displayed at runtime in the “Show Time As” sub-menu item in the Appointment context menu.")]
		[DefaultValue(""), TypeConverter(typeof(AppointmentStatusColumnNameConverter))]
		public string MenuCaption { get { return GetMappingMember("MenuCaption", false); } set { SetMappingMember("MenuCaption", value); } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ISchedulerMappingConverter MenuCaptionConverter { get { return GetMappingConverter("MenuCaption", false); } set { SetMappingConverter("MenuCaption", value); } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public MappingConversionBehavior MenuCaptionConversionBehavior { get { return GetMappingConversionBehavior("MenuCaption"); } set { SetMappingConversionBehavior("MenuCaption", value); } }
		[Description("Gets or sets the data source field that stores brush values. These values specify the Appointments’ side strips.")]
		[DefaultValue(""), TypeConverter(typeof(AppointmentStatusColumnNameConverter))]
		public string Brush { get { return GetMappingMember("Brush", false); } set { SetMappingMember("Brush", value); } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ISchedulerMappingConverter BrushConverter { get { return GetMappingConverter("Brush", false); } set { SetMappingConverter("Brush", value); } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public MappingConversionBehavior BrushConversionBehavior { get { return GetMappingConversionBehavior("Brush"); } set { SetMappingConversionBehavior("Brush", value); } }
		#endregion
		#region BrushSaving
		internal BrushSavingType BrushSaving {
			get { return brushSaving; }
			// Assigning an equal value returns before RaiseChanged, so listeners are notified only
			// when the value differs.
			set {
				if (brushSaving == value)
					return;
				brushSaving = value;
				RaiseChanged();
			}
		}
		#endregion
		/// <summary>
		/// Gives the base class the status storage supplied to the constructor.
		/// </summary>
		protected override IPersistentObjectStorage<AppointmentStatus> ObjectStorage { get { return itemStorage; } }
		/// <summary>
		/// Only Id is required; each call returns a fresh array, so changing it has no effect on
		/// later calls.
		/// </summary>
		public override string[] GetRequiredMappingNames() {
			return new string[] { "Id" };
		}
		/// <summary>
		/// Each case returns a new mapping object, so repeated calls for the same name never share
		/// an instance.
		/// </summary>
		protected internal override MappingBase CreateMapping(string mappingName) {
			switch (mappingName) {
				case "Id":
					return new AppointmentStatusIdMapping();
				case "DisplayName":
					return new AppointmentStatusDisplayNameMapping();
				case "MenuCaption":
					return new AppointmentStatusMenuCaptionMapping();
				case "Brush":
					return new AppointmentStatusBrushMapping();
			}
			// Names outside the four registered ones return null, and the caller has to deal with
			// that result.
			return null;
		}
		/// <summary>
		/// Returns a new status-specific token info object on every call.
		/// </summary>
		protected internal override MappingsTokenInfos GetMappingsTokenInfos() {
			return new AppointmentStatusMappingsTokenInfos();
		}
	}
	#endregion
}
