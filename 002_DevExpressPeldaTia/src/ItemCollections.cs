/*
 * Wraps a custom-field collection so that each add, remove and value change is first offered
 * through RaiseProperyChanging, which can veto it, and only then reported through
 * RaiseProperyChanged. CloneTo brings another collection into line with this one by field name.
 * The two mapping-info classes below return the storage handed to their constructor as
 * ObjectStorage.
 */
using DevExpress.Data.Utils;
using DevExpress.Utils;
using DevExpress.PeldaTia.Native;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DevExpress.PeldaTia {
	#region ItemCustomFieldCollection
	public class ItemCustomFieldCollection : CustomFieldCollection {
		public ItemCustomFieldCollection() {
		}
		public ItemCustomFieldCollection(IPersistentObject owner) : base(owner) {
		}
		/// <summary>
		/// If the changing notification is refused, -1 is returned and nothing is added. The old
		/// value is passed as null because the field is new.
		/// </summary>
		public override int Add(CustomField field) {
			if (!RaiseProperyChanging(field.Name, null, field.Value))
				return -1;
			int result = base.Add(field);
			RaiseProperyChanged(field.Name);
			return result;
		}
		public override void Clear() {
			// The fields are copied into a new list first because Remove changes the collection
			// being walked. Each field goes through Remove, so each raises its own events, and a
			// vetoed removal leaves that field in place.
			IList<CustomField> allFields = new List<CustomField>(Fields);
			foreach (CustomField field in allFields)
			   Remove(field);
		}
		protected internal override void Remove(CustomField field) {
			// A null new value signals a removal to listeners.
			if (!RaiseProperyChanging(field.Name, field.Value, null))
				return;
			base.Remove(field);
			RaiseProperyChanged(field.Name);
		}
		/// <summary>
		/// For example, source {A, B} and target {B, C}: C is removed, B takes its value through
		/// the indexer, and A is added as a new CustomField copy.
		/// </summary>
		protected internal override void CloneTo(CustomFieldCollection target) {
			IList<CustomField> deletedFields = target.Fields.Except(Fields, new CustomFieldNameEqualityComparer()).ToList();
			foreach (CustomField field in deletedFields)
				target.Remove(field);
			foreach (CustomField field in Fields) {
				CustomField fieldExists = target.GetFieldByName(field.Name);
				if (fieldExists == null)
					target.Add(new CustomField(field.Name, field.Value));
				else
					target[field.Name] = this[field.Name];
			}
		}
		/// <summary>
		/// Two fields are equal when their Name strings are equal, compared case-sensitively. The
		/// value is ignored.
		/// </summary>
		private class CustomFieldNameEqualityComparer : IEqualityComparer<CustomField> {
			public bool Equals(CustomField x, CustomField y) {
				return x.Name.Equals(y.Name);
			}
			public int GetHashCode(CustomField obj) {
				return obj.Name.GetHashCode();
			}
		}
		/// <summary>
		/// Setting a value for an unknown name adds a field through Add, so it raises the same
		/// events and can be vetoed.
		/// </summary>
		protected override void SetFieldValue(string fieldName, object value) {
			CustomField field = GetFieldByName(fieldName);
			if (field == null)
				Add(new CustomField { Name = fieldName, Value = value });
			else
				AssignCustomFieldValue(field, value);
		}
		/// <summary>
		/// Called after the value has already changed. On a veto the old value is written back and
		/// no changed event is raised.
		/// </summary>
		protected internal override void RaiseEvents(CustomField field, CustomField oldValue) {
			if (!RaiseProperyChanging(field.Name, oldValue.Value, field.Value)) {
				field.Value = oldValue.Value;
				return;
			}
			RaiseProperyChanged(field.Name);
		}
	}
	#endregion
}
namespace DevExpress.PeldaTia {
	using System;
	using System.Collections.Generic;
	using DevExpress.Data.Utils;
	using DevExpress.Utils;
	using DevExpress.Utils.Serializing;
	using DevExpress.PeldaTia.Native;
	#region AppointmentDependencyMappingInfo2
	class AppointmentDependencyMappingInfo2 : AppointmentDependencyMappingInfo {
		readonly AppointmentDependencyDataStorage itemStorage;
		/// <summary>
		/// The storage given here is the one ObjectStorage returns.
		/// </summary>
		public AppointmentDependencyMappingInfo2(AppointmentDependencyDataStorage itemStorage) {
			this.itemStorage = itemStorage;
		}
		protected override IPersistentObjectStorage<AppointmentDependency> ObjectStorage { get { return itemStorage; } }
	}
	#endregion
	#region AppointmentMappingInfo2
	class AppointmentMappingInfo2 : AppointmentMappingInfo {
		readonly AppointmentDataStorage itemStorage;
		public AppointmentMappingInfo2(AppointmentDataStorage itemStorage) {
			this.itemStorage = itemStorage;
		}
		protected override IPersistentObjectStorage<Appointment> ObjectStorage { get { return itemStorage; } }
	}
	#endregion
}
