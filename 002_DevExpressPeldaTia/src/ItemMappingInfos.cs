/*
 * Declares which fields of a bound data source feed appointments, resources and appointment
 * dependencies. Each mapping info registers its mapping names with an empty member in its
 * constructor. It then exposes every name as three properties: the source member's name, a
 * converter and a conversion behaviour, all read and written through the base by the same string
 * key. Each class names the mappings that must be set, and the appointment class adds two settings
 * that raise a change notice only when their value really changes. The custom field mapping types
 * and their collections only pass constructor arguments and Add calls on to generic bases.
 */
using System;
using System.ComponentModel;
namespace DevExpress.PeldaTia {
	#region AppointmentMappingInfo
	/// <summary>
	/// Every getter and setter below uses the same literal as its registration in the constructor,
	/// so renaming a mapping means changing the registration and all three of its properties
	/// together.
	/// </summary>
	public abstract class AppointmentMappingInfo : MappingInfoBase<Appointment> {
		/// <summary>
		/// Registration order follows the property order below; each name starts with an empty
		/// member, which is also what the DefaultValue attribute on each member-name property
		/// reports.
		/// </summary>
		protected AppointmentMappingInfo() {
			RegisterMappingProperty("AppointmentId", string.Empty);
			// Start and End are the two names GetRequiredMappingNames lists for appointments.
			RegisterMappingProperty("Start", string.Empty);
			RegisterMappingProperty("End", string.Empty);
			RegisterMappingProperty("AllDay", string.Empty);
			RegisterMappingProperty("Subject", string.Empty);
			RegisterMappingProperty("Description", string.Empty);
			RegisterMappingProperty("Location", string.Empty);
			RegisterMappingProperty("Label", string.Empty);
			RegisterMappingProperty("Status", string.Empty);
			// ResourceId is registered like any other field, and it is not among the required
			// names below.
			RegisterMappingProperty("ResourceId", string.Empty);
			RegisterMappingProperty("Type", string.Empty);
			RegisterMappingProperty("RecurrenceInfo", string.Empty);
			// ReminderInfo, like RecurrenceInfo, is one name and so one source member, not a set
			// of fields.
			RegisterMappingProperty("ReminderInfo", string.Empty);
			RegisterMappingProperty("PercentComplete", string.Empty);
			RegisterMappingProperty("TimeZoneId", string.Empty);
			// The original occurrence start and end are separate names from Start and End, each
			// with its own member, converter and behaviour.
			RegisterMappingProperty("OriginalOccurrenceStart", string.Empty);
			RegisterMappingProperty("OriginalOccurrenceEnd", string.Empty);
		}
		/// <summary>
		/// An empty default lets the designer skip serializing a member name that was never set,
		/// since it matches the empty member each name is registered with.
		/// </summary>
		[DefaultValue("")]
		public string AppointmentId { get { return GetMappingMember("AppointmentId", false); } set { SetMappingMember("AppointmentId", value); } }
		/// <summary>
		/// Converters and conversion behaviours are hidden from the property grid and not written
		/// by the designer serializer, so they are set only from code.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ISchedulerMappingConverter AppointmentIdConverter { get { return GetMappingConverter("AppointmentId", false); } set { SetMappingConverter("AppointmentId", value); } }
		/// <summary>
		/// Reads and writes the behaviour by key alone, unlike the member and converter getters,
		/// which pass false as well.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public MappingConversionBehavior AppointmentIdConversionBehavior { get { return GetMappingConversionBehavior("AppointmentId"); } set { SetMappingConversionBehavior("AppointmentId", value); } }
		[DefaultValue("")]
		public string Start { get { return GetMappingMember("Start", false); } set { SetMappingMember("Start", value); } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ISchedulerMappingConverter StartConverter { get { return GetMappingConverter("Start", false); } set { SetMappingConverter("Start", value); } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public MappingConversionBehavior StartConversionBehavior { get { return GetMappingConversionBehavior("Start"); } set { SetMappingConversionBehavior("Start", value); } }
		/// <summary>
		/// End completes the pair of names the class reports as required.
		/// </summary>
		[DefaultValue("")]
		public string End { get { return GetMappingMember("End", false); } set { SetMappingMember("End", value); } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ISchedulerMappingConverter EndConverter { get { return GetMappingConverter("End", false); } set { SetMappingConverter("End", value); } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public MappingConversionBehavior EndConversionBehavior { get { return GetMappingConversionBehavior("End"); } set { SetMappingConversionBehavior("End", value); } }
		/// <summary>
		/// AllDay, like every field below, has its own member, converter and behaviour triple, all
		/// keyed by the name it was registered under.
		/// </summary>
		[DefaultValue("")]
		public string AllDay { get { return GetMappingMember("AllDay", false); } set { SetMappingMember("AllDay", value); } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ISchedulerMappingConverter AllDayConverter { get { return GetMappingConverter("AllDay", false); } set { SetMappingConverter("AllDay", value); } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public MappingConversionBehavior AllDayConversionBehavior { get { return GetMappingConversionBehavior("AllDay"); } set { SetMappingConversionBehavior("AllDay", value); } }
		/// <summary>
		/// Subject, Description and Location: triples that differ from each other only in the key.
		/// </summary>
		[DefaultValue("")]
		public string Subject { get { return GetMappingMember("Subject", false); } set { SetMappingMember("Subject", value); } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ISchedulerMappingConverter SubjectConverter { get { return GetMappingConverter("Subject", false); } set { SetMappingConverter("Subject", value); } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public MappingConversionBehavior SubjectConversionBehavior { get { return GetMappingConversionBehavior("Subject"); } set { SetMappingConversionBehavior("Subject", value); } }
		[DefaultValue("")]
		public string Description { get { return GetMappingMember("Description", false); } set { SetMappingMember("Description", value); } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ISchedulerMappingConverter DescriptionConverter { get { return GetMappingConverter("Description", false); } set { SetMappingConverter("Description", value); } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public MappingConversionBehavior DescriptionConversionBehavior { get { return GetMappingConversionBehavior("Description"); } set { SetMappingConversionBehavior("Description", value); } }
		[DefaultValue("")]
		public string Location { get { return GetMappingMember("Location", false); } set { SetMappingMember("Location", value); } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ISchedulerMappingConverter LocationConverter { get { return GetMappingConverter("Location", false); } set { SetMappingConverter("Location", value); } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public MappingConversionBehavior LocationConversionBehavior { get { return GetMappingConversionBehavior("Location"); } set { SetMappingConversionBehavior("Location", value); } }
		/// <summary>
		/// Label and Status each get their own converter slot, independent of the other fields.
		/// </summary>
		[DefaultValue("")]
		public string Label { get { return GetMappingMember("Label", false); } set { SetMappingMember("Label", value); } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ISchedulerMappingConverter LabelConverter { get { return GetMappingConverter("Label", false); } set { SetMappingConverter("Label", value); } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public MappingConversionBehavior LabelConversionBehavior { get { return GetMappingConversionBehavior("Label"); } set { SetMappingConversionBehavior("Label", value); } }
		[DefaultValue("")]
		public string Status { get { return GetMappingMember("Status", false); } set { SetMappingMember("Status", value); } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ISchedulerMappingConverter StatusConverter { get { return GetMappingConverter("Status", false); } set { SetMappingConverter("Status", value); } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public MappingConversionBehavior StatusConversionBehavior { get { return GetMappingConversionBehavior("Status"); } set { SetMappingConversionBehavior("Status", value); } }
		/// <summary>
		/// ResourceId's member name; optional for appointments, unlike Start and End.
		/// </summary>
		[DefaultValue("")]
		public string ResourceId { get { return GetMappingMember("ResourceId", false); } set { SetMappingMember("ResourceId", value); } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ISchedulerMappingConverter ResourceIdConverter { get { return GetMappingConverter("ResourceId", false); } set { SetMappingConverter("ResourceId", value); } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public MappingConversionBehavior ResourceIdConversionBehavior { get { return GetMappingConversionBehavior("ResourceId"); } set { SetMappingConversionBehavior("ResourceId", value); } }
		/// <summary>
		/// Inside AppointmentMappingInfo the simple name Type refers to this string property, so
		/// code here that needs System.Type must write it fully qualified.
		/// </summary>
		[DefaultValue("")]
		public string Type { get { return GetMappingMember("Type", false); } set { SetMappingMember("Type", value); } }
		/// <summary>
		/// Likewise TypeConverter here means this property, hiding
		/// System.ComponentModel.TypeConverter from the using directive inside this class.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ISchedulerMappingConverter TypeConverter { get { return GetMappingConverter("Type", false); } set { SetMappingConverter("Type", value); } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public MappingConversionBehavior TypeConversionBehavior { get { return GetMappingConversionBehavior("Type"); } set { SetMappingConversionBehavior("Type", value); } }
		[DefaultValue("")]
		public string RecurrenceInfo { get { return GetMappingMember("RecurrenceInfo", false); } set { SetMappingMember("RecurrenceInfo", value); } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ISchedulerMappingConverter RecurrenceInfoConverter { get { return GetMappingConverter("RecurrenceInfo", false); } set { SetMappingConverter("RecurrenceInfo", value); } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public MappingConversionBehavior RecurrenceInfoConversionBehavior { get { return GetMappingConversionBehavior("RecurrenceInfo"); } set { SetMappingConversionBehavior("RecurrenceInfo", value); } }
		[DefaultValue("")]
		public string ReminderInfo { get { return GetMappingMember("ReminderInfo", false); } set { SetMappingMember("ReminderInfo", value); } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ISchedulerMappingConverter ReminderInfoConverter { get { return GetMappingConverter("ReminderInfo", false); } set { SetMappingConverter("ReminderInfo", value); } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public MappingConversionBehavior ReminderInfoConversionBehavior { get { return GetMappingConversionBehavior("ReminderInfo"); } set { SetMappingConversionBehavior("ReminderInfo", value); } }
		/// <summary>
		/// PercentComplete is optional; it is not in GetRequiredMappingNames.
		/// </summary>
		[DefaultValue("")]
		public string PercentComplete { get { return GetMappingMember("PercentComplete", false); } set { SetMappingMember("PercentComplete", value); } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ISchedulerMappingConverter PercentCompleteConverter { get { return GetMappingConverter("PercentComplete", false); } set { SetMappingConverter("PercentComplete", value); } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public MappingConversionBehavior PercentCompleteConversionBehavior { get { return GetMappingConversionBehavior("PercentComplete"); } set { SetMappingConversionBehavior("PercentComplete", value); } }
		/// <summary>
		/// TimeZoneId, like the others, defaults to an empty member name.
		/// </summary>
		[DefaultValue("")]
		public string TimeZoneId { get { return GetMappingMember("TimeZoneId", false); } set { SetMappingMember("TimeZoneId", value); } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ISchedulerMappingConverter TimeZoneIdConverter { get { return GetMappingConverter("TimeZoneId", false); } set { SetMappingConverter("TimeZoneId", value); } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public MappingConversionBehavior TimeZoneIdConversionBehavior { get { return GetMappingConversionBehavior("TimeZoneId"); } set { SetMappingConversionBehavior("TimeZoneId", value); } }
		/// <summary>
		/// OriginalOccurrenceStart and OriginalOccurrenceEnd are the last two names registered and
		/// the last triples in the class.
		/// </summary>
		[DefaultValue("")]
		public string OriginalOccurrenceStart { get { return GetMappingMember("OriginalOccurrenceStart", false); } set { SetMappingMember("OriginalOccurrenceStart", value); } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ISchedulerMappingConverter OriginalOccurrenceStartConverter { get { return GetMappingConverter("OriginalOccurrenceStart", false); } set { SetMappingConverter("OriginalOccurrenceStart", value); } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public MappingConversionBehavior OriginalOccurrenceStartConversionBehavior { get { return GetMappingConversionBehavior("OriginalOccurrenceStart"); } set { SetMappingConversionBehavior("OriginalOccurrenceStart", value); } }
		[DefaultValue("")]
		public string OriginalOccurrenceEnd { get { return GetMappingMember("OriginalOccurrenceEnd", false); } set { SetMappingMember("OriginalOccurrenceEnd", value); } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ISchedulerMappingConverter OriginalOccurrenceEndConverter { get { return GetMappingConverter("OriginalOccurrenceEnd", false); } set { SetMappingConverter("OriginalOccurrenceEnd", value); } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public MappingConversionBehavior OriginalOccurrenceEndConversionBehavior { get { return GetMappingConversionBehavior("OriginalOccurrenceEnd"); } set { SetMappingConversionBehavior("OriginalOccurrenceEnd", value); } }
		/// <summary>
		/// Backing field, starting at the enum's zero value.
		/// </summary>
		DateTimeSavingMode dateTimeSavingMode;
		/// <summary>
		/// Starts true, matching the DefaultValue(true) on its property.
		/// </summary>
		bool commitIdToDataSource = true;
		/// <summary>The zone the Start, End and recurrence fields are written in.</summary>
		[DefaultValue(DateTimeSavingMode.DateTimeAsLocalTime)]
		public DateTimeSavingMode DateTimeSavingMode {
			get { return dateTimeSavingMode; }
			// Assigning the current value returns early, so RaiseChanged fires only on a real
			// change and repeated assignments send no notices.
			set {
				if (dateTimeSavingMode == value)
					return;
				dateTimeSavingMode = value;
				// Raised after the field is updated, so a listener that reads DateTimeSavingMode
				// sees the new value.
				RaiseChanged();
			}
		}
		/// <summary>Whether an id the storage assigns is written back to the row.</summary>
		[DefaultValue(true)]
		public bool CommitIdToDataSource {
			get { return commitIdToDataSource; }
			// Same guard as DateTimeSavingMode: no change notice when the value is unchanged.
			set {
				if (commitIdToDataSource == value)
					return;
				// The field is set before RaiseChanged, so handlers read the new flag.
				commitIdToDataSource = value;
				RaiseChanged();
			}
		}
		/// <summary>
		/// A new array each call, so a caller that changes it cannot alter what later calls get.
		/// </summary>
		public override string[] GetRequiredMappingNames() {
			return new string[] { "Start", "End" };
		}
		/// <summary>
		/// Builds no mapping for any name and returns null; being a non-sealed override, a derived
		/// class may override it again.
		/// </summary>
		protected internal override MappingBase CreateMapping(string mappingName) {
			return null;
		}
	}
	#endregion
	#region ResourceMappingInfo
	/// <summary>
	/// Resource mappings: only Id is required; the rest may stay empty.
	/// </summary>
	public abstract class ResourceMappingInfo : MappingInfoBase<Resource> {
		protected ResourceMappingInfo() {
			RegisterMappingProperty("Id", string.Empty);
			RegisterMappingProperty("Caption", string.Empty);
			RegisterMappingProperty("Color", string.Empty);
			RegisterMappingProperty("Image", string.Empty);
			// ParentId names a source member like any other field; this class does not interpret
			// it.
			RegisterMappingProperty("ParentId", string.Empty);
		}
		/// <summary>
		/// Id's member name; the one mapping a resource source must have.
		/// </summary>
		[DefaultValue("")]
		public string Id { get { return GetMappingMember("Id", false); } set { SetMappingMember("Id", value); } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ISchedulerMappingConverter IdConverter { get { return GetMappingConverter("Id", false); } set { SetMappingConverter("Id", value); } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public MappingConversionBehavior IdConversionBehavior { get { return GetMappingConversionBehavior("Id"); } set { SetMappingConversionBehavior("Id", value); } }
		/// <summary>
		/// Caption follows the same pattern with its own key.
		/// </summary>
		[DefaultValue("")]
		public string Caption { get { return GetMappingMember("Caption", false); } set { SetMappingMember("Caption", value); } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ISchedulerMappingConverter CaptionConverter { get { return GetMappingConverter("Caption", false); } set { SetMappingConverter("Caption", value); } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public MappingConversionBehavior CaptionConversionBehavior { get { return GetMappingConversionBehavior("Caption"); } set { SetMappingConversionBehavior("Caption", value); } }
		/// <summary>
		/// Within this class Color and Image are the string member-name properties, so the simple
		/// names Color or Image in its code mean these, not any drawing type.
		/// </summary>
		[DefaultValue("")]
		public string Color { get { return GetMappingMember("Color", false); } set { SetMappingMember("Color", value); } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ISchedulerMappingConverter ColorConverter { get { return GetMappingConverter("Color", false); } set { SetMappingConverter("Color", value); } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public MappingConversionBehavior ColorConversionBehavior { get { return GetMappingConversionBehavior("Color"); } set { SetMappingConversionBehavior("Color", value); } }
		/// <summary>
		/// Image: same triple; its converter is set separately from Color's.
		/// </summary>
		[DefaultValue("")]
		public string Image { get { return GetMappingMember("Image", false); } set { SetMappingMember("Image", value); } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ISchedulerMappingConverter ImageConverter { get { return GetMappingConverter("Image", false); } set { SetMappingConverter("Image", value); } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public MappingConversionBehavior ImageConversionBehavior { get { return GetMappingConversionBehavior("Image"); } set { SetMappingConversionBehavior("Image", value); } }
		/// <summary>
		/// This ParentId is a resource field, registered apart from the dependency class's ParentId
		/// mapping despite the same key.
		/// </summary>
		[DefaultValue("")]
		public string ParentId { get { return GetMappingMember("ParentId", false); } set { SetMappingMember("ParentId", value); } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ISchedulerMappingConverter ParentIdConverter { get { return GetMappingConverter("ParentId", false); } set { SetMappingConverter("ParentId", value); } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public MappingConversionBehavior ParentIdConversionBehavior { get { return GetMappingConversionBehavior("ParentId"); } set { SetMappingConversionBehavior("ParentId", value); } }
		/// <summary>
		/// Only Id; a fresh array each call, as in the appointment class.
		/// </summary>
		public override string[] GetRequiredMappingNames() {
			return new string[] { "Id" };
		}
		/// <summary>
		/// Returns null for every name, as the appointment class does.
		/// </summary>
		protected internal override MappingBase CreateMapping(string mappingName) {
			return null;
		}
	}
	#endregion
	#region AppointmentDependencyMappingInfo
	/// <summary>
	/// Dependency mappings: ParentId and DependentId are required, Type is not.
	/// </summary>
	public abstract class AppointmentDependencyMappingInfo : MappingInfoBase<AppointmentDependency> {
		protected AppointmentDependencyMappingInfo() {
			RegisterMappingProperty("ParentId", string.Empty);
			RegisterMappingProperty("DependentId", string.Empty);
			// Type is registered last; inside this class, as in the appointment one, the simple
			// name Type means this string property rather than System.Type.
			RegisterMappingProperty("Type", string.Empty);
		}
		/// <summary>
		/// ParentId of a dependency: its own registration, unrelated to the resource class's
		/// ParentId.
		/// </summary>
		[DefaultValue("")]
		public string ParentId { get { return GetMappingMember("ParentId", false); } set { SetMappingMember("ParentId", value); } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ISchedulerMappingConverter ParentIdConverter { get { return GetMappingConverter("ParentId", false); } set { SetMappingConverter("ParentId", value); } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public MappingConversionBehavior ParentIdConversionBehavior { get { return GetMappingConversionBehavior("ParentId"); } set { SetMappingConversionBehavior("ParentId", value); } }
		/// <summary>
		/// DependentId: the second required name.
		/// </summary>
		[DefaultValue("")]
		public string DependentId { get { return GetMappingMember("DependentId", false); } set { SetMappingMember("DependentId", value); } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ISchedulerMappingConverter DependentIdConverter { get { return GetMappingConverter("DependentId", false); } set { SetMappingConverter("DependentId", value); } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public MappingConversionBehavior DependentIdConversionBehavior { get { return GetMappingConversionBehavior("DependentId"); } set { SetMappingConversionBehavior("DependentId", value); } }
		/// <summary>
		/// Type: optional; the same name hiding as in the appointment class applies, and
		/// TypeConverter below hides the framework type too.
		/// </summary>
		[DefaultValue("")]
		public string Type { get { return GetMappingMember("Type", false); } set { SetMappingMember("Type", value); } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ISchedulerMappingConverter TypeConverter { get { return GetMappingConverter("Type", false); } set { SetMappingConverter("Type", value); } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public MappingConversionBehavior TypeConversionBehavior { get { return GetMappingConversionBehavior("Type"); } set { SetMappingConversionBehavior("Type", value); } }
		/// <summary>
		/// Both ids are required; again a new array per call.
		/// </summary>
		public override string[] GetRequiredMappingNames() {
			return new string[] { "ParentId", "DependentId" };
		}
		/// <summary>
		/// No mapping is built here either; every name yields null.
		/// </summary>
		protected internal override MappingBase CreateMapping(string mappingName) {
			return null;
		}
	}
	#endregion
	/// <summary>
	/// Each constructor hands its name, member and value type to the generic base unchanged; the
	/// parameterless one leaves them to the base.
	/// </summary>
	public class AppointmentCustomFieldMapping : CustomFieldMappingBase<Appointment> {
		public AppointmentCustomFieldMapping() { }
		public AppointmentCustomFieldMapping(string name, string member) : base(name, member) { }
		public AppointmentCustomFieldMapping(string name, string member, FieldValueType valueType) : base(name, member, valueType) { }
	}
	/// <summary>
	/// Add takes only an appointment custom field mapping at compile time and returns whatever the
	/// base Add returns.
	/// </summary>
	public class AppointmentCustomFieldMappingCollection : CustomFieldMappingCollectionBase<Appointment> {
		/// <summary>
		/// Calling Add with a resource or dependency mapping will not compile against this
		/// overload.
		/// </summary>
		public int Add(AppointmentCustomFieldMapping mapping) {
			return base.Add(mapping);
		}
	}
	/// <summary>
	/// Resource counterpart of the appointment custom field mapping, with the same three
	/// constructors.
	/// </summary>
	public class ResourceCustomFieldMapping : CustomFieldMappingBase<Resource> {
		public ResourceCustomFieldMapping() { }
		public ResourceCustomFieldMapping(string name, string member) : base(name, member) { }
		public ResourceCustomFieldMapping(string name, string member, FieldValueType valueType) : base(name, member, valueType) { }
	}
	/// <summary>
	/// Typed Add for resource custom field mappings.
	/// </summary>
	public class ResourceCustomFieldMappingCollection : CustomFieldMappingCollectionBase<Resource> {
		public int Add(ResourceCustomFieldMapping mapping) {
			return base.Add(mapping);
		}
	}
	/// <summary>
	/// Dependency counterpart, with the same constructor forms as the other two.
	/// </summary>
	public class AppointmentDependencyCustomFieldMapping : CustomFieldMappingBase<AppointmentDependency> {
		public AppointmentDependencyCustomFieldMapping() { }
		public AppointmentDependencyCustomFieldMapping(string name, string member) : base(name, member) { }
		public AppointmentDependencyCustomFieldMapping(string name, string member, FieldValueType valueType) : base(name, member, valueType) { }
	}
	/// <summary>
	/// Typed Add for dependency custom field mappings, returning the base Add's result.
	/// </summary>
	public class AppointmentDependencyCustomFieldMappingCollection : CustomFieldMappingCollectionBase<AppointmentDependency> {
		public int Add(AppointmentDependencyCustomFieldMapping mapping) {
			return base.Add(mapping);
		}
	}
}
