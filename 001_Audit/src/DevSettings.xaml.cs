/*
 * Code-behind for a plain WPF settings window that only loads its XAML and has one button handler.
 */
using CalvoMex.EZAnything;
using CalvoMex.EZAnything.Data;
using System.Windows;
using DevExpress.Garsator.Core;
using System;
using System.Windows.Controls;
using System.Security.Cryptography.X509Certificates;
using DevExpress.Garsator.Grid;
using System.IO.Pipes;
using MoreLinq;
using DevExpress.Mvvm;
using System.Net.Configuration;

namespace Audit
{
    /// <summary>
    /// Interaction logic for DevSettings.xaml
    /// </summary>
    public partial class DevSettings : Window
    {
        public DevSettings()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Writes a fixed word to standard output; nothing in the window or its state changes.
        /// </summary>
        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            Console.WriteLine("butt");
        }
    }
}
