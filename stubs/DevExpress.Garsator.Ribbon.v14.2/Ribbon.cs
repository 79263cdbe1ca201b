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
    }

    public class RibbonPage : FrameworkContentElement
    {
        public string Caption { get; set; }
        public ObservableCollection<RibbonPageGroup> Groups { get; } = new ObservableCollection<RibbonPageGroup>();
    }

    public class RibbonControl : Control
    {
        public ObservableCollection<RibbonPage> Pages { get; } = new ObservableCollection<RibbonPage>();
        public RibbonPage SelectedPage { get; set; }
    }

    public class RibbonStatusBarControl : Control { }
}
