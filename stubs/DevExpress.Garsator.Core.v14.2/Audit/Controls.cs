// Stand-in for the DevExpress.Garsator.Core.v14.2 tab control and bar items Audit uses: plain WPF tabs; bar items
// that raise ItemClick.
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Garsator.Core
{
    public class DXTabControl : TabControl { }

    public class DXTabItem : TabItem { }
}

namespace DevExpress.Garsator.Bars
{
    public class ItemClickEventArgs : RoutedEventArgs
    {
        public ItemClickEventArgs(BarItem item) { Item = item; }
        public BarItem Item { get; }
    }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public class BarCheckItem : BarButtonItem
    {
        public bool? IsChecked { get; set; }
    }

    public class BarSubItem : BarButtonItem { }
}
