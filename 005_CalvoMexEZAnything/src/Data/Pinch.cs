/*
 * Defines byte-sized enums for pinch input channels, sampling frequency, mode and measurement
 * metric.
 */
namespace CalvoMex.EZAnything.Data
{
    public enum PinchInputChannels : byte
    {
        OneAxis,
        ThreeAxis
    }

    public enum PinchFrequency : byte
    {
        OSR_250HZ, 
        OSR_500HZ,
        OSR_1000HZ,
        OSR_2000HZ,
        /// <summary>
        /// Takes value 4 although it is the lowest rate, so numeric order does not follow
        /// frequency.
        /// </summary>
        OSR_125HZ
    }
    public enum PinchMode : byte
    {
        Max = 0,
        Min = 1,
        End = 2
    }

    public enum PinchMeasurementMetric : byte
    {
        MaxForce = 0,
        MinForce = 1,
        AvgForce = 2
    }
}
