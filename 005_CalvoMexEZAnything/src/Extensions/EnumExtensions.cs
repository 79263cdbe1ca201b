/*
 * Translates device frequency enums into numeric rates in hertz, with one switch per enum type, so
 * callers can compare or compute with rates from different sensor families. Each switch lists the
 * members it knows. Any other value, such as an integer cast to the enum type, reaches the default
 * branch and throws NotImplementedException instead of returning a fallback rate.
 */
using CalvoMex.EZAnything.Data;

using System;

namespace CalvoMex.EZAnything.Extensions
{

    public static class EnumExtensions
    {

        /// <summary>
        /// Covers 25 Hz to 1600 Hz, with each member double the previous one. A new enum member
        /// needs its own case here, or it will throw.
        /// </summary>
        public static int AsHertz(this GyroAndAccelFrequencies frequency)
        {
            switch (frequency)
            {

                case GyroAndAccelFrequencies.ODR_25HZ:
                    return 25;

                case GyroAndAccelFrequencies.ODR_50HZ:
                    return 50;

                case GyroAndAccelFrequencies.ODR_100HZ:
                    return 100;

                case GyroAndAccelFrequencies.ODR_200HZ:
                    return 200;

                case GyroAndAccelFrequencies.ODR_400HZ:
                    return 400;

                case GyroAndAccelFrequencies.ODR_800HZ:
                    return 800;

                case GyroAndAccelFrequencies.ODR_1600HZ:
                    return 1600;

                // Reached by any value without a case above. Callers must expect this exception,
                // since there is no default rate.
                default:
                    throw new NotImplementedException();

            }
        }

        /// <summary>
        /// Covers 125 Hz to 2000 Hz in doublings, and unlisted values throw.
        /// </summary>
        public static int AsHertz(this ForceFrequency frequency)
        {
            switch (frequency)
            {

                case ForceFrequency.OSR_125HZ:
                    return 125;

                case ForceFrequency.OSR_250HZ:
                    return 250;

                case ForceFrequency.OSR_500HZ:
                    return 500;

                case ForceFrequency.OSR_1000HZ:
                    return 1000;

                case ForceFrequency.OSR_2000HZ:
                    return 2000;

                default:
                    throw new NotImplementedException();

            }
        }

        /// <summary>
        /// Spans 50 Hz up to 16000 Hz. The step from 50 to 125 breaks the doubling pattern, so a
        /// rate cannot be computed from the member's position and must be listed here.
        /// </summary>
        public static int AsHertz(this SensorPodFrequency frequency)
        {
            switch (frequency)
            {

                case SensorPodFrequency.OSR_50HZ:
                    return 50;

                case SensorPodFrequency.OSR_125HZ:
                    return 125;

                case SensorPodFrequency.OSR_250HZ:
                    return 250;

                case SensorPodFrequency.OSR_500HZ:
                    return 500;

                case SensorPodFrequency.OSR_1000HZ:
                    return 1000;

                case SensorPodFrequency.OSR_2000HZ:
                    return 2000;

                case SensorPodFrequency.OSR_4000HZ:
                    return 4000;

                case SensorPodFrequency.OSR_8000HZ:
                    return 8000;

                case SensorPodFrequency.OSR_16000HZ:
                    return 16000;

                default:
                    throw new NotImplementedException();

            }
        }

        /// <summary>
        /// Samples per second map one to one onto hertz, in steps of 250 from 250 to 2000.
        /// </summary>
        public static int AsHertz(this PressureSamplesPerSecond frequency)
        {
            switch (frequency)
            {

                case PressureSamplesPerSecond.SampleCount_250:
                    return 250;

                case PressureSamplesPerSecond.SampleCount_500:
                    return 500;

                case PressureSamplesPerSecond.SampleCount_750:
                    return 750;

                case PressureSamplesPerSecond.SampleCount_1000:
                    return 1000;

                case PressureSamplesPerSecond.SampleCount_1250:
                    return 1250;

                case PressureSamplesPerSecond.SampleCount_1500:
                    return 1500;

                case PressureSamplesPerSecond.SampleCount_1750:
                    return 1750;

                case PressureSamplesPerSecond.SampleCount_2000:
                    return 2000;

                default:
                    throw new NotImplementedException();

            }
        }

        /// <summary>
        /// Returns double rather than int because the two lowest members are fractional. For
        /// example, LOW_FREQ_HZ_0P1 yields 0.1, which is a period of ten seconds.
        /// </summary>
        public static double AsHertz(this LowTransmissionFrequency frequency)
        {
            switch (frequency)
            {

                case LowTransmissionFrequency.LOW_FREQ_HZ_0P1:
                    return 0.1;

                case LowTransmissionFrequency.LOW_FREQ_HZ_0P5:
                    return 0.5;

                case LowTransmissionFrequency.LOW_FREQ_HZ_1:
                    return 1.0;

                case LowTransmissionFrequency.LOW_FREQ_HZ_5:
                    return 5.0;

                case LowTransmissionFrequency.LOW_FREQ_HZ_10:
                    return 10.0;

                case LowTransmissionFrequency.LOW_FREQ_HZ_20:
                    return 20.0;

                default:
                    throw new NotImplementedException();

            }
        }

        /// <summary>
        /// Returns integer rates from 5 Hz to 200 Hz. No member is fractional, so int is enough,
        /// unlike the low-frequency variant.
        /// </summary>
        public static int AsHertz(this HighTransmissionFrequency frequency)
        {
            switch (frequency)
            {

                case HighTransmissionFrequency.HIGH_FREQ_HZ_5:
                    return 5;

                case HighTransmissionFrequency.HIGH_FREQ_HZ_10:
                    return 10;

                case HighTransmissionFrequency.HIGH_FREQ_HZ_20:
                    return 20;

                case HighTransmissionFrequency.HIGH_FREQ_HZ_50:
                    return 50;

                case HighTransmissionFrequency.HIGH_FREQ_HZ_100:
                    return 100;

                case HighTransmissionFrequency.HIGH_FREQ_HZ_200:
                    return 200;

                default:
                    throw new NotImplementedException();

            }
        }

    }

}
