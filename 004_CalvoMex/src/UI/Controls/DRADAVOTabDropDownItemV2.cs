/*
 * Builds a tab-strip item whose image reacts to the mouse and which raises a bubbling Click routed
 * event. The visual tree comes from the control's theme style. OnApplyTemplate looks up the named
 * button, image and border parts, attaches the mouse handlers to the button and copies the current
 * property values onto the parts. The handlers then swap render transforms and a drop shadow on
 * those parts: hover lifts the image, a press shrinks it and a left press raises Click, release
 * returns to the lifted look, and leaving resets it. ButtonEnabled gates the four handlers and
 * drives the image's IsEnabled and a border's visibility.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;

namespace CalvoMex.UI.Controls
{
    public class DRADAVOTabDropDownItemV2 : Control
    {
        /// <summary>
        /// Registered with a change callback so a new image reaches the template's image part once
        /// the template is applied.
        /// </summary>
        public static readonly DependencyProperty IdleImageProperty = DependencyProperty.Register("IdleImage", typeof(ImageSource), typeof(DRADAVOTabDropDownItemV2), new PropertyMetadata(ButtonIdleImagePropertyChanged));
        public static readonly DependencyProperty ButtonTextProperty = DependencyProperty.Register("ButtonText", typeof(string), typeof(DRADAVOTabDropDownItemV2));
        /// <summary>
        /// Defaults to true, so the control starts enabled and the disabled border is left alone
        /// until the value turns false.
        /// </summary>
        public static readonly DependencyProperty ButtonEnabledProperty = DependencyProperty.Register("ButtonEnabled", typeof(bool), typeof(DRADAVOTabDropDownItemV2), new PropertyMetadata(true, ButtonEnabledPropertyChanged));
        /// <summary>
        /// Bubble routing lets an ancestor handle Click from many of these items through one
        /// handler.
        /// </summary>
        public static readonly RoutedEvent ClickEvent = EventManager.RegisterRoutedEvent("Click", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(DRADAVOTabDropDownItemV2));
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

        /// <summary>
        /// Template parts, set by OnApplyTemplate; they stay null until the template is applied,
        /// which the property callbacks check for.
        /// </summary>
        private Button partTabButton { get; set; }
        private Image partTabImage { get; set; }
        private Border partDisabledBorder { get; set; }
        public event RoutedEventHandler Click
        {
            add { AddHandler(ClickEvent, value); }
            remove { RemoveHandler(ClickEvent, value); }
        }
        /// <summary>
        /// Makes the control look up its default style keyed by this type, which is where the parts
        /// named in OnApplyTemplate come from.
        /// </summary>
        static DRADAVOTabDropDownItemV2()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DRADAVOTabDropDownItemV2), new FrameworkPropertyMetadata(typeof(DRADAVOTabDropDownItemV2)));
        }
        public override void OnApplyTemplate()
        {
            // When the template is applied again, the handlers come off the old button first so it
            // no longer drives this control and no handler is attached twice.
            if (partTabButton != null)
            {
                partTabButton.MouseEnter -= Button_MouseEnter;
                partTabButton.MouseLeave -= Button_MouseLeave;
                partTabButton.PreviewMouseDown -= Button_MouseDown;
                partTabButton.PreviewMouseUp -= Button_MouseUp;
            }
            base.OnApplyTemplate();
            // The as-casts give null for a missing or mistyped part, and the lines below use the
            // button and image parts directly, so the template has to supply them.
            partTabButton = GetTemplateChild("PART_Button") as Button;
            partTabImage = GetTemplateChild("PART_Image") as Image;
            partDisabledBorder = GetTemplateChild("PART_Border") as Border;
            partTabButton.MouseEnter += Button_MouseEnter;
            partTabButton.MouseLeave += Button_MouseLeave;
            partTabButton.PreviewMouseDown += Button_MouseDown;
            partTabButton.PreviewMouseUp += Button_MouseUp;
            // Copies an IdleImage and a ButtonEnabled set before the template existed.
            partTabImage.Source = IdleImage;
            partTabImage.IsEnabled = ButtonEnabled;
            // Only the disabled case is applied here; when enabled the border keeps whatever
            // visibility the template gives it.
            if (!ButtonEnabled) SetDisabledBorder(false, this);
        }

        private void Button_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Each mouse handler starts with this check, so a disabled item keeps its current
            // transform and shadow.
            if (ReturnIfDisabled()) return;
            TransformGroup transform = new TransformGroup();
            // Lift first, then scale by 0.8 about the image centre: for a 32 by 32 image the
            // centre (16,16) is lifted to (16,11), and scaling about (16,16) puts it at (16,12),
            // so the shrunken image sits 4 units high.
            ScaleTransform scaleTransform = new ScaleTransform(0.8, 0.8, partTabImage.ActualWidth / 2, partTabImage.ActualHeight / 2);
            TranslateTransform translateTransform = new TranslateTransform(0, -5);
            transform.Children.Add(translateTransform);
            transform.Children.Add(scaleTransform);
            partTabImage.RenderTransform = transform;
            // Click fires on a left-button press, before release, so handlers run while the
            // shrink is showing.
            if (e.ChangedButton == MouseButton.Left) RaiseClickEvent();
        }
        private void Button_MouseUp(object Sender, MouseButtonEventArgs e)
        {
            if (ReturnIfDisabled()) return;
            partTabImage.UseLayoutRounding = true;
            // Release restores the hover look, shadow plus a 5-unit lift, since the pointer is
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
            // Clearing the effect and a zero offset return the button and image to their resting
            // look.
            partTabButton.Effect = null;
            TransformGroup transform = new TransformGroup();
            TranslateTransform translateTransform = new TranslateTransform(0, 0);
            transform.Children.Add(translateTransform);

            partTabImage.RenderTransform = translateTransform;
        }
        private static void SetDisabledBorder(bool enabbled, DRADAVOTabDropDownItemV2 sender)
        {
            // Collapsed when enabled and Visible when disabled, so the border shows only while the
            // item cannot be used.
            if (enabbled) sender.partDisabledBorder.Visibility = Visibility.Collapsed;
            else sender.partDisabledBorder.Visibility = Visibility.Visible;
        }
        private bool ReturnIfDisabled()
        {
            return !ButtonEnabled;
        }
        private static void ButtonIdleImagePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DRADAVOTabDropDownItemV2 dropdownButton = (DRADAVOTabDropDownItemV2)sender;
            // Before the template is applied there is no image part to update.
            if (dropdownButton.partTabImage == null) return;
            dropdownButton.partTabImage.Source = (ImageSource)e.NewValue;
        }
        public static void ButtonEnabledPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DRADAVOTabDropDownItemV2 dropdownButton = (DRADAVOTabDropDownItemV2)sender;
            if (dropdownButton.partTabImage == null) return;
            // IsEnabled goes to the image, not the button, so the button still gets mouse input
            // and the ButtonEnabled check in each handler does the gating.
            dropdownButton.partTabImage.IsEnabled = (bool)e.NewValue;
            SetDisabledBorder((bool)e.NewValue, dropdownButton);
        }
        void RaiseClickEvent()
        {
            // RaiseEvent fills in this control as the source, so a handler higher up can tell
            // which item was pressed.
            RoutedEventArgs clickEventArgs = new RoutedEventArgs(DRADAVOTabDropDownItemV2.ClickEvent);
            this.RaiseEvent(clickEventArgs);
        }
    }
}
