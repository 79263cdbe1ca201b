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
		protected object RowDataContext { get; private set; }
		public virtual void SetRowDataContext(object context) {
			RowDataContext = context;
		}
		public virtual void ClearRowDataContext() {
			RowDataContext = null;
		}
		public object GetValue(IPersistentObject obj) {
			object value = GetValueCore(obj);
			if (Converter != null && ConverterBehaviour != MappingConversionBehavior.NoConversion)
				value = Converter.ConvertBack(value, null, null);
			return value;
		}
		public void SetValue(IPersistentObject obj, object value) {
			if (Converter != null && ConverterBehaviour != MappingConversionBehavior.NoConversion)
				value = Converter.Convert(value, Type, null);
			SetValueCore(obj, value);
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
	public class ActualMappingCollection : NamedItemNotificationCollection<MappingBase> {
		readonly Dictionary<string, MappingBase> byItemPropertyName = new Dictionary<string, MappingBase>();
		protected override string GetItemName(MappingBase item) {
			return item.Name;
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
	}
}
