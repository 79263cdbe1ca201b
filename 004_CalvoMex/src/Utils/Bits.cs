/*
 * Splits 64-bit integers into high and low 32-bit halves and joins them back; the signed overloads
 * reinterpret the bits through the unsigned versions.
 */
namespace CalvoMex.Utils;


public static class Bits
{
    public static       uint    Hi     (ulong value) => (uint) (value >> 32);
    /// <summary>
    /// The signed halves keep the bit pattern: Hi(-1L) and Lo(-1L) both give -1, and Join(-1, -1)
    /// gives -1L.
    /// </summary>
    public static       int     Hi     (long  value) => (int)   Hi((ulong) value);
    public static       uint    Lo     (ulong value) => (uint) (value & 0xFFFFFFFF);
    public static       int     Lo     (long  value) => (int)   Lo((ulong) value);
    public static       (uint hi, uint lo) Split(ulong value) => (Hi(value), Lo(value));
    public static       (int  hi, int  lo) Split(long  value) => (Hi(value), Lo(value));

    public static void Split(long value, out int hi, out int lo)
    {
        (hi, lo) = Split(value);
    }

    public static void Split(ulong value, out uint hi, out uint lo)
    {
        (hi, lo) = Split(value);
    }

    public static       ulong     Join (uint hi, uint lo)   =>
        ((ulong) hi << 32) | lo;

    public static       long      Join (int  hi,  int lo) =>
        (long) Join((uint) hi, (uint) lo);
}
