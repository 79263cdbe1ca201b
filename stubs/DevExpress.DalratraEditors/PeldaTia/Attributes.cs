// Stand-in for DevExpress.DalratraEditors (outside assembly): the category attribute of property grids.
using System.ComponentModel;
namespace DevExpress.DalratraEditors {
	public class DXCategoryAttribute : CategoryAttribute {
		public DXCategoryAttribute(string category) : base(category) { }
	}
}
