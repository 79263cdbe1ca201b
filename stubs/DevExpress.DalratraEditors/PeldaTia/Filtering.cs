// Stand-in for DevExpress.DalratraEditors (outside assembly): a column a filter editor offers.
using System;
namespace DevExpress.DalratraEditors.Filtering {
	public class FilterColumn {
		public FilterColumn(string fieldName, string caption, Type columnType) {
			FieldName = fieldName;
			ColumnCaption = caption;
			ColumnType = columnType;
		}
		public string FieldName { get; set; }
		public string ColumnCaption { get; set; }
		public Type ColumnType { get; set; }
	}
}
namespace DevExpress.DalratraEditors.Filtering {
	/// <summary>A list of dates.</summary>
	public class DateCollection : System.Collections.Generic.List<DateTime> {
	}
	/// <summary>A component whose rows a filter editor can filter.</summary>
	public interface IFilteredComponent {
	}
	/// <summary>What a caller says about which fetches it needs.</summary>
	public interface ISmartFetchOptions {
		bool VisibleResourcesChanged { get; }
	}
	public interface ISupportsSmartFetch {
		ISmartFetchOptions Options { get; }
	}
}
