/*
 * Start or finish position of a connector. Start is 0, so it is the default.
 */
#region Using Directives
#endregion

namespace DevExpress.PeldaTia.Drawing {
	#region inner types
	public enum ConnectorPosition { Start, Finish }
	#endregion
}
