/*
 * Orders appointment layout infos by passing every comparison to a custom sort event raised
 * through ISupportCustomAppointmentLayout. The handler's Result is the comparison value.
 */
using System.Collections.Generic;

namespace DevExpress.PeldaTia.Internal {
	class CustomAppointmentComparer : IComparer<IAppointmentLayoutInfo> {
		private readonly ISupportCustomAppointmentLayout customAppointmentLayout;
		/// <summary>
		/// One args instance is refilled by each Compare call, so its Result must be read before
		/// the next comparison starts.
		/// </summary>
		private readonly CustomAppointmentSortEventArgs Default = new CustomAppointmentSortEventArgs(null, null);
		public CustomAppointmentComparer(ISupportCustomAppointmentLayout customAppointmentLayout) {
			this.customAppointmentLayout = customAppointmentLayout;
		}
		public int Compare(IAppointmentLayoutInfo viewInfo1, IAppointmentLayoutInfo viewInfo2) {
			Default.SetValues(viewInfo1, viewInfo2);
			customAppointmentLayout.RaiseCustomAppointmentSort(Default);
			return Default.Result;
		}
	}
}
