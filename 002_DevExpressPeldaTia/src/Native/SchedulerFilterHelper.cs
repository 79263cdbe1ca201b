using System;
using System.ComponentModel;
using System.Data;
using DevExpress.Data.Filtering;
namespace DevExpress.PeldaTia.Native {
	#region SchedulerFilterHelper
	/// <summary>
	/// Offers a storage's mappings as properties, and tests an item against a filter expression over
	/// them (the expression is evaluated by System.Data on a one-row table of the item's values).
	/// </summary>
	public abstract class SchedulerFilterHelper {
		protected SchedulerFilterHelper(MappingCollection mappings, object owner) {
			Mappings = mappings;
		}
		protected MappingCollection Mappings { get; private set; }
		protected abstract PropertyDescriptorCollection GetPropertyDescriptors();
		protected abstract PropertyDescriptorCollection GetColumnDescriptorsCore();
		public PropertyDescriptorCollection GetColumnDescriptors() {
			return GetColumnDescriptorsCore();
		}
		/// <summary>No criteria lets every item through.</summary>
		public bool Fits(object item, CriteriaOperator criteria) {
			string expression = CriteriaOperator.ToString(criteria);
			if (String.IsNullOrEmpty(expression))
				return true;
			using (DataTable table = new DataTable()) {
				PropertyDescriptorCollection properties = GetPropertyDescriptors();
				object[] values = new object[properties.Count];
				for (int i = 0; i < properties.Count; i++) {
					object value = properties[i].GetValue(item);
					values[i] = value ?? DBNull.Value;
					table.Columns.Add(properties[i].Name, value == null ? typeof(object) : value.GetType());
				}
				table.Rows.Add(values);
				return table.Select(expression).Length > 0;
			}
		}
	}
	#endregion
}
