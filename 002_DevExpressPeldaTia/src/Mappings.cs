using System;
using System.Collections.Generic;
using DevExpress.Utils;
namespace DevExpress.PeldaTia {
	#region Mapping conversion
	/// <summary>Whether a mapping passes values through its converter.</summary>
	public enum MappingConversionBehavior { Default, NoConversion, InPlaceOfMapping, BetweenFieldAndMapping }
	/// <summary>Turns a data field's value into a property value and back.</summary>
	public interface ISchedulerMappingConverter {
		object Convert(object obj, Type targetType, object parameter);
		object ConvertBack(object obj, Type targetType, object parameter);
	}
	#endregion
	#region MappingBase
	/// <summary>
	/// Joins one property (Name) of a persistent object to one field (Member) of its data row.
	/// GetValue reads the property for saving; SetValue writes a loaded field value into the
	/// property, through the converter unless the behaviour says NoConversion.
	/// </summary>
	public abstract class MappingBase {
		public string Name { get; set; }
		public string Member { get; set; }
		public ISchedulerMappingConverter Converter { get; set; }
		public MappingConversionBehavior ConverterBehaviour { get; set; }
		public Func<Exception, bool> RaiseLoadException { get; set; }
		public abstract Type Type { get; }
		/// <summary>The type of the data field, when known.</summary>
		public Type SourceType { get; set; }
		protected object RowDataContext { get; private set; }
		public virtual void SetRowDataContext(object context) {
			RowDataContext = context;
		}
		public virtual void ClearRowDataContext() {
			RowDataContext = null;
		}
		public object GetValue(object obj) {
			object value = GetValueCore((IPersistentObject)obj);
			if (Converter != null && ConverterBehaviour != MappingConversionBehavior.NoConversion)
				value = Converter.ConvertBack(value, null, null);
			return value;
		}
		public void SetValue(object obj, object value) {
			if (Converter != null && ConverterBehaviour != MappingConversionBehavior.NoConversion)
				value = Converter.Convert(value, Type, null);
			SetValueCore((IPersistentObject)obj, value);
		}
		protected abstract object GetValueCore(IPersistentObject obj);
		protected abstract void SetValueCore(IPersistentObject obj, object value);
	}
	#endregion
	#region NamedItemNotificationCollection
	/// <summary>A notifying collection whose items are also reachable by a name the subclass gives.</summary>
	public abstract class NamedItemNotificationCollection<T> : NotificationCollection<T> where T : class {
		protected NamedItemNotificationCollection() : base(DXCollectionUniquenessProviderType.None) { }
		protected abstract string GetItemName(T item);
		public T this[string name] { get { return Find(x => GetItemName(x) == name); } }
		public int IndexOf(string name) {
			return FindIndex(x => GetItemName(x) == name);
		}
	}
	#endregion
}
namespace DevExpress.PeldaTia.Internal {
	#region ActualMappingCollection
	/// <summary>
	/// The mappings in force for one storage. A mapping is reached by the property it fills
	/// (several property names may share one mapping) or by its data field.
	/// </summary>
	public enum FillKind { All, ExceptRecurrence }
	public class ActualMappingCollection : MappingCollection {
		public delegate bool GetSourceObjectPropertyValueHandler(IPersistentObject item, object sourceObject, string propertyName, out object propertyValue);
		readonly Dictionary<string, MappingBase> byItemPropertyName = new Dictionary<string, MappingBase>();
		/// <summary>How a field of a row is read; set by the source object manager.</summary>
		public GetSourceObjectPropertyValueHandler GetSourceObjectPropertyValueAction { get; set; }
		/// <summary>How a field of a row is written; set by the source object manager.</summary>
		public Action<object, string, object> SetSourceObjectPropertyValueAction { get; set; }
		/// <summary>Reads every mapped field of the row into the item (DBNull reads as null).</summary>
		public void FillPersistentObject(IPersistentObject item, object sourceObject) {
			FillPersistentObject(item, sourceObject, FillKind.All);
		}
		public void FillPersistentObject(IPersistentObject item, object sourceObject, FillKind kind) {
			foreach (MappingBase mapping in this.ToArray())
				if (kind == FillKind.All || !IsRecurrenceMapping(mapping))
					FillProperty(item, sourceObject, mapping);
		}
		protected static bool IsRecurrenceMapping(MappingBase mapping) {
			return mapping.Name == "RecurrenceInfo" || mapping.Name == "Type";
		}
		protected void FillProperty(IPersistentObject item, object sourceObject, MappingBase mapping) {
			object value;
			if (GetSourceObjectPropertyValueAction == null || !GetSourceObjectPropertyValueAction(item, sourceObject, mapping.Member, out value))
				return;
			mapping.SetRowDataContext(sourceObject);
			try {
				mapping.SetValue(item, value is DBNull ? null : value);
			}
			finally {
				mapping.ClearRowDataContext();
			}
		}
		/// <summary>Writes every mapped property of the item into the row.</summary>
		public void FillDataObject(object sourceObject, IPersistentObject item) {
			if (SetSourceObjectPropertyValueAction == null)
				return;
			foreach (MappingBase mapping in this.ToArray()) {
				mapping.SetRowDataContext(item);
				try {
					SetSourceObjectPropertyValueAction(sourceObject, mapping.Member, mapping.GetValue(item) ?? DBNull.Value);
				}
				finally {
					mapping.ClearRowDataContext();
				}
			}
		}
		public void AddByItemPropertyName(string propertyName, MappingBase mapping) {
			byItemPropertyName[propertyName] = mapping;
			if (!Contains(mapping))
				Add(mapping);
		}
		public MappingBase GetByItemPropertyName(string propertyName) {
			MappingBase result;
			return propertyName != null && byItemPropertyName.TryGetValue(propertyName, out result) ? result : null;
		}
		public MappingBase GetByMember(string member) {
			return Find(x => x.Member == member);
		}
		public override void Clear() {
			byItemPropertyName.Clear();
			base.Clear();
		}
	}
	#endregion
}
namespace DevExpress.PeldaTia {
	public class AppointmentActualMappingCollection : DevExpress.PeldaTia.Internal.ActualMappingCollection {
		/// <summary>Reads only what tells the appointment's kind: its type and recurrence data.</summary>
		public object FillRecurrenceEssential(Appointment apt, object sourceObject) {
			MappingBase type = GetByItemPropertyName("Type");
			MappingBase recurrence = GetByItemPropertyName("RecurrenceInfo");
			if (type != null)
				FillProperty(apt, sourceObject, type);
			if (recurrence != null)
				FillProperty(apt, sourceObject, recurrence);
			return apt.Type;
		}
	}
}
