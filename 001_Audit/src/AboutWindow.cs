/*
 * Shows the running assembly's name as the title and its name and version as one padded line of
 * text, with the window sized to that text and centred over its owner.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace Audit
{
    /// <summary>
    /// Shows the program's name and version.
    /// </summary>
    public class AboutWindow : Window
    {
        public AboutWindow()
        {
            AssemblyName name = Assembly.GetExecutingAssembly().GetName();
            Title = "About " + name.Name;
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // The version prints as its dotted numbers.
            Content = new TextBlock { Margin = new Thickness(20), Text = name.Name + " " + name.Version };
        }
    }
}
