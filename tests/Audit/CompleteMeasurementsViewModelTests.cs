/*
 * Seeds a fresh database with one Speed, one EnergySpeed and one Energy reading from an EZEnergy
 * meter at a location that is both active and viewed. It then checks that the energy-speed graph
 * filter keeps the Speed and EnergySpeed readings and drops the Energy one. The check runs inside
 * Audit's own application domain through AuditDomain.Run.
 */
using System.Data.Entity;
using System.Linq;
using System.Runtime.Serialization;
using Audit.Data;
using Audit.Data.ViewModels;
using CalvoMex.EZAnything.Data;
using CalvoMex.EZAnything.Data.Models;
using Xunit;

namespace Tests.Audit
{
    /// <summary>
    /// The history behind the graphs (A6): the measurements view model filters the stored readings of the viewed
    /// locations into the collections each chart draws.
    /// </summary>
    [Collection("Audit")]
    public class CompleteMeasurementsViewModelTests
    {
        [Fact] public void EnergySpeedHistoryHoldsTheEnergyMetersSpeedReadingsOfBothKinds() => AuditDomain.Run(GetType(), nameof(EnergySpeedHistory));

        private static void EnergySpeedHistory()
        {
            using (var db = new AuditDataContext(AuditDomain.NewDatabaseFile()))
            {
                var complete = new CompleteMeasurement { Vin = "VIN1", Vehicle = "Sedan", Location = "Left front" };
                db.CompleteMeasurements.Add(complete);
                var location = new Location { Name = "Left front", Door = DoorLocation.LeftFront, IsActive = true, IsViewed = true, Vehicle = new Vehicle { Name = "Sedan" } };
                foreach (var type in new[] { MeasurementType.Speed, MeasurementType.EnergySpeed, MeasurementType.Energy })
                    db.Measurements.Add(new Measurement { CompleteMeasurementId = complete.Id, Location = location, RawValue = 1.0, Type = type, EZDevice_Type = DeviceType.EZEnergy, EZDevice_Serial = "E-1" });
                db.SaveChanges();

                // The view model's constructor makes a WPF message box; the filter needs only its measurements.
                var model = (CompleteMeasurementsViewModel)FormatterServices.GetUninitializedObject(typeof(CompleteMeasurementsViewModel));
                model.Measurements = db.Measurements;
                model.Measurements.Load();
                // Both values of the filter's flag are tried; the location is active as well as
                // viewed, so each value must give the same two readings.
                foreach (var activeOnly in new[] { false, true })
                {
                    model.FilterEnergySpeedGraphMeasurements(activeOnly);
                    // The types are sorted so that the order in which the filter returns the
                    // readings does not affect the check.
                    Assert.Equal(new[] { MeasurementType.Speed, MeasurementType.EnergySpeed }, model.CurrentEZEnergySpeedGraphData.Select(m => m.Type).OrderBy(t => t).ToArray());
                }
            }
        }
    }
}
