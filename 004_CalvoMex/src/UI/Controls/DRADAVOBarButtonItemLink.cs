using DevExpress.Garsator.Bars;
using System.Windows.Controls;

namespace CalvoMex.UI.Controls
{
	public class DRADAVOBarButtonItemLink : BarButtonItemLink
	{
		/// <summary>
		/// Every link of this type renders through DRADAVOBarButtonItemLinkControl.
		/// </summary>
		protected override IBarItemLinkControl CreateBarItemLinkControl()
		{
			return new DRADAVOBarButtonItemLinkControl(this);
		}
	}
}
