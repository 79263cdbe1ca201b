/*
 * Copies vehicles, locations, complete measurements, measurements and curve data from a database
 * read over a DbConnection into the view model's AuditDataContext. For each table, a read step
 * fills holder objects with strings and a convert step turns them into models in the matching
 * Imported list. A save loop then adds each model not already in the context, saving it and
 * raising ProgressChanged on the UI dispatcher. Later steps depend on earlier ones: locations are
 * matched to ImportedVehicles, and measurements to ImportedLocations and to rows already saved in
 * the context, so ConvertDB's call order must hold. The curve data save replaces DataContext with
 * a new context every 1000 items.
 */
using Audit.Data.importholders;
using CalvoMex.EZAnything.Data.Models;
using Audit.Data.Events;
using Audit.Data.ViewModels;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Windows;
using Microsoft.Win32;
using System.Windows.Threading;
using CalvoMex.EZAnything.Data;
using CalvoMex.Global;
using System.IO;
using CalvoMex.Data;

namespace Audit.Data
{
    public class DBConversion
    {
        #region variables
        /// <summary>
        /// Opened in ConvertDB and shared by every read method, so all commands of one import run
        /// on this one connection.
        /// </summary>
        private DbConnection con;
        /// <summary>
        /// Context that every save loop writes through; CreateCurveDatas may replace it partway
        /// through, after which it differs from the view model's.
        /// </summary>
        private AuditDataContext DataContext;
        /// <summary>
        /// Holds the view model's context so the curve data loop can tell it apart and never
        /// disposes it when replacing DataContext.
        /// </summary>
        private AuditDataContext SharedDataContext;

        //These are used as containers to store lists of Core data before SQL conversion
        private List<Location> ImportedLocations = new List<Location>();
        /// <summary>
        /// Filled by ConvertToVehicles and searched by ConvertToLocations, so vehicles must be
        /// converted before locations.
        /// </summary>
        private List<Vehicle> ImportedVehicles = new List<Vehicle>();
        private List<CalvoMex.EZAnything.Data.Models.CompleteMeasurement> ImportedCM = new List<CalvoMex.EZAnything.Data.Models.CompleteMeasurement>();
        /// <summary>
        /// Filled by ConvertToMeasurements, only from holders that CreateSqlMeas kept.
        /// </summary>
        private List<Measurement> ImportedMeasurements = new List<Measurement>();
        private List<CalvoMex.EZAnything.Data.Models.CurveData> ImportedCD = new List<CalvoMex.EZAnything.Data.Models.CurveData>();
        #endregion

        public DBConversion()
        {

        }

        /// <summary>
        /// Entry point; mvm must supply a DataContext, and the connection is opened here and stays
        /// open for every later read.
        /// </summary>
        public void ConvertDB(DbConnection connection, MainViewModel mvm)
        {

          
            // Both fields start as the same instance; CreateCurveDatas compares them to decide
            // whether DataContext may be disposed.
            DataContext = mvm.DataContext;
            SharedDataContext = mvm.DataContext;
            con = connection;
            con.Open();

            //Each sql string corresponds to the sql table name
            string SqlComeas = "Select * from CompleteMeasurements";
            string SqlMeasurement = "Select * from Measurements";
            string SqlCD = "Select * from CurveDatas";
            string SqlLocation = "Select * from Locations";
            string SqlVehicle = "Select * from Vehicles";

            //This starts the conversion. Because there are location id conflicts between databases, the table relations break down.
            //We have build our own relations rules based on vehicle vin --> location name --> and so forth. But we cannot relay on the foriegn keys being the same.
            OnImportProgressChanged(this, new ImportChangedEvent("Beginning To Save To DataBase"));
            // Order matters: ConvertToLocations looks up ImportedVehicles, ConvertToMeasurements
            // looks up ImportedLocations, and CreateSqlMeas's location fallback queries complete
            // measurements, vehicles and locations that the three calls before it have already
            // saved to DataContext.
            CreateVehicles(SqlVehicle);
            CreateLocations(SqlLocation);
            CreateCompMeases(SqlComeas);
            CreateMeasurements(SqlMeasurement);

            //Due to the large volume of data this is split and saved in a partial loop
            CreateCurveDatas(SqlCD);
        }

        /// <summary>
        /// Reads, converts and saves vehicles. ImportedVehicles is cleared first, so a second
        /// ConvertDB on the same instance does not carry over the previous run's vehicles.
        /// </summary>
        private void CreateVehicles(string sql)
        {
            List<VehicleHolder> ImportedVehiclesHolder = new List<VehicleHolder>();
            ImportedVehicles.Clear();
            CreateSqlVeh(sql, con, ref ImportedVehiclesHolder);
            ConvertToVehicles(ImportedVehiclesHolder);

            int count = 0;
            // Distinct compares holders with their type's default equality; the result only feeds
            // the progress text.
            int totalcount = ImportedVehiclesHolder.Distinct().Count();
            List<Vehicle> VehicleViewList = new List<Vehicle>();
            // Snapshot of the vehicles in the context before this import. It is not updated inside
            // the loop, so Contains, using Vehicle's equality, only filters out vehicles that were
            // there beforehand.
            VehicleViewList.AddRange(DataContext.Vehicles);
            foreach (var v in ImportedVehicles)
            {
                // Invoke blocks until the delegate has run on the UI thread, so each add and save
                // finishes before the next vehicle starts.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (!VehicleViewList.Contains(v))
                    {
                        DataContext.Vehicles.Add(v);
                        // SaveChanges runs once per new item, so if one save throws, the import
                        // stops with the earlier items already stored.
                        DataContext.SaveChanges();
                    }
                    count++;
                    OnImportProgressChanged(this, new ImportChangedEvent("Saving Vehicle " + count + " out of " + totalcount));
                }, DispatcherPriority.Background);
            }
        }

        /// <summary>
        /// Appends one VehicleHolder per row of the query to the caller's list; every row is kept,
        /// whatever columns were unreadable.
        /// </summary>
        private void CreateSqlVeh(string sql, DbConnection con, ref List<VehicleHolder> ImportedVehiclesHolder)
        {
            DbCommand cmd = con.CreateCommand();
            cmd.CommandText = sql;
            DbDataReader reader = cmd.ExecuteReader();

            while (reader.Read())
            {
                // Each field starts at a fallback and is overwritten only if reading its column
                // succeeds. The reader's indexer throws for a column the result set lacks, so a
                // source without an Age column keeps the fallback. A NULL value comes back as
                // DBNull, whose ToString gives an empty string.
                string Id = new Guid().ToString();
                string Name = "";
                string Vin = "";
                string Descrip = "";
                string active = false.ToString();
                // DateTime.Now.ToString uses the current culture, so the fallback's text format
                // depends on the machine's settings.
                string created = DateTime.Now.ToString();
                string age = 0.ToString();

                try { Id = reader["Id"].ToString(); }
                catch { }

                try
                {
                    Name = reader["Name"].ToString();

                }
                catch { }

                try
                {
                    Vin = reader["Vin"].ToString();

                }
                catch { }
                try
                {
                    Descrip = reader["Description"].ToString();

                }
                catch { }

                try
                {
                    active = reader["IsActive"].ToString();

                }
                catch { }
                try
                {
                    created = reader["DateCreated"].ToString();

                }
                catch { }
                try
                {
                    age = reader["Age"].ToString();

                }
                catch { }
                ImportedVehiclesHolder.Add(new VehicleHolder(Id, Name, Vin, Descrip, active, created, age));
            }
        }

        /// <summary>
        /// Builds one Vehicle per holder with no filtering, so ImportedVehicles ends up as long as
        /// the holder list.
        /// </summary>
        private void ConvertToVehicles(List<VehicleHolder> ImportedVehiclesHolder)
        {
            foreach (VehicleHolder VehHolder in ImportedVehiclesHolder)
            {
                var vehicle = new Vehicle(VehHolder.Name, VehHolder.Vin, VehHolder.Description);
                vehicle.Id = VehHolder.ID;
                vehicle.IsActive = VehHolder.IsActive;
                vehicle.Age = VehHolder.Age;
                vehicle.DateCreated = VehHolder.DateCreated;

                ImportedVehicles.Add(vehicle);
            }
        }

        private void CreateLocations(string sql)
        {
            List<LocationHolder> ImportedLocationsHolder = new List<LocationHolder>();
            ImportedLocations.Clear();
            CreateSqlLoc(sql, con, ref ImportedLocationsHolder);
            ConvertToLocations(ImportedLocationsHolder);

            int count = 0;
            // totalcount counts holders, but ConvertToLocations drops those with no matching
            // vehicle, so the progress count can finish below totalcount.
            int totalcount = ImportedLocationsHolder.Distinct().Count();
            List<Location> LocationViewList = new List<Location>();
            LocationViewList.AddRange(DataContext.Locations);
            foreach (var l in ImportedLocations)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (!LocationViewList.Contains(l))
                    {
                        DataContext.Locations.Add(l);
                        DataContext.SaveChanges();
                    }
                    count++;
                    OnImportProgressChanged(this, new ImportChangedEvent("Saving Location " + count + " out of " + totalcount));
                }, DispatcherPriority.Background);
            }
        }

        private void CreateSqlLoc(string sql, DbConnection con, ref List<LocationHolder> ImportedLocationsHolder)
        {
            DbCommand cmd = con.CreateCommand();
            cmd.CommandText = sql;
            DbDataReader reader = cmd.ExecuteReader();

            while (reader.Read())
            {
                string Id = new Guid().ToString();
                string Name = "";
                string isViewed = false.ToString();
                string isActive = false.ToString();
                string lowESpeed = 0.ToString();
                string lowEEnergyy = 0.ToString();
                string door = "";
                string KineticGap = 0.ToString();
                string vehId = new Guid().ToString();

                try { Id = reader["Id"].ToString(); }
                catch { }

                try
                {
                    Name = reader["Name"].ToString();

                }
                catch { }

                try
                {
                    isViewed = reader["IsViewed"].ToString();

                }
                catch { }

                try
                {
                    isActive = reader["IsActive"].ToString();

                }
                catch { }

                try
                {
                    lowESpeed = reader["LowestClosedSpeed"].ToString();

                }
                catch { }

                try
                {
                    lowEEnergyy = reader["LowestClosedEnergy"].ToString();

                }
                catch { }
                try
                {
                    door = reader["Door"].ToString();

                }
                catch { }

                try
                {
                    KineticGap = reader["KineticGapEnergy"].ToString();

                }
                catch { }
                try
                {
                    vehId = reader["Vehicle_Id"].ToString();

                }
                catch { }
                // A NULL Vehicle_Id reads as an empty string, so such rows are skipped here. If
                // the column is missing entirely, the fallback is kept and the row goes on to
                // ConvertToLocations.
                if(vehId.ToString()!="")
                    ImportedLocationsHolder.Add(new LocationHolder(Id, Name, isViewed, isActive, lowESpeed, lowEEnergyy, door, KineticGap, vehId));
            }
        }

        /// <summary>
        /// Links each location to its vehicle through ImportedVehicles rather than the context,
        /// matching Vehicle_Id against the imported vehicle Id; a location whose vehicle was not in
        /// this import is dropped.
        /// </summary>
        private void ConvertToLocations(List<LocationHolder> ImportedLocationsHolder)
        {
            foreach (LocationHolder LocHolder in ImportedLocationsHolder)
            {

                // FirstOrDefault takes the first match, so if two imported vehicles share an Id
                // the earlier one is used.
                var veh = (from x in ImportedVehicles where x.Id == LocHolder.Vehicle_id select x).FirstOrDefault();
                if (veh != null)
                {
                    var Location = new Location(LocHolder.Name, veh, LocHolder.Door);
                    Location.Id = LocHolder.ID;
                    Location.IsViewed = LocHolder.IsViewed;
                    Location.IsActive = LocHolder.IsActive;
                    Location.LowestClosedSpeed = LocHolder.LowestClosedSpeed;
                    Location.LowestClosedEnergy = LocHolder.LowestClosedEnergy;
                    Location.KineticGapEnergy = LocHolder.KinecticGapEnergy;
                    ImportedLocations.Add(Location);
                }
            }
        }

        private void CreateCompMeases(string sql)
        {
            List<CompleteMeasurementHolder> ImportedCMHolder = new List<CompleteMeasurementHolder>();
            ImportedCM.Clear();
            CreateSqlCompMeas(sql, con, ref ImportedCMHolder);
            ConvertToCM(ImportedCMHolder);

            int count = 0;
            // Same progress total as the other loops: holders counted with Distinct, shown as
            // "count out of totalcount".
            int totalcount = ImportedCMHolder.Distinct().Count();
            List<CalvoMex.EZAnything.Data.Models.CompleteMeasurement> CMeasViewList = new List<CalvoMex.EZAnything.Data.Models.CompleteMeasurement>();
            CMeasViewList.AddRange(DataContext.CompleteMeasurements);
            foreach (var cm in ImportedCM)
            {
                Application.Current.Dispatcher.Invoke(() => //Dispatcher helps update the Gui element during a foreach loop
                {
                    if (!CMeasViewList.Contains(cm))
                    {
                        DataContext.CompleteMeasurements.Add(cm);
                        DataContext.SaveChanges();
                    }
                    count++;
                    OnImportProgressChanged(this, new ImportChangedEvent("Saving CompleteMeasurement " + count + " out of " + totalcount));
                }, DispatcherPriority.Background);
            }
        }

        /// <summary>
        /// The complete measurement keeps its vehicle and location as text (Vehicle, Location, Vin)
        /// rather than as links; CreateSqlMeas later uses that text to find a location by name.
        /// </summary>
        private void CreateSqlCompMeas(string sql, DbConnection con, ref List<CompleteMeasurementHolder> ImportedCMHolder)
        {
            DbCommand cmd = con.CreateCommand();
            cmd.CommandText = sql;
            DbDataReader reader = cmd.ExecuteReader();

            while (reader.Read())
            {
                string Id = new Guid().ToString();
                string curve = false.ToString();
                string curveDispl = false.ToString();
                string vin = "";
                string desc = "";
                string loc = "";
                string vehicle = "";
                // This time fallback uses DateTime.Today, midnight of the current day, where the
                // other readers use DateTime.Now.
                string time = DateTime.Today.ToString();

                try { Id = reader["Id"].ToString(); }
                catch { }

                try
                {
                    curve = reader["HasCurveData"].ToString();

                }
                catch { }

                try
                {
                    curveDispl = reader["ShowCurve"].ToString();

                }
                catch { }

                try
                {
                    vin = reader["Vin"].ToString();

                }
                catch { }

                try
                {
                    desc = reader["Description"].ToString();

                }
                catch { }

                try
                {
                    loc = reader["Location"].ToString();

                }
                catch { }
                try
                {
                    vehicle = reader["Vehicle"].ToString();

                }
                catch { }

                try
                {
                    time = reader["TimeStamp"].ToString();

                }
                catch { }
                ImportedCMHolder.Add(new CompleteMeasurementHolder(Id, curve, curveDispl, vin, desc, loc, vehicle, time));

            }
        }

        /// <summary>
        /// One CompleteMeasurement per holder with no lookup, so every row read reaches the save
        /// loop.
        /// </summary>
        private void ConvertToCM(List<CompleteMeasurementHolder> ImportedCMHolder)
        {
            foreach (CompleteMeasurementHolder CMHolder in ImportedCMHolder)
            {
                var compMeas = new CalvoMex.EZAnything.Data.Models.CompleteMeasurement();
                compMeas.Id = CMHolder.ID;
                compMeas.HasCurveData = CMHolder.HasCurve;
                compMeas.ShowCurve = CMHolder.ShowCurve;
                compMeas.Vin = CMHolder.Vin;
                compMeas.Description = CMHolder.Description;
                compMeas.Location = CMHolder.Location;
                compMeas.Vehicle = CMHolder.Vehicle;
                compMeas.TimeStamp = CMHolder.TimeStamp;

                ImportedCM.Add(compMeas);
            }
        }

        private void CreateMeasurements(string sql)
        {
            List<MeasurementHolder> ImportedMeasurementHolder = new List<MeasurementHolder>();
            ImportedMeasurements.Clear();
            CreateSqlMeas(sql, con, ref ImportedMeasurementHolder);
            ConvertToMeasurements(ImportedMeasurementHolder);

            int count = 0;
            // The total counts only the measurement holders that passed CreateSqlMeas's location
            // check.
            int totalcount = ImportedMeasurementHolder.Distinct().Count();
            List<Measurement> MeasViewList = new List<Measurement>();
            MeasViewList.AddRange(DataContext.Measurements);
            foreach (var m in ImportedMeasurements)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (!MeasViewList.Contains(m))
                    {
                        DataContext.Measurements.Add(m);
                        DataContext.SaveChanges();
                    }
                    count++;
                    OnImportProgressChanged(this, new ImportChangedEvent("Saving Measurement " + count + " out of " + totalcount));
                }, DispatcherPriority.Background);
            }


        }

        /// <summary>
        /// Reads measurements and fills in two things a source row may lack: the device type and
        /// serial, from the EZDevices table, and the location id, from the names saved on its
        /// complete measurement. Rows for which no location can be found are not added.
        /// </summary>
        private void CreateSqlMeas(string sql, DbConnection con, ref List<MeasurementHolder> ImportedMeasurementHolder)
        {


            // Maps each device Id to a two-item list, type first and serial second, which the
            // lookup below reads with First and Last.
            Dictionary<string, List<string>> DevicesDictionary = new Dictionary<string, List<string>>();
            try
            {
                DbCommand cmdDev = con.CreateCommand();
                cmdDev.CommandText = "Select * from EZDevices";
                DbDataReader readerDevice = cmdDev.ExecuteReader();
                while (readerDevice.Read())
                {
                    List<string> DevTypeSer = new List<string>();

                    var Id = readerDevice["Id"].ToString();

                    DevTypeSer.Add(readerDevice["Type"].ToString());
                    DevTypeSer.Add(readerDevice["SerialNumber"].ToString());
                    // Dictionary.Add throws on a repeated Id, and the catch then ends the device
                    // read, keeping the entries added so far. A missing EZDevices table leaves the
                    // dictionary empty, which turns the lookup below off.
                    DevicesDictionary.Add(Id, DevTypeSer);
                }
            }
            catch (Exception ex)
            {

            }

            DbCommand cmd = con.CreateCommand();
            cmd.CommandText = sql;
            DbDataReader reader = cmd.ExecuteReader();

            while (reader.Read())
            {
                string Id = new Guid().ToString();
                string CompleteMeasurementId = new Guid().ToString();
                string timestamp = DateTime.Now.ToString();
                string raw = 0.ToString();
                string raAV = 0.ToString();
                string eval = 0.ToString();
                string type = 0.ToString();
                string closed = false.ToString();
                string lowClose = 0.ToString();
                string assumClose = false.ToString();
                string seri = "";
                string devType = "";
                string highUnclose = 0.ToString();
                string lowClosed = 0.ToString();
                string location = new Guid().ToString();

                try { Id = reader["Id"].ToString(); }
                catch { }

                try
                {
                    CompleteMeasurementId = reader["CompleteMeasurementId"].ToString();

                }
                catch { }

                try
                {
                    timestamp = reader["TimeStamp"].ToString();

                }
                catch { }

                try
                {
                    raw = reader["RawValue"].ToString();

                }
                catch { }

                try
                {
                    raAV = reader["RawAverageValue"].ToString();

                }
                catch { }

                try
                {
                    eval = reader["Eval"].ToString();

                }
                catch { }
                try
                {
                    type = reader["Type"].ToString();

                }
                catch { }

                try
                {
                    closed = reader["IsClosed"].ToString();

                }
                catch { }

                try
                {
                    lowClose = reader["IsLowestClosed"].ToString();

                }
                catch { }

                try
                {
                    assumClose = reader["IsAssumedClosed"].ToString();

                }
                catch { }
                try
                {
                    seri = reader["EZDevice_Serial"].ToString();

                }
                catch { }

                try
                {
                    devType = reader["EZDevice_Type"].ToString();

                }
                catch { }

                try
                {
                    highUnclose = reader["RawHighestUnclosedValue"].ToString();

                }
                catch { }

                try
                {
                    lowClosed = reader["RawLowestClosedValue"].ToString();

                }
                catch { }

                try
                {
                    location = reader["Location_Id"].ToString();

                }
                catch { }

                // Only rows with neither a serial nor a type get the lookup. Device_Id is compared
                // with each key in turn; a missing Device_Id column or an id not in the table
                // leaves both values empty.
                if (seri == "" && devType == "" && DevicesDictionary.Count > 0)
                    try
                    {

                        var DeviceId = reader["Device_Id"].ToString();
                        for (int i = 0; i < DevicesDictionary.Keys.Count; i++)
                        {

                            if (DevicesDictionary.Keys.ElementAt(i) == DeviceId)
                            {
                                devType = DevicesDictionary[DeviceId].First();
                                seri = DevicesDictionary[DeviceId].Last();
                            }
                        }
                    }
                    catch { }


                // With no Location_Id, the code takes the complete measurement saved earlier with
                // this row's CompleteMeasurementId, then the vehicle whose Name equals its Vehicle
                // text, then that vehicle's location named by its Location text. Each step takes
                // the first match and stops quietly if there is none. For example, Vehicle "V1"
                // and Location "L2" yield the Id of location "L2" on the first vehicle named "V1".
                if (location == "")
                    if (DataContext.CompleteMeasurements.Any(c => c.Id.ToString() == CompleteMeasurementId))//attempt to connect by location name to vehicleVin
                    {
                        var cm = DataContext.CompleteMeasurements.First(c => c.Id.ToString() == CompleteMeasurementId);
                        if (DataContext.Vehicles.Any(v => v.Name == cm.Vehicle))
                        {
                            var currentVeh = DataContext.Vehicles.First(v => v.Name == cm.Vehicle);
                            if (DataContext.Locations.Any(l => (cm.Location == l.Name && currentVeh.Id == l.Vehicle.Id)))
                            {
                                var col = DataContext.Locations.First(l => (cm.Location == l.Name && currentVeh.Id == l.Vehicle.Id));
                                location = col.Id.ToString();
                            }


                        }
                    }

                // Eval, Type and the device type are passed on as enum names: an Eval of "2"
                // becomes LedState's name for 2, or "2" if no member has that value. Text that
                // Convert.ToInt16 cannot parse throws, and nothing in ConvertDB catches it. An
                // empty device type uses DeviceType's default.
                if (location != "")//if the vehicle even has a location this will check further to try and pair rather than there may not be a location connection
                    ImportedMeasurementHolder.Add(new MeasurementHolder(Id, CompleteMeasurementId, timestamp, raw, raAV, ((CalvoMex.EZAnything.Data.LedState)(Convert.ToInt16(eval))).ToString(),
                        ((MeasurementType)Convert.ToInt16(type)).ToString(), closed, lowClose, assumClose, seri, (devType == "" ? default(DeviceType) : (DeviceType)Convert.ToInt16(devType)).ToString(), highUnclose, lowClosed, location, "", ""));


            }
        }

        /// <summary>
        /// Links each measurement to a Location from ImportedLocations by id; when no imported
        /// location has that id, Location is set to null.
        /// </summary>
        private void ConvertToMeasurements(List<MeasurementHolder> MeasurementHolder)
        {
            foreach (MeasurementHolder im in MeasurementHolder)
            {
                Location Loc = (from x in ImportedLocations where x.Id == im.LocationId select x).FirstOrDefault();
                Measurement Measurement = new Measurement();
                Measurement.Id = im.ID;
                Measurement.CompleteMeasurementId = im.CompleteMeasurementID;
                Measurement.TimeStamp = im.Timestamp;
                Measurement.RawValue = im.RawValue;
                Measurement.RawAverageValue = im.RawAverage;
                Measurement.Eval = im.Eval;
                Measurement.Type = im.Type;
                Measurement.IsClosed = im.IsClosed;
                Measurement.IsLowestClosed = im.IsLowestClosed;
                Measurement.IsAssumedClosed = im.IsAssumedClosed;
                Measurement.EZDevice_Serial = im.EZDeviceSerial;
                Measurement.EZDevice_Type = im.EZDeviceType;
                Measurement.RawHighestUnclosedValue = im.RawHighestUnclosed;
                Measurement.RawLowestClosedValue = im.RawLowestUnclosed;
                Measurement.Location = Loc;

                ImportedMeasurements.Add(Measurement);
            }

        }

        private void CreateCurveDatas(string sql)
        {
            List<CurveDataHolder> ImportedCDHolder = new List<CurveDataHolder>();
            ImportedCD.Clear();
            CreateSqlCD(sql, con, ref ImportedCDHolder);
            ConvertToCurveData(ImportedCDHolder);

            int count = 0;
            int totalcount = ImportedCDHolder.Distinct().Count();
            List<CalvoMex.EZAnything.Data.Models.CurveData> CDViewList = new List<CalvoMex.EZAnything.Data.Models.CurveData>();
            // The snapshot comes from the first context and is not reloaded when DataContext is
            // replaced below.
            CDViewList.AddRange(DataContext.CurveData); //Initial load of db context to compare
            foreach (var cd in ImportedCD)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (!CDViewList.Contains(cd))//This section add the curve data but will refresh the context every 1000 saved due to performance degradation
                    {
                        DataContext.CurveData.Add(cd);
                        DataContext.SaveChanges();
                    }
                    count++;
                    OnImportProgressChanged(this, new ImportChangedEvent("Saving curve data " + count + " out of " + totalcount));
                }, DispatcherPriority.Background);
                // count is current here because Invoke has already returned. The check runs after
                // each item, so the context is replaced after items 1000, 2000 and so on, and an
                // import of 999 items never replaces it.
                if (count % 1000 == 0)
                {
                    // The context is disposed, unless it is the view model's, and replaced with one
                    // opened on data.mdf in the application folder. Later saves go through the new instance.
                    if (DataContext != SharedDataContext)
                        DataContext.Dispose();
                    DataContext = new AuditDataContext(Path.Combine(Settings.AppFullPath, "data.mdf"));
                }
            }
        }

        /// <summary>
        /// Appends one CurveDataHolder per row; as in the other readers, each column that fails to
        /// read leaves its fallback in place.
        /// </summary>
        private void CreateSqlCD(string sql, DbConnection con, ref List<CurveDataHolder> ImportedCDHolder)
        {
            DbCommand cmd = con.CreateCommand();
            cmd.CommandText = sql;
            DbDataReader reader = cmd.ExecuteReader();

            while (reader.Read())
            {
                string Id = new Guid().ToString();
                string compMeaid = new Guid().ToString();
                string raw = 0.ToString();
                string time = DateTime.Now.ToString();
                string devName = "";
                string type = default(CurveType).ToString();
                try { Id = reader["Id"].ToString(); }
                catch { }

                try
                {
                    compMeaid = reader["CompleteMeasurementId"].ToString();

                }
                catch { }

                try
                {
                    raw = reader["RawValue"].ToString();

                }
                catch { }

                try
                {
                    time = reader["Time"].ToString();

                }
                catch { }

                try
                {
                    devName = reader["DeviceName"].ToString();

                }
                catch { }

                try
                {
                    // The cast unboxes the column value straight to CurveType, so it succeeds only
                    // when the stored value's type matches the enum's underlying type. A NULL
                    // value, or any other type, throws and the default name set above is kept.
                    type = ((CurveType)reader["Type"]).ToString();

                }
                catch { }
                ImportedCDHolder.Add(new CurveDataHolder(Id, compMeaid, raw, time, devName, type));


            }
        }

        /// <summary>
        /// One CurveData per holder; the CompleteMeasurementId text is copied as it is, with no
        /// check that a matching complete measurement was imported.
        /// </summary>
        private void ConvertToCurveData(List<CurveDataHolder> CDHolder)
        {
            foreach (CurveDataHolder c in CDHolder)
            {
                var cd = new CalvoMex.EZAnything.Data.Models.CurveData();
                cd.Id = c.ID;
                cd.CompleteMeasurementId = c.CMID;
                cd.RawValue = c.RawValue;
                cd.Time = c.Time;
                cd.DeviceName = c.DeviceName;
                cd.Type = c.Type;
                ImportedCD.Add(cd);
            }

        }
        /// <summary>
        /// Raised once per item in each save loop, whether it was saved or already present, on the
        /// UI thread inside Dispatcher.Invoke. The opening message is raised on the thread that
        /// called ConvertDB.
        /// </summary>
        public event EventHandler<ImportChangedEvent> ProgressChanged;
        /// <summary>
        /// Raises ProgressChanged with the given sender and does nothing when no handler is
        /// attached.
        /// </summary>
        public void OnImportProgressChanged(object sender, ImportChangedEvent e)
        {
            if (ProgressChanged != null)
            {
                ProgressChanged(sender, e);

            }
        }
    }
}
