/*
 * Image-and-text menu item whose dependency properties push their values straight into named XAML
 * elements through change callbacks: IdleImage into ButtonImage, ButtonText into ButtonTextLabel,
 * and ButtonEnabled into ButtonItem.IsEnabled and the disabled overlay. The mouse handlers give
 * visual feedback by replacing ButtonImage.RenderTransform and ButtonItem.Effect. Hovering lifts
 * the image and adds a shadow, pressing shrinks it and raises Click, releasing restores the hover
 * look, and leaving clears both. Each mouse handler first checks ReturnIfDisabled, so a disabled
 * item shows no feedback and raises no Click.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;


namespace CalvoMex.UI.Controls
{
    /// <summary>
    /// Interaction logic for DRADAVODropDownItem.xaml
    /// </summary>
    public partial class DRADAVODropDownItem : UserControl
    {
        public string ButtonText
        {
            get { return (string)GetValue(ButtonTextProperty); }
            set { SetValue(ButtonTextProperty, value); }
        }

        public bool ButtonEnabled
        {
            get { return (bool)GetValue(ButtonEnabledProperty); }
            set { SetValue(ButtonEnabledProperty, value); }
        }
        public ImageSource IdleImage
        {
            get { return (ImageSource)GetValue(IdleImageProperty); }
            set { SetValue(IdleImageProperty, value); }
        }
        public static readonly DependencyProperty IdleImageProperty = DependencyProperty.Register("IdleImage", typeof(ImageSource), typeof(DRADAVODropDownItem), new PropertyMetadata(ButtonIdleImagePropertyChanged));

        public static readonly DependencyProperty ButtonTextProperty =
            DependencyProperty.Register("ButtonText", typeof(string), typeof(DRADAVODropDownItem), new PropertyMetadata
                (ButtonTextPropertyChanged));

        /// <summary>
        /// The default is false, the default for bool, and the constructor changes it to true.
        /// </summary>
        public static readonly DependencyProperty ButtonEnabledProperty =
           DependencyProperty.Register("ButtonEnabled", typeof(bool), typeof(DRADAVODropDownItem), new PropertyMetadata
               (ButtonEnabledPropertyChanged));

        public static readonly RoutedEvent ClickEvent =
         EventManager.RegisterRoutedEvent("Click", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(DRADAVODropDownItem));

        /// <summary>
        /// ClickEvent above only supplies the RoutedEvent identity placed in the event args.
        /// </summary>
        public event RoutedEventHandler Click;
        public DRADAVODropDownItem()
        {
            InitializeComponent();
            // The change from the false default to true is what first runs
            // ButtonEnabledPropertyChanged, enabling ButtonItem and hiding BtnDisabledBorder.
            // Without this line the item would start disabled and every mouse handler would return
            // early.
            ButtonEnabled = true;
        }

        private static void ButtonIdleImagePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DRADAVODropDownItem localSelf = (DRADAVODropDownItem)sender;
            // A null value clears the image.
            localSelf.ButtonImage.Source = (ImageSource)e.NewValue;
        }

        public static void ButtonEnabledPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DRADAVODropDownItem localSelf = (DRADAVODropDownItem)sender;
            localSelf.ButtonItem.IsEnabled = (bool)e.NewValue;
            // The overlay follows the same flag, so IsEnabled and the border are updated together
            // on every change.
            SetDisabledBorder((bool)e.NewValue, localSelf);
        }

        public static void ButtonTextPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DRADAVODropDownItem localSelf = (DRADAVODropDownItem)sender;
            localSelf.ButtonTextLabel.Text = (string)e.NewValue;
        }

        /// <summary>
        /// Hooked to PreviewMouseDown, which tunnels, so it still runs even though Button handles
        /// the bubbling press. Only the left button clicks.
        /// </summary>
        private void Button_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (ReturnIfDisabled()) return;

            TransformGroup transformGroup = new TransformGroup();
            // Scales to 0.8 about the image's centre, computed from its current rendered size.
            // Children apply in order, translate then scale. For a 40×40 image the centre moves
            // from (20,20) to (20,15), then to (20, 20+0.8·(15-20)) = (20,16), so the image
            // shrinks by a fifth and the lift becomes 4 pixels.
            ScaleTransform scaleTransform = new ScaleTransform(0.8, 0.8, ButtonImage.ActualWidth / 2, ButtonImage.ActualHeight / 2);
            TranslateTransform translateTransform = new TranslateTransform(0, -5);
            transformGroup.Children.Add(translateTransform);
            transformGroup.Children.Add(scaleTransform);

            ButtonImage.RenderTransform = transformGroup;

            // Raised on a left-button press, not release, and only to handlers of the CLR Click
            // event; it is not routed up the tree.
            if (e.ChangedButton == MouseButton.Left) Click?.Invoke(this, new RoutedEventArgs(ClickEvent, this));

        }

        private void Button_MouseUp(object Sender, MouseButtonEventArgs e)
        {
            if (ReturnIfDisabled()) return;

            // Restores the hover look, because the pointer is still over the item after a release:
            // the same shadow and 5-pixel lift as Button_MouseEnter, without the press scale,
            // since RenderTransform is replaced whole.
            ButtonImage.UseLayoutRounding = true;
            ButtonItem.Effect = new DropShadowEffect()
            {
                Direction = 300,
                BlurRadius = 20,
                ShadowDepth = 5,
                Opacity = 0.5
            };

            TransformGroup transformGroup = new TransformGroup();
            TranslateTransform translateTransform = new TranslateTransform(0, -5);
            transformGroup.Children.Add(translateTransform);

            ButtonImage.RenderTransform = translateTransform;
        }

        private void Button_MouseEnter(object sender, MouseEventArgs e)
        {
            if (ReturnIfDisabled()) return;
            ButtonImage.UseLayoutRounding = true;
            // WPF measures Direction counterclockwise from the right, so 300 degrees casts the
            // shadow down and to the right, 5 pixels deep, blurred over 20 pixels at half opacity.
            ButtonItem.Effect = new DropShadowEffect()
            {
                Direction = 300,
                BlurRadius = 20,
                ShadowDepth = 5,
                Opacity = 0.5
            };

            TransformGroup transformGroup = new TransformGroup();
            TranslateTransform translateTransform = new TranslateTransform(0, -5);
            transformGroup.Children.Add(translateTransform);

            ButtonImage.RenderTransform = translateTransform;
        }

        private void Button_MouseLeave(object sender, MouseEventArgs e)
        {
            if (ReturnIfDisabled()) return;
            // Clearing the effect and resetting the offset to zero returns the item to its idle
            // look. This also drops the press scale if the pointer leaves while the button is
            // held.
            ButtonItem.Effect = null;

            TransformGroup transformGroup = new TransformGroup();
            TranslateTransform translateTransform = new TranslateTransform(0, 0);
            transformGroup.Children.Add(translateTransform);

            ButtonImage.RenderTransform = translateTransform;
        }

        private static void SetDisabledBorder(bool enabbled, DRADAVODropDownItem sender)
        {
            // Hidden rather than Collapsed keeps the overlay's layout space while it is not shown.
            if (enabbled)
                sender.BtnDisabledBorder.Visibility = Visibility.Hidden;
            else
                sender.BtnDisabledBorder.Visibility = Visibility.Visible;
        }

        private bool ReturnIfDisabled()
        {
            // True means the item is disabled and the caller should skip its visual change.
            return ButtonEnabled == false;
        }
    }
}
