/*
 * Multi-binding converter that decides whether a button is enabled from the circle, scan-session
 * and spline flags and the button itself. Index 0 is the circle flag, 1 the session flag, 2 the
 * spline flag and 3 the Button. When all four are set, the start button is enabled only while the
 * circle action is inactive, and any other button only while it is active.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

namespace SealScan
{
	public class SessionEnableConverter : IMultiValueConverter
	{
		public object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
		{
			// If any input is still null, as before all bindings resolve, the button stays
			// enabled.
			if (value[0] != null && value[1] != null && value[2] != null && value[3] != null)
			{
				bool ScanSessionIsActive = (bool)value[1];
				bool CirclePressActionIsActive = (bool)value[0];
				bool SplinePressActionIsActive = (bool)value[2];
	
				// An active session with the spline action inactive disables both buttons;
				// otherwise the result depends only on the circle flag and the button name.
				if (ScanSessionIsActive)
				{
					if (SplinePressActionIsActive)
					{
						// For example, circle active gives false for btnStartSession and true for
						// another button.
						if (CirclePressActionIsActive)
							if (((Button)value[3]).Name == "btnStartSession")
								return false;
							else
								return true;
						else
							if (((Button)value[3]).Name == "btnStartSession")
								return true;
							else
								return false;
					}
					else
					{
						return false;
					}
				}
				else
				{
					if (CirclePressActionIsActive)
						if (((Button)value[3]).Name == "btnStartSession")
							return false;
						else
							return true;
					else
						if (((Button)value[3]).Name == "btnStartSession")
							return true;
						else
							return false;
				}
			}
			return true;
		}
	
		public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
		{
			return null;
		}
	}
}
