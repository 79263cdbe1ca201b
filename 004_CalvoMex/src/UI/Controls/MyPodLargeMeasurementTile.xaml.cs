/*
 * Code-behind for the large measurement tile user control; the constructor only loads its
 * XAML-defined layout through InitializeComponent.
 */
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace CalvoMex.UI.Controls
{
    /// <summary>
    /// Interaction logic for MyPodLargeMeasurementTile.xaml
    /// </summary>
    public partial class MyPodLargeMeasurementTile : UserControl
    {
        public MyPodLargeMeasurementTile()
        {
            InitializeComponent();
        }
    }
}
