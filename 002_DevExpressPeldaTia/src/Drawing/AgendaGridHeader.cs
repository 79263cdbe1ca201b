/*
 * Header for agenda grid rows that acts as a day header but never reports a top border.
 */
#region Using Directives
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia;
using DevExpress.LookAndFeel;
using DevExpress.PeldaTia.Drawing;
#endregion
namespace DevExpress.PeldaTia.Drawing {
	#region AgendaGridHeader
	public class AgendaGridHeader : DayHeader {
		public AgendaGridHeader(BaseHeaderAppearance appearance)
			: base(appearance) {
		}
		/// <summary>
		/// The setter discards any assignment, so the value always stays false.
		/// </summary>
		protected internal override bool ShouldHaveTopBorder { get { return false; } set { } }
	}
	#endregion
}
