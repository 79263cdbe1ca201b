/*
 * Each of custom appointment sort, group and layout has a Should check paired with a Raise method,
 * so a caller can test the check before it builds the event args and raises the event.
 */
using DevExpress.PeldaTia.Commands;
using DevExpress.PeldaTia;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia.Internal;
#region Using Directives

using System.Diagnostics.CodeAnalysis;
using DevExpress.Utils.Serializing;

#endregion

namespace DevExpress.PeldaTia.Internal {
	#region ISupportCustomAppointmentLayout
	interface ISupportCustomAppointmentLayout {
		bool ShouldRaiseCustomAppointmentSort();
		void RaiseCustomAppointmentSort(CustomAppointmentSortEventArgs e);
		bool ShouldRaiseCustomAppointmentGroup();
		void RaiseCustomAppointmentGroup(CustomAppointmentGroupEventArgs e);
		bool ShouldRaiseCustomAppointmentLayout();
		void RaiseCustomAppointmentLayout(CustomAppointmentLayoutEventArgs e);
	}
	#endregion
}
