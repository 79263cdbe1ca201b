namespace CalvoMex.Timing;

using System;
using System.Diagnostics;

public static
class Timestamps
{
    #region Data members
    /// <summary>
    /// Integer division: a frequency above 10,000,000 ticks per second gives 0, and any remainder
    /// is lost.
    /// </summary>
    private static      readonly long    Ratio = TimeSpan.TicksPerSecond / Stopwatch.Frequency;
    #endregion

    #region Properties
    public static TimeSpan Current => new TimeSpan(Ratio * Stopwatch.GetTimestamp());
    #endregion
}
