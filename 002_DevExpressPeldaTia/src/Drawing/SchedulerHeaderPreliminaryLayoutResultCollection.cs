/*
 * Named list type for preliminary header layout results; it adds no members.
 */
using System.Collections.Generic;
using DevExpress.Utils.Drawing;
namespace DevExpress.PeldaTia.Drawing {
	#region SchedulerHeaderPreliminaryLayoutResultCollection
	public class SchedulerHeaderPreliminaryLayoutResultCollection : List<SchedulerHeaderPreliminaryLayoutResult> {
	}
	#endregion
}
