/*
 * Declares a converter delegate that takes its input by in reference, returns success, and gives
 * its result through an out parameter.
 */
namespace CalvoMex.Delegates
{
    public delegate bool Try <T, U> (in T input, out U output);
}
