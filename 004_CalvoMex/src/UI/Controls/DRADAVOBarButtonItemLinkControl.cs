using DevExpress.Garsator.Bars;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace CalvoMex.UI.Controls
{
	/// <summary>
	/// Visual control for an DRADAVOBarButtonItemLink. The link and the registered creator both build
	/// it.
	/// </summary>
	public class DRADAVOBarButtonItemLinkControl : BarButtonItemLinkControl
	{
        public DRADAVOBarButtonItemLinkControl(DRADAVOBarButtonItemLink link) : base(link) { }
        public DRADAVOBarButtonItemLinkControl() : base() { }
    }
}
