/*
 * Entity Framework context for the audit database, exposing sets of devices, measurements,
 * vehicles, locations, curve data and complete measurements. The constructor picks an initializer,
 * switching to drop-and-recreate when the existing schema cannot be matched to the model, then
 * initializes the database. If any of that throws, it archives the data file, deletes the database
 * and builds a fresh context, flagging the result through NewDatabase. OnModelCreating keeps
 * helper types and display-only properties out of the mapped schema.
 */
using CalvoMex.Data;
using CalvoMex.EZAnything;
using CalvoMex.EZAnything.Data.Models;
using System;
using System.Data.Entity;
using System.IO;

namespace Audit.Data
{
    public class AuditDataContext : DbContext
    {
        public DbSet<EZDevice> EZDevices { get; set; }
        public DbSet<Measurement> Measurements { get; set; }
        public DbSet<Vehicle> Vehicles { get; set; }
        public DbSet<Location> Locations { get; set; }
        public DbSet<CurveData> CurveData { get; set; }
        public DbSet<CompleteMeasurement> CompleteMeasurements { get; set; }

       /// <summary>
       /// Set to true only on the recovery path, after the old database was archived and deleted.
       /// </summary>
       public bool NewDatabase = false;

        public AuditDataContext(string filepath)
            : base("Database")
        {
            try
            {
                // Database.SetInitializer is static and applies to every AuditDataContext, so
                // later choices here replace this one process-wide.
                Database.SetInitializer(new CreateDatabaseIfNotExists<AuditDataContext>());
                
                try
                {
                    // Passing true makes the check throw when the database holds no model
                    // metadata; any exception, including that one, selects the drop-and-recreate
                    // initializer below.
                    this.Database.CompatibleWithModel(true);
                }
                catch (System.Exception)
                {
                    Database.SetInitializer(new DropCreateDatabaseIfModelChanges<AuditDataContext>());
                }
                
                // With force false, the initializer runs only if it has not already run for this
                // context type in the current app domain.
                this.Database.Initialize(false);
            }
            catch (System.Exception)
            {
                string origFile = Path.Combine(Settings.AppFullPath, "data.mdf");
                Directory.CreateDirectory(Path.Combine(Settings.AppFullPath, "DBArchive"));
                // ToFileTime gives the current time as a 100-nanosecond tick count, so a value of
                // 133000000000000000 yields DBArchive/data133000000000000000.mdf.
                string newFile = Path.Combine(Settings.AppFullPath, "DBArchive", "data" + DateTime.Now.ToFileTime() + ".mdf");
                if (File.Exists(origFile))
                    File.Copy(origFile, newFile);
                this.Database.Delete();
                // The nested context repeats the whole constructor against the deleted database,
                // so the initializer recreates it.
                new AuditDataContext(filepath);
                NewDatabase = true;
            }
        }
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            base.OnModelCreating(modelBuilder);
            // Each ignored type is left out of the model, so no table or relationship is built for
            // it.
            modelBuilder.Ignore<System.Threading.SynchronizationContext>();
            modelBuilder.Ignore<EZSimpleDevice>();
            modelBuilder.Ignore<EZDevice>();
            modelBuilder.Ignore<PLSMeasurements>();
            modelBuilder.Ignore<Model>();
            modelBuilder.Ignore<ToleranceGroup>();
            // Ignored properties stay on the classes but are neither stored in nor loaded from any
            // column.
            modelBuilder.Entity<CurveData>().Ignore(m => m.GraphValue);
            modelBuilder.Entity<Measurement>().Ignore(m => m.Unit);
            modelBuilder.Entity<Measurement>().Ignore(m => m.ForceUnit);
            modelBuilder.Entity<Measurement>().Ignore(m => m.Radius);
            modelBuilder.Entity<Measurement>().Ignore(m => m.SuperRawValue);
            modelBuilder.Entity<Measurement>().Ignore(m => m.LaserDistance);
            modelBuilder.Entity<Measurement>().Ignore(m => m.Encoder1);
            modelBuilder.Entity<Measurement>().Ignore(m => m.Encoder2);
            modelBuilder.Entity<Measurement>().Ignore(m => m.Encoder3);
            modelBuilder.Entity<Measurement>().Ignore(m => m.ToleranceGroup);
            modelBuilder.Entity<Location>().Ignore(m => m.IsSelected);
            modelBuilder.Entity<Location>().Ignore(m => m.SpeedGapValue);
            modelBuilder.Entity<Location>().Ignore(m => m.EnergyGapValue);

            modelBuilder.Entity<Location>().Ignore(m => m.LowestClosedSpeedCopy);
            modelBuilder.Entity<Location>().Ignore(m => m.LowestClosedEnergyCopy);
            modelBuilder.Entity<Location>().Ignore(m => m.SpeedGapValueCopy);
            modelBuilder.Entity<Location>().Ignore(m => m.EnergyGapValueCopy);
            modelBuilder.Entity<Location>().Ignore(m => m.TimeStamp);
            modelBuilder.Entity<Location>().Ignore(m => m.TimeConvert);

            modelBuilder.Entity<CompleteMeasurement>().Ignore(m => m.IsClosedString);
            modelBuilder.Entity<CompleteMeasurement>().Ignore(m => m.IsSelected);

            modelBuilder.Entity<CompleteMeasurement>().Ignore(m => m.ClosedStatus);
            modelBuilder.Entity<CompleteMeasurement>().Ignore(m => m.Date);
            modelBuilder.Entity<CompleteMeasurement>().Ignore(m => m.SetImage);

        }
    }

}
