/*
 * Pairs a measurement with the latch state a user reported and the state that a set of settings
 * predicts for it. The settings-based constructor makes that prediction by passing the wave
 * values, and the settings with their flags turned into 1 or 0, to LatchDetectBlackBox.IsLatched.
 * The UpdateSystemOutput overloads recompute the prediction for new settings while keeping the
 * measurement and the user input. Records also convert to and from seven-column CSV lines, and
 * they compare and order by measurement, then user input, then system output.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime;
using static CalvoMex.EZAnything.Data.Models.EZDevice;

namespace CalvoMex.EZAnything.Data.LatchDetect
{
    public partial struct LatchDetectRecord : IEquatable<LatchDetectRecord>, IComparable<LatchDetectRecord>
    {
        public LatchDetectMeasurement Measurement { get; }
        public LatchState UserInput { get; }
        public LatchState SystemOutput { get; }

        public LatchDetectRecord(LatchDetectMeasurement measurement, LatchState userInput, LatchState systemOutput)
        {
            Measurement = measurement;
            UserInput = userInput;
            SystemOutput = systemOutput;
        }

        /// <summary>
        /// SystemOutput is what the given settings predict for the measurement.
        /// </summary>
        public LatchDetectRecord(LatchDetectMeasurement measurement, LatchState userInput, LatchDetectSettings systemSettings)
            : this(measurement, userInput, LatchDetectBlackBox.IsLatched(measurement.G_Wave, measurement.A_Wave, measurement.V_Wave, new LatchDetectBlackBox.Mode
            {
                G_Upper = systemSettings.G_Wave.UpperTolerance, G_Lower = systemSettings.G_Wave.LowerTolerance, G_Weight = systemSettings.G_Wave.Weight,
                G_Inverted = systemSettings.G_Wave.Inverted ? 1 : 0, G_Enabled = systemSettings.G_Wave.Enabled ? 1 : 0,
                A_Upper = systemSettings.A_Wave.UpperTolerance, A_Lower = systemSettings.A_Wave.LowerTolerance, A_Weight = systemSettings.A_Wave.Weight,
                A_Inverted = systemSettings.A_Wave.Inverted ? 1 : 0, A_Enabled = systemSettings.A_Wave.Enabled ? 1 : 0,
                V_Upper = systemSettings.V_Wave.UpperTolerance, V_Lower = systemSettings.V_Wave.LowerTolerance, V_Weight = systemSettings.V_Wave.Weight,
                V_Inverted = systemSettings.V_Wave.Inverted ? 1 : 0, V_Enabled = systemSettings.V_Wave.Enabled ? 1 : 0,
                LatchScoreTolerance = systemSettings.LatchScoreTolerance,
            }) ? LatchState.Latched : LatchState.NotLatched)
        { }

        /// <summary>
        /// Returns a new record and leaves this one unchanged, so callers must keep the result.
        /// </summary>
        public LatchDetectRecord UpdateSystemOutput(LatchDetectSettings systemSettings)
        {
            return new LatchDetectRecord(Measurement, UserInput, systemSettings);
        }

        /// <summary>
        /// Deferred: nothing is computed until the sequence is enumerated, and each enumeration
        /// runs IsLatched again for every record.
        /// </summary>
        public static IEnumerable<LatchDetectRecord> UpdateSystemOutput(LatchDetectSettings systemSettings, IEnumerable<LatchDetectRecord> records)
        {
            foreach (var record in records) yield return record.UpdateSystemOutput(systemSettings);
        }

        public static IEnumerable<LatchDetectRecord> UpdateSystemOutput(LatchDetectSettings systemSettings, params LatchDetectRecord[] records)
        {
            return UpdateSystemOutput(systemSettings, records.AsEnumerable());
        }

        /// <summary>
        /// Columns are closing speed, A wave, G wave, V wave, user input, system output and time; A
        /// comes before G, and FromCsvLine reads the same order. The time is written as local time
        /// with the local offset, so 18:30:00 UTC on a machine at UTC-06:00 becomes 12:30:00
        /// -06:00, and the measurement constructor turns it back into UTC on reading. Invariant
        /// formatting keeps the decimal separator a period.
        /// </summary>
        public static string ToCsvLine(LatchDetectRecord record)
        {
            return FormattableString.Invariant($"{record.Measurement.ClosingSpeed},{record.Measurement.A_Wave},{record.Measurement.G_Wave},{record.Measurement.V_Wave},{record.UserInput},{record.SystemOutput},{(DateTimeOffset)record.Measurement.DateTaken.LocalDateTime}");
        }

        public static LatchDetectRecord FromCsvLine(string csvLine)
        {
            // Splits on every comma with no quoting. Only the first seven fields are read and any
            // extras are ignored, while fewer than seven cause an IndexOutOfRangeException that is
            // wrapped below.
            var split = csvLine.Split(',');

            float closingSpeed, gWave, aWave, vWave;
            LatchState userInput, systemOutput;
            DateTimeOffset dateTaken;

            try
            {
                closingSpeed = float.Parse(split[0], CultureInfo.InvariantCulture);
                aWave = float.Parse(split[1], CultureInfo.InvariantCulture);
                gWave = float.Parse(split[2], CultureInfo.InvariantCulture);
                vWave = float.Parse(split[3], CultureInfo.InvariantCulture);
                // Enum.Parse accepts the case-sensitive state names that ToCsvLine writes, and
                // also numeric strings.
                userInput = (LatchState)Enum.Parse(typeof(LatchState), split[4]);
                systemOutput = (LatchState)Enum.Parse(typeof(LatchState), split[5]);
                dateTaken = DateTimeOffset.Parse(split[6], CultureInfo.InvariantCulture);
            }
            catch (Exception exception) when (exception is OverflowException || exception is FormatException || exception is IndexOutOfRangeException || exception is ArgumentException)
            {
                throw new FormatException("LatchDetectRecord CSV line is not formatted correctly.", exception);
            }

            return new LatchDetectRecord(
                new LatchDetectMeasurement(closingSpeed, gWave, aWave, vWave, dateTaken), userInput, systemOutput);
        }

        public override string ToString()
        {
            return nameof(UserInput) + " = " + UserInput + " | "
                 + nameof(SystemOutput) + " = " + SystemOutput + " | "
                 + nameof(Measurement) + " = {" + Measurement + "}";
        }

        public override bool Equals(object obj)
        {
            return obj is LatchDetectRecord record && Equals(record);
        }

        /// <summary>
        /// Measurement equality is to the whole second, so records that differ only in sub-second
        /// time are equal. The Distinct call in LatchDetectSettings removes duplicates by this
        /// equality.
        /// </summary>
        public bool Equals(LatchDetectRecord other)
        {
            return Measurement.Equals(other.Measurement)
                && UserInput == other.UserInput
                && SystemOutput == other.SystemOutput;
        }

        public override int GetHashCode()
        {
            int hashCode = 818306250;
            hashCode = hashCode * -1521134295 + Measurement.GetHashCode();
            hashCode = hashCode * -1521134295 + UserInput.GetHashCode();
            hashCode = hashCode * -1521134295 + SystemOutput.GetHashCode();
            return hashCode;
        }

        public static bool operator ==(LatchDetectRecord left, LatchDetectRecord right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(LatchDetectRecord left, LatchDetectRecord right)
        {
            return !(left == right);
        }

        /// <summary>
        /// The measurement order decides first; the user and system states only break ties,
        /// compared by their enum values.
        /// </summary>
        public int CompareTo(LatchDetectRecord other)
        {
            return Comparisons(this, other).FirstOrDefault(comparison => comparison != 0);

            static IEnumerable<int> Comparisons(LatchDetectRecord lhs, LatchDetectRecord rhs)
            {
                yield return lhs.Measurement.CompareTo(rhs.Measurement);
                yield return lhs.UserInput.CompareTo(rhs.UserInput);
                yield return lhs.SystemOutput.CompareTo(rhs.SystemOutput);
            }
        }
    }
}
