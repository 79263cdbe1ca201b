using System;

namespace CalvoMex.EZAnything.Data.PodMeasurement
{
    /// <summary>
    /// Pod measurement keys, sent as the 16-bit key of <see cref="PodMeasurementMessage.MeasurementValuePayload"/>.
    /// </summary>
    public struct PodMeasurementInfo
    {
        public enum Key : UInt16 { }
    }
}
