/*
 * Implements the dropdown tab button as a user control whose named elements are created from its
 * XAML by InitializeComponent. Property change callbacks write straight into those elements:
 * IdleImage to the image, ButtonText to the label, and ButtonEnabled to the button's IsEnabled and
 * the disabled border. The mouse handlers lift, shrink and shadow the image the same way as the
 * templated controls, and a press opens the flyout menu. Because the callbacks use named elements
 * directly, they depend on InitializeComponent having run before a value is set.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using WPFCommands = System.Windows.Input;

namespace CalvoMex.UI.Controls
{
    /// <summary>
    /// Interaction logic for DRADAVOTabItemDropDownButton.xaml
    /// </summary>
    public partial class DRADAVOTabItemDropDownButton : UserControl
    {
        public static readonly DependencyProperty IdleImageProperty = DependencyProperty.Register("IdleImage", typeof(ImageSource), typeof(DRADAVOTabItemDropDownButton), new PropertyMetadata(ButtonIdleImagePropertyChanged));
        public static readonly DependencyProperty ButtonTextProperty = DependencyProperty.Register("ButtonText", typeof(string), typeof(DRADAVOTabItemDropDownButton), new PropertyMetadata(ButtonTextPropertyChanged));
        /// <summary>
        /// No default value is given, so ButtonEnabled starts false until the constructor sets it.
        /// </summary>
        public static readonly DependencyProperty ButtonEnabledProperty = DependencyProperty.Register("ButtonEnabled", typeof(bool), typeof(DRADAVOTabItemDropDownButton), new PropertyMetadata(ButtonEnabledPropertyChanged));
        public static readonly DependencyProperty MenuItemsProperty = DependencyProperty.Register("MenuItems", typeof(Collection<object>), typeof(DRADAVOTabItemDropDownButton));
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
        public Collection<object> MenuItems
        {
            get { return (Collection<object>)GetValue(MenuItemsProperty); }
            set { SetValue(MenuItemsProperty, value); }
        }
        public DRADAVOTabItemDropDownButton()
        {
            // Assigned before InitializeComponent so the collection already exists while the XAML
            // content is built, and each instance gets its own.
            MenuItems = new Collection<object>();
            InitializeComponent();
            // Placed after InitializeComponent because the callback writes to ButtonItem and
            // BtnDisabledBorder; the change from the default false to true fires it, enabling the
            // button and collapsing the border.
            ButtonEnabled = true;
        }
        private static void ButtonIdleImagePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DRADAVOTabItemDropDownButton dropdownButton = (DRADAVOTabItemDropDownButton)sender;
            // ButtonImage is used directly, which holds for any value set once the constructor has
            // finished.
            dropdownButton.ButtonImage.Source = (ImageSource)e.NewValue;
        }
        public static void ButtonEnabledPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DRADAVOTabItemDropDownButton dropdownButton = (DRADAVOTabItemDropDownButton)sender;
            dropdownButton.ButtonItem.IsEnabled = (bool)e.NewValue;
            SetDisabledBorder((bool)e.NewValue, dropdownButton);
        }
        public static void ButtonTextPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DRADAVOTabItemDropDownButton dropdownButton = (DRADAVOTabItemDropDownButton)sender;
            // The label gets its text here, copied from each new ButtonText value.
            dropdownButton.ButtonTextLabel.Text = (string)e.NewValue;
        }

        private void Button_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Every mouse handler returns at once while ButtonEnabled is false, leaving the image
            // and shadow as they are.
            if (ReturnIfDisabled()) return;
            TransformGroup transform = new TransformGroup();
            // Pivot is the image centre: for a 40 by 20 image it is (20,10), so the image shrinks
            // to 32 by 16 around that point after a 5-unit lift.
            ScaleTransform scaleTransform = new ScaleTransform(0.8, 0.8, ButtonImage.ActualWidth / 2, ButtonImage.ActualHeight / 2);
            TranslateTransform translateTransform = new TranslateTransform(0, -5);
            transform.Children.Add(translateTransform);
            transform.Children.Add(scaleTransform);
            ButtonImage.RenderTransform = transform;
            // Any mouse button opens the flyout, since the changed button is not checked.
            FlyoutMenu.IsOpen = true;
        }
        private void Button_MouseUp(object Sender, MouseButtonEventArgs e)
        {
            if (ReturnIfDisabled()) return;
            ButtonImage.UseLayoutRounding = true;
            // Release restores the hover shadow and 5-unit lift while the pointer stays over the
            // button.
            ButtonItem.Effect = new DropShadowEffect { Direction = 300, BlurRadius = 20, ShadowDepth = 5, Opacity = .50 };
            TransformGroup transform = new TransformGroup();
            TranslateTransform translateTransform = new TranslateTransform(0, -5);
            transform.Children.Add(translateTransform);
            ButtonImage.RenderTransform = translateTransform;
        }
        private void Button_MouseEnter(object sender, MouseEventArgs e)
        {
            if (ReturnIfDisabled()) return;
            ButtonImage.UseLayoutRounding = true;
            ButtonItem.Effect = new DropShadowEffect { Direction = 300, BlurRadius = 20, ShadowDepth = 5, Opacity = .50 };
            TransformGroup transform = new TransformGroup();
            TranslateTransform translateTransform = new TranslateTransform(0, -5);
            transform.Children.Add(translateTransform);
            ButtonImage.RenderTransform = translateTransform;
        }
        private void Button_MouseLeave(object sender, MouseEventArgs e)
        {
            if (ReturnIfDisabled()) return;
            // Clearing the effect and a zero offset return to the resting look.
            ButtonItem.Effect = null;
            TransformGroup transform = new TransformGroup();
            TranslateTransform translateTransform = new TranslateTransform(0, 0);
            transform.Children.Add(translateTransform);

            ButtonImage.RenderTransform = translateTransform;
        }
        private static void SetDisabledBorder(bool enabbled, DRADAVOTabItemDropDownButton sender)
        {
            // Collapsed when enabled and Visible when disabled, so the border shows only while the
            // button is disabled.
            if (enabbled) sender.BtnDisabledBorder.Visibility = Visibility.Collapsed;
            else sender.BtnDisabledBorder.Visibility = Visibility.Visible;
        }
        private bool ReturnIfDisabled()
        {
            // Returns true when the button is disabled, which the mouse handlers use to skip their
            // work.
            return !ButtonEnabled;
        }
    }
}
