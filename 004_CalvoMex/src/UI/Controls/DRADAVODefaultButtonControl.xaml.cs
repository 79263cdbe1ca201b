using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Threading;

namespace CalvoMex.UI.Controls
{
    /// <summary>
    /// Interaction logic for DRADAVODefaultButtonControl.xaml
    /// </summary>
    public partial class DRADAVODefaultButtonControl : UserControl
    {
        #region Dependency Properties

        /// <summary>
        /// Pushed straight into the Image element's Source on change, so a null clears the picture.
        /// </summary>
        public static readonly DependencyProperty IdleImageProperty =
            DependencyProperty.Register("IdleImage", typeof(ImageSource), typeof(DRADAVODefaultButtonControl),
            new PropertyMetadata(ButtonIdleImagePropertyChanged));

        public static readonly DependencyProperty ButtonTextProperty =
            DependencyProperty.Register("ButtonText", typeof(string), typeof(DRADAVODefaultButtonControl),
            new PropertyMetadata(ButtonTextPropertyChanged));

        /// <summary>
        /// No default is given, so the registered default is false; the constructor sets it to
        /// true, which fires the change callback and enables the inner button.
        /// </summary>
        public static readonly DependencyProperty ButtonEnabledProperty =
            DependencyProperty.Register("ButtonEnabled", typeof(bool), typeof(DRADAVODefaultButtonControl),
            new PropertyMetadata(ButtonEnabledPropertyChanged));

        /// <summary>
        /// The change callback moves the CanExecuteChanged subscription from the old command to the
        /// new one and re-evaluates the enabled state at once.
        /// </summary>
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register(nameof(Command), typeof(ICommand), typeof(DRADAVODefaultButtonControl),
            new PropertyMetadata(OnCommandPropertyChanged));

        /// <summary>
        /// A new parameter re-runs CanExecute, because the enabled state depends on both the
        /// command and its parameter.
        /// </summary>
        public static DependencyProperty CommandParameterProperty =
            DependencyProperty.Register(nameof(CommandParameter), typeof(object), typeof(DRADAVODefaultButtonControl),
            new PropertyMetadata(OnParameterChanged));

        /// <summary>
        /// Defaults match the sizes hard-coded in the XAML (140 by 120 for the button, 120 by 100
        /// for the image), so an unset property leaves the layout unchanged.
        /// </summary>
        public static DependencyProperty ButtonWidthProperty =
           DependencyProperty.Register(nameof(ButtonWidth), typeof(double), typeof(DRADAVODefaultButtonControl),
           new PropertyMetadata(140.0, OnButtonWidthChanged));

        public static DependencyProperty ButtonHeightProperty =
           DependencyProperty.Register(nameof(ButtonHeight), typeof(double), typeof(DRADAVODefaultButtonControl),
           new PropertyMetadata(120.0, OnButtonHeightChanged));

        public static DependencyProperty ImageWidthProperty =
            DependencyProperty.Register(nameof(ImageWidth), typeof(double), typeof(DRADAVODefaultButtonControl),
            new PropertyMetadata(120.0, OnImageWidthChanged));

        public static DependencyProperty ImageHeightProperty =
            DependencyProperty.Register(nameof(ImageHeight), typeof(double), typeof(DRADAVODefaultButtonControl),
            new PropertyMetadata(100.0, OnImageHeightChanged));

        /// <summary>
        /// This is a plain CLR event that is invoked directly; handlers added for ClickEvent
        /// through AddHandler are never called, because nothing here raises the routed event.
        /// </summary>
        public event RoutedEventHandler Click;

        public static readonly RoutedEvent ClickEvent = EventManager.RegisterRoutedEvent("Click", RoutingStrategy.Bubble,
            typeof(RoutedEventHandler), typeof(DRADAVODefaultButtonControl));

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

        public DRADAVODefaultButtonControl()
        {
            InitializeComponent();
            // Setting true here differs from the registered default, so the change callback runs
            // and sets Btn.IsEnabled; the next line then hides the overlay explicitly.
            ButtonEnabled = true;
            SetDisabledBorder(ButtonEnabled);
        }

        #region Command Functions

        private void RefreshCanExecute()
        {
            // With no command the button stays enabled. Any bound command drives ButtonEnabled,
            // which overwrites a value set directly.
            ButtonEnabled = Command?.CanExecute(CommandParameter) ?? true;
        }

        #endregion Command Functions

        #region Static Functions

        /// <summary>
        /// Property callback the executes when ButtonIdleImageProperty is changed.
        /// </summary>
        /// <param name="sender">The UserControl Instance</param>
        /// <param name="e">Event Arguments</param>
        private static void ButtonIdleImagePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DRADAVODefaultButtonControl EZMI = (DRADAVODefaultButtonControl)sender;
            EZMI.BtnImageSource.Source = (ImageSource)e.NewValue;
        }

        /// <summary>
        /// Property callback the executes when ButtonTextProperty is changed.
        /// </summary>
        /// <param name="sender">The UserControl Instance</param>
        /// <param name="e">Event Arguments</param>
        public static void ButtonTextPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DRADAVODefaultButtonControl EZMI = (DRADAVODefaultButtonControl)sender;
            EZMI.BtnText.Text = (string)e.NewValue;
        }

        /// <summary>
        /// Property callback the executes when ButtonEnabledProperty is changed.
        /// </summary>
        /// <param name="sender">The UserControl Instance</param>
        /// <param name="e">Event Arguments</param>
        public static void ButtonEnabledPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            bool newValue = (bool)e.NewValue;
            DRADAVODefaultButtonControl EZMI = (DRADAVODefaultButtonControl)sender;
            EZMI.Btn.IsEnabled = newValue;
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

            DRADAVODefaultButtonControl EZMI = (DRADAVODefaultButtonControl)sender;

            if (oldValue != null)
                oldValue.CanExecuteChanged -= EZMI.CanExecuteChanged;

            if (newValue != null)
                newValue.CanExecuteChanged += EZMI.CanExecuteChanged;

            EZMI.RefreshCanExecute();
        }

        /// <summary>
        /// Property callback the executes when ButtonWidthProperty is changed.
        /// </summary>
        /// <param name="sender">The UserControl Instance</param>
        /// <param name="e">Event Arguments</param>
        private static void OnButtonWidthChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DRADAVODefaultButtonControl EZMI = (DRADAVODefaultButtonControl)sender;
            EZMI.Btn.Width = (double)e.NewValue;
        }

        /// <summary>
        /// Property callback the executes when ButtonHeightProperty is changed.
        /// </summary>
        /// <param name="sender">The UserControl Instance</param>
        /// <param name="e">Event Arguments</param>
        private static void OnButtonHeightChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DRADAVODefaultButtonControl EZMI = (DRADAVODefaultButtonControl)sender;
            EZMI.Btn.Height = (double)e.NewValue;
        }

        /// <summary>
        /// Property callback the executes when ImageWidthProperty is changed.
        /// </summary>
        /// <param name="sender">The UserControl Instance</param>
        /// <param name="e">Event Arguments</param>
        private static void OnImageWidthChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DRADAVODefaultButtonControl EZMI = (DRADAVODefaultButtonControl)sender;
            EZMI.BtnImageSource.Width = (double)e.NewValue;
        }

        /// <summary>
        /// Property callback the executes when ImageHeightProperty is changed.
        /// </summary>
        /// <param name="sender">The UserControl Instance</param>
        /// <param name="e">Event Arguments</param>
        private static void OnImageHeightChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DRADAVODefaultButtonControl EZMI = (DRADAVODefaultButtonControl)sender;
            EZMI.BtnImageSource.Height = (double)e.NewValue;
        }

        /// <summary>
        /// Callback that executes the 'RefreshCanExecute' function when CanExecute is changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        public void CanExecuteChanged(object sender, EventArgs e)
        {
            // Deferred to Background priority, so a burst of CanExecuteChanged notifications, or
            // ones raised off the UI thread, is re-evaluated later on this control's dispatcher.
            Dispatcher.InvokeAsync(RefreshCanExecute, DispatcherPriority.Background);
        }

        /// <summary>
        /// Callback that refreshes CanExecute when CommandParameter is changed.
        /// </summary>
        /// <param name="sender">The UserControl Instance</param>
        /// <param name="e">Event Arguments</param>
        private static void OnParameterChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DRADAVODefaultButtonControl EZMI = (DRADAVODefaultButtonControl)sender;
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
            // The cast chain assumes the Button sits in a Border inside a Grid that is the direct
            // content of this control; changing the XAML nesting throws InvalidCastException here.
            var EZMdefButton = (DRADAVODefaultButtonControl)((Grid)((Border)((Button)sender).Parent).Parent).Parent;
            if (ReturnIfDisabled()) return;

            TransformGroup ButtonTransformGroup = new TransformGroup();

            // The scale is centred on the whole control, so at the default 140 by 120 the button
            // shrinks to 80% around (70, 60), combined with the 3 px lift.
            ScaleTransform ResizeButton = new ScaleTransform(0.8, 0.8, ActualWidth / 2, ActualHeight / 2);

            TranslateTransform BounceButton = new TranslateTransform(0, -3);
            // The translate is added before the scale, so the scale also acts on the lift: the -3
            // px offset becomes about -2.4 px.
            ButtonTransformGroup.Children.Add(BounceButton);

            ButtonTransformGroup.Children.Add(ResizeButton);

            Btn.RenderTransform = ButtonTransformGroup;
        }

        /// <summary>
        /// Executes when mouse is released within the button.
        /// </summary>
        /// <param name="Sender"></param>
        /// <param name="e"></param>
        private void Button_MouseUp(object Sender, MouseButtonEventArgs e)
        {
            if (ReturnIfDisabled()) return;

            BtnImageSource.UseLayoutRounding = true;
            Btn.Effect = new DropShadowEffect()
            {
                Direction = 300,
                BlurRadius = 20,
                ShadowDepth = 5,
                Opacity = 0.5
            };

            TransformGroup ButtonTransformGroup = new TransformGroup();
            TranslateTransform BounceButton = new TranslateTransform(0, -3);

            ButtonTransformGroup.Children.Add(BounceButton);
            // The RenderTransform is the translate alone; the group is built but never assigned.
            Btn.RenderTransform = BounceButton;
        }

        /// <summary>
        /// Executes when the mouse cursor enters the button. 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_MouseEnter(object sender, MouseEventArgs e)
        {
            if (ReturnIfDisabled()) return;

            BtnImageSource.UseLayoutRounding = true;
            // A new shadow is created on every enter. The shadow falls downward-right (Direction
            // 300), 5 px deep, blurred over 20 px, at half opacity.
            Btn.Effect = new DropShadowEffect()
            {
                Direction = 300,
                BlurRadius = 20,
                ShadowDepth = 5,
                Opacity = 0.5
            };

            TransformGroup ButtonTransformGroup = new TransformGroup();
            TranslateTransform BounceButton = new TranslateTransform(0, -3);

            ButtonTransformGroup.Children.Add(BounceButton);
            Btn.RenderTransform = BounceButton;
        }

        /// <summary>
        /// Executes when the mouse cursor leaves the button. 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_MouseLeave(object sender, MouseEventArgs e)
        {
            // While disabled the shadow and lift from an earlier hover stay in place until the
            // pointer leaves again with the button enabled.
            if (ReturnIfDisabled()) return;
            Btn.Effect = null;
            TransformGroup ButtonTransformGroup = new TransformGroup();
            TranslateTransform BounceButton = new TranslateTransform(0, 0);

            ButtonTransformGroup.Children.Add(BounceButton);
            Btn.RenderTransform = BounceButton;
        }

        #endregion Mouse Functions

        #region Button Backend Functionalities

        private void Btn_Click(object sender, RoutedEventArgs e)
        {
            if (ReturnIfDisabled()) return;

            // Click is raised before the command runs and regardless of whether the command can
            // execute.
            Click?.Invoke(this, new RoutedEventArgs(ClickEvent, this));

            ICommand buttonCommand = Command;

            if (buttonCommand != null)
            {
                // CanExecute is checked again at click time, because ButtonEnabled can lag behind
                // the command when refreshed through the dispatcher.
                if (buttonCommand.CanExecute(CommandParameter))
                    buttonCommand.Execute(CommandParameter);
            }
        }

        /// <summary>
        /// Sets the disabled button border when 'Button Enabled' dependency property is set to false
        /// </summary>
        /// <param name="enabled">Is Button Enabled?</param>
        private void SetDisabledBorder(bool enabled)
        {
            // The overlay is hit-test invisible, so it dims the look without blocking input; the
            // inner button's IsEnabled handles the blocking.
            BtnDisabledBorder.Visibility = enabled ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// Determines whether the button will be responsive.
        /// </summary>
        /// <returns>Evaluation of Button State.</returns>
        private bool ReturnIfDisabled()
        {
            return !ButtonEnabled;
        }

        #endregion Button Backend Functionalities
    }
}
