/*
 * Settings row with a label and two host grids, one for a boolean editor and one for the setting's
 * value editor. Each dependency property's change callback writes into named XAML elements: the
 * text and tooltip go onto the label, and each supplied Control goes into its grid, replacing
 * whatever that grid held.
 */
using System.Windows;
using System.Windows.Controls;

namespace CalvoMex.UI.Controls
{
    /// <summary>
    /// Interaction logic for DRADAVOSettingControl.xaml
    /// </summary>
    public partial class DRADAVOSettingControl : UserControl
    {
        public Control BooleanView
        {
            get { return (Control)GetValue(BooleanViewProperty); }
            set { SetValue(BooleanViewProperty, value); }
        }
        public static readonly DependencyProperty BooleanViewProperty =
            DependencyProperty.Register("BooleanView", typeof(Control), typeof(DRADAVOSettingControl),
                new PropertyMetadata(BooleanViewPropertyChanged));

        public Control SettingFieldView
        {
            get { return (Control)GetValue(SettingFieldViewProperty); }
            set { SetValue(SettingFieldViewProperty, value); }
        }
        public static readonly DependencyProperty SettingFieldViewProperty =
            DependencyProperty.Register("SettingFieldView", typeof(Control), typeof(DRADAVOSettingControl),
                new PropertyMetadata(SettingFieldViewPropertyChanged));

        public string LabelText
        {
            get { return (string)GetValue(LabelTextProperty); }
            set { SetValue(LabelTextProperty, value); }
        }
        public static readonly DependencyProperty LabelTextProperty =
            DependencyProperty.Register("LabelText", typeof(string), typeof(DRADAVOSettingControl), new PropertyMetadata
                (LabelTextPropertyChanged));

        public string LabelToolTip
        {
            get { return (string)GetValue(LabelToolTipProperty); }
            set { SetValue(LabelToolTipProperty, value); }
        }
        public static readonly DependencyProperty LabelToolTipProperty =
           DependencyProperty.Register("LabelToolTip", typeof(string), typeof(DRADAVOSettingControl), new PropertyMetadata
               (LabelToolTipPropertyChanged));

        /// <summary>
        /// No values are pushed here. The label and grids keep their XAML content until a property
        /// first changes to a new value, because the callbacks run only on a change.
        /// </summary>
        public DRADAVOSettingControl()
        {
            InitializeComponent();
        }

        public static void LabelTextPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DRADAVOSettingControl localSelf = (DRADAVOSettingControl)sender;
            // The text is copied into SettingLabelText rather than bound, so this callback is the
            // only path from the property to the display.
            localSelf.SettingLabelText.Text = (string)e.NewValue;
        }

        public static void LabelToolTipPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DRADAVOSettingControl localSelf = (DRADAVOSettingControl)sender;
            // The string becomes SettingLabel's tooltip as plain text.
            localSelf.SettingLabel.ToolTip = (string)e.NewValue;
        }

        public static void BooleanViewPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DRADAVOSettingControl localSelf = (DRADAVOSettingControl)sender;
            // Clearing first keeps exactly one control in the grid and detaches the previous one
            // so it can be hosted elsewhere. The new control must not already have another parent,
            // because a WPF element can have only one.
            localSelf.BooleanViewGrid.Children.Clear();
            localSelf.BooleanViewGrid.Children.Add((Control)e.NewValue);
        }

        public static void SettingFieldViewPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DRADAVOSettingControl localSelf = (DRADAVOSettingControl)sender;
            localSelf.SettingViewGrid.Children.Clear();
            // This is the same replacement as BooleanViewPropertyChanged, applied to the value
            // editor's grid.
            localSelf.SettingViewGrid.Children.Add((Control)e.NewValue);
        }

    }
}
