/*
 * Code-behind for the three-option slider track visual; its constructor only loads the XAML layout
 * via InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace CalvoMex.UI.Controls
{
    /// <summary>
    /// Interaction logic for ThreeOptionSliderTrackVisual.xaml
    /// </summary>
    public partial class ThreeOptionSliderTrackVisual : UserControl
    {
        public ThreeOptionSliderTrackVisual()
        {
            InitializeComponent();
        }
    }
}
