/*
 * Turns a disconnect event's device and type into a ConnectionLostException, so the event data
 * goes through that constructor's null and enum checks.
 */
namespace CalvoMex.EZAnything.Data.MeasurementStreams.Extensions
{
    internal static class ExceptionExtensions
    {
        public static ConnectionLostException ToException(this DisconnectedEventArgs e)
            => new ConnectionLostException(e.Device, e.Type);
    }
}
