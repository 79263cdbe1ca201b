/*
 * Direction of a tracked message; Sent is 0 and the default.
 */
namespace CalvoMex.EZAnything.Data.MessageTracking
{
    public enum SentOrReceived
    {
        Sent,
        Received
    }
}
