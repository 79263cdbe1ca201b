using System;
using System.Data.Entity;
using System.Data.SqlServerCe;
using System.IO;
using System.Threading;
using Audit.Migrations;
using CalvoMex.Data;
using CalvoMex.EZAnything;
using CalvoMex.EZAnything.Data;
using CalvoMex.EZAnything.Data.Models;

namespace Audit.Data
{
    /// <summary>
    /// Data context class for readings/curvedata
    /// </summary>
    public class AuditDataContext : DbContext
    {
        /// <summary>
        /// Does using this context actually create a new database?
        /// </summary>
        public bool NewDatabase = false;
        /// <summary>
        /// Get/Set the ez devices configured
        /// </summary>
        public DbSet<EZDevice> EZDevices { get; set; }

        /// <summary>
        /// Get/Set the measurements
        /// </summary>
        public DbSet<Measurement> Measurements { get; set; }



        /// <summary>
        /// Get/Set the vehicles
        /// </summary>
        public DbSet<Vehicle> Vehicles { get; set; }

        /// <summary>
        /// Get/Set the locations
        /// </summary>
        public DbSet<Location> Locations { get; set; }


        /// <summary>
        /// Get/Set the curves
        /// </summary>
        public DbSet<CurveData> CurveData { get; set; }


        /// <summary>
        /// Get/Set the complete measurements
        /// </summary>
        public DbSet<CompleteMeasurement> CompleteMeasurements { get; set; }
        
        /// <summary>
        /// Constructor
        /// </summary>
        public AuditDataContext() : base("Database") 
        {
        }
        /// <summary>
        /// Constructor
        /// </summary>
        public AuditDataContext(string filepath) : base("Database")
        {
            // The "Database" connection names data.mdf in |DataDirectory|: the folder of the given file.
            AppDomain.CurrentDomain.SetData("DataDirectory", Path.GetDirectoryName(Path.GetFullPath(filepath)));
            try
            {
                // MigrationFlags is static shared state read during migration; the finally block
                // always clears these values so a later context never sees this file's settings.
                MigrationFlags.DatabaseFilepath = filepath;
                try
                {
                    // A missing file marks the migration as running against an empty database. If
                    // the check itself throws, the flag keeps whatever value it had before and
                    // startup goes on.
                    MigrationFlags.EmptyDatabase = !(new FileInfo(filepath).Exists);
                }
                catch (Exception e1)
                {
                    Logger.Log($"{e1.GetType()} on checking {nameof(filepath)} in {nameof(AuditDataContext)}:", LogType.Debug, e1);
                }

                
                // Initialize is forced on every call so migrations run again for this file even
                // when the initializer already ran in this process.
                Database.SetInitializer(new MigrateDatabaseToLatestVersion<AuditDataContext, Configuration>());
                try
                {
                    Database.Initialize(force: true);
                }
                catch (SqlCeException e)
                {
                    SqlCeException sx = null;
                    // sx stays null when every SqlCe error is handled by a retry; only a non-null
                    // value after the handlers makes the constructor fail.
                    bool missingCompleteMeasurements = false;
                    foreach(SqlCeError error in e.Errors)
                    {
                        // 'Could not find target table'
                        missingCompleteMeasurements |= (error.HResult == -2147217857 ) && (error.ErrorParameters[0] == "CompleteMeasurements");
                    }

                    // A missing CompleteMeasurements target table means that table already exists
                    // from an earlier step, so the migration is retried with AlreadyInitialized
                    // set.
                    if(missingCompleteMeasurements)
                    {
                        //try this again, the target table already exists so the exception is resolved and we need to try the migration again
                        MigrationFlags.AlreadyInitialized = true;
                        try
                        {
                            Database.Initialize(force: true);
                        }
                        catch(SqlCeException ce)
                        {
                            // The second retry can fail on dropping RawLaser when the column was
                            // never created; only that error is treated as recoverable.
                            bool missingModifiedRawLaser = false;
                            foreach (SqlCeError error in ce.Errors)
                            {
                                //Cannot drop column '%0' because it does not exist or you do not have permission'
                                missingModifiedRawLaser |= (error.HResult == -2147217903 ) && (error.ErrorParameters[1] == "RawLaser");
                            }

                            if(missingModifiedRawLaser)
                            {
                                //This only happens on databases that didn't get migrated using the 1.2.2 database migration, so just proceed.
                                MigrationFlags.AlreadyInitialized = true;
                                MigrationFlags.NoRawLaserColumn = true;
                                // A failure here is not caught by the inner handlers and goes
                                // straight to the outer catch, which backs up the file and
                                // rebuilds it.
                                Database.Initialize(force: true);
                                MigrationFlags.NoRawLaserColumn = false; //Now that this has fixed this problem, we can 'clear' this flag. Main goal here is to basically
                                //double check to make sure that this only gets applied if a migration actually happens, just as a fail safe.
                            }
                            else
                            {
                                sx = ce;
                            }
                            
                        }

                        // Cleared on both the success and the failure path of the retry so a later
                        // context checks the database afresh.
                        MigrationFlags.AlreadyInitialized = false; //set it back to false so a new check against the database can occur
                    }
                    else
                    {
                        sx = e;
                    }

                    if(sx != null)
                    {
                        Logger.Log($"Unknown {sx.GetType()} on initializing {nameof(AuditDataContext)}:", LogType.Error, sx);
                        // Any unrecognised SqlCe error is rethrown here and lands in the outer
                        // catch, which tries the backup-and-recreate path.
                        throw new Exception($"{nameof(AuditDataContext)} Constructor", sx);
                    }
                    
                }
                
            }
            catch (Exception e1)
            {
                Logger.Log("AuditDataContext(): Failed to initialize database.", LogType.Error, e1);
                // The file is only deleted once a copy is safely in DBArchive; without a backup
                // the old file stays untouched and the constructor throws.
                if (BackupDatabaseFile(filepath))
                {
                    try
                    {
                        //Clear the database file and try reinitializing.
                        Database.Delete();
                        // EmptyDatabase is set around the rebuild so the migrations treat the new
                        // file as empty.
                        MigrationFlags.AlreadyInitialized = false;
                        MigrationFlags.NoRawLaserColumn = false;
                        MigrationFlags.EmptyDatabase = true;
                        Database.Initialize(force: true);
                        MigrationFlags.EmptyDatabase = false;

                        // Callers check NewDatabase to learn that earlier data is now only in the
                        // archive copy.
                        NewDatabase = true; //Now we tell the caller that things have changed.
                    }
                    catch (Exception e2)
                    {
                        // Any failure to recreate the database is passed on to the caller, with no
                        // further fallback.
                        Logger.Log("AuditDataContext(): Failed to recreate empty database!", LogType.Error, e1);
                        throw e2;
                    }
                }
                else
                {
                    //Couldn't make a backup copy, so leave the database in tact and let the user know we couldn't initialize.
                    throw new Exception("Could not initialize database!");
                }
            }
            finally
            {
                MigrationFlags.EmptyDatabase = false;
                MigrationFlags.DatabaseFilepath = null;
                MigrationFlags.GotUpdateConsent = false;
                MigrationFlags.AlreadyInitialized = false;
                MigrationFlags.NoRawLaserColumn = false;
            }
        }

        /// <summary>
        /// Copies the file to DBArchive under the application path and returns false instead of
        /// throwing on any failure.
        /// </summary>
        public static bool BackupDatabaseFile(string atFilePath)
        {
            bool didBackup = true;
            try
            {
                Directory.CreateDirectory(Path.Combine(Settings.AppFullPath, "DBArchive"));
                // ToFileTime gives a 100-nanosecond tick count, so each backup gets a distinct
                // name such as data132000000000000000.mdf; File.Copy without overwrite would throw
                // if the name already existed.
                string archiveFilepath = Path.Combine(Settings.AppFullPath, "DBArchive", $"data{DateTime.Now.ToFileTime()}.mdf");
                File.Copy(atFilePath, archiveFilepath);
            }
            catch (Exception e)
            {
                Logger.Log("BackupDatabaseFile(): Failed to backup database.", LogType.Error, e);
                didBackup = false;
            }

            return didBackup;
        }
        
        /// <summary>
        /// Model creating restricts what type of objects are allowed to be saved to the database
        /// </summary>
        /// <param name="modelBuilder">A builder structure that defines what objects are allowed</param>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Every Ignore below keeps a type or property out of the schema, so none of them is
            // stored or read back. Removing one changes the model and needs a matching migration.
            base.OnModelCreating(modelBuilder);
            modelBuilder.Ignore<SynchronizationContext>();
            modelBuilder.Ignore<EZSimpleDevice>();
            // EZDevice is ignored even though it has a DbSet above, so the EZDevices set has no
            // table behind it.
            modelBuilder.Ignore<EZDevice>();
            modelBuilder.Ignore<PLSMeasurements>();
            modelBuilder.Ignore<Model>();
            modelBuilder.Ignore<ToleranceGroup>();
            modelBuilder.Entity<CurveData>().Ignore(m => m.GraphValue);

            modelBuilder.Entity<Measurement>().Ignore(m => m.Unit);
            modelBuilder.Entity<Measurement>().Ignore(m => m.ForceUnit);
            modelBuilder.Entity<Measurement>().Ignore(m => m.SuperRawValue);
            modelBuilder.Entity<Measurement>().Ignore(m => m.LaserDistance);
            modelBuilder.Entity<Measurement>().Ignore(m => m.Encoder1);
            modelBuilder.Entity<Measurement>().Ignore(m => m.Encoder2);
            modelBuilder.Entity<Measurement>().Ignore(m => m.Encoder3);
            modelBuilder.Entity<Measurement>().Ignore(m => m.ToleranceGroup);
            modelBuilder.Entity<Measurement>().Ignore(m => m.WindowDisplacement);
            modelBuilder.Entity<Measurement>().Ignore(m => m.WindowRadius);
            modelBuilder.Entity<Measurement>().Ignore(m => m.DisplayValue);
            modelBuilder.Entity<Measurement>().Ignore(m => m.Nominal);
            
            modelBuilder.Entity<Measurement>().Ignore(m => m.DoorOpeningSpeed);
            modelBuilder.Entity<Measurement>().Ignore(m => m.ConvertedValue);

            // RawLaser stays out of the model; the startup path above tolerates databases where
            // the migration that drops this column fails.
            modelBuilder.Entity<Measurement>().Ignore(m => m.RawLaser);

            modelBuilder.Entity<Measurement>().Ignore(m => m.CurrentFriction);
            modelBuilder.Entity<Measurement>().Ignore(m => m.CurrentNominalFriction);
            modelBuilder.Entity<Measurement>().Ignore(m => m.CurrentNormalizedFriction);
            modelBuilder.Entity<Measurement>().Ignore(m => m.CurrentSpeed);
            modelBuilder.Entity<Measurement>().Ignore(m => m.FinalFriction);
            
            modelBuilder.Entity<Location>().Ignore(m => m.IsSelected);
            modelBuilder.Entity<Location>().Ignore(m => m.SpeedGapValue);
            modelBuilder.Entity<Location>().Ignore(m => m.EnergyGapValue);
            modelBuilder.Entity<Location>().Ignore(m => m.LowestClosedSpeedCopy);
            modelBuilder.Entity<Location>().Ignore(m => m.LowestClosedEnergyCopy);
            modelBuilder.Entity<Location>().Ignore(m => m.LowestClosedEnergySpeedCopy);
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
