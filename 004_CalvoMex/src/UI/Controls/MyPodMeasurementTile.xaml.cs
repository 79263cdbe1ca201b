/*
 * Code-behind for the measurement tile user control; its constructor only loads the XAML layout
 * via InitializeComponent.
 */
using System.Timers;
using System.Windows;
using System.Windows.Controls;

namespace CalvoMex.UI.Controls
{
    /// <summary>
    /// Interaction logic for MyPodMeasurementTile.xaml
    /// </summary>
    public partial class MyPodMeasurementTile : UserControl
    {
        public MyPodMeasurementTile()
        {
            InitializeComponent();
        }
    }
}
