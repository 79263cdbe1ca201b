using System.Collections.Generic;
using System.ComponentModel;
using DevExpress.PeldaTia.Internal;

namespace DevExpress.PeldaTia {
	#region SchedulerControl (time regions)
	public partial class SchedulerControl {
		readonly List<TimeRegion> timeRegions = new List<TimeRegion>();
		TimeRegionController timeRegionController;
		/// <summary>Spans of time the views mark, and that say whether appointments in them may be edited.</summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public IList<TimeRegion> TimeRegions { get { return timeRegions; } }
		/// <summary>Answers whether the time regions let an appointment or an interval be edited.</summary>
		internal TimeRegionController TimeRegionController {
			get {
				if (timeRegionController == null)
					timeRegionController = new TimeRegionController(timeRegions) { TimeZoneHelper = TimeZoneHelper };
				return timeRegionController;
			}
		}
	}
	#endregion
}
