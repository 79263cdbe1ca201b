/*
 * Holds an enum that gives its two members the explicit codes 1 and 2.
 */
namespace CalvoMex.EZAnything.Data
{
    public enum GyroRange 
    {
        /// <summary>
        /// Because the codes start at 1, the enum's default value of 0 matches no member.
        /// </summary>
        _250 = 1,
        _500 = 2,
    }
}
