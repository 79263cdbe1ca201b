/*
 * Three WPF value converters turn a boolean connection flag into a status icon for energy, speed
 * and pressure. Each Convert call builds a new BitmapImage from a pack URI into the application's
 * Resources folder. It picks the Connected image for true and the Disconnected image for false.
 * The converters share no state and convert one way only, since ConvertBack returns null.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using System.Windows.Controls;

namespace Audit
{
    /// <summary>
    /// Maps true to the energy connected icon and false to the energy disconnected icon.
    /// </summary>
    public class EnergyStatusConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The bound value must be a boxed bool; unboxing null or a value of another type
            // throws before any image is built.
            var v = (bool)value;
            if (v)
            {
                BitmapImage src = new BitmapImage();
                // UriSource must be set between BeginInit and EndInit; EndInit throws if no URI or
                // stream was supplied, and the image can't be changed after it.
                src.BeginInit();
                // A pack URI with the application authority resolves to a resource compiled into
                // the application assembly, here Resources/Energy-Connected.png.
                src.UriSource = new Uri(@"pack://application:,,,/Resources/Energy-Connected.png", UriKind.Absolute);
                src.EndInit();

                return src;
            }
            else
            {
                BitmapImage src = new BitmapImage();

                src.BeginInit();

                src.UriSource = new Uri(@"pack://application:,,,/Resources/Energy-Disconnected.png", UriKind.Absolute);

                src.EndInit();

                return src;
            }
        }

        /// <summary>
        /// Returns null, so an icon is never turned back into a flag.
        /// </summary>
        public object ConvertBack(object value, Type targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

    /// <summary>
    /// Same pattern as the energy converter, choosing between the speed icons.
    /// </summary>
    public class SpeedStatusConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var v = (bool)value;
            if (v)
            {
                BitmapImage src = new BitmapImage();
                src.BeginInit();
                src.UriSource = new Uri(@"pack://application:,,,/Resources/Speed-Connected.png", UriKind.Absolute);
                src.EndInit();

                return src;
            }
            else
            {
                BitmapImage src = new BitmapImage();
                src.BeginInit();
                src.UriSource = new Uri(@"pack://application:,,,/Resources/Speed-Disconnected.png", UriKind.Absolute);
                src.EndInit();
                return src;
            }
        }

        public object ConvertBack(object value, Type targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

    /// <summary>
    /// Same pattern again, choosing between the pressure icons.
    /// </summary>
    public class PressureStatusConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var v = (bool)value;
            if (v)
            {
                BitmapImage src = new BitmapImage();
                src.BeginInit();
                src.UriSource = new Uri(@"pack://application:,,,/Resources/Pressure-Connected.png", UriKind.Absolute);
                src.EndInit();

                return src;
            }
            else
            {
                BitmapImage src = new BitmapImage();
                src.BeginInit();
                src.UriSource = new Uri(@"pack://application:,,,/Resources/Pressure-Disconnected.png", UriKind.Absolute);
                src.EndInit();
                return src;
            }
        }

        public object ConvertBack(object value, Type targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
