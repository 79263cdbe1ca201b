/*
 * Declares numeric setting keys and builds settings sets for the profile, general and factory
 * groups. Each set entry gives a key, a data type, a default value and a display label. Each group
 * has a base set plus change sets named by firmware version. The composed properties pass the base
 * first and then the change sets, in ascending version order, to DefinedSet.PatchBaseSet.
 * SetDefiner registers the general and factory base sets and change sets with
 * DefinedDynamicSettings, giving each change set its version number.
 */
using CalvoMex.DataTypes.DateTime;
using CalvoMex.DataTypes.Enum;
using CalvoMex.DataTypes.String;
using static CalvoMex.EZAnything.Data.Models.EZDevice;

using static CalvoMex.Enums.DataType;

namespace CalvoMex.EZAnything.Data.DynamicSettings.DefinedSettings
{
    public static class GenericPodSettings
    {
        /// <summary>
        /// Keys below 1000 belong to the general and profile sets. The factory keys (1012, 1033,
        /// 1111, and the literals 1026 and 1042 in the factory sets) are all 1000 or above.
        /// </summary>
        public const ushort KEY_PROFL_ALIAS = 75;
        public const ushort KEY_WFI_AP_SSID = 52;
        public const ushort KEY_WFI_AP_PASS = 53;
        public const ushort KEY_CURENT_TIME = 58;
        public const ushort KEY_DEPSLP_MODE = 59;
        public const ushort KEY_SDCRD_LOGGN = 60;
        public const ushort KEY_ACTVTE_DOOR = 62;
        public const ushort KEY_MANRCRD_MDE = 63;
        public const ushort KEY_DEV_SLP_TIM = 67;
        public const ushort KEY_MSSAGE_MODE = 69;
        public const ushort KEY_WIFI_AP_MOD = 70;
        public const ushort CSV_SAV_ALG_BUF = 77;
        public const ushort KEY_SAVE_SD_MMT = 78;
        public const ushort KEY_OPRATION_MD = 96;
        public const ushort MAX_NUM_SAMPLES = 97;
        public const ushort MIN_NUM_SAMPLES = 98;
        public const ushort MNL_REC_BUF_SIZ = 111;
        public const ushort MANUAL_SAVE_MDE = 114;
        public const ushort KEY_PROFILE_LOK = 140;

        public const ushort KEY_CALIBR_DATE = 1012;
        public const ushort KEY_CSV_MODENAB = 1033;
        public const ushort KEY_SERIAL_NUMB = 1111;

        /// <summary>
        /// Each expression-bodied property builds a new DefinedSet on every read, so changes made
        /// to one returned set are not seen by later reads.
        /// </summary>
        public static DynamicSettingSet ProfileBase => new DefinedSet
        {
            { KEY_PROFL_ALIAS, String, (NullTerminatedStringASCII)"DEFAULT", "Profile Display Name" },
        };

        /// <summary>
        /// The same three entries and defaults reappear in GeneralChangesV14, so the profile and
        /// general groups gain them at the same version.
        /// </summary>
        public static DynamicSettingSet ProfileChangesV14 => new DefinedSet
        {
            { MAX_NUM_SAMPLES, Byte, (byte)255, "Maximum Number of Samples" },
            { MIN_NUM_SAMPLES, Byte, (byte)0, "Minimum Number of Samples" },
            { KEY_OPRATION_MD, UnsignedByte, UEnum8.NOT_SET, "Operation Mode" },
        };

        public static DynamicSettingSet ProfileChangesV22 => new DefinedSet
        {
            { KEY_SAVE_SD_MMT, Boolean, false, "Save Measurement To CSV File" }
        };        

        public static DynamicSettingSet ProfileChangesV39 => new DefinedSet
        {
            { KEY_PROFILE_LOK, Boolean, false, "Profile Lock" }
        };

        /// <summary>
        /// A new profile change set belongs in this argument list at its numeric position, after 39
        /// if its version is higher.
        /// </summary>
        public static DynamicSettingSet ProfileSet => DefinedSet.PatchBaseSet(ProfileBase, ProfileChangesV14, ProfileChangesV22, ProfileChangesV39);        


        /// <summary>
        /// In the general group these entries carry no firmware number at registration. The time
        /// key starts at UnixTime32 0 and the sleep timer at 60.
        /// </summary>
        public static DynamicSettingSet GeneralBase => new DefinedSet
        {
            { KEY_WFI_AP_SSID, String, (NullTerminatedStringASCII)string.Empty, "Wi-Fi SSID" },
            { KEY_WFI_AP_PASS, String, (NullTerminatedStringASCII)string.Empty, "Wi-Fi Password" },
            { KEY_CURENT_TIME, UnsignedInt32Time, (UnixTime32)0, "Synchronize Current Time" },
            { KEY_DEPSLP_MODE, Boolean, false, "Deep Sleep Mode" },
            { KEY_SDCRD_LOGGN, Boolean, false, "SD Card Logging" },
            { KEY_ACTVTE_DOOR, UnsignedByte, UEnum8.NOT_SET, "Active Doors" },
            { KEY_MANRCRD_MDE, Boolean, false, "Manual Record Mode" },
            { KEY_DEV_SLP_TIM, UnsignedInt32, 60u, "Device Sleep Timer" },
            { KEY_WIFI_AP_MOD, Boolean, false, "Wi-Fi AP Mode" },
            { KEY_MSSAGE_MODE, UnsignedByte, UEnum8.ON_OFF_LED, "Message Mode" },
        };

        /// <summary>
        /// The general group gains the profile alias key only from version 5, with the same
        /// "DEFAULT" value as ProfileBase.
        /// </summary>
        public static DynamicSettingSet GeneralChangesV5 => new DefinedSet
        {
            { KEY_PROFL_ALIAS, String, (NullTerminatedStringASCII)"DEFAULT", "Profile Display Name" },
        };

        public static DynamicSettingSet GeneralChangesV14 => new DefinedSet
        {
            { MAX_NUM_SAMPLES, Byte, (byte)255, "Maximum Number of Samples" },
            { MIN_NUM_SAMPLES, Byte, (byte)0, "Minimum Number of Samples" },
            { KEY_OPRATION_MD, UnsignedByte, UEnum8.NOT_SET, "Operation Mode" },
        };

        public static DynamicSettingSet GeneralChangesV18 => new DefinedSet
        {
            { MNL_REC_BUF_SIZ, UnsignedInt32, 2000u, "Download Buffer Size" }
        };

        public static DynamicSettingSet GeneralChangesV19 => new DefinedSet
        {
            { CSV_SAV_ALG_BUF, Boolean, false, "CSV Save Algorithm Buffer" }
        };

        public static DynamicSettingSet GeneralChangesV21 => new DefinedSet
        {
            { MANUAL_SAVE_MDE, UnsignedByte, UEnum8.NOT_SET, "Manual Mode Save Mode" }
        };

        public static DynamicSettingSet GeneralChangesV22 => new DefinedSet
        {
            { KEY_SAVE_SD_MMT, Boolean, false, "Save Measurement To CSV File" }
        };

        /// <summary>
        /// V24 gives MAX_NUM_SAMPLES and MIN_NUM_SAMPLES again, which V14 set to 255 and 0, now
        /// with defaults 10 and 3. V24 comes after V14 both in GeneralSet and in
        /// RegisterDefinedSets.
        /// </summary>
        public static DynamicSettingSet GeneralChangesV24 => new DefinedSet
        {
            { MAX_NUM_SAMPLES, Byte, (byte)10, "Maximum Number of Samples" },
            { MIN_NUM_SAMPLES, Byte, (byte)3, "Minimum Number of Samples" },
        };

        public static DynamicSettingSet GeneralChangesV39 => new DefinedSet
        {
            { KEY_PROFILE_LOK, Boolean, false, "Profile Lock" }
        };

        public static DynamicSettingSet GeneralSet => DefinedSet.PatchBaseSet(
            GeneralBase,
            GeneralChangesV5,
            GeneralChangesV14,
            GeneralChangesV18,
            GeneralChangesV19,
            GeneralChangesV21,
            GeneralChangesV22,
            GeneralChangesV24,            
            GeneralChangesV39);


        /// <summary>
        /// Key 1026 here and key 1042 in FactoryChangesV23 are written as literals; no constant in
        /// this class names them.
        /// </summary>
        public static DynamicSettingSet FactoryBase => new DefinedSet
        {
            { KEY_SERIAL_NUMB, UnsignedInt16, (ushort)0, "Serial Number" },
            { KEY_CSV_MODENAB, Boolean, false, "CSV Module" },
            { 1026, UnsignedInt32, 60u, "Download Buffer Size" }            
        };

        public static DynamicSettingSet FactoryChangesV23 => new DefinedSet
        {
            { 1042, UnsignedByte, UEnum8.NOT_SET, "IOExpander Version" }
        };

        public static DynamicSettingSet FactoryChangesV36 => new DefinedSet
        {
            { KEY_CALIBR_DATE, UnsignedInt32Time, (UnixTime32)1, "Calibration Date" }
        };
        /// <summary>
        /// Factory base followed by the version 23 and version 36 change sets.
        /// </summary>
        public static DynamicSettingSet FactorySet => DefinedSet.PatchBaseSet(
            FactoryBase,
            FactoryChangesV23,        
            FactoryChangesV36);


        internal class SetDefiner : IDefineSettingSets
        {
            /// <summary>
            /// Base sets pass null as both device type and firmware number. Each change set passes
            /// its version as the fourth argument. Registration runs in ascending version across
            /// both groups, so FactoryChangesV23 sits between general versions 22 and 24. The casts
            /// to DefinedSet hold because every registered property returns a new DefinedSet.
            /// </summary>
            public void RegisterDefinedSets()
            {
                DefinedDynamicSettings.Register((DefinedSet)GeneralBase, DynamicSettingGroup.GeneralSettings, null, null);
                DefinedDynamicSettings.Register((DefinedSet)FactoryBase, DynamicSettingGroup.FactorySettings, null, null);
                // All profile sets are built above but are never registered
                // here.
                DefinedDynamicSettings.Register((DefinedSet)GeneralChangesV5, DynamicSettingGroup.GeneralSettings, null, 5);                
                DefinedDynamicSettings.Register((DefinedSet)GeneralChangesV14, DynamicSettingGroup.GeneralSettings, null, 14);
                DefinedDynamicSettings.Register((DefinedSet)GeneralChangesV18, DynamicSettingGroup.GeneralSettings, null, 18);
                DefinedDynamicSettings.Register((DefinedSet)GeneralChangesV19, DynamicSettingGroup.GeneralSettings, null, 19);
                DefinedDynamicSettings.Register((DefinedSet)GeneralChangesV21, DynamicSettingGroup.GeneralSettings, null, 21);
                DefinedDynamicSettings.Register((DefinedSet)GeneralChangesV22, DynamicSettingGroup.GeneralSettings, null, 22);
                DefinedDynamicSettings.Register((DefinedSet)FactoryChangesV23, DynamicSettingGroup.FactorySettings, null, 23);
                DefinedDynamicSettings.Register((DefinedSet)GeneralChangesV24, DynamicSettingGroup.GeneralSettings, null, 24);
                DefinedDynamicSettings.Register((DefinedSet)FactoryChangesV36, DynamicSettingGroup.FactorySettings, null, 36);
                DefinedDynamicSettings.Register((DefinedSet)GeneralChangesV39, DynamicSettingGroup.GeneralSettings, null, 39);
            }
        }
    }
}
