/*
 * Builds the EnergyPod's dynamic setting sets by layering versioned deltas over the matching
 * SpeedPodSettings sets. Each entry pairs a numeric id with a data type, a default value and a
 * label. The constants name the ids shared between deltas, while ids 130 to 139 appear as bare
 * numbers. The profile and general sets pass SpeedPod's base set and the deltas for firmware 30,
 * 32, 33, 35 and 41 to DefinedSet.PatchBaseSet in ascending order, and the factory set adds only a
 * firmware-30 delta. GetProfileSet also drops the old energy ids for firmware 35 and later, and
 * the nested SetDefiner registers the general and factory deltas by version.
 */
namespace CalvoMex.EZAnything.Data.DynamicSettings.DefinedSettings
{
    public static partial class EnergyPodSettings
    {
        /// <summary>
        /// Ids 200 to 217 hold the push measurement settings. They first appear in the firmware-30
        /// deltas and keep the same ids in every later version; V33 only relabels them from pinch
        /// to push wording and leaves their defaults alone.
        /// </summary>
        public const ushort ENRGY_PUSH_MODE = 200;
        public const ushort NRG_PUSH_METRIC = 201;
        public const ushort NRG_PUSH_UP_TOL = 203;
        public const ushort NRG_PUSH_LO_TOL = 204;
        public const ushort NRG_PUSH_UP_WRN = 205;
        public const ushort NRG_PUSH_LO_WRN = 206;
        public const ushort PUSH_UP_TOL_NBL = 207;
        public const ushort PUSH_LO_TOL_NBL = 208;
        public const ushort PUSH_UP_WRN_NBL = 209;
        public const ushort PUSH_LO_WRN_NBL = 210;
        /// <summary>
        /// Only GeneralChangesV30 defines PUSH_FINAL_MEAS, with default false; none of the profile
        /// deltas list it.
        /// </summary>
        public const ushort PUSH_FINAL_MEAS = 211;
        public const ushort PUSH_NUM_SAMPLE = 212;
        public const ushort ENRG_FORCE_UNIT = 214;
        public const ushort ENRG_FORCE_FREQ = 215;
        public const ushort PUSH_NOIS_THRSH = 217;
        /// <summary>
        /// Ids 600 to 609 take over, in firmware 35, the energy settings that firmware 30 placed at
        /// bare ids 130 to 139. Each keeps its type and default and its label as of V33, so 130
        /// maps to 600, 134 (Float 8, upper tolerance) maps to 604, and 139 maps to 609.
        /// </summary>
        public const ushort ENERGY_MODE_ENB = 600;
        public const ushort EN_UNCRTNTY_ENB = 601;
        /// <summary>
        /// Id 602 is declared as a Float with default 0 in both V35 deltas; it is the counterpart
        /// of id 132.
        /// </summary>
        public const ushort UNCERTAINTY_ENB = 602;
        public const ushort EN_UPR_TOLR_ENB = 603;
        public const ushort EN_UPR_TOLERANC = 604;
        public const ushort EN_LWR_TOLR_ENB = 605;
        public const ushort EN_LWR_TOLERANC = 606;
        public const ushort EN_SLF_CLOS_LMT = 607;
        public const ushort EN_GAP_TOLERANC = 608;
        public const ushort EN_PUSH_ENABLED = 609;
        /// <summary>
        /// Id 610 is added only by the firmware-41 deltas, as a Float with default 15.
        /// </summary>
        public const ushort MAX_RELEAS_ANGL = 610;

        #region Factroy Settings
        /// <summary>
        /// Ids 1048 to 1053 are the per-axis force offsets and scales listed in FactoryChangesV30,
        /// where every offset defaults to 0 and every scale to 1.
        /// </summary>
        public const ushort EN_FRCE_OFFST_X = 1048;
        public const ushort EN_FRCE_OFFST_Y = 1049;
        public const ushort EN_FRCE_OFFST_Z = 1050;
        public const ushort EN_SCALE_OFFSTX = 1051;
        public const ushort EN_SCALE_OFFSTY = 1052;
        public const ushort EN_SCALE_OFFSTZ = 1053;
        public const ushort EN_SCALE_OFFSTXYZ = 1056; 
        #endregion

        #region Profile Setttings
        /// <summary>
        /// Firmware-30 profile delta, with the energy settings at bare ids 130 to 139 plus the push
        /// settings from id 200 up. It is an expression-bodied property, so every read builds a new
        /// DefinedSet, and a caller that changes one returned set cannot affect the next read.
        /// Unlike GeneralChangesV30, it has no id 111 and no PUSH_FINAL_MEAS entry.
        /// </summary>
        public static DynamicSettingSet ProfileChangesV30 =>
           new DefinedSet
            {
                {
                    130,
                    CalvoMex.Enums.DataType.Bool,
                    true,
                    "Energy Module Enabled"
                },
                {
                    131,
                    CalvoMex.Enums.DataType.Bool,
                    false,
                    "Door Energy Uncertainity Enabled"
                },
                {
                    132,
                    CalvoMex.Enums.DataType.Float,
                    0f,
                    "Door Energy Uncertainity"
                },
                {
                    133,
                    CalvoMex.Enums.DataType.Bool,
                    true,
                    "Door Energy Upper Tolerance Enabled"
                },
                {
                    134,
                    CalvoMex.Enums.DataType.Float,
                    8f,
                    "Door Energy Upper Tolerance"
                },
                {
                    135,
                    CalvoMex.Enums.DataType.Bool,
                    false,
                    "Door Energy Lower Tolerance Enabled"
                },
                {
                    136,
                    CalvoMex.Enums.DataType.Float,
                    4f,
                    "Door Energy Lower Tolerance"
                },
                {
                    137,
                    CalvoMex.Enums.DataType.Float,
                    1f,
                    "Energy Self Closing Limit"
                },
                {
                    138,
                    CalvoMex.Enums.DataType.Float,
                    0.5f,
                    "Energy Gap Tolerance"
                },
                {
                    139,
                    CalvoMex.Enums.DataType.Bool,
                    false,
                    "Enable Force Mode"
                },
                {
                    ENRGY_PUSH_MODE,
                    CalvoMex.Enums.DataType.UEnum8,
                    (CalvoMex.DataTypes.Enum.UEnum8)0,
                    "Pinch Mode"
                },
                {
                    NRG_PUSH_METRIC,
                    CalvoMex.Enums.DataType.UEnum8,
                    (CalvoMex.DataTypes.Enum.UEnum8)0,
                    "Pinch Mesurement Metric"
                },
                {
                    NRG_PUSH_UP_TOL,
                    CalvoMex.Enums.DataType.Float,
                    5f,
                    "Upper Tolerance"
                },
                {
                    NRG_PUSH_LO_TOL,
                    CalvoMex.Enums.DataType.Float,
                    40f,
                    "Lower Tolerance"
                },
                {
                    NRG_PUSH_UP_WRN,
                    CalvoMex.Enums.DataType.Float,
                    35f,
                    "Upper Warning"
                },
                {
                    NRG_PUSH_LO_WRN,
                    CalvoMex.Enums.DataType.Float,
                    10f,
                    "Lower Warning"
                },
                {
                    PUSH_UP_TOL_NBL,
                    CalvoMex.Enums.DataType.Bool,
                    true,
                    "Upper Tolerance En"
                },
                {
                    PUSH_LO_TOL_NBL,
                    CalvoMex.Enums.DataType.Bool,
                    false,
                    "Lower Tolerance En"
                },
                {
                    PUSH_UP_WRN_NBL,
                    CalvoMex.Enums.DataType.Bool,
                    false,
                    "Upper Warn En"
                },
                {
                    PUSH_LO_WRN_NBL,
                    CalvoMex.Enums.DataType.Bool,
                    false,
                    "Lower Warn En"
                },
                {
                    PUSH_NUM_SAMPLE,
                    CalvoMex.Enums.DataType.UInt8,
                    (byte)3,
                    "Number of Measurements"
                },
                {
                    ENRG_FORCE_UNIT,
                    CalvoMex.Enums.DataType.UEnum8,
                    (CalvoMex.DataTypes.Enum.UEnum8)0,
                    "Pinch Force Unit"
                },
                {
                    ENRG_FORCE_FREQ,
                    CalvoMex.Enums.DataType.UEnum8,
                    (CalvoMex.DataTypes.Enum.UEnum8)0,
                    "Pinch sample frquency"
                },
                {
                    PUSH_NOIS_THRSH,
                    CalvoMex.Enums.DataType.Float,
                    1f,
                    "PINCH NOISE TH"
                }
            };

        /// <summary>
        /// Firmware-32 profile delta that lists only two ids already defined in V30. It comes after
        /// V30 in the PatchBaseSet call, so these two defaults are the ones carried forward. Every
        /// other V30 entry is simply not listed.
        /// </summary>
        public static DynamicSettingSet ProfileChangesV32 =>
            new DefinedSet
            {
                {
                    PUSH_UP_TOL_NBL,
                    CalvoMex.Enums.DataType.Bool,
                    false,
                    "Upper Tolerance En"
                }, //default changed from true to false
                {
                    PUSH_NOIS_THRSH,
                    CalvoMex.Enums.DataType.Float,
                    5f,
                    "PINCH NOISE TH"
                } //default changed from 1.0 to 5.0
            };

        /// <summary>
        /// Firmware-33 profile delta that relabels id 139 and the push ids with push wording. Every
        /// type and default is the same as before, and PUSH_UP_TOL_NBL stays false as V32 set it.
        /// ENRG_FORCE_UNIT, ENRG_FORCE_FREQ and PUSH_NOIS_THRSH are not listed, so they keep their
        /// V30 or V32 entries, including the older pinch labels and the noise threshold of 5.
        /// </summary>
        public static DynamicSettingSet ProfileChangesV33 =>
            new DefinedSet
            {
                {
                    139,
                    CalvoMex.Enums.DataType.Bool,
                    false,
                    "Enable Push Mode"
                },
                {
                    ENRGY_PUSH_MODE,
                    CalvoMex.Enums.DataType.UEnum8,
                    (CalvoMex.DataTypes.Enum.UEnum8)0,
                    "Push Force Type"
                },
                {
                    NRG_PUSH_METRIC,
                    CalvoMex.Enums.DataType.UEnum8,
                    (CalvoMex.DataTypes.Enum.UEnum8)0,
                    "Push Measurement Metric"
                },
                {
                    NRG_PUSH_UP_TOL,
                    CalvoMex.Enums.DataType.Float,
                    5f,
                    "Push Upper Tolerance"
                },
                {
                    NRG_PUSH_LO_TOL,
                    CalvoMex.Enums.DataType.Float,
                    40f,
                    "Push Lower Tolerance"
                },
                {
                    NRG_PUSH_UP_WRN,
                    CalvoMex.Enums.DataType.Float,
                    35f,
                    "Push Upper Warning"
                },
                {
                    NRG_PUSH_LO_WRN,
                    CalvoMex.Enums.DataType.Float,
                    10f,
                    "Push Lower Warning"
                },
                {
                    PUSH_UP_TOL_NBL,
                    CalvoMex.Enums.DataType.Bool,
                    false,
                    "Push Up Tol En"
                },
                {
                    PUSH_LO_TOL_NBL,
                    CalvoMex.Enums.DataType.Bool,
                    false,
                    "Push Low Tol En"
                },
                {
                    PUSH_UP_WRN_NBL,
                    CalvoMex.Enums.DataType.Bool,
                    false,
                    "Push Upper Warn En"
                },
                {
                    PUSH_LO_WRN_NBL,
                    CalvoMex.Enums.DataType.Bool,
                    false,
                    "Push Lower Warn En"
                },
                {
                    PUSH_NUM_SAMPLE,
                    CalvoMex.Enums.DataType.UInt8,
                    (byte)3,
                    "Push No. Samples"
                }
            };

        /// <summary>
        /// Firmware-35 profile delta that repeats the ten energy entries from 130 to 139 at the new
        /// ids 600 to 609, with the same types, defaults and labels. For example, "Energy Gap
        /// Tolerance" is Float 0.5 at 138 in V30 and again at 608 here. The old ids are not
        /// redefined in this delta; GetProfileSet removes most of them instead.
        /// </summary>
        public static DynamicSettingSet ProfileChangesV35 =>
            new DefinedSet
            {
                { 
                    ENERGY_MODE_ENB,
                    CalvoMex.Enums.DataType.Bool,
                    true,
                    "Energy Module Enabled"
                },
                {
                    EN_UNCRTNTY_ENB,
                    CalvoMex.Enums.DataType.Bool,
                    false,
                    "Door Energy Uncertainity Enabled"
                },
                {
                    UNCERTAINTY_ENB,
                    CalvoMex.Enums.DataType.Float,
                    0f,
                    "Door Energy Uncertainity"
                },
                {
                    EN_UPR_TOLR_ENB,
                    CalvoMex.Enums.DataType.Bool,
                    true,
                    "Door Energy Upper Tolerance Enabled"
                },
                {
                    EN_UPR_TOLERANC,
                    CalvoMex.Enums.DataType.Float,
                    8f,
                    "Door Energy Upper Tolerance"
                },
                {
                    EN_LWR_TOLR_ENB,
                    CalvoMex.Enums.DataType.Bool,
                    false,
                    "Door Energy Lower Tolerance Enabled"
                },
                {   
                    EN_LWR_TOLERANC,
                    CalvoMex.Enums.DataType.Float,
                    4f,
                    "Door Energy Lower Tolerance"
                },
                {
                    EN_SLF_CLOS_LMT,
                    CalvoMex.Enums.DataType.Float,
                    1f,
                    "Energy Self Closing Limit"
                },
                {   
                    EN_GAP_TOLERANC,
                    CalvoMex.Enums.DataType.Float,
                    0.5f,
                    "Energy Gap Tolerance"
                },
                {                       
                    EN_PUSH_ENABLED,
                    CalvoMex.Enums.DataType.Bool,
                    false,
                    "Enable Push Mode"
                }
            };
        /// <summary>
        /// Firmware-41 profile delta that adds only the release-angle setting at id 610.
        /// </summary>
        public static DynamicSettingSet ProfileChangesV41 =>
            new DefinedSet
            {                
                {   
                    MAX_RELEAS_ANGL,
                    CalvoMex.Enums.DataType.Float,
                    15f,
                    "Max Release Angle"
                }
            };

        /// <summary>
        /// Returns the composed EnergyPod profile set for a firmware number. Every delta from V30
        /// to V41 is applied whatever firmwareNum is, and the number only decides whether the old
        /// energy ids are dropped afterwards. For example, firmwareNum 32 still yields ids 600 to
        /// 610 alongside 130 to 139. Firmware 35 or 41 keeps 139 and 600 to 610 but loses 130 to
        /// 138.
        /// </summary>
        public static DynamicSettingSet GetProfileSet(int firmwareNum)
        {
            // The SpeedPod profile set is the base, and the deltas follow in ascending firmware
            // order. Where two deltas list the same id, such as PUSH_NOIS_THRSH in V30 and V32,
            // the later one is placed last, so its default of 5 rather than 1 is the one carried
            // forward.
            var set = DefinedSet.PatchBaseSet(SpeedPodSettings.ProfileSet, ProfileChangesV30, ProfileChangesV32, ProfileChangesV33, ProfileChangesV35, ProfileChangesV41);
            // From firmware 35 on, the energy values live at 600 to 608, so their copies at 130 to
            // 138 are removed. The profile removes these ids rather than repurposing them as
            // GeneralChangesV35 does. Id 139 is not removed, so its "Enable Push Mode" entry stays
            // beside EN_PUSH_ENABLED at 609. The test is >=, so firmwareNum 35 itself takes this
            // branch and 34 does not.
            if (firmwareNum >= 35)
            {
                set.Remove(130);
                set.Remove(131);
                set.Remove(132);
                set.Remove(133);
                set.Remove(134);
                set.Remove(135);
                set.Remove(136);
                set.Remove(137);
                set.Remove(138);
            }
            return set;
        }
        #endregion

        #region General Settings
        /// <summary>
        /// Firmware-30 general delta. It holds the same energy and push entries as the profile
        /// delta, plus id 111 (UInt16, default 1800) and PUSH_FINAL_MEAS. These are the entries
        /// SetDefiner registers under GeneralSettings for version 30.
        /// </summary>
        public static DynamicSettingSet GeneralChangesV30 =>
            new DefinedSet
            {
                {
                    111,
                    CalvoMex.Enums.DataType.UInt16, 
                    1800u,
                    "Download Buffer Size"
                },
                {
                    130,
                    CalvoMex.Enums.DataType.Bool,
                    true,
                    "Energy Module Enabled"
                },
                {
                    131,
                    CalvoMex.Enums.DataType.Bool,
                    false,
                    "Door Energy Uncertainity Enabled"
                },
                {
                    132,
                    CalvoMex.Enums.DataType.Float,
                    0f,
                    "Door Energy Uncertainity"
                },
                {
                    133,
                    CalvoMex.Enums.DataType.Bool,
                    true,
                    "Door Energy Upper Tolerance Enabled"
                },
                {
                    134,
                    CalvoMex.Enums.DataType.Float,
                    8f,
                    "Door Energy Upper Tolerance"
                },
                {
                    135,
                    CalvoMex.Enums.DataType.Bool,
                    false,
                    "Door Energy Lower Tolerance Enabled"
                },
                {   
                    136,
                    CalvoMex.Enums.DataType.Float,
                    4f,
                    "Door Energy Lower Tolerance"
                },
                {
                    137,
                    CalvoMex.Enums.DataType.Float,
                    1f,
                    "Energy Self Closing Limit"
                },
                {   
                    138,
                    CalvoMex.Enums.DataType.Float,
                    0.5f,
                    "Energy Gap Tolerance"
                },
                {                       
                    139,
                    CalvoMex.Enums.DataType.Bool,
                    false,
                    "Enable Force Mode"
                },
                {
                    ENRGY_PUSH_MODE,
                    CalvoMex.Enums.DataType.UEnum8,
                    (CalvoMex.DataTypes.Enum.UEnum8)0,
                    "Pinch Mode"
                },
                {
                    NRG_PUSH_METRIC,
                    CalvoMex.Enums.DataType.UEnum8,
                    (CalvoMex.DataTypes.Enum.UEnum8)0,
                    "Pinch Mesurement Metric"
                },
                {
                    NRG_PUSH_UP_TOL,
                    CalvoMex.Enums.DataType.Float,
                    5f,
                    "Upper Tolerance"
                },
                {
                    NRG_PUSH_LO_TOL,
                    CalvoMex.Enums.DataType.Float,
                    40f,
                    "Lower Tolerance"
                },
                {
                    NRG_PUSH_UP_WRN,
                    CalvoMex.Enums.DataType.Float,
                    35f,
                    "Upper Warning"
                },
                {
                    NRG_PUSH_LO_WRN,
                    CalvoMex.Enums.DataType.Float,
                    10f,
                    "Lower Warning"
                },
                {
                    PUSH_UP_TOL_NBL,
                    CalvoMex.Enums.DataType.Bool,
                    true,
                    "Upper Tolerance En"
                },
                {
                    PUSH_LO_TOL_NBL,
                    CalvoMex.Enums.DataType.Bool,
                    false,
                    "Lower Tolerance En"
                },
                {
                    PUSH_UP_WRN_NBL,
                    CalvoMex.Enums.DataType.Bool,
                    false,
                    "Upper Warn En"
                },
                {
                    PUSH_LO_WRN_NBL,
                    CalvoMex.Enums.DataType.Bool,
                    false,
                    "Lower Warn En"
                },
                {
                    PUSH_FINAL_MEAS,
                    CalvoMex.Enums.DataType.Bool,
                    false,
                    "Finsih Measurement?"
                },
                {
                    PUSH_NUM_SAMPLE,
                    CalvoMex.Enums.DataType.UInt8,
                    (byte)3,
                    "Number of Measurements"
                },
                {
                    ENRG_FORCE_UNIT,
                    CalvoMex.Enums.DataType.UEnum8,
                    (CalvoMex.DataTypes.Enum.UEnum8)0,
                    "Pinch Force Unit"
                },
                {
                    ENRG_FORCE_FREQ,
                    CalvoMex.Enums.DataType.UEnum8,
                    (CalvoMex.DataTypes.Enum.UEnum8)0,
                    "Pinch sample frquency"
                },
                {
                    PUSH_NOIS_THRSH,
                    CalvoMex.Enums.DataType.Float,
                    1f,
                    "PINCH NOISE TH"
                }
            };

        /// <summary>
        /// Firmware-32 general delta, identical in ids, types and defaults to ProfileChangesV32.
        /// </summary>
        public static DynamicSettingSet GeneralChangesV32 =>
            new DefinedSet
            {
                {
                    PUSH_UP_TOL_NBL,
                    CalvoMex.Enums.DataType.Bool, 
                    false,
                    "Upper Tolerance En"
                }, //default changed from true to false
                {
                    PUSH_NOIS_THRSH,
                    CalvoMex.Enums.DataType.Float,
                    5f,
                    "PINCH NOISE TH"
                } //default changed from 1.0 to 5.0
            };

        /// <summary>
        /// Firmware-33 general delta, identical to ProfileChangesV33. Id 139 gets the "Enable Push
        /// Mode" label with default false, and the push ids take the push wording.
        /// </summary>
        public static DynamicSettingSet GeneralChangesV33 =>
            new DefinedSet
            {
                {
                    139,
                    CalvoMex.Enums.DataType.Bool,
                    false, 
                    "Enable Push Mode"
                },
                {
                    ENRGY_PUSH_MODE,
                    CalvoMex.Enums.DataType.UEnum8,
                    (CalvoMex.DataTypes.Enum.UEnum8)0,
                    "Push Force Type"
                },
                {
                    NRG_PUSH_METRIC,
                    CalvoMex.Enums.DataType.UEnum8,
                    (CalvoMex.DataTypes.Enum.UEnum8)0,
                    "Push Measurement Metric"
                },
                {
                    NRG_PUSH_UP_TOL,
                    CalvoMex.Enums.DataType.Float,
                    5f,
                    "Push Upper Tolerance"
                },
                {
                    NRG_PUSH_LO_TOL,
                    CalvoMex.Enums.DataType.Float,
                    40f,
                    "Push Lower Tolerance"
                },
                {
                    NRG_PUSH_UP_WRN,
                    CalvoMex.Enums.DataType.Float,
                    35f,
                    "Push Upper Warning"
                },
                {
                    NRG_PUSH_LO_WRN,
                    CalvoMex.Enums.DataType.Float,
                    10f,
                    "Push Lower Warning"
                },
                {
                    PUSH_UP_TOL_NBL,
                    CalvoMex.Enums.DataType.Bool,
                    false,
                    "Push Up Tol En"
                },
                {
                    PUSH_LO_TOL_NBL,
                    CalvoMex.Enums.DataType.Bool,
                    false,
                    "Push Low Tol En"
                },
                {
                    PUSH_UP_WRN_NBL,
                    CalvoMex.Enums.DataType.Bool,
                    false,
                    "Push Upper Warn En"
                },
                {
                    PUSH_LO_WRN_NBL,
                    CalvoMex.Enums.DataType.Bool,
                    false,
                    "Push Lower Warn En"
                },
                {
                    PUSH_NUM_SAMPLE,
                    CalvoMex.Enums.DataType.UInt8,
                    (byte)3,
                    "Push No. Samples"
                }
            };

        /// <summary>
        /// Firmware-35 general delta. It moves the energy entries to 600 to 609 and gives ids 130
        /// to 138 new meanings and types. For example, 130 changes from Bool true "Energy Module
        /// Enabled" to UnixTime32 default 1 "Verification Date", 131 to 137 become Float test
        /// results defaulting to 0, and 138 becomes UEnum8 default 2. Id 139 is not redefined, so
        /// it keeps its V33 Bool entry.
        /// </summary>
        public static DynamicSettingSet GeneralChangesV35 =>
            new DefinedSet
            {
                {
                    130,
                    CalvoMex.Enums.DataType.UnixTime32,
                    (CalvoMex.DataTypes.DateTime.UnixTime32)1,
                    "Verification Date"
                },
                {
                    131,
                    CalvoMex.Enums.DataType.Float,
                    0f,
                    "Static Test"
                },
                {
                    132,
                    CalvoMex.Enums.DataType.Float,
                    0f,
                    "0.1 m/s Test"
                },
                {
                    133,
                    CalvoMex.Enums.DataType.Float,
                    0f,
                    "0.4 m/s Test"
                },
                {
                    134,
                    CalvoMex.Enums.DataType.Float,
                    0f,
                    "0.9 m/s Test"
                },
                {
                    135,
                    CalvoMex.Enums.DataType.Float,
                    0f,
                    "1.7 m/s Test"
                },
                {
                    136,
                    CalvoMex.Enums.DataType.Float,
                    0f,
                    "3.3 m/s Test"
                },
                {
                    137,
                    CalvoMex.Enums.DataType.Float,
                    0f,
                    "6.8 m/s Test"
                },
                {
                    138,
                    CalvoMex.Enums.DataType.UEnum8,
                    (CalvoMex.DataTypes.Enum.UEnum8)2,
                    "Verification Interval"
                },
                {
                    ENERGY_MODE_ENB,
                    CalvoMex.Enums.DataType.Bool,
                    true,
                    "Energy Module Enabled"
                },
                {
                    EN_UNCRTNTY_ENB,
                    CalvoMex.Enums.DataType.Bool,
                    false,
                    "Door Energy Uncertainity Enabled"
                },
                {
                    UNCERTAINTY_ENB,
                    CalvoMex.Enums.DataType.Float,
                    0f,
                    "Door Energy Uncertainity"
                },
                {
                    EN_UPR_TOLR_ENB,
                    CalvoMex.Enums.DataType.Bool,
                    true,
                    "Door Energy Upper Tolerance Enabled"
                },
                {
                    EN_UPR_TOLERANC,
                    CalvoMex.Enums.DataType.Float,
                    8f,
                    "Door Energy Upper Tolerance"
                },
                {
                    EN_LWR_TOLR_ENB,
                    CalvoMex.Enums.DataType.Bool,
                    false,
                    "Door Energy Lower Tolerance Enabled"
                },
                {   
                    EN_LWR_TOLERANC,
                    CalvoMex.Enums.DataType.Float,
                    4f,
                    "Door Energy Lower Tolerance"
                },
                {
                    EN_SLF_CLOS_LMT,
                    CalvoMex.Enums.DataType.Float,
                    1f,
                    "Energy Self Closing Limit"
                },
                {   
                    EN_GAP_TOLERANC,
                    CalvoMex.Enums.DataType.Float,
                    0.5f,
                    "Energy Gap Tolerance"
                },
                {                       
                    EN_PUSH_ENABLED,
                    CalvoMex.Enums.DataType.Bool,
                    false,
                    "Enable Push Mode"
                }
            };
        /// <summary>
        /// Firmware-41 general delta that adds only id 610 with default 15.
        /// </summary>
        public static DynamicSettingSet GeneralChangesV41 =>
            new DefinedSet
            {                
                {   
                    MAX_RELEAS_ANGL,
                    CalvoMex.Enums.DataType.Float,
                    15f,
                    "Max Release Angle"
                }

            };

        /// <summary>
        /// Composed general set with every delta from V30 to V41 applied over SpeedPod's general
        /// set. It takes no firmware number and removes nothing, so ids 130 to 138 carry their V35
        /// verification meanings and 139 stays beside 600 to 610. Each read rebuilds the whole set,
        /// because the property and every delta it uses are expression-bodied.
        /// </summary>
        public static DynamicSettingSet GeneralSet =>
            DefinedSet.PatchBaseSet(SpeedPodSettings.GeneralSet, GeneralChangesV30, GeneralChangesV32, GeneralChangesV33, GeneralChangesV35, GeneralChangesV41);

        #endregion

        #region FactorySettings
        /// <summary>
        /// Factory delta for firmware 30, adding force offsets that default to 0 and force scales
        /// that default to 1 for the X, Y and Z axes at ids 1048 to 1053.
        /// </summary>
        public static DynamicSettingSet FactoryChangesV30 =>
            new DefinedSet
            {
                {
                    EN_FRCE_OFFST_X,
                    CalvoMex.Enums.DataType.Float,
                    0f,
                    "Force Offset X"
                },
                {
                    EN_FRCE_OFFST_Y,
                    CalvoMex.Enums.DataType.Float,
                    0f,
                    "Force Offset Y"
                },
                {
                    EN_FRCE_OFFST_Z,
                    CalvoMex.Enums.DataType.Float,
                    0f,
                    "Force Offset Z"
                },
                {
                    EN_SCALE_OFFSTX,
                    CalvoMex.Enums.DataType.Float,
                    1f,
                    "Force Scale X"
                },
                {
                    EN_SCALE_OFFSTY  ,
                    CalvoMex.Enums.DataType.Float,
                    1f,
                    "Force Scale Y"
                },
                {
                    EN_SCALE_OFFSTZ,
                    CalvoMex.Enums.DataType.Float,
                    1f,
                    "Force Scale Z"
                }
            };

        /// <summary>
        /// Composed factory set: SpeedPod's factory set patched with the single firmware-30 delta,
        /// since no later factory deltas exist.
        /// </summary>
        public static DynamicSettingSet FactorySet =>
            DefinedSet.PatchBaseSet(SpeedPodSettings.FactorySet, FactoryChangesV30);

        #endregion
    }
}
