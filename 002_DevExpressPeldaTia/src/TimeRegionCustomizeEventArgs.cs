/*
 * Customization data pairing a time region with an appointment, an interval and resource ids, all
 * fixed after construction; only Editable can be set, and it starts false.
 */
using System;
using System.Collections.Generic;
namespace DevExpress.PeldaTia {
	public class TimeRegionCustomizeEventArgs: EventArgs {
		internal TimeRegionCustomizeEventArgs(TimeRegion timeRegion, Appointment apt, TimeInterval interval, IList<object> resourceIds) {
			ResourceIds = resourceIds;
			Interval = interval;
			this.Appointment = apt;
			this.TimeRegion = timeRegion;
		}
		public TimeRegion TimeRegion { get; }
		public Appointment Appointment { get; }
		public TimeInterval Interval { get; }
		public IList<object> ResourceIds { get; }
		public bool Editable { get; set; }
	}
}
