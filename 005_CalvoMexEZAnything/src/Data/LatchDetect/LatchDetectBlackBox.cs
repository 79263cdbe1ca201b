/*
 * Learns a Mode from labelled samples of three sensor magnitudes (G, A and V), then uses it to
 * classify single samples as latched or not. A Mode holds thresholds, a direction, a weight and an
 * on/off flag for each channel, plus one overall score threshold. CalculateMode passes the inputs
 * to VGA_Analysis, which splits each channel into latched and not-latched groups and sets
 * Upper/Lower bounds with EZ_F_Prep_PopulationSplit. EZ_F_Prep_OptimalCombination then turns
 * channels off or doubles their weight and sets LatchScoreTolerance, and
 * EZ_F_Validate_ModeSelection reports the percentage of labels the mode reproduces. IsLatched
 * sends one sample through that same validation path. A private vector type with masking,
 * index-gathering and auto-growing indexers carries all the array work; no state is kept between
 * calls, and Mode is a struct passed by value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace CalvoMex.EZAnything.Data.LatchDetect
{
    internal static class LatchDetectBlackBox
    {
        /// <summary>
        /// Parameters learned for one labelled data set. Enabled and Inverted hold 0 or 1 and are
        /// compared against those exact values. Upper/Lower bound the band in which a channel's
        /// score ramps between 0 and its weight, and LatchScoreTolerance is the summed score a
        /// sample must exceed to count as latched.
        /// </summary>
        public struct Mode
        {
            /// <summary>
            /// When Enabled is not exactly 1, EZ_F_SampleScore returns 0 for that channel whatever
            /// the sample is.
            /// </summary>
            public double G_Upper;
            public double G_Lower;
            public double G_Enabled;
            public double G_Inverted;
            public double G_Weight;

            public double A_Upper;
            public double A_Lower;
            public double A_Enabled;
            public double A_Inverted;
            public double A_Weight;

            public double V_Upper;
            public double V_Lower;
            public double V_Enabled;
            public double V_Inverted;
            public double V_Weight;

            /// <summary>
            /// Compared with a strict greater-than in EZ_F_Validate_ModeSelection, so a summed
            /// score equal to it is classed as not latched.
            /// </summary>
            public double LatchScoreTolerance;
        }


        /// <summary>
        /// Calculates a latching mode for given input to fit reference label. Exposes interface to EZAnything BlackBox.
        /// </summary>
        /// <param name="realLatch">1 to is Latched, 0 if Not Latched</param>
        /// <param name="gReal">Magnitude of Galactica's Universal Sensor</param>
        /// <param name="aReal">Magnitude of Aphrodite's Universal Sensor</param>
        /// <param name="vReal">Magnitude of Vesta's Universal Sensor</param>
        /// <param name="restrictToAWaveOnly">Optional: Will only return mode that references only A-wave (Aberration)</param>
        /// <returns>Mode struct comprising of upper and lower bounds, and curve directions.</returns>
        public static Mode CalculateMode(IEnumerable<double> realLatch, IEnumerable<double> gReal, IEnumerable<double> aReal, IEnumerable<double> vReal, out double finalScore, bool restrictToAWaveOnly = false)
        {
            // All four sequences must have the same length or VGA_Analysis throws. finalScore is
            // the rounded percentage of samples whose predicted label matches realLatch under the
            // returned mode.
            VGA_Analysis(new vector(realLatch), new vector(gReal), new vector(aReal), new vector(vReal), out finalScore, out var result, restrictToAWaveOnly);
            return result;
        }

        /// <summary>
        /// Labels are matched against these with exact equality, so a realLatch entry such as 0.9
        /// lands in neither the latched nor the not-latched group.
        /// </summary>
        public const double TRUE = 1;
        public const double FALSE = 0;

        public const double LATCHED = 1;
        public const double NOTLATCHED = 0;

        /// <summary>
        /// Calculates whether or not an input sample point is Latched given a pre-analyzed latching mode.
        /// </summary>
        /// <param name="gReal">Magnitude of Galactica's Universal Sensor</param>
        /// <param name="aReal">Magnitude of Aphrodite's Universal Sensor</param>
        /// <param name="vReal">Magnitude of Vesta's Universal Sensor</param>
        /// <param name="mode">Pre-analyzed latching mode. Gets calculated from CalculateMode.</param>
        /// <returns>True if Latched, and False if NotLatched</returns>
        public static bool IsLatched(double gReal, double aReal, double vReal, Mode mode)
        {
            // The arguments go in V, G, A order to match the validator's parameters. A single zero
            // label is passed only so the length check passes; the match score it yields is
            // discarded and only the predicted label is read.
            EZ_F_Validate_ModeSelection(new vector() { vReal }, new vector() { gReal }, new vector() { aReal }, new vector() { 0 }, mode, out double score, out var latched);

            return latched[0] != 0;
        }

        /// <summary>
        /// Returns the positions of nonzero entries as doubles, e.g. {1, 0, 1} gives {0, 2}. It is
        /// used with the == mask operator to collect the latched and not-latched sample indices.
        /// </summary>
        private static vector find(vector vector)
        {
            if (vector == null) throw new ArgumentNullException(nameof(vector));

            return new(indices());

            IEnumerable<double> indices()
            {
                for (int i = 0; i < vector.Length; i++)
                {
                    if (vector[i] != 0) yield return i;
                }
            }
        }

        /// <summary>
        /// A growable array of doubles. Reads past the end return 0 instead of throwing, and writes
        /// past the end extend the array, which lets callers fill a new vector simply by assigning
        /// index 0, 1, 2 and so on.
        /// </summary>
        class vector : IEnumerable<double>
        {
            public vector()
            {
                _csharpArray = Array.Empty<double>();
            }

            public vector(IEnumerable<double> values)
            {
                _csharpArray = values.ToArray();
            }

            /// <summary>
            /// Each call allocates a new array one element longer and copies the old contents, so
            /// building an n-element vector this way costs n copies.
            /// </summary>
            public void Add(double value)
            {
                var oldArray = _csharpArray;
                _csharpArray = new double[oldArray.Length + 1];
                oldArray.CopyTo(_csharpArray, 0);
                _csharpArray[oldArray.Length] = value;
            }

            public double this[int index]
            {
                get
                {
                    // Any index at or beyond Length reads as 0. A negative index still reaches the
                    // backing array and throws.
                    if (index < Length) return _csharpArray[index];
                    else return 0;
                }
                set
                {
                    // Writing at Length appends one element. Writing further out pads the gap with
                    // zeros, e.g. setting index 4 on a 2-element vector gives {a, b, 0, 0, value}.
                    if (index < Length) _csharpArray[index] = value;
                    else if (index == Length) Add(value);
                    else
                    {
                        var newArray = new double[index + 1];
                        _csharpArray.CopyTo(newArray, 0);
                        newArray[index] = value;
                        _csharpArray = newArray;
                    }
                }
            }

            /// <summary>
            /// Gathers the elements at the given positions, in order, into a new vector. Each index
            /// is cast from double to int, and out-of-range positions produce 0 through the scalar
            /// getter.
            /// </summary>
            public vector this[vector indices]
            {
                get
                {
                    if (indices == null) throw new ArgumentNullException(nameof(indices));

                    return new(values());

                    IEnumerable<double> values()
                    {
                        foreach (int index in indices)
                        {
                            yield return this[index];
                        }
                    }
                }
            }

            /// <summary>
            /// Returns an element-wise mask rather than a bool, e.g. {1, 0, 1} == 1 gives {1, 0,
            /// 1}. This is the input find expects.
            /// </summary>
            public static vector operator ==(vector lhs, double rhs)
            {
                return new(values());

                IEnumerable<double> values()
                {
                    foreach (double value in lhs)
                    {
                        yield return value == rhs ? 1.0 : 0.0;
                    }
                    yield break;
                }
            }

            /// <summary>
            /// The inverse mask of ==, with 1 wherever an element differs from rhs.
            /// </summary>
            public static vector operator !=(vector lhs, double rhs)
            {
                return new(values());

                IEnumerable<double> values()
                {
                    foreach (double value in lhs)
                    {
                        yield return value != rhs ? 1.0 : 0.0;
                    }
                    yield break;
                }
            }

            public int Length => _csharpArray.Length;

            public IEnumerator<double> GetEnumerator()
            {
                return (_csharpArray as IEnumerable<double>).GetEnumerator();
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            public override bool Equals(object obj)
            {
                // Arrays do not override equality, so the default comparer compares references,
                // and two vectors are equal only when they share the same backing array.
                return obj is vector vector &&
                       EqualityComparer<double[]>.Default.Equals(_csharpArray, vector._csharpArray);
            }

            public override int GetHashCode()
            {
                return -312664082 + EqualityComparer<double[]>.Default.GetHashCode(_csharpArray);
            }

            double[] _csharpArray;
        }

        /// <summary>
        /// These helpers throw on null. mean, std, min and max return NaN for an empty vector, so
        /// an empty latched or not-latched group sends NaN into later comparisons and arithmetic.
        /// </summary>
        private static int size(vector vector)
        {
            if (vector == null) throw new ArgumentNullException(nameof(vector));

            return vector.Length;
        }

        private static bool isempty(vector vector)
        {
            if (vector == null) throw new ArgumentNullException(nameof(vector));

            return vector.Length <= 0;
        }

        private static double round(double value)
        {
            // Halves round away from zero, so a score of 62.5 becomes 63 instead of the banker's
            // 62.
            return Math.Round(value, MidpointRounding.AwayFromZero);
        }

        private static double abs(double value)
        {
            return Math.Abs(value);
        }

        private static double mean(vector vector)
        {
            if (vector == null) throw new ArgumentNullException(nameof(vector));

            if (vector.Length == 0) return double.NaN;

            return vector.Average();
        }

        private static double std(vector vector)
        {
            if (vector == null) throw new ArgumentNullException(nameof(vector));

            if (vector.Length == 0) return double.NaN;
            else if (vector.Length == 1) return 0;
            else
            {
                double avg = mean(vector);
                // Sample standard deviation with an n - 1 divisor. A single value returns 0 before
                // this line is reached, so there is no division by zero.
                return Math.Sqrt(vector.Sum(v => Math.Pow(v - avg, 2)) / (vector.Count() - 1));
            }
        }

        private static double min(vector vector)
        {
            if (vector == null) throw new ArgumentNullException(nameof(vector));

            if (vector.Length == 0) return double.NaN;

            return vector.Min();
        }

        private static double max(vector vector)
        {
            if (vector == null) throw new ArgumentNullException(nameof(vector));

            if (vector.Length == 0) return double.NaN;

            return vector.Max();
        }

        /// <summary>
        /// Fills in starting values so every field of the out struct is assigned. VGA_Analysis
        /// later overwrites the bounds, directions, weights and tolerance from the data.
        /// </summary>
        private static void Set_Default_Profile(out Mode Mode)
        {
            Mode.G_Upper = 100;
            Mode.G_Lower = 85;
            Mode.G_Enabled = 1;
            Mode.G_Inverted = 0;
            Mode.G_Weight = 1;
            Mode.A_Upper = .15;
            Mode.A_Lower = .1;
            Mode.A_Enabled = 1;
            Mode.A_Inverted = 0;
            Mode.A_Weight = 1;
            Mode.V_Upper = .20;
            Mode.V_Lower = .20;
            Mode.V_Enabled = 1;
            Mode.V_Inverted = 0;
            Mode.V_Weight = 1;
            Mode.LatchScoreTolerance = 1.1;
        }

        /// <summary>
        /// Tuple-returning wrapper that always runs the analysis with every channel allowed.
        /// </summary>
        private static (double FinalScore, Mode Mode) VGA_Analysis(vector RealLatch, vector G_Real, vector A_Real, vector V_Real)
        {
            VGA_Analysis(RealLatch, G_Real, A_Real, V_Real, out var FinalScore, out var Mode, false);
            return (FinalScore, Mode);
        }

        private static void VGA_Analysis(vector RealLatch, vector G_Real, vector A_Real, vector V_Real, out double FinalScore, out Mode Mode, bool restrictToAWaveOnly = false)
        {
            // The per-channel populations below are gathered with the same index sets, so all four
            // vectors have to line up sample for sample.
            if (RealLatch.Length != G_Real.Length || RealLatch.Length != A_Real.Length || RealLatch.Length != V_Real.Length)
            {
                throw new ArgumentException("All arrays must be the same length. " +
                    $"{nameof(RealLatch)}: {RealLatch.Length}, " +
                    $"{nameof(G_Real)}: {G_Real.Length}, " +
                    $"{nameof(A_Real)}: {A_Real.Length}, " +
                    $"{nameof(V_Real)}: {V_Real.Length}");
            }

            Set_Default_Profile(out Mode);
            // The latched and not-latched sample positions are computed once and reused to split
            // every channel.
            var L_Index = find(RealLatch == TRUE);
            var NL_Index = find(RealLatch == FALSE);

            Mode.V_Enabled = 1;
            Mode.G_Enabled = 1;
            Mode.A_Enabled = 1;
            Mode.V_Weight = 1;
            Mode.G_Weight = 1;
            Mode.A_Weight = 1;

            // EZ_F_Prep_OptimalCombination only ever clears Enabled or raises Weight. Channels
            // switched off here therefore stay off, and their scores are multiplied by zero.
            if (restrictToAWaveOnly)
            {
                Mode.G_Enabled = 0;
                Mode.V_Enabled = 0;
            }

            // Each channel is split into its latched and not-latched values, and the two groups
            // set that channel's bounds and direction. The latched group is passed first as the
            // expected high side.
            var Latch_V_Population = V_Real[L_Index];
            var NL_V_Population = V_Real[NL_Index];
            // V Wave Analysis
            (Mode.V_Upper, Mode.V_Lower, Mode.V_Inverted) = EZ_F_Prep_PopulationSplit(Latch_V_Population, NL_V_Population);


            // G Wave Analysis
            var Latch_G_Population = G_Real[L_Index];
            var NL_G_Population = G_Real[NL_Index];
            (Mode.G_Upper, Mode.G_Lower, Mode.G_Inverted) = EZ_F_Prep_PopulationSplit(Latch_G_Population, NL_G_Population);

            // A Wave Analysis
            var Latch_A_Population = A_Real[L_Index];
            var NL_A_Population = A_Real[NL_Index];
            (Mode.A_Upper, Mode.A_Lower, Mode.A_Inverted) = EZ_F_Prep_PopulationSplit(Latch_A_Population, NL_A_Population);

            // The order matters. Combination needs the bounds set above to score each channel, and
            // validation needs the enables, weights and tolerance that combination returns.
            Mode = EZ_F_Prep_OptimalCombination(V_Real, G_Real, A_Real, RealLatch, Mode);
            (FinalScore, _) = EZ_F_Validate_ModeSelection(V_Real, G_Real, A_Real, RealLatch, Mode);
        }

        private static (double UpperTol, double LowerTol, double Inverted) EZ_F_Prep_PopulationSplit(vector UpperPopulation, vector LowerPopulation)
        {
            EZ_F_Prep_PopulationSplit(UpperPopulation, LowerPopulation, out var UpperTol, out var LowerTol, out var Inverted);
            return (UpperTol, LowerTol, Inverted);
        }

        /// <summary>
        /// Sets a threshold band between two groups of values. If the first group's mean does not
        /// exceed the second's, the channel is flagged Inverted and the groups are swapped, so the
        /// group called Upper always has the higher mean.
        /// </summary>
        private static void EZ_F_Prep_PopulationSplit(vector UpperPopulation, vector LowerPopulation, out double UpperTol, out double LowerTol, out double Inverted)
        {
            double UpperMean = mean(UpperPopulation);
            double LowerMean = mean(LowerPopulation);

            // Are the population indyces inverted?
            // i.e Latched has lower index values than NotLatched
            if (UpperMean > LowerMean)
            {
                Inverted = 0;
            }
            else
            {
                Inverted = 1;
                var temp = UpperPopulation;
                UpperPopulation = LowerPopulation;
                LowerPopulation = temp;
            }

            // Only the spread and the facing edges of each group matter from here on: the lowest
            // value of the high group and the highest value of the low group.
            double UpperStd = std(UpperPopulation);
            double UpperMin = min(UpperPopulation);

            double LowerStd = std(LowerPopulation);
            double LowerMax = max(LowerPopulation);

            // Control for population overlap 
            if (UpperMin > LowerMax)
            {
                // When the groups do not overlap, half the gap is shared out in proportion to the
                // groups' spreads. Example: high {10,12,14} (min 10, std 2) and low {2,4,6} (max
                // 6, std 2) give midpoint 2 and shares of 1 each, so UpperTol = 9 and LowerTol =
                // 7.
                var midpoint = (UpperMin - LowerMax) / 2;
                var weightedH2 = midpoint * UpperStd / (UpperStd + LowerStd);
                var weightedH1 = midpoint * LowerStd / (UpperStd + LowerStd);
                UpperTol = UpperMin - weightedH2;
                LowerTol = LowerMax + weightedH1;
            }
            else
            {
                // When the groups overlap, the same proportional shares are added outward instead.
                // UpperTol moves above the low group's maximum and LowerTol below the high group's
                // minimum, so the band covers the whole overlap.
                var midpoint = (LowerMax - UpperMin) / 2;
                var weightedH2 = midpoint * UpperStd / (UpperStd + LowerStd);
                var weightedH1 = midpoint * LowerStd / (UpperStd + LowerStd);
                UpperTol = LowerMax + weightedH1;
                LowerTol = UpperMin - weightedH2;
            }
        }

        /// <summary>
        /// Scores each channel on its own against the labels, then decides which channels count and
        /// how much. The returned copy of Mode carries the new enables, weights and
        /// LatchScoreTolerance.
        /// </summary>
        private static Mode EZ_F_Prep_OptimalCombination(vector V_Real, vector G_Real, vector A_Real, vector RealLatch, Mode Mode)
        {
            if (RealLatch.Length != G_Real.Length || RealLatch.Length != A_Real.Length || RealLatch.Length != V_Real.Length)
            {
                throw new ArgumentException("All arrays must be the same length. " +
                    $"{nameof(RealLatch)}: {RealLatch.Length}, " +
                    $"{nameof(G_Real)}: {G_Real.Length}, " +
                    $"{nameof(A_Real)}: {A_Real.Length}, " +
                    $"{nameof(V_Real)}: {V_Real.Length}");
            }

            // At this point every weight is still 1 from VGA_Analysis, so each per-sample score
            // lies between 0 and 1.
            var (V_PopulationScore, V_VectorScore) = EZ_F_Prep_PopulationScore(V_Real, RealLatch, Mode.V_Upper, Mode.V_Lower, Mode.V_Weight, Mode.V_Inverted, Mode.V_Enabled);
            var (G_PopulationScore, G_VectorScore) = EZ_F_Prep_PopulationScore(G_Real, RealLatch, Mode.G_Upper, Mode.G_Lower, Mode.G_Weight, Mode.G_Inverted, Mode.G_Enabled);
            var (A_PopulationScore, A_VectorScore) = EZ_F_Prep_PopulationScore(A_Real, RealLatch, Mode.A_Upper, Mode.A_Lower, Mode.A_Weight, Mode.A_Inverted, Mode.A_Enabled);

            // A channel whose exact 0/1 hits fall below half the samples is switched off. A
            // channel with a perfect exact hit rate gets double weight.
            if (V_PopulationScore.Latch_Bin < 50)
            {
                Mode.V_Enabled = 0;
            }
            if (V_PopulationScore.Latch_Bin == 100)
            {
                Mode.V_Weight = 2;
            }

            if (G_PopulationScore.Latch_Bin < 50)
            {
                Mode.G_Enabled = 0;
            }
            if (G_PopulationScore.Latch_Bin == 100)
            {
                Mode.G_Weight = 2;
            }

            if (A_PopulationScore.Latch_Bin < 50)
            {
                Mode.A_Enabled = 0;
            }
            if (A_PopulationScore.Latch_Bin == 100)
            {
                Mode.A_Weight = 2;
            }

            int num = size(G_VectorScore);
            vector final_score_vector = new();

            for (int counter = 0; counter < num; counter++)
            {
                // Each sample's combined score is the sum of the channel scores, each scaled by
                // that channel's weight and enable. Reading G, A and V at the same counter relies
                // on all three score vectors having the same length.
                final_score_vector[counter] = G_VectorScore[counter] * Mode.G_Weight * Mode.G_Enabled + A_VectorScore[counter] * Mode.A_Weight * Mode.A_Enabled + V_VectorScore[counter] * Mode.V_Weight * Mode.V_Enabled;
            }

            var L_Index = find(RealLatch == TRUE);
            var NL_Index = find(RealLatch == FALSE);
            // The tolerance is half the span from the highest combined score of any latched sample
            // to the lowest combined score of any not-latched sample. Example: 3 and 0 give 1.5.
            Mode.LatchScoreTolerance = (max(final_score_vector[L_Index]) - min(final_score_vector[NL_Index])) / 2.0;

            return Mode;
        }

        private static (PopulationScore PopulationScore, vector SampleScore) EZ_F_Prep_PopulationScore(vector Population, vector RealLatch, double Upper, double Lower, double Weight, double Inverted, double Enabled)
        {
            EZ_F_Prep_PopulationScore(Population, RealLatch, Upper, Lower, Weight, Inverted, Enabled, out var PopulationScore, out var SampleScore);
            return (PopulationScore, SampleScore);
        }

        private struct PopulationScore
        {
            public double Latch_Bin;
            public double Latch_Int;
            public double Ratio;

        }

        /// <summary>
        /// Scores every sample of one channel and summarises how well the scores agree with the
        /// labels. Latch_Bin and Latch_Int are percentages rounded to whole numbers, and
        /// SampleScore keeps the per-sample values for the caller to combine.
        /// </summary>
        private static void EZ_F_Prep_PopulationScore(vector Population, vector RealLatch, double Upper, double Lower, double Weight, double Inverted, double Enabled, out PopulationScore PopulationScore, out vector SampleScore)
        {
            if (Population.Length != RealLatch.Length)
            {
                throw new ArgumentException("Arrays must be the same length. " +
                    $"{nameof(Population)}: {Population.Length}, " +
                    $"{nameof(RealLatch)}: {RealLatch.Length}");
            }

            SampleScore = new();
            PopulationScore = new()
            {
                Latch_Bin = 0,
                Latch_Int = 0,
            };

            int num = size(Population);

            for (int i = 0; i < num; i++)
            {
                SampleScore[i] = EZ_F_SampleScore(Population[i], Upper, Lower, Weight, Inverted, Enabled);

                // Latch_Bin counts samples whose score is exactly 1 on a latched label, or exactly
                // 0 on a not-latched label. Latch_Int counts the other samples whose fractional
                // score leans the correct way across 0.5. A partial score on the wrong side is not
                // counted in either.
                if (SampleScore[i] != -1)
                {
                    if (SampleScore[i] == 1 && RealLatch[i] == 1)
                    {
                        PopulationScore.Latch_Bin += 1;
                    }
                    else if (SampleScore[i] == 0 && RealLatch[i] == 0)
                    {
                        PopulationScore.Latch_Bin += 1;
                    }
                    else if (SampleScore[i] > 0.5 && RealLatch[i] == 1)
                    {
                        PopulationScore.Latch_Int += 1;
                    }
                    else if (SampleScore[i] < 0.5 && RealLatch[i] == 0)
                    {
                        PopulationScore.Latch_Int += 1;
                    }
                }
            }

            // Example: 8 exact hits out of 10 samples gives 80. Because num is the sample count,
            // an empty population gives 0/0 here.
            PopulationScore.Latch_Bin = round(PopulationScore.Latch_Bin / num * 100);
            PopulationScore.Latch_Int = round(PopulationScore.Latch_Int / num * 100);

            var L_Index = find(RealLatch == TRUE);
            var NL_Index = find(RealLatch == FALSE);

            // Ratio compares the distance between the two label means with the width of the band,
            // and always divides the smaller by the larger so it stays within 0 to 1. When the two
            // are equal no branch fires, and Ratio keeps its initial 0.
            var Latch_Mean = abs(mean(Population[L_Index]) - mean(Population[NL_Index]));
            double Tol_Dif = abs(Upper - Lower);

            if (Tol_Dif == 0 || Latch_Mean == 0)
            {
                PopulationScore.Ratio = 0;
            }
            else if (Latch_Mean < Tol_Dif)
            {
                PopulationScore.Ratio = Latch_Mean / Tol_Dif;
            }
            else if (Latch_Mean > Tol_Dif)
            {
                PopulationScore.Ratio = Tol_Dif / Latch_Mean;
            }
        }

        private static double EZ_F_SampleScore(double sample, double Upper, double Lower, double Weight, double Inverted, double Enabled)
        {
            EZ_F_SampleScore(sample, Upper, Lower, Weight, Inverted, Enabled, out var Score);
            return Score;
        }


        /// <summary>
        /// Maps one sample to a score between 0 and Weight. In normal direction, values at or above
        /// Upper score the full weight, values below Lower score 0, and values in between ramp
        /// linearly. With Upper 9, Lower 7 and Weight 1, a sample of 8 scores 0.5.
        /// </summary>
        private static void EZ_F_SampleScore(double sample, double Upper, double Lower, double Weight, double Inverted, double Enabled, out double Score)
        {
            if (Enabled == 1)
            {
                // In inverted direction the roles flip: values below Lower score the full weight,
                // values above Upper score 0, and the ramp falls as the sample rises.
                if ((Inverted == 0 && sample >= Upper) || (Inverted == 1 && sample < Lower))
                {
                    Score = 1 * Weight;
                }
                else if ((Inverted == 0 && sample < Lower) || (Inverted == 1 && sample > Upper))
                {
                    Score = 0;
                }
                else if (Inverted == 0)
                {
                    Score = (sample - Lower) / (Upper - Lower) * Weight;
                }
                else if (Inverted == 1)
                {
                    Score = (1 - ((sample - Lower) / (Upper - Lower))) * Weight;
                }
                else
                {
                    // Reached only when Inverted is neither exactly 0 nor exactly 1.
                    Score = 0;
                }
            }
            else
            {
                Score = 0;
            }
        }

        private static (double Score, vector Latched) EZ_F_Validate_ModeSelection(vector V_Real, vector G_Real, vector A_Real, vector RealLatch, Mode Mode)
        {
            EZ_F_Validate_ModeSelection(V_Real, G_Real, A_Real, RealLatch, Mode, out var Score, out var Latched);
            return (Score, Latched);
        }

        /// <summary>
        /// Applies a finished Mode to every sample. It sums the three channel scores, predicts
        /// latched when the sum exceeds LatchScoreTolerance, and counts how many predictions equal
        /// the given labels.
        /// </summary>
        private static void EZ_F_Validate_ModeSelection(vector V_Real, vector G_Real, vector A_Real, vector RealLatch, Mode Mode, out double Score, out vector Latched)
        {
            if (RealLatch.Length != G_Real.Length || RealLatch.Length != A_Real.Length || RealLatch.Length != V_Real.Length)
            {
                throw new ArgumentException("All arrays must be the same length. " +
                    $"{nameof(RealLatch)}: {RealLatch.Length}, " +
                    $"{nameof(G_Real)}: {G_Real.Length}, " +
                    $"{nameof(A_Real)}: {A_Real.Length}, " +
                    $"{nameof(V_Real)}: {V_Real.Length}");
            }

            vector V_VectorScore = new();
            vector G_VectorScore = new();
            vector A_VectorScore = new();
            vector FinalScore = new();
            Latched = new();
            Score = 0;

            int SampleSize = size(V_Real);

            for (int i = 0; i < SampleSize; i++)
            {
                // Weights and enables are applied inside EZ_F_SampleScore, so the plain sum below
                // already reflects them. A disabled channel adds 0.
                V_VectorScore[i] = EZ_F_SampleScore(V_Real[i], Mode.V_Upper, Mode.V_Lower, Mode.V_Weight, Mode.V_Inverted, Mode.V_Enabled);
                G_VectorScore[i] = EZ_F_SampleScore(G_Real[i], Mode.G_Upper, Mode.G_Lower, Mode.G_Weight, Mode.G_Inverted, Mode.G_Enabled);
                A_VectorScore[i] = EZ_F_SampleScore(A_Real[i], Mode.A_Upper, Mode.A_Lower, Mode.A_Weight, Mode.A_Inverted, Mode.A_Enabled);
                FinalScore[i] = V_VectorScore[i] + G_VectorScore[i] + A_VectorScore[i];

                if (FinalScore[i] > Mode.LatchScoreTolerance)
                { Latched[i] = 1; }
                else
                { Latched[i] = 0; }

                // Labels are matched with exact equality, so a label that is neither 0 nor 1 can
                // never count as a match.
                if (Latched[i] == RealLatch[i])
                { Score += 1; }
            }

            // Result is the matching percentage rounded away from zero, e.g. 7 matches out of 8
            // samples gives 87.5, reported as 88. An empty input gives 0/0.
            Score = round((Score / SampleSize) * 100);
        }
    }
}
