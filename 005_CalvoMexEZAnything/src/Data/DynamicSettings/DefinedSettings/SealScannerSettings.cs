/*
 * Defines the Seal Scanner's dynamic settings. Four Enum measurement keys (502, 504, 505, 506)
 * appear in identical profile and general base sets, and a factory set holds calibration and
 * encoder keys in the 1506–1520 range. Each ...Set property passes only its base set to
 * DefinedSet.PatchBaseSet, with no change sets. SetDefiner registers the general and factory base
 * sets under DeviceType.SealScan with the number 0x17 (23). The profile set is not registered
 * here. Each getter builds a new DefinedSet on every read.
 */
using System;
using CalvoMex.Enums;
using CalvoMex.DataTypes;
using CalvoMex.DataTypes.Enum;
using CalvoMex.DataTypes.DateTime;
using CalvoMex.DataTypes.String;
using System.Collections.Immutable;
using static CalvoMex.EZAnything.Data.Models.EZDevice;
using System.Runtime.CompilerServices;
namespace CalvoMex.EZAnything.Data.DynamicSettings.DefinedSettings
{
   public static class SealScannerSettings
   {
      #region KEY DEFINITIONS
      /// <summary>
      /// The trailing comments give each key's type and default. For example, the default of 4 for
      /// KEY_SLSN_SMAPLE_RATE is the UEnum8.Four used in the sets below.
      /// </summary>
      public const ushort KEY_MEAS_OBJ_TYPE = 502; //Enum           0
      public const ushort KEY_LASER_AVERAGING = 504; //Enum           0
      public const ushort KEY_SLSN_SMAPLE_RATE = 505; //Enum           4
      public const ushort KEY_SPEEDMAX_FILTER = 506; //Enum           0
      /// <summary>
      /// The factory keys are a calibration timestamp, twelve calibration floats (D0 through B0)
      /// and two encoder timeout values. Their defaults in FactoryBase match these trailing
      /// comments.
      /// </summary>
      public const ushort KEY_CALIB_DATE_SS = 1506; //UnixTime32
      public const ushort KEY_CALIB_DATA_D0 = 1507; //Float          82.12
      public const ushort KEY_CALIB_DATA_D1 = 1508; //Float          300
      public const ushort KEY_CALIB_DATA_D2 = 1509; //Float          250.05
      public const ushort KEY_CALIB_DATA_DL1 = 1510; //Float          2.46
      public const ushort KEY_CALIB_DATA_DL2 = 1511; //Float          79.12
      public const ushort KEY_CALIB_DATA_DT1 = 1512; //Float          -2.62
      public const ushort KEY_CALIB_DATA_DT2 = 1513; //Float          82.12
      public const ushort KEY_CALIB_DATA_O1 = 1514; //Float          0
      public const ushort KEY_CALIB_DATA_O2 = 1515; //Float          0
      public const ushort KEY_CALIB_DATA_O3 = 1516; //Float          0
      public const ushort KEY_CALIB_DATA_O3T = 1517; //Float          0
      public const ushort KEY_CALIB_DATA_B0 = 1518; //Float          0
      public const ushort KEY_ENCODER_TIMEOUT = 1519; //UShort         0
      public const ushort KEY_ENCODER_TIMEOUT_SAMPLE_PERCENTAGE = 1520; //Float          0
 
      #endregion
      #region BASE PROFILE SETTINGS
      /// <summary>
      /// Each entry is key, DataType, default and label, passed to DefinedSet's four-argument Add
      /// by the collection initializer.
      /// </summary>
      public static DynamicSettingSet ProfileBase
      {
         get
         {
            DefinedSet settings = new DefinedSet()
            {
               { KEY_MEAS_OBJ_TYPE,     DataType.Enum,  UEnum8.Zero,    "MEASUREMENT OBJECT TYPE" },
               { KEY_LASER_AVERAGING,   DataType.Enum,  UEnum8.Zero,    "SAMPLE AVERAGING" },
               { KEY_SLSN_SMAPLE_RATE,  DataType.Enum,  UEnum8.Four,    "SAMPLE RATE" },
               { KEY_SPEEDMAX_FILTER,   DataType.Enum, UEnum8.Zero,    "MAX ALLOWABLE SPEED" }
            };
            return settings;
         }
      }
      #endregion
      #region PROFILE SETTINGS
      public static DynamicSettingSet ProfileSet
      {
         get
         {
            // Called with the base set only and no change-set array.
            return DefinedSet.PatchBaseSet(ProfileBase);
         }
      }
      #endregion
      #region BASE GENERAL SETTINGS
      /// <summary>
      /// Same four entries and defaults as ProfileBase, kept as a separate literal, so edits have
      /// to be made in both.
      /// </summary>
      public static DynamicSettingSet GeneralBase
      {
         get
         {
            DefinedSet settings = new DefinedSet()
            {
               { KEY_MEAS_OBJ_TYPE,     DataType.Enum,  UEnum8.Zero,    "MEASUREMENT OBJECT TYPE" },
               { KEY_LASER_AVERAGING,   DataType.Enum,  UEnum8.Zero,    "SAMPLE AVERAGING" },
               { KEY_SLSN_SMAPLE_RATE,  DataType.Enum,  UEnum8.Four,    "SAMPLE RATE" },
               { KEY_SPEEDMAX_FILTER,   DataType.Enum, UEnum8.Zero,    "MAX ALLOWABLE SPEED" },
            };
            return settings;
         }
      }

      #endregion
      #region GENERAL SETTINGS
      public static DynamicSettingSet GeneralSet
      {
         get
         {
            return DefinedSet.PatchBaseSet(GeneralBase);
         }
      }

      #endregion
      #region BASE FACTORY SETTINGS

      public static DynamicSettingSet FactoryBase
      {
         get
         {
            // Defaults are literals of the declared type: (UnixTime32)1 for the timestamp,
            // f-suffixed floats (including the negative DT1) for calibration values, and (ushort)0
            // for the encoder timeout.
            DefinedSet settings = new DefinedSet()
            {
               { KEY_CALIB_DATE_SS,     DataType.UnixTime32,    (UnixTime32)1,        "CALIBRATION DATE SS" },
               { KEY_CALIB_DATA_D0,     DataType.Float,         82.12f,   "CALIBRATION DATA D0" },
               { KEY_CALIB_DATA_D1,     DataType.Float,         300f,     "CALIBRATION DATA D1" },
               { KEY_CALIB_DATA_D2,     DataType.Float,         250.05f,  "CALIBRATION DATA D2" },
               { KEY_CALIB_DATA_DL1,    DataType.Float,         2.46f,    "CALIBRATION DATA DL1" },
               { KEY_CALIB_DATA_DL2,    DataType.Float,         79.12f,   "CALIBRATION DATA DL2" },
               { KEY_CALIB_DATA_DT1,    DataType.Float,         -2.62f,   "CALIBRATION DATA DT1" },
               { KEY_CALIB_DATA_DT2,    DataType.Float,         82.12f,   "CALIBRATION DATA DT2" },
               { KEY_CALIB_DATA_O1,     DataType.Float,         0.0f,     "CALIBRATION DATA O1" },
               { KEY_CALIB_DATA_O2,     DataType.Float,         0.0f,     "CALIBRATION DATA O2" },
               { KEY_CALIB_DATA_O3,     DataType.Float,         0.0f,     "CALIBRATION DATA O3" },
               { KEY_CALIB_DATA_O3T,    DataType.Float,         0.0f,     "CALIBRATION DATA O3T" },
               { KEY_CALIB_DATA_B0,     DataType.Float,         0.0f,     "CALIBRATION DATA B0" },
               { KEY_ENCODER_TIMEOUT,   DataType.UShort,        (ushort)0, "ENCODER TIMEOUT" },
               { KEY_ENCODER_TIMEOUT_SAMPLE_PERCENTAGE, DataType.Float, 0.0f, "ENCODER TIMEOUT SAMPLE PERCENTAGE" }
            };
            return settings;
         }
      }
      #endregion
      #region FACTORY SETTINGS

      /// <summary>
      /// The factory set is built from FactoryBase alone, with no change sets.
      /// </summary>
      public static DynamicSettingSet FactorySet
      {
         get
         {
            return DefinedSet.PatchBaseSet(FactoryBase);
         }
      }

      #endregion
      /// <summary>
      /// Both base sets are registered at 0x17 (23 decimal). No change sets exist for this device,
      /// so these two bases are all that gets registered.
      /// </summary>
      internal class SetDefiner : IDefineSettingSets
      {
         public void RegisterDefinedSets()
         {
            DefinedDynamicSettings.Register((DefinedSet)GeneralBase, DynamicSettingGroup.GeneralSettings, DeviceType.SealScan, 0x00000017);
            DefinedDynamicSettings.Register((DefinedSet)FactoryBase, DynamicSettingGroup.FactorySettings, DeviceType.SealScan, 0x00000017);

         }
      }
   }
}
