/*
 * Holds a settable SupportContextItemObject.
 */
using DevExpress.Utils;
#region Using Directives

#endregion

namespace DevExpress.PeldaTia.Native {
	public interface ISchedulerSupportContextItems {
		SupportContextItemObject SupportContextItemObject { get; set; }
	}
}
