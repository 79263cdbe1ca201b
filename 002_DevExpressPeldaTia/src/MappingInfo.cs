/*
 * MappingInfoBase keeps one storage's design-time table from property name to a data member, a
 * converter and a conversion behaviour. Its setters create missing entries on demand and raise
 * Changed only when a stored value really changes. CheckRequiredMappings tests the names a
 * subclass declares as required against that table. CustomFieldMappingBase maps a data field onto
 * an entry of the object's CustomFields, keyed by the mapping's Name, and reports a CLR type
 * chosen by its ValueType. The enums name value types and how colours, brushes and dates are
 * saved.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using DevExpress.Utils;
namespace DevExpress.PeldaTia {
	#region Enums
	public enum FieldValueType { Object, Integer, Decimal, DateTime, String, Boolean }
	/// <summary>How a storage writes colours into its data source.</summary>
	public enum DXColorSavingType { Auto, ArgbColor, OleColor, ColorString, ColorInstance }
	public enum BrushSavingType { Auto, Brush, OleColor, ArgbColor, ColorString }
	/// <summary>Which time zone a storage's date fields are written in.</summary>
	public enum DateTimeSavingMode { DateTimeAsLocalTime, Storage, Appointment, Utc }
	#endregion
	#region MappingCollection
	/// <summary>Mappings reachable by the property name they fill.</summary>
	public class MappingCollection : NamedItemNotificationCollection<MappingBase> {
		protected override string GetItemName(MappingBase item) {
			return item.Name;
		}
	}
	/// <summary>The field tokens a mapping editor offers; none are predefined.</summary>
	public class MappingsTokenInfos : List<string> {
	}
	#endregion
	#region MappingInfoBase
	/// <summary>
	/// The property-to-field names of one storage, as set at design time: for each registered property
	/// a data member, a converter and a conversion behaviour. Any change raises Changed.
	/// </summary>
	public abstract class MappingInfoBase<T> where T : IPersistentObject {
		/// <summary>
		/// Entry is a reference type, so the entry that GetEntry returns is changed in place
		/// without being stored again.
		/// </summary>
		class Entry {
			public string Member;
			public ISchedulerMappingConverter Converter;
			public MappingConversionBehavior ConversionBehavior;
		}
		readonly Dictionary<string, Entry> entries = new Dictionary<string, Entry>();
		public event EventHandler Changed;
		protected abstract IPersistentObjectStorage<T> ObjectStorage { get; }
		public int Count { get { return entries.Count; } }
		/// <summary>
		/// Overwrites any existing entry, which resets its converter to null and its behaviour to
		/// Default. It raises no Changed event.
		/// </summary>
		protected void RegisterMappingProperty(string name, string member) {
			entries[name] = new Entry { Member = member };
		}
		/// <summary>
		/// An unregistered name returns an empty string unless throwIfNotRegistered is set. A
		/// registered name returns its member as stored, which may be null.
		/// </summary>
		protected string GetMappingMember(string name, bool throwIfNotRegistered) {
			Entry entry;
			if (entries.TryGetValue(name, out entry))
				return entry.Member;
			if (throwIfNotRegistered)
				throw new ArgumentException("No mapping named " + name);
			return String.Empty;
		}
		/// <summary>
		/// An unregistered name is created through GetEntry. Assigning the same member again, for
		/// example "Subject" over "Subject", raises nothing.
		/// </summary>
		protected void SetMappingMember(string name, string value) {
			Entry entry = GetEntry(name);
			if (entry.Member == value)
				return;
			entry.Member = value;
			RaiseChanged();
		}
		protected ISchedulerMappingConverter GetMappingConverter(string name, bool throwIfNotRegistered) {
			Entry entry;
			return entries.TryGetValue(name, out entry) ? entry.Converter : null;
		}
		protected void SetMappingConverter(string name, ISchedulerMappingConverter value) {
			Entry entry = GetEntry(name);
			if (entry.Converter == value)
				return;
			entry.Converter = value;
			RaiseChanged();
		}
		/// <summary>
		/// Reading never creates an entry; an unregistered name yields Default.
		/// </summary>
		protected MappingConversionBehavior GetMappingConversionBehavior(string name) {
			Entry entry;
			return entries.TryGetValue(name, out entry) ? entry.ConversionBehavior : MappingConversionBehavior.Default;
		}
		protected void SetMappingConversionBehavior(string name, MappingConversionBehavior value) {
			Entry entry = GetEntry(name);
			if (entry.ConversionBehavior == value)
				return;
			entry.ConversionBehavior = value;
			RaiseChanged();
		}
		/// <summary>
		/// New entries start with an empty Member, so CheckRequiredMappings counts a name created
		/// only by a converter or behaviour setter as unmapped.
		/// </summary>
		Entry GetEntry(string name) {
			Entry entry;
			if (!entries.TryGetValue(name, out entry))
				entries[name] = entry = new Entry { Member = String.Empty };
			return entry;
		}
		/// <summary>
		/// The base type requires nothing, so CheckRequiredMappings returns true.
		/// </summary>
		public virtual string[] GetRequiredMappingNames() {
			return new string[0];
		}
		/// <summary>True when every required property has a data member.</summary>
		public bool CheckRequiredMappings() {
			// Unregistered names count as missing rather than throwing. For example, required
			// {"Start", "End"} with End's member "" returns false.
			foreach (string name in GetRequiredMappingNames())
				if (String.IsNullOrEmpty(GetMappingMember(name, false)))
					return false;
			return true;
		}
		protected internal abstract MappingBase CreateMapping(string mappingName);
		protected internal virtual MappingsTokenInfos GetMappingsTokenInfos() {
			return new MappingsTokenInfos();
		}
		protected internal void RaiseChanged() {
			if (Changed != null)
				Changed(this, EventArgs.Empty);
		}
	}
	#endregion
	#region Custom field mappings
	/// <summary>Maps a data field to a custom field of the same object, by the custom field's name.</summary>
	public abstract class CustomFieldMappingBase<T> : MappingBase where T : IPersistentObject {
		string member = String.Empty;
		protected CustomFieldMappingBase() { }
		protected CustomFieldMappingBase(string name, string member) : this(name, member, FieldValueType.Object) { }
		protected CustomFieldMappingBase(string name, string member, FieldValueType valueType) {
			Name = name;
			this.member = member;
			ValueType = valueType;
		}
		/// <summary>
		/// This hides the base Member. The setter writes both copies so either view agrees, but the
		/// constructors set only the private field, which leaves base.Member unset until the setter
		/// runs.
		/// </summary>
		public new virtual string Member { get { return member; } set { member = value; base.Member = value; } }
		public FieldValueType ValueType { get; set; }
		/// <summary>
		/// For example, ValueType Decimal gives typeof(decimal). Object, and any value not listed,
		/// gives typeof(object).
		/// </summary>
		public override Type Type {
			get {
				switch (ValueType) {
					case FieldValueType.Integer: return typeof(int);
					case FieldValueType.Decimal: return typeof(decimal);
					case FieldValueType.DateTime: return typeof(DateTime);
					case FieldValueType.String: return typeof(string);
					case FieldValueType.Boolean: return typeof(bool);
					default: return typeof(object);
				}
			}
		}
		/// <summary>
		/// The custom field is addressed by Name, the property side. Member names the data field.
		/// </summary>
		protected override object GetValueCore(IPersistentObject obj) {
			return obj.CustomFields[Name];
		}
		protected override void SetValueCore(IPersistentObject obj, object value) {
			// DBNull is stored as null, so values written here never leave DBNull in CustomFields.
			obj.CustomFields[Name] = value is DBNull ? null : value;
		}
	}
	public abstract class CustomFieldMappingCollectionBase<T> : NotificationCollection<CustomFieldMappingBase<T>> where T : IPersistentObject {
		protected CustomFieldMappingCollectionBase() : base(DXCollectionUniquenessProviderType.MaximizePerformance) { }
		/// <summary>
		/// Matches on the mapping's Name, compared exactly.
		/// </summary>
		public CustomFieldMappingBase<T> this[string name] { get { return Find(x => x.Name == name); } }
	}
	#endregion
}
