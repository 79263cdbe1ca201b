/*
 * Log severities with fixed numbers, from Debug 0 up to Fatal 4.
 */
namespace CalvoMex.Debugging
{
	public enum LogType
	{
		Debug = 0,
		Info = 1,
		Warning = 2,
		Error = 3,
		Fatal = 4,
	}
}
