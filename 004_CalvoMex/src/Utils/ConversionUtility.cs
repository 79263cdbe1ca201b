/*
 * Tries to convert any object to double and reports failure instead of throwing.
 */
namespace CalvoMex.Utils;

using System;

public class ConversionUtility
{
    public static bool TryConvertToDouble(object value, out double convertedValue)
    {
        try
        {
            if (value != null)
            {
                // Strings are parsed with the current culture, so "1,5" gives 15 under en-US but
                // 1.5 under de-DE.
                convertedValue = Convert.ToDouble(value);
                return true;
            }
            else
            {
                convertedValue = 0.0;
                return false;
            }
        }
        catch (Exception e) when (e is FormatException or OverflowException or InvalidCastException)
        {
            // convertedValue is 0 whenever false is returned; exception types other than these
            // three still propagate.
            convertedValue = 0.0;
            return false;
        }
    }
}
