/*
 * Starts a download from a view model taken from the window resources, hands that view model the
 * progress bar, and closes the window when the view model raises CloseDownloadWindow.
 */
using DevExpress.Garsator.Core;
using System;
using System.Windows;
using System.Windows.Controls;
using CalvoMex.MVVM;
namespace CalvoMex.UI.Windows
{
    public partial class DownloadCenterDownloadWindow : DXWindow
    {
        #region Members
        private DownloadCenterDownloadWindowViewModel TheViewModel;
        #endregion
        #region Constructors
        public DownloadCenterDownloadWindow()
        {
            InitializeComponent();
            // The as cast gives null if the resource is missing or of another type, and the next
            // line would then throw.
            TheViewModel = Resources["TheViewModel"] as DownloadCenterDownloadWindowViewModel;
            TheViewModel.dlProgressBar = DownloadProgressBar;
        }
        #endregion
        #region Handlers
        private void btnDownload_Click(object sender, RoutedEventArgs e)
        {
            gridDLBar.Visibility = Visibility.Visible;
            TheViewModel.Download();
            // Each click adds one more subscription, so after repeated clicks Close runs once per
            // subscription.
            TheViewModel.CloseDownloadWindow += CloseWindow;
        }
        #endregion
        #region Functions
        public void CloseWindow(object sender, EventArgs e)
        {
            this.Close();
        }
        #endregion
    }
}
