/*
 * A modal message box built as a WPF window, taking the same kinds of arguments as
 * MessageBox.Show: a message, a caption, a button set and an icon. Show creates the window, and
 * the constructor stores the arguments and applies them to the XAML elements through SetupWindow,
 * SetupButtons and SetupImages. ShowDialog blocks until the window closes. Show then returns the
 * Result that a button click handler stored just before closing the window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace CalvoMex.UI.Windows
{
    public partial class DRADAVODialogView
    {
        #region Properties

        string Message { get; set; }
        string Label { get; set; }
        MessageBoxButton Buttons { get; set; }
        MessageBoxImage Image { get; set; }
        /// <summary>
        /// Starts as MessageBoxResult.None, the enum's zero value. It stays None if the window
        /// closes by any route other than the four button handlers.
        /// </summary>
        MessageBoxResult Result { get; set; }

        #endregion

        public static MessageBoxResult Show(string message, string label = "", MessageBoxButton buttons = MessageBoxButton.OK, MessageBoxImage image = MessageBoxImage.None)
        {
            DRADAVODialogView dialog = new DRADAVODialogView(message, label, buttons, image);
            // Blocks the caller until the dialog closes, and the click handlers set Result before
            // calling Close, so the returned value is ready here.
            dialog.ShowDialog();
            return dialog.Result;
        }

        public DRADAVODialogView(string message, string label, MessageBoxButton buttons = MessageBoxButton.OK, MessageBoxImage image = MessageBoxImage.None)
        {
            // Must run before SetupWindow, because it creates the named elements that setup writes
            // to, such as messageTextBlock, okButton and iconImage.
            InitializeComponent();

            Message = message;
            Label = label;
            Buttons = buttons;
            Image = image;

            SetupWindow();
        }

        private void SetupWindow()
        {
            // Label becomes the window caption; with Show's default it is an empty string.
            this.Title = Label;
            this.messageTextBlock.Text = Message;
            SetupButtons();
            SetupImages();
        }
        void SetupButtons()
        {
            // Each case sets all four buttons, so the visible set is exact. A value outside the
            // four named ones matches no case and leaves the visibilities as the XAML defines
            // them.
            switch (Buttons)
            {
                case MessageBoxButton.OK:
                    okButton.Visibility = Visibility.Visible;
                    cancelButton.Visibility = Visibility.Collapsed;
                    yesButton.Visibility = Visibility.Collapsed;
                    noButton.Visibility = Visibility.Collapsed;
                    break;
                case MessageBoxButton.OKCancel:
                    okButton.Visibility = Visibility.Visible;
                    cancelButton.Visibility = Visibility.Visible;
                    yesButton.Visibility = Visibility.Collapsed;
                    noButton.Visibility = Visibility.Collapsed;
                    break;
                case MessageBoxButton.YesNo:
                    okButton.Visibility = Visibility.Collapsed;
                    cancelButton.Visibility = Visibility.Collapsed;
                    yesButton.Visibility = Visibility.Visible;
                    noButton.Visibility = Visibility.Visible;
                    break;
                case MessageBoxButton.YesNoCancel:
                    okButton.Visibility = Visibility.Collapsed;
                    cancelButton.Visibility = Visibility.Visible;
                    yesButton.Visibility = Visibility.Visible;
                    noButton.Visibility = Visibility.Visible;
                    break;
            }
        }
        void SetupImages()
        {
            // Several MessageBoxImage names share values: Error and Stop equal Hand, Information
            // equals Asterisk, and Warning equals Exclamation. For example, passing
            // MessageBoxImage.Error selects the error icon.
            switch (Image)
            {
                // None and unlisted values leave iconImage.Source as the XAML defines it.
                case MessageBoxImage.None:
                    {
                        break;
                    }
                case MessageBoxImage.Hand:
                    {
                        // A pack URI naming an image resource compiled into the CalvoMex assembly.
                        this.iconImage.Source = new BitmapImage(new Uri("pack://application:,,,/CalvoMex;component/Resources/MessageBoxImages/Icon_Error.png"));
                        break;
                    }
                case MessageBoxImage.Asterisk:
                    {
                        this.iconImage.Source = new BitmapImage(new Uri("pack://application:,,,/CalvoMex;component/Resources/MessageBoxImages/Icon_Asterisk.png"));
                        break;
                    }
                case MessageBoxImage.Exclamation:
                    {
                        this.iconImage.Source = new BitmapImage(new Uri("pack://application:,,,/CalvoMex;component/Resources/MessageBoxImages/Icon_Warning.png"));
                        break;
                    }
                case MessageBoxImage.Question:
                    {
                        this.iconImage.Source = new BitmapImage(new Uri("pack://application:,,,/CalvoMex;component/Resources/MessageBoxImages/Icon_Question.png"));
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }


        private async void Ok_clicked(object sender, RoutedEventArgs e)
        {
            // Result must be set before Close, since Show reads it once ShowDialog returns.
            this.Result = MessageBoxResult.OK;
            this.Close();
        }

        private async void noButton_Click(object sender, RoutedEventArgs e)
        {
            this.Result = MessageBoxResult.No;
            this.Close();
        }

        private async void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.Result = MessageBoxResult.Cancel;
            this.Close();
        }

        private async void yesButton_Click(object sender, RoutedEventArgs e)
        {
            this.Result = MessageBoxResult.Yes;
            this.Close();
        }
    }
}
