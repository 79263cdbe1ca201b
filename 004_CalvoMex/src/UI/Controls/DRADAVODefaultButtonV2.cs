/*
 * Implements a lookless templated image button whose visuals come from parts named in its control
 * template. OnApplyTemplate looks up four parts, wires mouse handlers to them and pushes the
 * current image and enabled state into them; before that, enabled-state changes reach no part.
 * Enabled state lives in ButtonEnabled, which a bound ICommand overwrites through
 * RefreshCanExecute whenever the command, its CanExecute result or the parameter changes. Mouse
 * handlers drive the press, hover and rest looks through render transforms and a drop shadow. The
 * release handler raises the routed Click event and then runs the command.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace CalvoMex.UI.Controls
{
    public class DRADAVODefaultButtonV2 : Control
    {

        #region Dependency Properties

        /// <summary>
        /// No change callback: the image reaches partImage only when OnApplyTemplate copies it, so
        /// this class does not push later changes itself.
        /// </summary>
        public static readonly DependencyProperty IdleImageProperty =
            DependencyProperty.Register("IdleImage", typeof(ImageSource), typeof(DRADAVODefaultButtonV2));

        public static readonly DependencyProperty ButtonTextProperty =
            DependencyProperty.Register("ButtonText", typeof(string), typeof(DRADAVODefaultButtonV2));

        /// <summary>
        /// Defaults to true, so a control with no command is enabled. The callback runs only when
        /// the value actually changes, for example from true to false.
        /// </summary>
        public static readonly DependencyProperty ButtonEnabledProperty =
            DependencyProperty.Register("ButtonEnabled", typeof(bool), typeof(DRADAVODefaultButtonV2), 
            new PropertyMetadata(true, ButtonEnabledPropertyChanged));

        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register(nameof(Command), typeof(ICommand), typeof(DRADAVODefaultButtonV2),
            new PropertyMetadata(OnCommandPropertyChanged));

        public static DependencyProperty CommandParameterProperty =
            DependencyProperty.Register(nameof(CommandParameter), typeof(object), typeof(DRADAVODefaultButtonV2),
            new PropertyMetadata(OnParameterChanged));

        public static DependencyProperty ButtonWidthProperty =
           DependencyProperty.Register(nameof(ButtonWidth), typeof(double), typeof(DRADAVODefaultButtonV2),
           new PropertyMetadata(140.0));

        public static DependencyProperty ButtonHeightProperty =
           DependencyProperty.Register(nameof(ButtonHeight), typeof(double), typeof(DRADAVODefaultButtonV2),
           new PropertyMetadata(120.0));

        public static DependencyProperty ImageWidthProperty =
            DependencyProperty.Register(nameof(ImageWidth), typeof(double), typeof(DRADAVODefaultButtonV2),
            new PropertyMetadata(120.0));

        public static DependencyProperty ImageHeightProperty =
            DependencyProperty.Register(nameof(ImageHeight), typeof(double), typeof(DRADAVODefaultButtonV2),
            new PropertyMetadata(100.0));

        /// <summary>
        /// Add and remove forward to the routed ClickEvent, so handlers attached in C# and in XAML
        /// share one handler list and all receive the bubbling event raised by RaiseClickEvent.
        /// </summary>
        public event RoutedEventHandler Click
        {
            add { AddHandler(ClickEvent, value); }
            remove { RemoveHandler(ClickEvent, value); }
        }

        public static readonly RoutedEvent ClickEvent =
            EventManager.RegisterRoutedEvent("Click", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(DRADAVODefaultButtonV2));

        #endregion Dependency Properties

        #region Properties

        public string ButtonText
        {
            get => (string)GetValue(ButtonTextProperty);
            set => SetValue(ButtonTextProperty, value);
        }

        public bool ButtonEnabled
        {
            get => (bool)GetValue(ButtonEnabledProperty);
            set => SetValue(ButtonEnabledProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        public ImageSource IdleImage
        {
            get => (ImageSource)GetValue(IdleImageProperty);
            set => SetValue(IdleImageProperty, value);
        }

        public double ButtonWidth
        {
            get => (double)GetValue(ButtonWidthProperty);
            set => SetValue(ButtonWidthProperty, value);
        }

        public double ButtonHeight
        {
            get => (double)GetValue(ButtonHeightProperty);
            set => SetValue(ButtonHeightProperty, value);
        }

        public double ImageWidth
        {
            get => (double)GetValue(ImageWidthProperty);
            set => SetValue(ImageWidthProperty, value);
        }

        public double ImageHeight
        {
            get => (double)GetValue(ImageHeightProperty);
            set => SetValue(ImageHeightProperty, value);
        }

        #endregion Properties

        #region Part Template Driver

        /// <summary>
        /// These part references stay null until OnApplyTemplate fills them. The mouse handlers and
        /// SetDisabledBorder use them without a null check.
        /// </summary>
        private Border partMouseBorder { get; set; }
        private Button partButton { get; set; }
        private Border partBorder { get; set; }
        private Image partImage { get; set; }

        #endregion Part Template Driver

        public override void OnApplyTemplate()
        {
            // Detach handlers from the parts of a previous template before the lookup below
            // replaces the cached references, so a reapplied template does not leave old parts
            // driving this control.
            if (partButton != null)
            {
                partButton.PreviewMouseDown -= Button_MouseDown;
                partButton.PreviewMouseUp -= Button_MouseUp;
            }

            if (partBorder != null)
            {
                partMouseBorder.MouseEnter -= Button_MouseEnter;
                partMouseBorder.MouseLeave -= Button_MouseLeave;
            }

            base.OnApplyTemplate();

            // The template must supply all four parts with exactly these names and types.
            // Otherwise the as casts yield null and the subscriptions below throw a
            // NullReferenceException.
            partButton = GetTemplateChild("PART_Button") as Button;
            partImage = GetTemplateChild("PART_Image") as Image;
            partBorder = GetTemplateChild("PART_Border") as Border;
            partMouseBorder = GetTemplateChild("Part_MouseDetectBorder") as Border;

            partMouseBorder.MouseEnter += Button_MouseEnter;
            partMouseBorder.MouseLeave += Button_MouseLeave;
            partButton.PreviewMouseDown += Button_MouseDown;
            partButton.PreviewMouseUp += Button_MouseUp;

            // Catch up on state set before the template existed, since
            // ButtonEnabledPropertyChanged returns early while partButton is null.
            partImage.Source = IdleImage;
            SetDisabledBorder(ButtonEnabled);
        }

        static DRADAVODefaultButtonV2()
        {
            // Points the default style key at this type, so WPF looks up the theme style, and with
            // it the template holding the named parts, for this class.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DRADAVODefaultButtonV2), new FrameworkPropertyMetadata(typeof(DRADAVODefaultButtonV2)));
        }

        #region Static Functions

        /// <summary>
        /// Property callback the executes when ButtonEnabledProperty is changed.
        /// </summary>
        /// <param name="sender">The UserControl Instance</param>
        /// <param name="e">Event Arguments</param>
        public static void ButtonEnabledPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            bool newValue = (bool)e.NewValue;
            DRADAVODefaultButtonV2 EZMI = (DRADAVODefaultButtonV2)sender;
            // Before the template is applied the value is only stored. OnApplyTemplate applies it
            // later.
            if (EZMI.partButton == null) return;
            EZMI.partButton.IsEnabled = newValue;
            EZMI.SetDisabledBorder(newValue);
        }

        /// <summary>
        /// Property callback the executes when CommandProperty is changed.
        /// </summary>
        /// <param name="sender">The UserControl Instance</param>
        /// <param name="e">Event Arguments</param>
        private static void OnCommandPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ICommand oldValue = (ICommand)e.OldValue;
            ICommand newValue = (ICommand)e.NewValue;

            DRADAVODefaultButtonV2 EZMI = (DRADAVODefaultButtonV2)sender;

            // Unsubscribe from the previous command so it no longer holds this control or toggles
            // its state, then subscribe to the new one.
            if (oldValue != null)
                oldValue.CanExecuteChanged -= EZMI.CanExecuteChanged;

            if (newValue != null)
                newValue.CanExecuteChanged += EZMI.CanExecuteChanged;

            // Sync ButtonEnabled with the new command at once instead of waiting for its first
            // CanExecuteChanged. A null command yields enabled.
            EZMI.RefreshCanExecute();
        }

        private void RefreshCanExecute()
        {
            // A null command gives true; otherwise the result is CanExecute with the current
            // parameter. This overwrites any value set directly on ButtonEnabled and, when the
            // value differs, runs ButtonEnabledPropertyChanged.
            ButtonEnabled = Command?.CanExecute(CommandParameter) ?? true;
        }

        /// <summary>
        /// Callback that executes the 'RefreshCanExecute' function when CanExecute is changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        public void CanExecuteChanged(object sender, EventArgs e)
        {
            // Runs synchronously on the raising thread. Because it sets a dependency property, the
            // command must raise CanExecuteChanged on this control's UI thread.
            RefreshCanExecute();
        }

        /// <summary>
        /// Callback that refreshes CanExecute when CommandParameter is changed.
        /// </summary>
        /// <param name="sender">The UserControl Instance</param>
        /// <param name="e">Event Arguments</param>
        private static void OnParameterChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DRADAVODefaultButtonV2 EZMI = (DRADAVODefaultButtonV2)sender;
            EZMI.RefreshCanExecute();
        }

        #endregion Static Functions

        #region Mouse Events

        /// <summary>
        /// Executes when mouse is held down on the button.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (ReturnIfDisabled()) return;

            TransformGroup ButtonTransformGroup = new TransformGroup();

            // The scale is centred on the whole control's actual size, not the button's. For a
            // 140x120 control the centre is (70, 60).
            ScaleTransform ResizeButton = new ScaleTransform(0.8, 0.8, ActualWidth / 2, ActualHeight / 2);

            TranslateTransform BounceButton = new TranslateTransform(0, -3);
            // The group applies the -3 translate first and then the 0.8 scale. The lift therefore
            // shrinks to -2.4 px while the button shrinks by a fifth.
            ButtonTransformGroup.Children.Add(BounceButton);

            ButtonTransformGroup.Children.Add(ResizeButton);

            partButton.RenderTransform = ButtonTransformGroup;
        }

        /// <summary>
        /// Executes when mouse is released within the button.
        /// </summary>
        /// <param name="Sender"></param>
        /// <param name="e"></param>
        private void Button_MouseUp(object Sender, MouseButtonEventArgs e)
        {
            // Releasing restores the hover look. The shadow returns, and the render transform
            // becomes the plain -3 lift, which drops the scale set on press.
            if (ReturnIfDisabled()) return;

            partImage.UseLayoutRounding = true;
            partImage.Effect = new DropShadowEffect()
            {
                Direction = 300,
                BlurRadius = 20,
                ShadowDepth = 5,
                Opacity = 0.5
            };

            TransformGroup ButtonTransformGroup = new TransformGroup();
            TranslateTransform BounceButton = new TranslateTransform(0, -3);

            ButtonTransformGroup.Children.Add(BounceButton);
            partButton.RenderTransform = BounceButton;
            // Click and the command fire on PreviewMouseUp, not on the Button's own Click, and only
            // when the left button is released while the Button is still pressed.
            if (e.ChangedButton != MouseButton.Left || !partButton.IsPressed) return;
            // The preview event runs before the Button handles the release, so IsPressed still
            // reflects a press that began on it. Listeners on Click run before the command.
            RaiseClickEvent();

            ICommand buttonCommand = Command;

            if (buttonCommand != null)
            {
                // CanExecute is checked again at release time, so a command that turned false
                // since the last refresh does not execute.
                if (buttonCommand.CanExecute(CommandParameter))
                    buttonCommand.Execute(CommandParameter);
            }
        }

        /// <summary>
        /// Executes when the mouse cursor enters the button. 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_MouseEnter(object sender, MouseEventArgs e)
        {
            // Enter and leave come from the mouse-detect border, not the button. While disabled,
            // every mouse handler returns early, so the last transform and shadow stay in place.
            if (ReturnIfDisabled()) return;

            partImage.UseLayoutRounding = true;
            partImage.Effect = new DropShadowEffect()
            {
                Direction = 300,
                BlurRadius = 20,
                ShadowDepth = 5,
                Opacity = 0.5
            };

            TransformGroup ButtonTransformGroup = new TransformGroup();
            TranslateTransform BounceButton = new TranslateTransform(0, -3);

            ButtonTransformGroup.Children.Add(BounceButton);
            partButton.RenderTransform = BounceButton;
        }

        /// <summary>
        /// Executes when the mouse cursor leaves the button. 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_MouseLeave(object sender, MouseEventArgs e)
        {
            if (ReturnIfDisabled()) return;
            // Removing the shadow and resetting to a zero translate returns the button to its
            // resting position.
            partImage.Effect = null;
            TransformGroup ButtonTransformGroup = new TransformGroup();
            TranslateTransform BounceButton = new TranslateTransform(0, 0);

            ButtonTransformGroup.Children.Add(BounceButton);
            partButton.RenderTransform = BounceButton;
        }

        #endregion Mouse Functions

        #region Button Backend Functionalities

        /// <summary>
        /// Sets the disabled button border when 'Button Enabled' dependency property is set to false
        /// </summary>
        /// <param name="enabled">Is Button Enabled?</param>
        private void SetDisabledBorder(bool enabled)
        {
            // When disabled, the button shows at 40 percent opacity with partBorder visible. When
            // enabled, it has full opacity and the border is collapsed.
            partButton.Opacity = enabled ? 1 : .4;
            partBorder.Visibility = enabled ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// Determines whether the button will be responsive.
        /// </summary>
        /// <returns>Evaluation of Button State.</returns>
        private bool ReturnIfDisabled()
        {
            // Reads ButtonEnabled, not partButton.IsEnabled, so the handlers follow the property
            // even before the template has pushed it into the button.
            return !ButtonEnabled;
        }

        #endregion Button Backend Functionalities

        /// <summary>
        /// Raise a Click event from this class.
        /// </summary>
        private void RaiseClickEvent()
        {
            // RaiseEvent sets the event source to this control, and the event bubbles up to its
            // ancestors.
            var newEventArgs = new RoutedEventArgs(DRADAVODefaultButtonV2.ClickEvent);
            RaiseEvent(newEventArgs);
        }
    }
}
