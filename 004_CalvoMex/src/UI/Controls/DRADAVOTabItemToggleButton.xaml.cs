/*
 * Implements a two-state image button. Each left click raises Click, flips Toggled and shows one
 * of four images, picked by Toggled and by whether the mouse is over the button. Any change to
 * Toggled, from a click or from outside, sets the idle image for the new state. It also pauses
 * hover updates for 2000 ms through delayAfterClickActive. ButtonEnabled enables the inner
 * buttonItem and shows a disabled overlay while false.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace CalvoMex.UI.Controls
{
    public partial class DRADAVOTabItemToggleButton : UserControl
    {
        #region Dependency Properties

        /// <summary>
        /// Only the off idle image has a callback, and it sets ButtonImage.Source whatever Toggled
        /// is. The other three images take effect at the next UpdateToggleImage.
        /// </summary>
        public static readonly DependencyProperty IdleOffImageProperty = DependencyProperty.Register(
            "IdleOffImage", typeof(ImageSource), typeof(DRADAVOTabItemToggleButton),
            new PropertyMetadata(ButtonIdleImagePropertyChanged));

        public static readonly DependencyProperty IdleOnImageProperty = DependencyProperty.Register("IdleOnImage",
            typeof(ImageSource), typeof(DRADAVOTabItemToggleButton));

        public static readonly DependencyProperty HooverImageOffProperty = DependencyProperty.Register("HooverImageOff",
            typeof(ImageSource), typeof(DRADAVOTabItemToggleButton));

        public static readonly DependencyProperty HooverImageOnProperty = DependencyProperty.Register("HooverImageOn",
            typeof(ImageSource), typeof(DRADAVOTabItemToggleButton));

        public static readonly DependencyProperty ButtonTextProperty = DependencyProperty.Register(
            "ButtonText", typeof(string), typeof(DRADAVOTabItemToggleButton),
            new PropertyMetadata(ButtonTextPropertyChanged));

        public static readonly DependencyProperty ToggledProperty = DependencyProperty.Register(
            "Toggled", typeof(bool), typeof(DRADAVOTabItemToggleButton),
            new PropertyMetadata(ButtonToggleStateChanged));

        /// <summary>
        /// Defaults to true, and a default value never runs the callback, so the constructor hides
        /// the overlay itself.
        /// </summary>
        public static readonly DependencyProperty ButtonEnabledProperty = DependencyProperty.Register(
            "ButtonEnabled", typeof(bool), typeof(DRADAVOTabItemToggleButton),
            new PropertyMetadata(true, ButtonEnabledPropertyChanged)
        );

        #endregion

        public string ButtonText
        {
            get => (string)GetValue(ButtonTextProperty);
            set => SetValue(ButtonTextProperty, value);
        }

        public ImageSource IdleOnImage
        {
            get => (ImageSource)GetValue(IdleOnImageProperty);
            set => SetValue(IdleOnImageProperty, value);
        }

        public ImageSource IdleOffImage
        {
            get => (ImageSource)GetValue(IdleOffImageProperty);
            set => SetValue(IdleOffImageProperty, value);
        }

        public ImageSource HooverImageOn
        {
            get => (ImageSource)GetValue(HooverImageOnProperty);
            set => SetValue(HooverImageOnProperty, value);
        }

        public ImageSource HooverImageOff
        {
            get => (ImageSource)GetValue(HooverImageOffProperty);
            set => SetValue(HooverImageOffProperty, value);
        }

        #region Events

        public static readonly RoutedEvent ClickEvent =
            EventManager.RegisterRoutedEvent("Click", RoutingStrategy.Bubble,
                typeof(RoutedEventHandler), typeof(DRADAVOTabItemToggleButton));

        public event RoutedEventHandler Click;

        public bool Toggled
        {
            get => (bool)GetValue(ToggledProperty);
            set => SetValue(ToggledProperty, value);
        }

        public bool ButtonEnabled
        {
            get => (bool)GetValue(ButtonEnabledProperty);
            set => SetValue(ButtonEnabledProperty, value);
        }

        #endregion

        #region Constructor

        public DRADAVOTabItemToggleButton()
        {
            InitializeComponent();
            // Matches the overlay to the default ButtonEnabled of true once the named elements
            // exist.
            SetDisabledBorder(true, this);
        }

        #endregion

        #region Dependency Property Changed Events

        private static void ButtonIdleImagePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var bt = (DRADAVOTabItemToggleButton)sender;
            bt.ButtonImage.Source = (ImageSource)e.NewValue;
        }

        public static void ButtonTextPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var bt = (DRADAVOTabItemToggleButton)sender;
            bt.ButtonTextLabel.Text = (string)e.NewValue;
        }

        public static void ButtonToggleStateChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var bt = (DRADAVOTabItemToggleButton)sender;
            // Runs on every change of Toggled, including values set by bindings.
            bt.UpdateAfterBoolFlip();
        }

        public static void ButtonEnabledPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var yourButton = (DRADAVOTabItemToggleButton)sender;
            yourButton.buttonItem.IsEnabled = (bool)e.NewValue;
            SetDisabledBorder((bool)e.NewValue, yourButton);
        }

        #endregion

        private void Button_MouseDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void buttonItem_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Acts only for the left button, and only while buttonItem still reports it as
            // pressed. Click is raised before the flip, so handlers read the old Toggled value.
            if (e.ChangedButton != MouseButton.Left || !buttonItem.IsPressed) return;
            Click?.Invoke(this, new RoutedEventArgs(ClickEvent, this));
            // Setting Toggled fires ButtonToggleStateChanged, which starts the pause before its
            // first await. The UpdateToggleImage call right after therefore returns without
            // changing the image.
            Toggled = !Toggled; //// Flip The Toggle Bool
            UpdateToggleImage();
        }

        private void Button_MouseEnter(object sender, MouseEventArgs e)
        {
            // Hover tracking goes on during the pause, and the stored flag is used when the pause
            // ends.
            isMouseOver = true;
            UpdateToggleImage();
        }

        private void Button_MouseLeave(object sender, MouseEventArgs e)
        {
            isMouseOver = false;
            UpdateToggleImage();
        }

        /// <summary>
        /// Each flip starts its own wait. When flips overlap, the first wait to finish clears the
        /// flag for all of them.
        /// </summary>
        private async void UpdateAfterBoolFlip()
        {
            //// If The Toggle Is On
            if (Toggled) ButtonImage.Source = IdleOnImage;
            //// If The Toggle If Off
            else ButtonImage.Source = IdleOffImage;

            //// Disable Mouse Effects Shortly After The Click
            delayAfterClickActive = true;
            // Example: a click while hovering shows IdleOnImage for 2 s. After that,
            // UpdateToggleImage picks HooverImageOn if the mouse is still over the button.
            await Task.Delay(2000);
            delayAfterClickActive = false;

            UpdateToggleImage();
        }

        private void UpdateToggleImage()
        {
            // While paused, the image stays at the idle image set by UpdateAfterBoolFlip.
            if (delayAfterClickActive) return;

            //// If The Toggle Is On
            if (Toggled)
            {
                if (isMouseOver) ButtonImage.Source = HooverImageOn;
                else ButtonImage.Source = IdleOnImage;
            }
            //// If The Toggle Is Off
            else
            {
                if (isMouseOver) ButtonImage.Source = HooverImageOff;
                else ButtonImage.Source = IdleOffImage;
            }
        }

        /// <summary>
        /// Set only by the mouse enter and leave handlers.
        /// </summary>
        private bool isMouseOver;
        /// <summary>
        /// True from a change of Toggled until its 2000 ms wait ends.
        /// </summary>
        private bool delayAfterClickActive;

        /// <summary>
        /// Shows the overlay only while disabled. It is static and takes the control to act on, so
        /// the constructor and the static callback can both call it.
        /// </summary>
        private static void SetDisabledBorder(bool enabbled, DRADAVOTabItemToggleButton sender)
        {
            if (enabbled)
                sender.BtnDisabledBorder.Visibility = Visibility.Collapsed;
            else
                sender.BtnDisabledBorder.Visibility = Visibility.Visible;
        }
    }
}
