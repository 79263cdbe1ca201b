/*
 * Builds a tab-strip button that opens a flyout menu from its template when pressed.
 * OnApplyTemplate finds the button, image, border and flyout parts, attaches mouse handlers to the
 * button and pushes IdleImage and ButtonEnabled onto them; later changes reach the parts through
 * the change callbacks. The mouse handlers use the same lift, shrink and shadow effects as the
 * dropdown item control, but a press opens the flyout instead of raising an event. ButtonEnabled
 * disables the button part and shows a border while disabled, and MenuItems holds a separate
 * collection for each instance.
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
    public class DRADAVOTabDropDownV2 : Control
    {
        public static readonly DependencyProperty IdleImageProperty = DependencyProperty.Register("IdleImage", typeof(ImageSource), typeof(DRADAVOTabDropDownV2), new PropertyMetadata(ButtonIdleImagePropertyChanged));
        public static readonly DependencyProperty ButtonTextProperty = DependencyProperty.Register("ButtonText", typeof(string), typeof(DRADAVOTabDropDownV2));
        public static readonly DependencyProperty ButtonEnabledProperty = DependencyProperty.Register("ButtonEnabled", typeof(bool), typeof(DRADAVOTabDropDownV2), new PropertyMetadata(true, ButtonEnabledPropertyChanged));
        /// <summary>
        /// Registered without a default; each instance's own collection comes from the constructor.
        /// </summary>
        public static readonly DependencyProperty MenuItemsProperty = DependencyProperty.Register("MenuItems", typeof(Collection<object>), typeof(DRADAVOTabDropDownV2));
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

        private Button partTabButton { get; set; }
        private Image partTabImage { get; set; }
        private Border partDisabledBorder { get; set; }
        private ItemsControl partItemsControl { get; set; }
        /// <summary>
        /// The flyout part from the template; Button_MouseDown opens it by setting IsOpen.
        /// </summary>
        private DevExpress.Garsator.Editors.Flyout.FlyoutControl partFlyout { get; set; }
        public DRADAVOTabDropDownV2()
        {
            // A collection given as a default in property metadata would be one object shared by
            // every instance, so each control gets its own empty collection here.
            MenuItems = new Collection<object>();
        }
        static DRADAVOTabDropDownV2()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DRADAVOTabDropDownV2), new FrameworkPropertyMetadata(typeof(DRADAVOTabDropDownV2)));
        }
        public override void OnApplyTemplate()
        {
            // On a re-applied template the handlers are detached from the old button before the
            // new parts are fetched, so no button carries them twice.
            if (partTabButton != null)
            {
                partTabButton.MouseEnter -= Button_MouseEnter;
                partTabButton.MouseLeave -= Button_MouseLeave;
                partTabButton.PreviewMouseDown -= Button_MouseDown;
                partTabButton.PreviewMouseUp -= Button_MouseUp;
            }
            base.OnApplyTemplate();
            // A part that is missing or of another type comes back null; SetDisabledBorder checks
            // for a null border, while the button, image and flyout parts are used directly.
            partTabButton = GetTemplateChild("PART_Button") as Button;
            partTabImage = GetTemplateChild("PART_Image") as Image;
            partDisabledBorder = GetTemplateChild("PART_Border") as Border;
            partFlyout = GetTemplateChild("PART_Flyout") as DevExpress.Garsator.Editors.Flyout.FlyoutControl;
            partTabButton.MouseEnter += Button_MouseEnter;
            partTabButton.MouseLeave += Button_MouseLeave;
            partTabButton.PreviewMouseDown += Button_MouseDown;
            partTabButton.PreviewMouseUp += Button_MouseUp;
            partTabImage.Source = IdleImage;
            // The button itself is disabled here, and the border is set for both states, so a new
            // template starts from the current ButtonEnabled value.
            partTabButton.IsEnabled = ButtonEnabled;
            SetDisabledBorder(ButtonEnabled, this);
        }
        private static void ButtonIdleImagePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DRADAVOTabDropDownV2 dropdownButton = (DRADAVOTabDropDownV2)sender;
            if (dropdownButton.partTabImage == null) return;
            dropdownButton.partTabImage.Source = (ImageSource)e.NewValue;
        }
        public static void ButtonEnabledPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DRADAVOTabDropDownV2 control = (DRADAVOTabDropDownV2)sender;
            // A change before the template is applied is skipped here; OnApplyTemplate applies
            // the current value once the parts exist.
            if (control.partTabButton == null) return;
            control.partTabButton.IsEnabled = (bool)e.NewValue;
            SetDisabledBorder((bool)e.NewValue, control);
        }
        private void Button_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (ReturnIfDisabled()) return;
            TransformGroup transform = new TransformGroup();
            // Lifts the image 5 units and then scales it to 0.8 about its centre, so the pressed
            // image is smaller and sits slightly raised.
            ScaleTransform scaleTransform = new ScaleTransform(0.8, 0.8, partTabImage.ActualWidth / 2, partTabImage.ActualHeight / 2);
            TranslateTransform translateTransform = new TranslateTransform(0, -5);
            transform.Children.Add(translateTransform);
            transform.Children.Add(scaleTransform);
            partTabImage.RenderTransform = transform;
            // No ChangedButton test is made, so a press with any mouse button opens the flyout.
            partFlyout.IsOpen = true;
        }
        private void Button_MouseUp(object Sender, MouseButtonEventArgs e)
        {
            if (ReturnIfDisabled()) return;
            partTabImage.UseLayoutRounding = true;
            // Release brings back the hover look, shadow and 5-unit lift, while the pointer is
            // still over the button.
            partTabButton.Effect = new DropShadowEffect { Direction = 300, BlurRadius = 20, ShadowDepth = 5, Opacity = .50 };
            TransformGroup transform = new TransformGroup();
            TranslateTransform translateTransform = new TranslateTransform(0, -5);
            transform.Children.Add(translateTransform);
            partTabImage.RenderTransform = translateTransform;
        }
        private void Button_MouseEnter(object sender, MouseEventArgs e)
        {
            if (ReturnIfDisabled()) return;
            partTabImage.UseLayoutRounding = true;
            partTabButton.Effect = new DropShadowEffect { Direction = 300, BlurRadius = 20, ShadowDepth = 5, Opacity = .50 };
            TransformGroup transform = new TransformGroup();
            TranslateTransform translateTransform = new TranslateTransform(0, -5);
            transform.Children.Add(translateTransform);
            partTabImage.RenderTransform = translateTransform;
        }
        private void Button_MouseLeave(object sender, MouseEventArgs e)
        {
            if (ReturnIfDisabled()) return;
            // Leaving clears the shadow and moves the image back to a zero offset.
            partTabButton.Effect = null;
            TransformGroup transform = new TransformGroup();
            TranslateTransform translateTransform = new TranslateTransform(0, 0);
            transform.Children.Add(translateTransform);

            partTabImage.RenderTransform = translateTransform;
        }
        private static void SetDisabledBorder(bool enabbled, DRADAVOTabDropDownV2 sender)
        {
            // Returns without change when there is no border part, whether the template lacks one
            // or is not applied yet.
            if (sender.partDisabledBorder == null) return;
            if (enabbled) sender.partDisabledBorder.Visibility = Visibility.Collapsed;
            else sender.partDisabledBorder.Visibility = Visibility.Visible;
        }
        private bool ReturnIfDisabled()
        {
            // True means the mouse handlers do nothing; it reads the property rather than the
            // button part's IsEnabled.
            return !ButtonEnabled;
        }
    }
}
