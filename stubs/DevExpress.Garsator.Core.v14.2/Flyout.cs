// Stand-in for DevExpress.Garsator.Core.v14.2 FlyoutControl: content shown in a popup next to PlacementTarget while IsOpen.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace DevExpress.Garsator.Editors.Flyout
{
    /// <summary>
    /// The template is a Popup bound two-way to IsOpen and placed at PlacementTarget, with
    /// StaysOpen off, so a click outside closes it and clears IsOpen.
    /// </summary>
    public class FlyoutControl : ContentControl
    {
        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register(
            nameof(IsOpen), typeof(bool), typeof(FlyoutControl), new PropertyMetadata(false));

        public static readonly DependencyProperty PlacementTargetProperty = DependencyProperty.Register(
            nameof(PlacementTarget), typeof(UIElement), typeof(FlyoutControl), new PropertyMetadata(null));

        public bool IsOpen { get => (bool)GetValue(IsOpenProperty); set => SetValue(IsOpenProperty, value); }

        public UIElement PlacementTarget { get => (UIElement)GetValue(PlacementTargetProperty); set => SetValue(PlacementTargetProperty, value); }

        public FlyoutControl()
        {
            Template = CreateTemplate();
        }

        private static ControlTemplate CreateTemplate()
        {
            var popup = new FrameworkElementFactory(typeof(Popup));
            popup.SetBinding(Popup.IsOpenProperty, new System.Windows.Data.Binding(nameof(IsOpen)) { RelativeSource = System.Windows.Data.RelativeSource.TemplatedParent, Mode = System.Windows.Data.BindingMode.TwoWay });
            popup.SetBinding(Popup.PlacementTargetProperty, new System.Windows.Data.Binding(nameof(PlacementTarget)) { RelativeSource = System.Windows.Data.RelativeSource.TemplatedParent });
            popup.SetValue(Popup.StaysOpenProperty, false);
            popup.AppendChild(new FrameworkElementFactory(typeof(ContentPresenter)));
            return new ControlTemplate(typeof(FlyoutControl)) { VisualTree = popup };
        }
    }
}
