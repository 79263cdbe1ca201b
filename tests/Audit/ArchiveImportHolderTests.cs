/*
 * Each fact passes this type and the name of one private static body to AuditDomain.Run.
 * ArchiveHistory sorts the migration ids and expects five, with the initial migration first. It
 * then checks that scrambling hides the word Migration and that unscrambling gives back every id
 * in the same order. UnversionedLocation loads a nine-value location row, runs two import
 * migrations over it in date order, and then parses it into the holder's fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Audit.Data.ImportHolders;
using Audit.Data.ImportHolders.Abstract;
using Audit.Migrations;
using CalvoMex.EZAnything.Data;
using Xunit;

namespace Tests.Audit
{
    /// <summary>
    /// The archive import's own steps that run without a window: the archive's migration history and the
    /// migrations that rewrite imported rows before they are parsed into entities.
    /// </summary>
    [Collection("Audit")]
    public class ArchiveImportHolderTests
    {
        [Fact] public void ArchiveHistoryIsScrambledAndReadBackInMigrationOrder() => AuditDomain.Run(GetType(), nameof(ArchiveHistory));
        [Fact] public void LocationFromAnUnversionedArchiveGetsItsHeadersAndTheNewColumn() => AuditDomain.Run(GetType(), nameof(UnversionedLocation));

        /// <summary>
        /// Finds Up on the IMigrateImportHolders interface by name in the import holders' assembly.
        /// It invokes Up on the migration for the id, which rewrites the holders it is handed; the
        /// asserts afterwards read the same holder objects.
        /// </summary>
        private static void MigrateUp(string migrationId, IEnumerable<ImportHolder> holders)
        {
            var up = typeof(ImportHolder).Assembly.GetType("Audit.Migrations.Interfaces.IMigrateImportHolders").GetMethod("Up");
            up.Invoke(MigrationUtilities.GetMigrationFor(migrationId), new object[] { holders });
        }

        private static void ArchiveHistory()
        {
            var ids = MigrationUtilities.GetMigrationIds().OrderBy(id => id).ToList();
            Assert.Equal(5, ids.Count);
            Assert.Equal("202103111416257_InitialMigration", ids[0]);
            var scrambled = ids.Select(MigrationUtilities.ScrambleMigrationId).ToList();
            Assert.DoesNotContain(scrambled, s => s.Contains("Migration"));
            Assert.Equal(ids, scrambled.Select(MigrationUtilities.UnscrambleMigrationId));
        }

        private static void UnversionedLocation()
        {
            var vehicleId = Guid.NewGuid();
            var holder = new LocationHolder();
            // Values go in by position under placeholder headers old0 to old8. The asserts show
            // where they land: position 5's 2.25 becomes LowestClosedEnergy and position 8 becomes
            // the vehicle id.
            var row = new[] { Guid.NewGuid().ToString(), "Trunk", "True", "False", "1.5", "2.25", "Trunk", "0.5", vehicleId.ToString() };
            for (int i = 0; i < row.Length; i++) ((ImportHolder.IImportHolder)holder).Add(i, "old" + i, row[i]);

            MigrateUp("202103111416257_InitialMigration", new ImportHolder[] { holder });
            MigrateUp("202108121805162_AddLocationsLowestClosedEnergySpeed", new ImportHolder[] { holder });
            ((ImportHolder.IImportHolder)holder).AssignImportedDataToFields();

            Assert.Equal("Trunk", holder.Name);
            Assert.True(holder.IsViewed);
            Assert.Equal(2.25, holder.LowestClosedEnergy);
            Assert.Equal(DoorLocation.Trunk, holder.Door);
            Assert.Equal(vehicleId, holder.VehicleID);
            // The row had no value for the column the second migration adds, so that field reads
            // as 0 and its header is the real column name.
            Assert.Equal(0, holder.LowestClosedEnergySpeed);
            Assert.Equal("LowestClosedEnergySpeed", ((ImportHolder.IImportHolder)holder)[(int)ImportHolder.LocationFieldIndex.LowestClosedEnergySpeed].Header);
        }
    }
}
