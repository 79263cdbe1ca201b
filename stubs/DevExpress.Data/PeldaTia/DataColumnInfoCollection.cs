// Stand-in for DevExpress.Data (outside assembly), added for part 002: the column list of a bound row.
using System.Collections.Generic;
namespace DevExpress.Data {
	public class DataColumnInfoCollection : List<string> {
	}
}
