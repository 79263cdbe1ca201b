/*
 * Declares the numeric keys, data types, default values and labels of the ForcePod's dynamic
 * settings, split into profile, general and factory groups. Each group has a base set and change
 * sets for later versions. The ProfileSet, GeneralSet and FactorySet properties pass a base set
 * and its change sets, in ascending version order, to DefinedSet.PatchBaseSet to get the combined
 * set. Every getter builds a new definition array and a new DefinedSet on each access. The nested
 * SetDefiner registers the general and factory sets with DefinedDynamicSettings under versions 8,
 * 19, 25 and 39.
 */
using static CalvoMex.EZAnything.Data.Models.EZDevice;
using System;
using CalvoMex.Enums;
using CalvoMex.DataTypes.Enum;
using CalvoMex.DataTypes.DateTime;

namespace CalvoMex.EZAnything.Data.DynamicSettings.DefinedSettings
{
    /// <summary>
    /// Holds only constants and read-only properties. One constant such as KEY_FORCE_MODE is listed
    /// in several sets, so renumbering a constant moves that setting in every set that names it,
    /// including the change sets.
    /// </summary>
    public static class ForcePodSettings
    {
        /// <summary>
        /// Keys 200 to 223 are used by the profile and general groups. 202 and 213 are not declared
        /// here, so a new constant must be checked against every number below and against the
        /// literals 1200 to 1205 in FactoryBase.
        /// </summary>
        public const ushort KEY_FORCE_MODE = 200;
        public const ushort KEY_MMT_METRIC = 201;
        /// <summary>
        /// These four float limits line up with the four Boolean keys 207 to 210 in the same order,
        /// as their labels show. In the base sets the upper values default to 2.0 and the lower
        /// values to 1.0.
        /// </summary>
        public const ushort FORCE_UPPR_TOL = 203;
        public const ushort FORCE_LOWR_TOL = 204;
        public const ushort FORCE_UPR_WRNG = 205;
        public const ushort FORCE_LWR_WRNG = 206;
        public const ushort UPPR_TOL_ENBLD = 207;
        public const ushort LOWR_TOL_ENBLD = 208;
        public const ushort UPR_WRNG_ENBLD = 209;
        public const ushort LWR_WRNG_ENBLD = 210;
        public const ushort FORCE_FIN_CNDT = 211;
        /// <summary>
        /// Only ProfileBase lists this key, with a byte default of 5. GeneralBase has no entry for
        /// it, and that is the only difference between the two base sets.
        /// </summary>
        public const ushort F_SAMPLE_COUNT = 212;
        public const ushort KEY_FORCE_UNIT = 214;
        public const ushort FORCE_ADC_FREQ = 215;
        public const ushort F_INPT_CHANELS = 216;
        public const ushort F_NOIS_TRESHOL = 217;
        /// <summary>
        /// The three offset keys and the three scale keys 221 to 223 first appear in the V25 change
        /// sets with "Pinch" labels. The V39 change sets list them again with "Force" labels.
        /// Offsets default to 0.0 and scales to 1.0 in both.
        /// </summary>
        public const ushort KEY_F_OFFSET_X = 218;
        public const ushort KEY_F_OFFSET_Y = 219;
        public const ushort KEY_F_OFFSET_Z = 220;
        public const ushort KEY_FR_SCALE_X = 221;
        public const ushort KEY_FR_SCALE_Y = 222;
        public const ushort KEY_FR_SCALE_Z = 223;

        /// <summary>
        /// Keys from 1206 upward belong to the factory group and first appear in FactoryChangesV25
        /// or FactoryChangesV39. 1207 is not declared.
        /// </summary>
        public const ushort KEY_TEDS_FRMAT = 1206;
        /// <summary>
        /// Keys 1208 to 1228 form three runs of seven, one for each index 1 to 3. Each run holds
        /// the min and max weight, the min and max electricity value, the calibration date, the
        /// calibration day and the scale factor. Run 2, for example, starts at 1208 + 7 = 1215, and
        /// run 3 starts at 1222.
        /// </summary>
        public const ushort MIN_FORCE_WT_1 = 1208;
        public const ushort MAX_FORCE_WT_1 = 1209;
        public const ushort MIN_ELECTRICT1 = 1210;
        public const ushort MAX_ELECTRICT1 = 1211;
        public const ushort CALIBRATN_DT_1 = 1212;
        public const ushort CALIBRATN_DY_1 = 1213;
        public const ushort TEDS_SCALE_FC1 = 1214;
        public const ushort MIN_FORCE_WT_2 = 1215;
        public const ushort MAX_FORCE_WT_2 = 1216;
        public const ushort MIN_ELECTRICT2 = 1217;
        public const ushort MAX_ELECTRICT2 = 1218;
        public const ushort CALIBRATN_DT_2 = 1219;
        public const ushort CALIBRATN_DY_2 = 1220;
        public const ushort TEDS_SCALE_FC2 = 1221;
        public const ushort MIN_FORCE_WT_3 = 1222;
        public const ushort MAX_FORCE_WT_3 = 1223;
        public const ushort MIN_ELECTRICT3 = 1224;
        public const ushort MAX_ELECTRICT3 = 1225;
        public const ushort CALIBRATN_DT_3 = 1226;
        public const ushort CALIBRATN_DY_3 = 1227;
        public const ushort TEDS_SCALE_FC3 = 1228;
        /// <summary>
        /// Nine consecutive keys, 1229 to 1237. Each is a float in FactoryChangesV25 with a default
        /// of 0.0.
        /// </summary>
        public const ushort TEDS_3DMATRIX1 = 1229;
        public const ushort TEDS_3DMATRIX2 = 1230;
        public const ushort TEDS_3DMATRIX3 = 1231;
        public const ushort TEDS_3DMATRIX4 = 1232;
        public const ushort TEDS_3DMATRIX5 = 1233;
        public const ushort TEDS_3DMATRIX6 = 1234;
        public const ushort TEDS_3DMATRIX7 = 1235;
        public const ushort TEDS_3DMATRIX8 = 1236;
        public const ushort TEDS_3DMATRIX9 = 1237;
        /// <summary>
        /// Two runs of three indexed keys: 1238 to 1240, then 1241 to 1243. Both are floats
        /// defaulting to 0.0 in FactoryChangesV25.
        /// </summary>
        public const ushort TEDS_MS_OFFST1 = 1238;
        public const ushort TEDS_MS_OFFST2 = 1239;
        public const ushort TEDS_MS_OFFST3 = 1240;
        public const ushort TEDS_MVV_OFST1 = 1241;
        public const ushort TEDS_MVV_OFST2 = 1242;
        public const ushort TEDS_MVV_OFST3 = 1243;
        /// <summary>
        /// Listed in both factory change sets as a four-byte unsigned value with default 0u. V25
        /// labels it "TEDS Serial Number" and V39 labels it "Sensor Serial Number", which is the
        /// same label V39 then gives to key 1255.
        /// </summary>
        public const ushort SENS_SERIAL_NM = 1244;
        /// <summary>
        /// Defined only in FactoryChangesV39, as a six-byte string. Keys 1245 to 1254 are not
        /// declared.
        /// </summary>
        public const ushort TEDS_SETIAL_NM = 1255;
        /// <summary>
        /// Defined only in FactoryChangesV39, together with SENS_CALB_PERD.
        /// </summary>
        public const ushort SENS_CALB_DATE = 1256;
        public const ushort SENS_CALB_PERD = 1257;
        /// <summary>
        /// The base of the profile group, combined with the profile change sets by ProfileSet.
        /// SetDefiner registers none of the profile sets, so they reach callers only through these
        /// properties.
        /// </summary>
        public static DynamicSettingSet ProfileBase
        {
            get
            {
                // Each entry pairs a DataType with a default of the matching C# type: byte for
                // ByteUnsigned, float for FourByteFloat, bool for Boolean and UEnum8 for ByteEnum.
                // The (byte) cast is what turns the literal 5 from an int into a byte.
                return new DefinedSet(new DynamicSetDefinition[]
                {
                    new DynamicSetDefinition(F_SAMPLE_COUNT, DataType.ByteUnsigned,(byte)5, "Number of Measurements"),
                    new DynamicSetDefinition(KEY_FORCE_MODE, DataType.ByteEnum, (UEnum8)1, "Pinch Mode"),
                    new DynamicSetDefinition(FORCE_UPPR_TOL,  DataType.FourByteFloat, 2.0f, "Upper Tolerance"),
                    new DynamicSetDefinition(FORCE_LOWR_TOL,  DataType.FourByteFloat, 1.0f, "Lower Tolerance"),
                    new DynamicSetDefinition(FORCE_UPR_WRNG,  DataType.FourByteFloat, 2.0f, "Upper Warning"),
                    new DynamicSetDefinition(FORCE_LWR_WRNG,  DataType.FourByteFloat, 1.0f, "Lower Warning"),
                    new DynamicSetDefinition(UPPR_TOL_ENBLD,  DataType.Boolean, true, "Upper Tolerance En"),
                    new DynamicSetDefinition(LOWR_TOL_ENBLD,  DataType.Boolean, true, "Lower Tolerance En"),
                    new DynamicSetDefinition(UPR_WRNG_ENBLD,  DataType.Boolean, true, "Upper Warn En"),
                    new DynamicSetDefinition(LWR_WRNG_ENBLD,  DataType.Boolean, true, "Lower Warn En"),
                    new DynamicSetDefinition(FORCE_FIN_CNDT,  DataType.Boolean, true, "Finsih Measurement?"),

                    new DynamicSetDefinition(KEY_MMT_METRIC,  DataType.ByteEnum, (UEnum8)1, "Mesurement Metric"),
                    new DynamicSetDefinition(KEY_FORCE_UNIT,  DataType.ByteEnum, (UEnum8)1, "Force Unit"),
                    new DynamicSetDefinition(FORCE_ADC_FREQ,  DataType.ByteEnum, new UEnum8(), "Sample frequency"),
                });
            }
        }
        /// <summary>
        /// Adds the single key F_INPT_CHANELS with a UEnum8 default from its parameterless
        /// constructor. It matches GeneralChangesV19 entry for entry, but the two are built
        /// separately, so editing one leaves the other unchanged.
        /// </summary>
        public static DynamicSettingSet ProfileChangesV19
        {
            get
            {
                return new DefinedSet(new DynamicSetDefinition[]
                {
                    new DynamicSetDefinition(F_INPT_CHANELS, DataType.ByteEnum, new UEnum8(), "Input Channels"),

                });

            }
        }
        /// <summary>
        /// Adds the noise threshold and the six offset and scale keys 218 to 223, all as floats. It
        /// is identical to GeneralChangesV25.
        /// </summary>
        public static DynamicSettingSet ProfileChangesV25
        {
            get
            {
                return new DefinedSet(new DynamicSetDefinition[]
                {
                    new DynamicSetDefinition(F_NOIS_TRESHOL, DataType.FourByteFloat, 0.0f, "Noise Threshold"),

                    new DynamicSetDefinition(KEY_F_OFFSET_X, DataType.FourByteFloat, 0.0f, "Pinch Offset X"),
                    new DynamicSetDefinition(KEY_F_OFFSET_Y, DataType.FourByteFloat, 0.0f, "Pinch Offset Y"),
                    new DynamicSetDefinition(KEY_F_OFFSET_Z, DataType.FourByteFloat, 0.0f, "Pinch Offset Z"),
                    new DynamicSetDefinition(KEY_FR_SCALE_X, DataType.FourByteFloat, 1.0f, "Pinch Scale X"),
                    new DynamicSetDefinition(KEY_FR_SCALE_Y, DataType.FourByteFloat, 1.0f, "Pinch Scale Y"),
                    new DynamicSetDefinition(KEY_FR_SCALE_Z, DataType.FourByteFloat, 1.0f, "Pinch Scale Z"),

                });

            }
        }
        /// <summary>
        /// Repeats keys that the base set and V25 already define, with new labels. For
        /// KEY_FORCE_MODE and KEY_MMT_METRIC it also changes the default from (UEnum8)1 to new
        /// UEnum8(). DefinedSet.PatchBaseSet decides which definition of a repeated key the
        /// combined set keeps.
        /// </summary>
        public static DynamicSettingSet ProfileChangesV39
        {
            get
            {
                return new DefinedSet(new DynamicSetDefinition[]
                {
                    new DynamicSetDefinition(KEY_FORCE_MODE, DataType.ByteEnum, new UEnum8(), "Force Type"),
                    new DynamicSetDefinition(KEY_MMT_METRIC, DataType.ByteEnum, new UEnum8(), "Metric Type"),

                    new DynamicSetDefinition(KEY_F_OFFSET_X, DataType.FourByteFloat, 0.0f, "Force Offset X"),
                    new DynamicSetDefinition(KEY_F_OFFSET_Y, DataType.FourByteFloat, 0.0f, "Force Offset Y"),
                    new DynamicSetDefinition(KEY_F_OFFSET_Z, DataType.FourByteFloat, 0.0f, "Force Offset Z"),
                    new DynamicSetDefinition(KEY_FR_SCALE_X, DataType.FourByteFloat, 1.0f, "Force Scale X"),
                    new DynamicSetDefinition(KEY_FR_SCALE_Y, DataType.FourByteFloat, 1.0f, "Force Scale Y"),
                    new DynamicSetDefinition(KEY_FR_SCALE_Z, DataType.FourByteFloat, 1.0f, "Force Scale Z"),

                });

            }
        }
        /// <summary>
        /// The patches are passed in the order V19, V25, V39. Where V25 and V39 both list
        /// KEY_F_OFFSET_X, the V39 definition comes later in the argument list.
        /// </summary>
        public static DynamicSettingSet ProfileSet
        {
            get
            {
                return DefinedSet.PatchBaseSet(ProfileBase,
                        ProfileChangesV19,
                        ProfileChangesV25,
                        ProfileChangesV39
                    );
            }
        }


        /// <summary>
        /// Same entries as ProfileBase except for F_SAMPLE_COUNT. SetDefiner registers it as the
        /// general settings at version 8.
        /// </summary>
        public static DynamicSettingSet GeneralBase
        {
            get
            {
                return new DefinedSet(new DynamicSetDefinition[]
                {
                    new DynamicSetDefinition(KEY_FORCE_MODE, DataType.ByteEnum, (UEnum8)1, "Pinch Mode"),
                    new DynamicSetDefinition(FORCE_UPPR_TOL,  DataType.FourByteFloat, 2.0f, "Upper Tolerance"),
                    new DynamicSetDefinition(FORCE_LOWR_TOL,  DataType.FourByteFloat, 1.0f, "Lower Tolerance"),
                    new DynamicSetDefinition(FORCE_UPR_WRNG,  DataType.FourByteFloat, 2.0f, "Upper Warning"),
                    new DynamicSetDefinition(FORCE_LWR_WRNG,  DataType.FourByteFloat, 1.0f, "Lower Warning"),
                    new DynamicSetDefinition(UPPR_TOL_ENBLD,  DataType.Boolean, true, "Upper Tolerance En"),
                    new DynamicSetDefinition(LOWR_TOL_ENBLD,  DataType.Boolean, true, "Lower Tolerance En"),
                    new DynamicSetDefinition(UPR_WRNG_ENBLD,  DataType.Boolean, true, "Upper Warn En"),
                    new DynamicSetDefinition(LWR_WRNG_ENBLD,  DataType.Boolean, true, "Lower Warn En"),
                    new DynamicSetDefinition(FORCE_FIN_CNDT,  DataType.Boolean, true, "Finsih Measurement?"),

                    new DynamicSetDefinition(KEY_MMT_METRIC,  DataType.ByteEnum, (UEnum8)1, "Mesurement Metric"),
                    new DynamicSetDefinition(KEY_FORCE_UNIT,  DataType.ByteEnum, (UEnum8)1, "Force Unit"),
                    new DynamicSetDefinition(FORCE_ADC_FREQ,  DataType.ByteEnum, new UEnum8(), "Sample frequency"),
                });
            }
        }
        /// <summary>
        /// Identical to ProfileChangesV19. SetDefiner registers it at version 19.
        /// </summary>
        public static DynamicSettingSet GeneralChangesV19
        {
            get
            {
                return new DefinedSet(new DynamicSetDefinition[]
                {
                    new DynamicSetDefinition(F_INPT_CHANELS, DataType.ByteEnum, new UEnum8(), "Input Channels"),

                });

            }
        }
        /// <summary>
        /// Identical to ProfileChangesV25. SetDefiner registers it at version 25.
        /// </summary>
        public static DynamicSettingSet GeneralChangesV25
        {
            get
            {
                return new DefinedSet(new DynamicSetDefinition[]
                {
                    new DynamicSetDefinition(F_NOIS_TRESHOL, DataType.FourByteFloat, 0.0f, "Noise Threshold"),

                    new DynamicSetDefinition(KEY_F_OFFSET_X, DataType.FourByteFloat, 0.0f, "Pinch Offset X"),
                    new DynamicSetDefinition(KEY_F_OFFSET_Y, DataType.FourByteFloat, 0.0f, "Pinch Offset Y"),
                    new DynamicSetDefinition(KEY_F_OFFSET_Z, DataType.FourByteFloat, 0.0f, "Pinch Offset Z"),
                    new DynamicSetDefinition(KEY_FR_SCALE_X, DataType.FourByteFloat, 1.0f, "Pinch Scale X"),
                    new DynamicSetDefinition(KEY_FR_SCALE_Y, DataType.FourByteFloat, 1.0f, "Pinch Scale Y"),
                    new DynamicSetDefinition(KEY_FR_SCALE_Z, DataType.FourByteFloat, 1.0f, "Pinch Scale Z"),

                });

            }
        }
        /// <summary>
        /// Identical to ProfileChangesV39. SetDefiner registers it at version 39, and it repeats
        /// base and V25 keys with "Force" labels.
        /// </summary>
        public static DynamicSettingSet GeneralChangesV39
        {
            get
            {
                return new DefinedSet(new DynamicSetDefinition[]
                {
                    new DynamicSetDefinition(KEY_FORCE_MODE, DataType.ByteEnum, new UEnum8(), "Force Type"),
                    new DynamicSetDefinition(KEY_MMT_METRIC, DataType.ByteEnum, new UEnum8(), "Metric Type"),

                    new DynamicSetDefinition(KEY_F_OFFSET_X, DataType.FourByteFloat, 0.0f, "Force Offset X"),
                    new DynamicSetDefinition(KEY_F_OFFSET_Y, DataType.FourByteFloat, 0.0f, "Force Offset Y"),
                    new DynamicSetDefinition(KEY_F_OFFSET_Z, DataType.FourByteFloat, 0.0f, "Force Offset Z"),
                    new DynamicSetDefinition(KEY_FR_SCALE_X, DataType.FourByteFloat, 1.0f, "Force Scale X"),
                    new DynamicSetDefinition(KEY_FR_SCALE_Y, DataType.FourByteFloat, 1.0f, "Force Scale Y"),
                    new DynamicSetDefinition(KEY_FR_SCALE_Z, DataType.FourByteFloat, 1.0f, "Force Scale Z"),

                });

            }
        }
        /// <summary>
        /// Combines GeneralBase with the general change sets in the same order that ProfileSet
        /// uses. That order also matches the ascending versions SetDefiner registers them under.
        /// </summary>
        public static DynamicSettingSet GeneralSet
        {
            get
            {
                return DefinedSet.PatchBaseSet(GeneralBase,
                        GeneralChangesV19,
                        GeneralChangesV25,
                        GeneralChangesV39
                    );
            }
        }


        /// <summary>
        /// Uses the literal keys 1200 to 1205 for the offsets and scales, not the constants 218 to
        /// 223 that the general group uses. SetDefiner registers it at version 8.
        /// </summary>
        public static DynamicSettingSet FactoryBase
        {
            get
            {
                // Like the general offsets, the offsets here default to 0.0 and the scales to 1.0.
                return new DefinedSet(new DynamicSetDefinition[]
                {
                    new DynamicSetDefinition(1200, DataType.FourByteFloat, 0.0f, "Pinch Offset X"),
                    new DynamicSetDefinition(1201, DataType.FourByteFloat, 0.0f, "Pinch Offset Y"),
                    new DynamicSetDefinition(1202, DataType.FourByteFloat, 0.0f, "Pinch Offset Z"),
                    new DynamicSetDefinition(1203, DataType.FourByteFloat, 1.0f, "Pinch Scale X"),
                    new DynamicSetDefinition(1204, DataType.FourByteFloat, 1.0f, "Pinch Scale Y"),
                    new DynamicSetDefinition(1205, DataType.FourByteFloat, 1.0f, "Pinch Scale Z"),
                });
            }
        }
        /// <summary>
        /// Adds the format key, the three indexed runs, the nine matrix keys, the two offset runs
        /// and SENS_SERIAL_NM. The calibration dates default to (UnixTime32)1, while SENS_CALB_DATE
        /// in V39 uses new UnixTime32().
        /// </summary>
        public static DynamicSettingSet FactoryChangesV25
        {
            get
            {
                return new DefinedSet(new DynamicSetDefinition[]
                {
                    new DynamicSetDefinition(KEY_TEDS_FRMAT, DataType.ByteEnum, new UEnum8(), "TEDS Format"),
                    new DynamicSetDefinition(MIN_FORCE_WT_1, DataType.FourByteFloat, 0.0f, "TEDS Min Force Weight 1"),
                    new DynamicSetDefinition(MAX_FORCE_WT_1, DataType.FourByteFloat, 0.0f, "TEDS Max Force Weight 1"),
                    new DynamicSetDefinition(MIN_ELECTRICT1, DataType.FourByteFloat, 0.0f, "TEDS Min Electricity Value 1"),
                    new DynamicSetDefinition(MAX_ELECTRICT1, DataType.FourByteFloat, 0.0f, "TEDS Max Electricity Value 1"),
                    new DynamicSetDefinition(CALIBRATN_DT_1, DataType.FourByteDateTime, (UnixTime32)1, "TEDS Calibration Date 1"),
                    new DynamicSetDefinition(CALIBRATN_DY_1, DataType.FourByteUnsigned, (uint)0, "TEDS Calibration Day 1"),
                    new DynamicSetDefinition(TEDS_SCALE_FC1, DataType.FourByteFloat, 0.0f, "TEDS Scale Factor 1"),
                    new DynamicSetDefinition(MIN_FORCE_WT_2, DataType.FourByteFloat, 0.0f, "TEDS Min Force Weight 2"),
                    new DynamicSetDefinition(MAX_FORCE_WT_2, DataType.FourByteFloat, 0.0f, "TEDS Max Force Weight 2"),
                    new DynamicSetDefinition(MIN_ELECTRICT2, DataType.FourByteFloat, 0.0f, "TEDS Min Electricity Value 2"),
                    new DynamicSetDefinition(MAX_ELECTRICT2, DataType.FourByteFloat, 0.0f, "TEDS Max Electricity Value 2"),
                    new DynamicSetDefinition(CALIBRATN_DT_2, DataType.FourByteDateTime, (UnixTime32)1, "TEDS Calibration Date 2"),
                    new DynamicSetDefinition(CALIBRATN_DY_2, DataType.FourByteUnsigned, (uint)0, "TEDS Calibration Day 2"),
                    new DynamicSetDefinition(TEDS_SCALE_FC2, DataType.FourByteFloat, 0.0f, "TEDS Scale Factor 2"),
                    new DynamicSetDefinition(MIN_FORCE_WT_3, DataType.FourByteFloat, 0.0f, "TEDS Min Force Weight 3"),
                    new DynamicSetDefinition(MAX_FORCE_WT_3, DataType.FourByteFloat, 0.0f, "TEDS Max Force Weight 3"),
                    new DynamicSetDefinition(MIN_ELECTRICT3, DataType.FourByteFloat, 0.0f, "TEDS Min Electricity Value 3"),
                    new DynamicSetDefinition(MAX_ELECTRICT3, DataType.FourByteFloat, 0.0f, "TEDS Max Electricity Value 3"),
                    new DynamicSetDefinition(CALIBRATN_DT_3, DataType.FourByteDateTime, (UnixTime32)1, "TEDS Calibration Date 3"),
                    new DynamicSetDefinition(CALIBRATN_DY_3, DataType.FourByteUnsigned, (uint)0, "TEDS Calibration Day 3"),
                    new DynamicSetDefinition(TEDS_SCALE_FC3, DataType.FourByteFloat, 0.0f, "TEDS Scale Factor 3"),
                    new DynamicSetDefinition(TEDS_3DMATRIX1, DataType.FourByteFloat, 0.0f, "TEDS Matrix 1"),
                    new DynamicSetDefinition(TEDS_3DMATRIX2, DataType.FourByteFloat, 0.0f, "TEDS Matrix 2"),
                    new DynamicSetDefinition(TEDS_3DMATRIX3, DataType.FourByteFloat, 0.0f, "TEDS Matrix 3"),
                    new DynamicSetDefinition(TEDS_3DMATRIX4, DataType.FourByteFloat, 0.0f, "TEDS Matrix 4"),
                    new DynamicSetDefinition(TEDS_3DMATRIX5, DataType.FourByteFloat, 0.0f, "TEDS Matrix 5"),
                    new DynamicSetDefinition(TEDS_3DMATRIX6, DataType.FourByteFloat, 0.0f, "TEDS Matrix 6"),
                    new DynamicSetDefinition(TEDS_3DMATRIX7, DataType.FourByteFloat, 0.0f, "TEDS Matrix 7"),
                    new DynamicSetDefinition(TEDS_3DMATRIX8, DataType.FourByteFloat, 0.0f, "TEDS Matrix 8"),
                    new DynamicSetDefinition(TEDS_3DMATRIX9, DataType.FourByteFloat, 0.0f, "TEDS Matrix 9"),
                    new DynamicSetDefinition(TEDS_MS_OFFST1, DataType.FourByteFloat, 0.0f, "TEDS Microstrain Offset 1"),
                    new DynamicSetDefinition(TEDS_MS_OFFST2, DataType.FourByteFloat, 0.0f, "TEDS Microstrain Offset 2"),
                    new DynamicSetDefinition(TEDS_MS_OFFST3, DataType.FourByteFloat, 0.0f, "TEDS Microstrain Offset 3"),
                    new DynamicSetDefinition(TEDS_MVV_OFST1, DataType.FourByteFloat, 0.0f, "TEDS Electricity 1"),
                    new DynamicSetDefinition(TEDS_MVV_OFST2, DataType.FourByteFloat, 0.0f, "TEDS Electricity 2"),
                    new DynamicSetDefinition(TEDS_MVV_OFST3, DataType.FourByteFloat, 0.0f, "TEDS Electricity 3"),
                    new DynamicSetDefinition(SENS_SERIAL_NM,DataType.FourByteUnsigned, 0u, "TEDS Serial Number"),

                });

            }
        }
        /// <summary>
        /// new UEnum8[6] gives a six-element array, which lines up with DataType.SixByteString.
        /// SENS_SERIAL_NM is listed again here after its V25 entry.
        /// </summary>
        public static DynamicSettingSet FactoryChangesV39
        {
            get
            {
                return new DefinedSet(new DynamicSetDefinition[]
                {
                    new DynamicSetDefinition(SENS_SERIAL_NM,DataType.FourByteUnsigned, 0u, "Sensor Serial Number"),
                    new DynamicSetDefinition(TEDS_SETIAL_NM,DataType.SixByteString, new UEnum8[6], "TEDS Serial Number"),
                    new DynamicSetDefinition(SENS_CALB_DATE, DataType.FourByteDateTime, new UnixTime32(), "Sensor Calibration Date"),
                    new DynamicSetDefinition(SENS_CALB_PERD, DataType.FourByteUnsigned, 0u, "Sensor Calibration Period"),
                });

            }
        }
        /// <summary>
        /// There is no factory change set for version 19, so only the V25 and V39 changes are
        /// applied, in that order.
        /// </summary>
        public static DynamicSettingSet FactorySet
        {
            get
            {
                // FactoryBase goes first and the changes follow in ascending version, matching the
                // order in which SetDefiner registers the factory sets.
                return DefinedSet.PatchBaseSet(FactoryBase,
                        FactoryChangesV25,
                        FactoryChangesV39
                    );
            }
        }



        /// <summary>
        /// Registers seven sets: the general sets at versions 8, 19, 25 and 39, and the factory
        /// sets at 8, 25 and 39. It registers the separate base and change sets, not the patched
        /// GeneralSet or FactorySet.
        /// </summary>
        internal class SetDefiner : IDefineSettingSets
        {
            /// <summary>
            /// The calls run in ascending version order, with the general set before the factory
            /// set at versions 8 and 25, and again at 39.
            /// </summary>
            public void RegisterDefinedSets()
            {
                // The cast to DefinedSet succeeds because every getter in this class constructs a
                // DefinedSet, even though the declared type is DynamicSettingSet. The version is
                // passed as a nullable uint, here 8.
                DefinedDynamicSettings.Register(
                        (DefinedSet)GeneralBase,
                        DynamicSettingGroup.GeneralSettings,
                        DeviceType.ForcePod,
                        (uint?)8
                        );

                // The factory base set is registered at version 8, the same version as the general
                // base.
                DefinedDynamicSettings.Register(
                        (DefinedSet)FactoryBase,
                        DynamicSettingGroup.FactorySettings,
                        DeviceType.ForcePod,
                        (uint?)8
                        );

                // Only the general group gets a version 19 entry, since no factory change set
                // exists for that version.
                DefinedDynamicSettings.Register(
                        (DefinedSet)GeneralChangesV19,
                        DynamicSettingGroup.GeneralSettings,
                        DeviceType.ForcePod,
                        (uint?)19
                        );

                DefinedDynamicSettings.Register(
                        (DefinedSet)GeneralChangesV25,
                        DynamicSettingGroup.GeneralSettings,
                        DeviceType.ForcePod,
                        (uint?)25
                        );
                // FactoryChangesV25 is registered at version 25, the version that introduces keys
                // 1206 to 1244.
                DefinedDynamicSettings.Register(
                        (DefinedSet)FactoryChangesV25,
                        DynamicSettingGroup.FactorySettings,
                        DeviceType.ForcePod,
                        (uint?)25
                        );
                // GeneralChangesV39 carries the relabelled mode, metric, offset and scale keys.
                DefinedDynamicSettings.Register(
                        (DefinedSet)GeneralChangesV39,
                        DynamicSettingGroup.GeneralSettings,
                        DeviceType.ForcePod,
                        (uint?)39
                        );
                // FactoryChangesV39 holds the serial number, the six-byte string and the sensor
                // calibration keys 1255 to 1257.
                DefinedDynamicSettings.Register(
                        (DefinedSet)FactoryChangesV39,
                        DynamicSettingGroup.FactorySettings,
                        DeviceType.ForcePod,
                        (uint?)39
                        );
            }
        }
    }
}
