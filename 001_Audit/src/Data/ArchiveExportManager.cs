/*
 * Gathers the locations selected in the main view model and follows them to their vehicles,
 * measurements, complete measurements and curve data, holding each set in a shared list. The
 * two-argument constructor runs the whole export: it clears old output, writes one
 * semicolon-separated CSV per set into a fixed temp folder, zips that folder to the chosen save
 * path, then clears the lists and deletes the folder. CreateExcell is a second output path that
 * writes the same five sets as worksheets of one ClosedXML workbook straight to the save path. The
 * lists must be filled in dependency order, because each query reads the list filled just before
 * it.
 */
using Audit.Data.ViewModels;
using ClosedXML.Excel;
using DevExpress.Garsator.Core;
using CalvoMex.EZAnything.Data.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Windows;

namespace Audit.Data
{
    public class ArchiveExportManager
    {
        // This class extracts the selected data locations and writes it to a temp location
        // It then packages it to a zip file for import on another machine.

        #region Properties

        MainViewModel mainViewModel;

        /// <summary>
        /// Working folder for the CSV export. It is zipped whole and later deleted recursively, so
        /// any other file placed here ends up in the archive and is then removed.
        /// </summary>
        string templocation = @"C:\Users\Public\Documents\CalvoMex\Audit\Temp\";
        /// <summary>
        /// Each of the five CSV paths lies inside templocation, which is how they end up as entries
        /// of the zip.
        /// </summary>
        String locationpath = @"C:\Users\Public\Documents\CalvoMex\Audit\Temp\Locations.csv";
        String vehiclespath = @"C:\Users\Public\Documents\CalvoMex\Audit\Temp\Vehicles.csv";
        String MeasurementsPath = @"C:\Users\Public\Documents\CalvoMex\Audit\Temp\Measurements.csv";
        String CompleteMeasurementsPath = @"C:\Users\Public\Documents\CalvoMex\Audit\Temp\CompleteMeasurements.csv";
        String CurveDataPath = @"C:\Users\Public\Documents\CalvoMex\Audit\Temp\CurveData.csv";

        /// <summary>
        /// Shared state filled by PopulateListsWithSelectedData, read by the CSV and worksheet
        /// writers, and emptied by DeleteTempFilesAndClearVariables once the zip is built.
        /// </summary>
        List<Location> AllSelectedLocations = new List<Location>();
        List<CurveData> AllSelectedCurveData = new List<CurveData>();
        List<Measurement> AllSelectedMeasurements = new List<Measurement>();
        List<CompleteMeasurement> AllSelectedCompleteMeasurments = new List<CompleteMeasurement>();
        List<Vehicle> AllSelectedVehicles = new List<Vehicle>();

        List<string> VehicleNamesList = new List<string>();

        private string SaveLocation;
        /// <summary>
        /// Outcome flag set by the two-argument constructor and by CreateExcell. It stays false
        /// until one of them finishes a save.
        /// </summary>
        public bool SaveSuccessful = false;
        private ExpVehicle SelectedVehicle;
        private CurveData SelectedCurveData;

        #endregion

        /// <summary>
        /// Does no work, so mainViewModel and SaveLocation stay unset until assigned.
        /// </summary>
        public ArchiveExportManager()
        {

        }

        /// <summary>
        /// Runs the full export as soon as the object is built. The order of steps is: delete the
        /// old archive and leftover CSVs, write the CSVs, zip, then clean up. Callers read
        /// SaveSuccessful afterwards.
        /// </summary>
        public ArchiveExportManager(string savelocation, MainViewModel model)
        {

            mainViewModel = model;
            SaveLocation = savelocation;
            CreateTempLocationandDeleteExistingFiles(savelocation);

            try
            {
                // Any exception while querying or writing ends the export here with SaveSuccessful
                // false. The cleanup step is skipped, so CSVs already written stay in the temp
                // folder until the next export deletes them.
                CreateCSV();
            }
            catch (Exception)
            {
                SaveSuccessful = false;
                return;
            }

            // The result is false if any of the five CSVs is missing or if zipping throws.
            var result = CreateZipFileAndSave();

            if (result == false)
            {
                SaveSuccessful = false;
            }
            else
            {
                SaveSuccessful = true;
            }
            // Runs after both zip outcomes, so the lists are emptied and the temp folder is
            // removed whether or not the archive was written.
            DeleteTempFilesAndClearVariables();

        }

        /// <summary>
        /// Removes the previous archive first. ZipFile.CreateFromDirectory throws if the
        /// destination file already exists, so the zip step depends on this delete.
        /// </summary>
        public void CreateTempLocationandDeleteExistingFiles(string savelocation)
        {

            try
            {
                if (File.Exists(savelocation))
                    File.Delete(savelocation);
            }

            catch (Exception)
            {
                // The prompt is shown through the application Dispatcher, so this also works when
                // the export runs off the UI thread. On OK the method calls itself to retry the
                // delete, and a further failure prompts again.
                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    var somethingsWrong = true;
                    // The loop body runs at most once, because both branches return. Cancel only
                    // leaves the prompt, and execution then continues with the temp folder
                    // preparation below.
                    while (somethingsWrong)
                    {
                        if (DXMessageBox.Show("You are trying to overwrite an open file\nIf you want to continue, please close the open file and hit ok or cancel to exit.", "Question", System.Windows.MessageBoxButton.OKCancel, System.Windows.MessageBoxImage.Question) == MessageBoxResult.OK)
                        {
                            somethingsWrong = false;
                            CreateTempLocationandDeleteExistingFiles(savelocation);
                            return;
                        }
                        return;
                    }
                }));
            }

            if (!Directory.Exists(templocation))
            {
                Directory.CreateDirectory(templocation);
            }

            // The CSV writers use File.AppendAllLines. Deleting leftovers here stops a new export
            // from being appended after the rows of an earlier one.
            if (File.Exists(locationpath))
            {
                File.Delete(locationpath);
            }
            if (File.Exists(vehiclespath))
            {
                File.Delete(vehiclespath);
            }
            if (File.Exists(MeasurementsPath))
            {
                File.Delete(MeasurementsPath);
            }
            if (File.Exists(CompleteMeasurementsPath))
            {
                File.Delete(CompleteMeasurementsPath);
            }
            if (File.Exists(CurveDataPath))
            {
                File.Delete(CurveDataPath);
            }
        }

        #region EXCELL CREATION

        /// <summary>
        /// Builds the workbook from freshly populated lists and saves it directly to SaveLocation.
        /// It does not use the temp folder or the zip, and exceptions from querying or saving
        /// propagate to the caller.
        /// </summary>
        public void CreateExcell()
        {

            PopulateListsWithSelectedData();
            XLWorkbook excellFilewithData = CreateTempFileWIthData();
            excellFilewithData.SaveAs(SaveLocation);

            // Success is judged only by the file existing at SaveLocation after SaveAs returns.
            if (File.Exists(SaveLocation))
            {
                SaveSuccessful = true;
            }
            else
            {
                SaveSuccessful = false;
            }
        }

        #endregion

        #region CSV Creation

        /// <summary>
        /// Populates the lists, then writes the five CSV files in order. Exceptions are not caught
        /// here, so the constructor's catch decides the outcome.
        /// </summary>
        public void CreateCSV()
        {
            PopulateListsWithSelectedData();

            Console.WriteLine("Creating Locations CSV");
            CreateLocationsCSV();

            Console.WriteLine("Creating Vehicles CSV");
            CreateVehiclesCSV();

            Console.WriteLine("Creating Measurements CSV");
            CreateMeasurementsCSV();

            Console.WriteLine("Creating CM CSV");
            CreateCompleteMeasurementsCSV();

            Console.WriteLine("Creating Curve Data CSV");
            CreateCurveDataCSV();


        }

        #endregion

        #region Methods For Populating Lists With Selected Data

        /// <summary>
        /// The order is required: vehicles and measurements are found from AllSelectedLocations,
        /// complete measurements from AllSelectedMeasurements, and curve data from
        /// AllSelectedCompleteMeasurments. Moving a step earlier would make it read a stale or
        /// empty list.
        /// </summary>
        public void PopulateListsWithSelectedData()
        {
            Console.WriteLine("Populating Locations");

            AllSelectedLocations = GetSelectedLocations();

            Console.WriteLine("Populating vehicles");
            AllSelectedVehicles = GetVehicleByListIdFromSelected();

            Console.WriteLine("Populating Measurements");
            AllSelectedMeasurements = GetMeasurementsByLocationIds();

            Console.WriteLine("Populating Complete Measurements");
            AllSelectedCompleteMeasurments = GetCompleteMeasurementsByMeasurements();

            Console.WriteLine("Populating Curve Data");
            AllSelectedCurveData = GetCurveDataByCompleteMeasurementID();

        }

        #endregion

        #region Methods To Write Excell Worksheets

        /// <summary>
        /// Builds an in-memory workbook with the sheets in this order: Locations, Vehicles,
        /// Measurements, CompleteMeasurements, Curve Data. Nothing is written to disk here.
        /// </summary>
        public XLWorkbook CreateTempFileWIthData()
        {
            XLWorkbook workbook = new XLWorkbook();

            CreateLocationsTab(workbook);
            CreateVehiclesTab(workbook);
            CreateMeasurementsTab(workbook);
            CreateCompleteMeasurementsTab(workbook);
            CreateCurveDataTab(workbook);

            return workbook;
        }

        public void CreateLocationsTab(XLWorkbook workbook)
        {

            var ws = workbook.Worksheets.Add("Locations");

            // Row 1 holds the headers. row is incremented before each record is written, so the
            // first record lands on row 2.
            int row = 1;
            ws.Row(row).Cell(1).Value = "ID";
            ws.Row(row).Cell(2).Value = "Name";
            ws.Row(row).Cell(3).Value = "IsViewed";
            ws.Row(row).Cell(4).Value = "IsActive";
            ws.Row(row).Cell(5).Value = "Lowest Closed Speed";
            ws.Row(row).Cell(6).Value = "Lowest Closed Energy";
            ws.Row(row).Cell(7).Value = "Door";
            ws.Row(row).Cell(8).Value = "KineticgapEnergy";
            ws.Row(row).Cell(9).Value = "Vehicle_Id";
            
            foreach (Location l in AllSelectedLocations)
            {
                
                row++;
                ws.Row(row).Cell(1).Value = l.Id.ToString();
                ws.Row(row).Cell(2).Value = l.Name.ToString();
                ws.Row(row).Cell(3).Value = l.IsViewed.ToString();
                ws.Row(row).Cell(4).Value = l.IsActive.ToString();
                ws.Row(row).Cell(5).Value = l.LowestClosedSpeed.ToString();
                ws.Row(row).Cell(6).Value = l.LowestClosedEnergy.ToString();
                ws.Row(row).Cell(7).Value = l.Door.ToString();
                ws.Row(row).Cell(8).Value = l.KineticGapEnergy.ToString();
                // Reads the Vehicle navigation property, so each selected location needs a loaded
                // vehicle.
                ws.Row(row).Cell(9).Value = l.Vehicle.Id.ToString();
                
            }
        }

        /// <summary>
        /// Writes a separator declaration line, a header line, and then one line per selected
        /// location in the same column order as the header.
        /// </summary>
        public void CreateLocationsCSV()
        {
            var csv = new List<string>();
            var filePath = locationpath;

            // A first line of this form tells Excel to split fields on semicolons when it opens
            // the file directly.
            var sep = "Sep=;";
            var first = "ID;Name;IsViewed;IsActive;LowestClosedSpeed;LowestClosedEnergy;Door;KineticGapEnergy;VehicleID";

            csv.Add(sep);
            csv.Add(first);

            foreach (Location l in AllSelectedLocations)
            {
                
                // ToString on numbers, booleans and dates uses the current culture, so decimal
                // separators and date formats follow the machine that runs the export.
                var newLine = l.Id.ToString() + ";" + l.Name.ToString() + ";" + l.IsViewed.ToString() + ";" + l.IsActive.ToString() + ";" + l.LowestClosedSpeed.ToString() + ";" + l.LowestClosedEnergy.ToString() + ";" + l.Door.ToString() + ";" + l.KineticGapEnergy.ToString() + ";" + l.Vehicle.Id.ToString();
                csv.Add(newLine);
            }
            // AppendAllLines creates the file if it does not exist. Because the header lines are
            // always added, the file exists even when no locations are selected.
            File.AppendAllLines(filePath, csv);
        }

        public void CreateVehiclesTab(XLWorkbook workbook)
        {
            int row = 1;
            var ws = workbook.Worksheets.Add("Vehicles");

            ws.Row(row).Cell(1).Value = "ID";
            ws.Row(row).Cell(2).Value = "Name";
            ws.Row(row).Cell(3).Value = "Vin";
            ws.Row(row).Cell(4).Value = "Description";
            ws.Row(row).Cell(5).Value = "IsActive";
            ws.Row(row).Cell(6).Value = "DateCreated";
            ws.Row(row).Cell(7).Value = "Age";

            foreach (Vehicle v in AllSelectedVehicles)
            {
                row++;
                ws.Row(row).Cell(1).Value = v.Id.ToString();
                ws.Row(row).Cell(2).Value = v.Name.ToString();
                ws.Row(row).Cell(3).Value = v.Vin.ToString();
                ws.Row(row).Cell(4).Value = v.Description.ToString();
                ws.Row(row).Cell(5).Value = v.IsActive.ToString();
                ws.Row(row).Cell(6).Value = v.DateCreated.ToString();
                ws.Row(row).Cell(7).Value = v.Age.ToString();

            }


        }

        /// <summary>
        /// Writes the vehicle set in the same layout as the locations CSV. There is one line per
        /// vehicle, and a vehicle shared by several locations appears only once (see
        /// GetVehicleByListIdFromSelected).
        /// </summary>
        public void CreateVehiclesCSV()
        {

            var csv = new List<string>();
            var filePath = vehiclespath;

            var sep = "Sep=;";
            var first = "ID;Name;Vin;Description;IsActive;DateCreated;Age";

            csv.Add(sep);
            csv.Add(first);

            foreach (Vehicle l in AllSelectedVehicles)
            {

                var newLine = l.Id.ToString() + ";" + l.Name.ToString() + ";" + l.Vin.ToString() + ";" + l.Description.ToString()
                    + ";" + l.IsActive.ToString() + ";" + l.DateCreated.ToString() + ";" + l.Age.ToString();
                csv.Add(newLine);
            }
            File.AppendAllLines(filePath, csv);
        }

        public void CreateMeasurementsTab(XLWorkbook workbook)
        {
            int row = 1;
            var ws = workbook.Worksheets.Add("Measurements");

            ws.Row(row).Cell(1).Value = "Id";
            ws.Row(row).Cell(2).Value = "CompleteMeasurementId";
            ws.Row(row).Cell(3).Value = "TimeStamp";
            ws.Row(row).Cell(4).Value = "RawValue";
            ws.Row(row).Cell(5).Value = "RawAverageValue";
            ws.Row(row).Cell(6).Value = "Eval";
            ws.Row(row).Cell(7).Value = "Type";
            ws.Row(row).Cell(8).Value = "IsClosed";
            ws.Row(row).Cell(9).Value = "IsLowestClosed";
            ws.Row(row).Cell(10).Value = "IsAssumedClosed";
            ws.Row(row).Cell(11).Value = "EZDevice_Serial";
            ws.Row(row).Cell(12).Value = "EZDevice_Type";
            ws.Row(row).Cell(13).Value = "RawHighestUnclosedValue";
            ws.Row(row).Cell(14).Value = "RawLowestUnclosedValue";
            ws.Row(row).Cell(15).Value = "Location_Id";
            ws.Row(row).Cell(16).Value = "Model_Id";
            ws.Row(row).Cell(17).Value = "ToleranceGroup_Id";
            
            foreach (Measurement m in AllSelectedMeasurements )
            {
                row++;
                ws.Row(row).Cell(1).Value = m.Id.ToString();
                ws.Row(row).Cell(2).Value = m.CompleteMeasurementId.ToString();
                ws.Row(row).Cell(3).Value = m.TimeStamp.ToString();
                ws.Row(row).Cell(4).Value = m.RawValue.ToString();
                ws.Row(row).Cell(5).Value = m.RawAverageValue.ToString();
                ws.Row(row).Cell(6).Value = m.Eval.ToString();
                ws.Row(row).Cell(7).Value = m.Type.ToString();
                ws.Row(row).Cell(8).Value = m.IsClosed.ToString();
                ws.Row(row).Cell(9).Value = m.IsLowestClosed.ToString();
                ws.Row(row).Cell(10).Value = m.IsAssumedClosed.ToString();
                ws.Row(row).Cell(11).Value = m.EZDevice_Serial.ToString();
                ws.Row(row).Cell(12).Value = m.EZDevice_Type.ToString();
                ws.Row(row).Cell(13).Value = m.RawHighestUnclosedValue.ToString();
                // Model_Id and ToleranceGroup_Id are written as empty cells in this sheet, whereas
                // the CSV writer fills them from the related entities.
                ws.Row(row).Cell(14).Value = m.RawLowestClosedValue.ToString();
                ws.Row(row).Cell(15).Value = m.Location.Id.ToString();
                ws.Row(row).Cell(16).Value = "";
                ws.Row(row).Cell(17).Value = "";
            }

        }

        /// <summary>
        /// Writes 17 columns per measurement. The last three are the location id and the optional
        /// model and tolerance group ids.
        /// </summary>
        public void CreateMeasurementsCSV()
        {

            var csv = new List<string>();
            var filePath = MeasurementsPath;

            var sep = "Sep=;";
            var first = "ID;CompleteMeasurementID;Timestamp;RawValue;RawAverageValue;Eval;Type;IsClosed;IsLowestClosed;IsAssumedClosed;EZDevice_Serial;EZDevice_Type;RawHighestUnclosedValue;RawLowestClosedValue;LocationID;ModelID;ToleraceGroupID";

            csv.Add(sep);
            csv.Add(first);

            foreach (Measurement m in AllSelectedMeasurements)
            {
                // Null entries in the list are skipped and add no line.
                if (m == null) { }
                else
                {
                    // A missing Model or ToleranceGroup leaves its field empty, so the line still
                    // has 17 fields. For example, a measurement with neither related entity ends
                    // in "...;LocationId;;".
                    string model = "";
                    string tolgroup = "";

                    if(m.Model != null)
                    {
                        model = m.Model.Id.ToString();
                    }

                    if (m.ToleranceGroup != null)
                    {
                        tolgroup = m.ToleranceGroup.Id.ToString();
                    }


                    var newLine = m.Id.ToString() + ";"
                        + m.CompleteMeasurementId.ToString() + ";"
                        + m.TimeStamp.ToString() + ";"
                        + m.RawValue.ToString() + ";"
                        + m.RawAverageValue.ToString() + ";"
                        + m.Eval.ToString() + ";"
                        + m.Type.ToString() + ";"
                        + m.IsClosed.ToString() + ";"
                        + m.IsLowestClosed.ToString() + ";"
                        + m.IsAssumedClosed.ToString() + ";"
                        + m.EZDevice_Serial.ToString() + ";"
                        + m.EZDevice_Type.ToString() + ";"
                        + m.RawHighestUnclosedValue.ToString() + ";"
                        + m.RawLowestClosedValue.ToString() + ";"
                        + m.Location.Id.ToString() + ";"
                        + model + ";"
                        + tolgroup;
                    csv.Add(newLine);
                }
            }
            File.AppendAllLines(filePath, csv);
        }

        /// <summary>
        /// Writes one row per complete measurement. Location and Vehicle go in as the ToString of
        /// those members, not as ids.
        /// </summary>
        public void CreateCompleteMeasurementsTab(XLWorkbook workbook)
        {
            int row = 1;

            var ws = workbook.Worksheets.Add("CompleteMeasurements");

            ws.Row(row).Cell(1).Value = "Id";
            ws.Row(row).Cell(2).Value = "HasCurveData";
            ws.Row(row).Cell(3).Value = "ShowCurve";
            ws.Row(row).Cell(4).Value = "Vin";
            ws.Row(row).Cell(5).Value = "Description";
            ws.Row(row).Cell(6).Value = "Location";
            ws.Row(row).Cell(7).Value = "Vehicle";
            ws.Row(row).Cell(8).Value = "TimeStamp";
            

            foreach (CompleteMeasurement cm in AllSelectedCompleteMeasurments)
            {
                row++;
                ws.Row(row).Cell(1).Value = cm.Id.ToString();
                ws.Row(row).Cell(2).Value = cm.HasCurveData.ToString();
                ws.Row(row).Cell(3).Value = cm.ShowCurve.ToString();
                ws.Row(row).Cell(4).Value = cm.Vin.ToString();
                ws.Row(row).Cell(5).Value = cm.Description.ToString();
                ws.Row(row).Cell(6).Value = cm.Location.ToString();
                ws.Row(row).Cell(7).Value = cm.Vehicle.ToString();
                ws.Row(row).Cell(8).Value = cm.TimeStamp.ToString();


                
            }
        }

        /// <summary>
        /// Writes the CSV in the same column order as the CompleteMeasurements sheet, with Location
        /// and Vehicle again written through ToString.
        /// </summary>
        public void CreateCompleteMeasurementsCSV()
        {

            var csv = new List<string>();
            var filePath = CompleteMeasurementsPath;

            var sep = "Sep=;";
            var first = "ID;HasCurveData;ShowCurve;Vin;Description;Location;Vehicle;Timestamp";

            csv.Add(sep);
            csv.Add(first);

            foreach (CompleteMeasurement m in AllSelectedCompleteMeasurments)
            {
                
                var newLine = m.Id.ToString() + ";" + m.HasCurveData.ToString() + ";" + m.ShowCurve.ToString() + ";" + m.Vin.ToString() + ";" + m.Description.ToString() 
                    + ";" + m.Location.ToString() + ";" + m.Vehicle.ToString() + ";" + m.TimeStamp.ToString();
                csv.Add(newLine);
            }
            File.AppendAllLines(filePath, csv);
        }

        public void CreateCurveDataTab(XLWorkbook workbook)
        {
            int row = 1;

            var ws = workbook.Worksheets.Add("Curve Data");

            ws.Row(row).Cell(1).Value = "Id";
            ws.Row(row).Cell(2).Value = "CompleteMeasurementId";
            ws.Row(row).Cell(3).Value = "RawValue";
            ws.Row(row).Cell(4).Value = "Time";
            ws.Row(row).Cell(5).Value = "DeviceName";
            ws.Row(row).Cell(6).Value = "Type";
            

            foreach (CurveData cd in AllSelectedCurveData)
            {
                row++;
                ws.Row(row).Cell(1).Value = cd.Id.ToString();
                ws.Row(row).Cell(2).Value = cd.CompleteMeasurementId.ToString();
                ws.Row(row).Cell(3).Value = cd.RawValue.ToString();
                ws.Row(row).Cell(4).Value = cd.Time.ToString();
                ws.Row(row).Cell(5).Value = cd.DeviceName.ToString();
                ws.Row(row).Cell(6).Value = cd.Type.ToString();
            }
        }

        /// <summary>
        /// Writes one line per curve data point. The list has already had duplicate ids removed by
        /// GetCurveDataByCompleteMeasurementID.
        /// </summary>
        public void CreateCurveDataCSV()
        {
            var csv = new List<string>();
            var filePath = CurveDataPath;

            var sep = "Sep=;";
            var first = "ID;CompleteMeasurementID;RawValue;Time;DeviceName;Type";

            csv.Add(sep);
            csv.Add(first);

            foreach (CurveData m in AllSelectedCurveData)
            {
                
                var newLine = m.Id.ToString() + ";" + m.CompleteMeasurementId.ToString() + ";" + m.RawValue.ToString() + ";" + m.Time.ToString() + ";" + m.DeviceName.ToString() + ";" + m.Type.ToString();
                csv.Add(newLine);
            }
            File.AppendAllLines(filePath, csv);
        }

        #endregion

        #region Methods To Carry Out After Sheets have been Created

        /// <summary>
        /// Zips only when all five CSVs are present. Any exception from zipping becomes false
        /// rather than propagating.
        /// </summary>
        public bool CreateZipFileAndSave()
        {
            var result = CheckIfAllFilesExist();
            if (result)
            {
                try
                {
                    // With this overload the CSV files become root entries of the archive, without
                    // the temp folder name as a prefix.
                    System.IO.Compression.ZipFile.CreateFromDirectory(templocation, SaveLocation);
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Checks the five fixed paths. Each writer always emits header lines, so a selection with
        /// no data still passes this check and produces an archive of header-only files.
        /// </summary>
        public bool CheckIfAllFilesExist()
        {
            if (File.Exists(locationpath) && File.Exists(vehiclespath) && File.Exists(MeasurementsPath) && File.Exists(CompleteMeasurementsPath) && File.Exists(CurveDataPath))
            {
                return true;
            }
            return false;
            
        }

        /// <summary>
        /// Empties the shared lists so the instance holds no records after the export, then deletes
        /// the temp folder with everything in it.
        /// </summary>
        public void DeleteTempFilesAndClearVariables()
        {
            AllSelectedCompleteMeasurments.Clear();
            AllSelectedCurveData.Clear();
            AllSelectedLocations.Clear();
            AllSelectedMeasurements.Clear();
            AllSelectedVehicles.Clear();
            System.IO.Directory.Delete(templocation, true);
        }

        #endregion 

        #region POPULATING LISTS METHODS

        /// <summary>
        /// Only locations already loaded in the location view model and flagged IsSelected are
        /// exported. Their order there decides the row order in the Locations output.
        /// </summary>
        public List<Location> GetSelectedLocations()
        {
            var list = mainViewModel.LocationViewModel.Locations.Where(x => x.IsSelected == true).ToList();
            return list;
        }

        /// <summary>
        /// Runs one query per selected location against DataContext.Measurements and appends the
        /// matches in location order. Ids are compared as strings on both sides.
        /// </summary>
        public List<Measurement> GetMeasurementsByLocationIds()
        {

            var list = new List<string>();
            var measurementlist = new List<Measurement>();
            //add the location ID's to a list of strings
            foreach (var item in AllSelectedLocations)
            {
                var id = item.Id.ToString();
                if (id == null) { }
                else
                    list.Add(id);
            }
            

            //loop through the list of measurements where the location ID matches the string of location ID's from the list
            foreach (var id in list)
            {
                // Each query matches on the measurement's Location navigation, so only
                // measurements linked to a location can be returned.
                var list2 = mainViewModel.DataContext.Measurements.Where(x => x.Location.Id.ToString() == id).ToList();
                measurementlist.AddRange(list2);

            }

            return measurementlist;
        }

        /// <summary>
        /// Copies the whole DataContext.CurveData set into a memory list once, then filters it per
        /// complete measurement id instead of querying per id.
        /// </summary>
        public List<CurveData> GetCurveDataByCompleteMeasurementID()
        {
            List<CurveData> tempcurve = new List<CurveData>();
            var cmIdList = new List<string>();
            var result = new List<CurveData>(mainViewModel.DataContext.CurveData);

            //for each complete measurement in the list of selected complete measurements, check if the curve data contains them and add it to the list
            foreach (CompleteMeasurement cm in AllSelectedCompleteMeasurments)
            {
                var cmID = cm.Id.ToString();
                cmIdList.Add(cmID);
            }

            // Appends matching points id by id. For ids "4" and "9" the result holds every point
            // of complete measurement 4, followed by every point of 9.
            cmIdList.ForEach(id => tempcurve.AddRange(result.Where(cd => cd.CompleteMeasurementId.ToString() == id)));

            // Removes repeated curve data entries by keeping the first with each Id. The order of
            // first appearance is kept.
            var finalresult = tempcurve.GroupBy(x => x.Id).Select(x => x.First()).ToList();

            return finalresult;
        }

        /// <summary>
        /// Maps each selected location to its vehicle, using the vehicle list of the location view
        /// model as the source of Vehicle objects.
        /// </summary>
        public List <Vehicle> GetVehicleByListIdFromSelected()
        {
            var vehiclestemp = new List<string>();

            
            //Get all of the vehicle ID's of the selected locations and add to a list of strings
            foreach (Location l in AllSelectedLocations)
            {
                //get the id of the vehicle that is associated with the location
                var vehicleId = l.Vehicle.Id.ToString();
                // The same id is added once per location. For example, three locations on vehicle
                // 7 add "7" three times, and the Contains check below keeps vehicle 7 only once.
                vehiclestemp.Add(vehicleId);
            }

            //create a new list of vehicles
            var AllSelectedVehicles = new List<Vehicle>();

            //for each vehicle id in the new list of strings, get the vehicle that has a matching id and add it to a new list of vehicles called all vehicles
            foreach (string s in vehiclestemp)
            {
                // Scans the full vehicle list for each collected id, so the work grows with
                // locations times vehicles. A location whose vehicle is not in that list
                // contributes nothing.
                foreach (var v in mainViewModel.LocationViewModel.Vehicles)
                {
                    //get the id of the vehicle
                    var vId = v.Id.ToString();

                    

                    //if the id's are the same, add it to a new list
                    if (vId == s)
                    {
                        //add the vehicle if it isn't already in the list
                        Vehicle v1 = v;
                        // The result keeps the order in which vehicles were first reached through
                        // the selected locations.
                        if (!AllSelectedVehicles.Contains(v1)) AllSelectedVehicles.Add(v1);
                    }
                }              
            }

            return AllSelectedVehicles;
        }

        /// <summary>
        /// Finds the complete measurement of every selected measurement. The result is the data
        /// CreateCompleteMeasurementsCSV writes and GetCurveDataByCompleteMeasurementID reads.
        /// </summary>
        public List<CompleteMeasurement> GetCompleteMeasurementsByMeasurements()
        {
            var resultcmIds = new List<string>();
            var resultCM = new List<CompleteMeasurement>();

            foreach (Measurement m in AllSelectedMeasurements)
            {
                // Null measurements are skipped, matching the null handling in
                // CreateMeasurementsCSV.
                if (m == null) { }
                else
                { 
                var cmID = m.CompleteMeasurementId.ToString();
                // Ids are collected once per measurement, so a complete measurement with several
                // measurements appears here several times before Distinct.
                resultcmIds.Add(cmID);
                }
            }

            //using the list of CompleteMeasuremnet Id's, select the complete measurements where the id matches the loop's id
            foreach (var id in resultcmIds.Distinct())
            {
                // Distinct means a complete measurement shared by several measurements is fetched
                // once. If no complete measurement has the id, the id is skipped.
                var result = mainViewModel.DataContext.CompleteMeasurements.Where(x => x.Id.ToString() == id).FirstOrDefault();
                // The result list follows the order of first appearance among the measurements.
                if (result != null) resultCM.Add(result);
            }

            return resultCM;
        }

        #endregion
    }

    
}
