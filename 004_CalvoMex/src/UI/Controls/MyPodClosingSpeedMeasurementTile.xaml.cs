/*
 * Code-behind for a XAML user control; the constructor only loads its markup.
 */
namespace CalvoMex.UI.Controls;

using System.Windows.Controls;

public partial class MyPodClosingSpeedMeasurementTile : UserControl
{
    #region <Constructor>
    public MyPodClosingSpeedMeasurementTile()
    {
        InitializeComponent();
    }
    #endregion
}
