/*
 * Code-behind for a XAML user control that only loads its markup.
 */
namespace CalvoMex.UI.Controls;

using System.Windows.Controls;

public partial class StreamDataTile : UserControl
{
    #region <Constructor>
    public StreamDataTile()
    {
        InitializeComponent();
    }
    #endregion
}
