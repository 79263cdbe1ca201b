using DevExpress.Garsator.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace Audit
{
    /// <summary>
    ///     Interaction logic for AlertWindow.xaml
    /// </summary>
    public partial class AlertWindow
    {
        /// <summary>
        /// Number of alerts constructed and not yet closing. Activated uses it as this alert's slot
        /// in the stack, so a new alert rises above those still on screen.
        /// </summary>
        static int count = 0;
        double targetY;
        readonly Storyboard fadeAnimation;

        /// <summary>
        /// Holds every alert built by the titled constructor until its Closed event, so CloseAll
        /// can reach each one.
        /// </summary>
        static List<AlertWindow> activeWindows = new List<AlertWindow>();

        /// <summary>
        /// See the later function overloads for more detailed comments
        /// </summary>
        public AlertWindow()
        {
            // Applies only the theme: this instance is neither counted in count nor added to
            // activeWindows.
            Theme auditTheme = new Theme(@"Audit", @"DevExpress.Garsator.Themes.Audit.v14.2", "Standard Themes", null, null);
            auditTheme.AssemblyName = @"DevExpress.Garsator.Themes.Audit.v14.2";
            ThemeManager.SetTheme(this, auditTheme);
        }

        /// <summary>
        ///     Constructor for an Alert Dialog Box
        /// </summary>
        /// <param name="title">The Title of the Dialog</param>
        /// <param name="message">The Message Body of the Dialog</param>
        public AlertWindow(string title, string message)
        {
            InitializeComponent();

            Theme auditTheme = new Theme(@"Audit", @"DevExpress.Garsator.Themes.Audit.v14.2", "Standard Themes", null, null);
            auditTheme.AssemblyName = @"DevExpress.Garsator.Themes.Audit.v14.2";
            ThemeManager.SetTheme(this, auditTheme);

            Title.Text = title;
            Message.Text = message;
            // Counted before Show, so Activated already includes this alert. The first alert gets
            // slot 1, directly above the taskbar.
            count++;

            fadeAnimation = FindResource("FadeAnimation") as Storyboard;
            // The storyboard targets this window by its x:Name, so finishing the fade closes this
            // alert.
            fadeAnimation.Completed += FadeAnimation_Completed;

            activeWindows.Add(this);
        }

        /// <summary>
        ///     Fade Animation has finished so close the window
        /// </summary>
        private void FadeAnimation_Completed(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        ///     Remove this alert from the alert count
        /// </summary>
        private void DXWindow_Closing(object sender, CancelEventArgs e)
        {
            // Frees a slot for alerts activated later. Alerts already on screen keep the Top they
            // animated to.
            count--;
        }

        /// <summary>
        ///     Once the window is created, move it to the bottom right of the screen
        ///     Then animate it and its consecutive windows to rise off the bottom of the screen
        /// </summary>
        private void DXWindow_Activated(object sender, EventArgs e)
        {
            var screen = new Rect(0, 0, SystemParameters.PrimaryScreenWidth, SystemParameters.PrimaryScreenHeight);
            // This is the full bounds minus the working area, e.g. 1080 - 1040 = 40. A taskbar
            // docked at the side gives 0. With Height 100 and count 2, targetY = 1080 - 200 - 40 =
            // 840.
            var taskBarHeight = SystemParameters.PrimaryScreenHeight -
                                SystemParameters.WorkArea.Height;
            //Move the window to the bottom right of the screen
            targetY = screen.Height - (count * Height) - taskBarHeight;
            Left = screen.Width - Width;
            // Starts just below the bottom edge so the rise begins out of sight.
            Top = screen.Height;

            //Animate the window to rise off the bottom of the screen
            var animation = new DoubleAnimation(screen.Height, targetY, new TimeSpan(0, 0, 3));
            // Order: a 3 s rise, then the fade waits 2 s and runs for 1 s, then
            // FadeAnimation_Completed closes the window. That is about 6 s in all.
            animation.Completed += animation_Completed;
            BeginAnimation(TopProperty, animation);
        }

        /// <summary>
        ///     The animation to rise off the screen has finished so now have it fade out
        /// </summary>
        private void animation_Completed(object sender, EventArgs e)
        {
            fadeAnimation.Begin();
        }

        /// <summary>
        ///     Notify that this alert window has closed
        /// </summary>
        private void Alert_Closed(object sender, EventArgs e)
        {
            activeWindows.Remove(this);
        }

        /// <summary>
        /// Close all alert windows
        /// </summary>
        public static void CloseAll()
        {
            // ToList takes a copy because Close raises Closed, which removes the alert from
            // activeWindows. Enumerating the live list would throw InvalidOperationException.
            foreach (AlertWindow alert in activeWindows.ToList())
            {
                alert.Close();
            }
        }

        /// <summary>
        ///     Show the Alert Dialog Box
        /// </summary>
        /// <param name="title">The Title of the Dialog</param>
        /// <param name="message">The Message Body of the Dialog</param>
        public static void Show(string title, string message)
        {
            // Invoke runs on the UI thread, so Show may be called from any thread. The caller
            // waits until the alert has been shown.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                var alert = new AlertWindow(title, message);

                alert.Show();
                // Hands keyboard focus back to the main window after the topmost alert appears.
                Application.Current.MainWindow.Focus();
            }));
        }
    }
}
