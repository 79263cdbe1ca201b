/*
 * Gives a value as a nullable, or null when a condition is false.
 */
namespace CalvoMex.Extensions
{
    public static class StructExtensions
    {
        public static T? If<T>(this T value, bool boolean) where T : struct
        {
            return boolean ? value : (T?) null;
        }
    }
}
