/*
 * Code-behind for a XAML user control whose constructor just calls InitializeComponent.
 */
namespace CalvoMex.UI.Controls;

using System.Windows.Controls;

public partial class FourOptionsSliderTrackVisual : UserControl
{
    #region <Constructor>
    public FourOptionsSliderTrackVisual()
    {
        InitializeComponent();
    }
    #endregion
}
