/*
 * Declares the numeric keys, data types, default values and display labels for three groups of
 * device settings: Profile, General and Factory. Each group has a base set plus change sets named
 * by version number. Every property getter builds a new DefinedSet by calling Add with a key, a
 * DataType, a default and a label, so each read returns a separate object. ProfileSet, GeneralSet
 * and FactorySet pass their base set, the matching InertialSettings set and their change sets, in
 * ascending version order, to DefinedSet.PatchBaseSet. SetDefiner separately registers the General
 * and Factory sets with DefinedDynamicSettings and tags each change set with its version number.
 */
using System;
using CalvoMex.DataTypes.DateTime;
using CalvoMex.DataTypes.Enum;
using CalvoMex.Enums;
using CalvoMex.EZAnything.Data.DynamicSettings.DefinedSettings;
using static CalvoMex.EZAnything.Data.Models.EZDevice;

namespace CalvoMex.EZAnything.Data.DynamicSettings.DefinedSettings
{
    /// <summary>
    /// Holds only constants and static get-only properties. It keeps no state between calls,
    /// because every property constructs its set from literals on each access. Later change sets
    /// often reuse a key from an earlier set with a new default, and in one case a new DataType, so
    /// the order in which sets are combined and registered matters as much as their contents.
    /// </summary>
    public static class SpeedPodSettings
    {
        #region Keys
        /// <summary>
        /// Keys are UInt16 identifiers and are always the first argument to Add. Numbers 1 to 138
        /// are used in the Profile and General sets, and numbers from 1007 upward in the Factory
        /// sets. The sequence has gaps: for example, 11, 18 and 20 to 30 are not declared. Before
        /// adding a key, also check the literal keys 123, 1026 and 1042 to 1047 used further down.
        /// </summary>
        public const UInt16 KEY_WP_WIN_RADS =  1;
        public const UInt16 KEY_CS_DOR_RADS =  2;
        public const UInt16 KEY_CS_LWR_TOLR =  3;
        public const UInt16 KEY_CS_UPR_TOLR =  4;
        /// <summary>
        /// Enable flags 5, 6, 9 and 10 pair with the float values at keys 3, 4, 7 and 8. In both
        /// base sets, only the upper tolerance flag (6) starts as true. Version 8 then sets flag 6
        /// back to false.
        /// </summary>
        public const UInt16 CS_LWR_TOL_NABL =  5;
        public const UInt16 CS_UPR_TOL_NABL =  6;
        public const UInt16 KEY_CS_UPR_WARG =  7;
        public const UInt16 KEY_CS_LWR_WARN =  8;
        public const UInt16 CS_UPR_WARN_ENB =  9;
        public const UInt16 CS_LWR_WARN_ENB = 10;
        public const UInt16 KEY_CS_GAP_TOLE = 12;
        public const UInt16 KEY_MEASR_ANGLE = 13;
        public const UInt16 KEY_MANGLE_ENAB = 14;
        public const UInt16 KEY_SSPEED_UNIT = 15;
        public const UInt16 KEY_POSITN_UNIT = 16;
        public const UInt16 KEY_GAPMODE_ENB = 17;
        public const UInt16 KEY_SPEED_ANGLE = 19;
        /// <summary>
        /// Keys 31 to 48 give each of the G, A and V waves a lower value, an upper value, an invert
        /// flag, a weight and an enable flag. Key 35, LATCH_SCORE_TOL, and key 38, DELAY_WIND_RISE,
        /// sit inside the same block.
        /// </summary>
        public const UInt16 KEY_GWAVE_LOWER = 31;
        public const UInt16 KEY_GWAVE_UPPER = 32;
        public const UInt16 KEY_AWAVE_UPPER = 33;
        public const UInt16 KEY_AWAVE_LOWER = 34;
        public const UInt16 LATCH_SCORE_TOL = 35;
        public const UInt16 KEY_VWAVE_UPPER = 36;
        public const UInt16 KEY_VWAVE_LOWER = 37;
        public const UInt16 DELAY_WIND_RISE = 38;
        public const UInt16 KEY_GWAVE_INVRT = 40;
        public const UInt16 KEY_AWAVE_INVRT = 41;
        public const UInt16 KEY_VWAVE_INVRT = 42;
        public const UInt16 KEY_GWAVE_WEIGH = 43;
        public const UInt16 KEY_AWAVE_WEIGH = 44;
        public const UInt16 KEY_VWAVE_WEIGH = 45;
        public const UInt16 KEY_GWAVE_NABLE = 46;
        public const UInt16 KEY_AWAVE_NABLE = 47;
        public const UInt16 KEY_VWAVE_NABLE = 48;
        public const UInt16 KEY_SPDMOD_NABL = 50;
        public const UInt16 KEY_WINMOD_NABL = 51;
        public const UInt16 KEY_WP_NOMINALS = 56;
        public const UInt16 KEY_LATCH_TABLE = 64;
        public const UInt16 KEY_WP_MAX_READ = 65;
        public const UInt16 KEY_SIN_MMT_SIG = 66;
        public const UInt16 KEY_SP_MAX_READ = 68;
        public const UInt16 KEY_VRT_HNG_GEO = 71;
        public const UInt16 KEY_WIND_MD_ENG = 74;
        public const UInt16 KEY_FRAMLES_WIN = 76;
        public const UInt16 KEY_CSV_SAV_MMT = 78;
        /// <summary>
        /// Door angle keys are not contiguous. Keys 79 to 83 hold the tolerances, their flags and
        /// the uncertainty. Key 93 enables the uncertainty, and key 102 enables the mode itself.
        /// </summary>
        public const UInt16 DA_UPR_TOL_NABL = 79;
        public const UInt16 DA_UPR_TOLERANC = 80;
        public const UInt16 DA_LWR_TOL_NABL = 81;
        public const UInt16 DA_LWR_TOLERANC = 82;
        public const UInt16 DA_UNCERTAINITY = 83;
        /// <summary>
        /// Hingetip keys are also split. Keys 84 to 88 hold the upper X and Y tolerances and the
        /// uncertainty. Key 94 enables the uncertainty, key 103 enables the mode, and keys 105 to
        /// 108 hold the lower X and Y tolerances added in version 16.
        /// </summary>
        public const UInt16 HT_UPR_TOL_X_EN = 84;
        public const UInt16 HT_UPPER_TOLR_X = 85;
        public const UInt16 HT_UPR_TOL_Y_EN = 86;
        public const UInt16 HT_UPPER_TOLR_Y = 87;
        public const UInt16 HT_UNCERTAINITY = 88;
        public const UInt16 FRCTN_NORM_NBLD = 89;
        public const UInt16 DS_UNCRTAINT_EN = 91;
        public const UInt16 FR_UNCERTAINITY = 92;
        public const UInt16 DA_UNCRTAINT_EN = 93;
        public const UInt16 HT_UNCRTAINT_EN = 94;
        public const UInt16 FR_UNCRTAINT_EN = 95;
        /// <summary>
        /// SELF_CLOS_LIMIT first appears in the version 14 change sets, with a default of
        /// float.MaxValue.
        /// </summary>
        public const UInt16 SELF_CLOS_LIMIT = 99;
        public const UInt16 DS_UNCERTAINITY = 100;
        public const UInt16 WS_TOLR_ENABLED = 101;
        public const UInt16 DA_MODE_ENABLED = 102;
        public const UInt16 HT_MODE_ENABLED = 103;
        public const UInt16 FR_MODE_ENABLED = 104;
        public const UInt16 HT_LWR_TOL_X_EN = 105;
        public const UInt16 HT_LOWER_TOLR_X = 106;
        public const UInt16 HT_LWR_TOL_Y_EN = 107;
        public const UInt16 HT_LOWER_TOLR_Y = 108;
        public const UInt16 WP_SIGMA_NABLED = 109;
        /// <summary>
        /// KEY_FR_NOMINALS is given the same 2 by 2 float array as KEY_WP_NOMINALS, but it is only
        /// added in version 16.
        /// </summary>
        public const UInt16 KEY_FR_NOMINALS = 110;
        public const UInt16 KEY_INRTAL_FREQ = 112;
        public const UInt16 MGAP_GAPS_COUNT = 113;
        /// <summary>
        /// Spring keys run from 116 to 124. Key 123 has no named constant and is added only as a
        /// literal in ProfileChangesV27.
        /// </summary>
        public const UInt16 SPRING_MODE_ENB = 116;
        public const UInt16 SPRG_UPR_TOL_EN = 117;
        public const UInt16 SPRNG_UPPER_TOL = 118;
        public const UInt16 SPRG_LWR_TOL_EN = 119;
        public const UInt16 SPRNG_LOWER_TOL = 120;
        public const UInt16 SPRG_UNCERTAINT = 121;
        public const UInt16 SPRG_UNCRTNT_EN = 122;
        public const UInt16 SPRG_UNI_DIR_EN = 124;
        /// <summary>
        /// Friction tolerance values (125, 126) and their enable flags (127, 128) arrive together
        /// in version 28. KEY_FRCTN_SLOPE (129) appears in version 28 and is re-added in version 40
        /// with a different default and label.
        /// </summary>
        public const UInt16 FRICTION_UP_TOL = 125;
        public const UInt16 FRCTION_LOW_TOL = 126;
        public const UInt16 FR_LOWER_TOL_EN = 127;
        public const UInt16 FR_UPPER_TOL_EN = 128;
        public const UInt16 KEY_FRCTN_SLOPE = 129;
        /// <summary>
        /// Keys 130 to 138 are used only by GeneralChangesV34. The Profile sets never add them.
        /// </summary>
        public const UInt16 KEY_VERIFY_DATE = 130;
        public const UInt16 KEY_TEST_STATIC = 131;
        public const UInt16 KEY_TEST_6DEGPS = 132;
        public const UInt16 KEY_TEST_25DGPS = 133;
        public const UInt16 KEY_TEST_50DGPS = 134;
        public const UInt16 KEY_TEST_100DPS = 135;
        public const UInt16 KEY_TEST_190DPS = 136;
        public const UInt16 KEY_TEST_390DPS = 137;
        public const UInt16 KEY_VERF_INTRVL = 138;

        /// <summary>
        /// Factory keys start at 1007. Apart from the literal keys 1026 and 1042 to 1047, every
        /// Factory Add call uses a constant from this block.
        /// </summary>
        public const UInt16 KEY_BTH_ENABLED = 1007;
        public const UInt16 KEY_WIFI_ENABLD = 1008;
        public const UInt16 KEY_USAGE_COUNT = 1009;
        public const UInt16 KEY_CODE_ENTERD = 1011;
        public const UInt16 KEY_CALIBR_DATE = 1012;
        public const UInt16 KEY_ALOWD_MODES = 1013;
        /// <summary>
        /// The X, Y and Z offsets (1015 to 1017) are in FactoryBase with default 0. The scales are
        /// added in FactoryChangesV6 with default 1. The scale keys are not consecutive: X is 1018,
        /// while Y and Z are 1031 and 1032.
        /// </summary>
        public const UInt16 KEY_100G_X_OFFS = 1015;
        public const UInt16 KEY_100G_Y_OFFS = 1016;
        public const UInt16 KEY_100G_Z_OFFS = 1017;
        public const UInt16 KEY_100G_X_SCAL = 1018;
        public const UInt16 KEY_100G_Y_SCAL = 1031;
        public const UInt16 KEY_100G_Z_SCAL = 1032;
        /// <summary>
        /// Module flags 1034 to 1037 come from Factory versions 8 and 14. Flags 1038 to 1041 below
        /// come from Factory version 24. All of them default to false.
        /// </summary>
        public const UInt16 KEY_FAC_WINMODL = 1034;
        public const UInt16 KEY_DR_ANG_MODL = 1035;
        public const UInt16 KEY_HINGETP_MDL = 1036;
        public const UInt16 KEY_FRCTION_MDL = 1037;

        public const UInt16 TRAJECTORY_MODL = 1038;
        public const UInt16 UNIV_HINGE_MODL = 1039;
        public const UInt16 SLIDIN_DOOR_MDL = 1040;
        public const UInt16 LTCH_ANLYSIS_MD = 1041;
        #endregion Keys

        /// <summary>
        /// Profile starting set. It matches GeneralBase entry for entry except in two ways: it
        /// lacks KEY_SSPEED_UNIT and KEY_POSITN_UNIT, and it starts KEY_GWAVE_NABLE as true instead
        /// of false.
        /// </summary>
        public static DynamicSettingSet ProfileBase
        {
            get
            {
                DefinedSet set = new DefinedSet();
                // Each default is written in the C# type that matches its DataType argument. Float
                // entries use f-suffixed literals, and other entries use explicit casts to byte,
                // UInt32, UEnum8, UEnum32 or UnixTime32. Keep that pairing when adding entries.
                // The one exception is the UInt16 entry, which takes the plain literal 75.
                set.Add(KEY_WP_WIN_RADS, DataType.Float, 500f, "Window Radius");
                set.Add(KEY_CS_DOR_RADS, DataType.Float, 1000f, "Door Radius");
                set.Add(KEY_CS_LWR_TOLR, DataType.Float, 600f, "Lower Tolerance");
                set.Add(KEY_CS_UPR_TOLR, DataType.Float, 1200f, "Upper Tolerance");
                set.Add(CS_LWR_TOL_NABL, DataType.Boolean, false, "Lower Tol Enabled");

                // Starts as true here. ProfileChangesV8 re-adds the same key with false.
                set.Add(CS_UPR_TOL_NABL, DataType.Boolean, true, "Upper Tol Enabled");
                set.Add(KEY_CS_UPR_WARG, DataType.Float, 1100f, "Upper Warning");
                set.Add(KEY_CS_LWR_WARN, DataType.Float, 700f, "Lower Warning");
                set.Add(CS_UPR_WARN_ENB, DataType.Boolean, false, "Upper Warning Enabled");
                set.Add(CS_LWR_WARN_ENB, DataType.Boolean, false, "Lower Warning Enabled");

                set.Add(KEY_CS_GAP_TOLE, DataType.Float, 200f, "Gap Tolerance");
                set.Add(KEY_MEASR_ANGLE, DataType.Float, 15f, "M Angle");
                set.Add(KEY_MANGLE_ENAB, DataType.Boolean, false, "M Angle Enabled");
                set.Add(KEY_GAPMODE_ENB, DataType.Boolean, false, "Gap Mode Enabled");
                set.Add(KEY_SPEED_ANGLE, DataType.Float, 5f, "Speed Angle");

                set.Add(KEY_GWAVE_LOWER, DataType.Float, 11.6f, "GWave Lower");
                set.Add(KEY_GWAVE_UPPER, DataType.Float, 11.6f, "GWave Upper");
                set.Add(KEY_AWAVE_UPPER, DataType.Float, 0.15f, "AWave Upper");
                set.Add(KEY_AWAVE_LOWER, DataType.Float, 0.1f, "AWave Lower");
                // Starts at 1.1 here. ProfileChangesV8 re-adds it with 0f.
                set.Add(LATCH_SCORE_TOL, DataType.Float, 1.1f, "Latch Score Tolerance");

                set.Add(KEY_VWAVE_UPPER, DataType.Float, 0.2f, "V Upper");
                set.Add(KEY_VWAVE_LOWER, DataType.Float, 0.2f, "V Lower");
                set.Add(DELAY_WIND_RISE, DataType.UInt16, 75, "Delay Window Rise");

                set.Add(KEY_GWAVE_INVRT, DataType.Boolean, true, "G Inverted");
                set.Add(KEY_AWAVE_INVRT, DataType.Boolean, false, "A Inverted");
                set.Add(KEY_VWAVE_INVRT, DataType.Boolean, false, "V Inverted");
                set.Add(KEY_GWAVE_WEIGH, DataType.Float, 2f, "G Weight");
                set.Add(KEY_AWAVE_WEIGH, DataType.Float, 1f, "A Weight");
                set.Add(KEY_VWAVE_WEIGH, DataType.Float, 1f, "V Weight");
                // G is the only wave enabled in the Profile base. Its weight of 2f is twice the A
                // and V weights. GeneralBase adds this key with false instead.
                set.Add(KEY_GWAVE_NABLE, DataType.Boolean, true, "G Enabled");
                set.Add(KEY_AWAVE_NABLE, DataType.Boolean, false, "A Enabled");
                set.Add(KEY_VWAVE_NABLE, DataType.Boolean, false, "V Enabled");

                set.Add(KEY_SPDMOD_NABL, DataType.Boolean, true, "Speed Mode Enabled");
                set.Add(KEY_WINMOD_NABL, DataType.Boolean, false, "Window Vibration Enabled");

                // Two rows of two floats. For example, nominals[1,0] is 1400f and nominals[0,1] is
                // 25f. A new array is created on every read of the property, so changing one set's
                // array does not affect another read.
                float[,] nominals = new float[,] { { 600f, 25f }, { 1400f, 35f } };
                set.Add(KEY_WP_NOMINALS, DataType.FloatArray2D, nominals, "WP Nominals");
                // A zero-row, 22-column array of UEnum8. It has Length 0 while GetLength(1) is 22,
                // so the table starts empty but the column count is already fixed.
                set.Add(KEY_LATCH_TABLE, DataType.OpticalLatchTimeArray2D, new UEnum8[0, 22], "Latch Table");
                set.Add(KEY_WP_MAX_READ, DataType.Byte, (byte)3, "WP Max Readings");
                set.Add(KEY_SIN_MMT_SIG, DataType.Float, 3.25F, "Single MMT Uncertainty");
                set.Add(KEY_SP_MAX_READ, DataType.Byte, (byte)5, "SP Max Readings");
                // Traced through the Profile chain, this key is true here, false in version 9 and
                // true again in version 25. The last change set in PatchBaseSet's argument list to
                // mention it therefore carries true.
                set.Add(KEY_VRT_HNG_GEO, DataType.Boolean, true, "Vertical Hinge Geometry");
                set.Add(KEY_WIND_MD_ENG, DataType.Boolean, false, "Window Mode Engineering");

                return set;

            }
        }

        /// <summary>
        /// Adds only the frameless window key, typed Boolean. Version 26 adds the same key again as
        /// an Enumeration, so its DataType differs between versions.
        /// </summary>
        public static DynamicSettingSet ProfileChangesV7
        {
            get
            {
                var set = new DefinedSet();
                set.Add(KEY_FRAMLES_WIN, DataType.Boolean, false, "Frameless Window");

                return set;
            }
        }

        /// <summary>
        /// Re-adds two keys from ProfileBase with new defaults: the upper tolerance flag becomes
        /// false and the latch score tolerance becomes 0f. Unlike GeneralChangesV8, it does not add
        /// KEY_CSV_SAV_MMT.
        /// </summary>
        public static DynamicSettingSet ProfileChangesV8
        {
            get
            {
                var set = new DefinedSet();
                set.Add(CS_UPR_TOL_NABL, DataType.Boolean, false, "Upper Tol Enabled");
                set.Add(LATCH_SCORE_TOL, DataType.Float, 0f, "Latch Score Tolerance");

                return set;
            }
        }

        /// <summary>
        /// Re-adds the vertical hinge geometry key with false. ProfileChangesV25 sets it back to
        /// true.
        /// </summary>
        public static DynamicSettingSet ProfileChangesV9
        {
            get
            {
                var set = new DefinedSet();
                set.Add(KEY_VRT_HNG_GEO, DataType.Boolean, false, "Vertical Hinge Geometry");

                return set;
            }
        }

        /// <summary>
        /// Introduces the door angle, hingetip, door speed and friction uncertainty keys, plus the
        /// self-closing limit. Every float value defaults to float.MaxValue except the door angle
        /// lower tolerance, which defaults to float.MinValue. Each of their enable flags defaults
        /// to false. Friction normalization is the only flag here that starts as true.
        /// </summary>
        public static DynamicSettingSet ProfileChangesV14
        {
            get
            {
                var set = new DefinedSet();
                set.Add(DA_UPR_TOL_NABL, DataType.Boolean, false, "Door Angle Upper Tolerance Enabled");
                set.Add(DA_UPR_TOLERANC, DataType.Float, float.MaxValue, "Door Angle Upper Tolerance");
                set.Add(DA_LWR_TOL_NABL, DataType.Boolean, false, "Door Angle Lower Tolerance Enabled");
                set.Add(DA_LWR_TOLERANC, DataType.Float, float.MinValue, "Door Angle Lower Tolerance");
                set.Add(DA_UNCERTAINITY, DataType.Float, float.MaxValue, "Door Angle Uncertainity");

                set.Add(HT_UPR_TOL_X_EN, DataType.Boolean, false, "Hingetip Upper Tolerance X Enabled");
                set.Add(HT_UPPER_TOLR_X, DataType.Float, float.MaxValue, "Hingetip Upper Tolerance X");
                set.Add(HT_UPR_TOL_Y_EN, DataType.Boolean, false, "Hingetip Upper Tolerance Y Enabled");
                set.Add(HT_UPPER_TOLR_Y, DataType.Float, float.MaxValue, "Hingetip Upper Tolerance Y");
                set.Add(HT_UNCERTAINITY, DataType.Float, float.MaxValue, "Hingetip Uncertainity");

                set.Add(DS_UNCERTAINITY, DataType.Float, float.MaxValue, "Door Speed Uncertainity");
                set.Add(DS_UNCRTAINT_EN, DataType.Boolean, false, "Door Speed Uncertainity Enabled");
                set.Add(FR_UNCERTAINITY, DataType.Float, float.MaxValue, "Friction Uncertainity ");
                set.Add(FR_UNCRTAINT_EN, DataType.Boolean, false, "Friction Uncertainity Enabled");
                set.Add(FRCTN_NORM_NBLD, DataType.Boolean, true, "Friction Normalization enabled");
                set.Add(DA_UNCRTAINT_EN, DataType.Boolean, false, "Door Angle Uncertainity Enabled");
                set.Add(HT_UNCRTAINT_EN, DataType.Boolean, false, "Hingetip Uncertainity Enabled");

                set.Add(SELF_CLOS_LIMIT, DataType.Float, float.MaxValue, "Self Closing Limit");

                // DA_MODE_ENABLED is first added here with true. Versions 16 and 35 add it again,
                // with true and false respectively.
                set.Add(DA_MODE_ENABLED, DataType.Boolean, true, "Window Shake Measurement Uncertainity enabled");
                return set;
            }
        }

        /// <summary>
        /// Turns on the door angle, hingetip, friction and window shake options. It also adds the
        /// hingetip lower tolerances with false flags and float.MaxValue values, and the friction
        /// nominals array.
        /// </summary>
        public static DynamicSettingSet ProfileChangesV16
        {
            get
            {
                var set = new DefinedSet();
                set.Add(DA_MODE_ENABLED, DataType.Boolean, true, "Door Angle enabled");
                set.Add(HT_MODE_ENABLED, DataType.Boolean, true, "HingeTip enabled");
                set.Add(FR_MODE_ENABLED, DataType.Boolean, true, "Friction enabled");
                set.Add(WS_TOLR_ENABLED, DataType.Boolean, true, "Window Shake Tolerance enabled");
                set.Add(WP_SIGMA_NABLED, DataType.Boolean, true, "Window Shake Measurement Uncertainity enabled");

                set.Add(HT_LWR_TOL_X_EN, DataType.Boolean, false, "Hingetip Lower Tolerance X Enabled");
                set.Add(HT_LOWER_TOLR_X, DataType.Float, float.MaxValue, "Hingetip Lower Tolerance X");
                set.Add(HT_LWR_TOL_Y_EN, DataType.Boolean, false, "Hingetip Lower Tolerance Y Enabled");
                set.Add(HT_LOWER_TOLR_Y, DataType.Float, float.MaxValue, "Hingetip Lower Tolerance Y");

                set.Add(WP_SIGMA_NABLED, DataType.Boolean, true, "Window Shake Measurement Uncertainity enabled");
                float[,] nominals = new float[,] { { 600f, 25f }, { 1400f, 35f } };
                set.Add(KEY_FR_NOMINALS, DataType.FloatArray2D, nominals, "FR Nominals");
                return set;
            }
        }

        /// <summary>
        /// Adds the gap count for multigap mode as a byte, with default 1.
        /// </summary>
        public static DynamicSettingSet ProfileChangesV21
        {
            get
            {
                var set = new DefinedSet();
                set.Add(MGAP_GAPS_COUNT, DataType.Byte, (byte)1, "Number of Gaps in Multigap mode");
                return set;
            }
        }

        /// <summary>
        /// Re-adds the vertical hinge geometry key with true, reversing the false from version 9.
        /// </summary>
        public static DynamicSettingSet ProfileChangesV25
        {
            get
            {
                var set = new DefinedSet();
                set.Add(KEY_VRT_HNG_GEO, DataType.Boolean, true, "Vertical Hinge Geometry");
                return set;
            }
        }

        /// <summary>
        /// Re-adds KEY_FRAMLES_WIN as an Enumeration with (UEnum8)0, replacing the Boolean
        /// definition from version 7.
        /// </summary>
        public static DynamicSettingSet ProfileChangesV26
        {
            get
            {
                var set = new DefinedSet();
                set.Add(KEY_FRAMLES_WIN, DataType.Enumeration, (UEnum8)0, "Framelwss Window Sensitivity");
                return set;
            }
        }

        /// <summary>
        /// Spring settings. All flags start as true and all values start at float.MaxValue. This
        /// set has two more entries than GeneralChangesV27: the literal key 123 and
        /// SPRG_UNI_DIR_EN.
        /// </summary>
        public static DynamicSettingSet ProfileChangesV27
        {
            get
            {
                var set = new DefinedSet();
                set.Add(SPRING_MODE_ENB, DataType.Boolean, true, "Spring enabled");
                set.Add(SPRG_UPR_TOL_EN, DataType.Boolean, true, "Spring Upper Tolerance enabled");
                set.Add(SPRNG_UPPER_TOL, DataType.Float, float.MaxValue, "Spring Upper Tolerance");
                set.Add(SPRG_LWR_TOL_EN, DataType.Boolean, true, "Spring Lower Tolerance enabled");
                set.Add(SPRNG_LOWER_TOL, DataType.Float, float.MaxValue, "Spring Lower Tolerance");
                set.Add(SPRG_UNCERTAINT, DataType.Float, float.MaxValue, "Spring Uncertainity");
                set.Add(SPRG_UNCRTNT_EN, DataType.Boolean, true, "Spring Uncertainity enabled");
                // Key 123 has no constant in the Keys region. It falls between SPRG_UNCRTNT_EN
                // (122) and SPRG_UNI_DIR_EN (124).
                set.Add(123, DataType.Boolean, true, "Spring Vector Check enabled");
                set.Add(SPRG_UNI_DIR_EN, DataType.Boolean, true, "Spring Unidirectional enabled");
                return set;
            }
        }

        /// <summary>
        /// Friction tolerances start at float.MaxValue, and both of their enable flags start as
        /// true. The slope also starts at float.MaxValue until version 40 re-adds it.
        /// </summary>
        public static DynamicSettingSet ProfileChangesV28
        {
            get
            {
                var set = new DefinedSet();
                set.Add(FRICTION_UP_TOL, DataType.Float, float.MaxValue, "Friction Upper Tolerance");
                set.Add(FRCTION_LOW_TOL, DataType.Float, float.MaxValue, "Friction Lower Tolerance");

                set.Add(FR_LOWER_TOL_EN, DataType.Boolean, true, "Friction Lower Tolerance Enabled");
                set.Add(FR_UPPER_TOL_EN, DataType.Boolean, true, "Friction Upper Tolerance Enabled");
                set.Add(KEY_FRCTN_SLOPE, DataType.Float, float.MaxValue, "Friction Slope");
                return set;
            }
        }

        /// <summary>
        /// Re-adds the four mode flags from versions 16 and 27 with false. The keys stay defined,
        /// but their defaults flip from true to false.
        /// </summary>
        public static DynamicSettingSet ProfileChangesV35
        {
            get
            {
                var set = new DefinedSet();
                set.Add(DA_MODE_ENABLED, DataType.Boolean, false, "Door Angle enabled");
                set.Add(HT_MODE_ENABLED, DataType.Boolean, false, "HingeTip enabled");
                set.Add(FR_MODE_ENABLED, DataType.Boolean, false, "Friction enabled");
                set.Add(SPRING_MODE_ENB, DataType.Boolean, false, "Spring enabled");

                return set;
            }
        }

        /// <summary>
        /// Re-adds KEY_FRCTN_SLOPE with 0f and a new label, replacing the float.MaxValue default
        /// from version 28.
        /// </summary>
        public static DynamicSettingSet ProfileChangesV40
        {
            get
            {
                var set = new DefinedSet();
                set.Add(KEY_FRCTN_SLOPE, DataType.Float, 0f, "Friction-Speed Scale");

                return set;
            }
        }

        /// <summary>
        /// Combined Profile definition, built fresh on every read. It is the only property in this
        /// class that reads the Profile change sets. SetDefiner does not register any Profile set.
        /// </summary>
        public static DynamicSettingSet ProfileSet
        {
            get
            {
                // Arguments go base first, then InertialSettings.ProfileSet, then change sets in
                // ascending version order. Reordering them changes which set comes last for a
                // repeated key such as KEY_VRT_HNG_GEO or DA_MODE_ENABLED.
                return DefinedSet.PatchBaseSet(
                    ProfileBase,
                    InertialSettings.ProfileSet,
                    SpeedPodSettings.ProfileChangesV7,
                    SpeedPodSettings.ProfileChangesV8,
                    SpeedPodSettings.ProfileChangesV9,
                    SpeedPodSettings.ProfileChangesV14,
                    SpeedPodSettings.ProfileChangesV16,
                    SpeedPodSettings.ProfileChangesV21,
                    SpeedPodSettings.ProfileChangesV25,
                    SpeedPodSettings.ProfileChangesV26,
                    SpeedPodSettings.ProfileChangesV27,
                    SpeedPodSettings.ProfileChangesV28,
                    SpeedPodSettings.ProfileChangesV35,
                    SpeedPodSettings.ProfileChangesV40);
            }
        }

        /// <summary>
        /// General starting set, registered directly by SetDefiner. Compared with ProfileBase, it
        /// adds the two unit enumerations and starts KEY_GWAVE_NABLE as false.
        /// </summary>
        public static DynamicSettingSet GeneralBase
        {
            get
            {
                DefinedSet set = new DefinedSet();
                set.Add(KEY_WP_WIN_RADS, DataType.Float, 500f, "Window Radius");
                set.Add(KEY_CS_DOR_RADS, DataType.Float, 1000f, "Door Radius");
                set.Add(KEY_CS_LWR_TOLR, DataType.Float, 600f, "Lower Tolerance");
                set.Add(KEY_CS_UPR_TOLR, DataType.Float, 1200f, "Upper Tolerance");
                set.Add(CS_LWR_TOL_NABL, DataType.Boolean, false, "Lower Tol Enabled");

                set.Add(CS_UPR_TOL_NABL, DataType.Boolean, true, "Upper Tol Enabled");
                set.Add(KEY_CS_UPR_WARG, DataType.Float, 1100f, "Upper Warning");
                set.Add(KEY_CS_LWR_WARN, DataType.Float, 700f, "Lower Warning");
                set.Add(CS_UPR_WARN_ENB, DataType.Boolean, false, "Upper Warning Enabled");
                set.Add(CS_LWR_WARN_ENB, DataType.Boolean, false, "Lower Warning Enabled");

                set.Add(KEY_CS_GAP_TOLE, DataType.Float, 200f, "Gap Tolerance");
                set.Add(KEY_MEASR_ANGLE, DataType.Float, 15f, "M Angle");
                set.Add(KEY_MANGLE_ENAB, DataType.Boolean, false, "M Angle Enabled");
                // Speed and position unit entries exist only in the General chain, as UEnum8
                // enumerations with defaults 1 and 0.
                set.Add(KEY_SSPEED_UNIT, DataType.Enumeration, (UEnum8)1, "Speed Unit");
                set.Add(KEY_POSITN_UNIT, DataType.Enumeration, (UEnum8)0, "Position Unit");
                set.Add(KEY_GAPMODE_ENB, DataType.Boolean, false, "Gap Mode Enabled");
                set.Add(KEY_SPEED_ANGLE, DataType.Float, 5f, "Speed Angle");

                set.Add(KEY_GWAVE_LOWER, DataType.Float, 11.6f, "GWave Lower");
                set.Add(KEY_GWAVE_UPPER, DataType.Float, 11.6f, "GWave Upper");
                set.Add(KEY_AWAVE_UPPER, DataType.Float, 0.15f, "AWave Upper");
                set.Add(KEY_AWAVE_LOWER, DataType.Float, 0.1f, "AWave Lower");
                set.Add(LATCH_SCORE_TOL, DataType.Float, 1.1f, "Latch Score Tolerance");

                set.Add(KEY_VWAVE_UPPER, DataType.Float, 0.2f, "V Upper");
                set.Add(KEY_VWAVE_LOWER, DataType.Float, 0.2f, "V Lower");
                set.Add(DELAY_WIND_RISE, DataType.UInt16, 75, "Delay Window Rise");

                set.Add(KEY_GWAVE_INVRT, DataType.Boolean, true, "G Inverted");
                set.Add(KEY_AWAVE_INVRT, DataType.Boolean, false, "A Inverted");
                set.Add(KEY_VWAVE_INVRT, DataType.Boolean, false, "V Inverted");
                set.Add(KEY_GWAVE_WEIGH, DataType.Float, 2f, "G Weight");
                set.Add(KEY_AWAVE_WEIGH, DataType.Float, 1f, "A Weight");
                set.Add(KEY_VWAVE_WEIGH, DataType.Float, 1f, "V Weight");
                // False here, whereas ProfileBase starts it as true. As a result, no wave starts
                // enabled in the General base.
                set.Add(KEY_GWAVE_NABLE, DataType.Boolean, false, "G Enabled");
                set.Add(KEY_AWAVE_NABLE, DataType.Boolean, false, "A Enabled");
                set.Add(KEY_VWAVE_NABLE, DataType.Boolean, false, "V Enabled");

                set.Add(KEY_SPDMOD_NABL, DataType.Boolean, true, "Speed Mode Enabled");
                set.Add(KEY_WINMOD_NABL, DataType.Boolean, false, "Window Vibration Enabled");

                float[,] nominals = new float[,] { { 600f, 25f }, { 1400f, 35f } };
                set.Add(KEY_WP_NOMINALS, DataType.FloatArray2D, nominals, "WP Nominals");
                set.Add(KEY_LATCH_TABLE, DataType.OpticalLatchTimeArray2D, new UEnum8[0, 22], "Latch Table");
                set.Add(KEY_WP_MAX_READ, DataType.Byte, (byte)3, "WP Max Readings");
                set.Add(KEY_SIN_MMT_SIG, DataType.Float, 3.25F, "Single MMT Uncertainty");
                set.Add(KEY_SP_MAX_READ, DataType.Byte, (byte)5, "SP Max Readings");
                set.Add(KEY_VRT_HNG_GEO, DataType.Boolean, true, "Vertical Hinge Geometry");
                set.Add(KEY_WIND_MD_ENG, DataType.Boolean, false, "Window Mode Engineering");
                return set;
            }
        }

        /// <summary>
        /// Same single entry as ProfileChangesV7. KEY_FRAMLES_WIN starts as Boolean and is
        /// redefined as an Enumeration in GeneralChangesV26.
        /// </summary>
        public static DynamicSettingSet GeneralChangesV7
        {
            get
            {
                var set = new DefinedSet();
                set.Add(KEY_FRAMLES_WIN, DataType.Boolean, false, "Frameless Window");

                return set;
            }
        }

        /// <summary>
        /// Matches ProfileChangesV8, plus a Boolean flag for saving measurements to CSV that
        /// defaults to false.
        /// </summary>
        public static DynamicSettingSet GeneralChangesV8
        {
            get
            {
                var set = new DefinedSet();
                set.Add(CS_UPR_TOL_NABL, DataType.Boolean, false, "Upper Tol Enabled");
                set.Add(LATCH_SCORE_TOL, DataType.Float, 0f, "Latch Score Tolerance");
                set.Add(KEY_CSV_SAV_MMT, DataType.Boolean, false, "Save Measurement To CSV File");

                return set;
            }
        }

        public static DynamicSettingSet GeneralChangesV9
        {
            get
            {
                var set = new DefinedSet();
                set.Add(KEY_VRT_HNG_GEO, DataType.Boolean, false, "Vertical Hinge Geometry");

                return set;
            }
        }

        /// <summary>
        /// Same keys and defaults as ProfileChangesV14. Only the order differs: each uncertainty
        /// enable flag is placed right after its value.
        /// </summary>
        public static DynamicSettingSet GeneralChangesV14
        {
            get
            {
                var set = new DefinedSet();
                set.Add(DA_UPR_TOL_NABL, DataType.Boolean, false, "Door Angle Upper Tolerance Enabled");
                set.Add(DA_UPR_TOLERANC, DataType.Float, float.MaxValue, "Door Angle Upper Tolerance");
                set.Add(DA_LWR_TOL_NABL, DataType.Boolean, false, "Door Angle Lower Tolerance Enabled");
                set.Add(DA_LWR_TOLERANC, DataType.Float, float.MinValue, "Door Angle Lower Tolerance");
                set.Add(DA_UNCERTAINITY, DataType.Float, float.MaxValue, "Door Angle Uncertainity");
                set.Add(DA_UNCRTAINT_EN, DataType.Boolean, false, "Door Angle Uncertainity Enabled");

                set.Add(HT_UPR_TOL_X_EN, DataType.Boolean, false, "Hingetip Upper Tolerance X Enabled");
                set.Add(HT_UPPER_TOLR_X, DataType.Float, float.MaxValue, "Hingetip Upper Tolerance X");
                set.Add(HT_UPR_TOL_Y_EN, DataType.Boolean, false, "Hingetip Upper Tolerance Y Enabled");
                set.Add(HT_UPPER_TOLR_Y, DataType.Float, float.MaxValue, "Hingetip Upper Tolerance Y");
                set.Add(HT_UNCERTAINITY, DataType.Float, float.MaxValue, "Hingetip Uncertainity");
                set.Add(HT_UNCRTAINT_EN, DataType.Boolean, false, "Hingetip Uncertainity Enabled");

                set.Add(DS_UNCERTAINITY, DataType.Float, float.MaxValue, "Door Speed Uncertainity");
                set.Add(DS_UNCRTAINT_EN, DataType.Boolean, false, "Door Speed Uncertainity Enabled");
                set.Add(FR_UNCERTAINITY, DataType.Float, float.MaxValue, "Friction Uncertainity ");
                set.Add(FR_UNCRTAINT_EN, DataType.Boolean, false, "Friction Uncertainity Enabled");
                set.Add(FRCTN_NORM_NBLD, DataType.Boolean, true, "Friction Normalization enabled");

                set.Add(SELF_CLOS_LIMIT, DataType.Float, float.MaxValue, "Self Closing Limit");

                set.Add(DA_MODE_ENABLED, DataType.Boolean, true, "Window Shake Measurement Uncertainity enabled");
                return set;
            }
        }

        /// <summary>
        /// Same entries as ProfileChangesV16, including the friction nominals array with the same
        /// two rows.
        /// </summary>
        public static DynamicSettingSet GeneralChangesV16
        {
            get
            {
                var set = new DefinedSet();
                set.Add(DA_MODE_ENABLED, DataType.Boolean, true, "Door Angle enabled");
                set.Add(HT_MODE_ENABLED, DataType.Boolean, true, "HingeTip enabled");
                set.Add(FR_MODE_ENABLED, DataType.Boolean, true, "Friction enabled");
                set.Add(WS_TOLR_ENABLED, DataType.Boolean, true, "Window Shake Tolerance enabled");

                set.Add(WP_SIGMA_NABLED, DataType.Boolean, true, "Window Shake Measurement Uncertainity enabled");

                set.Add(HT_LWR_TOL_X_EN, DataType.Boolean, false, "Hingetip Lower Tolerance X Enabled");
                set.Add(HT_LOWER_TOLR_X, DataType.Float, float.MaxValue, "Hingetip Lower Tolerance X");
                set.Add(HT_LWR_TOL_Y_EN, DataType.Boolean, false, "Hingetip Lower Tolerance Y Enabled");
                set.Add(HT_LOWER_TOLR_Y, DataType.Float, float.MaxValue, "Hingetip Lower Tolerance Y");

                set.Add(WP_SIGMA_NABLED, DataType.Boolean, true, "Window Shake Measurement Uncertainity enabled");
                float[,] nominals = new float[,] { { 600f, 25f }, { 1400f, 35f } };
                set.Add(KEY_FR_NOMINALS, DataType.FloatArray2D, nominals, "FR Nominals");
                return set;
            }
        }

        /// <summary>
        /// Exists only in the General chain. It adds the inertial frequency as an enumeration with
        /// (UEnum8)4, and SetDefiner registers it under version 18.
        /// </summary>
        public static DynamicSettingSet GeneralChangesV18
        {
            get
            {
                var set = new DefinedSet();
                set.Add(KEY_INRTAL_FREQ, DataType.Enumeration, (UEnum8)4, "Inertial Frequency");
                return set;
            }
        }

        /// <summary>
        /// Adds the multigap gap count as a byte, with default 1, under version 21.
        /// </summary>
        public static DynamicSettingSet GeneralChangesV21
        {
            get
            {
                var set = new DefinedSet();

                set.Add(MGAP_GAPS_COUNT, DataType.Byte, (byte)1, "Number of Gaps in Multigap mode");

                return set;
            }
        }

        /// <summary>
        /// Re-adds vertical hinge geometry with true, as in ProfileChangesV25.
        /// </summary>
        public static DynamicSettingSet GeneralChangesV25
        {
            get
            {
                var set = new DefinedSet();
                set.Add(KEY_VRT_HNG_GEO, DataType.Boolean, true, "Vertical Hinge Geometry");
                return set;
            }
        }

        /// <summary>
        /// Redefines KEY_FRAMLES_WIN as an Enumeration, as in ProfileChangesV26.
        /// </summary>
        public static DynamicSettingSet GeneralChangesV26
        {
            get
            {
                var set = new DefinedSet();
                set.Add(KEY_FRAMLES_WIN, DataType.Enumeration, (UEnum8)0, "Framelwss Window Sensitivity");
                return set;
            }
        }

        /// <summary>
        /// Spring settings without the literal key 123 and without SPRG_UNI_DIR_EN, which
        /// ProfileChangesV27 includes.
        /// </summary>
        public static DynamicSettingSet GeneralChangesV27
        {
            get
            {
                var set = new DefinedSet();
                set.Add(SPRING_MODE_ENB, DataType.Boolean, true, "Spring enabled");
                set.Add(SPRG_UPR_TOL_EN, DataType.Boolean, true, "Spring Upper Tolerance enabled");
                set.Add(SPRNG_UPPER_TOL, DataType.Float, float.MaxValue, "Spring Upper Tolerance");
                set.Add(SPRG_LWR_TOL_EN, DataType.Boolean, true, "Spring Lower Tolerance enabled");
                set.Add(SPRNG_LOWER_TOL, DataType.Float, float.MaxValue, "Spring Lower Tolerance");
                set.Add(SPRG_UNCERTAINT, DataType.Float, float.MaxValue, "Spring Uncertainity");
                set.Add(SPRG_UNCRTNT_EN, DataType.Boolean, true, "Spring Uncertainity enabled");

                return set;
            }
        }

        /// <summary>
        /// Same friction tolerance and slope entries as ProfileChangesV28.
        /// </summary>
        public static DynamicSettingSet GeneralChangesV28
        {
            get
            {
                var set = new DefinedSet();
                set.Add(FRICTION_UP_TOL, DataType.Float, float.MaxValue, "Friction Upper Tolerance");
                set.Add(FRCTION_LOW_TOL, DataType.Float, float.MaxValue, "Friction Lower Tolerance");

                set.Add(FR_LOWER_TOL_EN, DataType.Boolean, true, "Friction Lower Tolerance Enabled");
                set.Add(FR_UPPER_TOL_EN, DataType.Boolean, true, "Friction Upper Tolerance Enabled");
                set.Add(KEY_FRCTN_SLOPE, DataType.Float, float.MaxValue, "Friction Slope");
                return set;
            }
        }

        /// <summary>
        /// Exists only in the General chain. It adds a verification date, seven float test results
        /// that all start at 0f, and a verification interval enumeration.
        /// </summary>
        public static DynamicSettingSet GeneralChangesV34
        {
            get
            {
                var set = new DefinedSet();
                // Uses the same DataType and cast default as the Factory calibration date at key
                // 1012.
                set.Add(KEY_VERIFY_DATE, DataType.Time32, (UnixTime32)1, "Verification Date");
                set.Add(KEY_TEST_STATIC, DataType.Float, 0f, "Static Test");
                set.Add(KEY_TEST_6DEGPS, DataType.Float, 0f, "0.1 m/s Test");
                set.Add(KEY_TEST_25DGPS, DataType.Float, 0f, "0.4 m/s Test");
                set.Add(KEY_TEST_50DGPS, DataType.Float, 0f, "0.9 m/s Test");
                set.Add(KEY_TEST_100DPS, DataType.Float, 0f, "1.7 m/s Test");
                set.Add(KEY_TEST_190DPS, DataType.Float, 0f, "3.3 m/s Test");
                set.Add(KEY_TEST_390DPS, DataType.Float, 0f, "6.8 m/s Test");

                set.Add(KEY_VERF_INTRVL, DataType.Enumeration, (UEnum8)2, "Verification Interval");
                return set;
            }
        }

        /// <summary>
        /// Turns the door angle, hingetip, friction and spring mode flags off, as in
        /// ProfileChangesV35.
        /// </summary>
        public static DynamicSettingSet GeneralChangesV35
        {
            get
            {
                var set = new DefinedSet();
                set.Add(DA_MODE_ENABLED, DataType.Boolean, false, "Door Angle enabled");
                set.Add(HT_MODE_ENABLED, DataType.Boolean, false, "HingeTip enabled");
                set.Add(FR_MODE_ENABLED, DataType.Boolean, false, "Friction enabled");
                set.Add(SPRING_MODE_ENB, DataType.Boolean, false, "Spring enabled");

                return set;
            }
        }

        /// <summary>
        /// Resets the friction slope key to 0f with the new label, as in ProfileChangesV40.
        /// </summary>
        public static DynamicSettingSet GeneralChangesV40
        {
            get
            {
                var set = new DefinedSet();
                set.Add(KEY_FRCTN_SLOPE, DataType.Float, 0f, "Friction-Speed Scale");

                return set;
            }
        }

        /// <summary>
        /// Combines the General chain in ascending version order. It has two change sets that the
        /// Profile chain lacks, versions 18 and 34, and it also receives
        /// InertialSettings.GeneralSet.
        /// </summary>
        public static DynamicSettingSet GeneralSet
        {
            get
            {
                return DefinedSet.PatchBaseSet(
                    GeneralBase,
                    InertialSettings.GeneralSet,
                    SpeedPodSettings.GeneralChangesV7,
                    SpeedPodSettings.GeneralChangesV8,
                    SpeedPodSettings.GeneralChangesV9,
                    SpeedPodSettings.GeneralChangesV14,
                    SpeedPodSettings.GeneralChangesV16,
                    SpeedPodSettings.GeneralChangesV18,
                    SpeedPodSettings.GeneralChangesV21,
                    SpeedPodSettings.GeneralChangesV25,
                    SpeedPodSettings.GeneralChangesV26,
                    SpeedPodSettings.GeneralChangesV27,
                    SpeedPodSettings.GeneralChangesV28,
                    SpeedPodSettings.GeneralChangesV34,
                    SpeedPodSettings.GeneralChangesV35,
                    SpeedPodSettings.GeneralChangesV40);
            }
        }

        /// <summary>
        /// Factory starting set. It holds connectivity flags, a usage counter, a code-entered flag,
        /// the calibration date, the allowed modes, accelerometer offsets and one literal key.
        /// SetDefiner registers it without a version.
        /// </summary>
        public static DynamicSettingSet FactoryBase
        {
            get
            {
                var set = new DefinedSet();
                set.Add(KEY_BTH_ENABLED, DataType.Boolean, true, "Bluetooth Enabled");
                set.Add(KEY_WIFI_ENABLD, DataType.Boolean, false, "Wi-Fi Enabled");
                set.Add(KEY_USAGE_COUNT, DataType.UInt32, (UInt32)0, "Device Usage Count");
                set.Add(KEY_CODE_ENTERD, DataType.Boolean, false, "Device Code Entered");
                set.Add(KEY_CALIBR_DATE, DataType.Time32, (UnixTime32)1, "Calibration Date");
                // Uses the 32-bit enumeration type, cast through UEnum32, unlike the UEnum8
                // enumerations in the other groups.
                set.Add(KEY_ALOWD_MODES, DataType.Enumeration32, (UEnum32)3, "Allowed Modes");
                set.Add(KEY_100G_X_OFFS, DataType.Float, 0f, "100G Accelerometer X Offset");
                set.Add(KEY_100G_Y_OFFS, DataType.Float, 0f, "100G Accelerometer Y Offset");
                set.Add(KEY_100G_Z_OFFS, DataType.Float, 0f, "100G Accelerometer Z Offset");
                // Key 1026 is written as a literal and has no constant in the Keys region. Its
                // default is the UInt32 value 2000.
                set.Add(1026, DataType.UInt32, (UInt32)2000, "Manual Record Buffer");
                return set;
            }
        }
        /// <summary>
        /// Adds the three 100G accelerometer scale factors with default 1f. It is registered as
        /// Factory version 6, the lowest version registered for any group.
        /// </summary>
        public static DynamicSettingSet FactoryChangesV6
        {
            get
            {
                var set = new DefinedSet();
                set.Add(KEY_100G_X_SCAL, DataType.Float, 1f, "100G Accelerometer X Scale");
                set.Add(KEY_100G_Y_SCAL, DataType.Float, 1f, "100G Accelerometer Y Scale");
                set.Add(KEY_100G_Z_SCAL, DataType.Float, 1f, "100G Accelerometer Z Scale");
                return set;
            }
        }
        /// <summary>
        /// Adds the window module flag, defaulting to false, under Factory version 8, the same
        /// number as GeneralChangesV8.
        /// </summary>
        public static DynamicSettingSet FactoryChangesV8
        {
            get
            {
                var set = new DefinedSet();
                set.Add(KEY_FAC_WINMODL, DataType.Boolean, false, "Window Module Enabled");
                return set;
            }
        }
        /// <summary>
        /// Adds the door angle, hingetip and friction module flags, all false, under Factory
        /// version 14.
        /// </summary>
        public static DynamicSettingSet FactoryChangesV14
        {
            get
            {
                var set = new DefinedSet();
                set.Add(KEY_DR_ANG_MODL, DataType.Boolean, false, "Door Angle Module Enabled");
                set.Add(KEY_HINGETP_MDL, DataType.Boolean, false, "Hingetip Module Enabled");
                set.Add(KEY_FRCTION_MDL, DataType.Boolean, false, "Friction Module Enabled");
                return set;
            }
        }

        /// <summary>
        /// Adds four more module flags, all false, under Factory version 24.
        /// </summary>
        public static DynamicSettingSet FactoryChangesV24
        {
            get
            {
                var set = new DefinedSet();
                set.Add(TRAJECTORY_MODL, DataType.Boolean, false, "Trajectory Module Enabled");
                set.Add(UNIV_HINGE_MODL, DataType.Boolean, false, "Universal Hinge Module");
                set.Add(SLIDIN_DOOR_MDL, DataType.Boolean, false, "Sliding Door Module");
                set.Add(LTCH_ANLYSIS_MD, DataType.Boolean, false, "Latch Analysis Module");
                return set;
            }
        }

        /// <summary>
        /// Keys 1042 to 1047 are literals with no constants. The two Time32 entries take the same
        /// (UnixTime32)1 default as the calibration date, and the four test results start at 0f.
        /// </summary>
        public static DynamicSettingSet FactoryChangesV29
        {
            get
            {
                var set = new DefinedSet();
                set.Add(1042, DataType.Time32, (UnixTime32)1, "Calibration Verification Date");
                set.Add(1043, DataType.Time32, (UnixTime32)1, "Calibration Verification Interval");
                set.Add(1044, DataType.Float, 0f, "Static Test Result");
                set.Add(1045, DataType.Float, 0f, "Slow Test Result");
                set.Add(1046, DataType.Float, 0f, "Medium Test Result");
                set.Add(1047, DataType.Float, 0f, "Fast Test Result");
                return set;
            }
        }

        /// <summary>
        /// Combines FactoryBase, InertialSettings.FactorySet and the Factory change sets for
        /// versions 6, 8, 14, 24 and 29, in that order.
        /// </summary>
        public static DynamicSettingSet FactorySet
        {
            get
            {
                return DefinedSet.PatchBaseSet(
                    FactoryBase,
                    InertialSettings.FactorySet,
                    SpeedPodSettings.FactoryChangesV6,
                    SpeedPodSettings.FactoryChangesV8,
                    SpeedPodSettings.FactoryChangesV14,
                    SpeedPodSettings.FactoryChangesV24,
                    SpeedPodSettings.FactoryChangesV29);
            }
        }

        #region Setting Definition
        /// <summary>
        /// Implements IDefineSettingSets. RegisterDefinedSets registers the General and Factory
        /// base sets first, then every General and Factory change set, interleaved by ascending
        /// version.
        /// </summary>
        internal class SetDefiner : IDefineSettingSets
        {
            /// <summary>
            /// Each getter creates a DefinedSet, so the casts to DefinedSet succeed. Base sets are
            /// registered without a version argument, and change sets pass their version as a uint
            /// matching the property name's suffix. Neither the InertialSettings sets nor any
            /// Profile set is registered in this method.
            /// </summary>
            public void RegisterDefinedSets()
            {
                // SpeedPod 6
                DefinedDynamicSettings.Register((DefinedSet)SpeedPodSettings.GeneralBase, DynamicSettingGroup.GeneralSettings, null);
                // Registered under FactorySettings. Every other call in this method uses either
                // FactorySettings or GeneralSettings, and passes null as the third argument.
                DefinedDynamicSettings.Register((DefinedSet)SpeedPodSettings.FactoryBase, DynamicSettingGroup.FactorySettings, null);
                // Changes on top
                // version 6
                DefinedDynamicSettings.Register((DefinedSet)SpeedPodSettings.FactoryChangesV6, DynamicSettingGroup.FactorySettings, null, 6u);
                // version 7
                DefinedDynamicSettings.Register((DefinedSet)SpeedPodSettings.GeneralChangesV7, DynamicSettingGroup.GeneralSettings, null, 7u);
                // version 8
                DefinedDynamicSettings.Register((DefinedSet)SpeedPodSettings.GeneralChangesV8, DynamicSettingGroup.GeneralSettings, null, 8u);
                // Factory and General each have a version 8 set. They are registered separately
                // under their own group, so each group keeps its own version sequence.
                DefinedDynamicSettings.Register((DefinedSet)SpeedPodSettings.FactoryChangesV8, DynamicSettingGroup.FactorySettings, null, 8u);
                // version 9
                DefinedDynamicSettings.Register((DefinedSet)SpeedPodSettings.GeneralChangesV9, DynamicSettingGroup.GeneralSettings, null, 9u);
                // version 14
                DefinedDynamicSettings.Register((DefinedSet)SpeedPodSettings.GeneralChangesV14, DynamicSettingGroup.GeneralSettings, null, 14u);
                // Factory version 14 follows General version 14. The Factory versions registered
                // are 6, 8, 14, 24 and 29, matching FactorySet's argument list.
                DefinedDynamicSettings.Register((DefinedSet)SpeedPodSettings.FactoryChangesV14, DynamicSettingGroup.FactorySettings, null, 14u);
                // version 16
                DefinedDynamicSettings.Register((DefinedSet)SpeedPodSettings.GeneralChangesV16, DynamicSettingGroup.GeneralSettings, null, 16u);
                // version 18
                DefinedDynamicSettings.Register((DefinedSet)SpeedPodSettings.GeneralChangesV18, DynamicSettingGroup.GeneralSettings, null, 18u);
                // version 21
                DefinedDynamicSettings.Register((DefinedSet)SpeedPodSettings.GeneralChangesV21, DynamicSettingGroup.GeneralSettings, null, 21u);
                // version 24
                DefinedDynamicSettings.Register((DefinedSet)SpeedPodSettings.FactoryChangesV24, DynamicSettingGroup.FactorySettings, null, 24u);
                // version 25
                DefinedDynamicSettings.Register((DefinedSet)SpeedPodSettings.GeneralChangesV25, DynamicSettingGroup.GeneralSettings, null, 25u);
                // version 26
                DefinedDynamicSettings.Register((DefinedSet)SpeedPodSettings.GeneralChangesV26, DynamicSettingGroup.GeneralSettings, null, 26u);
                // version 27
                DefinedDynamicSettings.Register((DefinedSet)SpeedPodSettings.GeneralChangesV27, DynamicSettingGroup.GeneralSettings, null, 27u);
                // version 28
                DefinedDynamicSettings.Register((DefinedSet)SpeedPodSettings.GeneralChangesV28, DynamicSettingGroup.GeneralSettings, null, 28u);
                // version 29
                DefinedDynamicSettings.Register((DefinedSet)SpeedPodSettings.FactoryChangesV29, DynamicSettingGroup.FactorySettings, null, 29u);
                // version 34
                DefinedDynamicSettings.Register((DefinedSet)SpeedPodSettings.GeneralChangesV34, DynamicSettingGroup.GeneralSettings, null, 34u);
                // version 35
                DefinedDynamicSettings.Register((DefinedSet)SpeedPodSettings.GeneralChangesV35, DynamicSettingGroup.GeneralSettings, null, 35u);
                // version 40
                DefinedDynamicSettings.Register((DefinedSet)SpeedPodSettings.GeneralChangesV40, DynamicSettingGroup.GeneralSettings, null, 40u);
            }
        }
        #endregion
    }
}
