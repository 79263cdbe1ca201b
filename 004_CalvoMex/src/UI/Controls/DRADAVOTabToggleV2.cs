/*
 * Provides a templated toggle tile whose image follows its on/off state and hovering, and which
 * reports presses as a bubbling Click routed event without changing its own state. OnApplyTemplate
 * fetches the button, image, text and border parts and wires the button's mouse events. Those
 * handlers update the shared isMouseOver flag and call UpdateToggleImage to pick among four
 * images. A change of Toggled first shows the idle image for the new state and holds it for two
 * seconds, during which delayAfterClickActive makes hover changes be ignored. ButtonEnabled drives
 * both the inner button's IsEnabled and a border that is shown only while disabled.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Threading.Tasks;

namespace CalvoMex.UI.Controls
{
    public class DRADAVOTabToggleV2 : Control
    {
        // Dependency
        public static readonly DependencyProperty IdleOffImageProperty;
        public static readonly DependencyProperty IdleOnImageProperty;
        public static readonly DependencyProperty HooverImageOffProperty;
        public static readonly DependencyProperty HooverImageOnProperty;
        public static readonly DependencyProperty ButtonTextProperty;
        public static readonly DependencyProperty ToggledProperty;
        public static readonly DependencyProperty ButtonEnabledProperty;
        /// <summary>
        /// Because Click bubbles, an ancestor can handle Click from several toggles with one
        /// handler.
        /// </summary>
        public static readonly RoutedEvent ClickEvent;

        public string ButtonText
        {
            get { return (string)GetValue(ButtonTextProperty); }
            set { SetValue(ButtonTextProperty, value); }
        }
        public ImageSource IdleOnImage
        {
            get { return (ImageSource)GetValue(IdleOnImageProperty); }
            set { SetValue(IdleOnImageProperty, value); }
        }
        public ImageSource IdleOffImage
        {
            get { return (ImageSource)GetValue(IdleOffImageProperty); }
            set { SetValue(IdleOffImageProperty, value); }
        }
        public ImageSource HooverImageOn
        {
            get { return (ImageSource)GetValue(HooverImageOnProperty); }
            set { SetValue(HooverImageOnProperty, value); }
        }
        public ImageSource HooverImageOff
        {
            get { return (ImageSource)GetValue(HooverImageOffProperty); }
            set { SetValue(HooverImageOffProperty, value); }
        }
        // Routed Event
        public event RoutedEventHandler Click
        {
            add { AddHandler(ClickEvent, value); }
            remove { RemoveHandler(ClickEvent, value); }
        }
        // other props
        public bool Toggled
        {
            get { return (bool)GetValue(ToggledProperty); }
            // Assigning through this wrapper runs UpdateAfterBoolFlip here, and also from
            // ToggledPropertyChanged when the value actually changes and the template is applied.
            // XAML and bindings call SetValue directly and reach only the callback.
            set { SetValue(ToggledProperty, value); UpdateAfterBoolFlip(); }
        }
        public bool ButtonEnabled
        {
            get { return (bool)GetValue(ButtonEnabledProperty); }
            set { SetValue(ButtonEnabledProperty, value); }
        }
        // Template child
        private Button partButton { get; set; }
        private Image partImage { get; set; }
        private TextBlock partText { get; set; }
        private Border partBorder { get; set; }
        // ****** state fields ******
        private bool isMouseOver;
        /// <summary>
        /// Set for the two seconds after a Toggled change. While it is set, UpdateToggleImage does
        /// nothing, so the idle image of the new state stays visible.
        /// </summary>
        private bool delayAfterClickActive;

        static DRADAVOTabToggleV2()
        {
            IdleOffImageProperty = DependencyProperty.Register("IdleOffImage", typeof(ImageSource), typeof(DRADAVOTabToggleV2),
                new PropertyMetadata(ButtonIdleImagePropertyChanged));
            IdleOnImageProperty = DependencyProperty.Register("IdleOnImage", typeof(ImageSource), typeof(DRADAVOTabToggleV2));
            HooverImageOffProperty = DependencyProperty.Register("HooverImageOff", typeof(ImageSource), typeof(DRADAVOTabToggleV2));
            HooverImageOnProperty = DependencyProperty.Register("HooverImageOn", typeof(ImageSource), typeof(DRADAVOTabToggleV2));
            ButtonTextProperty = DependencyProperty.Register("ButtonText", typeof(string), typeof(DRADAVOTabToggleV2));
            ToggledProperty = DependencyProperty.Register("Toggled", typeof(bool), typeof(DRADAVOTabToggleV2),
                new PropertyMetadata(ToggledPropertyChanged));
            ButtonEnabledProperty = DependencyProperty.Register("ButtonEnabled", typeof(bool), typeof(DRADAVOTabToggleV2),
                new PropertyMetadata(true, ButtonEnabledPropertyChanged));


            // event
            ClickEvent = EventManager.RegisterRoutedEvent("Click", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(DRADAVOTabToggleV2));

            DefaultStyleKeyProperty.OverrideMetadata(typeof(DRADAVOTabToggleV2), new FrameworkPropertyMetadata(typeof(DRADAVOTabToggleV2)));

        }


        
        public DRADAVOTabToggleV2()
        {
            // Template parts are not fetched yet, so partBorder is null and this returns without
            // effect; OnApplyTemplate applies the border state once the parts exist.
            SetDisabledBorder(true, this);
        }
        
        /// <summary>
        /// Shows the new off image directly, whatever Toggled and the hover state are. Before the
        /// template is applied there is no image to update, and OnApplyTemplate sets the first
        /// image itself.
        /// </summary>
        private static void ButtonIdleImagePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DRADAVOTabToggleV2 ctrl = (DRADAVOTabToggleV2)sender;
            if (ctrl.partImage == null) return;
            ctrl.partImage.Source = (ImageSource)e.NewValue;
        }
        public static void ToggledPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DRADAVOTabToggleV2 ctrl = (DRADAVOTabToggleV2)sender;
            // Before the template exists there are no parts to update; the image is set in
            // OnApplyTemplate and refreshed on the button's Loaded.
            if (ctrl.partButton == null) return;
            ctrl.UpdateAfterBoolFlip();
        }
        public static void ButtonEnabledPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DRADAVOTabToggleV2 ctrl = (DRADAVOTabToggleV2)sender;
            if (ctrl.partButton == null) return;
            ctrl.partButton.IsEnabled = (bool)e.NewValue;
            SetDisabledBorder((bool)e.NewValue, ctrl);
        }

        private void Button_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e) { }
        /// <summary>
        /// Click is raised from PreviewMouseUp on the inner button, only when the left button is
        /// released while the button is still pressed. It does not toggle Toggled itself; handlers
        /// decide the new state.
        /// </summary>
        private void buttonItem_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // IsPressed is read in the tunnelling PreviewMouseUp, before the button's own mouse-up
            // handling resets it. If the press began elsewhere, or the pointer left the button
            // before release, it is false and no Click is raised.
            if (e.ChangedButton != MouseButton.Left || !partButton.IsPressed) return;
            RaiseClickEvent();
        }
        private void Button_MouseEnter(object sender, MouseEventArgs e)
        {
            isMouseOver = true;
            UpdateToggleImage();
        }
        private void Button_MouseLeave(object sender, MouseEventArgs e)
        {
            isMouseOver = false;
            UpdateToggleImage();
        }

        /// <summary>
        /// Loaded fires after the template is applied, so the image now reflects the current
        /// Toggled and hover state rather than the HooverImageOff image set in OnApplyTemplate.
        /// </summary>
        private async void ButtonLoaded(object sender, EventArgs e)
        {
            UpdateToggleImage();
        }

        private async void UpdateAfterBoolFlip()
        {
            if (partImage == null) return;

            if (Toggled) partImage.Source = IdleOnImage;
            else partImage.Source = IdleOffImage;

            // The hold is not per call. If Toggled changes at 0 ms and again at 1500 ms, the first
            // delay ends at 2000 ms and clears the flag, so hover images return from then on
            // instead of at 3500 ms.
            delayAfterClickActive = true;
            await Task.Delay(2000);
            delayAfterClickActive = false;
            UpdateToggleImage();
        }
        private void UpdateToggleImage()
        {
            // Assumes partImage is set. Its callers are the inner button's handlers and
            // UpdateAfterBoolFlip after its null check, and all of these follow OnApplyTemplate.
            if (delayAfterClickActive) return;

            if (Toggled)
            {
                if (isMouseOver) partImage.Source = HooverImageOn;
                else partImage.Source = IdleOnImage;
            }
            else
            {
                if (isMouseOver) partImage.Source = HooverImageOff;
                else partImage.Source = IdleOffImage;
            }
        }
        private static void SetDisabledBorder(bool enabbled, DRADAVOTabToggleV2 sender)
        {
            // Returns quietly when no template has been applied yet.
            if (sender.partBorder == null) return; 
            // The border gives the disabled look: collapsed while enabled, visible while disabled.
            if (enabbled)
                sender.partBorder.Visibility = Visibility.Collapsed;
            else
                sender.partBorder.Visibility = Visibility.Visible;
        }
        #region template
        public override void OnApplyTemplate()
        {
            // Detaching from the old button first stops a re-applied template from leaving
            // handlers on a discarded part.
            if (partButton != null)
            {
                partButton.MouseEnter -= Button_MouseEnter;
                partButton.MouseLeave -= Button_MouseLeave;
                partButton.MouseDown -= Button_MouseDown;
                partButton.MouseEnter -= Button_MouseEnter;
                partButton.Loaded -= ButtonLoaded;
            }
            base.OnApplyTemplate();

            partBorder = (GetTemplateChild("PART_Border") as Border);
            partButton = (GetTemplateChild("PART_Button") as Button);
            partImage = (GetTemplateChild("PART_Image") as Image);
            partText = (GetTemplateChild("PART_Text") as TextBlock);
    
            // The handlers and the image assignment below assume the template contains PART_Button
            // and PART_Image.
            partButton.MouseEnter += Button_MouseEnter;
            partButton.MouseLeave += Button_MouseLeave;
            partButton.PreviewMouseDown += Button_MouseDown;
            partButton.PreviewMouseUp += buttonItem_MouseUp;
            partButton.Loaded += ButtonLoaded;
            // Copies the current ButtonEnabled onto the fresh parts, because the change callback,
            // if it ran at all, ran before they existed.
            partButton.IsEnabled = ButtonEnabled;
            SetDisabledBorder(ButtonEnabled, this);

            // Starts with the hover-off image; ButtonLoaded then replaces it with the image
            // matching the actual state.
            partImage.Source = HooverImageOff;
        }
        #endregion
        private void RaiseClickEvent()
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(DRADAVOTabToggleV2.ClickEvent);
            RaiseEvent(newEventArgs);
        }
    }
}
