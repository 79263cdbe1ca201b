using System;
using System.Linq;

namespace CalvoMex.EZAnything.Log
{
    /// <summary>
    /// Logs device traffic and events to the file log, and offers each line live to a viewer.
    /// </summary>
    public static class EZLogger
    {
        public enum EZLoggerTypes
        {
            Received,
            Sent,
            EventMessage,
            MeasurementMessage,
            CurveMeasurementMessage,
        }

        public static event EventHandler<LiveEventArgs> Live;

        public static void LogIt(EZLoggerTypes type, string message, byte[] data = null)
        {
            var text = $"Messaging Service {type}: {message}"
                + (data == null ? "" : " [" + string.Join(" ", data.Select(b => b.ToString("X2"))) + "]");
            Console.WriteLine(text);
            Live?.Invoke(null, new LiveEventArgs(text));
        }
    }
}
