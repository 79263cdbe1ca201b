/*
 * Binding converter that turns a SampleRate value into display text, so SR_30HZ shows as "30 Hz".
 * Other enum members fall back to their name, and values of any other type pass through unchanged.
 * It works one way only, because ConvertBack throws NotSupportedException.
 */
using System;
using System.Globalization;
using System.Windows.Data;

using CalvoMex.EZAnything.Data;

namespace SealScan
{
	public class SampleRateConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is SampleRate)
			{
				SampleRate rate = (SampleRate)value;
				switch (rate)
				{
					case SampleRate.SR_10HZ:
						return "10 Hz";
					case SampleRate.SR_20HZ:
						return "20 Hz";
					case SampleRate.SR_30HZ:
						return "30 Hz";
					case SampleRate.SR_40HZ:
						return "40 Hz";
					case SampleRate.SR_50HZ:
						return "50 Hz";
					case SampleRate.SR_60HZ:
						return "60 Hz";
					default:
						return value.ToString();
				}
			}
			return value;
		}
	
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
