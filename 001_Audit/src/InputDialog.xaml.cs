/*
 * Shows a prompt with a message and a text box, and turns the text into a list of trimmed,
 * comma-separated entries in Values. Both the button handler and the Closing handler parse the
 * text, so Values reflects the box however the window is closed. Pressing Enter follows the same
 * path as the button.
 */
using DevExpress.Garsator.Core;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Audit
{
    /// <summary>
    /// Interaction logic for InputDialog.xaml
    /// </summary>
    public partial class InputDialog : DXWindow
    {
        /// <summary>
        /// The caller reads this public field after the dialog closes; it stays empty until one of
        /// the parse handlers runs.
        /// </summary>
        public List<String> Values = new List<string>();

        public InputDialog()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Constructor used for creating an input dialog
        /// </summary>
        /// <param name="title">Title of the input dialog</param>
        /// <param name="message">Message of the input dialog</param>
        /// <param name="initialValue">Initial value of the input dialog</param>
        public InputDialog(string title, string message, string initialValue= "")
        {
            InitializeComponent();

            Title = title;
            messageText.Text = message;
            valuesTextbox.Text = initialValue;

            // The window is left hidden so the caller decides when and how to show it.
            Hide();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Example: " a, b ,,c" splits to [" a"," b ","","c"] and trims to ["a","b","","c"], so
            // empty entries in the middle are kept.
            Values = valuesTextbox.Text.Split(',').ToList();
            for (var i = 0; i < Values.Count; i++)
            {
                Values[i] = Values[i].Trim();
            }
            // Split always returns at least one element, so index 0 exists; empty text gives [""],
            // which becomes an empty list, and ",x" gives ["x"].
            if (Values[0] == "")
            {
                Values.Remove("");
            }
            Close();
        }

        private void DXWindow_Closing(object sender, CancelEventArgs e)
        {
            Values = valuesTextbox.Text.Split(',').ToList();
            for (var i = 0; i < Values.Count; i++)
            {
                Values[i] = Values[i].Trim();
            }
            if (Values[0] == "")
            {
                Values.Remove("");
            }
        }


        private void DXWindow_Activated(object sender, EventArgs e)
        {
            valuesTextbox.Focus();
        }

        //Handle Enter triggering Closed operation
        private void CheckEnterPress(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Reuses the button logic so Enter parses the text and closes the window.
                Button_Click(this, new RoutedEventArgs());
            }
        }
    }
}
