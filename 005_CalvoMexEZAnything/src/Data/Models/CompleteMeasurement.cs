/*
 * Groups the measurements of one closing with their curve samples and keeps the derived status
 * properties live for binding. Assigning Measurements hooks the collection and each item's
 * PropertyChanged, so any item change or collection change raises notifications for IsClosed,
 * IsClosedString, ClosedStatus and SetImage. Items added later also get this object's Id as their
 * CompleteMeasurementId. UpdateVehicleInfo copies text from the first measurement that has a
 * location, and the count helpers tally measurements by measurement type or device type.
 */
using CalvoMex.MVVM;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;

namespace CalvoMex.EZAnything.Data.Models
{
    /// <summary>
    /// One closing of a door as seen by every gauge in the session: the measurements taken
    /// together and the curves downloaded for them, stored in the CompleteMeasurements table.
    /// Location, Vehicle and Vin are kept as text, copied from the first measurement's location.
    /// </summary>
    public partial class CompleteMeasurement : BindableBase
    {
        private bool showCurve, hasCurveData, isSelected;
        private string location, vehicle, vin, description, timeStamp;
        private ObservableCollection<Measurement> measurements;

        public CompleteMeasurement()
        {
            // Assigned through the property rather than the field, so CollectionChanged is hooked
            // from the start and every later addition is seen.
            Measurements = new ObservableCollection<Measurement>();
            CurveData = new ObservableCollection<CurveData>();
        }

        public CompleteMeasurement(bool showCurve) : this()
        {
            ShowCurve = showCurve;
        }

        public Guid Id { get; set; } = Guid.NewGuid();
        public bool HasCurveData { get => hasCurveData; set => SetValue(ref hasCurveData, value); }
        public bool ShowCurve { get => showCurve; set => SetValue(ref showCurve, value); }
        public string Vin { get => vin; set => SetValue(ref vin, value); }
        public string Description { get => description; set => SetValue(ref description, value); }
        public string Location { get => location; set => SetValue(ref location, value); }
        public string Vehicle { get => vehicle; set => SetValue(ref vehicle, value); }
        public string TimeStamp { get => timeStamp; set => SetValue(ref timeStamp, value); }

        public virtual ObservableCollection<Measurement> Measurements
        {
            get => measurements;
            // Items already in an assigned collection are hooked but keep their
            // CompleteMeasurementId; only items added afterwards are given this Id.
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

        public virtual ObservableCollection<CurveData> CurveData { get; set; }

        // Not stored.
        [NotMapped]
        public bool IsSelected { get => isSelected; set => SetValue(ref isSelected, value); }
        [NotMapped]
        public string Date { get; set; }
        [NotMapped]
        public List<VehicleClassShort> AvailableVehicles { get; set; }
        /// <summary>
        /// True when at least one measurement is closed; an empty list gives false, so "Not Closed"
        /// and a red LED.
        /// </summary>
        [NotMapped]
        public bool IsClosed => Measurements.Any(m => m.IsClosed);
        [NotMapped]
        public string IsClosedString => IsClosed ? "Closed" : "Not Closed";
        [NotMapped]
        public LedState ClosedStatus => IsClosed ? LedState.Green : LedState.Red;
        /// <summary>
        /// Takes the highest Eval by the enum's order; DefaultIfEmpty yields LedState.None for an
        /// empty list, because Max over an empty sequence of a non-nullable value throws.
        /// </summary>
        [NotMapped]
        public LedState SetImage => Measurements.Select(m => m.Eval).DefaultIfEmpty(LedState.None).Max();

        public void Measurements_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
                foreach (Measurement m in e.OldItems)
                    m.PropertyChanged -= Measurement_PropertyChanged;
            if (e.NewItems != null)
                foreach (Measurement m in e.NewItems)
                {
                    // Links the new item to this record by Id.
                    m.CompleteMeasurementId = Id;
                    m.PropertyChanged += Measurement_PropertyChanged;
                }
            // Passes null args just to raise the derived-property notifications, including for a
            // Reset, where neither OldItems nor NewItems is given.
            Measurement_PropertyChanged(this, null);
        }

        public void Measurement_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(nameof(IsClosed));
            OnPropertyChanged(nameof(IsClosedString));
            OnPropertyChanged(nameof(ClosedStatus));
            OnPropertyChanged(nameof(SetImage));
        }

        /// <summary>
        /// Skips measurements without a location; null when none has one.
        /// </summary>
        public Location GetLocation() => Measurements.FirstOrDefault(m => m.Location != null)?.Location;

        /// <summary>Copies the vehicle and location text from the first measurement's location.</summary>
        public void UpdateVehicleInfo()
        {
            Location loc = GetLocation();
            // With no location the existing Location, Vehicle, Vin and Description stay as they
            // are.
            if (loc == null)
                return;
            Location = loc.Name;
            // A location without a vehicle sets Vehicle, Vin and Description to null.
            Vehicle = loc.Vehicle?.Name;
            Vin = loc.Vehicle?.Vin;
            Description = loc.Vehicle?.Description;
        }

        public int GetNumberOfSpeedMeasurements() => Count(MeasurementType.LinearSpeed);
        public int GetNumberOfAngularSpeedMeasurements() => Count(MeasurementType.ClosingSpeed);
        public int GetNumberOfEnergyMeasurements() => Count(MeasurementType.Energy);
        public int GetNumberOfForceMeasurements() => Count(MeasurementType.Force);
        public int GetNumberOfAngleMeasurements() => Count(MeasurementType.Angle);
        /// <summary>
        /// Pressure counts three types together: PeakPressure, Pressure and Vacuum.
        /// </summary>
        public int GetNumberOfPressureMeasurements() => Measurements.Count(m => m.Type == MeasurementType.PeakPressure || m.Type == MeasurementType.Pressure || m.Type == MeasurementType.Vacuum);
        /// <summary>
        /// These two count by the measurement's device type, not by its measurement type.
        /// </summary>
        public int GetNumberOfNextGenMeasurements() => Measurements.Count(m => m.EZDevice_Type == DeviceType.NextGen);
        public int GetNumberOfPinchMeasurements() => Measurements.Count(m => m.EZDevice_Type == DeviceType.ForcePod);

        private int Count(MeasurementType type) => Measurements.Count(m => m.Type == type);
    }
}
