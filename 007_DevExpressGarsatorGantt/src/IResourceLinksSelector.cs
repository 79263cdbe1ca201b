/*
 * Defines a hook that returns the resource links of a given data item.
 */
using System.Collections;

namespace DevExpress.Garsator.Gantt {
	public interface IResourceLinksSelector {
		IEnumerable SelectResourceLinks(object item);
	}
}
