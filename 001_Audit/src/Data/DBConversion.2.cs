/*
 * Copies vehicles, locations, complete measurements, measurements and curve data from a database
 * reached through a DbConnection into the application's AuditDataContext, reporting progress
 * through ProgressChanged. ConvertDB runs one stage per table in a fixed order. Each stage reads
 * rows into holder objects of strings, converts them into model objects kept in the Imported
 * lists, then adds each one not already present in the context on the WPF dispatcher, saving after
 * every add. Later stages depend on earlier ones: locations are matched to the vehicles imported
 * just before, and measurements without a location id are resolved against records the earlier
 * stages already saved.
 */
using System;
using System.IO;
using System.Data;
using System.Data.Common;
using CalvoMex.EZAnything;
using CalvoMex.EZAnything.Data;
using System.Collections.Generic;
using Audit.Data.ViewModels;
using CalvoMex.Data;
using CalvoMex.EZAnything.Data.Models;
using System.Windows;
using System.Windows.Threading;
using MoreLinq;
using Audit.Data.ImportHolders;
using System.Data.SqlServerCe;
using Audit.Data.Events;
using System.Linq;

namespace Audit.Data
{
    public class DBConversion
    {
        /// <summary>
        /// Source connection, opened by ConvertDB and used by every reader command in the stages
        /// below.
        /// </summary>
        DbConnection con;
        /// <summary>
        /// Context that records are saved into; CreateCurveDatas replaces it with a fresh context
        /// every 1000 rows.
        /// </summary>
        AuditDataContext DataContext;
        /// <summary>
        /// Holds the context handed in by the view model, so CreateCurveDatas can tell it apart
        /// from contexts it created itself.
        /// </summary>
        AuditDataContext SharedContext;
        /// <summary>
        /// Results of each conversion stage. ConvertToLocations reads ImportedVehicles and
        /// ConvertToMeasurements reads ImportedLocations, so each stage clears only its own list
        /// before refilling it.
        /// </summary>
        List<Location> ImportedLocations = new List<Location>();
        List<Vehicle> ImportedVehicles = new List<Vehicle>();
        List<CompleteMeasurement> ImportedCM = new List<CompleteMeasurement>();
        List<Measurement> ImportedMeasurements = new List<Measurement>();
        List<CurveData> ImportedCD = new List<CurveData>();
        /// <summary>
        /// Application.Current must be set, since every stage saves through its dispatcher. Reading
        /// runs on the calling thread, while adds, saves and per-item progress messages run on the
        /// UI thread.
        /// </summary>
        public void ConvertDB(DbConnection connection, MainViewModel mvm)
        {
            DataContext = mvm.DataContext;
            SharedContext = mvm.DataContext;
            con = connection;
            con.Open();
            string CompMeasSqlCommand = "Select * from CompleteMeasurements";
            string MeasureSqlCommand = "Select * from Measurements";
            string CDSqlCommand = "Select * from CurveDatas";
            string LocSqlCommand = "Select * from Locations";
            string VehSqlCommand = "Select * from Vehicles";
            OnImportProgressChanged(this, new ImportChangedEvent("Beginning To Save To DataBase"));
            // The order matters: locations need ImportedVehicles, and the measurement stage looks
            // up complete measurements, vehicles and locations that the previous stages already
            // saved to the context.
            CreateVehicles(VehSqlCommand);
            CreateLocations(LocSqlCommand);
            CreateCompMeases(CompMeasSqlCommand);
            CreateMeasurements(MeasureSqlCommand);
            CreateCurveDatas(CDSqlCommand);
        }
        void CreateVehicles(string sql)
        {
            List<VehicleHolder> ImportedVehiclesHolder = new List<VehicleHolder>();
            ImportedVehicles.Clear();
            // The holder list is filled by the reader, then turned into Vehicle objects in
            // ImportedVehicles.
            CreateSqlVeh(sql, con, ref ImportedVehiclesHolder);
            ConvertToVehicles(ImportedVehiclesHolder);
            int count = 0;

            // Used only in the progress text; Distinct compares holders with the holder type's own
            // equality.
            int totalcount = ImportedVehiclesHolder.Distinct().Count();
            List<Vehicle> vehList = new List<Vehicle>();
            // Snapshot of the vehicles already in the context, taken once before the loop.
            // Contains compares each imported vehicle against it using Vehicle's equality, so
            // vehicles added during this loop are not part of it.
            vehList.AddRange(DataContext.Vehicles);
            foreach (Vehicle v in ImportedVehicles)
            {
                // Invoke blocks until the delegate has run on the UI thread, so count is up to
                // date before the next item. Each new vehicle is saved on its own, so if
                // SaveChanges throws, the exception ends the import with the earlier vehicles
                // already stored.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (!vehList.Contains(v))
                    {
                        DataContext.Vehicles.Add(v);
                        DataContext.SaveChanges();
                    }
                    count++;
                    // Example: the third of 12 vehicles reports "Saving Vehicle 3 out of 12",
                    // whether or not it was added.
                    OnImportProgressChanged(this, new ImportChangedEvent("Saving Vehicle " + count.ToString() + " out of " + totalcount.ToString()));
                }, DispatcherPriority.Background);
            }
        }
        void CreateSqlVeh(string sql, DbConnection con, ref List<VehicleHolder> ImportedVehiclesHolder)
        {
            DbCommand com = con.CreateCommand();
            com.CommandText = sql;
            DbDataReader dr = com.ExecuteReader();
            while (dr.Read())
            {
                // Each field starts from a default that is kept when reading the column throws,
                // for example when the source table has no such column. A column holding DBNull
                // yields an empty string instead, since DBNull.ToString returns "".
                string ID = new System.Guid().ToString();
                string Name = "";
                string Vin = "";
                string Description = "";
                string IsActive = false.ToString();
                string DateCreated = DateTime.Now.ToString();
                string Age = 0.ToString();
                try { ID = dr["Id"].ToString(); } catch { }
                try { Name = dr["Name"].ToString(); } catch { }
                try { Vin = dr["Vin"].ToString(); } catch { }
                try { Description = dr["Description"].ToString(); } catch { }
                try { IsActive = dr["IsActive"].ToString(); } catch { }
                try { DateCreated = dr["DateCreated"].ToString(); } catch { }
                try { Age = dr["Age"].ToString(); } catch { }

                // Every row is kept, even one whose columns all fell back to their defaults.
                ImportedVehiclesHolder.Add(new VehicleHolder(ID, Name, Vin, Description, IsActive, DateCreated, Age));
            }
        }
        void ConvertToVehicles(List<VehicleHolder> ImportedVehiclesHolder)
        {
            foreach (VehicleHolder v in ImportedVehiclesHolder)
            {
                // Name, Vin and Description go through the constructor; the rest are copied from
                // the holder afterwards. The source Id is kept so that ConvertToLocations can
                // match locations to this vehicle.
                Vehicle tempVeh = new Vehicle(v.Name, v.Vin, v.Description);
                tempVeh.Id = v.ID;
                tempVeh.IsActive = v.IsActive;
                tempVeh.Age = v.Age;
                tempVeh.DateCreated = v.DateCreated;
                ImportedVehicles.Add(tempVeh);
            }
        }
        void CreateLocations(string sql)
        {
            List<LocationHolder> ImportedLocationsHolder = new List<LocationHolder>();
            // Only this stage's own list is cleared; ImportedVehicles from the previous stage is
            // still needed below.
            ImportedLocations.Clear();
            CreateSqlLoc(sql, con, ref ImportedLocationsHolder);
            ConvertToLocations(ImportedLocationsHolder);
            int count = 0;
            
            // Counts holders, including any that ConvertToLocations dropped for lack of a matching
            // vehicle.
            int totalcount = ImportedLocationsHolder.Distinct().Count();
            List<Location> locList = new List<Location>();
            // As with vehicles, the snapshot is taken once and compared through Location's
            // equality.
            locList.AddRange(DataContext.Locations);
            foreach (Location l in ImportedLocations)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (!locList.Contains(l))
                    {
                        DataContext.Locations.Add(l);
                        DataContext.SaveChanges();
                    }
                    count ++;
                    OnImportProgressChanged(this, new ImportChangedEvent("Saving Location " + count.ToString() + " out of " + totalcount.ToString()));
                }, DispatcherPriority.Background);
            }
        }
        void CreateSqlLoc(string sql, DbConnection con, ref List<LocationHolder> ImportedLocationsHolder)
        {
            DbCommand com = con.CreateCommand();
            com.CommandText = sql;
            DbDataReader dr = com.ExecuteReader();
            while (dr.Read())
            {
                // Same fallback scheme as CreateSqlVeh: a default stays when a column read throws.
                string ID = new System.Guid().ToString();
                string Name = "";
                string IsViewed = false.ToString();
                string IsActive = false.ToString();
                string LowestClosedSpeed = 0.ToString();
                string LowestClosedEnergy = 0.ToString();
                string Door = "";
                string KineticGapEnergy = 0.ToString();
                string VehicleID = new System.Guid().ToString();
                string LowestClosedEnergySpeed = 0.ToString();
                try { ID = dr["Id"].ToString(); } catch { }
                try { Name = dr["Name"].ToString(); } catch { }
                try { IsViewed = dr["IsViewed"].ToString(); } catch { }
                try { IsActive = dr["IsActive"].ToString(); } catch { }
                try { LowestClosedSpeed = dr["LowestClosedSpeed"].ToString(); } catch { }
                try { LowestClosedEnergy = dr["LowestClosedEnergy"].ToString(); } catch { }
                try { Door = dr["Door"].ToString(); } catch { }
                try { KineticGapEnergy = dr["KineticGapEnergy"].ToString(); } catch { }
                // A DBNull Vehicle_Id becomes "" and the row is skipped below. A missing column
                // keeps the non-empty default, so that row is kept.
                try { VehicleID = dr["Vehicle_Id"].ToString(); } catch { }
                try { LowestClosedEnergySpeed = dr["LowestClosedEnergySpeed"].ToString(); } catch { }

                if (VehicleID.ToString() != "") ImportedLocationsHolder.Add(new LocationHolder(ID, Name, IsViewed, IsActive, LowestClosedSpeed, LowestClosedEnergy, LowestClosedEnergySpeed, Door, KineticGapEnergy, VehicleID));
            }
        }
        void ConvertToLocations(List<LocationHolder> ImportedLocationsHolder)
        {
            foreach (LocationHolder l in ImportedLocationsHolder)
            {
                // The owner is looked up only among the vehicles read in this run, not in the
                // context. A location whose vehicle id matches none of them is left out without
                // notice.
                Vehicle v = ImportedVehicles.Where(x => x.Id == l.VehicleID).FirstOrDefault();
                if (v != null)
                {
                    // The Location is built with the imported Vehicle object itself, the same
                    // instance the vehicle stage added to the context.
                    Location tempLoc = new Location(l.Name, v, l.Door);
                    tempLoc.Id = l.ID;
                    tempLoc.IsViewed = l.IsViewed;
                    tempLoc.IsActive = l.IsActive;
                    tempLoc.LowestClosedSpeed = l.LowestClosedSpeed;
                    tempLoc.LowestClosedEnergy = l.LowestClosedEnergy;
                    tempLoc.KineticGapEnergy = l.KineticGapEnergy;
                    ImportedLocations.Add(tempLoc);
                }
            }
        }
        void CreateCompMeases(string sql)
        {
            List<CompleteMeasurementHolder> ImportedCMHolder = new List<CompleteMeasurementHolder>();
            ImportedCM.Clear();
            CreateSqlCompMeas(sql, con, ref ImportedCMHolder);
            ConvertToCM(ImportedCMHolder);
            int count = 0;
            // Every holder becomes a CompleteMeasurement, so this count and the loop cover the
            // same rows unless holders compare equal.
            int totalcount = ImportedCMHolder.Distinct().Count();
            List<CompleteMeasurement> cmList = new List<CompleteMeasurement>();
            cmList.AddRange(DataContext.CompleteMeasurements);
            foreach (CompleteMeasurement cm in ImportedCM)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (!cmList.Contains(cm))
                    {
                        DataContext.CompleteMeasurements.Add(cm);
                        DataContext.SaveChanges();
                    }
                    count++;
                    OnImportProgressChanged(this, new ImportChangedEvent("Saving CompleteMeasurement " + count.ToString() + " out of " + totalcount.ToString()));
                }, DispatcherPriority.Background);
            }
        }
        void CreateSqlCompMeas(string sql, DbConnection con, ref List<CompleteMeasurementHolder> ImportedCMHolder)
        {
            DbCommand com = con.CreateCommand();
            com.CommandText = sql;
            DbDataReader dr = com.ExecuteReader();
            while (dr.Read())
            {
                // Same fallback scheme as the other readers; the timestamp defaults to the current
                // date at midnight.
                string ID = new System.Guid().ToString();
                string HasCurveData = false.ToString();
                string ShowCurve = false.ToString();
                string Vin = "";
                string Description = "";
                // Location and Vehicle are kept as plain names. The measurement stage later
                // matches them against Vehicle.Name and Location.Name.
                string Location = "";
                string Vehicle = "";
                string Timestamp = DateTime.Today.ToString();
                try { ID = dr["Id"].ToString(); } catch { }
                try { HasCurveData = dr["HasCurveData"].ToString(); } catch { }
                try { ShowCurve = dr["ShowCurve"].ToString(); } catch { }
                try { Vin = dr["Vin"].ToString(); } catch { }
                try { Description = dr["Description"].ToString(); } catch { }
                try { Location = dr["Location"].ToString(); } catch { }
                try { Vehicle = dr["Vehicle"].ToString(); } catch { }
                try { Timestamp = dr["TimeStamp"].ToString(); } catch { }

                ImportedCMHolder.Add(new CompleteMeasurementHolder(ID, HasCurveData, ShowCurve, Vin, Description, Location, Vehicle, Timestamp));
            }
        }
        void ConvertToCM(List<CompleteMeasurementHolder> ImportedCMHolder)
        {
            foreach (CompleteMeasurementHolder m in ImportedCMHolder)
            {
                CompleteMeasurement tempCM = new CompleteMeasurement();
                tempCM.Id = m.ID;
                tempCM.HasCurveData = m.HasCurveData;
                tempCM.ShowCurve = m.ShowCurve;
                tempCM.Vin = m.Vin;
                tempCM.Description = m.Description;
                tempCM.Location = m.Location;
                tempCM.Vehicle = m.Vehicle;
                tempCM.TimeStamp = m.Timestamp;
                ImportedCM.Add(tempCM);
            }
        }
        void CreateMeasurements(string sql)
        {
            List<MeasurementHolder> ImportedMeasurementHolder = new List<MeasurementHolder>();
            ImportedMeasurements.Clear();
            CreateSqlMeas(sql, con, ref ImportedMeasurementHolder);
            ConvertToMeasurements(ImportedMeasurementHolder);
            int count = 0;
            // Counts holders, and each holder became one Measurement, so this count and the loop
            // cover the same rows unless holders compare equal.
            int totalcount = ImportedMeasurementHolder.Distinct().Count();
            List<Measurement> measList = new List<Measurement>();
            measList.AddRange(DataContext.Measurements);
            foreach (Measurement m in ImportedMeasurements)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (!measList.Contains(m))
                    {
                        DataContext.Measurements.Add(m);
                        DataContext.SaveChanges();
                    }
                    count++;
                    OnImportProgressChanged(this, new ImportChangedEvent("Saving Measurement " + count.ToString() + " out of " + totalcount.ToString()));
                }, DispatcherPriority.Background);
            }
        }
        void CreateSqlMeas(string sql, DbConnection con, ref List<MeasurementHolder> ImportedMeasurementHolder)
        {
            // Maps each EZDevices Id to a two-item list, device type first and serial number
            // second. The lookup below uses it for measurement rows that carry no device fields of
            // their own.
            Dictionary<string, List<string>> DevRef = new Dictionary<string, List<string>>();

            // If the EZDevices table is absent or a read fails, the exception is swallowed and
            // DevRef keeps whatever was read before it. A duplicate Id makes Dictionary.Add throw,
            // which ends the table read at that row.
            try
            {
                DbCommand EZCom = con.CreateCommand();
                EZCom.CommandText = "Select * from EZDevices";
                DbDataReader EZdr = EZCom.ExecuteReader();
                while (EZdr.Read())
                {
                    List<string> temp = new List<string>();
                    string dbId = EZdr["Id"].ToString();
                    temp.Add(EZdr["Type"].ToString());
                    temp.Add(EZdr["SerialNumber"].ToString());
                    DevRef.Add(dbId, temp);
                }
            }
            catch(Exception)
            {

            }
            DbCommand com = con.CreateCommand();
            com.CommandText = sql;
            DbDataReader dr = com.ExecuteReader();
            while (dr.Read())
            {
                // Same fallback scheme as the other readers: a default stays when a column read
                // throws, and DBNull becomes "".
                string ID = new System.Guid().ToString();
                string CompleteMeasurementID = new System.Guid().ToString();
                string Timestamp = DateTime.Now.ToString();
                string RawValue = 0.ToString();
                string RawAverageValue = 0.ToString();
                string Eval = 0.ToString();
                string Type = "";
                string IsClosed = false.ToString();
                string IsLowestClosed = 0.ToString();
                string IsAssumedClosed = false.ToString();
                string EZDevice_Serial = "";
                string EZDevice_Type = "";
                string RawHighestUnclosedValue = 0.ToString();
                string RawLowestClosedValue = 0.ToString();
                string LocationID = new System.Guid().ToString();
                string SensorName = "";
                string SensorASICValue = "";
                string Radius = "";
                try { ID = dr["Id"].ToString(); } catch { }
                try { CompleteMeasurementID = dr["CompleteMeasurementId"].ToString(); } catch { }
                try { Timestamp = dr["TimeStamp"].ToString(); } catch { }
                try { RawValue = dr["RawValue"].ToString(); } catch { }
                try { RawAverageValue = dr["RawAverageValue"].ToString(); } catch { }
                try { Eval = dr["Eval"].ToString(); } catch { }
                try { Type = dr["Type"].ToString(); } catch { }
                try { IsClosed = dr["IsClosed"].ToString(); } catch { }
                try { IsLowestClosed = dr["IsLowestClosed"].ToString(); } catch { }
                try { IsAssumedClosed = dr["IsAssumedClosed"].ToString(); } catch { }
                try { EZDevice_Serial = dr["EZDevice_Serial"].ToString(); } catch { }
                try { EZDevice_Type = dr["EZDevice_Type"].ToString(); } catch { }
                try { RawHighestUnclosedValue = dr["RawHighestUnclosedValue"].ToString(); } catch { }
                try { RawLowestClosedValue = dr["RawLowestClosedValue"].ToString(); } catch { }
                try { LocationID = dr["Location_Id"].ToString(); } catch { }
                try { Radius = dr["Radius"].ToString(); } catch { }
                // The device lookup runs only when both device columns came back empty or missing
                // and DevRef has at least one entry. A row without a Device_Id column throws here,
                // which leaves both fields empty.
                if (EZDevice_Serial == "" && EZDevice_Type == "" && DevRef.Count > 0)
                {
                    try
                    {
                        string dev_id = dr["Device_Id"].ToString();
                        // Scans the keys in order and copies the type and serial of the entry
                        // whose key equals dev_id; with no match both stay empty.
                        for (int i = 0; i < DevRef.Keys.Count; i++)
                        {
                            if (DevRef.Keys.ElementAt(i) == dev_id)
                            {
                                EZDevice_Type = DevRef[dev_id].First();
                                EZDevice_Serial = DevRef[dev_id].Last();
                            }
                        }
                    }
                    catch
                    {

                    }
                }
                // With no Location_Id, the location is derived from the complete measurement saved
                // earlier. Its Vehicle text selects the first vehicle with that name, then its
                // Location text selects that vehicle's first location with that name. Example:
                // Vehicle "A" and Location "Front" yield the id of the first location named
                // "Front" that belongs to the first vehicle named "A".
                if (LocationID == "")
                {
                    // The Id is compared through ToString because CompleteMeasurementID was read
                    // as text.
                    if (DataContext.CompleteMeasurements.Any(c => c.Id.ToString() == CompleteMeasurementID))
                    {
                        CompleteMeasurement cm = DataContext.CompleteMeasurements.First(c => c.Id.ToString() == CompleteMeasurementID);
                        if (DataContext.Vehicles.Any(v => v.Name == cm.Vehicle))
                        {
                            Vehicle currentVeh = DataContext.Vehicles.First(v => v.Name == cm.Vehicle);
                            if (DataContext.Locations.Any(l => cm.Location == l.Name && currentVeh.Id == l.Vehicle.Id))
                            {
                                Location loc = DataContext.Locations.First(l => cm.Location == l.Name && currentVeh.Id == l.Vehicle.Id);
                                LocationID = loc.Id.ToString();
                            }
                        }
                    }
                }
                // Rows whose location is still empty are dropped. Eval, Type and EZDevice_Type are
                // parsed with Convert.ToInt16, cast to LedState, MeasurementType and DeviceType,
                // and stored as enum names, with an empty Type or device type treated as 0. For
                // example, Type "2" is stored as the name of MeasurementType value 2, or as "2"
                // when the enum has no member with that value.
                if (LocationID != "") ImportedMeasurementHolder.Add(new MeasurementHolder(ID, CompleteMeasurementID, Timestamp, RawValue, RawAverageValue, ((LedState)Convert.ToInt16(Eval)).ToString(), ((MeasurementType)Convert.ToInt16(string.IsNullOrEmpty(Type) ? "0" : Type)).ToString(), IsClosed, IsLowestClosed, IsAssumedClosed, EZDevice_Serial, ((DeviceType)Convert.ToInt16(string.IsNullOrEmpty(EZDevice_Type) ? "0" : EZDevice_Type)).ToString(), RawHighestUnclosedValue, RawLowestClosedValue, LocationID, SensorName, SensorASICValue, Radius));
            }
        }
        void ConvertToMeasurements(List<MeasurementHolder> MeasurementHolder)
        {
            foreach (var m in MeasurementHolder)
            {
                // The location is searched only among the locations imported in this run. An id
                // found through the context fallback that matches none of them leaves Location
                // null.
                Location l = ImportedLocations.Where(x => x.Id == m.LocationId).FirstOrDefault();
                Measurement tempMeas = new Measurement();
                tempMeas.Id = m.ID;
                tempMeas.CompleteMeasurementId = m.CompleteMeasurementID;
                tempMeas.TimeStamp = m.Timestamp;
                tempMeas.RawValue = m.RawValue;
                tempMeas.RawAverageValue = m.RawAverageValue;
                tempMeas.Eval = m.Eval;
                tempMeas.Type = m.Type;
                tempMeas.IsClosed = m.IsClosed;
                tempMeas.IsLowestClosed = m.IsLowestClosed;
                tempMeas.IsAssumedClosed = m.IsAssumedClosed;
                tempMeas.EZDevice_Serial = m.EZDevice_Serial;
                tempMeas.EZDevice_Type = m.EZDevice_Type;
                tempMeas.RawHighestUnclosedValue = m.RawHighestUnclosedValue;
                tempMeas.RawLowestClosedValue = m.RawLowestClosedValue;
                tempMeas.Location = l;
                ImportedMeasurements.Add(tempMeas);
            }
        }
        void CreateCurveDatas(string sql)
        {
            List<CurveDataHolder> ImportedCDHolder = new List<CurveDataHolder>();
            ImportedCD.Clear();
            CreateSqlCD(sql, con, ref ImportedCDHolder);
            ConvertToCurveData(ImportedCDHolder);
            int count = 0;
            // Every holder becomes a CurveData, so this count and the loop cover the same rows
            // unless holders compare equal.
            int totalcount = ImportedCDHolder.Distinct().Count();
            List<CurveData> cdList = new List<CurveData>();
            cdList.AddRange(DataContext.CurveData);
            foreach (CurveData cd in ImportedCD)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (!cdList.Contains(cd))
                    {
                        DataContext.CurveData.Add(cd);
                        DataContext.SaveChanges();
                    }
                    count++;
                    OnImportProgressChanged(this, new ImportChangedEvent("Saving curve data " + count.ToString() + " out of " + totalcount.ToString()));
                }, DispatcherPriority.Background);
                // Invoke is synchronous, so by this point count already includes the current item.
                // Every 1000 rows the context is replaced, which drops everything the old context
                // tracked; a context created here is disposed, the shared one is left open.
                // cdList still holds items loaded through the earlier context.
                if (count%1000 == 0)
                {
                    if (DataContext != SharedContext) DataContext.Dispose();
                    DataContext = new AuditDataContext(Path.Combine(Settings.AppFullPath, "data.mdf"));
                }
            }
        }
        void CreateSqlCD(string sql, DbConnection con, ref List<CurveDataHolder> ImportedCDHolder)
        {
            DbCommand com = con.CreateCommand();
            com.CommandText = sql;
            DbDataReader dr = com.ExecuteReader();
            while (dr.Read())
            {
                // Same fallback scheme as the other readers: a default stays when a column read
                // throws.
                string ID = new System.Guid().ToString();
                string CompleteMeasurementID = new System.Guid().ToString();
                string RawValue = 0.ToString();
                string TimeStamp = DateTime.Now.ToString();
                string DeviceName = "";
                string Type = ((CurveType)0).ToString();
                try { ID = dr["Id"].ToString(); } catch { }
                try { CompleteMeasurementID = dr["CompleteMeasurementId"].ToString(); } catch { }
                try { RawValue = dr["RawValue"].ToString(); } catch { }
                // The source column for the timestamp is named Time here, not TimeStamp as in the
                // other tables.
                try { TimeStamp = dr["Time"].ToString(); } catch { }
                try { DeviceName = dr["DeviceName"].ToString(); } catch { }
                // Unboxing to CurveType succeeds only when the boxed column value has the enum's
                // underlying type. Otherwise the exception is swallowed and Type keeps the name of
                // CurveType value 0.
                try { Type = ((CurveType)dr["Type"]).ToString(); } catch { }
                ImportedCDHolder.Add(new CurveDataHolder(ID, CompleteMeasurementID, RawValue, TimeStamp, DeviceName, Type));
            }
        }
        void ConvertToCurveData(List<CurveDataHolder> CDHolder)
        {
            foreach (CurveDataHolder cd in CDHolder)
            {
                CurveData tempCD = new CurveData();
                tempCD.Id = cd.ID;
                tempCD.CompleteMeasurementId = cd.CompleteMeasurementID;
                tempCD.RawValue = cd.RawValue;
                tempCD.Time = cd.Time;
                tempCD.DeviceName = cd.DeviceName;
                tempCD.Type = cd.Type;
                ImportedCD.Add(tempCD);
            }
        }
        #region Transfer Progression Changes
        /// <summary>
        /// Raised with a text message once at the start of ConvertDB and after each item of every
        /// stage. Handlers run on the thread that raises it, which is the dispatcher thread for the
        /// per-item messages.
        /// </summary>
        public event EventHandler<ImportChangedEvent> ProgressChanged;
        public void OnImportProgressChanged(object sender, ImportChangedEvent e)
        {
            // Copying the delegate to a local keeps the null check and the call on the same
            // handler list, even if a handler unsubscribes in between.
            var handler = ProgressChanged;
            if (handler != null)
            {
                handler(sender, e);
            }
        }
        #endregion
    }

}
