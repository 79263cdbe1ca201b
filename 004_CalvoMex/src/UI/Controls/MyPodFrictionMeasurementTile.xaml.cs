/*
 * Code-behind for a XAML user control whose constructor just calls InitializeComponent.
 */
namespace CalvoMex.UI.Controls;

using System.Windows.Controls;

public partial class MyPodFrictionMeasurementTile : UserControl
{
    #region <Constructor>
    public MyPodFrictionMeasurementTile()
    {
        InitializeComponent();
    }
    #endregion
}
