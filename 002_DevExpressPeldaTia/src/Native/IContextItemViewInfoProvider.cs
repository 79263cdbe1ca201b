/*
 * Exposes a SchedulerContextItemViewInfo through a read-only property.
 */
using DevExpress.Utils;
using DevExpress.Utils.Svg;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Localization;
#region Using Directives


#endregion

namespace DevExpress.PeldaTia.Native {
	public interface IContextItemViewInfoProvider {
		SchedulerContextItemViewInfo SchedulerContextItemViewInfo { get; }
	}
}
