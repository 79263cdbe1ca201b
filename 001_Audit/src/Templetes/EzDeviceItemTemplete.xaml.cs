/*
 * Code-behind for a resource dictionary of device item templates, together with a multi-value
 * converter that shows a device's unit abbreviation. The converter ignores the first binding value
 * and reads the device type from the second. It then looks up the matching unit setting in the
 * session settings.
 */
using CalvoMex;
using CalvoMex.EZAnything.Data;
using CalvoMex.EZAnything.Data.Models;
using MahApps.Metro.Controls;
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows;
using System.Windows.Threading;
using DevExpress.Garsator.Core;
using DevExpress.Garsator.Docking;
using System.Windows.Media.Effects;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using Audit.Data;

namespace Audit.Templetes
{
    /// <summary>
    /// Interaction logic for EZDeviceItemTemplete.xaml
    /// </summary>
    public partial class EZDeviceItemTemplete : ResourceDictionary
    {
        public EZDeviceItemTemplete()
        {
            // Loads the dictionary's XAML-defined resources into this instance.
            InitializeComponent();
        }

    }

    public class EZDeviceItemUnitConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // There must be at least two values, and the second must be exactly a DeviceType.
            // Otherwise, or for a device type not listed below, the result is an empty string.
            if (values != null && values.Count() > 1 && values[1].GetType() == typeof(DeviceType))
            {
                DeviceType supportedDeviceType = (DeviceType)values[1];

                if (supportedDeviceType == DeviceType.Radar)
                {
                    // Each device type maps to its own unit setting; the abbreviation comes from
                    // the shared Utility helper.
                    return Utility.GetUnitAbbrevation(App.SessionSettings.SpeedUnits);
                }
                else if (supportedDeviceType == DeviceType.EZEnergy)
                {
                    return Utility.GetUnitAbbrevation(App.SessionSettings.EnergyUnits);
                }
                else if (supportedDeviceType == DeviceType.EZPressure)
                {
                    return Utility.GetUnitAbbrevation(App.SessionSettings.PressureUnits);
                }
                else if (supportedDeviceType == DeviceType.KineticAndEnergy)
                {
                    return Utility.GetUnitAbbrevation(App.SessionSettings.KineticEnergyUnits);
                }
                else if (supportedDeviceType == DeviceType.NextGenGyro)
                {
                    // Gyro devices show two units joined by a spaced dash, the gyro unit first and
                    // the acceleration unit second.
                    return Utility.GetUnitAbbrevation(App.SessionSettings.NextGenGyroUnits) + " - " + Utility.GetUnitAbbrevation(App.SessionSettings.NextGenAccelUnits);
                }
                else if (supportedDeviceType == DeviceType.ForcePod)
                {
                    return Utility.GetUnitAbbrevation(App.SessionSettings.PinchForceUnits);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns null; unit text is never converted back.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
