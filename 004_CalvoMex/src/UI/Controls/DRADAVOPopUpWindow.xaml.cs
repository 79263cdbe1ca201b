/*
 * A pop-up window derived from ThemedWindow whose constructor only loads its XAML-defined content
 * through InitializeComponent.
 */
using DevExpress.Garsator.Core;
using System.Windows;
using System.Windows.Controls;

namespace CalvoMex.UI.Controls
{
    /// <summary>
    /// Interaction logic for DRADAVOPopUpWindow.xaml
    /// </summary>
    public partial class DRADAVOPopUpWindow : ThemedWindow
    {
        public DRADAVOPopUpWindow()
        {
            InitializeComponent();
        }
    }
}
