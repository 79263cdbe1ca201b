/*
 * Holds one immutable latch-detect reading: the closing speed, three wave values and the time it
 * was taken, stored in UTC. Equality and hashing treat two readings as the same when every value
 * matches, with NaN counting as equal to NaN, and their times fall in the same UTC second.
 * Ordering sorts by exact time first and then by each value in turn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime;

namespace CalvoMex.EZAnything.Data.LatchDetect
{
    public struct LatchDetectMeasurement : IEquatable<LatchDetectMeasurement>, IComparable<LatchDetectMeasurement>
    {
        public float ClosingSpeed { get; }
        public float G_Wave { get; }
        public float A_Wave { get; }
        public float V_Wave { get; }
        public DateTimeOffset DateTaken { get; }

        public LatchDetectMeasurement(float closingSpeed, float gWave, float aWave, float vWave, DateTimeOffset dateTaken)
        {
            ClosingSpeed = closingSpeed;
            G_Wave = gWave;
            A_Wave = aWave;
            V_Wave = vWave;
            // Normalising to UTC here gives later comparisons and the CSV writer one time base,
            // whatever offset the caller passed.
            DateTaken = dateTaken.ToUniversalTime();
        }

        /// <summary>
        /// Compares the UTC date, hour, minute and second and ignores anything finer. For example,
        /// 10:15:30.100 and 10:15:30.900 match, but 10:15:30.900 and 10:15:31.000 do not.
        /// </summary>
        public bool TakenAtSameTimeAs(LatchDetectMeasurement other)
        {
            return DateTaken.UtcDateTime.Date == other.DateTaken.UtcDateTime.Date
                && DateTaken.UtcDateTime.Hour == other.DateTaken.UtcDateTime.Hour
                && DateTaken.UtcDateTime.Minute == other.DateTaken.UtcDateTime.Minute
                && DateTaken.UtcDateTime.Second == other.DateTaken.UtcDateTime.Second;
        }

        public override string ToString()
        {
            return nameof(ClosingSpeed) + " = " + ClosingSpeed + " | "
                 + nameof(G_Wave) + " = " + G_Wave + " | "
                 + nameof(A_Wave) + " = " + A_Wave + " | "
                 + nameof(V_Wave) + " = " + V_Wave + " | "
                 + nameof(DateTaken) + " = " + DateTaken;
        }

        public override bool Equals(object obj)
        {
            return obj is LatchDetectMeasurement measurement && Equals(measurement);
        }

        /// <summary>
        /// Under ==, NaN never equals itself, so each value also counts as equal when both sides
        /// are NaN. Otherwise plain float equality decides.
        /// </summary>
        public bool Equals(LatchDetectMeasurement other)
        {
            return (float.IsNaN(ClosingSpeed) && float.IsNaN(other.ClosingSpeed) || ClosingSpeed == other.ClosingSpeed)
                && (float.IsNaN(G_Wave) && float.IsNaN(other.G_Wave) || G_Wave == other.G_Wave)
                && (float.IsNaN(A_Wave) && float.IsNaN(other.A_Wave) || A_Wave == other.A_Wave)
                && (float.IsNaN(V_Wave) && float.IsNaN(other.V_Wave) || V_Wave == other.V_Wave)
                && TakenAtSameTimeAs(other);
        }

        /// <summary>
        /// Hashes DateTaken only to the whole second, as Equals matches it, so equal readings
        /// hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            int hashCode = 1623717088;
            hashCode = hashCode * -1521134295 + ClosingSpeed.GetHashCode();
            hashCode = hashCode * -1521134295 + G_Wave.GetHashCode();
            hashCode = hashCode * -1521134295 + A_Wave.GetHashCode();
            hashCode = hashCode * -1521134295 + V_Wave.GetHashCode();
            hashCode = hashCode * -1521134295 + (DateTaken.UtcDateTime.Ticks / TimeSpan.TicksPerSecond).GetHashCode();
            return hashCode;
        }

        /// <summary>
        /// Orders by DateTaken to the tick, then by closing speed, then by the G, A and V values,
        /// with float.CompareTo placing NaN before every number. The lazy sequence stops at the
        /// first nonzero result, and FirstOrDefault yields 0 only when every step ties. Because
        /// time is compared to the tick here, readings that Equals treats as the same can still
        /// order apart.
        /// </summary>
        public int CompareTo(LatchDetectMeasurement other)
        {
            return Comparisons(this, other).FirstOrDefault(comparison => comparison != 0);

            static IEnumerable<int> Comparisons(LatchDetectMeasurement lhs, LatchDetectMeasurement rhs)
            {
                yield return lhs.DateTaken.CompareTo(rhs.DateTaken);
                yield return lhs.ClosingSpeed.CompareTo(rhs.ClosingSpeed);
                yield return lhs.G_Wave.CompareTo(rhs.G_Wave);
                yield return lhs.A_Wave.CompareTo(rhs.A_Wave);
                yield return lhs.V_Wave.CompareTo(rhs.V_Wave);
            }
        }
    }
}
