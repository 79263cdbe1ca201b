// Stand-in for DevExpress.Garsator.Core.v14.2 windows, message box and splash screen: plain WPF behaviour.
using System.Windows;

namespace DevExpress.Garsator.Core
{
    /// <summary>A themed window; here a plain WPF window.</summary>
    public class DXWindow : Window
    {
    }

    /// <summary>A themed window; here a plain WPF window.</summary>
    public class ThemedWindow : Window
    {
    }

    /// <summary>Shows a WPF MessageBox.</summary>
    public static class DXMessageBox
    {
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
            => MessageBox.Show(messageBoxText, caption, button, icon);

        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
            => owner == null ? MessageBox.Show(messageBoxText, caption, button, icon) : MessageBox.Show(owner, messageBoxText, caption, button, icon);

        public static MessageBoxResult Show(string messageBoxText) => MessageBox.Show(messageBoxText);

        public static MessageBoxResult Show(string messageBoxText, string caption) => MessageBox.Show(messageBoxText, caption);

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button) => MessageBox.Show(messageBoxText, caption, button);

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult)
            => MessageBox.Show(messageBoxText, caption, button, icon, defaultResult);

        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult)
            => owner == null ? MessageBox.Show(messageBoxText, caption, button, icon, defaultResult) : MessageBox.Show(owner, messageBoxText, caption, button, icon, defaultResult);
    }

    /// <summary>Splash screen manager; no splash screen is ever shown by the stand-in.</summary>
    public static class DXSplashScreen
    {
        public static bool IsActive { get; private set; }

        public static void Close() => IsActive = false;
    }
}
