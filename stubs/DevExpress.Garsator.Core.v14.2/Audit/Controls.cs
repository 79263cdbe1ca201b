// Stand-in for the DevExpress.Garsator.Core.v14.2 tab control and bar items Audit uses: plain WPF tabs; bar items
// that raise ItemClick.
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Garsator.Core
{
    public class DXTabControl : TabControl
    {
        public new event System.EventHandler<TabControlSelectionChangedEventArgs> SelectionChanged;

        /// <summary>The tabs, typed: the items of a DXTabControl are DXTabItems.</summary>
        public new DXTabItemList Items => new DXTabItemList(base.Items);

        public DXTabItem GetTabItem(int index) => index >= 0 && index < Items.Count ? Items[index] as DXTabItem : null;
        public void RemoveTabItem(int index) { if (index >= 0 && index < Items.Count) Items.RemoveAt(index); }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            // OldSelectedIndex is never set here and so always reads 0. The library reports the
            // index that was selected before the change.
            SelectionChanged?.Invoke(this, new TabControlSelectionChangedEventArgs { NewSelectedIndex = SelectedIndex });
        }
    }

    public class DXTabItem : TabItem { }

    public class DXTabItemList : System.Collections.Generic.IEnumerable<DXTabItem>
    {
        private readonly ItemCollection items;
        public DXTabItemList(ItemCollection items) { this.items = items; }
        public DXTabItem this[int index] => (DXTabItem)items[index];
        public int Count => items.Count;
        public int Add(object item) => items.Add(item);
        public void Insert(int index, object item) => items.Insert(index, item);
        public void Remove(object item) => items.Remove(item);
        public void RemoveAt(int index) => items.RemoveAt(index);
        public int IndexOf(object item) => items.IndexOf(item);
        public bool Contains(object item) => items.Contains(item);
        public System.Collections.Generic.IEnumerator<DXTabItem> GetEnumerator() { foreach (object item in items) yield return (DXTabItem)item; }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }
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

    public class BarSubItem : BarButtonItem
    {
        public System.Collections.ObjectModel.ObservableCollection<BarItem> Items { get; } = new System.Collections.ObjectModel.ObservableCollection<BarItem>();
    }

    public class BarStaticItem : BarItem
    {
        public bool ShowBorder { get; set; } = true;
        public bool Focusable { get; set; }
    }

    public enum GlyphSize { Default, Small, Large, Custom }

    public enum BarItemDisplayMode { Default, Content, ContentAndGlyph }

    /// <summary>What every bar item shows and whether it can be clicked; PerformClick raises ItemClick.</summary>
    public abstract partial class BarItem
    {
        public event ItemClickEventHandler ItemClick;

        public object Content { get; set; }
        public bool IsEnabled { get; set; } = true;
        public bool IsVisible { get; set; } = true;
        public object Hint { get; set; }
        public System.Windows.Media.ImageSource Glyph { get; set; }
        public System.Windows.Media.ImageSource LargeGlyph { get; set; }
        public GlyphSize GlyphSize { get; set; }
        public BarItemDisplayMode BarItemDisplayMode { get; set; }
        public string Name { get; set; }

        public void PerformClick() { if (IsEnabled) ItemClick?.Invoke(this, new ItemClickEventArgs(this)); }
    }
}

namespace DevExpress.Garsator.Core
{
    public class TabControlSelectionChangedEventArgs : RoutedEventArgs
    {
        public int OldSelectedIndex { get; set; }
        public int NewSelectedIndex { get; set; }
    }
}

namespace DevExpress.Garsator.Bars
{
    /// <summary>A popup of bar items; closing it hides it.</summary>
    public class BarPopupBase : ContentControl
    {
        public System.Collections.ObjectModel.ObservableCollection<object> Items { get; } = new System.Collections.ObjectModel.ObservableCollection<object>();
        public bool IsOpen { get; set; }
        /// <summary>
        /// IsOpen is a plain flag here, so closing hides nothing on screen. In the library the
        /// popup is a WPF popup whose IsOpen shows or hides it.
        /// </summary>
        public void ClosePopup() => IsOpen = false;
        public void Close() => ClosePopup();
    }

    public class PopupMenu : BarPopupBase { }
}
