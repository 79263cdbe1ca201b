/*
 * Each fact passes this type and the name of one private static body to AuditDomain.Run, and each
 * body works on its own file from AuditDomain.NewDatabaseFile. The bodies check four things. A new
 * file gets all five migrations. Upgrading from the initial schema keeps rows inserted by hand.
 * Vehicles, locations, measurements, curves and complete measurements survive a round trip between
 * separate contexts. An unreadable file is copied into DBArchive and replaced by an empty
 * database. OlderSchema changes two pieces of process-wide state: the DataDirectory value and
 * MigrationFlags.EmptyDatabase.
 */
using System;
using System.Data.Entity;
using System.Data.Entity.Migrations;
using System.IO;
using System.Linq;
using Audit.Data;
using Audit.Migrations;
using CalvoMex.EZAnything.Data;
using CalvoMex.EZAnything.Data.Models;
using Xunit;

namespace Tests.Audit
{
    [Collection("Audit")]
    public class AuditDataContextTests
    {
        [Fact] public void NewDatabaseFileIsCreatedAndMigratedToTheLatestSchema() => AuditDomain.Run(GetType(), nameof(NewDatabase));
        [Fact] public void OlderSchemaIsUpgradedKeepingItsRows() => AuditDomain.Run(GetType(), nameof(OlderSchema));
        [Fact] public void VehiclesAndLocationsAreAddedEditedAndDeleted() => AuditDomain.Run(GetType(), nameof(VehiclesAndLocations));
        [Fact] public void MeasurementsCurvesAndCompleteMeasurementsAreStoredAndReadBack() => AuditDomain.Run(GetType(), nameof(MeasurementsAndCurves));
        [Fact] public void DamagedDatabaseFileIsBackedUpAndRecreated() => AuditDomain.Run(GetType(), nameof(DamagedDatabase));

        private static void NewDatabase()
        {
            var file = AuditDomain.NewDatabaseFile();
            using (var db = new AuditDataContext(file))
            {
                // NewDatabase stays false for a file that did not exist before; of these tests,
                // only the damaged file below sets it.
                Assert.False(db.NewDatabase);
                Assert.True(File.Exists(file));
                // Migration ids start with a timestamp, so string order is date order:
                // 202103111416257 sorts before 202108091825501.
                var applied = db.Database.SqlQuery<string>("SELECT MigrationId FROM __MigrationHistory ORDER BY MigrationId").ToList();
                Assert.Equal(new[] { "202103111416257_InitialMigration", "202103112109452_FixMultimodeSpeedConversions", "202108091825501_HomogenizeEZEnergySpeedMeasurements",
                                     "202108121805162_AddLocationsLowestClosedEnergySpeed", "202208031556517_RemovedWindowRadius" }, applied);
                Assert.Equal(0, db.Vehicles.Count());
            }
            // Opening it again finds nothing left to migrate.
            using (var db = new AuditDataContext(file))
                Assert.False(db.NewDatabase);
        }

        private static void OlderSchema()
        {
            var file = AuditDomain.NewDatabaseFile();
            // Neither the migrator nor the parameterless contexts below is given a file.
            // SqlCeConnection.FilePath expands |DataDirectory| from this AppDomain value, so any
            // such path they use lands in the new file's folder.
            AppDomain.CurrentDomain.SetData("DataDirectory", Path.GetDirectoryName(file));
            // The configuration type is looked up by name and created with nonPublic set to true,
            // so a non-public constructor is accepted.
            var configuration = (DbMigrationsConfiguration)Activator.CreateInstance(typeof(AuditDataContext).Assembly.GetType("Audit.Migrations.Configuration"), true);
            MigrationFlags.EmptyDatabase = true;   // no consent dialogs: there are no measurements to rewrite
            // The flag is static, so it is reset in finally even when an assert fails; otherwise
            // later tests would run with it still set.
            try
            {
                // Updating to the first id applies only the initial migration, which leaves the
                // oldest schema.
                new DbMigrator(configuration).Update("202103111416257_InitialMigration");
                var vehicleId = Guid.NewGuid();
                using (var db = new AuditDataContext())
                {
                    // Rows go in through raw SQL that uses the initial schema's columns, because
                    // the current entities expect columns the old tables lack. Ids are passed as
                    // strings to match the text form that BinaryGUID=false gives Guids.
                    db.Database.ExecuteSqlCommand("INSERT INTO Vehicles (Id, Name, IsActive, Age) VALUES (@p0, 'old', 1, 3)", vehicleId.ToString());
                    db.Database.ExecuteSqlCommand("INSERT INTO Locations (Id, Name, IsViewed, IsActive, LowestClosedSpeed, LowestClosedEnergy, Door, KineticGapEnergy, Vehicle_Id) VALUES (@p0, 'LF', 0, 1, 1.5, 2.5, 1, 0, @p1)",
                                                  Guid.NewGuid().ToString(), vehicleId.ToString());
                }
                // With no target, the migrator applies the four remaining migrations.
                new DbMigrator(configuration).Update();
                using (var db = new AuditDataContext())
                {
                    var location = db.Locations.Include(l => l.Vehicle).Single();
                    Assert.Equal("old", location.Vehicle.Name);
                    // The added column comes in as 0, while the old LowestClosedSpeed value 1.5 is
                    // kept.
                    Assert.Equal(0, location.LowestClosedEnergySpeed);
                    Assert.Equal(1.5, location.LowestClosedSpeed);
                }
            }
            finally { MigrationFlags.EmptyDatabase = false; }
        }

        private static void VehiclesAndLocations()
        {
            var file = AuditDomain.NewDatabaseFile();
            Guid vehicleId;
            using (var db = new AuditDataContext(file))
            {
                var vehicle = new Vehicle("Sedan", "1HGCM82633A004352", "test car") { IsActive = true };
                db.Vehicles.Add(vehicle);
                db.Locations.Add(new Location("Left front", vehicle, DoorLocation.LeftFront));
                db.Locations.Add(new Location("Trunk", vehicle, DoorLocation.Trunk));
                db.SaveChanges();
                vehicleId = vehicle.Id;
            }
            using (var db = new AuditDataContext(file))
            {
                var locations = db.Locations.Include(l => l.Vehicle).Where(l => l.Vehicle.Id == vehicleId).ToList();
                Assert.Equal(new[] { "Left front", "Trunk" }, locations.Select(l => l.Name).OrderBy(n => n));
                // Both locations share one vehicle, so renaming it through whichever location is
                // first renames it for both.
                locations[0].Vehicle.Name = "Coupe";
                locations.Single(l => l.Door == DoorLocation.Trunk).LowestClosedSpeed = 0.8;
                db.Locations.Remove(locations.Single(l => l.Door == DoorLocation.LeftFront));
                db.SaveChanges();
            }
            using (var db = new AuditDataContext(file))
            {
                var location = db.Locations.Include(l => l.Vehicle).Single();
                Assert.Equal("Coupe", location.Vehicle.Name);
                Assert.Equal(0.8, location.LowestClosedSpeed);
                db.Vehicles.Remove(location.Vehicle);
                db.Locations.Remove(location);
                db.SaveChanges();
                Assert.Equal(0, db.Vehicles.Count() + db.Locations.Count());
            }
        }

        private static void MeasurementsAndCurves()
        {
            var file = AuditDomain.NewDatabaseFile();
            // complete.Id is copied into the measurement and the curves before SaveChanges, so
            // they link by the value it holds then.
            var complete = new CompleteMeasurement { Vin = "VIN1", Vehicle = "Sedan", Location = "Hood", HasCurveData = true };
            using (var db = new AuditDataContext(file))
            {
                var location = new Location { Name = "Hood", Door = DoorLocation.Hood, Vehicle = new Vehicle { Name = "Sedan" } };
                db.Locations.Add(location);
                db.CompleteMeasurements.Add(complete);
                db.Measurements.Add(new Measurement { CompleteMeasurementId = complete.Id, Location = location, RawValue = 1.25, Type = MeasurementType.LinearSpeed,
                                                      EZDevice_Type = DeviceType.EZSpeed, EZDevice_Serial = "S-1", IsClosed = true, Radius = 0.9 });
                db.CurveData.Add(new CurveData(complete.Id, 10.5, 0.01, "S-1", CurveType.Force));
                db.CurveData.Add(new CurveData(complete.Id, 11.5, 0.02, "S-1", CurveType.Force));
                db.SaveChanges();
            }
            using (var db = new AuditDataContext(file))
            {
                var measurement = db.Measurements.Include(m => m.Location).Single(m => m.CompleteMeasurementId == complete.Id);
                Assert.Equal(1.25, measurement.RawValue);
                Assert.Equal(MeasurementType.LinearSpeed, measurement.Type);
                Assert.Equal(DeviceType.EZSpeed, measurement.EZDevice_Type);
                Assert.True(measurement.IsClosed);
                Assert.Equal(0.9, measurement.Radius);
                Assert.Equal("Hood", measurement.Location.Name);
                // No lowest-closed value was set, so the NoLowestClosedValue sentinel is what
                // comes back.
                Assert.Equal(Measurement.NoLowestClosedValue, measurement.RawLowestClosedValue);
                // Ordering by Time (0.01, then 0.02) gives the values in insertion order: 10.5,
                // then 11.5.
                Assert.Equal(new[] { 10.5, 11.5 }, db.CurveData.Where(c => c.CompleteMeasurementId == complete.Id).OrderBy(c => c.Time).Select(c => c.RawValue));
                Assert.Equal("VIN1", db.CompleteMeasurements.Single(c => c.Id == complete.Id).Vin);
                // Deleting a complete measurement takes its curves and measurements with it.
                db.CompleteMeasurements.Remove(db.CompleteMeasurements.Single());
                db.SaveChanges();
                Assert.Equal(0, db.CurveData.Count() + db.Measurements.Count());
            }
        }

        private static void DamagedDatabase()
        {
            var file = AuditDomain.NewDatabaseFile();
            var damaged = new byte[4096];
            // The fixed seed gives the same bytes on every run, and they do not form a readable
            // database.
            new Random(7).NextBytes(damaged);
            File.WriteAllBytes(file, damaged);
            var archive = Path.Combine(global::CalvoMex.Data.Settings.AppFullPath, "DBArchive");
            // Backups already present are recorded so the new one can be found by difference.
            // Single then fails if no backup, or more than one, appeared.
            var before = Directory.Exists(archive) ? Directory.GetFiles(archive) : new string[0];

            using (var db = new AuditDataContext(file))
            {
                Assert.True(db.NewDatabase);
                Assert.Equal(0, db.Vehicles.Count());
            }

            var backup = Directory.GetFiles(archive).Except(before).Single();
            // The backup must be a byte-for-byte copy of the damaged file.
            Assert.Equal(damaged, File.ReadAllBytes(backup));
            File.Delete(backup);
        }
    }
}
