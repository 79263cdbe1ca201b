/*
 * Builds measurements from what gauges and pods send. The gauge and window constructors both chain
 * into the nine-argument constructor, which chains to this() and sets Device; setting Device also
 * fills the stored serial number and device type. Each pod factory goes through the private Pod
 * helper. Pod wraps the EZDevice in a new EZSimpleDevice and takes the device's location, LEDs and
 * current model as they are at that moment. It sets CompleteMeasurementId to Guid.Empty and files
 * the secondary values in Details under fixed names. ForceLike and Closing hold the code shared by
 * Force/Push and by Energy/ClosingSpeed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace CalvoMex.EZAnything.Data.Models
{
    /// <summary>
    /// The device a measurement came from, and the ways the routers build measurements from what a
    /// gauge or pod sends.
    /// </summary>
    public partial class Measurement
    {
        /// <summary>
        /// Not mapped to storage. Only EZDevice_Serial and EZDevice_Type, which the Device setter
        /// fills, describe the device in stored data.
        /// </summary>
        private EZSimpleDevice device;

        /// <summary>The gauge's reading of a closing: its value, gap values and lights.</summary>
        public Measurement(double rawValue, double rawHighestUnclosedValue, double rawLowestClosedValue, double rawAverageValue, MeasurementType type,
            EZSimpleDevice device, Location location, Guid completeMeasurementId, LedState leds, ToleranceGroup toleranceGroup, double? radius)
            : this(rawValue, type, device, location, completeMeasurementId, rawAverageValue, leds, toleranceGroup, radius)
        {
            // The two gap values are set after the chained constructor, because that constructor
            // has no parameters for them.
            RawHighestUnclosedValue = rawHighestUnclosedValue;
            RawLowestClosedValue = rawLowestClosedValue;
        }

        /// <summary>
        /// Every other constructor in this file ends here. Radius may be null; ShouldHaveRadius
        /// tells which types carry one.
        /// </summary>
        public Measurement(double rawValue, MeasurementType type, EZSimpleDevice device, Location location, Guid completeMeasurementId,
            double rawAverageValue, LedState leds, ToleranceGroup toleranceGroup, double? radius) : this()
        {
            RawValue = rawValue;
            RawAverageValue = rawAverageValue;
            Type = type;
            // Goes through the Device setter, so the serial number and type are stored as well.
            Device = device;
            Location = location;
            CompleteMeasurementId = completeMeasurementId;
            Leds = leds;
            ToleranceGroup = toleranceGroup;
            Radius = radius;
        }

        /// <summary>A window gauge's reading.</summary>
        public Measurement(double displayValue, double windowDisplacement, double doorOpeningSpeed, double nominal, MeasurementType type,
            double windowRadius, double radius, EZSimpleDevice device, Location location, Guid completeMeasurementId, LedState leds, bool isClosed)
            : this(displayValue, type, device, location, completeMeasurementId, displayValue, leds, null, radius)
        {
            // The chained call has already used displayValue as both the raw and the average
            // value, with no tolerance group. This sets the window-only values on top.
            DisplayValue = displayValue;
            WindowDisplacement = windowDisplacement;
            DoorOpeningSpeed = doorOpeningSpeed;
            Nominal = nominal;
            WindowRadius = windowRadius;
            // The caller decides IsClosed here, while the pod constructors below leave it alone
            // except in Closing.
            IsClosed = isClosed;
        }

        /// <summary>The device; setting it also sets the stored serial number and type.</summary>
        [NotMapped]
        public EZSimpleDevice Device
        {
            get => device;
            set
            {
                device = value;
                // Setting null clears the device but leaves the serial number and type from the
                // last non-null device.
                if (value == null)
                    return;
                EZDevice_Serial = value.SerialNumber;
                EZDevice_Type = value.Type;
            }
        }

        // A pod's verdict on its reading, and the values it sends besides the main one.
        [NotMapped]
        public Verdict Verdict { get; set; }
        [NotMapped]
        public Evaluation Evaluation { get; set; }
        [NotMapped]
        public bool IsVerdict { get; set; }
        /// <summary>
        /// Get-only and created with the measurement, so it is never null. Values are doubles, so
        /// flags are stored as 1 or 0 and counts or indexes are widened.
        /// </summary>
        [NotMapped]
        public Dictionary<string, double> Details { get; } = new Dictionary<string, double>();

        /// <summary>
        /// The main value goes into both RawValue and RawAverageValue, with no tolerance group and
        /// no radius. Callers that have a separate average overwrite RawAverageValue afterwards.
        /// </summary>
        private static Measurement Pod(MeasurementType type, double value, bool isVerdict, Evaluation evaluation, Verdict verdict, EZDevice device,
            params (string Name, double Value)[] details)
        {
            var measurement = new Measurement(value, type, new EZSimpleDevice(device), device.Location, Guid.Empty, value, device.Leds, null, null)
            {
                IsVerdict = isVerdict,
                Evaluation = evaluation,
                Verdict = verdict,
                Model = device.CurrentModel,
            };
            // Written through the indexer, so a repeated name keeps its last value instead of
            // throwing.
            foreach (var (name, detail) in details)
                measurement.Details[name] = detail;
            return measurement;
        }

        public static Measurement Force(float forceX, float forceY, float forceZ, float value, float maximum, float minimum, float average, float median,
            bool isVerdict, Evaluation evaluation, Verdict verdict, EZDevice device)
            => ForceLike(MeasurementType.Force, forceX, forceY, forceZ, value, maximum, minimum, average, median, isVerdict, evaluation, verdict, device);

        public static Measurement Push(float forceX, float forceY, float forceZ, float value, float maximum, float minimum, float average, float median,
            bool isVerdict, Evaluation evaluation, Verdict verdict, EZDevice device)
            => ForceLike(MeasurementType.Push, forceX, forceY, forceZ, value, maximum, minimum, average, median, isVerdict, evaluation, verdict, device);

        /// <summary>
        /// Force and Push differ only in their type. The average replaces the value that Pod put in
        /// RawAverageValue, and the remaining statistics and the three axis forces go into Details.
        /// </summary>
        private static Measurement ForceLike(MeasurementType type, float forceX, float forceY, float forceZ, float value, float maximum, float minimum,
            float average, float median, bool isVerdict, Evaluation evaluation, Verdict verdict, EZDevice device)
        {
            var measurement = Pod(type, value, isVerdict, evaluation, verdict, device,
                ("Maximum", maximum), ("Minimum", minimum), ("Median", median), ("ForceX", forceX), ("ForceY", forceY), ("ForceZ", forceZ));
            measurement.RawAverageValue = average;
            return measurement;
        }

        /// <summary>
        /// DynamicCapture becomes 1 or 0 because Details holds only doubles.
        /// </summary>
        public static Measurement DoorAngle(float value, float finalValue, bool isVerdict, bool isDynamicCapture, Evaluation evaluation, Verdict verdict, EZDevice device)
            => Pod(MeasurementType.DoorAngle, value, isVerdict, evaluation, verdict, device, ("Final", finalValue), ("DynamicCapture", isDynamicCapture ? 1 : 0));

        /// <summary>
        /// X is both the main value and a detail, and Y goes only into Details.
        /// </summary>
        public static Measurement HingeTip(float x, float y, float finalX, float finalY, bool isVerdict, bool isDynamicCapture, Evaluation evaluation, Verdict verdict, EZDevice device)
            => Pod(MeasurementType.Hingetip, x, isVerdict, evaluation, verdict, device,
                ("X", x), ("Y", y), ("FinalX", finalX), ("FinalY", finalY), ("DynamicCapture", isDynamicCapture ? 1 : 0));

        /// <summary>
        /// Only slope, the two points and the continuous flag go into Details. The friction,
        /// normalized friction, speed and final friction go into their own properties.
        /// </summary>
        public static Measurement Friction(float friction, float normalizedFriction, float speed, float slope, float lowPoint, float highPoint, float finalFriction,
            bool isVerdict, bool isContinuous, Evaluation evaluation, Verdict verdict, EZDevice device)
        {
            var measurement = Pod(MeasurementType.Friction, friction, isVerdict, evaluation, verdict, device,
                ("Slope", slope), ("LowPoint", lowPoint), ("HighPoint", highPoint), ("Continuous", isContinuous ? 1 : 0));
            measurement.CurrentFriction = friction;
            measurement.CurrentNormalizedFriction = normalizedFriction;
            measurement.CurrentSpeed = speed;
            measurement.FinalFriction = finalFriction;
            return measurement;
        }

        /// <summary>
        /// The maximum is the main value and averageMaximum becomes the average. The maximum gets
        /// no entry of its own in Details, while the other eight readings do.
        /// </summary>
        public static Measurement Pressure(float maximum, float minimum, float leverage, float averageMaximum, float averageMinimum, float averageLeverage,
            float peakMaximum, float peakMinimum, float peakLeverage, bool isVerdict, Evaluation evaluation, Verdict verdict, EZDevice device)
        {
            var measurement = Pod(MeasurementType.Pressure, maximum, isVerdict, evaluation, verdict, device,
                ("Minimum", minimum), ("Leverage", leverage), ("AverageMinimum", averageMinimum), ("AverageLeverage", averageLeverage),
                ("PeakMaximum", peakMaximum), ("PeakMinimum", peakMinimum), ("PeakLeverage", peakLeverage));
            measurement.RawAverageValue = averageMaximum;
            return measurement;
        }

        /// <summary>
        /// The arguments go to Closing in its own order: final value, lowest closed, highest
        /// unclosed, multi-low, multi-high.
        /// </summary>
        public static Measurement Energy(float energy, float finalEnergy, float lowestClosed, float highestUnclosed, float multiLow, float multiHigh,
            bool isVerdict, bool isLatched, Evaluation evaluation, Verdict verdict, EZDevice device)
            => Closing(MeasurementType.Energy, energy, finalEnergy, lowestClosed, highestUnclosed, multiLow, multiHigh, isVerdict, isLatched, evaluation, verdict, device);

        /// <summary>
        /// This method takes highestUnclosed before lowestClosed and multiHigh before multiLow,
        /// unlike Energy, and reorders them for Closing. Check the order of any new arguments
        /// against Closing's signature.
        /// </summary>
        public static Measurement ClosingSpeed(float speed, float highestUnclosed, float lowestClosed, float finalSpeed, float multiHigh, float multiLow,
            bool isVerdict, bool isLatched, Evaluation evaluation, Verdict verdict, EZDevice device)
            => Closing(MeasurementType.ClosingSpeed, speed, finalSpeed, lowestClosed, highestUnclosed, multiLow, multiHigh, isVerdict, isLatched, evaluation, verdict, device);

        /// <summary>
        /// isLatched becomes IsClosed, which Location.MarkLowestClosed reads when it chooses the
        /// lowest closed Energy or ClosingSpeed measurement.
        /// </summary>
        private static Measurement Closing(MeasurementType type, float value, float finalValue, float lowestClosed, float highestUnclosed, float multiLow, float multiHigh,
            bool isVerdict, bool isLatched, Evaluation evaluation, Verdict verdict, EZDevice device)
        {
            var measurement = Pod(type, value, isVerdict, evaluation, verdict, device, ("Final", finalValue), ("MultiLow", multiLow), ("MultiHigh", multiHigh));
            measurement.RawLowestClosedValue = lowestClosed;
            measurement.RawHighestUnclosedValue = highestUnclosed;
            measurement.IsClosed = isLatched;
            return measurement;
        }

        /// <summary>
        /// Only the final value goes into Details.
        /// </summary>
        public static Measurement Spring(float value, float finalValue, bool isVerdict, Evaluation evaluation, Verdict verdict, EZDevice device)
            => Pod(MeasurementType.SpringSpeed, value, isVerdict, evaluation, verdict, device, ("Final", finalValue));

        /// <summary>
        /// The shake values are stored in the friction properties, and the type is
        /// WindowDisplacement. It adds nothing to Details.
        /// </summary>
        public static Measurement WindowVibration(float shake, float normalizedShake, float speed, float nominalShake, float finalShake,
            bool isVerdict, Evaluation evaluation, Verdict verdict, EZDevice device)
        {
            var measurement = Pod(MeasurementType.WindowDisplacement, shake, isVerdict, evaluation, verdict, device);
            measurement.CurrentFriction = shake;
            measurement.CurrentNormalizedFriction = normalizedShake;
            measurement.CurrentSpeed = speed;
            measurement.CurrentNominalFriction = nominalShake;
            measurement.FinalFriction = finalShake;
            return measurement;
        }

        /// <summary>
        /// isVerdict is always true here. The point index is stored in Details as a double.
        /// </summary>
        public static Measurement WindowPenetration(byte pointIndex, float left, float right, float average, Evaluation evaluation, Verdict verdict, EZDevice device)
        {
            var measurement = Pod(MeasurementType.WindowPenetration, average, true, evaluation, verdict, device, ("Point", pointIndex), ("Left", left), ("Right", right));
            measurement.RawAverageValue = average;
            return measurement;
        }

        /// <summary>
        /// The passed flag goes in as isVerdict. The angle off is the main value.
        /// </summary>
        public static Measurement Alignment(float duration, float angleOff, bool passed, Evaluation evaluation, Verdict verdict, EZDevice device)
            => Pod(MeasurementType.Alignment, angleOff, passed, evaluation, verdict, device, ("Duration", duration));

        /// <summary>
        /// As in Alignment, passed goes in as isVerdict. Here the amplitude is the main value.
        /// </summary>
        public static Measurement SpringPosition(float duration, float amplitude, bool passed, Evaluation evaluation, Verdict verdict, EZDevice device)
            => Pod(MeasurementType.SpringPosition, amplitude, passed, evaluation, verdict, device, ("Duration", duration));

        /// <summary>
        /// The overslam is the main value. The spike count is widened to double for Details.
        /// </summary>
        public static Measurement Overslam(float duration, float maxAcceleration, float angleStart, float angleMax, float overslam, float maxPitchRate, float maxForce,
            int spikes, bool passed, Evaluation evaluation, Verdict verdict, EZDevice device)
            => Pod(MeasurementType.Overslam, overslam, passed, evaluation, verdict, device, ("Duration", duration), ("MaxAcceleration", maxAcceleration),
                ("AngleStart", angleStart), ("AngleMax", angleMax), ("MaxPitchRate", maxPitchRate), ("MaxForce", maxForce), ("Spikes", spikes));

        /// <summary>An empty reading that stands for one a device in manual mode is about to record.</summary>
        public static Measurement ManualMode(MeasurementType type, EZDevice device)
            => Pod(type, 0, false, Evaluation.Incomplete, Verdict.None, device);
    }
}
