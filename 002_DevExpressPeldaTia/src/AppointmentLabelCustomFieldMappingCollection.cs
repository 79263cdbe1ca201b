/*
 * Specializes the generic custom-field mapping and its collection for AppointmentLabel. The
 * mapping overrides Member only to attach design-time attributes: a column-name type converter, an
 * empty default and parent notification. Its getter and setter pass straight through to the base.
 * The collection re-exposes its indexers and Add with the typed mapping class, casting what the
 * base returns.
 */
#region Using Directives

using DevExpress.PeldaTia.Design;
using System.ComponentModel;

#endregion
namespace DevExpress.PeldaTia {
	#region AppointmentLabelCustomFieldMapping
	public class AppointmentLabelCustomFieldMapping : CustomFieldMappingBase<AppointmentLabel> {
		public AppointmentLabelCustomFieldMapping()
			: base() {
		}
		public AppointmentLabelCustomFieldMapping(string name, string member)
			: base(name, member) {
		}
		public AppointmentLabelCustomFieldMapping(string name, string member, FieldValueType valueType)
			: base(name, member, valueType) {
		}
		[
		TypeConverter(typeof(AppointmentLabelColumnNameConverter)),
		DefaultValue(""),
#pragma warning disable 618
		NotifyParentProperty(true)
#pragma warning restore 618
		]
		public override string Member {
			get {
				return base.Member;
			}
			set {
				base.Member = value;
			}
		}
	}
	#endregion
	#region AppointmentLabelCustomFieldMappingCollection
	public class AppointmentLabelCustomFieldMappingCollection : CustomFieldMappingCollectionBase<AppointmentLabel> {
		/// <summary>
		/// The cast throws InvalidCastException if the base holds a mapping that is not this
		/// subclass, while a null from the base passes through unchanged.
		/// </summary>
		public new AppointmentLabelCustomFieldMapping this[int index] { get { return (AppointmentLabelCustomFieldMapping)base[index]; } }
		public new AppointmentLabelCustomFieldMapping this[string name] { get { return (AppointmentLabelCustomFieldMapping)base[name]; } }
		public int Add(AppointmentLabelCustomFieldMapping mapping) {
			return base.Add(mapping);
		}
	}
	#endregion
}
