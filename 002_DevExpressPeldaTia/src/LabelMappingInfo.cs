/*
 * Describes how the columns of a data source map onto appointment label objects: which columns
 * hold a label's Id, display name, menu caption and color. Each of the four fields is registered
 * by name in the constructor. The public properties then read and write that field's column name,
 * converter and conversion behavior through base-class helpers, keyed by the same string. When the
 * base class asks for a mapping object, CreateMapping builds the matching type, and the Color
 * mapping gets the current ColorSaving value. ObjectStorage gives the base class the label storage
 * passed to the constructor.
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
	#region LabelMappingInfo
	/// <summary>
	/// The editor type is named by a string, so it is resolved only when a designer asks for it and
	/// is not a compile-time dependency.
	/// </summary>
	[Editor("DevExpress.PeldaTia.Design.LabelMappingInfoTypeEditor,DevExpress.PeldaTia.v22.1.Design", typeof(UITypeEditor))]
	public class LabelMappingInfo : MappingInfoBase<AppointmentLabel> {
		/// <summary>
		/// Set once in the constructor and handed to the base class only through ObjectStorage.
		/// </summary>
		readonly AppointmentLabelDataStorage itemStorage;
		/// <summary>
		/// Holds the type's default value until ColorSaving is assigned, and is copied into each
		/// Color mapping that CreateMapping builds.
		/// </summary>
		DXColorSavingType colorSaving;
		public LabelMappingInfo(AppointmentLabelDataStorage itemStorage) {
			this.itemStorage = itemStorage;
			// Each name registered here is the key used by the property accessors below and by the
			// CreateMapping switch, so a new field needs the same string in all three places.
			RegisterMappingProperty("Id", string.Empty);
			RegisterMappingProperty("DisplayName", string.Empty);
			RegisterMappingProperty("MenuCaption", string.Empty);
			RegisterMappingProperty("Color", string.Empty);
		}
		#region Properties	
		[Description("Gets or sets the data source field that stores unique Label IDs. This mapping is required.")]
		[DefaultValue(""), TypeConverter(typeof(AppointmentLabelColumnNameConverter))]
		public string Id { get { return GetMappingMember("Id", false); } set { SetMappingMember("Id", value); } }
		/// <summary>
		/// The converter and conversion-behavior properties are hidden from the property grid and
		/// from designer code serialization, so only the column-name properties are edited and
		/// saved at design time.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ISchedulerMappingConverter IdConverter { get { return GetMappingConverter("Id", false); } set { SetMappingConverter("Id", value); } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public MappingConversionBehavior IdConversionBehavior { get { return GetMappingConversionBehavior("Id"); } set { SetMappingConversionBehavior("Id", value); } }
		[Description("Gets or sets the data source field that stores Labels’ primary names. These names are displayed at runtime in the Edit Appointment dialog.")]
		[DefaultValue(""), TypeConverter(typeof(AppointmentLabelColumnNameConverter))]
		public string DisplayName { get { return GetMappingMember("DisplayName", false); } set { SetMappingMember("DisplayName", value); } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ISchedulerMappingConverter DisplayNameConverter { get { return GetMappingConverter("DisplayName", false); } set { SetMappingConverter("DisplayName", value); } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public MappingConversionBehavior DisplayNameConversionBehavior { get { return GetMappingConversionBehavior("DisplayName"); } set { SetMappingConversionBehavior("DisplayName", value); } }
		[Description("Gets or sets the data source field that stores Labels’ secondary names. These names are displayed at runtime in the “Label As” sub-menu item in the Appointment context menu.")]
		[DefaultValue(""), TypeConverter(typeof(AppointmentLabelColumnNameConverter))]
		public string MenuCaption { get { return GetMappingMember("MenuCaption", false); } set { SetMappingMember("MenuCaption", value); } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ISchedulerMappingConverter MenuCaptionConverter { get { return GetMappingConverter("MenuCaption", false); } set { SetMappingConverter("MenuCaption", value); } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public MappingConversionBehavior MenuCaptionConversionBehavior { get { return GetMappingConversionBehavior("MenuCaption"); } set { SetMappingConversionBehavior("MenuCaption", value); } }
		[Description("Gets or sets the data source field that stores color values. These values specify the Appointments’ background colors.")]
		[DefaultValue(""), TypeConverter(typeof(AppointmentLabelColumnNameConverter))]
		public string Color { get { return GetMappingMember("Color", false); } set { SetMappingMember("Color", value); } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ISchedulerMappingConverter ColorConverter { get { return GetMappingConverter("Color", false); } set { SetMappingConverter("Color", value); } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public MappingConversionBehavior ColorConversionBehavior { get { return GetMappingConversionBehavior("Color"); } set { SetMappingConversionBehavior("Color", value); } }
		#endregion
		#region ColorSaving
		internal DXColorSavingType ColorSaving {
			get { return colorSaving; }
			// Assigning the current value returns early, so RaiseChanged fires only on a real
			// change.
			set {
				if (colorSaving == value)
					return;
				colorSaving = value;
				RaiseChanged();
			}
		}
		#endregion
		/// <summary>
		/// Supplies the storage from the constructor as the object storage the base class works
		/// against.
		/// </summary>
		protected override IPersistentObjectStorage<AppointmentLabel> ObjectStorage { get { return itemStorage; } }
		/// <summary>
		/// Only Id is required; a new array is built on each call, so a caller that changes the
		/// result does not affect later calls.
		/// </summary>
		public override string[] GetRequiredMappingNames() {
			return new string[] { "Id" };
		}
		/// <summary>
		/// Unlike the other three cases, the Color case passes setting state into the mapping it
		/// builds.
		/// </summary>
		protected internal override MappingBase CreateMapping(string mappingName) {
			switch (mappingName) {
				case "Id":
					return new AppointmentLabelIdMapping();
				case "DisplayName":
					return new AppointmentLabelDisplayNameMapping();
				case "MenuCaption":
					return new AppointmentLabelMenuCaptionMapping();
				case "Color":
					// ColorSaving is read when the mapping is built, so a later change to
					// ColorSaving does not reach a Color mapping that already exists through this
					// code.
					AppointmentLabelColorMapping mapping = new AppointmentLabelColorMapping();
					mapping.ColorSaving = this.ColorSaving;
					return mapping;
			}
			// Any name other than the four registered ones yields null, so callers must handle an
			// unknown name themselves.
			return null;
		}
		protected internal override MappingsTokenInfos GetMappingsTokenInfos() {
			return new AppointmentLabelMappingsTokenInfos();
		}
	}
	#endregion
}
