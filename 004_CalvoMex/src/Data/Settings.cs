/*
 * Keeps named string settings in a list in memory, backed by one file that is either name=value
 * lines (.data) or an XML document whose root Settings element has one child per setting. The
 * constructor builds the file path, creates its folders and loads the file or creates it; after
 * that, getters that miss a name add it with the default and save, and setters change the list and
 * save, each save rewriting the whole file. Static members give fixed refresh intervals, formats
 * and file names, and the shared folder paths, each of which creates its folder when read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;
using CalvoMex.Debugging;
using CalvoMex.Utils;

namespace CalvoMex.Data
{
    public partial class Settings
    {
        /// <summary>
        /// Wraps the live list, so the view shows settings added later; a new wrapper is built on
        /// each read.
        /// </summary>
        public ReadOnlyCollection<Setting> AllSettings => new ReadOnlyCollection<Setting>(_savedSettings);
        public static TimeSpan DefaultTimeSpan => new TimeSpan(0, 0, 15);
        public static TimeSpan RefreshRate => new TimeSpan(0, 0, 15);
        /// <summary>
        /// Each read builds a new value; this one is 30 seconds.
        /// </summary>
        public static TimeSpan DoubleRefreshRate => RefreshRate+RefreshRate;
        public static TimeSpan ShorterRefreshRate => new TimeSpan(0, 0, 1);
        /// <summary>
        /// Month and day, and in the long format hour, minute and second, are written without
        /// leading zeros.
        /// </summary>
        public const string DateTimeFormat = "yyyy/M/d";
        public const string DateTimeFormatLong = "yyyy/M/d H:m:s";
        public const double WarningPeriod = 30; // days
        public const double WarningUses = 10;   // uses

        // this is the root folder under CommonDocuments
        private static readonly string baseFolder = "CalvoMex";
        // these are the subfolders within the root
        private static readonly string licensingFolder = "Licensing";
        private static readonly string loggingFolder = "Logging";

        public static string DeviceIdFilename = "Intelx86_231233.sys";
        public static string SoftwareLicenseFilename = "Driver.sys";
        public static string TracingInfoFilename = "Instances.tmp";
        public static string[] StringSeparator = { ":" };

        public static string DefaultOrgName = "Enter company name here";
        public static string DefaultUserName = "Enter user name here";
        public static string DefaultEmail = "Enter contact email here";

        /// <summary>
        /// CalvoMexFullPath plus the assembly name from AssemblyNameParser; CreateDirectory does
        /// nothing when the folder already exists, so repeated reads leave it as it is.
        /// </summary>
        public static string AppFullPath
        {
            get
            {
                var fullPath = Path.Combine(CalvoMexFullPath, AssemblyNameParser.GetAssemblyName());

                Directory.CreateDirectory(fullPath);
                return fullPath;
            }
        }

        /// <summary>
        /// Always appends the separator, even when the path already ends with one: on Windows
        /// "C:\data" becomes "C:\data\".
        /// </summary>
        public static string MatlabPathFormat(string windowsPath)
        {
            return windowsPath + Path.DirectorySeparatorChar;
        }

        /// <summary>
        /// The shared folder, or where this platform has none (Mono on Linux gives an empty path
        /// for CommonDocuments and CommonPictures) the user's local application data folder.
        /// </summary>
        private static string CommonFolder(Environment.SpecialFolder folder)
        {
            var path = Environment.GetFolderPath(folder);
            return path.Length != 0 ? path : Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        }

        /// <summary>
        /// CommonDocuments, or its fallback, plus the CalvoMex folder.
        /// </summary>
        public static string CalvoMexFullPath
        {
            get
            {
                var fullPath = Path.Combine(CommonFolder(Environment.SpecialFolder.CommonDocuments), baseFolder);

                Directory.CreateDirectory(fullPath);
                return fullPath;
            }
        }

        /// <summary>
        /// The common application data folder itself, with no CalvoMex subfolder.
        /// </summary>
        public static string CalvoMexKeyIdPath
        {
            get
            {
                var fullPath = CommonFolder(Environment.SpecialFolder.CommonApplicationData);

                Directory.CreateDirectory(fullPath);
                return fullPath;
            }
        }
        /// <summary>
        /// The common pictures folder itself, or the local application data folder where it has
        /// none.
        /// </summary>
        public static string CalvoMexLicensePath
        {
            get
            {
                var fullPath = CommonFolder(Environment.SpecialFolder.CommonPictures);

                Directory.CreateDirectory(fullPath);
                return fullPath;
            }
        }

        /// <summary>
        /// CalvoMex\Licensing under CommonDocuments.
        /// </summary>
        public static string CalvoMexC2VPath
        {
            get
            {
                var fullPath = Path.Combine(CommonFolder(Environment.SpecialFolder.CommonDocuments), baseFolder, licensingFolder);

                Directory.CreateDirectory(fullPath);
                return fullPath;
            }
        }

        /// <summary>
        /// Logging under AppFullPath, so each assembly name gets its own log folder.
        /// </summary>
        public static string CalvoMexLoggingPath
        {
            get
            {
                var fullPath = Path.Combine(AppFullPath, loggingFolder);

                Directory.CreateDirectory(fullPath);
                return fullPath;
            }
        }

        /// <summary>
        /// Settings in file order; a file with a name twice yields two entries, which makes
        /// GetSetting return the default and SetSetting throw.
        /// </summary>
        private readonly List<Setting> _savedSettings = new List<Setting>();

        /// <summary>
        /// Not readonly because UpdateSettingsPath can move it.
        /// </summary>
        private string _settingsFilePath;

        /// <summary>
        /// "xml" selects the XML format on load and save; saving treats any other value as .data,
        /// but loading parses only "data" and "xml", so an existing file of another type loads
        /// nothing.
        /// </summary>
        private readonly string _fileType;

        /// <summary>
        /// Uses parent name "none" and the .data format.
        /// </summary>
        public Settings(List<string> subFolders, string fileName = "Settings") : this(subFolders, fileName, "none") { }

        public Settings(List<string> subFolders, string fileName, string parentSettingFileName, string fileType = "data")
        {
            // Append Extension, depends on fileType
            string extension;
            // extension receives the full file name, e.g. "Settings" with fileType "data" gives
            // "Settings.data"; any type but "xml" gets .data.
            if (fileType == "xml")
            {
                extension = fileName + ".xml";
            }
            else
            {
                extension = fileName + ".data";
            }
            // The subfolders are joined under AppFullPath and created here if missing.
            _settingsFilePath = Path.Combine(AppFullPath, Path.Combine(subFolders.ToArray()), extension);
            // With subFolders ["A", "B"] the file is AppFullPath\A\B\Settings.data; an empty list
            // combines to an empty string and leaves the file directly in AppFullPath.
            Directory.CreateDirectory(Path.GetDirectoryName(_settingsFilePath));
            _fileType = fileType;

            // create the setting file if not exist
            Logger.Log($"Opening Settings File: {_settingsFilePath}");
            if (!File.Exists(_settingsFilePath))
            {
                Logger.Log($"File {_settingsFilePath} does not exist.", LogType.Error);
                // A new file holds only the ParentWindow setting; a .data file gets it as one line
                // with no line break, an xml file gets it under the root Settings element.
                _savedSettings.Add(new Setting("ParentWindow", parentSettingFileName));
                if (fileType == "xml")
                {
                    SaveSettings();
                }
                else
                {
                    File.AppendAllText(_settingsFilePath, $"ParentWindow={parentSettingFileName}"); //ParentWindow must at the first place if fileType is data
                }
            }
            else
            {
                if (fileType == "data")
                {
                    // Each line splits at its first '=', so "A=b=c" gives name A and value "b=c";
                    // a line with no '=', blank ones included, makes Substring throw, and the
                    // catch logs and skips it.
                    var lines = File.ReadAllLines(_settingsFilePath).ToList();
                    lines.ForEach(line =>
                    {
                        try
                        {
                            var key = line.Substring(0, line.IndexOf("=", StringComparison.Ordinal));
                            var value = line.Substring(line.IndexOf("=", StringComparison.Ordinal) + 1);

                            _savedSettings.Add(new Setting(key, value));
                        }
                        catch (Exception e)
                        {
                            Logger.Log($"Line '{line}' is not valid", LogType.Error, e);
                        }
                    });
                }
                else if (fileType == "xml")
                {
                    // New Settings file type and format
                    XmlDocument doc = new XmlDocument();
                    doc.Load(_settingsFilePath);
                    // The root must be named Settings; each child node becomes one setting from
                    // its name and inner text.
                    XmlNode settingsNode = doc.SelectSingleNode("/Settings");
                    XmlNodeList settingNodes = settingsNode.ChildNodes;
                    foreach (XmlNode node in settingNodes)
                    {
                        try
                        {
                            _savedSettings.Add(new Setting(node.Name, node.InnerText));
                        }
                        catch (Exception e)
                        {
                            Logger.Log($"Line '{node.Name}' is not valid", LogType.Error, e);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only the target path changes: the file goes directly in AppFullPath with a .data name,
        /// whatever the subfolders and file type, and the in-memory list reaches it on the next
        /// SaveSettings.
        /// </summary>
        public void UpdateSettingsPath(string newFileName)
        {
            _settingsFilePath = Path.Combine(AppFullPath, newFileName + ".data");
        }

        /// <summary>
        /// Deletes then writes, so the file always ends up holding exactly the in-memory list,
        /// as an xml document when fileType is "xml" and in name=value form otherwise.
        /// </summary>
        public void SaveSettings()
        {
            try
            {
                if (File.Exists(_settingsFilePath))
                {
                    try
                    {
                        // A failed delete is logged and the write below still runs.
                        File.Delete(_settingsFilePath);
                    }
                    catch (Exception e)
                    {
                        Logger.Log($"Failed to save {_settingsFilePath}", LogType.Error, e);
                    }
                }

                if (_fileType == "xml")
                {
                    var doc = new XmlDocument();
                    var root = doc.AppendChild(doc.CreateElement("Settings"));
                    foreach (var s in _savedSettings)
                    {
                        // Setting names become element names, so a name that isn't a valid XML
                        // name makes CreateElement throw, and the outer catch logs it.
                        root.AppendChild(doc.CreateElement(s.Name)).InnerText = s.Value;
                    }
                    doc.Save(_settingsFilePath);
                }
                else
                {
                    // One name=value line per setting, in list order.
                    File.AppendAllLines(_settingsFilePath, _savedSettings.Select(s => s.Name + "=" + s.Value));
                }
            }
            catch (Exception e)
            {
                Logger.Log($"Failed to save {_settingsFilePath}", LogType.Error, e);
            }
        }

        /// <summary>
        /// Looks up settingName and converts its value to T, supporting string, int, double and
        /// bool; a missing name is added with the default and saved, while a stored value that
        /// doesn't parse yields the default and leaves the file alone.
        /// </summary>
        public T GetSetting<T>(string settingName, T defaultVal)
        {
            Setting setting = null;
            try
            {
                // SingleOrDefault throws when two settings share the name; that case returns the
                // default without touching the list.
                setting = _savedSettings.SingleOrDefault(k => k.Name == settingName);
            }
            catch (InvalidOperationException e)
            {
                Logger.Log("Some Settings.data file has more than one line for same Control", LogType.Error, e);
                return defaultVal;
            }
            catch (Exception)
            {
                // Any other failure reaches the caller as NotImplementedException.
                throw new NotImplementedException();
            }
            TypeConverter converter = TypeDescriptor.GetConverter(typeof(T));//return converter of T
            if (setting?.Name != settingName)
            {
                // defaultVal must not be null, as its ToString text is what gets stored.
                var defaultValString = defaultVal.ToString();
                _savedSettings.Add(new Setting(settingName, defaultValString));
                SaveSettings();
                return defaultVal;
            }
            else if (typeof(T) == typeof(string))
            {
                return (T)converter.ConvertFrom(setting.Value);
            }
            else
            {
                if (typeof(T) == typeof(int))
                {
                    int val;
                    // For int, double and bool the value is checked with TryParse first, so "abc"
                    // for an int setting returns defaultVal instead of throwing.
                    if (int.TryParse(setting.Value, out val))
                    {
                        return (T)converter.ConvertFrom(setting.Value);
                    }
                }
                else if (typeof(T) == typeof(double))
                {
                    double val;
                    if (double.TryParse(setting.Value, out val))
                    {
                        return (T)converter.ConvertFrom(setting.Value);
                    }
                }
                else if (typeof(T) == typeof(bool))
                {
                    bool val;
                    if (bool.TryParse(setting.Value, out val))
                    {
                        return (T)converter.ConvertFrom(setting.Value);
                    }
                }
                else
                {
                    // Any other T is logged and gets defaultVal even when a value is stored.
                    Logger.Log($"Unsupported ezKeyType:{typeof(T)}", LogType.Error, new ArgumentException());
                }
                return defaultVal;
            }
        }

        /// <summary>
        /// T MUST be marked by SavedSettingAttribute
        /// </summary>
        public List<T> GetSettingList<T>(string settingName, List<T> defaultVal)
        {
            if (string.IsNullOrEmpty(settingName)) throw new ArgumentException("settingName can't be " + settingName);
            if (defaultVal == null) throw new ArgumentNullException("defaultVal can't be null");

            // FirstOrDefault takes the first of duplicate names, so unlike GetSetting this never
            // throws on them.
            var setting = _savedSettings.FirstOrDefault(k => k.Name == settingName);
            if (setting == null || setting.Name != settingName)
            {
                // A missing name stores the default joined with commas in invariant culture, so
                // [1.5, 2] becomes "1.5,2", then saves.
                _savedSettings.Add(new Setting(settingName, string.Join(",", defaultVal.Select(v => Convert.ToString(v, CultureInfo.InvariantCulture)))));
                SaveSettings();
                return defaultVal;
            }
            else if (setting.Value == "")
            {
                // A stored empty string means the default, and nothing is saved.
                return defaultVal;
            }
            else
            {
                // defaultVal is a List<T>, so its one generic argument is the element type.
                var type = defaultVal.GetType().GetGenericArguments()[0];

                if (type == typeof(string))
                {
                    // Values are split on every comma, so a stored string that itself contained a
                    // comma comes back as two items.
                    return setting.Value.Split(',').Cast<T>().ToList();
                }
                else if (type == typeof(bool))
                {
                    // Parse failures in the typed branches are not caught and reach the caller as
                    // FormatException.
                    return setting.Value.Split(',').Select(bool.Parse).Cast<T>().ToList();
                }
                else if (type == typeof(double))
                {
                    // Doubles are parsed in invariant culture, matching how lists are written;
                    // int.Parse uses the current culture.
                    return setting.Value.Split(',').Select(v => double.Parse(v, CultureInfo.InvariantCulture)).Cast<T>().ToList();
                }
                else if (type == typeof(int))
                {
                    return setting.Value.Split(',').Select(int.Parse).Cast<T>().ToList();
                }
                else if (type.GetCustomAttributes(false).Contains(typeof(SavedSettingAttribute)))
                {
                    var ret = new List<T>();
                    foreach (var p in type.GetProperties())
                    {
                        if (p.GetCustomAttributes(false).Contains(typeof(SavedSettingAttribute)))
                        {
                        }
                    }
                }
                // Element types not handled above return defaultVal.
                return defaultVal;
            }
        }

        /// <summary>
        /// Replaces or adds the value as value.ToString() and saves at once; Single throws when the
        /// name occurs more than once, and ToString uses the current culture, unlike the invariant
        /// text of the list setters.
        /// </summary>
        public void SetSetting<T>(string settingName, T value)
        {
            if (string.IsNullOrEmpty(settingName)) throw new ArgumentException("settingName can't be " + settingName);
            if (value == null) throw new ArgumentNullException("value can't be null");

            if (_savedSettings.Any(k => k.Name == settingName))
            {
                _savedSettings.Single(k => k.Name == settingName).Value = value.ToString();
            }
            else
            {
                _savedSettings.Add(new Setting(settingName, value.ToString()));
            }
            SaveSettings();
        }

        public void SetSettingList<T>(string settingName, List<T> value)
        {
            var type = value.GetType().GetGenericArguments()[0];
            if (string.IsNullOrEmpty(settingName)) throw new ArgumentException("settingName can't be " + settingName);
            if (value == null) throw new ArgumentNullException("value can't be null");

            if (_savedSettings.Any(k => k.Name == settingName))
            {
                if (type.GetCustomAttributes(false).Contains(typeof(SavedSettingAttribute)))
                {
                    string val = settingName + "=";
                    foreach (var v in value)
                    {
                        foreach (var p in type.GetProperties())
                        {
                            if (p.GetCustomAttributes(false).Contains(typeof(SavedSettingAttribute)))
                            {
                                val += "" + p.Name + ">" + p.GetValue(v) + ",";
                            }
                        }
                    }
                }
                else
                {
                    // An existing name gets the list comma-joined in invariant culture, as
                    // GetSettingList reads it.
                    _savedSettings.Single(k => k.Name == settingName).Value = string.Join(",", value.Select(v => Convert.ToString(v, CultureInfo.InvariantCulture)));
                }
            }
            else
            {
                // A new name is appended in the same format.
                _savedSettings.Add(new Setting(settingName, string.Join(",", value.Select(v => Convert.ToString(v, CultureInfo.InvariantCulture)))));
            }
            // Every call rewrites the whole file.
            SaveSettings();
        }
    }
}
