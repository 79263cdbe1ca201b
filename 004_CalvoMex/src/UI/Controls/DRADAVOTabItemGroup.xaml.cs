/*
 * Holds one labelled section of tab items. TabItems and TabSectionText have no handling in code.
 * MinBarWidth is copied to the MinWidth of the items control, and HideTabSeperator has its own
 * callback. DRADAVOTabItemPanel restyles each group's RadiusBorder from outside by looking it up
 * by name.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace CalvoMex.UI.Controls
{
    public partial class DRADAVOTabItemGroup : UserControl
    {
        #region dependency properties

        public static readonly DependencyProperty TabItemsProperty = DependencyProperty.Register(
            "TabItems", typeof(Collection<object>), typeof(DRADAVOTabItemGroup));

        public static readonly DependencyProperty TabSectionTextProperty = DependencyProperty.Register(
            "TabSectionText", typeof(string), typeof(DRADAVOTabItemGroup));

        public static readonly DependencyProperty HideTabSeperatorProperty = DependencyProperty.Register(
            "HideTabSeperator", typeof(bool), typeof(DRADAVOTabItemGroup),
            new PropertyMetadata(ShowTabSeperatorChanged));

        /// <summary>
        /// Defaults to 0. The callback fires only on a change, so leaving the value unset keeps the
        /// items control's own MinWidth.
        /// </summary>
        public static readonly DependencyProperty MinBarWidthProperty = DependencyProperty.Register(
            "MinBarWidth", typeof(int), typeof(DRADAVOTabItemGroup), new PropertyMetadata(MinWidthPropChanged));

        #endregion

        public bool HideTabSeperator
        {
            get => (bool)GetValue(HideTabSeperatorProperty);
            set => SetValue(HideTabSeperatorProperty, value);
        }

        public string TabSectionText
        {
            get => (string)GetValue(TabSectionTextProperty);
            set => SetValue(TabSectionTextProperty, value);
        }

        public int MinBarWidth
        {
            get => (int)GetValue(MinBarWidthProperty);
            set => SetValue(MinBarWidthProperty, value);
        }

        public Collection<object> TabItems
        {
            get => (Collection<object>)GetValue(TabItemsProperty);
            set => SetValue(TabItemsProperty, value);
        }

        public DRADAVOTabItemGroup()
        {
            // Each instance gets its own collection here, because the property registers no
            // default value.
            TabItems = new Collection<object>();
            InitializeComponent();
        }

        private static void MinWidthPropChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var group = (DRADAVOTabItemGroup)sender;
            group.TabItemsItemControl.MinWidth = (int)e.NewValue;
        }

        private static void ShowTabSeperatorChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var group = (DRADAVOTabItemGroup)sender;
            // Writes the new value back to the same property. An equal value raises no further
            // change, so this does not recurse.
            group.HideTabSeperator = (bool)e.NewValue;
        }
    }
}
