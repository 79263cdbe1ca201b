/*
 * Implements an image-and-label tab button whose enabled state follows a bound ICommand. Setting
 * Command subscribes to its CanExecuteChanged. Changes to the command, the parameter, visibility
 * or focusability all go through RefreshCanExecute into ButtonEnabled. The ButtonEnabled callback
 * enables the inner TabButton and shows or hides the disabled overlay. The mouse handlers animate
 * ButtonImage with render transforms and a drop shadow, and a left press raises Click and then
 * runs the command. Every mouse handler first checks ButtonEnabled, so a disabled button shows no
 * effects and runs nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace CalvoMex.UI.Controls
{
    public partial class DRADAVOTabItemButton : UserControl
    {
        #region Dependency Properties
        /// <summary>
        /// Each change is copied straight into ButtonImage.Source; the image is not swapped on
        /// hover or press.
        /// </summary>
        public static readonly DependencyProperty IdleImageProperty = DependencyProperty.Register("IdleImage",
            typeof(ImageSource), typeof(DRADAVOTabItemButton), new PropertyMetadata(ButtonIdleImagePropertyChanged));

        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(
            nameof(Command), typeof(ICommand), typeof(DRADAVOTabItemButton),
            new PropertyMetadata(OnCommandPropertyChanged));

        /// <summary>
        /// A new parameter re-queries CanExecute, since a command may answer differently for each
        /// parameter.
        /// </summary>
        public static DependencyProperty CommandParameterProperty = DependencyProperty.Register(
            nameof(CommandParameter), typeof(object), typeof(DRADAVOTabItemButton),
            new PropertyMetadata(OnParameterChanged));

        /// <summary>
        /// Defaults to false until the constructor sets it to true. While a Command is attached,
        /// RefreshCanExecute overwrites any value set by hand.
        /// </summary>
        public static readonly DependencyProperty ButtonEnabledProperty = DependencyProperty.Register(
            "ButtonEnabled", typeof(bool), typeof(DRADAVOTabItemButton),
            new PropertyMetadata(ButtonEnabledPropertyChanged));

        public static readonly DependencyProperty ButtonTextProperty = DependencyProperty.Register(
            "ButtonText", typeof(string), typeof(DRADAVOTabItemButton),
            new PropertyMetadata(ButtonTextPropertyChanged));

        #endregion

        public string ButtonText
        {
            get => (string)GetValue(ButtonTextProperty);
            set => SetValue(ButtonTextProperty, value);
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

        public bool ButtonEnabled
        {
            get => (bool)GetValue(ButtonEnabledProperty);
            set => SetValue(ButtonEnabledProperty, value);
        }

        #region Events
        /// <summary>
        /// Click is raised as a plain CLR event, not through RaiseEvent, so only handlers added to
        /// Click receive it; ClickEvent only fills the RoutedEvent of the args.
        /// </summary>
        public static readonly RoutedEvent ClickEvent =
            EventManager.RegisterRoutedEvent("Click", RoutingStrategy.Bubble,
                typeof(RoutedEventHandler), typeof(DRADAVOTabItemButton));

        public event RoutedEventHandler Click;
        #endregion

        #region // Constructor

        public DRADAVOTabItemButton()
        {
            // InitializeComponent must come first: changing ButtonEnabled from its false default
            // fires ButtonEnabledPropertyChanged, which touches TabButton and BtnDisabledBorder.
            InitializeComponent();
            ButtonEnabled = true;
        }

        #endregion

        #region // ICommand Methods

        private void RefreshCanExecute()
        {
            // Acts only when a Command is set; without one, ButtonEnabled keeps whatever it was
            // given. A false CanExecute disables the button, which also blocks every mouse
            // handler.
            if (Command != null) ButtonEnabled = Command?.CanExecute(CommandParameter) ?? true;
        }

        private static void OnCommandPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var oldCommand = (ICommand)e.OldValue;
            var newCommand = (ICommand)e.NewValue;
            var BtnTabItem = (DRADAVOTabItemButton)sender;

            // Moving the handler from the old command to the new one means only the current
            // command's notifications reach this control, and the refresh below applies the new
            // CanExecute at once.
            if (oldCommand != null) oldCommand.CanExecuteChanged -= BtnTabItem.CanExecuteChanged;
            if (newCommand != null) newCommand.CanExecuteChanged += BtnTabItem.CanExecuteChanged;

            BtnTabItem.RefreshCanExecute();
        }

        private static void OnParameterChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var BtnTabItem = (DRADAVOTabItemButton)sender;

            BtnTabItem.RefreshCanExecute();
        }

        #endregion

        #region Dependency Property Changed Events

        private static void ButtonIdleImagePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var bt = (DRADAVOTabItemButton)sender;
            bt.ButtonImage.Source = (ImageSource)e.NewValue;
        }

        public static void ButtonEnabledPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var enabled = (bool)e.NewValue;
            var yourButton = (DRADAVOTabItemButton)sender;
            yourButton.TabButton.IsEnabled = enabled;
            yourButton.SetDisabledBorder(enabled);
        }


        public static void ButtonTextPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var bt = (DRADAVOTabItemButton)sender;
            bt.ButtonTextLabel.Text = (string)e.NewValue;
        }

        #endregion

        public void CanExecuteChanged(object sender, EventArgs e)
        {
            // The notification may arrive off the UI thread; InvokeAsync runs the refresh later on
            // this control's dispatcher, at Background priority behind pending input and
            // rendering.
            Dispatcher.InvokeAsync(RefreshCanExecute, System.Windows.Threading.DispatcherPriority.Background);
        }

        private void Button_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Assumes the sender is a Button inside a Grid that is this control's direct content;
            // with any other tree the casts throw.
            var parentControl = (DRADAVOTabItemButton)((Grid)((System.Windows.Controls.Button)sender).Parent).Parent;

            if (ReturnIfDisabled()) return;

            // The press look is shown for any mouse button: a move up by 5, then a scale to 0.8
            // around the image centre. The translation is scaled too. For a 40x40 image the centre
            // (20,20) moves to (20,15), then to y = 20 + 0.8*(15-20) = 16, a net lift of 4 px.
            var myTransformGroup = new TransformGroup();
            var myScaleTransform = new ScaleTransform(0.8, 0.8, ButtonImage.ActualWidth / 2,
                ButtonImage.ActualHeight / 2);
              var myTranslateTransform = new TranslateTransform(0, -5);

            myTransformGroup.Children.Add(myTranslateTransform);
            myTransformGroup.Children.Add(myScaleTransform);
            ButtonImage.RenderTransform = myTransformGroup;

            // Only a left-button press clicks. Click is raised before the command runs, so
            // handlers see the press before the command's side effects.
            if (e.ChangedButton != MouseButton.Left) return;
            Click?.Invoke(this, new RoutedEventArgs(ClickEvent, this));

            // CanExecute is checked again at click time, so a command that became unavailable
            // since the last refresh is not executed.
            var command = parentControl.Command;

            if (command != null) if (command.CanExecute(CommandParameter)) command.Execute(CommandParameter);
        }

        private void Button_MouseUp(object Sender, MouseButtonEventArgs e)
        {
            if (ReturnIfDisabled()) return;

            // Restores the hover look after a press: the shadow comes back and the image is lifted
            // 5 px without the 0.8 scale.
            ButtonImage.UseLayoutRounding = true;

            // insert your custom drop shadow
            TabButton.Effect = new DropShadowEffect
            {
                Direction = 300,
                BlurRadius = 20,
                ShadowDepth = 5,
                Opacity = 0.5
            };

            var myTransformGroup = new TransformGroup();
            var myTranslateTransform = new TranslateTransform(0, -5);

            myTransformGroup.Children.Add(myTranslateTransform);
            ButtonImage.RenderTransform = myTranslateTransform;
        }

        private void Button_MouseEnter(object sender, MouseEventArgs e)
        {
            if (ReturnIfDisabled()) return;

            // The hover look uses the same shadow and 5 px lift as after mouse-up.
            ButtonImage.UseLayoutRounding = true;

            // insert your custom drop shadow
            TabButton.Effect = new DropShadowEffect
            {
                Direction = 300,
                BlurRadius = 20,
                ShadowDepth = 5,
                Opacity = 0.5
            };

            var myTransformGroup = new TransformGroup();
            var myTranslateTransform = new TranslateTransform(0, -5);

            myTransformGroup.Children.Add(myTranslateTransform);
            ButtonImage.RenderTransform = myTranslateTransform;
        }

        private void Button_MouseLeave(object sender, MouseEventArgs e)
        {
            if (ReturnIfDisabled()) return;

            // Undoes the hover look with no shadow and a zero offset.
            TabButton.Effect = null;       //// Remove DropShadow

            var myTransformGroup = new TransformGroup();
            var myTranslateTransform = new TranslateTransform(0, 0);

            myTransformGroup.Children.Add(myTranslateTransform);
            ButtonImage.RenderTransform = myTranslateTransform;
        }

        private void SetDisabledBorder(bool enabled)
        {
            BtnDisabledBorder.Visibility = enabled ? Visibility.Collapsed : Visibility.Visible;
        }

        private bool ReturnIfDisabled()
        {
            return !ButtonEnabled;  //// If button is disabled it should not begin any of the methods.
        }

        /// <summary>
        /// This handler and the two below re-query the command when visibility or focusability
        /// changes, so a button that reappears shows the current CanExecute result.
        /// </summary>
        private void TabButton_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ((DRADAVOTabItemButton)sender).RefreshCanExecute();
        }

        private void UserControl_FocusableChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ((DRADAVOTabItemButton)sender).RefreshCanExecute();
        }

        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ((DRADAVOTabItemButton)sender).RefreshCanExecute();
        }
    }
}
