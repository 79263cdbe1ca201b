/*
 * Imports an archive zip of semicolon- or comma-separated exports back into the audit database. An
 * import first copies the database file to a DBArchive folder, clears the temporary extract
 * folder, unzips the archive there and reads five CSV files into string-only holder objects. Those
 * holders are turned into Vehicle, Location, CompleteMeasurement, CurveData and Measurement
 * objects, linking children to parents by Id. The results are then written parent-first through a
 * fresh AuditDataContext per table, skipping any Id already stored. Progress text goes out through
 * ProgressChanged, the MainViewModel's CancelImport flag is polled to stop early, and
 * SuccessfullImport reports whether reading, parsing and saving all returned true. A second path
 * reads the same tables from named worksheets of an Excel workbook into the same holder lists.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using ClosedXML.Excel;
using Audit.Data.Events;
using Audit.Data.importholders;
using Audit.Data.ViewModels;
using DevExpress.Garsator.Core;
using CalvoMex.Data;
using CalvoMex.EZAnything.Data.Models;
using System.Collections.ObjectModel;
using System.IO.Compression;

#endregion

namespace Audit.Data
{
    /// <summary>
    ///     Responsible for importing archived data
    /// </summary>

    public class ArchiveImportManager
    {

        #region DataMembers
        /// <summary>
        /// Set by StartImport or by the importing constructor. Its CancelImport flag is read during
        /// every save step, so it must be assigned before SaveImportedToDatabase runs.
        /// </summary>
        private MainViewModel mainViewModel;
        /// <summary>
        /// Only filled by ReadInWorkbook. The ReadIn methods that take a sheet index read their
        /// sheets from it, so they depend on that call having opened the file first.
        /// </summary>
        private XLWorkbook Workbook;

        /// <summary>
        /// Path of the archive to import. The zip extractor reads it in the CSV path, and
        /// XLWorkbook opens it in the workbook path.
        /// </summary>
        private string FilePath = "";
        /// <summary>
        /// Fixed temporary folder under the public documents directory where the archive is
        /// unpacked. The five file paths below all sit inside it and must keep the names the
        /// archive uses, or the readers find no file.
        /// </summary>
        private string ZipExtractPath = "C:\\Users\\Public\\Documents\\CalvoMex\\Audit\\" + "tempextract\\";
        private string tempvehicles = ("C:\\Users\\Public\\Documents\\CalvoMex\\Audit\\" + "tempextract\\" + "Vehicles.csv");
        private string templocations = ("C:\\Users\\Public\\Documents\\CalvoMex\\Audit\\" + "tempextract\\" + "Locations.csv");
        private string tempmeasurements = ("C:\\Users\\Public\\Documents\\CalvoMex\\Audit\\" + "tempextract\\" + "Measurements.csv");
        private string tempcompletemeasurements = ("C:\\Users\\Public\\Documents\\CalvoMex\\Audit\\" + "tempextract\\" + "CompleteMeasurements.csv");
        private string tempcurvedata = ("C:\\Users\\Public\\Documents\\CalvoMex\\Audit\\" + "tempextract\\" + "CurveData.csv");
        /// <summary>
        /// Each table passes through two lists: a holder list of raw text filled by the readers,
        /// and a model list built from it by the Create methods. Nothing in this class clears them,
        /// so a second import on the same instance adds to what the first left behind.
        /// </summary>
        private List<CompleteMeasurementHolder> ImportedCompleteMeasurementsHolders = new List<CompleteMeasurementHolder>();
        private List<CompleteMeasurement> ImportedCompleteMeasurements = new List<CompleteMeasurement>();
        private List<CurveDataHolder> ImportedCurveDataHolders = new List<CurveDataHolder>();
        private List<CurveData> ImportedCurveData = new List<CurveData>();
        private List<LocationHolder> ImportedLocationsHolders = new List<LocationHolder>();
        private List<Location> ImportedLocations = new List<Location>();
        private List<MeasurementHolder> ImportedMeasurementsHolders = new List<MeasurementHolder>();
        private List<Measurement> ImportedMeasurements = new List<Measurement>();
        private List<VehicleHolder> ImportedVehicleHolders = new List<VehicleHolder>();
        private List<Vehicle> ImportedVehicle = new List<Vehicle>();

        #endregion

        #region constructor
        public ArchiveImportManager()
        {
        }

        #endregion

        #region events

        /// <summary>
        /// Raised with a human-readable status string at each stage and for every record saved.
        /// </summary>
        public event EventHandler<ImportChangedEvent> ProgressChanged;

        /// <summary>
        /// Public, so other code can raise ProgressChanged through this manager with any sender.
        /// </summary>
        public void OnImportProgressChanged(object sender, ImportChangedEvent e)
        {
            // Copying the delegate to a local first means a handler removed on another thread
            // between the null check and the call cannot cause a null reference.
            EventHandler<ImportChangedEvent> handler = ProgressChanged;

            if (handler != null)
            {
                handler(sender, e);
            }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Result of the last full run. It is true only when ReadInCSV, ParseDataToUsableClasses
        /// and SaveImportedToDatabase all returned true.
        /// </summary>
        public bool SuccessfullImport = false;
        /// <summary>
        /// True while one of the Add methods that write to the database is running. It is reset to
        /// false when that method finishes or fails.
        /// </summary>
        public bool IsSaving = false;
        /// <summary>
        /// Runs the whole import synchronously: backup, cleanup, extract and read, parse, save,
        /// then cleanup again. Each stage runs even if the one before it failed, so a zip that
        /// cannot be opened still leads to a parse and save of whatever the lists already hold.
        /// </summary>
        public void StartImport(string filepath, MainViewModel main)
        {
            // The backup runs before anything else touches the database or the temp folder, so the
            // copy holds the state from before this import.
            BackupDatabase();
            FilePath = filepath;
            mainViewModel = main;

            // Removes CSV files left from an earlier run before extracting, because the zip
            // extractor throws when a file it would write already exists. Passing false keeps the
            // folder itself.
            DeleteExistingFiles(false);
            bool csv = ReadInCSV();
            OnImportProgressChanged(this, new ImportChangedEvent("Finished Reading In Zip File"));
            bool parse = ParseDataToUsableClasses();
            OnImportProgressChanged(this, new ImportChangedEvent("Beginning To Save To DataBase"));
            bool sav = SaveImportedToDatabase();
            if (parse && csv && sav)
            {
                SuccessfullImport = true;
            }
            else
            {
                SuccessfullImport = false;
            }

            // Passing true also removes the extract folder once its known files are gone.
            DeleteExistingFiles(true);
        }
        /// <summary>
        /// Runs exactly the same sequence as StartImport, but during construction. No handler can
        /// be attached to ProgressChanged before the constructor returns, so the progress messages
        /// raised here reach no subscriber.
        /// </summary>
        public ArchiveImportManager(string filepath, MainViewModel main)
        {
            BackupDatabase();
            FilePath = filepath;
            mainViewModel = main;
           
            DeleteExistingFiles(false);
            bool csv = ReadInCSV();
            OnImportProgressChanged(this, new ImportChangedEvent("Finished Reading In Zip File"));
            bool parse = ParseDataToUsableClasses();
            OnImportProgressChanged(this, new ImportChangedEvent("Beginning To Save To DataBase"));
            bool sav = SaveImportedToDatabase();
            if (parse && csv && sav)
            {
                SuccessfullImport = true;
            }
            else
            {
                SuccessfullImport = false;
            }

            DeleteExistingFiles(true);
        }

        /// <summary>
        /// Copies the database file at the fixed public documents location into a DBArchive folder
        /// under Settings.AppFullPath, overwriting any earlier copy. Each import therefore keeps
        /// only the state from just before the latest run. When the source file does not exist,
        /// nothing is copied and no error is raised.
        /// </summary>
        public void BackupDatabase()
        {
            string path = (Path.Combine(Settings.AppFullPath, "DBArchive"));
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            string sfile = "C:\\Users\\Public\\Documents\\CalvoMex\\Audit\\data.mdf";
            if (File.Exists(sfile))
            {
                File.Copy(sfile, path + "\\data.mdf", true);

            }
           
        }
       

        /// <summary>
        /// Excel counterpart of ReadInCSV. It opens FilePath as a workbook and sends each sheet to
        /// its reader by exact sheet name, skipping sheets with other names. It returns false when
        /// any reader throws.
        /// </summary>
        public bool ReadInWorkbook()
        {
            try
            {
                try
                {
                    Workbook = new XLWorkbook(FilePath);
                }
                catch
                {
                    // Opening fails when another program holds the file, so the user is asked to
                    // close it. OK retries by calling this method again and returns true once that
                    // nested call finishes; Cancel returns false. Both branches return, so the
                    // loop body runs only once.
                    bool DonePopping = true;
                    while (DonePopping) // if file is open lets prompt user to close it and try again.
                    {
                        if (DXMessageBox.Show("Please close the spreadsheet and click OK when finished", "Close",
                                               MessageBoxButton.OKCancel, MessageBoxImage.Asterisk) == MessageBoxResult.OK)
                        {
                            DonePopping = false;
                            ReadInWorkbook();
                            return true;
                        }
                        DonePopping = false;
                        return false;
                    }
                }
                // ClosedXML numbers worksheets from 1. This counter therefore matches the position
                // of the sheet being visited, and each reader fetches the same sheet through
                // Workbook.Worksheet(index).
                int currentindex = 1; // start at 1 and iterate through each sheet.
                foreach (IXLWorksheet worksheet in Workbook.Worksheets)
                {
                    // Names must match exactly, including the space in Curve Data, which differs
                    // from the CSV file name CurveData.csv.
                    if (worksheet.Name == "Locations")
                    {
                        ReadInLocations(currentindex);
                    }
                    else if (worksheet.Name == "Vehicles")
                    {
                        ReadInVehicles(currentindex);
                    }
                    else if (worksheet.Name == "Measurements")
                    {
                        ReadInMeasurements(currentindex);
                    }
                    else if (worksheet.Name == "CompleteMeasurements")
                    {
                        ReadInCompleteMeasurements(currentindex);
                    }
                    else if (worksheet.Name == "Curve Data")
                    {
                        ReadInCurveData(currentindex);
                    }
                    currentindex++;
                }
                return true;//ready to begin sorting and saving to databse.
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Calls all six steps in order without stopping early, so every reader is tried even after
        /// a failed extraction; a missing CSV makes its reader return false. The result is true
        /// only when all six succeed.
        /// </summary>
        public bool ReadInCSV()
        {

            bool zipextract = ExtractZip();
            bool loc = ReadInLocationsCSV();
            bool veh = ReadInVehiclesCSV();
            bool meas = ReadInMeasurementsCSV();
            bool cm = ReadInCompleteMeasurementsCSV();
            bool cd = ReadInCurveDataCSV();

            if (zipextract && loc && veh && meas && cm && cd)
            {
                return true;
            }
            else
            {
                return false;
            }
        }


        /// <summary>
        /// Unpacks the archive into ZipExtractPath, creating the folder first when needed. Any
        /// failure, such as a missing archive or a file already present at the destination, turns
        /// into false.
        /// </summary>
        public bool ExtractZip()
        {
            if (!Directory.Exists(ZipExtractPath))
            {
                Directory.CreateDirectory(ZipExtractPath);
            }
            try
            {
                ZipFile.ExtractToDirectory(FilePath,  ZipExtractPath);
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        ///     Read in locations
        /// </summary>
        /// <param name="index">The index.</param>
        public void ReadInLocations(int index)
        {
            // Reads one Locations worksheet into holders, nine columns per row in a fixed order.
            IXLWorksheet worksheet = Workbook.Worksheet(index);
            bool HaventFoundEnd = false;
            // Finds the first empty cell in column A, starting at row 1. With a header in A1, data
            // in A2 to A4 and A5 empty, lastrow ends at 5 and rows 2, 3 and 4 are read. A gap in
            // column A ends the data even if rows follow it, and an empty A1 yields no rows.
            int lastrow = 1;
            while (!HaventFoundEnd)
            {
                if (worksheet.Column(1).Cell(lastrow).IsEmpty())
                {
                    HaventFoundEnd = true;
                }
                else
                {
                    lastrow++;
                }
            }
            int endrow = lastrow;

            // Row 1 is the header, so data starts at row 2 and stops before the first empty row
            // found above.
            for (int row = 2;row < endrow;row++)
            {
                // RichText.ToString gives the cell's text. Every value stays a string here, and
                // conversion is left to the holder.
                string ID = worksheet.Row(row).Cell(1).RichText.ToString();
                string Vehicle_ID = worksheet.Row(row).Cell(2).RichText.ToString();
                string Name = worksheet.Row(row).Cell(3).RichText.ToString();
                string Door = worksheet.Row(row).Cell(4).RichText.ToString();
                string IsActive = worksheet.Row(row).Cell(5).RichText.ToString();
                string DateCreated = worksheet.Row(row).Cell(6).RichText.ToString();
                string IsViewed = worksheet.Row(row).Cell(7).RichText.ToString();
                string LowestClosedEnergy = worksheet.Row(row).Cell(8).RichText.ToString();
                string KineticEnergy = worksheet.Row(row).Cell(9).RichText.ToString();
                LocationHolder temp = new LocationHolder(ID, Vehicle_ID, Name, Door, IsActive, DateCreated, IsViewed, LowestClosedEnergy, KineticEnergy);
                ImportedLocationsHolders.Add(temp);
            }
        }

        /// <summary>
        ///     Read in locations
        /// </summary>
        public bool ReadInLocationsCSV()
        {
            // The outer try covers reading the file, so a missing Locations.csv returns false.
            try
            {
                string[] lines = File.ReadAllLines(templocations);

                try
                {
                    // The first pass assumes ';' separators. If any line has fewer than nine
                    // fields, the index throws and the catch below reparses every line with ','.
                    foreach (string line in lines)
                    {
                        // Header lines are skipped by their first field. An Excel separator hint
                        // such as Sep=; splits into Sep= and an empty field, so it matches here,
                        // as does the column header row that starts with ID.
                        string ID = line.Split(';')[0];
                        if (ID == "ID" || ID == "Sep=")
                            continue;
                        string Vehicle_ID = line.Split(';')[1];
                        string Name = line.Split(';')[2];
                        string Door = line.Split(';')[3];
                        string IsActive = line.Split(';')[4];
                        string DateCreated =line.Split(';')[5];
                        string IsViewed = line.Split(';')[6];
                        string LowestClosedEnergy = line.Split(';')[7];
                        string KineticEnergy = line.Split(';')[8];
                        LocationHolder temp = new LocationHolder(ID, Vehicle_ID, Name, Door, IsActive, DateCreated, IsViewed, LowestClosedEnergy, KineticEnergy);
                        ImportedLocationsHolders.Add(temp);
                    }
                    return true;
                }
                catch
                {
                    // Comma fallback. A line that is still short here throws to the outer catch,
                    // and the method returns false.
                    foreach (string line in lines)
                    {
                        string ID = line.Split(',')[0];
                        if (ID == "ID" || ID == "Sep=")
                            continue;
                        string Vehicle_ID = line.Split(',')[1];
                        string Name = line.Split(',')[2];
                        string Door = line.Split(',')[3];
                        string IsActive = line.Split(',')[4];
                        string DateCreated = line.Split(',')[5];
                        string IsViewed = line.Split(',')[6];
                        string LowestClosedEnergy = line.Split(',')[7];
                        string KineticEnergy = line.Split(',')[8];
                        LocationHolder temp = new LocationHolder(ID, Vehicle_ID, Name, Door, IsActive, DateCreated, IsViewed, LowestClosedEnergy, KineticEnergy);
                        ImportedLocationsHolders.Add(temp);
                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                return false;
            }

        }
        /// <summary>
        ///     Read in vehicles
        /// </summary>
        /// <param name="index">The index.</param>
        public void ReadInVehicles(int index)
        {
            // Uses the same end-of-data scan on column A as ReadInLocations, then reads seven
            // columns per row of the Vehicles sheet.
            IXLWorksheet worksheet = Workbook.Worksheet(index);
            bool HaventFoundEnd = false;
            int lastrow = 1;
            while (!HaventFoundEnd)
            {
                if (worksheet.Column(1).Cell(lastrow).IsEmpty())
                {
                    HaventFoundEnd = true;
                }
                else
                {
                    lastrow++;
                }
            }
            int endrow = lastrow;
            for (int row = 2; row < endrow; row++)
            {
                string ID = worksheet.Row(row).Cell(1).RichText.ToString();
                string Name = worksheet.Row(row).Cell(2).RichText.ToString();
                string Vin = worksheet.Row(row).Cell(3).RichText.ToString();
                string Description = worksheet.Row(row).Cell(4).RichText.ToString();
                string isActive = worksheet.Row(row).Cell(5).RichText.ToString();
                string DateCreated = worksheet.Row(row).Cell(6).RichText.ToString();
                string Age = worksheet.Row(row).Cell(7).RichText.ToString();
                VehicleHolder temp = new VehicleHolder(ID, Name, Vin, Description, isActive, DateCreated, Age);
                ImportedVehicleHolders.Add(temp);
            }
        }

        /// <summary>
        ///     Read in vehicles
        /// </summary>
        public bool ReadInVehiclesCSV()
        {
            try
            {
                // Uses the same two-pass layout as ReadInLocationsCSV with seven fields per line:
                // semicolon first, comma if any line comes up short. It returns false if the file
                // cannot be read or the comma pass also fails.
                string[] lines = File.ReadAllLines(tempvehicles);
                try
                {
                    foreach (string line in lines)
                    {
                        string ID = line.Split(';')[0];
                        if (ID == "ID" || ID == "Sep=")
                            continue;
                        string Name = line.Split(';')[1];
                        string Vin = line.Split(';')[2];
                        string Description = line.Split(';')[3];
                        string isActive = line.Split(';')[4];
                        string DateCreated = line.Split(';')[5];
                        string Age = line.Split(';')[6];
                        VehicleHolder temp = new VehicleHolder(ID, Name, Vin, Description, isActive, DateCreated, Age);
                        ImportedVehicleHolders.Add(temp);
                    }
                    return true;
                }

                catch
                {
                    foreach (string line in lines)
                    {
                        string ID = line.Split(',')[0];
                        if (ID == "ID" || ID == "Sep=")
                            continue;
                        string Name = line.Split(',')[1];
                        string Vin = line.Split(',')[2];
                        string Description = line.Split(',')[3];
                        string isActive = line.Split(',')[4];
                        string DateCreated = line.Split(',')[5];
                        string Age = line.Split(',')[6];
                        VehicleHolder temp = new VehicleHolder(ID, Name, Vin, Description, isActive, DateCreated, Age);
                        ImportedVehicleHolders.Add(temp);
                    }
                    return true;
                }
            }
            catch
            {
                return false;
            }

        }
        /// <summary>
        ///     Read in measurements
        /// </summary>
        public void ReadInMeasurements(int index)
        {
            // Reads seventeen columns per row. After the Id, location Id and timestamp, the values
            // go to MeasurementHolder by position as Column4 to Column17, so their meaning is
            // fixed by that constructor's parameter order.
            IXLWorksheet worksheet = Workbook.Worksheet(index);
            bool HaventFoundEnd = false;
            int lastrow = 1;
            while (!HaventFoundEnd)
            {
                if (worksheet.Column(1).Cell(lastrow).IsEmpty())
                {
                    HaventFoundEnd = true;
                }
                else
                {
                    lastrow++;
                }
            }
            int endrow = lastrow;
            for (int row = 2; row < endrow; row++)
            {
                string ID = worksheet.Row(row).Cell(1).RichText.ToString();
                string LocationID = worksheet.Row(row).Cell(2).RichText.ToString();
                string Timestamp = worksheet.Row(row).Cell(3).RichText.ToString();
                string Column4 = worksheet.Row(row).Cell(4).RichText.ToString();
                string Column5 = worksheet.Row(row).Cell(5).RichText.ToString();
                string Column6 = worksheet.Row(row).Cell(6).RichText.ToString();
                string Column7 = worksheet.Row(row).Cell(7).RichText.ToString();
                string Column8 = worksheet.Row(row).Cell(8).RichText.ToString();
                string Column9 = worksheet.Row(row).Cell(9).RichText.ToString();
                string Column10 = worksheet.Row(row).Cell(10).RichText.ToString();
                string Column11 = worksheet.Row(row).Cell(11).RichText.ToString();
                string Column12 = worksheet.Row(row).Cell(12).RichText.ToString();
                string Column13 = worksheet.Row(row).Cell(13).RichText.ToString();
                string Column14 = worksheet.Row(row).Cell(14).RichText.ToString();
                string Column15 = worksheet.Row(row).Cell(15).RichText.ToString();
                string Column16 = worksheet.Row(row).Cell(16).RichText.ToString();
                string Column17 = worksheet.Row(row).Cell(17).RichText.ToString();
                MeasurementHolder temp = new MeasurementHolder(ID, LocationID, Timestamp, Column4, Column5, Column6, Column7, Column8, Column9,
                                            Column10, Column11, Column12, Column13, Column14, Column15, Column16, Column17);
                ImportedMeasurementsHolders.Add(temp);

            }
        }
        /// <summary>
        ///     Read in measurements
        /// </summary>
        public bool ReadInMeasurementsCSV()
        {
            // Measurements get three parsing passes, using ';', then ',', then '.'. Each pass also
            // rewrites timestamps that the current culture cannot parse. Any failure to read the
            // file writes the exception to the console and returns false.
            try
            {
                string[] lines = File.ReadAllLines(tempmeasurements);
                try
                {
                    foreach (string line in lines)
                    {
                        string ID = line.Split(';')[0];
                        if (ID == "ID" || ID == "Sep=")
                            continue;
                        string LocationID = line.Split(';')[1];
                        string Timestamp = line.Split(';')[2];
                        // Convert.ToDateTime uses the current culture, so a date written in the
                        // other day/month order can fail here. The parsed value is not kept; the
                        // string is only tested.
                        try // test timestamp to make sure its the correct format
                        {
                            DateTime time = Convert.ToDateTime(Timestamp);
                        }
                        catch // fix date and continue reading properly.
                        {
                            // Swaps the first two slash-separated parts of the date. For
                            // 13/02/2020 10:15, calendar is 13/02/2020 and time is 10:15; month
                            // takes 13, day 02, year 2020, and Timestamp becomes 02/13/2020 10:15.
                            // The swapped text is stored without being parsed again.
                            try
                            {
                                string calendar = Timestamp.Substring(0, Timestamp.IndexOf(' '));
                                string time = Timestamp.Substring(Timestamp.IndexOf(' ') + 1, Timestamp.Length - Timestamp.IndexOf(' ') - 1);
                                string month = calendar.Substring(0, calendar.IndexOf('/'));
                                string day = calendar.Substring(calendar.IndexOf('/') + 1, calendar.LastIndexOf('/') - calendar.IndexOf('/') - 1);
                                string year = calendar.Substring(calendar.LastIndexOf('/') + 1, calendar.Length - calendar.LastIndexOf('/') - 1);

                                Timestamp = day + "/" + month + "/" + year + " " + time;
                            }
                            catch
                            {
                                // A timestamp with no space or no slash makes Substring throw.
                                // This returns false from the whole method at once, without trying
                                // the comma pass.
                                return false;
                            }


                        }
                        // Reached only with a valid or rewritten timestamp. A short line throws
                        // from these indexes into the comma fallback.
                        string Column4 = line.Split(';')[3];
                        string Column5 = line.Split(';')[4];
                        string Column6 = line.Split(';')[5];
                        string Column7 = line.Split(';')[6];
                        string Column8 = line.Split(';')[7];
                        string Column9 = line.Split(';')[8];
                        string Column10 = line.Split(';')[9];
                        string Column11 = line.Split(';')[10];
                        string Column12 = line.Split(';')[11];
                        string Column13 = line.Split(';')[12];
                        string Column14 = line.Split(';')[13];
                        string Column15 = line.Split(';')[14];
                        string Column16 = line.Split(';')[15];
                        string Column17 = line.Split(';')[16];
                        MeasurementHolder temp = new MeasurementHolder(ID, LocationID, Timestamp, Column4, Column5, Column6, Column7, Column8, Column9,
                                            Column10, Column11, Column12, Column13, Column14, Column15, Column16, Column17);
                        ImportedMeasurementsHolders.Add(temp);
                    }
                    return true;
                }

                catch
                {
                    // Comma pass, the same as the first but with ',' as the separator. A short
                    // line throws on to the '.' pass.
                    try
                    {
                        foreach (string line in lines)
                        {
                            string ID = line.Split(',')[0];
                            if (ID == "ID" || ID == "Sep=")
                                continue;
                            string LocationID = line.Split(',')[1];
                            string Timestamp = line.Split(',')[2];
                            try // test timestamp to make sure its the correct format
                            {
                                DateTime time = Convert.ToDateTime(Timestamp);
                            }
                            catch // fix date and continue reading properly.
                            {
                                try
                                {
                                    string calendar = Timestamp.Substring(0, Timestamp.IndexOf(' '));
                                    string time = Timestamp.Substring(Timestamp.IndexOf(' ') + 1, Timestamp.Length - Timestamp.IndexOf(' ') - 1);
                                    string month = calendar.Substring(0, calendar.IndexOf('/'));
                                    string day = calendar.Substring(calendar.IndexOf('/') + 1, calendar.LastIndexOf('/') - calendar.IndexOf('/') - 1);
                                    string year = calendar.Substring(calendar.LastIndexOf('/') + 1, calendar.Length - calendar.LastIndexOf('/') - 1);

                                    Timestamp = day + "/" + month + "/" + year + " " + time;
                                }
                                catch
                                {
                                    return false;
                                }
                            }
                            string Column4 = line.Split(',')[3];
                            string Column5 = line.Split(',')[4];
                            string Column6 = line.Split(',')[5];
                            string Column7 = line.Split(',')[6];
                            string Column8 = line.Split(',')[7];
                            string Column9 = line.Split(',')[8];
                            string Column10 = line.Split(',')[9];
                            string Column11 = line.Split(',')[10];
                            string Column12 = line.Split(',')[11];
                            string Column13 = line.Split(',')[12];
                            string Column14 = line.Split(',')[13];
                            string Column15 = line.Split(',')[14];
                            string Column16 = line.Split(',')[15];
                            string Column17 = line.Split(',')[16];
                            MeasurementHolder temp = new MeasurementHolder(ID, LocationID, Timestamp, Column4, Column5, Column6, Column7, Column8, Column9,
                                                Column10, Column11, Column12, Column13, Column14, Column15, Column16, Column17);
                            ImportedMeasurementsHolders.Add(temp);
                        }
                        return true;
                    }
                    catch
                    {
                        // The last pass splits on '.'. Any '.' inside a value, such as a decimal
                        // point, also counts as a field boundary here. If a line is still short,
                        // the method returns false.
                        try
                        {
                            foreach (string line in lines)
                            {
                                string ID = line.Split('.')[0];
                                if (ID == "ID" || ID == "Sep=")
                                    continue;
                                string LocationID = line.Split('.')[1];
                                string Timestamp = line.Split('.')[2];
                                try // test timestamp to make sure its the correct format
                                {
                                    DateTime time = Convert.ToDateTime(Timestamp);
                                }
                                catch // fix date and continue reading properly.
                                {
                                    try
                                    {
                                        string calendar = Timestamp.Substring(0, Timestamp.IndexOf(' '));
                                        string time = Timestamp.Substring(Timestamp.IndexOf(' ') + 1, Timestamp.Length - Timestamp.IndexOf(' ') - 1);
                                        string month = calendar.Substring(0, calendar.IndexOf('/'));
                                        string day = calendar.Substring(calendar.IndexOf('/') + 1, calendar.LastIndexOf('/') - calendar.IndexOf('/') - 1);
                                        string year = calendar.Substring(calendar.LastIndexOf('/') + 1, calendar.Length - calendar.LastIndexOf('/') - 1);

                                        Timestamp = day + "/" + month + "/" + year + " " + time;
                                    }
                                    catch
                                    {
                                        return false;
                                    }
                                }
                                string Column4 = line.Split('.')[3];
                                string Column5 = line.Split('.')[4];
                                string Column6 = line.Split('.')[5];
                                string Column7 = line.Split('.')[6];
                                string Column8 = line.Split('.')[7];
                                string Column9 = line.Split('.')[8];
                                string Column10 = line.Split('.')[9];
                                string Column11 = line.Split('.')[10];
                                string Column12 = line.Split('.')[11];
                                string Column13 = line.Split('.')[12];
                                string Column14 = line.Split('.')[13];
                                string Column15 = line.Split('.')[14];
                                string Column16 = line.Split('.')[15];
                                string Column17 = line.Split('.')[16];
                                MeasurementHolder temp = new MeasurementHolder(ID, LocationID, Timestamp, Column4, Column5, Column6, Column7, Column8, Column9,
                                                    Column10, Column11, Column12, Column13, Column14, Column15, Column16, Column17);
                                ImportedMeasurementsHolders.Add(temp);
                            }
                            return true;
                        }
                        catch
                        {
                            return false;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Only the file-read failure and exceptions not caught by the inner passes reach
                // this point.
                Console.WriteLine(ex.ToString());
                return false;
            }
        }
        /// <summary>
        ///     Read in CompleteMeasurements
        /// </summary>
        public void ReadInCompleteMeasurements(int index)
        {
            // Reads eight columns per row from the CompleteMeasurements sheet, ending at the first
            // empty cell in column A.
            IXLWorksheet worksheet = Workbook.Worksheet(index);
            bool HaventFoundEnd = false;
            int lastrow = 1;
            while (!HaventFoundEnd)
            {
                if (worksheet.Column(1).Cell(lastrow).IsEmpty())
                {
                    HaventFoundEnd = true;
                }
                else
                {
                    lastrow++;
                }
            }
            int endrow = lastrow;

            for (int row = 2; row < endrow; row++)
            {
                string ID = worksheet.Row(row).Cell(1).RichText.ToString();
                string Vehicle = worksheet.Row(row).Cell(2).RichText.ToString();
                string Location = worksheet.Row(row).Cell(3).RichText.ToString();
                string Description = worksheet.Row(row).Cell(4).RichText.ToString();
                string Vin = worksheet.Row(row).Cell(5).RichText.ToString();
                string TimeStamp = worksheet.Row(row).Cell(6).RichText.ToString();
                string HasCurve = worksheet.Row(row).Cell(7).RichText.ToString();
                string ShowCurve = worksheet.Row(row).Cell(8).RichText.ToString();
                CompleteMeasurementHolder temp = new CompleteMeasurementHolder
                      (ID, Vehicle, Location, Description, Vin, TimeStamp, HasCurve, ShowCurve);
                ImportedCompleteMeasurementsHolders.Add(temp);

            }
        }
        /// <summary>
        ///     Read in CompleteMeasurements
        /// </summary>
        public bool ReadInCompleteMeasurementsCSV()
        {
            try
            {
                // Eight fields per line, split on ';' and then on ',' if any line is short. A
                // missing file, or a short line in the comma pass, returns false.
                string[] lines = File.ReadAllLines(tempcompletemeasurements);
                try
                {
                    foreach (string line in lines)
                    {
                        string ID = line.Split(';')[0];
                        if (ID == "ID" || ID == "Sep=")
                            continue;
                        string Vehicle = line.Split(';')[1];
                        string Location = line.Split(';')[2];
                        string Description = line.Split(';')[3];
                        string Vin = line.Split(';')[4];
                        string TimeStamp = line.Split(';')[5];
                        string HasCurve = line.Split(';')[6];
                        string ShowCurve = line.Split(';')[7];
                        CompleteMeasurementHolder temp = new CompleteMeasurementHolder
                           (ID, Vehicle, Location, Description, Vin, TimeStamp, HasCurve, ShowCurve);
                        ImportedCompleteMeasurementsHolders.Add(temp);
                    }
                    return true;
                }

                catch
                {

                    foreach (string line in lines)
                    {
                        string ID = line.Split(',')[0];
                        if (ID == "ID" || ID == "Sep=")
                            continue;
                        string Vehicle = line.Split(',')[1];
                        string Location = line.Split(',')[2];
                        string Description = line.Split(',')[3];
                        string Vin = line.Split(',')[4];
                        string TimeStamp = line.Split(',')[5];
                        string HasCurve = line.Split(',')[6];
                        string ShowCurve = line.Split(',')[7];
                        CompleteMeasurementHolder temp = new CompleteMeasurementHolder
                          (ID, Vehicle, Location, Description, Vin, TimeStamp, HasCurve, ShowCurve);
                        ImportedCompleteMeasurementsHolders.Add(temp);
                    }
                    return true;
                }


            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        ///     Read in curve data
        /// </summary>
        public void ReadInCurveData(int index)
        {
            // Reads six columns per row from the Curve Data sheet. The second column is the Id of
            // the complete measurement the point belongs to.
            IXLWorksheet worksheet = Workbook.Worksheet(index);
            bool HaventFoundEnd = false;
            int lastrow = 1;
            while (!HaventFoundEnd)
            {
                if (worksheet.Column(1).Cell(lastrow).IsEmpty())
                {
                    HaventFoundEnd = true;
                }
                else
                {
                    lastrow++;
                }
            }
            int endrow = lastrow;
            for (int row = 2; row < endrow; row++)
            {
                string ID = worksheet.Row(row).Cell(1).RichText.ToString();
                string CMID = worksheet.Row(row).Cell(2).RichText.ToString();
                string RawValue = worksheet.Row(row).Cell(3).RichText.ToString();
                string Time = worksheet.Row(row).Cell(4).RichText.ToString();
                string DeviceName = worksheet.Row(row).Cell(5).RichText.ToString();
                string Type = worksheet.Row(row).Cell(6).RichText.ToString();
                CurveDataHolder temp = new CurveDataHolder(ID, CMID, RawValue, Time, DeviceName, Type);
                ImportedCurveDataHolders.Add(temp);

            }
        }
        /// <summary>
        ///     Read in curve data
        /// </summary>
        public bool ReadInCurveDataCSV()
        {
            try
            {
                // Six fields per line, with the same semicolon-then-comma fallback as the other
                // CSV readers.
                string[] lines = File.ReadAllLines(tempcurvedata);
                try
                {
                    foreach (string line in lines)
                    {
                        string ID = line.Split(';')[0];
                        if (ID == "ID" || ID == "Sep=")
                            continue;
                        string CMID = line.Split(';')[1];
                        string RawValue = line.Split(';')[2];
                        string Time = line.Split(';')[3];
                        string DeviceName = line.Split(';')[4];
                        string Type = line.Split(';')[5];
                        CurveDataHolder temp = new CurveDataHolder(ID, CMID, RawValue, Time, DeviceName, Type);
                        ImportedCurveDataHolders.Add(temp);
                    }
                    return true;
                }
                catch
                {
                    foreach (string line in lines)
                    {
                        string ID = line.Split(',')[0];
                        if (ID == "ID" || ID == "Sep=")
                            continue;
                        string CMID = line.Split(',')[1];
                        string RawValue = line.Split(',')[2];
                        string Time = line.Split(',')[3];
                        string DeviceName = line.Split(',')[4];
                        string Type = line.Split(',')[5];
                        CurveDataHolder temp = new CurveDataHolder(ID, CMID, RawValue, Time, DeviceName, Type);
                        ImportedCurveDataHolders.Add(temp);
                    }
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        ///     Parses the loaded data into sorted lists and initializes the objects.
        /// </summary>
        /// <returns></returns>
        private bool ParseDataToUsableClasses()
        {
            // Order matters here. Locations look up vehicles in ImportedVehicle, and curve data is
            // attached to complete measurements in ImportedCompleteMeasurements, so each parent
            // list must be built first. An exception in any step skips the remaining steps and
            // returns false.
            try
            {
                CreateVehicles();
                CreateLocations();
                CreateCM();
                CreateCurveData();
                CreateMeasurements();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        ///     creates vehicles from holders
        /// </summary>
        private void CreateVehicles()
        {
            // Copies holder fields onto a new Vehicle and keeps the holder's Id, so references
            // from other tables still match. Duplicate Ids are kept here and removed only when
            // saving.
            foreach (VehicleHolder vehicleHolder in ImportedVehicleHolders)
            {
                Vehicle temp = new Vehicle(vehicleHolder.Name, vehicleHolder.Vin, vehicleHolder.Description);
                temp.Id = vehicleHolder.ID;
                temp.IsActive = vehicleHolder.IsActive;
                temp.Age = vehicleHolder.Age;
                temp.DateCreated = vehicleHolder.DateCreated;
                ImportedVehicle.Add(temp);
            }
        }

        /// <summary>
        ///     creates Locations from holders
        /// </summary>
        private void CreateLocations()
        {
            foreach (LocationHolder locationHolder in ImportedLocationsHolders)
            {
                // A location is built only when a vehicle with its Vehicle_id exists among the
                // imported vehicles. Rows whose vehicle is not in the archive are dropped here.
                Vehicle vctemp = (from x in ImportedVehicle where x.Id == locationHolder.Vehicle_id select x).FirstOrDefault();
                if (vctemp != null)
                {
                    Location temp = new Location(
                            locationHolder.Name, vctemp, locationHolder.Door);
                    temp.Id = locationHolder.ID;
                    temp.IsViewed = locationHolder.IsViewed;
                    temp.IsActive = locationHolder.IsActive;
                    temp.LowestClosedSpeed = locationHolder.LowestClosedSpeed;
                    temp.LowestClosedEnergy = locationHolder.LowestClosedEnergy;
                    temp.KineticGapEnergy = locationHolder.KinecticGapEnergy;
                    ImportedLocations.Add(temp);
                }
            }
        }

        /// <summary>
        ///     creates complete measurements from holders
        /// </summary>
        private void CreateCM()
        {
            foreach (CompleteMeasurementHolder cmHolder in ImportedCompleteMeasurementsHolders)
            {
                // Vehicle and Location are copied from the holder as they stand; they are not
                // resolved against the imported vehicles or locations.
                CompleteMeasurement temp = new CompleteMeasurement {Id = cmHolder.ID, HasCurveData = cmHolder.HasCurve};
                temp.ShowCurve = cmHolder.ShowCurve;
                temp.Vin = cmHolder.Vin;
                temp.Description = cmHolder.Description;
                temp.Location = cmHolder.Location;
                temp.Vehicle = cmHolder.Vehicle;
                temp.TimeStamp = cmHolder.TimeStamp;
                ImportedCompleteMeasurements.Add(temp);
            }
        }

        /// <summary>
        ///     creates curve data from holders
        /// </summary>
        private void CreateCurveData()
        {
            // Builds every CurveData first, then links each one to the first imported complete
            // measurement with the same Id. Points whose CompleteMeasurementId matches none stay
            // only in ImportedCurveData. The lookup scans the whole list for each point, so 1,000
            // points against 500 measurements take up to 500,000 comparisons.
            foreach (CurveDataHolder cHolder in ImportedCurveDataHolders)
            {
                CurveData temp = new CurveData();
                temp.Id = cHolder.ID;
                temp.CompleteMeasurementId = cHolder.CMID;
                temp.RawValue = cHolder.RawValue;
                temp.Time = cHolder.Time;
                temp.DeviceName = cHolder.DeviceName;
                temp.Type = cHolder.Type;
                ImportedCurveData.Add(temp);
            }
            foreach (CurveData cd in ImportedCurveData)
            {
                CompleteMeasurement toadd = (from x in ImportedCompleteMeasurements where x.Id == cd.CompleteMeasurementId select x).FirstOrDefault();
                if (toadd != null)
                {
                    toadd.CurveData.Add(cd);
                }
            }
        }
        /// <summary>
        ///     creates measurements from holders
        /// </summary>
        private void CreateMeasurements()
        {
            foreach (MeasurementHolder measurementHolder in ImportedMeasurementsHolders)
            {
                // Location is the first imported location with the holder's LocationId, or null
                // when none matches. The measurement is built either way.
                Location toassigntemp = (from x in ImportedLocations where x.Id == measurementHolder.LocationId select x).FirstOrDefault();
                Measurement temp = new Measurement();
                temp.Id = measurementHolder.ID;
                temp.CompleteMeasurementId = measurementHolder.CompleteMeasurementID;
                temp.TimeStamp = measurementHolder.Timestamp;
                temp.RawValue = measurementHolder.RawValue;
                temp.RawAverageValue = measurementHolder.RawAverage;
                temp.Eval = measurementHolder.Eval;
                temp.Type = measurementHolder.Type;
                temp.IsClosed = measurementHolder.IsClosed;
                temp.IsLowestClosed = measurementHolder.IsLowestClosed;
                temp.IsAssumedClosed = measurementHolder.IsAssumedClosed;
                temp.EZDevice_Serial = measurementHolder.EZDeviceSerial;
                temp.EZDevice_Type = measurementHolder.EZDeviceType;
                temp.RawHighestUnclosedValue = measurementHolder.RawHighestUnclosed;
                temp.RawLowestClosedValue = measurementHolder.RawLowestUnclosed;
                temp.Location = toassigntemp;
                ImportedMeasurements.Add(temp);
            }

        }
        /// <summary>
        /// Deletes the five known CSV files from the extract folder if they exist; with directory
        /// set to true, it then removes the folder too. Directory.Delete without the recursive flag
        /// only works on an empty folder, so any other file left there makes it throw, which this
        /// method reports as false.
        /// </summary>
        public bool DeleteExistingFiles(bool directory)
        {
            // lets delete all our excel exports to clear up drive.
            try
            {
                if (File.Exists(tempcompletemeasurements))
                {
                    File.Delete(tempcompletemeasurements);
                }
                if (File.Exists(tempmeasurements))
                {
                    File.Delete(tempmeasurements);
                }
                if (File.Exists(tempvehicles))
                {
                    File.Delete(tempvehicles);
                }
                if (File.Exists(templocations))
                {
                    File.Delete(templocations);
                }
                if (File.Exists(tempcurvedata))
                {
                    File.Delete(tempcurvedata);
                }
                if (directory)
                {
                    if (Directory.Exists(ZipExtractPath))
                    {
                        Directory.Delete(ZipExtractPath);
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }


        }

        #endregion

        #region class
        /// <summary>
        ///     saves the imported data to the database
        /// </summary>
        public bool SaveImportedToDatabase()
        {
            // Writes parents before children: vehicles, locations, complete measurements,
            // measurements, then curve data, so each step can attach its rows to the ones saved
            // before it. CancelImport is checked after each step. A cancel returns false, but rows
            // saved by earlier steps, and anything the cancelled step saved before breaking, stay
            // in the database.
            try
            {
                // lets save them all to the database.
                bool vehicle = AddVehiclesToDatabase();
                if (mainViewModel.CancelImport)
                {
                    return false;
                }

                bool location = AddLocationsToDatabase();
                if (mainViewModel.CancelImport)
                {
                    return false;
                }

                bool completemeasurement = AddCompleteMeasurementsToDatabase();
                if (mainViewModel.CancelImport)
                {
                    return false;
                }

                bool measurement = AddMeasurementsToDatabase();
                if (mainViewModel.CancelImport)
                {
                    return false;
                }

                bool curvedata = AddCurveDataToDatabase();
                if (mainViewModel.CancelImport)
                {
                    return false;
                }
                // Each Add method returns true after a cancel, so without a cancel this is false
                // only when one of them caught an exception.
                return vehicle && location && completemeasurement && measurement && curvedata;
            }
            catch (Exception ex)
            {
                IsSaving = false;
                return false;
            }
        }
        public bool AddVehiclesToDatabase()
        {
            
            try
            {
                // Removes duplicate Ids by keeping the first vehicle in each Id group. Only
                // vehicles whose Id is not already stored are then added, with one save after the
                // loop.
                List<Vehicle> CopiedVehiclesImported = (from x in ImportedVehicle
                                                        group x by x.Id into grp
                                                        select grp.First())
                                                         .ToList();
                // Each table uses its own context, opened on data.mdf under Settings.AppFullPath
                // and disposed after its save.
                var context = new AuditDataContext(Path.Combine(Settings.AppFullPath, "data.mdf"));
                int currentprog = 0;
                int totprog = CopiedVehiclesImported.Count();
                IsSaving = true;
                foreach (Vehicle vehicle in CopiedVehiclesImported)
                {
                    if (mainViewModel.CancelImport == true) // exit if cancel requested
                    {
                        // A cancel breaks out of the loop but still saves what was added so far
                        // and returns true; SaveImportedToDatabase then sees the flag and returns
                        // false.
                        break;
                    }
                    if (mainViewModel.CancelImport == true) // exit if cancel requested
                    {
                        break;
                    }
                    currentprog++;
                    OnImportProgressChanged(this, new ImportChangedEvent("Saving Vehicle " + currentprog + " out of " + totprog));
                    bool found = false;
                    // Walks context.Vehicles once per imported vehicle and stops at the first
                    // equal Id. found stays false only when no stored vehicle matches.
                    foreach (Vehicle ve in context.Vehicles)
                    {

                        if (vehicle.Id == ve.Id)
                        {
                            found = true;
                            break;
                        }
                        else
                        {
                            found = false;
                        }
                    }
                    if (found == false)
                    {
                        context.Vehicles.Add(vehicle);
                    }
                }
                context.SaveChanges();
                context.Dispose();
                CopiedVehiclesImported = null;
                // Drops the working list and forces a garbage collection before the next table is
                // loaded.
                GC.Collect();
                IsSaving = false;
                return true;
            }
            catch (Exception ex)
            {
                IsSaving = false;
                return false;
            }
        }
        public bool AddLocationsToDatabase()
        {
            try
            {
                // Follows the same pattern as AddVehiclesToDatabase, with an extra step that
                // points each new location at the stored vehicle.
                IsSaving = true;
                var context = new AuditDataContext(Path.Combine(Settings.AppFullPath, "data.mdf"));
                List<Location> CopiedLocationsImported = (from x in ImportedLocations
                                                          group x by x.Id into grp
                                                          select grp.First())
                                                         .ToList();

                int currentprog = 0;
                int totprog = CopiedLocationsImported.Count();
                foreach (Location loc in CopiedLocationsImported)
                {
                    if (mainViewModel.CancelImport == true) // exit if cancel requested
                    {
                        break;
                    }
                    // Detaches the location's own Measurements_CollectionChanged handler, so the
                    // collection changes made while saving do not run it.
                    loc.Measurements.CollectionChanged -= loc.Measurements_CollectionChanged;
                    currentprog++;
                    OnImportProgressChanged(this, new ImportChangedEvent("Saving Location " + currentprog + " out of " + totprog));
                    bool found = false;
                    foreach (Location lo in context.Locations)
                    {
                        lo.Measurements.CollectionChanged -= loc.Measurements_CollectionChanged;
                        if (lo.Id == loc.Id)
                        {
                            found = true;
                            break;
                        }
                        else
                        {
                            found = false;
                        }
                    }
                    if (found == false)
                    {
                        // Replaces the parsed vehicle with the instance this context loaded for
                        // the same Id, so the location refers to the stored vehicle row. Every
                        // stored vehicle is checked and the last match wins; when none matches,
                        // the parsed vehicle stays.
                        foreach (Vehicle vc in context.Vehicles)
                        {
                            if (vc.Id == loc.Vehicle.Id)
                            {
                                loc.Vehicle = vc;
                            }
                        }
                        // Added only to the context; nothing is written until SaveChanges after
                        // the loop.
                        context.Locations.Add(loc);
                    }
                }
                context.SaveChanges();
                context.Dispose();
                CopiedLocationsImported = null;
                GC.Collect();
                IsSaving = false;
                return true;
            }
            catch (Exception ex)
            {
                IsSaving = false;
                return false;
            }

        }
        public bool AddCompleteMeasurementsToDatabase()
        {
            try
            {
                // A null or empty list counts as success without opening a context.
                if (ImportedCompleteMeasurements == null || ImportedCompleteMeasurements.Count == 0)
                {
                    return true;
                }
                IsSaving = true;
                OnImportProgressChanged(this, new ImportChangedEvent("Initializing Complete Measurements "));
                // Keeps the first complete measurement for each Id.
                List<CompleteMeasurement> CopiedCompleteMeasurementsImported =
                    ImportedCompleteMeasurements.GroupBy(x => x.Id)
                        .Select(x => x.FirstOrDefault())
                        .ToList();
                var context = new AuditDataContext(Path.Combine(Settings.AppFullPath, "data.mdf"));
                // Loads all stored complete measurements, measurements and curve data into memory
                // once, so the lookups below run against lists rather than the context. On a large
                // database, this holds every row of three tables at once.
                List<CompleteMeasurement> DBCollection = new List<CompleteMeasurement>(context.CompleteMeasurements);
                List<Measurement> DBCollectionMeas = new List<Measurement>(context.Measurements);
                List<CurveData> DBCollectionCD = new List<CurveData>(context.CurveData);
                int currentprog = 0;
                int totprog = CopiedCompleteMeasurementsImported.Count();
                // Detaches each stored complete measurement's collection handler before any
                // measurements are attached.
                DBCollection.ForEach(compmeas => compmeas.Measurements.CollectionChanged -= compmeas.Measurements_CollectionChanged);
                foreach (CompleteMeasurement compmeas in CopiedCompleteMeasurementsImported)
                {
                    if (mainViewModel.CancelImport == true) // exit if cancel requested
                    {
                        break;
                    }
                    // Only complete measurements whose Id is not yet stored are added. Existing
                    // ones are skipped but still counted for progress.
                    if (DBCollection.Any(e => e.Id == compmeas.Id) == false)
                    {
                        // Gives the new record the stored measurements whose CompleteMeasurementId
                        // equals its Id. When there are none, the ternary yields null and the
                        // record keeps its current collection.
                        ObservableCollection<Measurement> tempcollection = 
                            DBCollectionMeas.Any(m => m.CompleteMeasurementId == compmeas.Id) ?
                            new ObservableCollection<Measurement>(DBCollectionMeas.Where(m => m.CompleteMeasurementId == compmeas.Id)) 
                            : null;
                        if(tempcollection != null)
                        compmeas.Measurements = tempcollection;
                        // Does the same for stored curve data. When some exist, they replace the
                        // CurveData collection that CreateCurveData filled from the archive.
                        ObservableCollection<CurveData> tempcurveddat =
                            DBCollectionCD.Any(cd => cd.CompleteMeasurementId == compmeas.Id) ?
                            new ObservableCollection<CurveData>(DBCollectionCD.Where(cd => cd.CompleteMeasurementId == compmeas.Id))
                            : null;
                        if (tempcurveddat != null)
                            compmeas.CurveData = tempcurveddat;
                        context.CompleteMeasurements.Add(compmeas);
                    }
                    currentprog++;
                    // Saves in batches of 100 added or skipped records, at 100, 200 and so on, and
                    // the last partial batch is saved after the loop. For 250 records, saves
                    // happen at 100, 200 and then 250.
                    if(currentprog%100==0)
                    context.SaveChanges();
                    // Progress is reported for every record, whether added or skipped.
                    OnImportProgressChanged(this,
                                   new ImportChangedEvent("Saving CompleteMeasurement " + currentprog + " out of " + totprog));
                }
                context.SaveChanges();
                context.Dispose();
                CopiedCompleteMeasurementsImported = null;
                DBCollection = null;
                GC.Collect();
                IsSaving = false;
                return true;
            }
            catch(Exception ex)
            {
                IsSaving = false;
                return false;
            }
        }

        public bool AddMeasurementsToDatabase()
        {
            try
            {
                IsSaving = true;
                // Keeps the first measurement for each Id. Later, only Ids missing from the stored
                // measurements are added.
                List<Measurement> CopiedMeasurementsImported =
                    ImportedMeasurements.GroupBy(x => x.Id)
                        .Select(x => x.FirstOrDefault())
                        .ToList();
                var context = new AuditDataContext(Path.Combine(Settings.AppFullPath, "data.mdf"));
                // All stored locations and measurements are loaded once. The location list
                // supplies the instances that new measurements are pointed at.
                var DBCollection = new List<Location>();
                DBCollection.AddRange(context.Locations);
                List<Measurement> DBMCollection = new List<Measurement>(context.Measurements);
                int currentprog = 0;
                int totprog = CopiedMeasurementsImported.Count();
                // Detaches each stored location's collection handler, so adding measurements that
                // reference it does not run the handler.
                DBCollection.ForEach(loc => loc.Measurements.CollectionChanged -= loc.Measurements_CollectionChanged);
                foreach (Measurement meas in CopiedMeasurementsImported)
                {
                    if (mainViewModel.CancelImport == true) // exit if cancel requested
                    {
                        break;
                    }
                
                    // The existence check scans every stored measurement for each imported one, so
                    // the cost grows with both counts.
                    if (DBMCollection.Any(e => e.Id == meas.Id) == false)
                    {
                        // Swaps in the location instance this context loaded when one has the same
                        // Id, so the measurement attaches to that row. Otherwise the parsed
                        // location object stays, and a measurement with no location is saved
                        // without one.
                        Location templocation =
                            (meas.Location != null && DBCollection.Any(l => l.Id == meas.Location.Id)) ?
                            DBCollection.First(l => l.Id == meas.Location.Id) 
                            :null;
                        if(templocation!=null)
                        meas.Location = templocation;
                        context.Measurements.Add(meas);
                    }
                    currentprog++;
                    OnImportProgressChanged(this,
                                           new ImportChangedEvent("Saving Measurement " + currentprog + " out of " + totprog));
                    // Batches of 1000, counted over every measurement visited: saves after the
                    // 1000th, 2000th and so on, plus a final save after the loop. For 2,500
                    // measurements, saves happen at 1000, 2000 and 2500.
                    if (currentprog%1000==0)
                    {
                       context.SaveChanges();
                    }
                }
                context.SaveChanges();
                context.Dispose();
                CopiedMeasurementsImported = null;
                GC.Collect();
                IsSaving = false;
                return true;
            }
            catch (Exception ex)
            {
                IsSaving = false;
                return false;
            }
        }
        public bool AddCurveDataToDatabase()
        {
            // Writes nothing and returns true. In this class, curve data only reaches the context
            // as part of each CompleteMeasurement's CurveData collection when that record is added
            // in AddCompleteMeasurementsToDatabase.
            try
            {
                return true;
            }
            catch (Exception ex)
            {
                IsSaving = false;
                return false;
            }
        }

        #endregion
    }

}
