/*
 * Imports an archive into the application database. The zip is extracted to a temporary folder,
 * each CSV is parsed into holder objects, and pending migrations rewrite those holders. The
 * holders then assign their values to fields and are turned into Vehicle, Location,
 * CompleteMeasurement, CurveData and Measurement entities, which are saved one kind at a time
 * through separate Entity Framework contexts. StartImport drives the sequence; the holder and
 * entity lists are shared state that one stage fills and the next consumes. A ClosedXML reader can
 * fill the same holder lists from named worksheets, and progress goes out through the
 * ProgressChanged event while the view model's cancel flag is polled during saving.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Entity;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Resources;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using Audit.Data.Entities;
using Audit.Data.Events;
using Audit.Data.ImportHolders;
using Audit.Data.ImportHolders.Abstract;
using Audit.Migrations;
using Audit.Migrations.Interfaces;
using Audit.Data.Models;
using Audit.Data.ViewModels;
using ClosedXML.Excel;
using DevExpress.Garsator.Core;
using CalvoMex.Data;
using CalvoMex.EZAnything.Data.Models;

namespace Audit.Data
{
    public class ArchiveImportManager
    {
        /// <summary>
        /// Set by StartImport. Its CancelImport flag is read between and inside the save steps, so
        /// the save methods need StartImport to have run first.
        /// </summary>
        private MainViewModel mainViewModel;

        public ArchiveImportManager()
        {

        }

        /// <summary>
        /// Path of the archive, or of the workbook for ReadInWorkbook. StartImport sets it before
        /// extraction.
        /// </summary>
        private string FilePath = "";

        /// <summary>
        /// Filled only by ReadInWorkbook; the worksheet readers look sheets up in it by position.
        /// </summary>
        private XLWorkbook Workbook;
        /// <summary>
        /// Temporary folder the archive is extracted into. The file fields below name the entries
        /// expected inside it, and DeleteExistingFiles removes exactly these six.
        /// </summary>
        private string ZipExtractPath = @"C:\Users\Public\Documents\CalvoMex\Audit\tempextract\";
        private string tempvehicles = @"C:\Users\Public\Documents\CalvoMex\Audit\tempextract\Vehicles.csv";
        private string templocations = @"C:\Users\Public\Documents\CalvoMex\Audit\tempextract\Locations.csv";
        private string tempmeasurements = @"C:\Users\Public\Documents\CalvoMex\Audit\tempextract\Measurements.csv";
        private string tempcompletemeasurements = @"C:\Users\Public\Documents\CalvoMex\Audit\tempextract\CompleteMeasurements.csv";
        private string tempcurvedata = @"C:\Users\Public\Documents\CalvoMex\Audit\tempextract\CurveData.csv";
        /// <summary>
        /// Migration ids recorded with the archive, read by ReadInDatabaseHistory. If this file is
        /// absent, every known migration becomes pending.
        /// </summary>
        private string tempdatabasehistory = @"C:\Users\Public\Documents\CalvoMex\Audit\tempextract\DatabaseHistory.txt";
        /// <summary>
        /// Result of the most recent StartImport. It is true only when reading, migrating,
        /// finalizing, parsing and every save step all reported success.
        /// </summary>
        public bool SuccessfullImport = false;

        /// <summary>
        /// Each kind has two lists. The holder list is filled while reading and rewritten by
        /// migrations; the entity list is built from it by ParseDataToUsableClasses and is what
        /// gets saved.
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
        /// Migration ids the application knows but the archive history does not;
        /// MigrateImportedData applies them in sorted order.
        /// </summary>
        private List<string> PendingMigrationIds = new List<string>();

        public ArchiveImportManager(string filepath, MainViewModel main)
        {
            throw new NotImplementedException("See StartImport() for proper implementation.");
        }

        /// <summary>
        /// Runs the full import. Reading, migration, finalizing and parsing each run even when an
        /// earlier one failed, because their results are only combined afterwards. Saving happens
        /// only when all four succeeded, and the temporary files and folder are removed at the end
        /// of both branches.
        /// </summary>
        public void StartImport(string filepath, MainViewModel main)
        {
            // The backup comes first, so the database copy reflects the state before anything from
            // this archive is written.
            BackupDatabase();
            FilePath = filepath;
            mainViewModel = main;
            // ZipFile.ExtractToDirectory throws on a file that already exists, so leftovers from
            // an earlier run are deleted first. Passing false keeps the folder itself.
            DeleteExistingFiles(false);
            bool readInSuccess = ReadInAllCSV();
            OnImportProgressChanged(this, new ImportChangedEvent("Finished Reading In Zip File"));
            // Migrations run before FinalizeImportHolders, so they act on holders as filled by
            // Add, before AssignImportedDataToFields is called on them.
            bool migrationsSuccessful = MigrateImportedData();
            bool finalizeHodlersSuccess = FinalizeImportHolders();
            bool ParseSuccess = ParseDataToUsableClasses();
            if (ParseSuccess && migrationsSuccessful && finalizeHodlersSuccess && readInSuccess)
            {
                OnImportProgressChanged(this, new ImportChangedEvent("Beginning To Save To DataBase"));
                SuccessfullImport = SaveImportedToDatabase();
            }
            else
            {
                SuccessfullImport = false;
            }

            // Passing true also removes the extraction folder, which works only when nothing but
            // the six known files was extracted.
            DeleteExistingFiles(true);
        }

        /// <summary>
        /// Keeps a single backup: the copy overwrites any earlier one in DBArchive. A missing
        /// database file just leaves the folder created and empty. Copy errors are not caught here
        /// and end StartImport before any import work.
        /// </summary>
        public void BackupDatabase()
        {
            string DBArchive = Path.Combine(Settings.AppFullPath, "DBArchive");
            string datamdf = @"C:\Users\Public\Documents\CalvoMex\Audit\data.mdf";
            if (!Directory.Exists(DBArchive))
            {
                Directory.CreateDirectory(DBArchive);
            }

            if (File.Exists(datamdf))
            {
                File.Copy(datamdf, DBArchive + @"\data.mdf", true);
            }
        }

        /// <summary>
        /// Fills the holder lists from an Excel workbook instead of the zip. Worksheets are matched
        /// by exact name, and each matching sheet's 1-based position is passed to its reader, which
        /// looks the sheet up again by that position. Sheets with other names are skipped but still
        /// advance the index. Any exception while reading a sheet returns false, and rows added
        /// before it stay in the lists.
        /// </summary>
        public bool ReadInWorkbook()
        {
            try
            {
                try
                {
                    // Opening throws while another program holds the file, which is why the user
                    // is asked to close it.
                    Workbook = new XLWorkbook(FilePath);
                }
                catch
                {
                    bool WhileLoop = true;
                    while (WhileLoop)
                    {
                        // OK retries the whole read by calling this method again; Cancel gives up
                        // and returns false.
                        if (DXMessageBox.Show("Please close the spreadsheet and click OK when finished", "Close", MessageBoxButton.OKCancel, MessageBoxImage.Asterisk) == MessageBoxResult.OK)
                        {
                            WhileLoop = false;
                            ReadInWorkbook();
                            return true;
                        }
                        else
                        {
                            WhileLoop = false;
                            return false;
                        }

                    }

                }



                // Starts at 1 because ClosedXML numbers worksheets from 1.
                int index = 1;
                foreach (IXLWorksheet worksheet in Workbook.Worksheets)
                {
                    if (worksheet.Name == "Locations")
                    {
                        ReadInLocations(index);
                    }
                    else if (worksheet.Name == "Vehicles")
                    {
                        ReadInVehicles(index);
                    }
                    else if (worksheet.Name == "Measurements")
                    {
                        ReadInMeasurements(index);
                    }
                    else if (worksheet.Name == "CompleteMeasurements")
                    {
                        ReadInCompleteMeasurements(index);
                    }
                    else if (worksheet.Name == "Curve Data")
                    {
                        // The sheet name has a space here, unlike the CurveData.csv entry in the
                        // zip.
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
        /// Every reader runs even after extraction or an earlier reader fails, because each result
        /// is stored before they are combined. A missing CSV makes its reader return false and the
        /// whole read fail. A missing history file does not.
        /// </summary>
        public bool ReadInAllCSV()
        {
            bool ZipExtracted = ExtractZip();


            bool LocationSucess = ReadInLocationsCSV();


            bool VehicleSucess = ReadInVehiclesCSV();


            bool MeasurementSucess = ReadInMeasurementsCSV();

            bool CompleteMeasurementSucess = ReadInCompleteMeasurementsCSV();

            bool CurveDataSucess = ReadInCurveDataCSV();

            bool DatabaseHistorySucess = ReadInDatabaseHistory();

            if (ZipExtracted && LocationSucess && VehicleSucess && MeasurementSucess && CompleteMeasurementSucess && CurveDataSucess && DatabaseHistorySucess)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Creates the folder if needed and extracts every entry into it. Any error, such as an
        /// unreadable archive or an entry whose file already exists, returns false instead of
        /// throwing.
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
        /// Candidate delimiters, tried in this order when the file does not declare one.
        /// </summary>
        private const string SEP_SUPPORT = ";,.";
        private const string SEP_GROUP = "delimiter";
        /// <summary>
        /// Matches a first line such as Sep=; once spaces are stripped, and captures the one
        /// delimiter character in the group named by SEP_GROUP. The match is case-sensitive, so
        /// only a capital S is recognised.
        /// </summary>
        private const string SEP_PATTERN = @"^Sep=(?<delimiter>.)$";

        /// <summary>
        /// Parses one CSV file into holders. factory makes an empty holder for each data line,
        /// result stores it, and restart clears what was stored so far. The candidate delimiters
        /// are tried in turn: if adding a value or storing a holder throws, the stored holders are
        /// cleared and the next delimiter starts again from the first line. The first delimiter
        /// that gets through every line returns true; if none does, or the file cannot be read, the
        /// result is false.
        /// </summary>
        public bool ReadInCSV(string csvPath, Func<ImportHolder> factory, Action<ImportHolder> result, Action restart)
        {
            try
            {
                int headerRow = 0;
                int setIndex = 0;
                // An empty file throws when the first line is indexed below, and the outer catch
                // turns that into false.
                string[] csvFile = File.ReadAllLines(csvPath);
                string separators = SEP_SUPPORT;
                // Spaces are removed only for the Sep= test, so a line like "Sep = ;" still
                // matches. The header row itself is later split unchanged.
                string sepPrefix = string.Join(string.Empty, csvFile[headerRow].Split(' '));
                Match matchSep = Regex.Match(sepPrefix, SEP_PATTERN);

                if (matchSep.Success)
                {
                    // Example: Sep=| makes the candidates |;,. and Sep=, makes them ,;. because a
                    // supported delimiter is moved to the front rather than listed twice. The
                    // header then moves to the second line.
                    char setSep = matchSep.Groups[SEP_GROUP].Value.First();
                    int indexRep = separators.IndexOf(setSep);
                    if (indexRep >= 0)
                    {
                        separators = separators.Remove(indexRep, 1);
                    }

                    separators = setSep + separators;
                    headerRow = 1;
                }

                foreach (char sep in separators)
                {
                    // Header names are split with the same delimiter as the data, and each data
                    // value is paired with its header by position.
                    string[] headers = csvFile[headerRow].Split(sep);

                    try
                    {
                        // Every line after the header is treated as data, including a blank one,
                        // which splits into a single empty value.
                        foreach (string line in csvFile.Skip(headerRow + 1))
                        {
                            ImportHolder.IImportHolder holder = factory();
                            string[] values = line.Split(sep);

                            int i = 0;
                            // Example: with 3 headers and a line of 5 values, columns 0 to 2 get
                            // their header names and columns 3 and 4 are added with a null header.
                            // A line of only 2 values adds just columns 0 and 1.
                            for (int stop = Math.Min(headers.Length, values.Length); i < stop; ++i)
                                holder.Add(i, headers[i], values[i]);
                            for (; i < values.Length; ++i)
                                holder.Add(i, null, values[i]);

                            result((ImportHolder)holder);
                        }

                        return true;
                    }
                    catch
                    {
                        // Clearing is needed because holders from the failed attempt were already
                        // passed to result.
                        restart();
                    }
                }

                return false;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return false;
            }
        }
        /// <summary>
        /// Scans column A from row 1 to its first empty cell, then reads rows 2 up to that row as
        /// data, treating row 1 as the header. Example: values in A1 to A4 with A5 empty give rows
        /// 2, 3 and 4. An empty A1 reads nothing, and any blank cell in column A ends the sheet
        /// even if rows follow. Column 10 is passed to the holder as the seventh argument, ahead of
        /// columns 7 to 9.
        /// </summary>
        public void ReadInLocations(int index)
        {
            IXLWorksheet worksheet = Workbook.Worksheet(index);
            bool Notdone = false;
            int row = 1;
            while (Notdone == false)
            {
                if (worksheet.Column(1).Cell(row).IsEmpty())
                {
                    Notdone = true;
                }
                else
                {
                    row++;
                }
            }
            int EndLoop = row;
            for (int i = 2; i < EndLoop; i++)
            {
                var id = worksheet.Row(i).Cell(1).RichText.ToString();
                var vehicleID = worksheet.Row(i).Cell(2).RichText.ToString();
                var state = worksheet.Row(i).Cell(3).RichText.ToString();
                var locationname = worksheet.Row(i).Cell(4).RichText.ToString();
                var door = worksheet.Row(i).Cell(5).RichText.ToString();
                var isactive = worksheet.Row(i).Cell(6).RichText.ToString();
                var isviwed = worksheet.Row(i).Cell(7).RichText.ToString();
                var lowestClosedSpeed = worksheet.Row(i).Cell(8).RichText.ToString();
                var lowestClosedEnergy = worksheet.Row(i).Cell(9).RichText.ToString();
                var kineticGapEnergy = worksheet.Row(i).Cell(10).RichText.ToString();
                var newlocationholder = new LocationHolder(id, vehicleID, state, locationname, door, isactive, kineticGapEnergy, isviwed, lowestClosedSpeed, lowestClosedEnergy);

                ImportedLocationsHolders.Add(newlocationholder);
            }
        }
        /// <summary>
        /// Each line becomes a LocationHolder filled through Add; a failed delimiter attempt
        /// empties the list before the next try.
        /// </summary>
        public bool ReadInLocationsCSV() => ReadInCSV(
            templocations,
            () => new LocationHolder(),
            ih => ImportedLocationsHolders.Add((LocationHolder)ih),
            ImportedLocationsHolders.Clear);

        /// <summary>
        /// Same row scan as ReadInLocations; columns 1 to 7 go to the holder constructor in column
        /// order.
        /// </summary>
        public void ReadInVehicles(int index)
        {
            IXLWorksheet worksheet = Workbook.Worksheet(index);
            bool Notdone = false;
            int row = 1;
            while (Notdone == false)
            {
                if (worksheet.Column(1).Cell(row).IsEmpty())
                {
                    Notdone = true;
                }
                else
                {
                    row++;
                }
            }
            int EndLoop = row;
            for (int i = 2; i < EndLoop; i++)
            {
                var id = worksheet.Row(i).Cell(1).RichText.ToString();
                var name = worksheet.Row(i).Cell(2).RichText.ToString();
                var vin = worksheet.Row(i).Cell(3).RichText.ToString();
                var description = worksheet.Row(i).Cell(4).RichText.ToString();
                var dateCreated = worksheet.Row(i).Cell(5).RichText.ToString();
                var isactive = worksheet.Row(i).Cell(6).RichText.ToString();
                var age = worksheet.Row(i).Cell(7).RichText.ToString();

                var newvehicleholder = new VehicleHolder(id, name, vin, description, dateCreated, isactive, age);

                ImportedVehicleHolders.Add(newvehicleholder);
            }

        }
        /// <summary>
        /// Each line becomes a VehicleHolder; a failed delimiter attempt empties the vehicle holder
        /// list.
        /// </summary>
        public bool ReadInVehiclesCSV() => ReadInCSV(
            tempvehicles,
            () => new VehicleHolder(),
            ih => ImportedVehicleHolders.Add((VehicleHolder)ih),
            ImportedVehicleHolders.Clear);
        /// <summary>
        /// Same row scan as ReadInLocations; columns 1 to 18 go to the holder constructor in column
        /// order.
        /// </summary>
        public void ReadInMeasurements(int index)
        {
            IXLWorksheet worksheet = Workbook.Worksheet(index);
            bool Notdone = false;
            int row = 1;
            while (Notdone == false)
            {
                if (worksheet.Column(1).Cell(row).IsEmpty())
                {
                    Notdone = true;
                }
                else
                {
                    row++;
                }
            }
            int EndLoop = row;
            for (int i = 2; i < EndLoop; i++)
            {
                var id = worksheet.Row(i).Cell(1).RichText.ToString();
                var locationid = worksheet.Row(i).Cell(2).RichText.ToString();
                var timestamp = worksheet.Row(i).Cell(3).RichText.ToString();
                var rawvalue = worksheet.Row(i).Cell(4).RichText.ToString();
                var rawaveragevalue = worksheet.Row(i).Cell(5).RichText.ToString();
                var eval = worksheet.Row(i).Cell(6).RichText.ToString();
                var type = worksheet.Row(i).Cell(7).RichText.ToString();
                var isclosed = worksheet.Row(i).Cell(8).RichText.ToString();
                var islowestclosed = worksheet.Row(i).Cell(9).RichText.ToString();
                var isassume = worksheet.Row(i).Cell(10).RichText.ToString();
                var devserial = worksheet.Row(i).Cell(11).RichText.ToString();
                var devtype = worksheet.Row(i).Cell(12).RichText.ToString();
                var ruhv = worksheet.Row(i).Cell(13).RichText.ToString();
                var rlcv = worksheet.Row(i).Cell(14).RichText.ToString();
                var cmid = worksheet.Row(i).Cell(15).RichText.ToString();
                var rad = worksheet.Row(i).Cell(16).RichText.ToString();
                var hlr = worksheet.Row(i).Cell(17).RichText.ToString();
                var lucr = worksheet.Row(i).Cell(18).RichText.ToString();
                var newmeasurementholder = new MeasurementHolder(id, locationid, timestamp, rawvalue, rawaveragevalue, eval, type, isclosed, islowestclosed, isassume, devserial, devtype, ruhv, rlcv, cmid, rad, hlr, lucr);

                ImportedMeasurementsHolders.Add(newmeasurementholder);
            }
        }
        /// <summary>
        /// Each line becomes a MeasurementHolder; a failed delimiter attempt empties the
        /// measurement holder list.
        /// </summary>
        public bool ReadInMeasurementsCSV() => ReadInCSV(
            tempmeasurements,
            () => new MeasurementHolder(),
            ih => ImportedMeasurementsHolders.Add((MeasurementHolder)ih),
            ImportedMeasurementsHolders.Clear);

        /// <summary>
        /// Same row scan as ReadInLocations; columns 1 to 8 go to the CompleteMeasurementHolder
        /// constructor in column order.
        /// </summary>
        public void ReadInCompleteMeasurements(int index)
        {
            IXLWorksheet worksheet = Workbook.Worksheet(index);
            bool Notdone = false;
            int row = 1;
            while (Notdone == false)
            {
                if (worksheet.Column(1).Cell(row).IsEmpty())
                {
                    Notdone = true;
                }
                else
                {
                    row++;
                }
            }
            int EndLoop = row;
            for (int i = 2; i < EndLoop; i++)
            {
                var id = worksheet.Row(i).Cell(1).RichText.ToString();
                var hascurvedata = worksheet.Row(i).Cell(2).RichText.ToString();
                var showCurve = worksheet.Row(i).Cell(3).RichText.ToString();
                var timestamp = worksheet.Row(i).Cell(4).RichText.ToString();
                var vin = worksheet.Row(i).Cell(5).RichText.ToString();
                var vehicle = worksheet.Row(i).Cell(6).RichText.ToString();
                var description = worksheet.Row(i).Cell(7).RichText.ToString();
                var locationName = worksheet.Row(i).Cell(8).RichText.ToString();
                var newmeasurementholder = new CompleteMeasurementHolder(id, hascurvedata, showCurve, timestamp, vin, vehicle, description, locationName);

                ImportedCompleteMeasurementsHolders.Add(newmeasurementholder);
            }
        }
        /// <summary>
        /// Each line becomes a CompleteMeasurementHolder; a failed delimiter attempt empties that
        /// list.
        /// </summary>
        public bool ReadInCompleteMeasurementsCSV() => ReadInCSV(
            tempcompletemeasurements,
            () => new CompleteMeasurementHolder(),
            ih => ImportedCompleteMeasurementsHolders.Add((CompleteMeasurementHolder)ih),
            ImportedCompleteMeasurementsHolders.Clear);
        /// <summary>
        /// Same row scan as ReadInLocations; columns 1 to 6 go to the CurveDataHolder constructor
        /// in column order.
        /// </summary>
        public void ReadInCurveData(int index)
        {
            IXLWorksheet worksheet = Workbook.Worksheet(index);
            bool Notdone = false;
            int row = 1;
            while (Notdone == false)
            {
                if (worksheet.Column(1).Cell(row).IsEmpty())
                {
                    Notdone = true;
                }
                else
                {
                    row++;
                }
            }
            int EndLoop = row;
            for (int i = 2; i < EndLoop; i++)
            {
                var id = worksheet.Row(i).Cell(1).RichText.ToString();
                var rawvalue = worksheet.Row(i).Cell(2).RichText.ToString();
                var cmid = worksheet.Row(i).Cell(3).RichText.ToString();
                var time = worksheet.Row(i).Cell(4).RichText.ToString();
                var devicename = worksheet.Row(i).Cell(5).RichText.ToString();
                var type = worksheet.Row(i).Cell(6).RichText.ToString();
                var newmeasurementholder = new CurveDataHolder(id, rawvalue, cmid, time, devicename, type);

                ImportedCurveDataHolders.Add(newmeasurementholder);
            }
        }

        /// <summary>
        /// Each line becomes a CurveDataHolder; a failed delimiter attempt empties the curve data
        /// holder list.
        /// </summary>
        public bool ReadInCurveDataCSV() => ReadInCSV(
            tempcurvedata,
            () => new CurveDataHolder(),
            ih => ImportedCurveDataHolders.Add((CurveDataHolder)ih),
            ImportedCurveDataHolders.Clear);

        /// <summary>
        /// Works out which application migrations the archive has not been through. Both id lists
        /// are sorted, and the archive's list must equal the start of the application's; the rest
        /// of the application's list becomes pending. Example: application A, B, C, D and archive
        /// A, B leave C and D pending, while archive A, X returns false. An archive listing more
        /// ids than the application runs the index past the application list, and the caught
        /// exception returns true with nothing added.
        /// </summary>
        private bool ReadInDatabaseHistory()
        {
            var AI_MigrationIds = MigrationUtilities.GetMigrationIds().OrderBy(id => id).ToList();
            try
            {
                // Stored lines are compared only after UnscrambleMigrationId converts them.
                var AZ_MigrationIds = File.ReadAllLines(tempdatabasehistory).
                    Select(id => MigrationUtilities.UnscrambleMigrationId(id)).OrderBy(id => id).ToList();

                int index;
                for (index = 0; index < AZ_MigrationIds.Count; ++index)
                {
                    if (AZ_MigrationIds[index] != AI_MigrationIds[index])
                    {
                        Console.WriteLine($"ReadInDatabaseHistory(): Anomalous archive history => {AZ_MigrationIds[index]}");
                        return false;
                    }
                }

                PendingMigrationIds.AddRange(AI_MigrationIds.Skip(index));
                return true;
            }
            catch (FileNotFoundException)
            {
                // With no history file, every application migration is pending.
                PendingMigrationIds.AddRange(AI_MigrationIds);
                return true;
            }
            catch (ArgumentOutOfRangeException)
            {
                return true;
            }
        }

        /// <summary>
        /// The order matters. Locations look up the vehicles built first, curve data attaches to
        /// complete measurements built before it, and measurements look up locations. An exception
        /// from any step stops the remaining ones and returns false, and lists already built stay
        /// filled.
        /// </summary>
        private bool ParseDataToUsableClasses()
        {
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
        /// Copies each holder into a Vehicle. Duplicate ids are kept here and reduced to one only
        /// when saving.
        /// </summary>
        private void CreateVehicles()
        {
            foreach (var vh in ImportedVehicleHolders)
            {
                var v = new Vehicle(vh.Name, vh.Vin, vh.Description);
                v.Id = vh.ID;
                v.IsActive = vh.IsActive;
                v.Age = vh.Age;
                v.DateCreated = vh.DateCreated;
                ImportedVehicle.Add(v);
            }
        }
        /// <summary>
        /// Links each location to the first parsed vehicle with the same id. A location whose
        /// vehicle id matches none is dropped, so it is neither parsed further nor saved. The
        /// lookup scans the whole vehicle list for each location.
        /// </summary>
        private void CreateLocations()
        {
            using (List<LocationHolder>.Enumerator enumerator = ImportedLocationsHolders.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    LocationHolder lh = enumerator.Current;
                    Vehicle v = ImportedVehicle.Where(x => x.Id == lh.VehicleID).FirstOrDefault();
                    if (v != null)
                    {
                        var newLocation = new Location(lh.Name, v, lh.Door);
                        newLocation.Id = lh.ID;
                        newLocation.IsViewed = lh.IsViewed;
                        newLocation.IsActive = lh.IsActive;
                        newLocation.LowestClosedSpeed = lh.LowestClosedSpeed;
                        newLocation.LowestClosedEnergy = lh.LowestClosedEnergy;
                        newLocation.KineticGapEnergy = lh.KineticGapEnergy;
                        ImportedLocations.Add(newLocation);

                        continue;
                    }
                }
            }
        }
        /// <summary>
        /// Copies fields only. Curve data is attached later in CreateCurveData, and stored
        /// measurements are attached when saving.
        /// </summary>
        private void CreateCM()
        {
            foreach (var cmh in ImportedCompleteMeasurementsHolders)
            {
                var cm = new CompleteMeasurement();
                cm.Id = cmh.ID;
                cm.HasCurveData = cmh.HasCurveData;
                cm.ShowCurve = cmh.ShowCurve;
                cm.Vin = cmh.Vin;
                cm.Description = cmh.Description;
                cm.Location = cmh.Location;
                cm.Vehicle = cmh.Vehicle;
                cm.TimeStamp = cmh.Timestamp;
                ImportedCompleteMeasurements.Add(cm);
            }
        }
        /// <summary>
        /// Builds every curve point first, then attaches each one to the first complete measurement
        /// with a matching id. A point with no match stays in ImportedCurveData but belongs to no
        /// complete measurement.
        /// </summary>
        private void CreateCurveData()
        {
            foreach (var cdh in ImportedCurveDataHolders)
            {
                var cd = new CurveData();
                cd.Id = cdh.ID;
                cd.CompleteMeasurementId = cdh.CompleteMeasurementID;
                cd.RawValue = cdh.RawValue;
                cd.Time = cdh.Time;
                cd.DeviceName = cdh.DeviceName;
                cd.Type = cdh.Type;
                ImportedCurveData.Add(cd);
            }

            using (List<CurveData>.Enumerator enumerator = ImportedCurveData.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    CurveData cd = enumerator.Current;
                    CompleteMeasurement c = ImportedCompleteMeasurements.Where(x => x.Id == cd.CompleteMeasurementId).FirstOrDefault();
                    if (c != null)
                    {
                        c.CurveData.Add(cd);
                        continue;
                    }
                }
            }
        }
        /// <summary>
        /// Links each measurement to the first parsed location with the same id. Unlike locations,
        /// a measurement with no match is still kept, with a null Location. The complete
        /// measurement is linked by id only.
        /// </summary>
        private void CreateMeasurements()
        {
            using (List<MeasurementHolder>.Enumerator meash = ImportedMeasurementsHolders.GetEnumerator())
            {
                while (meash.MoveNext())
                {
                    MeasurementHolder im = meash.Current;
                    var loca = ImportedLocations.Where(x => x.Id == im.LocationId).FirstOrDefault();
                    var meas = new Measurement();
                    meas.Id = im.ID;
                    meas.CompleteMeasurementId = im.CompleteMeasurementID;
                    meas.TimeStamp = im.Timestamp;
                    meas.RawValue = im.RawValue;
                    meas.RawAverageValue = im.RawAverageValue;
                    meas.Eval = im.Eval;
                    meas.Type = im.Type;
                    meas.IsClosed = im.IsClosed;
                    meas.IsLowestClosed = im.IsLowestClosed;
                    meas.IsAssumedClosed = im.IsAssumedClosed;
                    meas.EZDevice_Serial = im.EZDevice_Serial;
                    meas.EZDevice_Type = im.EZDevice_Type;
                    meas.RawHighestUnclosedValue = im.RawHighestUnclosedValue;
                    meas.RawLowestClosedValue = im.RawLowestClosedValue;
                    meas.Location = loca;
                    meas.Radius = im.Radius;
                    ImportedMeasurements.Add(meas);
                }
            }
        }

        /// <summary>
        /// Applies pending migrations in ascending id order. Only migrations that implement
        /// IMigrateImportHolders change anything; the others are passed over. Each one gets all
        /// five holder lists as one sequence, rebuilt for every migration. An exception stops the
        /// later migrations and returns false.
        /// </summary>
        private bool MigrateImportedData()
        {
            if (PendingMigrationIds.Any())
                OnImportProgressChanged(this, new ImportChangedEvent("Migrating Import to Latest Format"));

            try
            {
                foreach (var migrationId in PendingMigrationIds.OrderBy(id => id))
                {
                    if (MigrationUtilities.GetMigrationFor(migrationId) is IMigrateImportHolders importMigration)
                    {
                        var holders =
                            ImportedLocationsHolders.Cast<ImportHolder>()
                                .Concat(ImportedVehicleHolders)
                                .Concat(ImportedMeasurementsHolders)
                                .Concat(ImportedCompleteMeasurementsHolders)
                                .Concat(ImportedCurveDataHolders);

                        importMigration.Up(holders);
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return false;
            }
            finally
            {
                // Reset on every exit, whether the migrations succeeded or failed.
                MigrationFlags.GotUpdateConsent = false;
            }
        }

        /// <summary>
        /// Calls AssignImportedDataToFields on every holder of all five kinds. A
        /// NotImplementedException is passed on to the caller instead of becoming false, so it also
        /// leaves StartImport. Any other exception stops the loop and returns false.
        /// </summary>
        private bool FinalizeImportHolders()
        {
            try
            {
                IEnumerable<ImportHolder> holders =
                    ImportedLocationsHolders.Cast<ImportHolder>().
                    Concat(ImportedVehicleHolders).
                    Concat(ImportedMeasurementsHolders).
                    Concat(ImportedCompleteMeasurementsHolders).
                    Concat(ImportedCurveDataHolders);
                // The foreach casts each ImportHolder to IImportHolder, so a holder that does not
                // implement it throws InvalidCastException, which is reported as false.
                foreach (ImportHolder.IImportHolder holder in holders)
                    holder.AssignImportedDataToFields();
                return true;
            }
            catch (NotImplementedException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return false;
            }
        }

        /// <summary>
        /// Deletes each of the six expected files if it is present. When directory is set, it also
        /// removes the extraction folder. Directory.Delete is not recursive here, so a leftover
        /// file makes it throw, and that is reported as false.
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
        /// True while one of the Add...ToDatabase steps runs; each step resets it when it finishes
        /// or fails.
        /// </summary>
        public bool IsSaving = false;

        /// <summary>
        /// Saves in dependency order: vehicles before the locations that reference them, and
        /// locations and complete measurements before measurements. The cancel flag is checked
        /// after each step. A cancel returns false, but steps already done stay written, because
        /// each one commits its own context. Success needs every step to return true.
        /// </summary>
        public bool SaveImportedToDatabase()
        {
            try
            {
                bool v = AddVehiclesToDatabase();
                if (mainViewModel.CancelImport)
                {
                    return false;
                }

                bool l = AddLocationsToDatabase();
                if (mainViewModel.CancelImport)
                {
                    return false;
                }

                bool cm = AddCompleteMeasurementsToDatabase();
                if (mainViewModel.CancelImport)
                {
                    return false;
                }

                bool meas = AddMeasurementsToDatabase();
                if (mainViewModel.CancelImport)
                {
                    return false;
                }

                bool cd = AddCurveDataToDatabase();
                if (mainViewModel.CancelImport)
                {
                    return false;
                }

                return v && l && cm && meas && cd;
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
                // Duplicate ids keep only their first occurrence, so one entity is added for each
                // id.
                var cleanedImportedVehicle = ImportedVehicle.GroupBy(x => x.Id).Select(x => x.First()).ToList();
                // A fresh context for this step, so the only tracked entities are those loaded or
                // added here.
                var dbcontext = new AuditDataContext(Path.Combine(Settings.AppFullPath, "data.mdf"));
                int i = 0;
                int loops = cleanedImportedVehicle.Count();
                IsSaving = true;

                foreach (var meas in cleanedImportedVehicle)
                {
                    if (mainViewModel.CancelImport)
                    {
                        break;
                    }

                    if (mainViewModel.CancelImport)
                    {
                        break;
                    }
                    i++;

                    OnImportProgressChanged(this,new ImportChangedEvent("Saving Vehicle " + i.ToString() + " out of " + loops.ToString()));
                    bool match = false;
                    // Enumerating the DbSet queries the stored vehicles once for each imported
                    // vehicle. Vehicles added in this loop do not appear until SaveChanges, which
                    // is why duplicates were removed beforehand.
                    foreach (var dbmeas in dbcontext.Vehicles)
                    {
                        if (meas.Id == dbmeas.Id)
                        {
                            match = true;
                            break;
                        }
                        else
                        {
                            match = false;
                        }
                    }

                    if (!match)
                    {
                        // A vehicle whose id already exists is skipped, not updated.
                        dbcontext.Vehicles.Add(meas);
                    }

                }

                OnImportProgressChanged(this,new ImportChangedEvent($"Writing {loops} Vehicle(s) to Database"));
                // A single SaveChanges covers the whole list. Breaking on cancel still reaches it,
                // so vehicles added before the cancel are written.
                dbcontext.SaveChanges();
                dbcontext.Dispose();
                cleanedImportedVehicle = null;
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
        /// <summary>
        /// Adds each location whose id is not yet stored; stored ones are skipped, not updated.
        /// Each new location's Vehicle is swapped for the instance this context loaded with the
        /// same id, so the vehicle saved by the previous step is referenced rather than inserted
        /// again.
        /// </summary>
        public bool AddLocationsToDatabase()
        {
            try
            {
                IsSaving = true;
                var dbcontext = new AuditDataContext(Path.Combine(Settings.AppFullPath, "data.mdf"));

                var cleanedImportedLocations = ImportedLocations.GroupBy(x => x.Id).Select(x => x.First()).ToList();

                int i = 0;
                int loops = cleanedImportedLocations.Count();

                foreach (Location l in cleanedImportedLocations)
                {
                    if (mainViewModel.CancelImport)
                    {
                        break;
                    }

                    // The location's own handler is detached from its Measurements collection
                    // before the context receives it.
                    l.Measurements.CollectionChanged -= l.Measurements_CollectionChanged;

                    i++;

                    OnImportProgressChanged(this, new ImportChangedEvent("Saving Location " + i.ToString() + " out of " + loops.ToString()));
                    bool match = false;
                    foreach (Location new_l in dbcontext.Locations)
                    {
                        // Removing a handler that is not attached has no effect on that
                        // collection.
                        new_l.Measurements.CollectionChanged -= l.Measurements_CollectionChanged;
                        if (new_l.Id == l.Id)
                        {
                            match = true;
                            break;
                        }
                        else
                        {
                            match = false;
                        }
                    }

                    if (!match)
                    {
                        // If no stored vehicle matches, the parsed vehicle stays, and the context
                        // treats it as a new row when the location is added.
                        foreach (var v in dbcontext.Vehicles)
                        {
                            if (v.Id == l.Vehicle.Id)
                            {
                                l.Vehicle = v;
                            }
                        }
                        dbcontext.Locations.Add(l);
                    }

                }

                OnImportProgressChanged(this, new ImportChangedEvent($"Writing {loops} Location(s) to Database"));
                dbcontext.SaveChanges();
                dbcontext.Dispose();

                cleanedImportedLocations = null;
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
        /// <summary>
        /// Returns true at once when there is nothing to save. Otherwise it loads every stored
        /// complete measurement, measurement and curve point into memory, adds each complete
        /// measurement whose id is new, and commits every 100 processed items as well as once at
        /// the end.
        /// </summary>
        public bool AddCompleteMeasurementsToDatabase()
        {
            try
            {
                if (ImportedCompleteMeasurements == null || ImportedCompleteMeasurements.Count == 0)
                {
                    return true;
                }

                IsSaving = true;
                OnImportProgressChanged(this,new ImportChangedEvent("Initializing Complete Measurements "));

                var cleanedImportedCmS = ImportedCompleteMeasurements.GroupBy(x => x.Id).Select(x => x.First()).ToList();

                var dbcontext = new AuditDataContext(Path.Combine(Settings.AppFullPath, "data.mdf"));
                var dbcm = new List<CompleteMeasurement>(dbcontext.CompleteMeasurements);
                var dbmeas = new List<Measurement>(dbcontext.Measurements);
                var dbcurve = new List<CurveData>(dbcontext.CurveData);

                int i = 0;
                int loops = cleanedImportedCmS.Count();

                // Each stored complete measurement loses its own handler on its Measurements
                // collection before new entities join the same context.
                dbcm.ForEach(compmeas => compmeas.Measurements.CollectionChanged -= compmeas.Measurements_CollectionChanged);

                foreach (CompleteMeasurement compmeas in cleanedImportedCmS)
                {
                    if (mainViewModel.CancelImport)
                    {
                        break;
                    }

                    if (!dbcm.Any(e => e.Id == compmeas.Id))
                    {
                        // Stored measurements that already carry this id replace the parsed
                        // collection; with none, the parsed collection is left as it is. The same
                        // rule holds for curve data below, so points attached in CreateCurveData
                        // are replaced when stored points exist for the id.
                        var m = dbmeas.Any(e => e.CompleteMeasurementId == compmeas.Id) ? new ObservableCollection<Measurement>(dbmeas.Where(e => e.CompleteMeasurementId == compmeas.Id)) : null;
                        if (m != null) compmeas.Measurements = m;
                        var cd = dbcurve.Any(e => e.CompleteMeasurementId == compmeas.Id) ? new ObservableCollection<CurveData>(dbcurve.Where(e => e.CompleteMeasurementId == compmeas.Id)) : null;
                        if (cd != null) compmeas.CurveData = cd;
                        dbcontext.CompleteMeasurements.Add(compmeas);
                    }

                    i++;

                    // The counter includes skipped items. Example: with 250 items, commits happen
                    // after items 100 and 200 and then at the end.
                    if (i % 100 == 0) dbcontext.SaveChanges();

                    OnImportProgressChanged(this,new ImportChangedEvent("Saving CompleteMeasurement " + i.ToString() + " out of " + loops.ToString()));
                }

                OnImportProgressChanged(this,new ImportChangedEvent($"Writing {loops} CompleteMeasurement(s) to Database"));
                dbcontext.SaveChanges();
                dbcontext.Dispose();

                cleanedImportedCmS = null;
                dbcm = null;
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
        /// <summary>
        /// Loads all stored locations and measurements, then adds each parsed measurement whose id
        /// is not stored; stored ones are skipped, not updated. It commits every 1000 processed
        /// items and once more at the end.
        /// </summary>
        public bool AddMeasurementsToDatabase()
        {
            try
            {
                IsSaving = true;

                var cleanedImportedMeasurements = ImportedMeasurements.GroupBy(x => x.Id).Select(x => x.First()).ToList();

                var dbcontext = new AuditDataContext(Path.Combine(Settings.AppFullPath, "data.mdf"));
                var dbloc = new List<Location>();
                dbloc.AddRange(dbcontext.Locations);
                var dbmeas = new List<Measurement>(dbcontext.Measurements);

                int i = 0;
                int loops = cleanedImportedMeasurements.Count;

                // Stored locations lose their own collection handler before measurements that
                // reference them are added.
                dbloc.ForEach(l => l.Measurements.CollectionChanged -= l.Measurements_CollectionChanged);

                foreach (Measurement meas in cleanedImportedMeasurements)
                {
                    if (mainViewModel.CancelImport)
                    {
                        break;
                    }

                    if (!dbmeas.Any(e => e.Id == meas.Id))
                    {
                        // The tracked location from this context replaces the parsed one, so the
                        // existing row is referenced instead of added again; with no match the
                        // parsed location is kept. A measurement whose Location is null is saved
                        // without one.
                        var location = (meas.Location != null && dbloc.Any(l => l.Id == meas.Location.Id)) ? dbloc.First(l => l.Id == meas.Location.Id) : null;
                        if (location != null) meas.Location = location;
                        dbcontext.Measurements.Add(meas);
                    }
                    i++;

                    OnImportProgressChanged(this,new ImportChangedEvent("Saving Measurement " + i.ToString() + " out of " + loops.ToString()));

                    // The counter includes skipped measurements. Example: with 2500 items, commits
                    // happen after items 1000 and 2000, and the last 500 are written by the final
                    // SaveChanges.
                    if (i % 1000 == 0)
                    {
                        dbcontext.SaveChanges();
                    }

                }

                OnImportProgressChanged(this,new ImportChangedEvent($"Writing {loops} Measurement(s) to Database"));

                dbcontext.SaveChanges();
                dbcontext.Dispose();
                cleanedImportedMeasurements = null;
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

        /// <summary>
        /// Raised on the thread running the import, at each stage and once for every item processed
        /// during saving.
        /// </summary>
        public event EventHandler<ImportChangedEvent> ProgressChanged;

        /// <summary>Raises the <see cref="ProgressChanged"/> event.</summary>
        /// <param name="e">A <see cref="ImportChangedEvent"/> describing the event arguments.</param>
        public void OnImportProgressChanged(object sender,
            ImportChangedEvent e)
        {
            // Null when nothing is subscribed, in which case the progress message is dropped.
            ProgressChanged?.Invoke(sender, e);
        }

    }
}
