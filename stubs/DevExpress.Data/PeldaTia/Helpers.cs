// Stand-in for DevExpress.Data (outside assembly), added for part 002: what a bound list's rows are.
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Reflection;
namespace DevExpress.Data.Helpers {
	public static partial class ListDataControllerHelper {
		/// <summary>The type of the list a data source stands for (a list source gives its list).</summary>
		public static Type GetListType(object source) {
			IListSource listSource = source as IListSource;
			if (listSource != null && !(source is DataTable))
				source = listSource.GetList();
			return source.GetType();
		}
		/// <summary>The row type of a list type: a generic list's element, a table's row view, or its indexer's type.</summary>
		public static Type GetRowType(Type listType, out bool isReadOnly) {
			isReadOnly = false;
			if (typeof(DataTable).IsAssignableFrom(listType) || typeof(DataView).IsAssignableFrom(listType))
				return typeof(DataRowView);
			Type enumerable = listType.GetInterfaces().Concat(new[] { listType }).FirstOrDefault(t => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(System.Collections.Generic.IEnumerable<>));
			if (enumerable != null)
				return enumerable.GetGenericArguments()[0];
			PropertyInfo indexer = listType.GetProperties().FirstOrDefault(p => p.Name == "Item" && p.GetIndexParameters().Length == 1 && p.GetIndexParameters()[0].ParameterType == typeof(int));
			if (indexer != null && indexer.PropertyType != typeof(object))
				return indexer.PropertyType;
			return null;
		}
	}
	public static class SecurityHelper {
		/// <summary>The code runs with full trust here.</summary>
		public static bool IsPartialTrust { get { return false; } }
	}
}
namespace DevExpress.Data.Filtering.Helpers {
	/// <summary>How a storage writes colours into its data source.</summary>
	public enum ColorSavingType { Default, Native, String }
}
namespace DevExpress.Data.Platform.Compatibility {
	/// <summary>Adapts the suite to packaged desktop apps; nothing to adapt here.</summary>
	public static class DesktopBridge {
		public static void Install() { }
	}
}
