/*
 * Four dependency tables: incoming or outgoing, each at the start or at the finish.
 */
#region Using Directives
#endregion

namespace DevExpress.PeldaTia.Drawing {
	#region inner types
	public enum DependencyTableType {
		IncomingInStart,
		IncomingInFinish,
		OutcomingFromStart,
		OutcomingFromFinish
	}
	#endregion
}
