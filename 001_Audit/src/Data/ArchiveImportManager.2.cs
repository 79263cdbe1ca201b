/*
 * Imports an exported audit archive into the local database. The archive is a zip of CSV tables
 * plus a list of migration IDs. StartImport drives a fixed pipeline: back up the database file,
 * extract the zip to a fixed temp folder, and read each CSV into typed holder lists. It then
 * applies any schema migrations the archive lacks, lets each holder convert its raw strings,
 * builds the entity objects and links them by ID, and writes them through AuditDataContext in
 * dependency order. The holder and entity lists are instance state that one stage fills and the
 * next reads, so the stage order matters; progress text goes out through ProgressChanged. A
 * separate worksheet-based path reads the same tables from an .xlsx workbook.
 */
using Audit.Data.Events;
using Audit.Data.ImportHolders;
using Audit.Data.ImportHolders.Abstract;
using Audit.Data.ViewModels;
using Audit.Migrations;
using Audit.Migrations.Interfaces;
using ClosedXML.Excel;
using DevExpress.Garsator.Core;
using CalvoMex.Data;
using CalvoMex.EZAnything.Data;
using CalvoMex.EZAnything.Data.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;

namespace Audit.Data
{
    public class ArchiveImportManager
    {

        /// <summary>
        /// Set by StartImport; the save stages read its CancelImport flag between items and stop
        /// adding further records once it is true.
        /// </summary>
        private MainViewModel mainViewModel;
        /// <summary>
        /// Only the .xlsx path uses this; ReadInWorkbook opens it and the per-sheet readers fetch
        /// their sheet from it by position.
        /// </summary>
        private XLWorkbook Workbook;
        /// <summary>
        /// Candidate delimiters in the order ReadInCSV tries them; a Sep= first line moves its
        /// delimiter to the front.
        /// </summary>
        private const string SEP_SUPPORT = ";,.";
        private const string SEP_GROUP = "delimiter";
        /// <summary>
        /// Matches a first line that, once its spaces are removed, is exactly Sep= followed by one
        /// character, capturing that character in the named group. The match is case-sensitive, so
        /// a line beginning with lowercase sep= is treated as the header instead.
        /// </summary>
        private const string SEP_PATTERN = "^Sep=(?<" + SEP_GROUP + ">.)$";

        private string FilePath = "";
        /// <summary>
        /// Fixed extraction folder; ZipFile.ExtractToDirectory keeps entry paths, so the archive
        /// must hold the six files named below at its root for the readers to find them.
        /// </summary>
        private string ZipExtractPath = @"C:\Users\Public\Documents\CalvoMex\Audit\tempextract\";
        private string tempvehicles = @"C:\Users\Public\Documents\CalvoMex\Audit\tempextract\Vehicles.csv";
        private string templocations = @"C:\Users\Public\Documents\CalvoMex\Audit\tempextract\Locations.csv";
        private string tempmeasurements = @"C:\Users\Public\Documents\CalvoMex\Audit\tempextract\Measurements.csv";
        private string tempcompletemeasurements = @"C:\Users\Public\Documents\CalvoMex\Audit\tempextract\CompleteMeasurements.csv";
        private string tempcurvedata = @"C:\Users\Public\Documents\CalvoMex\Audit\tempextract\CurveData.csv";
        private string tempdatabasehistory = @"C:\Users\Public\Documents\CalvoMex\Audit\tempextract\DatabaseHistory.txt";


        /// <summary>
        /// Result of the last StartImport; true only when every stage, including the save, reported
        /// success.
        /// </summary>
        public bool SuccessfullImport = false;
        /// <summary>
        /// Raw holders are filled by the CSV or worksheet readers, changed in place by migrations
        /// and FinalizeImportHolders, then turned into the matching entity lists by the Create
        /// methods.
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
        /// <summary>
        /// Migration IDs the app knows but the archive's history lacks; ReadInDatabaseHistory fills
        /// it and MigrateImportedData applies it.
        /// </summary>
        private List<string> PendingMigrationIds = new List<string>();
        /// <summary>
        /// Set to true while one of the Add...ToDatabase stages runs, and reset to false when that
        /// stage finishes or fails.
        /// </summary>
        public bool IsSaving = false;

        public ArchiveImportManager()
        { }

        /// <summary>
        /// Every stage runs even when an earlier one failed, because the results are combined only
        /// before the save. A failed read therefore still leads to migration and parsing of
        /// whatever was read, but nothing is written to the database.
        /// </summary>
        public void StartImport(string filepath, MainViewModel main)
        {
            // The database file is copied before anything else, so a copy exists before the save
            // stages change the data.
            BackupDatabase();
            FilePath = filepath;
            mainViewModel = main;
            // Leftover CSV files are removed first because ZipFile.ExtractToDirectory throws when
            // a target file already exists; the folder itself is kept at this point.
            DeleteExistingFiles(false);
            bool ExtractedAndReadInSheets = ReadInAllCSV();
            OnImportProgressChanged(this, new ImportChangedEvent("Finished Reading In Zip File"));
            // Migrations run on the raw holders before FinalizeImportHolders converts them, so
            // they see the archive's older layout and bring it to the current one.
            bool MigratedImportedData = MigrateImportedData();
            bool DataToImportHolders = FinalizeImportHolders();
            bool ParsedImports = ParseDataToUsableClasses();
            //turn all suppported types into their regular type versions
            if (ParsedImports && MigratedImportedData && DataToImportHolders && ExtractedAndReadInSheets)
            {
                OnImportProgressChanged(this, new ImportChangedEvent("Beginning To Save To DataBase"));
                SuccessfullImport = SaveImportedToDatabase();
            }
            else
            {
                SuccessfullImport = false;
            }
            // Cleanup runs whatever the outcome, and this time it also removes the extraction
            // folder.
            DeleteExistingFiles(true);
        }

        public ArchiveImportManager(string filepath, MainViewModel main)
        {
            throw new NotImplementedException("See StartImport() for proper implementation.");
        }

        /// <summary>
        /// Copies the database file into a DBArchive folder under Settings.AppFullPath, overwriting
        /// any earlier copy. If the source file is missing, nothing is copied and no error is
        /// raised.
        /// </summary>
        public void BackupDatabase()
        {
            string appdirectory = Path.Combine(Settings.AppFullPath, "DBArchive");
            string source = @"C:\Users\Public\Documents\CalvoMex\Audit\data.mdf";
            if (!Directory.Exists(appdirectory))
            {
                Directory.CreateDirectory(appdirectory);
            }
            if (File.Exists(source))
            {
                File.Copy(source, appdirectory + "\\data.mdf", true);
            }
        }

        #region Read In Exported CSV

        /// <summary>
        /// Reads the .xlsx form of an export: each worksheet is matched by its exact name and
        /// handed its 1-based position, which the per-sheet readers pass to Workbook.Worksheet.
        /// Sheets with other names are skipped but still advance the position.
        /// </summary>
        public bool ReadInWorkbook()
        { /*Method used to read in exported .xlsx*/
            try
            {
                try
                {
                    Workbook = new XLWorkbook(FilePath);
                }
                catch
                {
                    // Opening fails when the file cannot be read; the user is asked to close the
                    // spreadsheet. OK runs the whole method again, and Cancel ends the read with
                    // false.
                    bool selectdialog = true;
                    while (selectdialog)
                    {
                        if (DXMessageBox.Show("Please close the spreadsheet and click OK when finished", "Close", MessageBoxButton.OKCancel, MessageBoxImage.Information) == MessageBoxResult.OK)
                        {
                            selectdialog = false;
                            ReadInWorkbook();
                            return true;
                        }
                        else
                        {
                            selectdialog = false;
                            return false;
                        }
                    }
                }
                // ClosedXML numbers worksheets from 1, so index starts at 1 to match
                // Workbook.Worksheet(index).
                int index = 1;
                foreach (IXLWorksheet sheet in Workbook.Worksheets)
                {
                    if (sheet.Name == "Locations")
                    {
                        ReadInLocations(index);
                    }
                    else if (sheet.Name == "Vehicles")
                    {
                        ReadInVehicles(index);
                    }
                    else if (sheet.Name == "Measurements")
                    {
                        ReadInMeasurements(index);
                    }
                    else if (sheet.Name == "CompleteMeasurements")
                    {
                        ReadInCompleteMeasurements(index);
                    }
                    else if (sheet.Name == "Curve Data")
                    {
                        ReadInCurveData(index);
                    }
                    index++;
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Extraction comes first because every reader opens a file in the extraction folder. All
        /// readers still run if extraction fails, and each CSV reader then returns false because
        /// File.ReadAllLines cannot find its file.
        /// </summary>
        public bool ReadInAllCSV()
        {
            bool ExtractedInfo = ExtractZip();
            bool ReadLocations = ReadInLocationsCSV();
            bool ReadVehicles = ReadInVehiclesCSV();
            bool ReadMeasurements = ReadInMeasurementsCSV();
            bool ReadCompleteMeasurements = ReadInCompleteMeasurementsCSV();
            bool ReadCurveData = ReadInCurveDataCSV();
            bool ReadDatabaseHistory = ReadInDatabaseHistory();
            return ExtractedInfo && ReadVehicles && ReadLocations && ReadMeasurements && ReadCompleteMeasurements && ReadCurveData && ReadDatabaseHistory;
        }

        /// <summary>
        /// Creates the fixed folder if needed and extracts the archive into it; any exception, such
        /// as a missing or unreadable zip, yields false.
        /// </summary>
        public bool ExtractZip()
        {
            if (!Directory.Exists(ZipExtractPath))
            {
                Directory.CreateDirectory(ZipExtractPath);
            }
            try
            {
                ZipFile.ExtractToDirectory(FilePath, ZipExtractPath);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Generic reader used by every ReadIn...CSV method: factory makes one empty holder per
        /// data row, result stores each filled holder, and restart empties the destination list
        /// when a delimiter attempt fails. Returns true with the first delimiter for which every
        /// row is read without an exception. Returns false when all delimiters fail or the file
        /// cannot be read at all, including an empty file whose first line does not exist.
        /// </summary>
        public bool ReadInCSV(
          string csvPath,
          Func<ImportHolder> factory,
          Action<ImportHolder> result,
          System.Action restart)
        {
      try
      {
        // firstlineindex marks the header line: 0 normally, 1 after a Sep= line. Data rows start
        // on the line after it.
        int seplineindex = 0;
        int firstlineindex = 0;
        string[] csvLines = File.ReadAllLines(csvPath);
        string CsvSeparators = SEP_SUPPORT;

        // Spaces are removed before matching, so a first line written as Sep = | still matches.
        string wholeline = string.Join(string.Empty, csvLines[seplineindex].Split(' '));
        Match MatchSep = Regex.Match(wholeline, SEP_PATTERN);
        // Worked example: with Sep=, the comma is taken out of the candidates and put first,
        // giving the trial order , ; . and the header moves to the second line. With Sep=| the
        // candidates become | ; , . since the pipe was not among them.
        if (MatchSep.Success)
        {
          char SpecificDelimiter = MatchSep.Groups[SEP_GROUP].Value.First();
          int FoundSpecificDelimiter = CsvSeparators.IndexOf(SpecificDelimiter);
          if (FoundSpecificDelimiter >= 0)
          {
            CsvSeparators = CsvSeparators.Remove(FoundSpecificDelimiter, 1);
          }
          CsvSeparators = SpecificDelimiter + CsvSeparators;
          firstlineindex = 1;
        }

        // Each delimiter is tried in turn; the header is split again with it, and any exception
        // while filling rows abandons this delimiter.
        foreach (var Separator in CsvSeparators)
        {
          string[] headerraw = csvLines[firstlineindex].Split(Separator);
          try
          {
            foreach (string CsvLine in csvLines.Skip(firstlineindex + 1))
            {
              ImportHolder.IImportHolder csvHolder = factory.Invoke();
              string[] bodyraw = CsvLine.Split(Separator);
              // Header and row may differ in length. For a 3-column header and a 5-field row,
              // fields 0 to 2 get their header names and fields 3 and 4 are added with a null
              // name; a shorter row just stops early.
              int columnMin = Math.Min(headerraw.Length, bodyraw.Length);
              for (int i = 0; i < columnMin; i++)
              {
                csvHolder.Add(i, headerraw[i], bodyraw[i]);
              }
              for (int i = columnMin; i < bodyraw.Length; i++)
              {
                csvHolder.Add(i, null, bodyraw[i]);
              }
              // The factory returned an ImportHolder, so this cast succeeds, and each caller's
              // result callback casts it on to its own holder type.
              result.Invoke(csvHolder as ImportHolder);
            }
            return true;
          }
          catch
          {
            // Holders stored from earlier rows of the failed attempt are cleared, so the next
            // delimiter starts from an empty list.
            restart.Invoke();
          }
        }
        return false;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return false;
            }
        }

        /// <summary>
        /// Finds the last data row by walking column 1 from row 1 to the first empty cell; row 1 is
        /// the header. With a header and three data rows, rows 1 to 4 are filled, the loop stops
        /// with totalrows at 5, and rows 2, 3 and 4 are read. A blank first cell partway down ends
        /// the read there.
        /// </summary>
        public void ReadInLocations(int index)
        { /*Method used to read in exported .xlsx*/
            IXLWorksheet worksheet = Workbook.Worksheet(index);
            bool dataend = false;
            int totalrows = 1;
            while (!dataend)
            {
                if (worksheet.Column(1).Cell(totalrows).IsEmpty())
                {
                    dataend = true;
                }
                else
                {
                    totalrows++;
                }
            }
            for (int i = 2; i < totalrows; i++)
            {
                string id = worksheet.Row(i).Cell(1).RichText.ToString();
                string name = worksheet.Row(i).Cell(2).RichText.ToString();
                string vehicleid = worksheet.Row(i).Cell(3).RichText.ToString();
                string vehicle = worksheet.Row(i).Cell(4).RichText.ToString();
                string door = worksheet.Row(i).Cell(5).RichText.ToString();
                string isviewed = worksheet.Row(i).Cell(6).RichText.ToString();
                string isactive = worksheet.Row(i).Cell(7).RichText.ToString();
                string lowestclosedspeed = worksheet.Row(i).Cell(8).RichText.ToString();
                string lowestclosedenergy = worksheet.Row(i).Cell(9).RichText.ToString();
                string kinetticgapenergy = worksheet.Row(i).Cell(10).RichText.ToString();
                LocationHolder importedlocation = new LocationHolder(id, name, vehicleid, vehicle, door, isviewed, kinetticgapenergy, isactive, lowestclosedspeed, lowestclosedenergy);
                ImportedLocationsHolders.Add(importedlocation);
            }
        }

        /// <summary>
        /// Reads Locations.csv through ReadInCSV, casting each finished holder to LocationHolder
        /// and clearing the list when a delimiter attempt fails.
        /// </summary>
        public bool ReadInLocationsCSV() => ReadInCSV(
          templocations,
          () => new LocationHolder(),
          ih => ImportedLocationsHolders.Add((ih as LocationHolder)),
          ImportedLocationsHolders.Clear);

        /// <summary>
        /// Same row scan as ReadInLocations; columns 1 to 7 are passed in order to the
        /// VehicleHolder constructor.
        /// </summary>
        public void ReadInVehicles(int index)
        { /*Method used to read in exported .xlsx*/
            IXLWorksheet worksheet = Workbook.Worksheet(index);
            bool dataend = false;
            int totalrows = 1;
            while (!dataend)
            {
                if (worksheet.Column(1).Cell(totalrows).IsEmpty())
                {
                    dataend = true;
                }
                else
                {
                    totalrows++;
                }
            }
            for (int i = 2; i < totalrows; i++)
            {
                string id = worksheet.Row(i).Cell(1).RichText.ToString();
                string name = worksheet.Row(i).Cell(2).RichText.ToString();
                string VIN = worksheet.Row(i).Cell(3).RichText.ToString();
                string description = worksheet.Row(i).Cell(4).RichText.ToString();
                string active = worksheet.Row(i).Cell(5).RichText.ToString();
                string age = worksheet.Row(i).Cell(6).RichText.ToString();
                string created = worksheet.Row(i).Cell(7).RichText.ToString();
                VehicleHolder importedvehicle = new VehicleHolder(id, name, VIN, description, active, age, created);
                ImportedVehicleHolders.Add(importedvehicle);
            }
        }

        /// <summary>
        /// Same pattern as ReadInLocationsCSV, applied to Vehicles.csv.
        /// </summary>
        public bool ReadInVehiclesCSV() => ReadInCSV(
          tempvehicles,
          () => new VehicleHolder(),
          ih => ImportedVehicleHolders.Add((ih as VehicleHolder)),
          ImportedVehicleHolders.Clear);

        /// <summary>
        /// Same row scan; reads 18 columns per row, passed in column order to the MeasurementHolder
        /// constructor.
        /// </summary>
        public void ReadInMeasurements(int index)
        { /*Method used to read in exported .xlsx*/
            IXLWorksheet worksheet = Workbook.Worksheet(index);
            bool dataend = false;
            int totalrows = 1;
            while (!dataend)
            {
                if (worksheet.Column(1).Cell(totalrows).IsEmpty())
                {
                    dataend = true;
                }
                else
                {
                    totalrows++;
                }
            }

            for (int i = 2; i < totalrows; i++)
            {
                string id = worksheet.Row(i).Cell(1).RichText.ToString();
                string completeid = worksheet.Row(i).Cell(2).RichText.ToString();
                string locationid = worksheet.Row(i).Cell(3).RichText.ToString();
                string rawvalue = worksheet.Row(i).Cell(4).RichText.ToString();
                string rawaveragevalue = worksheet.Row(i).Cell(5).RichText.ToString();
                string timestamp = worksheet.Row(i).Cell(6).RichText.ToString();
                string eval = worksheet.Row(i).Cell(7).RichText.ToString();
                string type = worksheet.Row(i).Cell(8).RichText.ToString();
                string isclosed = worksheet.Row(i).Cell(9).RichText.ToString();
                string islowestclosed = worksheet.Row(i).Cell(10).RichText.ToString();
                string isassumedclosed = worksheet.Row(i).Cell(11).RichText.ToString();
                string radius = worksheet.Row(i).Cell(12).RichText.ToString();
                string ezdeviceserial = worksheet.Row(i).Cell(13).RichText.ToString();
                string ezdevicetype = worksheet.Row(i).Cell(14).RichText.ToString();
                string rawhighestunclosedvalue = worksheet.Row(i).Cell(15).RichText.ToString();
                string rawlowestclosedvalue = worksheet.Row(i).Cell(16).RichText.ToString();
                string locname = worksheet.Row(i).Cell(17).RichText.ToString();
                string locdoor = worksheet.Row(i).Cell(18).RichText.ToString();
                MeasurementHolder importedmeasurement = new MeasurementHolder(id, completeid, locationid, rawvalue, rawaveragevalue, timestamp, eval, type,
                  isclosed, islowestclosed, isassumedclosed, radius, ezdeviceserial, ezdevicetype, rawhighestunclosedvalue, rawlowestclosedvalue, locname, locdoor);
                ImportedMeasurementsHolders.Add(importedmeasurement);
            }
        }

        /// <summary>
        /// Same pattern as ReadInLocationsCSV, applied to Measurements.csv.
        /// </summary>
        public bool ReadInMeasurementsCSV() => ReadInCSV(
          tempmeasurements,
          () => new MeasurementHolder(),
          ih => ImportedMeasurementsHolders.Add((ih as MeasurementHolder)),
          ImportedMeasurementsHolders.Clear);

        /// <summary>
        /// Same row scan; reads 8 columns per row into a CompleteMeasurementHolder.
        /// </summary>
        public void ReadInCompleteMeasurements(int index)
        { /*Method used to read in exported .xlsx*/
            IXLWorksheet worksheet = Workbook.Worksheet(index);
            bool dataend = false;
            int totalrows = 1;
            while (!dataend)
            {
                if (worksheet.Column(1).Cell(totalrows).IsEmpty())
                {
                    dataend = true;
                }
                else
                {
                    totalrows++;
                }
            }

            for (int i = 2; i < totalrows; i++)
            {
                string id = worksheet.Row(i).Cell(1).RichText.ToString();
                string timestamp = worksheet.Row(i).Cell(2).RichText.ToString();
                string isviewed = worksheet.Row(i).Cell(3).RichText.ToString();
                string iscurveviewed = worksheet.Row(i).Cell(4).RichText.ToString();
                string hascurvedata = worksheet.Row(i).Cell(5).RichText.ToString();
                string vin = worksheet.Row(i).Cell(6).RichText.ToString();
                string description = worksheet.Row(i).Cell(7).RichText.ToString();
                string vehicle = worksheet.Row(i).Cell(8).RichText.ToString();
                CompleteMeasurementHolder importedcompletemeasurement = new CompleteMeasurementHolder(id, timestamp, isviewed, iscurveviewed, hascurvedata, vin, description, vehicle);
                ImportedCompleteMeasurementsHolders.Add(importedcompletemeasurement);
            }
        }

        /// <summary>
        /// Same pattern as ReadInLocationsCSV, applied to CompleteMeasurements.csv.
        /// </summary>
        public bool ReadInCompleteMeasurementsCSV() => ReadInCSV(
          tempcompletemeasurements,
          () => new CompleteMeasurementHolder(),
          ih => ImportedCompleteMeasurementsHolders.Add((ih as CompleteMeasurementHolder)),
          ImportedCompleteMeasurementsHolders.Clear);

        /// <summary>
        /// Same row scan; reads 6 columns per row into a CurveDataHolder.
        /// </summary>
        public void ReadInCurveData(int index)
        { /*Method used to read in exported .xlsx*/
            IXLWorksheet worksheet = Workbook.Worksheet(index);
            bool dataend = false;
            int totalrows = 1;
            while (!dataend)
            {
                if (worksheet.Column(1).Cell(totalrows).IsEmpty())
                {
                    dataend = true;
                }
                else
                {
                    totalrows++;
                }
            }

            for (int i = 2; i < totalrows; i++)
            {
                string id = worksheet.Row(i).Cell(1).RichText.ToString();
                string completeid = worksheet.Row(i).Cell(2).RichText.ToString();
                string rawvalue = worksheet.Row(i).Cell(3).RichText.ToString();
                string type = worksheet.Row(i).Cell(4).RichText.ToString();
                string devicename = worksheet.Row(i).Cell(5).RichText.ToString();
                string time = worksheet.Row(i).Cell(6).RichText.ToString();
                CurveDataHolder importedcurvedata = new CurveDataHolder(id, completeid, rawvalue, type, devicename, time);
                ImportedCurveDataHolders.Add(importedcurvedata);
            }
        }

        /// <summary>
        /// Same pattern as ReadInLocationsCSV, applied to CurveData.csv.
        /// </summary>
        public bool ReadInCurveDataCSV() => ReadInCSV(
          tempcurvedata,
          () => new CurveDataHolder(),
          ih => ImportedCurveDataHolders.Add((ih as CurveDataHolder)),
          ImportedCurveDataHolders.Clear);

        /// <summary>
        /// Works out which migrations the archive's data still needs by comparing its recorded
        /// migration IDs with the app's. Returns false only when the two histories disagree.
        /// </summary>
        private bool ReadInDatabaseHistory()
        {
            List<string> AppMigrationIds = MigrationUtilities.GetMigrationIds().OrderBy(id => id).ToList();
            List<string> ArchiveMigrationIds;
            try
            {
                // Archive IDs are stored one per line and each passes through
                // UnscrambleMigrationId before sorting, so both lists are compared in the same
                // form and order.
                ArchiveMigrationIds = File
                    .ReadAllLines(tempdatabasehistory)
                    .Select(id => MigrationUtilities.UnscrambleMigrationId(id))
                    .OrderBy(id => id)
                    .ToList();

                // The archive history must be a prefix of the app's sorted history, matching
                // position by position. For app IDs A, B, C, D and archive IDs A, B the check
                // passes; archive IDs A, C fail at position 1 and the import is refused.
                for (int i = 0; i < ArchiveMigrationIds.Count; i++)
                {
                    if (ArchiveMigrationIds[i] != AppMigrationIds[i])
                    {
                        Console.WriteLine("ReadInDatabaseHistory(): Anomalous archive history => " + ArchiveMigrationIds[i]);
                        return false;
                    }
                }
                // Because the archive list matched the start of the app list, skipping its count
                // leaves exactly the newer IDs, C and D in the example above.
                PendingMigrationIds.AddRange(AppMigrationIds.Skip(ArchiveMigrationIds.Count));
                return true;
            }
            catch (FileNotFoundException archiveIsUnversioned)
            {
                // An archive without a history file gets every app migration applied to its data.
                PendingMigrationIds.AddRange(AppMigrationIds);
                return true;
            }
            catch (ArgumentOutOfRangeException archiveIsUpToDate)
            {
                return true;
            }
        }
        #endregion

        #region ParseCSVToUsableClasses
        /// <summary>
        /// Order matters: vehicles come before locations and locations before measurements, because
        /// each lookup searches the list built earlier. Complete measurements come before curve
        /// data so curve points can be attached. The first exception stops the remaining steps and
        /// returns false, leaving later lists partly or wholly empty.
        /// </summary>
        private bool ParseDataToUsableClasses()
        {
            try
            {//most of this is in improper format, it will take declarations from the holder class type and assign them to the normal types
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
        /// Copies each vehicle holder's converted values onto a new Vehicle, keeping the archive's
        /// Id.
        /// </summary>
        private void CreateVehicles()
        {
            foreach (VehicleHolder vh in ImportedVehicleHolders)
            {
                Vehicle importedvehicle = new Vehicle(vh.Name, vh.Vin, vh.Description);
                importedvehicle.Id = vh.ID;
                importedvehicle.IsActive = vh.IsActive;
                importedvehicle.Age = vh.Age;
                importedvehicle.DateCreated = vh.DateCreated;
                ImportedVehicle.Add(importedvehicle);
            }
        }

        /// <summary>
        /// A location is kept only if an imported vehicle has the same ID. Others are dropped
        /// without notice, and any measurements pointing at them get a null Location in
        /// CreateMeasurements.
        /// </summary>
        private void CreateLocations()
        {
            foreach (LocationHolder lh in ImportedLocationsHolders)
            {
                Vehicle correspondingvehicle = ImportedVehicle.Where(x => x.Id == lh.VehicleID).FirstOrDefault();
                if (!(correspondingvehicle is null))
                {
                    Location importedlocation = new Location(lh.Name, correspondingvehicle, lh.Door);
                    importedlocation.Id = lh.ID;
                    importedlocation.IsViewed = lh.IsViewed;
                    importedlocation.IsActive = lh.IsActive;
                    importedlocation.LowestClosedSpeed = lh.LowestClosedSpeed;
                    importedlocation.LowestClosedEnergy = lh.LowestClosedEnergy;
                    importedlocation.KineticGapEnergy = lh.KineticGapEnergy;
                    ImportedLocations.Add(importedlocation);
                }
            }
        }

        /// <summary>
        /// Copies holder values onto a new CompleteMeasurement with the archive's Id; its
        /// Measurements collection is not linked here.
        /// </summary>
        private void CreateCM()
        {
            foreach (CompleteMeasurementHolder cmh in ImportedCompleteMeasurementsHolders)
            {
                CompleteMeasurement importedCM = new CompleteMeasurement();// no actual assignment in the creation of the object
                importedCM.Id = cmh.ID;
                importedCM.HasCurveData = cmh.HasCurveData;
                importedCM.ShowCurve = cmh.ShowCurve;
                importedCM.Vin = cmh.Vin;
                importedCM.Description = cmh.Description;
                importedCM.Location = cmh.Location;
                importedCM.Vehicle = cmh.Vehicle;
                importedCM.TimeStamp = cmh.Timestamp;
                ImportedCompleteMeasurements.Add(importedCM);
            }
        }

        /// <summary>
        /// Builds the curve entries, then attaches each to the complete measurement with the
        /// matching ID. Entries without a match stay in ImportedCurveData but are attached to
        /// nothing.
        /// </summary>
        private void CreateCurveData()
        {
            foreach (CurveDataHolder cdh in ImportedCurveDataHolders)
            {
                CurveData importedCD = new CurveData();
                importedCD.Id = cdh.ID;
                importedCD.CompleteMeasurementId = cdh.CompleteMeasurementID;
                importedCD.RawValue = cdh.RawValue;
                importedCD.Time = cdh.Time;
                importedCD.DeviceName = cdh.DeviceName;
                importedCD.Type = cdh.Type;
                ImportedCurveData.Add(importedCD);
            }
            foreach (CurveData cd in ImportedCurveData)
            {
                CompleteMeasurement associatedCM = ImportedCompleteMeasurements.Where(x => x.Id == cd.CompleteMeasurementId).FirstOrDefault();
                if (!(associatedCM is null))
                {
                    associatedCM.CurveData.Add(cd);
                }
            }
        }

        /// <summary>
        /// Every measurement holder yields a Measurement, whose Location is the kept location with
        /// the same ID, or null if none was kept.
        /// </summary>
        private void CreateMeasurements()
        {
            foreach (MeasurementHolder mh in ImportedMeasurementsHolders)
            {
                Location location = ImportedLocations.Where(x => x.Id == mh.LocationId).FirstOrDefault();
                Measurement importedmeasurement = new Measurement();
                importedmeasurement.Id = mh.ID;
                importedmeasurement.CompleteMeasurementId = mh.CompleteMeasurementID;
                importedmeasurement.TimeStamp = mh.Timestamp;
                importedmeasurement.RawValue = mh.RawValue;
                importedmeasurement.RawAverageValue = mh.RawAverageValue;
                importedmeasurement.Eval = mh.Eval;
                importedmeasurement.Type = mh.Type;
                importedmeasurement.IsClosed = mh.IsClosed;
                importedmeasurement.IsLowestClosed = mh.IsLowestClosed;
                importedmeasurement.IsAssumedClosed = mh.IsAssumedClosed;
                importedmeasurement.EZDevice_Serial = mh.EZDevice_Serial;
                importedmeasurement.EZDevice_Type = mh.EZDevice_Type;
                importedmeasurement.RawHighestUnclosedValue = mh.RawHighestUnclosedValue;
                importedmeasurement.RawLowestClosedValue = mh.RawLowestClosedValue;
                importedmeasurement.Location = location;
                importedmeasurement.Radius = mh.Radius;
                ImportedMeasurements.Add(importedmeasurement);
            }
        }

        /// <summary>
        /// Applies the pending migrations to the raw holders. Announces the step only when there is
        /// something to migrate, and logs any exception and returns false.
        /// </summary>
        private bool MigrateImportedData()
        {
            if (PendingMigrationIds.Any())
                OnImportProgressChanged(this, new ImportChangedEvent("Migrating Import to Latest Format"));
            try
            {
                // IDs are applied in sorted order. Only migrations implementing
                // IMigrateImportHolders touch import data, and the others are passed over here.
                foreach (string migrationid in PendingMigrationIds.OrderBy(id => id))
                {
                    if (MigrationUtilities.GetMigrationFor(migrationid) is IMigrateImportHolders stronglytypedmigration)
                    {
                        // The concatenation is lazy, so Up sees the holder lists as they are when
                        // it enumerates them, as one sequence across all five tables.
                        var allImportedHolders = ImportedLocationsHolders.Cast<ImportHolder>()
                            .Concat(ImportedVehicleHolders)
                            .Concat(ImportedMeasurementsHolders)
                            .Concat(ImportedCompleteMeasurementsHolders)
                            .Concat(ImportedCurveDataHolders);
                        stronglytypedmigration.Up(allImportedHolders);
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return false;
            }
            finally
            {
                // The consent flag is reset whether the migrations succeeded or threw, so it is
                // false after every import attempt.
                MigrationFlags.GotUpdateConsent = false;
            }
        }
        #endregion

        /// <summary>
        /// Asks every holder, across all five lists, to turn its raw imported strings into typed
        /// fields. Must run after migrations and before ParseDataToUsableClasses reads those
        /// fields.
        /// </summary>
        private bool FinalizeImportHolders()
        {
            var allImportedHolders = ImportedLocationsHolders
                .Cast<ImportHolder>()
                .Concat(ImportedVehicleHolders)
                .Concat(ImportedMeasurementsHolders)
                .Concat(ImportedCompleteMeasurementsHolders)
                .Concat(ImportedCurveDataHolders);
            try
            {//most of this is in improper format, it will take declarations from the holder class type and assign them to the normal types
                foreach (ImportHolder.IImportHolder ih in allImportedHolders)
                {
                    ih.AssignImportedDataToFields();
                }
                return true;
            }
            catch (NotImplementedException toImplement)
            {
                throw toImplement;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return false;
            }
        }

        #region Methods Dependent upon Finished Lists
        /// <summary>
        /// Deletes the six known extraction files if present; with directory true it also removes
        /// the folder. Directory.Delete without the recursive flag throws when the folder still
        /// holds anything, such as an extra entry from the archive, and the method then returns
        /// false.
        /// </summary>
        public bool DeleteExistingFiles(bool directory)
        {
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
                if (File.Exists(tempdatabasehistory))
                {
                    File.Delete(tempdatabasehistory);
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

        /// <summary>
        /// Stages run in dependency order: vehicles, then locations that link to stored vehicles,
        /// then complete measurements, then measurements that link to stored locations. Each stage
        /// catches its own exceptions and returns false, so a failed stage does not stop later
        /// ones; the result is true only if all five return true.
        /// </summary>
        public bool SaveImportedToDatabase()
        {
            try
            {
                bool addvehicle = AddVehiclesToDatabase();
                if (mainViewModel.CancelImport)
                {
                    Thread.Sleep(Timeout.Infinite);
                }
                bool addlocation = AddLocationsToDatabase();
                if (mainViewModel.CancelImport)
                {
                    Thread.Sleep(Timeout.Infinite);
                }
                bool addcompletemeasurement = AddCompleteMeasurementsToDatabase();//checks for existing entries
                if (mainViewModel.CancelImport)
                {
                    Thread.Sleep(Timeout.Infinite);
                }
                bool addmeasurements = AddMeasurementsToDatabase();  //checks for existing entries
                if (mainViewModel.CancelImport)
                {
                    Thread.Sleep(Timeout.Infinite);
                }
                bool addcurvedata = AddCurveDataToDatabase();//checks for existing entries
                if (mainViewModel.CancelImport)
                {
                    Thread.Sleep(Timeout.Infinite);
                }
                return addvehicle && addlocation && addcompletemeasurement && addmeasurements && addcurvedata;
            }
            catch (Exception)
            {
                IsSaving = false;
                return false;
            }
        }

        public bool AddVehiclesToDatabase()
        {
            try
            {
                // Duplicates by Id are reduced to their first occurrence; IDs 1, 2, 1 keep the
                // vehicles at positions 0 and 1.
                List<Vehicle> filteredvehicles = ImportedVehicle
              .GroupBy(x => x.Id)
              .Select(x => x.First())
              .ToList();
                // Each stage opens its own context on data.mdf under Settings.AppFullPath and
                // disposes it after its final save.
                AuditDataContext am = new AuditDataContext(Path.Combine(Settings.AppFullPath, "data.mdf"));
                int count = 0;
                int total = filteredvehicles.Count();
                IsSaving = true;
                        foreach (Vehicle imported in filteredvehicles)
                        {
                            // On cancel the loop stops, but the vehicles already added are still
                            // saved below.
                            if (mainViewModel.CancelImport)
                            {
                                break;
                            }
                            if (mainViewModel.CancelImport)
                            {
                                break;
                            }
                            count++;
              OnImportProgressChanged(this, new ImportChangedEvent("Saving Vehicle " + count.ToString() + " out of " + total.ToString()));
                            bool exists = false;
                            // Existence is checked by scanning am.Vehicles for the same Id;
                            // vehicles already stored are left as they are, not updated.
                            foreach (Vehicle inthere in am.Vehicles)
                            {
                                if (imported.Id == inthere.Id)
                                {
                                    exists = true;
                                    break;
                                }
                                else
                                {
                                    exists = false;
                                }
                            }
                            if (!exists)
                            {
                                am.Vehicles.Add(imported);
                            }
                        }
                OnImportProgressChanged(this, new ImportChangedEvent(string.Format("Writing {0} Vehicle(s) to Database", total)));
                am.SaveChanges();
                am.Dispose();
                filteredvehicles = null;
                GC.Collect();
                IsSaving = false;
                return true;
            }
            catch (Exception)
            {
                IsSaving = false;
                return false;
            }
        }

        public bool AddLocationsToDatabase()
        {
            try
            {
                IsSaving = true;
                // Same Id de-duplication and per-item progress as AddVehiclesToDatabase, run in
                // its own context.
                AuditDataContext am = new AuditDataContext(Path.Combine(Settings.AppFullPath, "data.mdf"));
                List<Location> filteredlocations = ImportedLocations
                .GroupBy(x => x.Id)
                .Select(x => x.First())
              .ToList();
                int count = 0;
                int total = filteredlocations.Count();

                foreach (Location imported in filteredlocations)
                {
                    if (mainViewModel.CancelImport)
                    {
                        break;
                    }
                    // The location's own Measurements change handler is detached before the
                    // location is added to the context.
                    imported.Measurements.CollectionChanged -= imported.Measurements_CollectionChanged;
                    count++;
                    OnImportProgressChanged(this, new ImportChangedEvent("Saving Location " + count.ToString() + " out of " + total.ToString()));
                    bool exists = false;
                    foreach (Location inthere in am.Locations)
                    {
                        inthere.Measurements.CollectionChanged -= imported.Measurements_CollectionChanged;
                        if (inthere.Id == imported.Id)
                        {
                            exists = true;
                            break;
                        }
                        else
                        {
                            exists = false;
                        }
                    }
                    if (!exists)
                    {

                        //find the proper vehicle id instance and assign that instance as .Vehicle
                        foreach (Vehicle veh in am.Vehicles)
                        {
                            if (veh.Id == imported.Vehicle.Id)
                            {
                                imported.Vehicle = veh;
                            }
                        }
                        am.Locations.Add(imported);
                    }
                }

                OnImportProgressChanged(this, new ImportChangedEvent(string.Format("Writing {0} Location(s) to Database", total)));
                am.SaveChanges();
                am.Dispose();
                filteredlocations = null;
                GC.Collect();
                IsSaving = false;
                return true;
            }
            catch (Exception)
            {
                IsSaving = false;
                return false;
            }
        }

        public bool AddCompleteMeasurementsToDatabase()
        {
            try
            {
                // With nothing to import, the method returns before opening a context and leaves
                // IsSaving unchanged.
                if (ImportedCompleteMeasurements == null || ImportedCompleteMeasurements.Count == 0)
                {//no data for CompleteMeasurements
                    return true;
                }
                IsSaving = true;
                OnImportProgressChanged(this, new ImportChangedEvent("Initializing Complete Measurements "));
                List<CompleteMeasurement> filteredcmlist = ImportedCompleteMeasurements
                    .GroupBy(x => x.Id)
                    .Select(x => x.First())
                    .ToList();
                AuditDataContext am = new AuditDataContext(Path.Combine(Settings.AppFullPath, "data.mdf"));
                // Existing complete measurements, measurements and curve data are loaded into
                // memory once, so each imported item is checked against these lists rather than
                // the store.
                List<CompleteMeasurement> existingcms = new List<CompleteMeasurement>(am.CompleteMeasurements);
                List<Measurement> existingmeasurements = new List<Measurement>(am.Measurements);
                List<CurveData> existingcds = new List<CurveData>(am.CurveData);
                int count = 0;
                int total = filteredcmlist.Count();
                // Detaches each stored complete measurement's handler from its own Measurements
                // collection before new records are added.
                existingcms.ForEach(compmeas => compmeas.Measurements.CollectionChanged -= compmeas.Measurements_CollectionChanged);
                    foreach (CompleteMeasurement compmeas in filteredcmlist)
                    {
                        if (mainViewModel.CancelImport)
                        {
                            break;
                        }
                    // Only complete measurements whose Id is not already stored are added; the
                    // rest are skipped but still counted.
                    if (!existingcms.Any(e => e.Id == compmeas.Id))
                        {
                            //point to exising records within db instead of resaving data
                            var exmeas = existingmeasurements.Any(m => m.CompleteMeasurementId == compmeas.Id) ? existingmeasurements.Where(m => m.CompleteMeasurementId == compmeas.Id) : null;
                            if (exmeas != null) compmeas.Measurements = new ObservableCollection<Measurement>(exmeas);
                            var excds = existingcds.Any(cd => cd.CompleteMeasurementId == compmeas.Id) ? existingcds.Where(cd => cd.CompleteMeasurementId == compmeas.Id) : null;
                            if (excds != null) compmeas.CurveData = new ObservableCollection<CurveData>(excds);
                            am.CompleteMeasurements.Add(compmeas);
                        }
                        count++;
                        // Changes are written every 100 processed items, counting skipped ones
                        // too. With 250 items, saves happen at counts 100 and 200, and the last 50
                        // are written by the final SaveChanges.
                        if (count % 100 == 0) am.SaveChanges();
                        OnImportProgressChanged(this, new ImportChangedEvent("Saving CompleteMeasurement " + count.ToString() + " out of " + total.ToString()));
                    }

                OnImportProgressChanged(this, new ImportChangedEvent(string.Format("Writing {0} CompleteMeasurement(s) to Database", total)));
                am.SaveChanges();
                am.Dispose();
                filteredcmlist = null;
                existingcms = null;
                GC.Collect();
                IsSaving = false;
                return true;
            }
            catch (Exception)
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
                // Same Id de-duplication as the earlier stages: the first measurement with each Id
                // is kept.
                List<Measurement> filteredlist = ImportedMeasurements.GroupBy(x => x.Id).Select(x => x.First()).ToList();
                AuditDataContext am = new AuditDataContext(Path.Combine(Settings.AppFullPath, "data.mdf"));

                List<Location> existingLocations = new List<Location>();
                existingLocations.AddRange(am.Locations);
                List<Measurement> existingmeasurements = new List<Measurement>(am.Measurements);

                int count = 0;
                int total = filteredlist.Count();

                
                // Detaches each stored location's own Measurements handler before measurements are
                // added that may point at those locations.
                existingLocations.ForEach(l => l.Measurements.CollectionChanged -= l.Measurements_CollectionChanged);
                        foreach (Measurement meas in filteredlist)
                {//iterate through pre filtered list
                            if (mainViewModel.CancelImport)
                            {
                                break;
                            }
                    if (!existingmeasurements.Any(e => e.Id == meas.Id))
                    {//check for existing measurement instances with the same id
                        // A new measurement is pointed at the stored location with the same Id
                        // when one exists; otherwise its Location stays as parsed, which may be
                        // null.
                        var loc = (meas.Location != null && existingLocations.Any(l => l.Id == meas.Location.Id)) ? existingLocations.First(l => l.Id == meas.Location.Id) : null;
                        if (loc != null) meas.Location = loc; //we have our reference
                        am.Measurements.Add(meas);
                    }
                    count++;
                            OnImportProgressChanged(this, new ImportChangedEvent("Saving Measurement " + count.ToString() + " out of " + total.ToString()));
                    // Batches of 1000 processed measurements are saved as the loop runs. For 2234
                    // items, saves happen at 1000 and 2000, and the last 234 are written by the
                    // final SaveChanges.
                    if (count % 1000 == 0)
                    {
                        am.SaveChanges();
                    }
                        }

                OnImportProgressChanged(this, new ImportChangedEvent(string.Format("Writing {0} Measurement(s) to Database", total)));
                am.SaveChanges();
                am.Dispose();
                filteredlist = null;
                GC.Collect();
                IsSaving = false;
                return true;
            }
            catch (Exception)
            {
                IsSaving = false;
                return false;
            }
        }

        public bool AddCurveDataToDatabase()
        {
            try
            {
                return true;
            }
            catch (Exception)
            {
                IsSaving = false;
                return false;
            }
        }

        #endregion

        /// <summary>
        /// Raised through OnImportProgressChanged at each stage and for every item saved. Handlers
        /// run synchronously on the importing thread, so a slow handler slows the import.
        /// </summary>
        public event EventHandler<ImportChangedEvent> ProgressChanged;

        /// <summary>
        /// Triggers the ImportChanged event when the progress of a file import is changed
        /// </summary>
        /// <param name="sender">Reference of import class</param>
        /// <param name="e">Event arguments providing information about file progress</param>
        public void OnImportProgressChanged(object sender, ImportChangedEvent e)
        {
            ProgressChanged?.Invoke(sender, e);
        }

    }

}
