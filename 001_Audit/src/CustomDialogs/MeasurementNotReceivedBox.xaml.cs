/*
 * Modal message box that reports through Open whether it is currently showing, so callers can
 * check that flag and close the box with CloseBox.
 */
using DevExpress.Garsator.Core;
using System;
using System.Windows;

namespace Audit.CustomDialogs
{
    /// <summary>
    /// Interaction logic for MeasurementNotReceivedBox.xaml
    /// </summary>
    public partial class MeasurementNotReceivedBox : DXWindow
    {
        public bool Open = false;
        public MeasurementNotReceivedBox()
        {
            InitializeComponent();
        }

        public void Show(string message)
        {
            MessageBlock.Text = message;
            Open = true;
            try
            {
                // ShowDialog blocks until the box closes. Any exception is ignored, so Open is
                // still reset afterwards.
                ShowDialog();
            }
            catch (Exception)
            {
            }
            Open = false;
        }

        public void CloseBox()
        {
            Open = false;
            Close();
        }

        private void CloseWindow(object sender, RoutedEventArgs e)
        {
            Open = false;
            CloseBox();
        }

    }
}
