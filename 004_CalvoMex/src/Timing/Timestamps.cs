/*
 * Reads the high-resolution Stopwatch counter as a TimeSpan.
 */
namespace CalvoMex.Timing;

using System;
using System.Diagnostics;

public static
class Timestamps
{
    #region Properties
    public static TimeSpan Current
    {
        get
        {
            long timestamp = Stopwatch.GetTimestamp();
            // Whole seconds and the remainder are scaled separately so that timestamp ×
            // TicksPerSecond does not overflow long. Example: frequency 3,000,000 and timestamp
            // 7,500,000 give 2 s plus 5,000,000 ticks, which is 2.5 s.
            return new TimeSpan(timestamp / Stopwatch.Frequency * TimeSpan.TicksPerSecond
                + timestamp % Stopwatch.Frequency * TimeSpan.TicksPerSecond / Stopwatch.Frequency);
        }
    }
    #endregion
}
