/*
 * Defines a hook that returns the predecessor links of a given data item.
 */
using System.Collections.Generic;
using DevExpress.Data.Utils;

namespace DevExpress.Garsator.Gantt {
	public interface IPredecessorLinksSelector {
		System.Collections.IEnumerable SelectLinks(object item);
	}
}
