/*
 * Asks whether to create a new entry or use an existing one with the same name. The clicked button
 * stores "New" or "Existing" in Result and closes the window. If the window is closed any other
 * way, Result stays null.
 */
using DevExpress.Garsator.Core;
using System.Windows;
using System.Windows.Controls;

namespace Audit.CustomDialogs
{
    /// <summary>
    /// Interaction logic for ExistingVinFoundWindow.xaml
    /// </summary>
    public partial class ExistingNameFoundWindow : DXWindow
    {
        public string Result { get; set; }
        public ExistingNameFoundWindow()
        {
            InitializeComponent();
            // Replaces the window icon with the system warning icon scaled to 16 by 16.
            this.Icon = System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(System.Drawing.SystemIcons.Warning.Handle, Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromWidthAndHeight(16, 16));
        }
        private void btnCreateNew_Clicked(object sender, RoutedEventArgs e)
        {
            Result = "New";
            Window.GetWindow(this).Close();
        }

        private void btnUseExisting_Clicked(object sender, RoutedEventArgs e)
        {
            Result = "Existing";
            Window.GetWindow(this).Close();
        }
    }
}
