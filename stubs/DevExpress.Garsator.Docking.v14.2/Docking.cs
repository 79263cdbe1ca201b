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
        public string ActualCaption => Caption;
        /// <summary>Where the item was docked before it was hidden, so it can go back there.</summary>
        public System.Collections.Generic.List<Internal.PlaceHolder> SerializableDockSituation { get; } = new System.Collections.Generic.List<Internal.PlaceHolder>();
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

        /// <summary>
        /// The target and dock type are ignored in this stub, so the item is only shown again where
        /// it already is. The public controller docks it beside or into the target.
        /// </summary>
        public bool Dock(BaseLayoutItem item, BaseLayoutItem target, DevExpress.Garsator.Layout.Core.DockType type) => Dock(item);

        /// <summary>
        /// Closing here only marks the item closed and collapses it, so it stays in its group's
        /// Items. The public manager moves a closed panel out of the layout into its closed panels.
        /// </summary>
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
        public event System.EventHandler<Base.ItemEventArgs> DockItemHidden;
        public event System.EventHandler<Base.ShowingMenuEventArgs> ShowingMenu;

        public LayoutGroup LayoutRoot { get; set; }
        public DockController DockController { get; }

        /// <summary>Saves which panels are closed, by name.</summary>
        public void SaveLayoutToXml(string path)
        {
            // Writes only the direct items of LayoutRoot, each as its name and closed flag, in
            // this stub. The public manager saves the whole layout tree, with sizes and positions.
            var items = LayoutRoot?.Items ?? new ObservableCollection<BaseLayoutItem>();
            new System.Xml.Linq.XElement("Layout", System.Linq.Enumerable.Select(items, i => new System.Xml.Linq.XElement("Item", new System.Xml.Linq.XAttribute("Name", i.Name ?? ""), new System.Xml.Linq.XAttribute("IsClosed", i.IsClosed)))).Save(path);
        }

        /// <summary>Closes and opens the panels as a saved layout says.</summary>
        public void RestoreLayoutFromXml(string path)
        {
            foreach (var element in System.Xml.Linq.XElement.Load(path).Elements("Item"))
                foreach (var item in System.Linq.Enumerable.Where(LayoutRoot?.Items ?? new ObservableCollection<BaseLayoutItem>(), i => i.Name == (string)element.Attribute("Name")))
                    if ((bool)element.Attribute("IsClosed")) DockController.Close(item); else DockController.Dock(item);
        }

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

namespace DevExpress.Garsator.Docking.Internal
{
    /// <summary>Remembers the group an item was docked in.</summary>
    public class PlaceHolder
    {
        public PlaceHolder(LayoutGroup root, object parent) { Root = root; Parent = parent; }
        public LayoutGroup Root { get; }
        public object Parent { get; }
    }
}

namespace DevExpress.Garsator.Docking.Base
{
    public class ItemEventArgs : RoutedEventArgs
    {
        public ItemEventArgs(BaseLayoutItem item) { Item = item; }
        public BaseLayoutItem Item { get; }
    }

    public class ShowingMenuEventArgs : RoutedEventArgs
    {
        public DevExpress.Garsator.Bars.PopupMenu Menu { get; set; } = new DevExpress.Garsator.Bars.PopupMenu();
    }
}

namespace DevExpress.Garsator.Layout.Core
{
    public enum DockType { None, Left, Top, Right, Bottom, Fill }
}
