// Stand-in for DevExpress.Garsator.Docking.v14.2: a dock layout of groups and panels, kept as plain WPF content.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

[assembly: System.Windows.Markup.XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/docking", "DevExpress.Garsator.Docking")]

namespace DevExpress.Garsator.Docking
{
    public abstract class BaseLayoutItem : ContentControl
    {
        public string Caption { get; set; }
        public bool IsClosed { get; internal set; }
    }

    public class LayoutPanel : BaseLayoutItem { }

    public class LayoutGroup : BaseLayoutItem
    {
        public ObservableCollection<BaseLayoutItem> Items { get; } = new ObservableCollection<BaseLayoutItem>();
    }

    /// <summary>Docks and closes panels: a closed panel is hidden, a docked one shown again.</summary>
    public class DockController
    {
        private readonly DockLayoutManager manager;

        internal DockController(DockLayoutManager manager) { this.manager = manager; }

        public bool Dock(BaseLayoutItem item)
        {
            item.IsClosed = false;
            item.Visibility = Visibility.Visible;
            return true;
        }

        public bool Close(BaseLayoutItem item)
        {
            item.IsClosed = true;
            item.Visibility = Visibility.Collapsed;
            manager.RaiseDockItemClosed(item);
            return true;
        }
    }

    public class DockLayoutManager : Control
    {
        public DockLayoutManager() { DockController = new DockController(this); }

        public event Base.DockItemClosedEventHandler DockItemClosed;

        public LayoutGroup LayoutRoot { get; set; }
        public DockController DockController { get; }

        internal void RaiseDockItemClosed(BaseLayoutItem item) => DockItemClosed?.Invoke(this, new Base.DockItemClosedEventArgs(item));
    }
}

namespace DevExpress.Garsator.Docking.Base
{
    public class DockItemClosedEventArgs : RoutedEventArgs
    {
        public DockItemClosedEventArgs(BaseLayoutItem item) { Item = item; }
        public BaseLayoutItem Item { get; }
    }

    public delegate void DockItemClosedEventHandler(object sender, DockItemClosedEventArgs e);
}
