/*
 * Passes a reference through when the flag is true, otherwise yields null.
 */
namespace CalvoMex.Extensions
{
    public static class ClassExtensions
    {
        public static T If<T>(this T value, bool boolean) where T : class
            => boolean ? value : default(T);
    }
}
