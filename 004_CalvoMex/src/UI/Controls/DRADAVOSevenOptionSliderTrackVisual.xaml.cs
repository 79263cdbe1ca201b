/*
 * Code-behind for a XAML user control; the constructor only loads its markup.
 */
namespace CalvoMex.UI.Controls;

using System.Windows.Controls;

public partial class DRADAVOSevenOptionSliderTrackVisual : UserControl
{
    #region <Constructor>
    public DRADAVOSevenOptionSliderTrackVisual()
    {
        InitializeComponent();
    }
    #endregion
}
