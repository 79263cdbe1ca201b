/*
 * The latch states are Unknown 0, NotLatched 1 and Latched 2, so default(LatchState) is Unknown.
 */
namespace CalvoMex.EZAnything.Data.LatchDetect
{
    public enum LatchState
    {
        Unknown,
        NotLatched,
        Latched
}
}
