/*
 * Adds two longs, clamping to long.MinValue or long.MaxValue instead of wrapping on overflow.
 */
namespace CalvoMex.Utils;


public static class Saturating
{
    public static       long            Add     (long augend, long addend)
    {
        var augmented =augend +addend;

        if (addend < 0 && augmented >=augend) return long.MinValue;
        // A wrapped sum lands on the wrong side of augend: MaxValue + 1 wraps to MinValue, which
        // is not above MaxValue, so MaxValue is returned.
        if (addend > 0 && augmented <=augend) return long.MaxValue;

        return augmented;
    }
    public static  void            Add     (ref long augend, long addend)
    {
        augend =Add(augend,addend);
    }
}
