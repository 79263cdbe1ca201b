// Stand-in for DevExpress.Utils (outside assembly): the arguments of a collection editor's request for a new item.
using System;
namespace DevExpress.Utils {
	public class DalratraItemEventArgs : EventArgs {
	}
}
