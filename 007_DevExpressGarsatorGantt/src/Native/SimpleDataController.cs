/*
 * Works out which property descriptors describe the rows of a bound list. An ITypedList answers
 * directly. Otherwise the row type comes from the list type or, failing that, from the first row,
 * and descriptors are read from that type or, where needed, from the first row itself. When
 * nothing usable is found, the caller gets either an empty Option or a single descriptor that
 * treats each item as a whole value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using DevExpress.Data.Access;
using DevExpress.Data.Helpers;
using DevExpress.Mvvm.Native;
namespace DevExpress.Garsator.Gantt.Native {
	static class SimpleDataController {
		static readonly PropertyDescriptorCollection SimpleListProperties = new PropertyDescriptorCollection(
			new SimpleListPropertyDescriptor().YieldToArray());
		static bool UseFirstRowTypeWhenPopulatingColumns(Type rowType) {
			return false;
		}
		public static Option<PropertyDescriptorCollection> GetItemProperties(this IList list, bool waitForFirstItem) {
			var typedList = list as ITypedList;
			if (typedList != null)
				return typedList.GetItemProperties(null).AsOption();
			bool dataSourceHasRealType;
			var rowType = GetRowType(list, out dataSourceHasRealType);
			object firstRow = null;
			// Rows implementing ICustomTypeDescriptor may expose per-instance properties, so the
			// first row is fetched and queried instead of its type.
			if (rowType != null && dataSourceHasRealType && typeof(ICustomTypeDescriptor).IsAssignableFrom(rowType) && list.Count > 0)
				firstRow = GetFirstRow(list);
			if (rowType == null) {
				firstRow = GetFirstRow(list);
				rowType = firstRow == null ? null : firstRow.GetType();
			}
			if (ExpandoPropertyDescriptor.IsDynamicType(rowType))
				return ListDataControllerHelper.GetExpandoObjectProperties(null, firstRow ?? GetFirstRow(list)).AsOption();
			PropertyDescriptorCollection properties = null;
			// Strings, primitives and types marked DataPrimitiveAttribute get no descriptors and
			// fall through to the result below. For an empty int[], GetRowType gives int and
			// properties stay null, so the result is Empty when waitForFirstItem is set and
			// SimpleListProperties otherwise.
			if (rowType != null && !rowType.Equals(typeof(string)) && !rowType.IsPrimitive && !rowType.IsDefined(typeof(DataPrimitiveAttribute), true)) {
				if (firstRow == null) {
					if (UseFirstRowTypeWhenPopulatingColumns(rowType)) {
						var firstRowFallBack = GetFirstRow(list);
						if (firstRowFallBack != null) {
							var firstRowType = firstRowFallBack.GetType();
							if (rowType == null || rowType.IsAssignableFrom(firstRowType))
								rowType = firstRowFallBack.GetType();
						}
					}
					properties = TypeDescriptor.GetProperties(rowType);
				}
				else {
					properties = TypeDescriptor.GetProperties(firstRow);
				}
			}
			return (properties == null || properties.Count == 0)
				? (waitForFirstItem ? Option<PropertyDescriptorCollection>.Empty : SimpleListProperties.AsOption())
				: properties.AsOption();
		}
		static object GetFirstRow(IList list) {
			return ((list != null) && (list.Count != 0)) ? list[0] : null;
		}
		static Type GetRowType(IList list, out bool isGenericIListRowType) {
			isGenericIListRowType = false;
			if(list == null)
				return null;
			Type listType = list.GetType();
			// An empty array still reports its element type, since it has no row to inspect.
			if(list.Count == 0 && listType.IsArray)
				return listType.GetElementType();
			return ListDataControllerHelper.GetRowType(listType, out isGenericIListRowType);
		}
	}
}
