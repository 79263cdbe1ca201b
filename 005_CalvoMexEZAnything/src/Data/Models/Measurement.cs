/*
 * One gauge reading, stored with its values in the gauge's base unit. Everything shown in another
 * unit is computed on each read by Convert, which picks a Converter method from Type. Tolerance
 * and warning limits are asked of the attached Model, using the vehicle age reached through
 * Location. Properties marked NotMapped exist only while the program runs, and Eval also raises
 * change notices under its alias Leds.
 */
using CalvoMex.MVVM;
using CalvoMex.EZAnything.Utils;
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace CalvoMex.EZAnything.Data.Models
{
    /// <summary>
    /// One reading of a gauge, stored in the Measurements table. The stored values are raw, in the
    /// gauge's base unit (mm/s, J, N, mbar, degrees); Unit and ForceUnit only choose how the
    /// converted values read. A gap value of 9999 (lowest closed) or -9999 (highest unclosed)
    /// means the gauge sent none.
    /// </summary>
    public partial class Measurement : BindableBase
    {
        /// <summary>
        /// These sentinels are also the starting values of the gap fields, so a new Measurement
        /// counts as no gap reading until both gap values are set. IsGapMeasurement compares
        /// against exactly these numbers.
        /// </summary>
        public const double NoLowestClosedValue = 9999;
        public const double NoHighestUnclosedValue = -9999;

        /// <summary>
        /// Each instance gets a new Guid when it is created.
        /// </summary>
        private Guid id = Guid.NewGuid();
        /// <summary>
        /// Value fields start at 0, and gap fields start at their no-value sentinels.
        /// </summary>
        private double rawValue, rawAverageValue, rawHighestUnclosedValue = NoHighestUnclosedValue, rawLowestClosedValue = NoLowestClosedValue;
        private bool isClosed, isLowestClosed, isAssumedClosed;
        private Location location;
        private LedState eval;

        public Measurement()
        {
            // TimeStamp holds the local time at construction unless a caller sets it later.
            TimeStamp = DateTime.Now;
        }

        public Guid Id { get => id; set => SetValue(ref id, value); }
        public Guid CompleteMeasurementId { get; set; }
        public DateTime TimeStamp { get; set; }
        public double RawValue { get => rawValue; set => SetValue(ref rawValue, value); }
        public double RawAverageValue { get => rawAverageValue; set => SetValue(ref rawAverageValue, value); }
        /// <summary>
        /// Type chooses the branch in Convert and whether ForceUnit or Unit applies. Unlike the raw
        /// values, setting it raises no change notice.
        /// </summary>
        public MeasurementType Type { get; set; }
        public bool IsClosed { get => isClosed; set => SetValue(ref isClosed, value); }
        public bool IsLowestClosed { get => isLowestClosed; set => SetValue(ref isLowestClosed, value); }
        public bool IsAssumedClosed { get => isAssumedClosed; set => SetValue(ref isAssumedClosed, value); }
        public string EZDevice_Serial { get; set; }
        public DeviceType EZDevice_Type { get; set; }
        public double RawHighestUnclosedValue { get => rawHighestUnclosedValue; set => SetValue(ref rawHighestUnclosedValue, value); }
        public double RawLowestClosedValue { get => rawLowestClosedValue; set => SetValue(ref rawLowestClosedValue, value); }
        public virtual Location Location { get => location; set => SetValue(ref location, value); }
        /// <summary>Door radius in metres for angular speeds; null where none applies.</summary>
        public double? Radius { get; set; }
        public double Tolerance { get; set; }

        // Not stored.
        [NotMapped]
        public LedState Eval { get => eval; set { SetValue(ref eval, value); OnPropertyChanged(nameof(Leds)); } }
        /// <summary>
        /// Leds reads and writes Eval. The Eval setter also raises a change for Leds, so bindings
        /// to either name update.
        /// </summary>
        [NotMapped]
        public LedState Leds { get => Eval; set => Eval = value; }
        [NotMapped]
        public Model Model { get; set; }
        [NotMapped]
        public ToleranceGroup ToleranceGroup { get; set; }
        [NotMapped]
        public UnitsOfMeasurement_Legacy Unit { get; set; }
        /// <summary>
        /// ForceUnit starts as newtons, and the converted properties use it only when Type is
        /// Force.
        /// </summary>
        [NotMapped]
        public UnitsOfMeasurement_Legacy ForceUnit { get; set; } = UnitsOfMeasurement_Legacy.newtons_ForceUnits;
        [NotMapped]
        public double SuperRawValue { get; set; }
        [NotMapped]
        public int RawLaser { get; set; }
        [NotMapped]
        public double ConvertedValue { get; set; }
        [NotMapped]
        public double DisplayValue { get; set; }
        [NotMapped]
        public double WindowDisplacement { get; set; }
        [NotMapped]
        public double WindowRadius { get; set; }
        [NotMapped]
        public double Nominal { get; set; }
        [NotMapped]
        public double DoorOpeningSpeed { get; set; }

        // Arm (SealScan) readings.
        [NotMapped]
        public double LaserDistance { get; set; }
        [NotMapped]
        public double Encoder1 { get; set; }
        [NotMapped]
        public double Encoder2 { get; set; }
        [NotMapped]
        public double Encoder3 { get; set; }
        [NotMapped]
        public double BaseID { get; set; }

        // Window friction readings.
        [NotMapped]
        public double CurrentFriction { get; set; }
        [NotMapped]
        public double CurrentNominalFriction { get; set; }
        [NotMapped]
        public double CurrentNormalizedFriction { get; set; }
        [NotMapped]
        public double CurrentSpeed { get; set; }
        [NotMapped]
        public double FinalFriction { get; set; }

        /// <summary>RawValue in Unit (ForceUnit for forces).</summary>
        [NotMapped]
        public double ConvertedRawValue => Convert(RawValue, Type == MeasurementType.Force ? ForceUnit : Unit);

        /// <summary>
        /// No gap value sent means this converts the 9999 sentinel itself, so check
        /// IsGapMeasurement before showing it.
        /// </summary>
        [NotMapped]
        public double LowestClosedValue => Convert(RawLowestClosedValue, Type == MeasurementType.Force ? ForceUnit : Unit);

        /// <summary>True when the gauge sent both gap values of a closing.</summary>
        [NotMapped]
        public bool IsGapMeasurement => RawHighestUnclosedValue != NoHighestUnclosedValue && RawLowestClosedValue != NoLowestClosedValue;

        /// <summary>
        /// This needs both gap values and an average that is not zero in the given unit. An average
        /// of exactly 0 makes it false even when both gap bounds were sent.
        /// </summary>
        public bool GetIsGapMeasurement(UnitsOfMeasurement_Legacy unit) => IsGapMeasurement && GetAverageValue(unit) != 0;

        /// <summary>
        /// The unit is used as given, without the Force/ForceUnit choice that ConvertedRawValue
        /// makes.
        /// </summary>
        public double GetAverageValue(UnitsOfMeasurement_Legacy unit) => Convert(RawAverageValue, unit);

        /// <summary>
        /// Each limit asks Model by property name and vehicle age. With no Model the limit is 0,
        /// and a missing Location or Vehicle asks with age 0.
        /// </summary>
        [NotMapped]
        public double UpperTolerance => Model?.GetToleranceOrWarningValue(this, nameof(UpperTolerance), Location?.Vehicle?.Age ?? 0) ?? 0;
        [NotMapped]
        public double UpperWarning => Model?.GetToleranceOrWarningValue(this, nameof(UpperWarning), Location?.Vehicle?.Age ?? 0) ?? 0;
        [NotMapped]
        public double LowerTolerance => Model?.GetToleranceOrWarningValue(this, nameof(LowerTolerance), Location?.Vehicle?.Age ?? 0) ?? 0;
        [NotMapped]
        public double LowerWarning => Model?.GetToleranceOrWarningValue(this, nameof(LowerWarning), Location?.Vehicle?.Age ?? 0) ?? 0;

        /// <summary>
        /// Converts a value of this measurement's kind from its base unit to the given unit.
        /// A unit of another quantity leaves the value as it is.
        /// </summary>
        public double Convert(double value, UnitsOfMeasurement_Legacy unit)
        {
            // The measurement's Type, not the unit, decides which Converter method runs.
            switch (Type)
            {
                case MeasurementType.LinearSpeed:
                    // Radius is passed on as it is, so it may be null here.
                    return Converter.ConvertLinearSpeedUnits(value, unit, Radius);
                case MeasurementType.ClosingSpeed:
                    // With no radius, angular speeds use 1.0; for example, Radius null sends 1.0
                    // to the converter.
                    return Converter.ConvertAngularSpeedUnits(value, unit, Radius ?? 1.0);
                case MeasurementType.Energy:
                case MeasurementType.KineticEnergy:
                    return Converter.ConvertEnergyUnits(value, unit);
                // Push uses the force converter here, but ConvertedRawValue and LowestClosedValue
                // pass ForceUnit only for Force, so a Push reading is converted with Unit.
                case MeasurementType.Force:
                case MeasurementType.Push:
                    return Converter.ConvertForceUnits(value, unit);
                case MeasurementType.PeakPressure:
                case MeasurementType.Vacuum:
                case MeasurementType.Pressure:
                    return Converter.ConvertPressureUnits(value, unit);
                case MeasurementType.Angle:
                case MeasurementType.DoorAngle:
                    return Converter.ConvertAngleUnits(value, unit);
                // Types with no case return the value unchanged, whatever unit is asked for.
                default:
                    return value;
            }
        }
    }
}
