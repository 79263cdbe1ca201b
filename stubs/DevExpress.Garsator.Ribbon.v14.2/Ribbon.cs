// Stand-in for DevExpress.Garsator.Ribbon.v14.2: a ribbon window (a plain WPF window), the ribbon with its pages and
// groups, and the ribbon status bar; nothing is drawn by the stand-in itself.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Garsator.Core;

[assembly: System.Windows.Markup.XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/ribbon", "DevExpress.Garsator.Ribbon")]

namespace DevExpress.Garsator.Ribbon
{
    public class DXRibbonWindow : DXWindow { }

    public class RibbonPageGroup : FrameworkContentElement
    {
        public string Caption { get; set; }
        public ObservableCollection<Bars.BarItem> Items { get; } = new ObservableCollection<Bars.BarItem>();
    }

    public class RibbonPage : FrameworkContentElement
    {
        public string Caption { get; set; }
        public ObservableCollection<RibbonPageGroup> Groups { get; } = new ObservableCollection<RibbonPageGroup>();
    }

    public class RibbonControl : Control
    {
        public ObservableCollection<RibbonPage> Pages { get; } = new ObservableCollection<RibbonPage>();
        public bool AllowMinimizeRibbon { get; set; }
        public RibbonPage SelectedPage
        {
            get => selectedPage;
            // Raises SelectedPageChanged on every set, even for the same page; the library's
            // SelectedPage, a dependency property, reports only real changes.
            set { var old = selectedPage; selectedPage = value; SelectedPageChanged?.Invoke(this, new RibbonPropertyChangedEventArgs { OldValue = old, NewValue = value }); }
        }
        private RibbonPage selectedPage;

        public event System.EventHandler<RibbonPropertyChangedEventArgs> SelectedPageChanged;
        /// <summary>
        /// Never raised in this stub, unlike the library's ribbon, which raises it before showing a
        /// context menu.
        /// </summary>
        public event System.EventHandler<RibbonPopupMenuShowingEventArgs> RibbonPopupMenuShowing;
    }

    public class RibbonStatusBarControl : Control
    {
        public ObservableCollection<Bars.BarItem> LeftItems { get; } = new ObservableCollection<Bars.BarItem>();
        public ObservableCollection<Bars.BarItem> RightItems { get; } = new ObservableCollection<Bars.BarItem>();
    }
}

namespace DevExpress.Garsator.Ribbon
{
    public class RibbonPropertyChangedEventArgs : RoutedEventArgs
    {
        public object OldValue { get; set; }
        public object NewValue { get; set; }
    }

    public class RibbonPopupMenuShowingEventArgs : RoutedEventArgs
    {
        public Bars.PopupMenu Menu { get; set; }
    }
}
