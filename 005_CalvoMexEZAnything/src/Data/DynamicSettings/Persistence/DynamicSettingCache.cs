/*
 * Keeps device setting definitions, keyed by device type and firmware, and per-device setting
 * values, keyed by serial number, both in memory and as XML files in a hidden .cache folder. The
 * private constructor behind the static Instance creates that folder and tries to load each file
 * whose name fits one of the two name patterns. Cache builds both records from a live device and
 * queues the file writes on an exclusive scheduler unless FastCache is set. It then replaces the
 * in-memory entries under a write lock. The TryGet overloads read under a read lock: one rebuilds
 * infos from definitions alone, and the other joins stored values to definitions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

using CalvoMex.Data;
using CalvoMex.EZAnything.Data.Models;
using CalvoMex.Enums;

namespace CalvoMex.EZAnything.Data.DynamicSettings.Persistence {
    internal sealed class DynamicSettingCache {

        #region PathConstants

        private const string INVALID_CHAR_REPLACEMENT = "-";

        private static readonly string PATH_CALVOMEX = Settings.CalvoMexFullPath;

        private const string DIR_CACHE = ".cache";
        private static readonly string PATH_CACHE = Path.Combine(PATH_CALVOMEX, DIR_CACHE);

        /// <summary>
        /// These formats also serve as regex templates in GetFileType, so changing one changes
        /// which files load at startup.
        /// </summary>
        private const string FIL_DEFINED_FORMAT = "defined_{0}_{1}"; // device-type, firmware
        private const string FIL_DYNAMIC_FORMAT = "dynamic_{0}"; // serial-number

        #endregion PathConstants

        /// <summary>
        /// Holds at most one definition record per device type and firmware pair; a later load or
        /// Cache call overwrites it.
        /// </summary>
        private readonly Dictionary<(DeviceType Device, uint Firmware), CachedDefinedSettings> _definedCache;
        private readonly Dictionary<string, CachedDynamicSettings> _dynamicCache; // key => serial
        /// <summary>
        /// Guards both dictionaries once the instance exists; the constructor fills them without
        /// the lock before Instance is assigned.
        /// </summary>
        private readonly ReaderWriterLockSlim _cacheLock;

        private DirectoryInfo CacheDirectory { get; }

        /// <summary>
        /// Tasks on the exclusive scheduler run one at a time and never alongside
        /// concurrent-scheduler tasks, so two queued writes to the same file cannot overlap.
        /// </summary>
        private ConcurrentExclusiveSchedulerPair SchedulerPair { get; }
        private TaskFactory ReadFactory { get; }
        private TaskFactory WriteFactory { get; }

        public static DynamicSettingCache Instance { get; }
        static DynamicSettingCache() { Instance = new DynamicSettingCache(); }

        private DynamicSettingCache() {
            this.SchedulerPair = new ConcurrentExclusiveSchedulerPair();
            this.WriteFactory = new TaskFactory(SchedulerPair.ExclusiveScheduler);
            this.ReadFactory = new TaskFactory(SchedulerPair.ConcurrentScheduler);

            this._definedCache = new Dictionary<(DeviceType, uint), CachedDefinedSettings>();
            this._dynamicCache = new Dictionary<string, CachedDynamicSettings>();
            this._cacheLock = new ReaderWriterLockSlim(LockRecursionPolicy.NoRecursion);

            try {
                this.CacheDirectory = new DirectoryInfo(PATH_CACHE);
                // Create does nothing if the folder already exists, and the Hidden flag is OR'd
                // onto whatever attributes the folder already has.
                this.CacheDirectory.Create();
                this.CacheDirectory.Attributes |= FileAttributes.Hidden;
            }
            catch (Exception e) when (e is SecurityException || e is IOException || e is UnauthorizedAccessException) {
                Console.WriteLine("Error: Could not create/write dynamic setting cache directory. Will not load cached settings. (" + e.Message + ")");
                // Returning here leaves both dictionaries empty, so lookups fail until Cache adds
                // entries.
                return;
            }

            try {
                // Each file is read synchronously. A read or XML error is logged by TryRead and
                // the loop moves on. A later file with the same key overwrites an earlier one,
                // because the key comes from the XML content, not the file name.
                foreach (var cacheFile in CacheDirectory.EnumerateFiles()) {
                    CacheFileType fileType = GetFileType(cacheFile.Name);

                    switch (fileType) {
                    case CacheFileType.Defined:
                        _ = TryRead(cacheFile, stream => {
                            CachedDefinedSettings cached = CachedDefinedSettings.CreateFromXml(stream);
                            _definedCache[(cached.Device, cached.Firmware)] = cached;
                        });
                        break;
                    case CacheFileType.Dynamic:
                        _ = TryRead(cacheFile, stream => {
                            CachedDynamicSettings cached = CachedDynamicSettings.CreateFromXml(stream);
                            _dynamicCache[cached.SerialNumber] = cached;
                        });
                        break;
                    default: Console.WriteLine($"Error: Improper file in {CacheDirectory.Name} directory: {cacheFile.Name}."); break;
                    }
                }

            } catch (Exception e) when (e is SecurityException) {
                int definedCount = _definedCache.Count;
                int dynamicCount = _dynamicCache.Count;

                // Produces one line per device with its firmware numbers. Example: keys (A,1),
                // (A,2) and (B,3) give the lines "A - 1, 2" and "B - 3".
                string definedStrJoin = _definedCache.Keys
                    .GroupBy(k => k.Device)
                    .SelectMany(g => g.Select(k => k.Firmware).GroupBy(f => g.Key))
                    .Select(g => $"{g.Key} - {FormatIDs(g)}")
                    .Aggregate(new StringBuilder(), (sb, ds) => sb.AppendLine(ds)).ToString();

                string dynamicStrJoin = FormatIDs(_dynamicCache.Keys);


                Console.WriteLine("Error: Could not enumerate dynamic setting cache directory. \n" +
                    "Will not load further. However, the following caches have been loaded:" +
                    $"\nDEFINED: ({definedCount}) \n{definedStrJoin}" +
                    $"\nDYNAMIC: ({dynamicCount}) \n{dynamicStrJoin}" +
                    $"\n({e.Message}");

            }
        }

        public static void CacheSettings(EZDevice device, CacheOptions options = CacheOptions.None) => Instance.Cache(device, options);
        public void Cache(EZDevice device, CacheOptions options = CacheOptions.None) {
            if (device is null) throw new ArgumentNullException(nameof(device));

            // Each group is projected twice, once into the definition form and once into the value
            // form. Select is lazy, so the casts run only when the sequences are enumerated.
            var cachedGeneralDefined = device.GeneralSettings.Select(s => (CachedDefinedSettings.CacheSetting) s);
            var cachedGeneralDynamic = device.GeneralSettings.Select(s => (CachedDynamicSettings.CacheSetting) s);
            var cachedFactoryDefined = device.FactorySettings.Select(s => (CachedDefinedSettings.CacheSetting) s);
            var cachedFactoryDynamic = device.FactorySettings.Select(s => (CachedDynamicSettings.CacheSetting) s);

            // Firmware is cast to uint to match the dictionary key type; both TryGet methods apply
            // the same cast, so their lookups line up with this entry.
            var cachedDefined = new CachedDefinedSettings(device.Type, (uint) device.FirmwareNum, new[] {
                (EZDevice.DynamicSettingGroup.GeneralSettings, cachedGeneralDefined),
                (EZDevice.DynamicSettingGroup.FactorySettings, cachedFactoryDefined) });
            var cachedDynamic = new CachedDynamicSettings(device.SerialNumber, new DefaultSettingXmlCommenter(device.GeneralSettings, device.FactorySettings), new[] {
                (EZDevice.DynamicSettingGroup.GeneralSettings, cachedGeneralDynamic),
                (EZDevice.DynamicSettingGroup.FactorySettings, cachedFactoryDynamic) });

            bool TryWrite(string fileName, Action<FileStream> streamWriter) {
                // Each character that is invalid in a file name becomes "-". Splitting on those
                // characters and joining with the replacement turns serial "12/34" into the file
                // dynamic_12-34.
                fileName = string.Join(INVALID_CHAR_REPLACEMENT, fileName.Split(Path.GetInvalidFileNameChars()));
                string filePath = Path.Combine(CacheDirectory.FullName, fileName);

                try {
                    // File.Create truncates an existing file, so each write fully replaces the
                    // previous cache for that key.
                    using var stream = File.Create(filePath);
                    streamWriter(stream);
                    return true;

                } catch (Exception e) when (e is IOException || e is UnauthorizedAccessException) {
                    Console.WriteLine("Error: Could not write \"" + fileName + "\" cache to file. (" + e.Message + ")");
                    return false;
                }
            }

            // With FastCache set, only memory is updated and nothing is written to disk.
            if (!options.HasFlag(CacheOptions.FastCache)) {
                // The write tasks are not awaited, so Cache returns before the files exist;
                // TryWrite logs I/O and access failures itself.
                WriteFactory.StartNew(() => {
                    string fileName = string.Format(FIL_DEFINED_FORMAT, cachedDefined.Device, cachedDefined.Firmware);
                    _ = TryWrite(fileName, cachedDefined.WriteAsXml);
                });

                WriteFactory.StartNew(() => {
                    string fileName = string.Format(FIL_DYNAMIC_FORMAT, cachedDynamic.SerialNumber);
                    _ = TryWrite(fileName, cachedDynamic.WriteAsXml);
                });
            }

            // If the write lock is not obtained within 5 seconds, the memory update is dropped
            // without notice, but the file writes queued above still run.
            if (!_cacheLock.TryEnterWriteLock(5_000)) return;
            try {
                _definedCache[(cachedDefined.Device, cachedDefined.Firmware)] = cachedDefined;
                _dynamicCache[cachedDynamic.SerialNumber] = cachedDynamic;
            } finally {
                _cacheLock.ExitWriteLock();
            }
        }

        /// <inheritdoc/>
        public static bool TryGetCachedSettings(EZDevice device, out DynamicSettingSet generalSet, out DynamicSettingSet factorySet)
            => Instance.TryGet(device, out generalSet, out factorySet);

        /// <inheritdoc/>
        public static bool TryGetCachedSettings(EZDevice device, out DynamicSettingCollection generalCollection, out DynamicSettingCollection factoryCollection)
            => Instance.TryGet(device, out generalCollection, out factoryCollection);

        /// <inheritdoc cref="TryGetCachedSettings(EZDevice, out DynamicSettingSet, out DynamicSettingSet)"/>
        public bool TryGet(EZDevice device, out DynamicSettingSet generalSet, out DynamicSettingSet factorySet) {
            if (device is null) throw new ArgumentNullException(nameof(device));
            
            // Clearing both outputs first means every false return leaves them null.
            generalSet = factorySet = null;

            // Casts each stored definition entry of the group back to a DynamicSettingInfo.
            IEnumerable<DynamicSettingInfo> SelectInfos(CachedDefinedSettings cached, EZDevice.DynamicSettingGroup group)
                => cached.Settings[group].Select(e => (DynamicSettingInfo) e);

            // A 5-second lock timeout returns false, the same result as a cache miss.
            if (!_cacheLock.TryEnterReadLock(5_000)) return false;
            try {

                // Only definitions are needed here, so a device whose serial was never cached
                // still gets sets as long as its type and firmware are known.
                if (!_definedCache.TryGetValue((device.Type, (uint) device.FirmwareNum), out CachedDefinedSettings cached)) return false;

                generalSet = new DynamicSettingSet(SelectInfos(cached, EZDevice.DynamicSettingGroup.GeneralSettings));
                factorySet = new DynamicSettingSet(SelectInfos(cached, EZDevice.DynamicSettingGroup.FactorySettings));
                return true;

            } finally {
                _cacheLock.ExitReadLock();
            }
        }

        /// <inheritdoc cref="TryGetCachedSettings(EZDevice, out DynamicSettingCollection, out DynamicSettingCollection)"/>
        public bool TryGet(EZDevice device, out DynamicSettingCollection generalCollection, out DynamicSettingCollection factoryCollection) {
            if (device is null) throw new ArgumentNullException(nameof(device));

            string serial = device.SerialNumber;
            var defined = (device.Type, (uint) device.FirmwareNum);

            generalCollection = factoryCollection = null;

            // Inner join on key and data type. A stored value with no definition, or whose data
            // type differs, is dropped, and so is a definition with no stored value. Example:
            // values {A:int, B:string} against definitions {A:int, B:int} yield only A.
            IEnumerable<DynamicSetting> SelectSettings(CachedDynamicSettings cachedInits, CachedDefinedSettings cachedInfos, EZDevice.DynamicSettingGroup group)
                => cachedInits.Settings[group].Join(cachedInfos.Settings[group],
                    cv => (cv.UniqueKey, cv.DataType),
                    ci => (ci.UniqueKey, ci.DataType),
                    (cv, ci) => new DynamicSetting(ci, cv.AsDataTypeValue()));

            if (!_cacheLock.TryEnterReadLock(5_000)) return false;
            try {

                // Both records are required, the values by serial and the definitions by type and
                // firmware; if either is missing, the method returns false with null outputs.
                if (!_dynamicCache.TryGetValue(serial, out CachedDynamicSettings cachedInits)) return false;
                if (!_definedCache.TryGetValue(defined, out CachedDefinedSettings cachedInfos)) return false;

                generalCollection = new DynamicSettingCollection(SelectSettings(cachedInits, cachedInfos, EZDevice.DynamicSettingGroup.GeneralSettings));
                factoryCollection = new DynamicSettingCollection(SelectSettings(cachedInits, cachedInfos, EZDevice.DynamicSettingGroup.FactorySettings));
                return true;

            } finally {
                _cacheLock.ExitReadLock();
            }
        }

        /// <summary>
        /// Appends ", " after each id, then trims trailing whitespace and trailing commas. Ids 1
        /// and 2 give "1, 2", and an empty sequence gives an empty string.
        /// </summary>
        internal static string FormatIDs<T>(IEnumerable<T> ids) => ids.Select(id => $"{id}, ").Aggregate(new StringBuilder(), (sb, id) => sb.Append(id)).ToString().TrimEnd().TrimEnd(',');

        #region File IO
        private enum CacheFileType { Invalid, Defined, Dynamic }
        /// <summary>
        /// Builds anchored patterns by filling the two name formats with groups. Device allows word
        /// characters and hyphens; firmware and serial allow digits and hyphens. Example:
        /// "defined_Foo_12" is Defined, "dynamic_12-34" is Dynamic, and "dynamic_A1" is Invalid and
        /// logged as improper.
        /// </summary>
        private CacheFileType GetFileType(string fileName) {

            const string patDevice = @"(?<device>(\w|-)+)";
            const string patDynamic = @"(?<serial>(\d|-)+)";
            const string patFirmware = @"(?<firmware>(\d|-)+)";

            string patDefined = "^" + string.Format(FIL_DEFINED_FORMAT, patDevice, patFirmware) + "$";
            string patDynamicSettings = "^" + string.Format(FIL_DYNAMIC_FORMAT, patDynamic) + "$";

            if (Regex.IsMatch(fileName, patDefined))
                return CacheFileType.Defined;

            if (Regex.IsMatch(fileName, patDynamicSettings))
                return CacheFileType.Dynamic;

            return CacheFileType.Invalid;
        }

        /// <summary>
        /// Opens the file read-only and hands the stream to the parser. Access, I/O and XML errors
        /// are logged and give false. The using declaration closes the file on both paths.
        /// </summary>
        private static bool TryRead(FileInfo file, Action<FileStream> streamReader) {
            try {
                using var stream = file.OpenRead() ;
                streamReader(stream);
                return true;

            } catch (Exception e) when (e is UnauthorizedAccessException || e is IOException || e is System.Xml.XmlException) {
                Console.WriteLine("Error: Problem reading cache file \"" + file.Name + "\". (" + e.Message + ")");
                return false;
            }
        }
        #endregion File IO
    }
}
