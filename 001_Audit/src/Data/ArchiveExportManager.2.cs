/*
 * Exports the locations the user has selected, along with the vehicles, measurements, complete
 * measurements and curve data reached from them. The output is either a ClosedXML workbook or a
 * zip of semicolon-separated CSV files plus a migration-history text file. The two-argument
 * constructor runs the zip path end to end: it clears the target file and temp folder, gathers
 * data into the shared list fields, writes each CSV, zips the temp folder to the save location,
 * records SaveSuccessful and deletes the temp folder. Gathering is chained, so
 * PopulateListsWithSelectedData must run before any tab or CSV writer reads the lists.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Excel = ClosedXML.Excel;
using DevExpress.Garsator.Core;
using System.Windows;

namespace Audit.Data {
    /// <summary>
    /// Holds one export's state: the data source, the target path, the fixed temp-file paths and
    /// the lists of gathered rows that the Get methods fill and the tab and CSV writers read.
    /// </summary>
    public class ArchiveExportManager {
        /// <summary>
        /// Source of every record gathered here; it stays null after the parameterless constructor,
        /// so the Get methods and CreateExcell need the two-argument constructor.
        /// </summary>
        private ViewModels.MainViewModel mainViewModel;
        /// <summary>
        /// Target path for both the zip archive and the workbook.
        /// </summary>
        private String SaveLocation;
        private ViewModels.ExpVehicle SelectedVehicle;
        private CalvoMex.EZAnything.Data.Models.CurveData SelectedCurveData;
        /// <summary>
        /// The whole folder is zipped as it stands, so any file left in it ends up in the archive,
        /// and the folder is deleted recursively after a save.
        /// </summary>
        private string templocation = @"C:\Users\Public\Documents\CalvoMex\Audit\Temp\";
        /// <summary>
        /// Each of the five CSV paths must exist before CheckIfAllFilesExist lets the zip be
        /// created.
        /// </summary>
        private string locationpath = @"C:\Users\Public\Documents\CalvoMex\Audit\Temp\Locations.csv";
        private string vehiclespath = @"C:\Users\Public\Documents\CalvoMex\Audit\Temp\Vehicles.csv";
        private string MeasurementsPath = @"C:\Users\Public\Documents\CalvoMex\Audit\Temp\Measurements.csv";
        private string CompleteMeasurementsPath = @"C:\Users\Public\Documents\CalvoMex\Audit\Temp\CompleteMeasurements.csv";
        private string CurveDataPath = @"C:\Users\Public\Documents\CalvoMex\Audit\Temp\CurveData.csv";
        /// <summary>
        /// Lies in the temp folder, so it is zipped with the CSVs, but CheckIfAllFilesExist does
        /// not require it.
        /// </summary>
        private string DatabaseHistoryPath = @"C:\Users\Public\Documents\CalvoMex\Audit\Temp\DatabaseHistory.txt";
        /// <summary>
        /// The five lists are filled by PopulateListsWithSelectedData, in dependency order, and
        /// emptied by DeleteTempFilesAndClearVariables after a zip save.
        /// </summary>
        List<CalvoMex.EZAnything.Data.Models.Location> AllSelectedLocations = new List<CalvoMex.EZAnything.Data.Models.Location>();
        List<CalvoMex.EZAnything.Data.Models.CurveData> AllSelectedCurveData = new List<CalvoMex.EZAnything.Data.Models.CurveData>();
        List<CalvoMex.EZAnything.Data.Models.Measurement> AllSelectedMeasurements = new List<CalvoMex.EZAnything.Data.Models.Measurement>();
        List<CalvoMex.EZAnything.Data.Models.CompleteMeasurement> AllSelectedCompleteMeasurments = new List<CalvoMex.EZAnything.Data.Models.CompleteMeasurement>();
        List<CalvoMex.EZAnything.Data.Models.Vehicle> AllSelectedVehicles = new List<CalvoMex.EZAnything.Data.Models.Vehicle>();
        List<string> VehicleNamesList = new List<string>();

        /// <summary>
        /// Stays false unless the zip or workbook step reports that the file was written.
        /// </summary>
        public bool SaveSuccessful = false;

        /// <summary>
        /// Leaves mainViewModel and SaveLocation unset, so only the path-based methods such as
        /// CreateTempLocationandDeleteExistingFiles can run on an instance built this way.
        /// </summary>
        public ArchiveExportManager() {

        }
        /// <summary>
        /// This constructor will take in the model and save the archive to the save location
        /// No data needs to be passed in, this will handle all the data gathering
        /// </summary>
        /// <param name="savelocation">This is the save location from the save dialog - necessary for changing the location inside the constructor</param>
        /// <param name="model">This is the main view model - necessary for getting our data</param>
        public ArchiveExportManager(string savelocation, ViewModels.MainViewModel model) {
            // Both fields must be assigned before any other step, because every later method reads
            // them.
            this.mainViewModel = model;
            this.SaveLocation = savelocation;

            // Must run before the CSVs are written, because CreateCSV appends; leftover files
            // would otherwise get a second header and repeated rows.
            CreateTempLocationandDeleteExistingFiles(savelocation);

            // Any exception while gathering or writing ends the export here; the leftover CSVs are
            // removed by the next run's cleanup.
            try {
                //Creates all the necessary CSV files in the temp location
                CreateAllCSVs();
            } catch (Exception) {

                //return SaveSuccessful as false
                this.SaveSuccessful = false;
                // Returning here skips zipping and temp-folder deletion.
                return;
            }

            // Returns false both when a CSV is missing and when zipping throws.
            bool saveResults = CreateZipFileAndSave();

            // The outcome of the zip step alone decides SaveSuccessful on this path.
            if (saveResults == false) {
                this.SaveSuccessful = false;
            }
            else {
                this.SaveSuccessful = true;
            }

            //Delete the temp csv files after saving the ZIP file
            DeleteTempFilesAndClearVariables();
        }

        /// <summary>
        /// This method will check to see if we're trying to overwrite a zip file that may be open
        /// Can be called elsewhere as well
        /// </summary>
        /// <param name="savelocation">The save location from the save file dialog</param>
        public void CreateTempLocationandDeleteExistingFiles(string savelocation) {
            // The old target must go first, because ZipFile.CreateFromDirectory throws when the
            // destination file already exists.
            try {
                if (File.Exists(savelocation)) File.Delete(savelocation);
            }
            catch (Exception) {

                // Invoke runs the prompt on the UI thread and blocks until the user answers. OK
                // retries the whole method recursively, so a still-locked file prompts again.
                // Cancel leaves only the lambda, so the method carries on to the temp cleanup with
                // the old target file still in place.
                Application.Current.Dispatcher.Invoke(() => {
                    var repeat = true;
                    // Both branches return, so the body runs once per prompt; repeated prompting
                    // comes from the recursive call.
                    while (repeat) {

                        if (DXMessageBox.Show("You are trying to overwrite an open file\nIf you want to continue, please close the open file and hit ok or cancel to exit.",
                                              "Question",
                                              MessageBoxButton.OKCancel,
                                              MessageBoxImage.Question) == MessageBoxResult.OK) {
                            repeat = false;
                            // After this recursive call returns, the outer call repeats the temp
                            // cleanup below, which finds nothing left to delete.
                            CreateTempLocationandDeleteExistingFiles(savelocation);
                            return;
                        }
                        else {
                            return;
                        }
                    }
                });
            }

            // Directory.CreateDirectory also builds any missing parent folders in the path.
            if (!Directory.Exists(templocation)) {
                Directory.CreateDirectory(templocation);
            }

            //If any of the csvs already exist, delete them.
            if (File.Exists(locationpath)) {
                // Each CSV is removed because CreateCSV appends rather than overwrites;
                // DatabaseHistory.txt needs no delete, since WriteAllLines replaces it.
                File.Delete(locationpath);
            }
            if (File.Exists(vehiclespath)) {
                File.Delete(vehiclespath);
            }
            if (File.Exists(MeasurementsPath)) {
                File.Delete(MeasurementsPath);
            }
            if (File.Exists(CompleteMeasurementsPath)) {
                File.Delete(CompleteMeasurementsPath);
            }
            if (File.Exists(CurveDataPath)) {
                File.Delete(CurveDataPath);
            }
        }

        /// <summary>
        /// Creates an Excel workbook with all the selected data and saves it to the save location
        /// </summary>
        public void CreateExcell() {
            //Get the data ready for exporting.
            PopulateListsWithSelectedData();
            //Run the workbook creator 
            Excel.XLWorkbook wb = CreateTempFileWIthData();

            // SaveLocation is only assigned by the two-argument constructor, which also runs the
            // zip export, so this relies on that constructor having set the path.
            wb.SaveAs(SaveLocation);

            // Success is judged only by whether a file now exists at the path.
            if (File.Exists(SaveLocation)) {
                SaveSuccessful = true;
            }
            else {
                SaveSuccessful = false;
            }
        }

        /// <summary>
        /// Gathers the selected data and writes all the csv files
        /// </summary>
        public void CreateAllCSVs() {
            // Must come first, since every CSV writer below reads the lists it fills.
            PopulateListsWithSelectedData();
            Console.WriteLine("Creating Locations CSV");
            // An exception from any writer stops the chain and propagates to the caller, so later
            // files are not written.
            CreateLocationsCSV();
            Console.WriteLine("Creating Vehicles CSV");
            CreateVehiclesCSV();
            Console.WriteLine("Creating Measurements CSV");
            CreateMeasurementsCSV();
            Console.WriteLine("Creating CM CSV");
            CreateCompleteMeasurementsCSV();
            Console.WriteLine("Creating Curve Data CSV");
            CreateCurveDataCSV();
            // The migration-history file is written last and is not among the files
            // CheckIfAllFilesExist requires.
            CreateDBMigrationHistory();


        }

        /// <summary>
        /// Builds a header block and one row per holder, then appends them to csvPath. The template
        /// only supplies the ordered field names, and each row writes its values in that same
        /// order. For fields [Id, Name] and a holder whose Id is "5" and whose Name is null, the
        /// rows are "Sep=;", "Id;Name" and "5;".
        /// </summary>
        public void CreateCSV(string csvPath, ImportHolders.Abstract.ImportHolder template, IEnumerable<ImportHolders.Abstract.ImportHolder> holders) {
            List<string> csvElements = new List<string>();
            // The cast throws InvalidCastException if the template does not implement
            // IImportHolder, and the foreach below casts each holder the same way.
            List<string> FieldNames = ((ImportHolders.Abstract.ImportHolder.IImportHolder)template).GetAllFieldNames().ToList();

            // A first line of "Sep=;" tells Excel to split columns on semicolons when it opens the
            // file.
            csvElements.Add("Sep=;");
            csvElements.Add(string.Join(";", FieldNames));

            // The loop variable's declared type makes foreach cast each element to IImportHolder.
            foreach (ImportHolders.Abstract.ImportHolder.IImportHolder export in holders) {
                // Null holders are skipped rather than written as blank rows, so only holders that
                // exist produce a row.
                if (export is null) continue;
                // A null field value becomes an empty string, so the row keeps one slot per field
                // name.
                var newLine = string.Join(";", FieldNames.Select(f => export.GetFieldValue(f)?.ToString() ?? string.Empty));
                csvElements.Add(newLine);
            }

            // AppendAllLines creates the file when it is missing and otherwise adds to its end.
            File.AppendAllLines(csvPath, csvElements);
        }

        /// <summary>
        /// Writes one line per migration id, each passed through ScrambleMigrationId, in the order
        /// GetMigrationIds returns them.
        /// </summary>
        private void CreateDBMigrationHistory() {
            var csvElements = Migrations.MigrationUtilities.GetMigrationIds()
                                                            .Select(id => Migrations.MigrationUtilities.ScrambleMigrationId(id))
                                                            .ToList();

            // WriteAllLines replaces any earlier file, so this file needs no delete before an
            // export.
            File.WriteAllLines(DatabaseHistoryPath, csvElements);
        }
        /// <summary>
        /// This method is the placeholder for the data population
        /// It fills all the respective lists for exporting
        /// </summary>
        public void PopulateListsWithSelectedData() {

            // Order matters: vehicles and measurements come from the selected locations, complete
            // measurements from those measurements, and curve data from those complete
            // measurements.
            Console.WriteLine("Populating Locations");
            // Each assignment replaces the list instead of adding to it, so gathering twice does
            // not double the rows.
            AllSelectedLocations = GetSelectedLocations();
            Console.WriteLine("Populating vehicles");
            AllSelectedVehicles = GetVehicleByListIdFromSelected();
            Console.WriteLine("Populating Measurements");
            AllSelectedMeasurements = GetMeasurementsByLocationIds();
            Console.WriteLine("Populating Complete Measurements");
            // Reads AllSelectedMeasurements, so it must follow the measurements step.
            AllSelectedCompleteMeasurments = GetCompleteMeasurementsByMeasurements();
            Console.WriteLine("Populating Curve Data");
            // Reads AllSelectedCompleteMeasurments, so it must come last.
            AllSelectedCurveData = GetCurveDataByCompleteMeasurementID();

        }

        /// <summary>
        /// Creates a workbook and calls other methods to fill its tabs
        /// </summary>
        public Excel.XLWorkbook CreateTempFileWIthData() {

            // Builds five sheets in a fixed order and returns the workbook unsaved, leaving the
            // save to the caller.
            Excel.XLWorkbook workbook = new Excel.XLWorkbook();

            CreateLocationsTab(workbook);
            CreateVehiclesTab(workbook);
            CreateMeasurementsTab(workbook);
            CreateCompleteMeasurementsTab(workbook);
            CreateCurveDataTab(workbook);




            // Sheet names are fixed, so every tab method should be called once per workbook.
            return workbook;



        }
        /// <summary>
        /// This method creates the locations tab
        /// </summary>
        public void CreateLocationsTab(Excel.XLWorkbook workbook) {

            // Row 1 holds the headers and each location fills the next row, starting at row 2.
            Excel.IXLWorksheet locworksheet = workbook.AddWorksheet("Locations");
            int row = 1;
            locworksheet.Row(row).Cell(1).Value = "ID";
            locworksheet.Row(row).Cell(2).Value = "Name";
            locworksheet.Row(row).Cell(3).Value = "IsViewed";
            locworksheet.Row(row).Cell(4).Value = "IsActive";
            locworksheet.Row(row).Cell(5).Value = "Lowest Closed Speed";
            locworksheet.Row(row).Cell(6).Value = "Lowest Closed Energy";
            locworksheet.Row(row).Cell(7).Value = "Door";
            locworksheet.Row(row).Cell(8).Value = "KineticgapEnergy";
            locworksheet.Row(row).Cell(9).Value = "Vehicle_Id";

            foreach (CalvoMex.EZAnything.Data.Models.Location loc in AllSelectedLocations) {

                //Start putting data under headers.
                row++;
                // ToString is called on each value directly, so a location with a null Name or
                // Vehicle throws and stops the workbook build.
                locworksheet.Row(row).Cell(1).Value = loc.Id.ToString();
                locworksheet.Row(row).Cell(2).Value = loc.Name.ToString();
                locworksheet.Row(row).Cell(3).Value = loc.IsViewed.ToString();
                locworksheet.Row(row).Cell(4).Value = loc.IsActive.ToString();
                locworksheet.Row(row).Cell(5).Value = loc.LowestClosedSpeed.ToString();
                locworksheet.Row(row).Cell(6).Value = loc.LowestClosedEnergy.ToString();
                locworksheet.Row(row).Cell(7).Value = loc.Door.ToString();
                locworksheet.Row(row).Cell(8).Value = loc.KineticGapEnergy.ToString();
                // This sheet has nine columns; the CSV version also carries
                // LowestClosedEnergySpeed.
                locworksheet.Row(row).Cell(9).Value = loc.Vehicle.Id.ToString();

            }

        }

        /// <summary>
        /// The empty LocationHolder only supplies field names; the positional arguments must match
        /// the order of LocationHolder's constructor parameters.
        /// </summary>
        public void CreateLocationsCSV() {
            CreateCSV(locationpath,
                      new ImportHolders.LocationHolder(),
                      AllSelectedLocations.Select(loc => new ImportHolders.LocationHolder(loc.Id.ToString(),
                                                                                           loc.Name.ToString(),
                                                                                           loc.IsViewed.ToString(),
                                                                                           loc.IsActive.ToString(),
                                                                                           loc.LowestClosedSpeed.ToString(),
                                                                                           loc.LowestClosedEnergy.ToString(),
                                                                                           loc.LowestClosedEnergySpeed.ToString(),
                                                                                           loc.Door.ToString(),
                                                                                           loc.KineticGapEnergy.ToString(),
                                                                                           loc.Vehicle.Id.ToString()))
                     );


        }

        /// <summary>
        /// This method creates the Vehicles tab
        /// </summary>
        public void CreateVehiclesTab(Excel.XLWorkbook workbook) {

            // Same layout as the locations sheet: headers in row 1, one vehicle per row from row
            // 2.
            int row = 1;
            Excel.IXLWorksheet vehworksheet = workbook.AddWorksheet("Vehicles");
            vehworksheet.Row(row).Cell(1).Value = "ID";
            vehworksheet.Row(row).Cell(2).Value = "Name";
            vehworksheet.Row(row).Cell(3).Value = "Vin";
            vehworksheet.Row(row).Cell(4).Value = "Description";
            vehworksheet.Row(row).Cell(5).Value = "IsActive";
            vehworksheet.Row(row).Cell(6).Value = "DateCreated";
            vehworksheet.Row(row).Cell(7).Value = "Age";

            foreach (CalvoMex.EZAnything.Data.Models.Vehicle veh in AllSelectedVehicles) {


                row++;
                // Name, Vin and Description must be non-null, since each value is converted with
                // ToString directly.
                vehworksheet.Row(row).Cell(1).Value = veh.Id.ToString();
                vehworksheet.Row(row).Cell(2).Value = veh.Name.ToString();
                vehworksheet.Row(row).Cell(3).Value = veh.Vin.ToString();
                vehworksheet.Row(row).Cell(4).Value = veh.Description.ToString();
                vehworksheet.Row(row).Cell(5).Value = veh.IsActive.ToString();
                // DateCreated is written with the current culture's default format.
                vehworksheet.Row(row).Cell(6).Value = veh.DateCreated.ToString();
                vehworksheet.Row(row).Cell(7).Value = veh.Age.ToString();

            }

        }

        /// <summary>
        /// Arguments are positional, so their order must follow VehicleHolder's constructor.
        /// </summary>
        public void CreateVehiclesCSV() {
            CreateCSV(vehiclespath,
                      new ImportHolders.VehicleHolder(),
                      AllSelectedVehicles.Select(veh => new ImportHolders.VehicleHolder(veh.Id.ToString(),
                                                                                         veh.Name.ToString(),
                                                                                         veh.Vin.ToString(),
                                                                                         veh.Description.ToString(),
                                                                                         veh.IsActive.ToString(),
                                                                                         veh.DateCreated.ToString(),
                                                                                         veh.Age.ToString()))
                     );
        }

        /// <summary>
        /// This method creates the Measurements tab
        /// </summary>
        public void CreateMeasurementsTab(Excel.XLWorkbook workbook) {

            // Eighteen columns, with one measurement per row from row 2.
            int row = 1;
            Excel.IXLWorksheet msrworksheet = workbook.AddWorksheet("Measurements");
            msrworksheet.Row(row).Cell(1).Value = "Id";
            msrworksheet.Row(row).Cell(2).Value = "CompleteMeasurementId";
            msrworksheet.Row(row).Cell(3).Value = "TimeStamp";
            msrworksheet.Row(row).Cell(4).Value = "RawValue";
            msrworksheet.Row(row).Cell(5).Value = "RawAverageValue";
            msrworksheet.Row(row).Cell(6).Value = "Eval";
            msrworksheet.Row(row).Cell(7).Value = "Type";
            msrworksheet.Row(row).Cell(8).Value = "IsClosed";
            msrworksheet.Row(row).Cell(9).Value = "IsLowestClosed";
            msrworksheet.Row(row).Cell(10).Value = "IsAssumedClosed";
            msrworksheet.Row(row).Cell(11).Value = "EZDevice_Serial";
            msrworksheet.Row(row).Cell(12).Value = "EZDevice_Type";
            msrworksheet.Row(row).Cell(13).Value = "RawHighestUnclosedValue";
            msrworksheet.Row(row).Cell(14).Value = "RawLowestUnclosedValue";
            msrworksheet.Row(row).Cell(15).Value = "Location_Id";
            msrworksheet.Row(row).Cell(16).Value = "Model_Id";
            msrworksheet.Row(row).Cell(17).Value = "ToleranceGroup_Id";
            msrworksheet.Row(row).Cell(18).Value = "Radius";

            foreach (CalvoMex.EZAnything.Data.Models.Measurement mes in AllSelectedMeasurements) {


                row++;

                // All values become text through ToString, so the sheet holds strings, not numbers
                // or dates.
                msrworksheet.Row(row).Cell(1).Value = mes.Id.ToString();
                msrworksheet.Row(row).Cell(2).Value = mes.CompleteMeasurementId.ToString();
                msrworksheet.Row(row).Cell(3).Value = mes.TimeStamp.ToString();
                msrworksheet.Row(row).Cell(4).Value = mes.RawValue.ToString();
                msrworksheet.Row(row).Cell(5).Value = mes.RawAverageValue.ToString();
                msrworksheet.Row(row).Cell(6).Value = mes.Eval.ToString();
                msrworksheet.Row(row).Cell(7).Value = mes.Type.ToString();
                msrworksheet.Row(row).Cell(8).Value = mes.IsClosed.ToString();
                msrworksheet.Row(row).Cell(9).Value = mes.IsLowestClosed.ToString();
                msrworksheet.Row(row).Cell(10).Value = mes.IsAssumedClosed.ToString();
                msrworksheet.Row(row).Cell(11).Value = mes.EZDevice_Serial.ToString();
                msrworksheet.Row(row).Cell(12).Value = mes.EZDevice_Type.ToString();
                msrworksheet.Row(row).Cell(13).Value = mes.RawHighestUnclosedValue.ToString();
                msrworksheet.Row(row).Cell(14).Value = mes.RawLowestClosedValue.ToString();
                // Requires every measurement to have a Location, or this line throws.
                msrworksheet.Row(row).Cell(15).Value = mes.Location.Id.ToString();
                // The sheet leaves Model_Id and ToleranceGroup_Id blank, while the CSV writes them
                // when they are present.
                msrworksheet.Row(row).Cell(16).Value = "";
                msrworksheet.Row(row).Cell(17).Value = "";
                msrworksheet.Row(row).Cell(18).Value = mes.Radius.ToString();
            }

        }

        /// <summary>
        /// Converts each field to text up front, then passes the values to MeasurementHolder
        /// positionally.
        /// </summary>
        public void CreateMeasurementsCSV() {
            CreateCSV(MeasurementsPath,
                      new ImportHolders.MeasurementHolder(),
                      AllSelectedMeasurements.Select(mes => {
                          string id = mes.Id.ToString();
                          string completeMeasurementId = mes.CompleteMeasurementId.ToString();
                          string timestamp = mes.TimeStamp.ToString();
                          string value = mes.RawValue.ToString();
                          string average = mes.RawAverageValue.ToString();
                          string evalValue = mes.Eval.ToString();
                          string type = mes.Type.ToString();
                          string isclosed = mes.IsClosed.ToString();
                          string lowestIsClosed = mes.IsLowestClosed.ToString();
                          string assumedClosed = mes.IsAssumedClosed.ToString();
                          string deviceSerial = mes.EZDevice_Serial.ToString();
                          string deviceType = mes.EZDevice_Type.ToString();
                          string highestUnclosed = mes.RawHighestUnclosedValue.ToString();
                          string lowestUnclosed = mes.RawLowestClosedValue.ToString();
                          // Location is dereferenced directly, so every measurement needs one.
                          string location_id = mes.Location.Id.ToString();
                          // A measurement without a Model gets an empty string here, which becomes
                          // an empty CSV cell.
                          string model = mes.Model?.Id.ToString() ?? string.Empty;
                          // Handles a missing ToleranceGroup the same way as a missing Model.
                          string toleranceGroupId = mes.ToleranceGroup?.Id.ToString() ?? string.Empty;
                          string radius = mes.Radius.ToString();

                          // The argument order must match MeasurementHolder's constructor, which
                          // determines the values behind each field name.
                          return new ImportHolders.MeasurementHolder(id,
                                                                     completeMeasurementId,
                                                                     timestamp,
                                                                     value,
                                                                     average,
                                                                     evalValue,
                                                                     type,
                                                                     isclosed,
                                                                     lowestIsClosed,
                                                                     assumedClosed,
                                                                     deviceSerial,
                                                                     deviceType,
                                                                     highestUnclosed,
                                                                     lowestUnclosed,
                                                                     location_id,
                                                                     model,
                                                                     toleranceGroupId,
                                                                     radius);
                      })
                     );
        }

        /// <summary>
        /// This method creates the Complete Measurements tab
        /// </summary>
        public void CreateCompleteMeasurementsTab(Excel.XLWorkbook workbook) {

            // Eight columns, with one complete measurement per row from row 2.
            int row = 1;
            Excel.IXLWorksheet creworksheet = workbook.AddWorksheet("CompleteMeasurements");

            creworksheet.Row(row).Cell(1).Value = "Id";
            creworksheet.Row(row).Cell(2).Value = "HasCurveData";
            creworksheet.Row(row).Cell(3).Value = "ShowCurve";
            creworksheet.Row(row).Cell(4).Value = "Vin";
            creworksheet.Row(row).Cell(5).Value = "Description";
            creworksheet.Row(row).Cell(6).Value = "Location";
            creworksheet.Row(row).Cell(7).Value = "Vehicle";
            creworksheet.Row(row).Cell(8).Value = "TimeStamp";


            foreach (CalvoMex.EZAnything.Data.Models.CompleteMeasurement cm in AllSelectedCompleteMeasurments) {

                row++;
                creworksheet.Row(row).Cell(1).Value = cm.Id.ToString();
                creworksheet.Row(row).Cell(2).Value = cm.HasCurveData.ToString();
                creworksheet.Row(row).Cell(3).Value = cm.ShowCurve.ToString();
                creworksheet.Row(row).Cell(4).Value = cm.Vin.ToString();
                creworksheet.Row(row).Cell(5).Value = cm.Description.ToString();
                // Location and Vehicle are written through their own ToString, not through an Id
                // as the other sheets do.
                creworksheet.Row(row).Cell(6).Value = cm.Location.ToString();
                creworksheet.Row(row).Cell(7).Value = cm.Vehicle.ToString();
                creworksheet.Row(row).Cell(8).Value = cm.TimeStamp.ToString();



            }
        }

        /// <summary>
        /// Uses the same conversions as the complete-measurements sheet, so the sheet and the CSV
        /// carry matching text.
        /// </summary>
        public void CreateCompleteMeasurementsCSV() {
            CreateCSV(CompleteMeasurementsPath,
                      new ImportHolders.CompleteMeasurementHolder(),
                      AllSelectedCompleteMeasurments.Select(cm => new ImportHolders.CompleteMeasurementHolder(cm.Id.ToString(),
                                                                                                              cm.HasCurveData.ToString(),
                                                                                                              cm.ShowCurve.ToString(),
                                                                                                              cm.Vin.ToString(),
                                                                                                              cm.Description.ToString(),
                                                                                                              cm.Location.ToString(),
                                                                                                              cm.Vehicle.ToString(),
                                                                                                              cm.TimeStamp.ToString()))
                     );
        }

        /// <summary>
        /// This method creates the Curve Data tab
        /// </summary>
        public void CreateCurveDataTab(Excel.XLWorkbook workbook) {
            // Six columns, one curve point per row from row 2; the tab name includes a space.
            int row = 1;
            Excel.IXLWorksheet crdworksheet = workbook.AddWorksheet("Curve Data");

            crdworksheet.Row(row).Cell(1).Value = "Id";
            crdworksheet.Row(row).Cell(2).Value = "CompleteMeasurementId";
            crdworksheet.Row(row).Cell(3).Value = "RawValue";
            crdworksheet.Row(row).Cell(4).Value = "Time";
            crdworksheet.Row(row).Cell(5).Value = "DeviceName";
            crdworksheet.Row(row).Cell(6).Value = "Type";

            foreach (CalvoMex.EZAnything.Data.Models.CurveData cd in AllSelectedCurveData) {

                row++;
                crdworksheet.Row(row).Cell(1).Value = cd.Id.ToString();
                crdworksheet.Row(row).Cell(2).Value = cd.CompleteMeasurementId.ToString();
                crdworksheet.Row(row).Cell(3).Value = cd.RawValue.ToString();
                crdworksheet.Row(row).Cell(4).Value = cd.Time.ToString();
                // DeviceName must be non-null, or ToString throws.
                crdworksheet.Row(row).Cell(5).Value = cd.DeviceName.ToString();
                crdworksheet.Row(row).Cell(6).Value = cd.Type.ToString();

            }

        }

        /// <summary>
        /// Positional arguments follow CurveDataHolder's constructor order.
        /// </summary>
        public void CreateCurveDataCSV() {
            CreateCSV(CurveDataPath,
                      new ImportHolders.CurveDataHolder(),
                      AllSelectedCurveData.Select(cd => new ImportHolders.CurveDataHolder(cd.Id.ToString(),
                                                                                           cd.CompleteMeasurementId.ToString(),
                                                                                           cd.RawValue.ToString(),
                                                                                           cd.Time.ToString(),
                                                                                           cd.DeviceName.ToString(),
                                                                                           cd.Type.ToString()))
                     );
        }

        /// <summary>
        /// This method zips up the temp location
        /// </summary>
        /// <returns></returns>
        public bool CreateZipFileAndSave() {

            //Check if all the files exist inside the directory one final time
            bool filesexist = CheckIfAllFilesExist();
            // If any of the five CSVs is missing, no zip is attempted and the result is false.
            if (filesexist) {
                try {
                    // This overload leaves out the base folder, so the files sit at the archive
                    // root, and DatabaseHistory.txt is included because the whole folder is
                    // zipped.
                    ZipFile.CreateFromDirectory(templocation, SaveLocation);
                    return true;
                }
                catch {

                    // Any failure, such as a locked or already-present destination, is reported
                    // only as false.
                    return false;
                }
            }
            else {
                return false;
            }

        }

        /// <summary>
        /// This method checks to see if all the files exist 
        /// </summary>
        /// <returns></returns>
        public bool CheckIfAllFilesExist() {
            // Checks only the five CSVs, so a missing DatabaseHistory.txt does not block the zip.
            if (File.Exists(locationpath) && File.Exists(vehiclespath) && File.Exists(MeasurementsPath) && File.Exists(CompleteMeasurementsPath) && File.Exists(CurveDataPath)) {
                return true;
            }
            else { return false; }
        }

        /// <summary>
        /// This method will delete all of the temp csv files when they are zipped up
        /// </summary>
        public void DeleteTempFilesAndClearVariables() {
            // Clearing the lists means a reused instance starts its next export empty.
            AllSelectedCompleteMeasurments.Clear();
            AllSelectedCurveData.Clear();
            AllSelectedLocations.Clear();
            AllSelectedMeasurements.Clear();
            AllSelectedVehicles.Clear();

            // A recursive delete removes the folder and everything in it;
            // CreateTempLocationandDeleteExistingFiles recreates it. Any exception here propagates
            // out of the constructor after SaveSuccessful has already been set.
            Directory.Delete(templocation, true);
        }
        /// <summary>
        /// This method will be the one used to gather and return the selected locations
        /// </summary>
        /// <returns></returns>
        public List<CalvoMex.EZAnything.Data.Models.Location> GetSelectedLocations() {
            // Keeps only the view model's locations marked IsSelected, in their list order.
            List<CalvoMex.EZAnything.Data.Models.Location> selectedLocations = mainViewModel.LocationViewModel.Locations.Where(x => x.IsSelected).ToList();
            return selectedLocations;
        }

        /// <summary>
        /// Collects the measurements of every selected location, grouped in the order the locations
        /// were selected.
        /// </summary>
        public List<CalvoMex.EZAnything.Data.Models.Measurement> GetMeasurementsByLocationIds() {
            //Get all Location ids from the seleceted locs.
            var locids = new List<string>();
            var mesList = new List<CalvoMex.EZAnything.Data.Models.Measurement>();

            foreach (CalvoMex.EZAnything.Data.Models.Location loc in AllSelectedLocations) {
                string locid = loc.Id.ToString();
                if (locid is null) continue;
                locids.Add(locid);
            }

            //grab all measurements and add them to the mesList
            foreach (var id in locids) {
                // Runs one query per location id, matching by string comparison of the ids. With
                // selected ids 3 and 7, the result is all of location 3's measurements followed by
                // all of location 7's.
                var measurementsByLocation = mainViewModel.DataContext.Measurements
                                                          .Where(x => x.Location.Id.ToString() == id)
                                                          .ToList();
                mesList.AddRange(measurementsByLocation);
            }

            return mesList;
        }

        public List<CalvoMex.EZAnything.Data.Models.CurveData> GetCurveDataByCompleteMeasurementID() {

            // Collects the curve points for every gathered complete measurement, then keeps one
            // entry per curve-data Id.
            List<CalvoMex.EZAnything.Data.Models.CurveData> tempcurve = new List<CalvoMex.EZAnything.Data.Models.CurveData>();
            List<string> CompleteMeasurementIDList = new List<string>();
            // DataContext.CurveData is copied into a list once, so each per-id filter below scans
            // memory instead of querying again.
            var curveList = new List<CalvoMex.EZAnything.Data.Models.CurveData>(mainViewModel.DataContext.CurveData);

            //Get all of the CM ids from the selected measurements
            foreach (CalvoMex.EZAnything.Data.Models.CompleteMeasurement cm in AllSelectedCompleteMeasurments) {

                // The ids are compared as strings, to match the ToString form used in the filter
                // below.
                var cmid = cm.Id.ToString();
                CompleteMeasurementIDList.Add(cmid);
            }

            //Use these reference IDs to get all the curve data 
            CompleteMeasurementIDList.ForEach(id =>
                tempcurve.AddRange(curveList.Where(cd => cd.CompleteMeasurementId.ToString() == id))
                                              );



            //Remove all the duplicates
            var distinct = tempcurve.GroupBy(x => x.Id)
                                    .Select(x => x.First())
                                    .ToList();

            //return the distinct selectedmeasurements.
            return distinct;
        }

        /// <summary>
        /// Finds the vehicle of each selected location in LocationViewModel.Vehicles, ordered by
        /// the first selected location that refers to it.
        /// </summary>
        public List<CalvoMex.EZAnything.Data.Models.Vehicle> GetVehicleByListIdFromSelected() {
            //Create a list of the ids from the Locations
            List<string> listOfIds = new List<string>();
            foreach (CalvoMex.EZAnything.Data.Models.Location loc in AllSelectedLocations) {

                // Several locations can share a vehicle, so this list can hold the same id more
                // than once.
                var vehicleid = loc.Vehicle.Id.ToString();
                // We shouldn't need to dupe check here - the logic of saving will catch that case
                listOfIds.Add(vehicleid);
            }

            //Iterate for every id in the list, and grab the appropriate vehicle and put it in the list
            var vehlist = new List<CalvoMex.EZAnything.Data.Models.Vehicle>();
            // For each id, scans every known vehicle, so the work grows with the number of ids
            // times the number of vehicles.
            foreach (var vehid in listOfIds) {

                foreach (CalvoMex.EZAnything.Data.Models.Vehicle veh in mainViewModel.LocationViewModel.Vehicles) {
                    var dbvehid = veh.Id.ToString();
                    if (dbvehid == vehid) {
                        // Skips a vehicle already in the result list. If locations A and B use
                        // vehicle 2 and location C uses vehicle 5, the ids 2, 2, 5 yield vehicle 2
                        // and then vehicle 5.
                        if (!vehlist.Contains(veh)) vehlist.Add(veh);
                    }
                }


            }

            return vehlist;
        }

        /// <summary>
        /// Looks up the complete measurement for each gathered measurement, once per distinct id.
        /// </summary>
        public List<CalvoMex.EZAnything.Data.Models.CompleteMeasurement> GetCompleteMeasurementsByMeasurements() {
            //Take the selected measurements and add the completemeasurement id's
            List<string> CompleteMeasurementIDList = new List<string>();
            var completemeaslist = new List<CalvoMex.EZAnything.Data.Models.CompleteMeasurement>();
            foreach (CalvoMex.EZAnything.Data.Models.Measurement msr in AllSelectedMeasurements) {
                // Null entries in the measurement list are skipped and contribute no id.
                if (msr is null) continue;
                var cmid = msr.CompleteMeasurementId.ToString();
                CompleteMeasurementIDList.Add(cmid);
            }

            //Remove all duplicates
            foreach (var id in CompleteMeasurementIDList.Distinct()) {
                // Ids are matched by string comparison, and only the first match is taken.
                var cm = mainViewModel.DataContext.CompleteMeasurements
                                      .Where(x => x.Id.ToString() == id)
                                      .FirstOrDefault();
                // FirstOrDefault returns null when no complete measurement has that id, and such
                // ids are skipped.
                if (cm is null) continue;
                // The result holds each complete measurement once, ordered by the first
                // measurement that referenced it.
                completemeaslist.Add(cm);
            }
            return completemeaslist;

        }


    }
}
