/*
 * Holds named values for a persistent object in a list and looks them up by name, taking the first
 * match. Setting a value through the string indexer adds a field when the name is new. Otherwise
 * it assigns the value only when it differs by Object.Equals, keeps the old name and value, and
 * passes both to the overridable RaiseEvents hook. The change helpers raise PropertyChanging,
 * returning whether it was not cancelled, and PropertyChanged. Both are skipped while BeginUpdate
 * calls outnumber EndUpdate and CancelUpdate calls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
namespace DevExpress.PeldaTia {
	#region CustomField
	/// <summary>A named value attached to a persistent object.</summary>
	public class CustomField {
		public CustomField() { }
		public CustomField(string name, object value) {
			Name = name;
			Value = value;
		}
		public string Name { get; set; }
		public object Value { get; set; }
	}
	#endregion
	#region CustomFieldCollection
	/// <summary>
	/// The custom fields of one persistent object, reachable by name. Subclasses decide which changes
	/// are announced (PropertyChanging, which can refuse, then PropertyChanged).
	/// </summary>
	public class CustomFieldCollection {
		readonly List<CustomField> fields = new List<CustomField>();
		int updateCount;
		public CustomFieldCollection() { }
		public CustomFieldCollection(IPersistentObject owner) {
			Owner = owner;
		}
		public event PersistentObjectCancelEventHandler PropertyChanging;
		public event PropertyChangedEventHandler PropertyChanged;
		protected internal IPersistentObject Owner { get; private set; }
		protected internal List<CustomField> Fields { get { return fields; } }
		public int Count { get { return fields.Count; } }
		public object this[string name] {
			get {
				CustomField field = GetFieldByName(name);
				// An absent name reads as null, the same as a field that holds null.
				return field == null ? null : field.Value;
			}
			set { SetFieldValue(name, value); }
		}
		public object this[int index] { get { return fields[index].Value; } }
		public CustomField GetFieldByName(string name) {
			return fields.Find(x => x.Name == name);
		}
		public virtual int Add(CustomField field) {
			fields.Add(field);
			// The returned index is the new field's position, which is always the list's last.
			return fields.Count - 1;
		}
		public virtual void Clear() {
			fields.Clear();
		}
		protected internal virtual void Remove(CustomField field) {
			fields.Remove(field);
		}
		protected virtual void SetFieldValue(string fieldName, object value) {
			CustomField field = GetFieldByName(fieldName);
			// A new name goes through the virtual Add and raises nothing here; only an existing
			// field reaches AssignCustomFieldValue and its events hook.
			if (field == null)
				Add(new CustomField(fieldName, value));
			else
				AssignCustomFieldValue(field, value);
		}
		protected void AssignCustomFieldValue(CustomField field, object value) {
			if (Object.Equals(field.Value, value))
				return;
			// The old value is copied into a separate field because the field itself is changed on
			// the next line.
			CustomField oldValue = new CustomField(field.Name, field.Value);
			field.Value = value;
			RaiseEvents(field, oldValue);
		}
		protected internal virtual void RaiseEvents(CustomField field, CustomField oldValue) {
		}
		/// <summary>Makes the target hold the same names and values.</summary>
		protected internal virtual void CloneTo(CustomFieldCollection target) {
			// Going through the target's virtual Clear and Add lets a subclass target react to the
			// copy.
			target.Clear();
			foreach (CustomField field in fields)
				target.Add(new CustomField(field.Name, field.Value));
		}
		/// <summary>Copies the fields silently, with no events on the target.</summary>
		protected internal void InternalCloneTo(CustomFieldCollection target) {
			target.fields.Clear();
			foreach (CustomField field in fields)
				target.fields.Add(new CustomField(field.Name, field.Value));
		}
		public void BeginUpdate() { updateCount++; }
		/// <summary>
		/// The count never drops below zero, so an extra EndUpdate is ignored. EndUpdate and
		/// CancelUpdate both only decrement, and neither raises changes that were skipped while
		/// locked.
		/// </summary>
		public void EndUpdate() { if (updateCount > 0) updateCount--; }
		public void CancelUpdate() { if (updateCount > 0) updateCount--; }
		protected bool IsUpdateLocked { get { return updateCount > 0; } }
		protected bool RaiseProperyChanging(string name, object oldValue, object newValue) {
			if (IsUpdateLocked || PropertyChanging == null)
				return true;
			// The args carry Owner, which is null when the collection was built with the
			// parameterless constructor.
			AdvPersistentObjectCancelEventArgs e = new AdvPersistentObjectCancelEventArgs(Owner, name, oldValue, newValue);
			PropertyChanging(this, e);
			// True means the change may proceed; it is also returned when updates are locked or no
			// handler is attached.
			return !e.Cancel;
		}
		protected void RaiseProperyChanged(string name) {
			if (!IsUpdateLocked && PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(name));
		}
	}
	#endregion
}
