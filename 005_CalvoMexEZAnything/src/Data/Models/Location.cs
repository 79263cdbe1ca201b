/*
 * Keeps a location's lowest closed and gap values in step with its measurements. The Measurements
 * setter subscribes to the collection and to each item in it. A collection change rewires the
 * items and calls Update, and an item's property change calls Update too, except when the change
 * is to IsLowestClosed. Update zeroes the values and then works them out again: first the lowest
 * closed value for each kind, then the speed and energy gaps, which are read from those lowest
 * closed values.
 */
using CalvoMex.MVVM;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;

namespace CalvoMex.EZAnything.Data.Models
{
    /// <summary>
    /// A door (or hood, trunk, window) of a vehicle, stored in the Locations table, with the
    /// measurements taken on it. The lowest closed and gap values follow its measurements: they are
    /// worked out again whenever a measurement is added, removed or changed.
    /// </summary>
    public partial class Location : BindableBase
    {
        private string name;
        private bool isViewed, isActive, isSelected;
        private double lowestClosedSpeed, lowestClosedEnergy, lowestClosedEnergySpeed, speedGapValue, energyGapValue;
        private ObservableCollection<Measurement> measurements;

        /// <summary>
        /// Assigns through the setter so the collection's change handler is attached from the
        /// start.
        /// </summary>
        public Location()
        {
            Measurements = new ObservableCollection<Measurement>();
        }

        public Location(string name, Vehicle vehicle, DoorLocation door) : this()
        {
            Name = name;
            Vehicle = vehicle;
            Door = door;
        }

        /// <summary>
        /// Every new location gets a fresh Id. The copy constructor overwrites it with the
        /// original's Id.
        /// </summary>
        public Guid Id { get; set; } = Guid.NewGuid();
        public string Name { get => name; set => SetValue(ref name, value); }
        public bool IsViewed { get => isViewed; set => SetValue(ref isViewed, value); }
        public bool IsActive { get => isActive; set => SetValue(ref isActive, value); }
        public double LowestClosedSpeed { get => lowestClosedSpeed; set => SetValue(ref lowestClosedSpeed, value); }
        public double LowestClosedEnergy { get => lowestClosedEnergy; set => SetValue(ref lowestClosedEnergy, value); }
        public double LowestClosedEnergySpeed { get => lowestClosedEnergySpeed; set => SetValue(ref lowestClosedEnergySpeed, value); }
        public DoorLocation Door { get; set; }
        public double KineticGapEnergy { get; set; }
        public virtual Vehicle Vehicle { get; set; }

        /// <summary>
        /// Replacing the collection detaches the handler from the old one first, so that collection
        /// can no longer trigger Update. Assigning does not recompute the values; they change on
        /// the next add, remove or item change.
        /// </summary>
        public virtual ObservableCollection<Measurement> Measurements
        {
            get => measurements;
            set
            {
                if (measurements != null)
                    measurements.CollectionChanged -= Measurements_CollectionChanged;
                measurements = value;
                if (measurements != null)
                {
                    measurements.CollectionChanged += Measurements_CollectionChanged;
                    foreach (Measurement m in measurements)
                        m.PropertyChanged += Measurement_PropertyChanged;
                }
            }
        }

        // Not stored.
        [NotMapped]
        public bool IsSelected { get => isSelected; set => SetValue(ref isSelected, value); }
        [NotMapped]
        public double SpeedGapValue { get => speedGapValue; set => SetValue(ref speedGapValue, value); }
        [NotMapped]
        public double EnergyGapValue { get => energyGapValue; set => SetValue(ref energyGapValue, value); }
        [NotMapped]
        public string LowestClosedSpeedCopy { get; set; }
        [NotMapped]
        public string LowestClosedEnergyCopy { get; set; }
        [NotMapped]
        public string LowestClosedEnergySpeedCopy { get; set; }
        [NotMapped]
        public string SpeedGapValueCopy { get; set; }
        [NotMapped]
        public string EnergyGapValueCopy { get; set; }
        /// <summary>Date of the latest measurement, as shown.</summary>
        [NotMapped]
        public string TimeStamp { get; set; }
        /// <summary>
        /// Gives DateTime.MinValue when TimeStamp is null or does not parse, so such locations
        /// still sort, ahead of dated ones.
        /// </summary>
        [NotMapped]
        public DateTime TimeConvert => DateTime.TryParse(TimeStamp, out DateTime time) ? time : DateTime.MinValue;

        /// <summary>
        /// Detaches removed items and attaches added ones before recomputing, so only measurements
        /// still in the list trigger Update.
        /// </summary>
        public void Measurements_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
                foreach (Measurement m in e.OldItems)
                    m.PropertyChanged -= Measurement_PropertyChanged;
            if (e.NewItems != null)
                foreach (Measurement m in e.NewItems)
                    m.PropertyChanged += Measurement_PropertyChanged;
            Update();
        }

        public void Measurement_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // MarkLowestClosed writes IsLowestClosed on every measurement of a kind. If that
            // change were handled here, each of those writes would start Update again from inside
            // Update.
            if (e.PropertyName != nameof(Measurement.IsLowestClosed))
                Update();
        }

        /// <summary>
        /// The order matters because GapValue reads LowestClosedSpeed and LowestClosedEnergy, which
        /// UpdateLowestClosed sets first.
        /// </summary>
        private void Update()
        {
            ZeroOutBoundProperties();
            UpdateLowestClosed();
            UpdateSpeedGapValue();
            UpdateEnergyGapValue();
        }

        public void ZeroOutBoundProperties()
        {
            LowestClosedSpeed = 0;
            LowestClosedEnergy = 0;
            LowestClosedEnergySpeed = 0;
            SpeedGapValue = 0;
            EnergyGapValue = 0;
        }

        /// <summary>
        /// Marks, per kind, the closed measurement with the lowest value as the lowest closed one
        /// and keeps its value.
        /// </summary>
        public void UpdateLowestClosed()
        {
            // ClosingSpeed measurements feed LowestClosedEnergySpeed. No gap value is worked out
            // for them.
            LowestClosedSpeed = MarkLowestClosed(MeasurementType.LinearSpeed);
            LowestClosedEnergy = MarkLowestClosed(MeasurementType.Energy);
            LowestClosedEnergySpeed = MarkLowestClosed(MeasurementType.ClosingSpeed);
        }

        public void UpdateSpeedGapValue() => SpeedGapValue = GapValue(MeasurementType.LinearSpeed, LowestClosedSpeed);

        public void UpdateEnergyGapValue() => EnergyGapValue = GapValue(MeasurementType.Energy, LowestClosedEnergy);

        /// <summary>
        /// Example: LinearSpeed measurements closed at 1.2 and 0.9 and open at 0.8 give 0.9, and
        /// only the 0.9 one gets IsLowestClosed. On a tie the first in collection order wins,
        /// because OrderBy keeps the original order. With nothing closed, every measurement of the
        /// type gets false and the result is 0.
        /// </summary>
        private double MarkLowestClosed(MeasurementType type)
        {
            var ofType = Measurements.Where(m => m.Type == type).ToList();
            Measurement lowest = ofType.Where(m => m.IsClosed).OrderBy(m => m.RawValue).FirstOrDefault();
            foreach (Measurement m in ofType)
                m.IsLowestClosed = m == lowest;
            return lowest?.RawValue ?? 0;
        }

        /// <summary>
        /// Lowest closed value less the highest value that did not close the door; 0 while either
        /// is missing.
        /// </summary>
        private double GapValue(MeasurementType type, double lowestClosed)
        {
            // Measurements flagged IsAssumedClosed count neither as open here nor as closed in
            // MarkLowestClosed. Example: lowest closed 0.9 with open 0.8 and 0.7 gives 0.9 - 0.8 =
            // 0.1. A lowest closed value of exactly 0 is treated as missing and gives 0.
            var open = Measurements.Where(m => m.Type == type && !m.IsClosed && !m.IsAssumedClosed).ToList();
            if (lowestClosed == 0 || open.Count == 0)
                return 0;
            return lowestClosed - open.Max(m => m.RawValue);
        }

        /// <summary>
        /// Lets lists and combo boxes show the location by its name.
        /// </summary>
        public override string ToString() => Name;
    }
}
