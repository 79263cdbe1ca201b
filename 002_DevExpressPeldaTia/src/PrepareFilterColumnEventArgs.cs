/*
 * Cancelable data for preparing a filter column, with its handler delegate; the handler may
 * replace FilterColumn or set Cancel.
 */
using DevExpress.DalratraEditors.Filtering;
using System.ComponentModel;
namespace DevExpress.PeldaTia {
	public class PrepareFilterColumnEventArgs : CancelEventArgs {
		FilterColumn filterColumn;
		public PrepareFilterColumnEventArgs(FilterColumn filterColumn) {
			this.filterColumn = filterColumn;
		}
		public FilterColumn FilterColumn { get { return filterColumn; } set { filterColumn = value; } }
	}
	public delegate void PrepareFilterColumnEventHandler(object sender, PrepareFilterColumnEventArgs e);
}
