/*
 * Implements a markup-based toggle button that flips its own Toggled state on a left-button press
 * and swaps among four images for on/off and hover. Toggled binds two-way by default, so a flip
 * made here flows back to a bound source. Every change, local or external, goes through
 * ButtonToggleStateChanged to UpdateAfterBoolFlip, which holds the new state's idle image for two
 * seconds. The mouse enter and leave handlers set isMouseOver and call UpdateToggleImage, as do
 * changes to any of the four image properties. ButtonEnabled switches the inner button and a
 * disabled-look border.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Threading.Tasks;

namespace CalvoMex.UI.Controls
{
    /// <summary>
    /// Interaction logic for DRADAVOToggleButton.xaml
    /// </summary>
    public partial class DRADAVOToggleButton : UserControl
    {
        public static readonly DependencyProperty ToggledProperty =
           DependencyProperty.Register("Toggled", // Name of the property used to call from XAML 
           typeof(bool), // Type the property represents
           typeof(DRADAVOToggleButton), // Parent type of the property. Meaning, a type which shoold ‘use’ this property.
           new FrameworkPropertyMetadata(
               false, // Passing the default value as false to the PropertyMetadata that this property is registered with.
               FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, // used to define the DependencyProperty as two-way bound by default.
               new PropertyChangedCallback(ButtonToggleStateChanged))); // Defines a method to call when the value for this dependency property has changed
        public bool Toggled
        {
            get { return (bool)GetValue(DRADAVOToggleButton.ToggledProperty); }
            set { SetValue(DRADAVOToggleButton.ToggledProperty, value); }
        }

        /// <summary>
        /// True while the pointer is over the button; it picks hover images over idle ones.
        /// </summary>
        private bool isMouseOver;
        /// <summary>
        /// Set during the two-second hold after a Toggled change, when UpdateToggleImage does
        /// nothing.
        /// </summary>
        private bool delayAfterClickActive;

        public DRADAVOToggleButton()
        {
            // The named elements ButtonImage, buttonItem and BtnDisabledBorder exist only after
            // InitializeComponent, so the first image update must follow it. The image properties
            // usually still hold their null defaults here, and each later assignment refreshes the
            // image through its change callback.
            InitializeComponent();
            
            UpdateToggleImage();
        }

        private void Button_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            isMouseOver = true;
            UpdateToggleImage();
        }
        private void Button_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            isMouseOver = false;
            UpdateToggleImage();
        }

        /// <summary>
        /// Flips on PreviewMouseDown of the left mouse button, before the inner button's own click
        /// handling. The ButtonEnabled check also covers presses that still reach the tunnel while
        /// disabled.
        /// </summary>
        private void Button_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (!ButtonEnabled || e.ChangedButton != System.Windows.Input.MouseButton.Left) return;
            // Because Toggled binds two-way by default, this flip also writes back to any bound
            // source, and the change callback starts the two-second idle-image hold.
            Toggled = !Toggled; 
        }

        /// <summary>
        /// Called only from ButtonToggleStateChanged, so it runs once per actual change of Toggled.
        /// Overlapping calls share the one flag, and the earliest delay to end turns hover images
        /// back on.
        /// </summary>
        private async void UpdateAfterBoolFlip()
        {
            if (Toggled) ButtonImage.Source = IdleOnImage;
            else ButtonImage.Source = IdleOffImage;

            delayAfterClickActive = true;
            await Task.Delay(2000);
            delayAfterClickActive = false;
           UpdateToggleImage();
        }
        /// <summary>
        /// Image changes that arrive during the hold are not shown until the hold ends and this
        /// runs again.
        /// </summary>
        private void UpdateToggleImage()
        {
            if (delayAfterClickActive) return;

            if (Toggled)
            {
                if (isMouseOver) ButtonImage.Source = HooverImageOn;
                else ButtonImage.Source = IdleOnImage;
            }
            else
            {
                if (isMouseOver) ButtonImage.Source = HooverImageOff;
                else ButtonImage.Source = IdleOffImage;
            }
        }
        // static property call backs
        public static void ButtonToggleStateChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DRADAVOToggleButton ctrl = (DRADAVOToggleButton)sender;
            // This also runs for changes pushed in by a binding, not only for clicks.
            ctrl.UpdateAfterBoolFlip();
        }
        public static readonly DependencyProperty ButtonEnabledProperty = DependencyProperty.Register("ButtonEnabled", typeof(bool), typeof(DRADAVOToggleButton),
            new PropertyMetadata(true, ButtonEnabledPropertyChanged));
        public bool ButtonEnabled
        {
            get { return (bool)GetValue(ButtonEnabledProperty); }
            set { SetValue(ButtonEnabledProperty, value); }
        }
        public static void ButtonEnabledPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DRADAVOToggleButton ctrl = (DRADAVOToggleButton)sender;
            ctrl.buttonItem.IsEnabled = (bool)e.NewValue;
            SetDisabledBorder((bool)e.NewValue, ctrl);
        }

        public static readonly DependencyProperty IdleOffImageProperty = DependencyProperty.Register("IdleOffImage", typeof(ImageSource), typeof(DRADAVOToggleButton), 
            new PropertyMetadata(IdleOffImagePropertyChanged));
        public ImageSource IdleOffImage
        {
            get { return (ImageSource)GetValue(IdleOffImageProperty); }
            set { SetValue(IdleOffImageProperty, value); }
        }
        public static void IdleOffImagePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DRADAVOToggleButton ctrl = (DRADAVOToggleButton)sender;
            ctrl.UpdateToggleImage();
        }
        public static readonly DependencyProperty IdleOnImageProperty = DependencyProperty.Register("IdleOnImage", typeof(ImageSource), typeof(DRADAVOToggleButton), 
            new PropertyMetadata(IdleOnImagePropertyChanged));
        public ImageSource IdleOnImage
        {
            get { return (ImageSource)GetValue(IdleOnImageProperty); }
            set { SetValue(IdleOnImageProperty, value); }
        }
        public static void IdleOnImagePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DRADAVOToggleButton ctrl = (DRADAVOToggleButton)sender;
            ctrl.UpdateToggleImage();
        }
        public static readonly DependencyProperty HooverImageOffProperty = DependencyProperty.Register("HooverImageOff", typeof(ImageSource), typeof(DRADAVOToggleButton), 
            new PropertyMetadata(HooverOffImagePropertyChanged));
        public ImageSource HooverImageOff
        {
            get { return (ImageSource)GetValue(HooverImageOffProperty); }
            set { SetValue(HooverImageOffProperty, value); }
        }
        public static void HooverOffImagePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DRADAVOToggleButton ctrl = (DRADAVOToggleButton)sender;
            ctrl.UpdateToggleImage();
        }
        public static readonly DependencyProperty HooverImageOnProperty = DependencyProperty.Register("HooverImageOn", typeof(ImageSource), typeof(DRADAVOToggleButton), 
            new PropertyMetadata(HooverOnImagePropertyChanged));
        public ImageSource HooverImageOn
        {
            get { return (ImageSource)GetValue(HooverImageOnProperty); }
            set { SetValue(HooverImageOnProperty, value); }
        }
        public static void HooverOnImagePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DRADAVOToggleButton ctrl = (DRADAVOToggleButton)sender;
            ctrl.UpdateToggleImage();
        }

        // Helpers
        private static void SetDisabledBorder(bool enabbled, DRADAVOToggleButton sender)
        {
            // Collapsed while enabled, visible while disabled; the named element must exist, so
            // this is only safe to reach after InitializeComponent.
            if (enabbled)  sender.BtnDisabledBorder.Visibility = Visibility.Collapsed;
            else sender.BtnDisabledBorder.Visibility = Visibility.Visible;
        }

    }
}
