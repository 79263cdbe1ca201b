using CalvoMex.EZAnything.Data;
using CalvoMex.EZAnything.Data.Models;
using Xunit;

namespace Tests.EZAnything
{
    public class MeasurementModelTests
    {
        private static Measurement Reading(MeasurementType type, double value, bool closed)
            => new Measurement { Type = type, RawValue = value, IsClosed = closed };

        [Fact]
        public void LocationKeepsLowestClosedAndGapAsMeasurementsComeAndChange()
        {
            var location = new Location("Left Front Door", new Vehicle("Car", "VIN1", ""), DoorLocation.LeftFront);
            var open = Reading(MeasurementType.Speed, 700, false);
            var lowClosed = Reading(MeasurementType.Speed, 900, true);
            location.Measurements.Add(open);
            location.Measurements.Add(Reading(MeasurementType.Speed, 1100, true));
            location.Measurements.Add(lowClosed);
            location.Measurements.Add(Reading(MeasurementType.Energy, 2.5, true));

            Assert.Equal(900, location.LowestClosedSpeed);
            Assert.Equal(200, location.SpeedGapValue);
            Assert.Equal(2.5, location.LowestClosedEnergy);
            Assert.Equal(0, location.EnergyGapValue);
            Assert.True(lowClosed.IsLowestClosed);

            open.IsClosed = true;
            Assert.Equal(700, location.LowestClosedSpeed);
            Assert.True(open.IsLowestClosed);
            Assert.False(lowClosed.IsLowestClosed);
            Assert.Equal(0, location.SpeedGapValue);

            location.Measurements.Remove(open);
            Assert.Equal(900, location.LowestClosedSpeed);
        }

        [Fact]
        public void MeasurementConvertsByItsKindAndUnit()
        {
            var speed = new Measurement { Type = MeasurementType.Speed, RawValue = 1500, RawAverageValue = 1200, Unit = UnitsOfMeasurement_Legacy.metersPerSecond_SpeedUnit };
            Assert.Equal(1.5, speed.ConvertedRawValue, 6);
            Assert.Equal(1.2, speed.GetAverageValue(UnitsOfMeasurement_Legacy.metersPerSecond_SpeedUnit), 6);

            var force = new Measurement { Type = MeasurementType.Force, RawValue = 100, Unit = UnitsOfMeasurement_Legacy.metersPerSecond_SpeedUnit, ForceUnit = UnitsOfMeasurement_Legacy.newtons_ForceUnits };
            Assert.Equal(100, force.ConvertedRawValue, 6);

            Assert.False(speed.IsGapMeasurement);
            speed.RawHighestUnclosedValue = 1000;
            speed.RawLowestClosedValue = 1300;
            Assert.True(speed.GetIsGapMeasurement(UnitsOfMeasurement_Legacy.metersPerSecond_SpeedUnit));
        }

        [Fact]
        public void CompleteMeasurementTakesItsMeasurementsAndVehicleInfo()
        {
            var location = new Location("Trunk", new Vehicle("Van", "VIN2", "grey"), DoorLocation.Trunk);
            var complete = new CompleteMeasurement(true);
            var speed = Reading(MeasurementType.Speed, 800, true);
            speed.Location = location;
            complete.Measurements.Add(speed);
            complete.Measurements.Add(Reading(MeasurementType.PeakPressure, 3, false));

            complete.UpdateVehicleInfo();

            Assert.Equal(complete.Id, speed.CompleteMeasurementId);
            Assert.Equal(("Trunk", "Van", "VIN2"), (complete.Location, complete.Vehicle, complete.Vin));
            Assert.Equal(1, complete.GetNumberOfSpeedMeasurements());
            Assert.Equal(1, complete.GetNumberOfPressureMeasurements());
            Assert.True(complete.IsClosed);
        }
    }
}
