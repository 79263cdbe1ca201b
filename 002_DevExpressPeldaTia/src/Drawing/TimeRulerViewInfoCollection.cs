/*
 * A named list of time ruler view infos that adds no members.
 */
using System.Collections.Generic;
namespace DevExpress.PeldaTia.Drawing {
	public class TimeRulerViewInfoCollection : List<TimeRulerViewInfo> {
	}
}
