/*
 * Lookless version of the settings row: its look comes from a default style found by its own type
 * key, and its template is expected to contain Grids named PART_BoolGrid and PART_SettingGrid.
 * LabelText, LabelToolTip and the three column widths have no callbacks and are only stored for
 * the template to bind. The two view properties are placed into the part grids by code. Because
 * they may be set before or after the template is applied, both OnApplyTemplate and the change
 * callbacks do the insertion.
 */
using System.Windows;
using System.Windows.Controls;

namespace CalvoMex.UI.Controls
{
    public class DRADAVOSettingControlV2 : Control
    {
        /// <summary>
        /// These are declared without initialisers and assigned in the static constructor, which
        /// runs before any instance is created.
        /// </summary>
        public static readonly DependencyProperty
            LabelTextProperty, LabelToolTipProperty, BooleanViewProperty, SettingFieldViewProperty, LabelColumnWidthProperty, BoolColumnWidthProperty, SettingColumnWidthProperty;

        public Control BooleanView
        {
            get { return (Control)GetValue(BooleanViewProperty); }
            set { SetValue(BooleanViewProperty, value); }
        }

        public Control SettingFieldView
        {
            get { return (Control)GetValue(SettingFieldViewProperty); }
            set { SetValue(SettingFieldViewProperty, value); }
        }

        public string LabelText
        {
            get { return (string)GetValue(LabelTextProperty); }
            set { SetValue(LabelTextProperty, value); }
        }

        public string LabelToolTip
        {
            get { return (string)GetValue(LabelToolTipProperty); }
            set { SetValue(LabelToolTipProperty, value); }
        }

        public GridLength LabelColumnWidth
        {
            get { return (GridLength)GetValue(LabelColumnWidthProperty); }
            set { SetValue(LabelColumnWidthProperty, value); }
        }

        public GridLength BoolColumnWidth
        {
            get { return (GridLength)GetValue(BoolColumnWidthProperty); }
            set { SetValue(BoolColumnWidthProperty, value); }
        }

        public GridLength SettingColumnWidth
        {
            get { return (GridLength)GetValue(SettingColumnWidthProperty); }
            set { SetValue(SettingColumnWidthProperty, value); }
        }

        /// <summary>
        /// Cached from the template in OnApplyTemplate; null until the template is applied.
        /// </summary>
        private Grid partBoolGrid { get; set; }
        private Grid partSettingGrid { get; set; }

        static DRADAVOSettingControlV2()
        {
            LabelTextProperty = DependencyProperty.Register("LabelText", typeof(string), typeof(DRADAVOSettingControlV2));
            LabelToolTipProperty = DependencyProperty.Register("LabelToolTip", typeof(string), typeof(DRADAVOSettingControlV2));

            BooleanViewProperty = DependencyProperty.Register("BooleanView", typeof(Control), typeof(DRADAVOSettingControlV2),
                new PropertyMetadata(BooleanViewPropertyChanged));

            SettingFieldViewProperty = DependencyProperty.Register("SettingFieldView", typeof(Control), typeof(DRADAVOSettingControlV2),
                new PropertyMetadata(SettingFieldViewPropertyChanged));

            // The defaults are fixed pixel widths: 180 for the label column, 100 for the boolean
            // column and 300 for the setting column.
            LabelColumnWidthProperty = DependencyProperty.Register("LabelColumnWidth", typeof(GridLength), typeof(DRADAVOSettingControlV2),
                new PropertyMetadata(new GridLength(180)));
            BoolColumnWidthProperty = DependencyProperty.Register("BoolColumnWidth", typeof(GridLength), typeof(DRADAVOSettingControlV2),
                new PropertyMetadata(new GridLength(100)));
            SettingColumnWidthProperty = DependencyProperty.Register("SettingColumnWidth", typeof(GridLength), typeof(DRADAVOSettingControlV2),
                new PropertyMetadata(new GridLength(300)));

            // Makes WPF look up the default style keyed by this type, and that style supplies the
            // control template.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DRADAVOSettingControlV2), new FrameworkPropertyMetadata(typeof(DRADAVOSettingControlV2)));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The as cast yields null when a part is missing or is not a Grid.
            partBoolGrid = GetTemplateChild("PART_BoolGrid") as Grid;
            partSettingGrid = GetTemplateChild("PART_SettingGrid") as Grid;

            // Views set before the template existed were skipped by the change callbacks, so they
            // are inserted here.
            if(BooleanView != null)
            {
                partBoolGrid.Children.Clear();
                partBoolGrid.Children.Add(BooleanView);
            }
            if (SettingFieldView != null)
            {
                partSettingGrid.Children.Clear();
                partSettingGrid.Children.Add(SettingFieldView);
            }
        }

        public static void BooleanViewPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DRADAVOSettingControlV2 localSelf = (DRADAVOSettingControlV2)sender;
            // Before OnApplyTemplate the part is unknown, so the value only stays in the property
            // and OnApplyTemplate adds it later.
            if (localSelf.partBoolGrid == null) return;
            localSelf.partBoolGrid.Children.Clear();
            localSelf.partBoolGrid.Children.Add((Control)e.NewValue);
        }

        public static void SettingFieldViewPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DRADAVOSettingControlV2 localSelf = (DRADAVOSettingControlV2)sender;
            // This mirrors BooleanViewPropertyChanged for the value editor's grid, with the same
            // wait for the template.
            if (localSelf.partSettingGrid == null) return;
            localSelf.partSettingGrid.Children.Clear();
            localSelf.partSettingGrid.Children.Add((Control)e.NewValue);
        }
    }
}
