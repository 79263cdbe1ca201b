using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Audit.Data;
using Audit.Data.ViewModels;
using CalvoMex.EZAnything.Data;
using CalvoMex.EZAnything.Data.Models;
using Xunit;

namespace Tests.Audit
{
    /// <summary>
    /// Archive export and import (A8): the selected vehicles' rows go into a zip of CSVs, and the zip is read into
    /// another database through the import holders and the import migrations.
    /// </summary>
    [Collection("Audit")]
    public class ArchiveTests
    {
        [Fact] public void SelectedVehicleIsArchivedAndImportedIntoAnotherDatabase() => AuditDomain.Run(GetType(), nameof(ExportAndImport));

        /// <summary>
        /// The main view model's database and its vehicles and locations, as Initialize builds them; its device connection
        /// and its measurements view model (which makes a WPF window) are left out.
        /// </summary>
        private static MainViewModel ViewModelOver(string file)
        {
            var model = (MainViewModel)FormatterServices.GetUninitializedObject(typeof(MainViewModel));
            model.DataContext = new AuditDataContext(file);
            typeof(MainViewModel).GetProperty(nameof(MainViewModel.LocationViewModel)).SetValue(model, new LocationViewModel(model.DataContext.Locations, model.DataContext.Vehicles));
            return model;
        }

        /// <summary>The managers' work folders are fixed Windows paths under the public documents; here they go beside the archive.</summary>
        private static T PointWorkFoldersAt<T>(T manager, string archive)
        {
            const string documents = @"C:\Users\Public\Documents\CalvoMex\Audit\";
            foreach (var field in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => f.FieldType == typeof(string)))
                if (field.GetValue(manager) is string path && path.StartsWith(documents))
                    field.SetValue(manager, Path.Combine(Path.GetDirectoryName(archive), path.Substring(documents.Length).Replace('\\', '/')));
            return manager;
        }

        private static void ExportAndImport()
        {
            var source = ViewModelOver(AuditDomain.NewDatabaseFile());
            var complete = new CompleteMeasurement { Vin = "VIN1", Vehicle = "Sedan", Location = "Hood", Description = "", TimeStamp = "2026-12-13 10:00:00", HasCurveData = true };
            var location = new Location { Name = "Hood", Door = DoorLocation.Hood, Vehicle = new Vehicle("Sedan", "VIN1", "test car") };
            source.DataContext.Locations.Add(location);
            source.DataContext.Locations.Add(new Location { Name = "Trunk", Door = DoorLocation.Trunk, Vehicle = new Vehicle("Coupe", "VIN2", "") });
            source.DataContext.CompleteMeasurements.Add(complete);
            source.DataContext.Measurements.Add(new Measurement { CompleteMeasurementId = complete.Id, Location = location, RawValue = 1.25, Type = MeasurementType.LinearSpeed,
                                                                  EZDevice_Type = DeviceType.EZSpeed, EZDevice_Serial = "S-1", IsClosed = true });
            source.DataContext.CurveData.Add(new CurveData(complete.Id, 10.5, 0.01, "S-1", CurveType.Force));
            source.DataContext.SaveChanges();
            location.IsSelected = true;

            var zip = Path.Combine(Path.GetDirectoryName(AuditDomain.NewDatabaseFile()), "archive.zip");
            // The export's constructor first checks, through the WPF dispatcher, that the target is not held open; Mono
            // lacks that dispatcher call, so the test takes the constructor's remaining steps itself, in its order.
            var export = new ArchiveExportManager();
            foreach (var (name, value) in new[] { ("mainViewModel", (object)source), ("SaveLocation", zip) })
                typeof(ArchiveExportManager).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(export, value);
            Directory.CreateDirectory((string)typeof(ArchiveExportManager).GetField("templocation", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(PointWorkFoldersAt(export, zip)));
            export.CreateAllCSVs();
            Assert.True(export.CreateZipFileAndSave());
            export.DeleteTempFilesAndClearVariables();
            Assert.True(File.Exists(zip));

            // The import writes into the program's own database, data.mdf in its folder; one kept there is set aside meanwhile.
            var targetFile = Path.Combine(global::CalvoMex.Data.Settings.AppFullPath, "data.mdf");
            var kept = targetFile + ".kept";
            if (File.Exists(targetFile)) File.Move(targetFile, kept);
            try
            {
                var import = PointWorkFoldersAt(new ArchiveImportManager(), zip);
                import.StartImport(zip, ViewModelOver(targetFile));
                Assert.True(import.SuccessfullImport);

                using (var db = new AuditDataContext(targetFile))
                {
                    var imported = db.Locations.Include(l => l.Vehicle).Single();
                    Assert.Equal("Hood", imported.Name);
                    Assert.Equal("VIN1", imported.Vehicle.Vin);
                    var measurement = db.Measurements.Single();
                    Assert.Equal(1.25, measurement.RawValue);
                    Assert.Equal(complete.Id, measurement.CompleteMeasurementId);
                    Assert.Equal(10.5, db.CurveData.Single(c => c.CompleteMeasurementId == complete.Id).RawValue);
                }
            }
            finally
            {
                File.Delete(targetFile);
                if (File.Exists(kept)) File.Move(kept, targetFile);
            }
        }
    }
}
