using DevExpress.Garsator.Core;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Audit
{
    /// <summary>
    /// Interaction logic for NewVehicleWindow.xaml
    /// </summary>
    public partial class NewVehicleWindow : DXWindow
    {
        public NewVehicleWindow()
        {
            InitializeComponent();
            NewVehicleLocation.SelectedIndex = 0;
        }
        /// <summary>
        /// Set only when SaveAndClose accepts the input. Any other close empties
        /// NewVehicleLocation.Items in DXWindow_Closing.
        /// </summary>
        bool ok = false;
        private void NewLocation(object sender, RoutedEventArgs e)
        {
            SaveAndClose();
        }

        private void CancelNewLocation(object sender, RoutedEventArgs e)
        {
            // Items are cleared before Close, so after a cancel the location list is empty.
            NewVehicleLocation.Items.Clear();
            Close();
        }

        private void DXWindow_Closing(object sender, CancelEventArgs e)
        {
            if (!ok)
                NewVehicleLocation.Items.Clear();
        }

        private void NewVehicle_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                SaveAndClose();
            }

            // Escape behaves like Cancel, while Return behaves like Create.
            if (e.Key == Key.Escape)
            {
                NewVehicleLocation.Items.Clear();
                Close();
            }
        }

        /// <summary>
        ///     Set the content and color of the pop-up box
        /// </summary>
        /// <param name="color">The color said pop-up will be</param>
        /// <param name="content">The message that pop-up will display</param>
        private void SetPopup(SolidColorBrush color, string content)
        {
            lblUserMessage.Content = content;
            lblUserMessage.Foreground = color;
            lblUserMessage.FontSize = 22;
            // The storyboard restarts at opacity 1, holds for 2 s, then fades the label out over 1
            // s, so each new message becomes visible again.
            var sb = Resources["sbHideAnimation"] as Storyboard;
            sb.Begin(lblUserMessage);
            Console.WriteLine(@"" + content + "");
        }

        /// <summary>
        ///     Determines if any field has been filled out. If not, display Error Message. Else, close the window
        /// </summary>
        private void SaveAndClose()
        {
            var emptyCells = true;

            // Only direct TextBox children count: Name, VIN and Description. The location combo
            // box does not count.
            foreach (var child in NewVehicleGrid.Children)
            {
                if (child is TextBox)
                {
                    var currentText = child as TextBox;
                    if (!String.IsNullOrEmpty(currentText.Text))
                    {
                        emptyCells = false;
                    }
                }
            }
            //If all fields are empty, give error message. Else, close the window
            if (!emptyCells)
            {
                // Set before Close so the Closing handler keeps the location items.
                ok = true;
                Close();

            }
            else
            {
                SetPopup(Brushes.Red, "Please fill in at least one field.");
                // Moves focus from the location box to the Name field so the user can type a
                // value.
                if (NewVehicleLocation.IsFocused)
                {
                    FocusManager.SetFocusedElement(this, NameBox);
                }
            }
        }
    }
}
