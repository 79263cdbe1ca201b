/*
 * Defines three enum values named for 1, 5 and 20 Hz frequencies.
 */
namespace CalvoMex.EZAnything.Data
{
    public enum BrakePackTransmissionFrequency
    {
        /// <summary>
        /// Declared first, so it is the default value, zero.
        /// </summary>
        _1HZ,
        _5HZ,
        _20HZ
    }
}
