/*
 * Describes a latch-detect configuration: a score tolerance, plus an upper and lower tolerance, a
 * weight, an inversion flag and an enable flag for each of the G, A and V waves. Settings are
 * either given directly, which marks them NotApplicable with no source records, or fitted to
 * labelled records by LatchDetectBlackBox.CalculateMode. Fitted settings then re-predict every
 * source record, and Optimality shows whether the fit scored exactly 100.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime;

namespace CalvoMex.EZAnything.Data.LatchDetect
{
    public struct LatchDetectSettings
    {
        public float LatchScoreTolerance { get; }

        public WaveSettings G_Wave { get; }
        public WaveSettings A_Wave { get; }
        public WaveSettings V_Wave { get; }

        public IReadOnlyList<LatchDetectRecord> SourceMeasurements { get; }

        public OptimalityCases Optimality { get; }

        /// <summary>
        /// Hand-set settings. A default(LatchDetectSettings) likewise has null SourceMeasurements
        /// and NotApplicable optimality.
        /// </summary>
        public LatchDetectSettings(float latchScoreTol, WaveSettings gSettings, WaveSettings aSettings, WaveSettings vSettings)
        {
            LatchScoreTolerance = latchScoreTol;

            G_Wave = gSettings;
            A_Wave = aSettings;
            V_Wave = vSettings;

            SourceMeasurements = null;

            Optimality = OptimalityCases.NotApplicable;
        }

        public LatchDetectSettings(params LatchDetectRecord[] optimizeFor) : this(optimizeFor, false)
        { }

        public LatchDetectSettings(LatchDetectRecord[] optimizeFor, bool restrictToAWaveOnly)
        {
            // Duplicates are dropped by record equality, and only records labelled Latched or
            // NotLatched feed the fit; the others still appear in SourceMeasurements.
            var latchedRecords = (optimizeFor = optimizeFor.Distinct().ToArray()).Where(r => r.UserInput == LatchState.Latched || r.UserInput == LatchState.NotLatched).ToArray();

            // Latched maps to target 1.0 and NotLatched to 0.0, and the wave values are widened to
            // double.
            var result = LatchDetectBlackBox.CalculateMode(
                latchedRecords.Select(r => r.UserInput == LatchState.Latched ? 1.0 : 0.0),
                latchedRecords.Select(r => (double)r.Measurement.G_Wave),
                latchedRecords.Select(r => (double)r.Measurement.A_Wave),
                latchedRecords.Select(r => (double)r.Measurement.V_Wave),
                out double score, restrictToAWaveOnly);

            // Any flag value other than exactly 0.0 reads as true.
            G_Wave = new WaveSettings((float)result.G_Upper, (float)result.G_Lower, (float)result.G_Weight, !(result.G_Inverted == 0.0), !(result.G_Enabled == 0.0));
            A_Wave = new WaveSettings((float)result.A_Upper, (float)result.A_Lower, (float)result.A_Weight, !(result.A_Inverted == 0.0), !(result.A_Enabled == 0.0));
            V_Wave = new WaveSettings((float)result.V_Upper, (float)result.V_Lower, (float)result.V_Weight, !(result.V_Inverted == 0.0), !(result.V_Enabled == 0.0));

            LatchScoreTolerance = (float)result.LatchScoreTolerance;

            // A struct constructor must assign every member before this can be used, so these
            // placeholders are set before this is passed below.
            SourceMeasurements = null;

            Optimality = OptimalityCases.NotApplicable;

            // ToArray runs the deferred UpdateSystemOutput now, predicting each distinct record,
            // labelled or not, with the settings just fitted.
            SourceMeasurements = Array.AsReadOnly(LatchDetectRecord.UpdateSystemOutput(this, optimizeFor).ToArray());

            // Only an exact score of 100.0 counts as Perfect; 99.99, for example, gives Mismatch.
            if (score == 100.0)
            {
                Optimality = OptimalityCases.Perfect;
            }
            else
            {
                Optimality = OptimalityCases.Mismatch;
            }
        }

        public struct WaveSettings
        {
            public float UpperTolerance { get; }
            public float LowerTolerance { get; }

            public float Weight { get; }
            public bool Inverted { get; }

            public bool Enabled { get; }

            public WaveSettings(float upperTolerance, float lowerTolerance, float weight, bool inverted, bool enabled)
            {
                UpperTolerance = upperTolerance;
                LowerTolerance = lowerTolerance;

                Weight = weight;
                Inverted = inverted;

                Enabled = enabled;
            }
        }

        public enum OptimalityCases { NotApplicable, Perfect, Mismatch }
    }
}
