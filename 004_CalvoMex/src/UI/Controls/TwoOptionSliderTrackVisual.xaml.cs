/*
 * Code-behind for the two-option slider track visual; the constructor only loads the XAML layout
 * via InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace CalvoMex.UI.Controls
{
    /// <summary>
    /// Interaction logic for TwoOptionSliderTrackVisual.xaml
    /// </summary>
    public partial class TwoOptionSliderTrackVisual : UserControl
    {
        public TwoOptionSliderTrackVisual()
        {
            InitializeComponent();
        }
    }
}
