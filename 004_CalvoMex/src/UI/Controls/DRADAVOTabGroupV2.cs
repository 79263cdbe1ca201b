/*
 * Holds a group of tab items with a section caption, a separator flag and a minimum bar width as
 * dependency properties, so they can be bound or styled. Its look comes from the theme style keyed
 * by this type. Little logic lives in the class itself: each instance gets its own TabItems
 * collection, and the radius border part is captured once the template is applied.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;

namespace CalvoMex.UI.Controls
{
    public class DRADAVOTabGroupV2 : Control
    {
        public static readonly DependencyProperty TabItemsProperty = DependencyProperty.Register("TabItems", typeof(Collection<object>), typeof(DRADAVOTabGroupV2));
        public static readonly DependencyProperty TabSectionTextProperty = DependencyProperty.Register("TabSectionText", typeof(string), typeof(DRADAVOTabGroupV2));
        public static readonly DependencyProperty HideTabSeperatorProperty = DependencyProperty.Register("HideTabSeperator", typeof(bool), typeof(DRADAVOTabGroupV2), new PropertyMetadata(ShowTabSeperatorChanged));
        public static readonly DependencyProperty MinBarWidthProperty = DependencyProperty.Register("MinBarWidth", typeof(double), typeof(DRADAVOTabGroupV2));
        public bool HideTabSeperator
        {
            get { return (bool)GetValue(HideTabSeperatorProperty); }
            set { SetValue(HideTabSeperatorProperty, value); }
        }
        public string TabSectionText
        {
            get { return (string)GetValue(TabSectionTextProperty); }
            set { SetValue(TabSectionTextProperty, value); }
        }
        public double MinBarWidth
        {
            get { return (double)GetValue(MinBarWidthProperty); }
            set { SetValue(MinBarWidthProperty, value); }
        }
        public Collection<object> TabItems
        {
            get { return (Collection<object>)GetValue(TabItemsProperty); }
            set { SetValue(TabItemsProperty, value); }
        }
        public Border partRadiusBorder { get; set; }
        public ItemsControl partItemsControl { get; set; }
        public DRADAVOTabGroupV2()
        {
            // Assigned per instance because a collection set as a metadata default would be shared
            // by every group.
            TabItems = new Collection<object>();
        }
        static DRADAVOTabGroupV2()
        {
            // Makes the control take its default style from the theme entry keyed by this type.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DRADAVOTabGroupV2), new FrameworkPropertyMetadata(typeof(DRADAVOTabGroupV2)));
        }
        private static void ShowTabSeperatorChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DRADAVOTabGroupV2 tabGroup = (DRADAVOTabGroupV2)sender;
            tabGroup.HideTabSeperator = (bool)e.NewValue;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Null when the template has no PART_RadiusBorder or that part is not a Border; the
            // public setter also lets callers replace it.
            partRadiusBorder = GetTemplateChild("PART_RadiusBorder") as Border;
        }
    }
}
