/*
 * Defines the Sensor Pod's dynamic settings for four channels. Each channel has an enable flag, a
 * reference-voltage Enum, a display name, an offset and a gain, and one acquisition-frequency Enum
 * is shared. Change sets tagged 25 add a units string for each channel. The profile and general
 * groups each have an expression-bodied base set and a V25 change set, which the ...Set properties
 * pass to DefinedSet.PatchBaseSet. There is no factory group. SetDefiner registers only the
 * general base and its V25 change set under DeviceType.SensorPod, and every property read builds
 * new DefinedSet objects.
 */
using System;
using CalvoMex.Enums;
using CalvoMex.DataTypes;
using CalvoMex.DataTypes.Enum;
using System.Windows.Media.Media3D;
using System.Collections.Immutable;
using static CalvoMex.EZAnything.Data.Models.EZDevice;
using System.Runtime.CompilerServices;
using CalvoMex.DataTypes.String;
namespace CalvoMex.EZAnything.Data.DynamicSettings.DefinedSettings
{
    public static class SensorPodSettings
    {
        #region KEY DEFINITIONS
        /// <summary>
        /// Keys 301–325 are laid out per channel in blocks of four. Channel n's key in a block is
        /// the block's first key plus n−1; for example, channel 3's offset is 314 + 2 = 316.
        /// </summary>
        public const ushort CHANNEL_1_ENABLED       = 301;   //Bool	            True
        public const ushort CHANNEL_2_ENABLED       = 302;   //Bool	            True
        public const ushort CHANNEL_3_ENABLED       = 303;   //Bool	            True
        public const ushort CHANNEL_4_ENABLED       = 304;   //Bool	            True
        /// <summary>
        /// The default of 3 noted here is the UEnum8.Three used for every channel in both base
        /// sets.
        /// </summary>
        public const ushort CH_1_REFR_VOLTAGE       = 305;   //Enum           3
        public const ushort CH_2_REFR_VOLTAGE       = 306;   //Enum           3
        public const ushort CH_3_REFR_VOLTAGE       = 307;   //Enum           3
        public const ushort CH_4_REFR_VOLTAGE       = 308;   //Enum           3
        public const ushort DT_ACQUISITN_FREQ       = 309;   //Enum           2
        /// <summary>
        /// The display-name defaults are "Channel 1" through "Channel 4", stored as
        /// NullTerminatedStringASCII values.
        /// </summary>
        public const ushort CH_1_DISPLAY_NAME       = 310;   //String         Channel 1
        public const ushort CH_2_DISPLAY_NAME       = 311;   //String         Channel 2
        public const ushort CH_3_DISPLAY_NAME       = 312;   //String         Channel 3
        public const ushort CH_4_DISPLAY_NAME       = 313;   //String         Channel 4
        public const ushort KEY_CHNL_1_OFFSET       = 314;   //Float          0
        public const ushort KEY_CHNL_2_OFFSET       = 315;   //Float          0
        public const ushort KEY_CHNL_3_OFFSET       = 316;   //Float          0
        public const ushort KEY_CHNL_4_OFFSET       = 317;   //Float          0
        /// <summary>
        /// Gains default to 0.0f in both base sets, the same as the offsets.
        /// </summary>
        public const ushort KEY_CHANEL_1_GAIN       = 318;   //Float          0
        public const ushort KEY_CHANEL_2_GAIN       = 319;   //Float          0
        public const ushort KEY_CHANEL_3_GAIN       = 320;   //Float          0
        public const ushort KEY_CHANEL_4_GAIN       = 321;   //Float          0

		  /// <summary>
		  /// Unit keys 322–325 are in neither base set. They enter only through the V25 change
		  /// sets.
		  /// </summary>
		  public const ushort KEY_CHANL_1_UNITS       = 322;   //String         ""
		  public const ushort KEY_CHANL_2_UNITS       = 323;   //String         ""
		  public const ushort KEY_CHANL_3_UNITS       = 324;   //String         ""
		  public const ushort KEY_CHANL_4_UNITS       = 325;   //String         ""
		#endregion
        #region BASE PROFILE SETTINGS
        /// <summary>
        /// The expression body (=&gt;) re-runs the initializer on every read, so each read returns
        /// a new set of 21 entries: 4 enable flags, 4 reference voltages, 1 frequency, 4 names, 4
        /// offsets and 4 gains.
        /// </summary>
        public static DynamicSettingSet ProfileBase => new DefinedSet()
        {
            { CHANNEL_1_ENABLED,        DataType.Bool,      true,   "Channel 1 En" },
            { CHANNEL_2_ENABLED,        DataType.Bool,      true,   "Channel 2 En" },
            { CHANNEL_3_ENABLED,        DataType.Bool,      true,   "Channel 3 En" },
            { CHANNEL_4_ENABLED,        DataType.Bool,      true,   "Channel 4 En" },
            { CH_1_REFR_VOLTAGE,        DataType.Enum,      UEnum8.Three,   "Channel 1 Reference Voltage"},
            { CH_2_REFR_VOLTAGE,        DataType.Enum,      UEnum8.Three,   "Channel 2 Reference Voltage"},
            { CH_3_REFR_VOLTAGE,        DataType.Enum,      UEnum8.Three,   "Channel 3 Reference Voltage"},
            { CH_4_REFR_VOLTAGE,        DataType.Enum,      UEnum8.Three,   "Channel 4 Reference Voltage"},
            { DT_ACQUISITN_FREQ,        DataType.Enum,      UEnum8.Two,   "Data Acquisition Frequency" },   
            { CH_1_DISPLAY_NAME,        DataType.String,    (NullTerminatedStringASCII)"Channel 1",  "Channel 1 Display Name" },
            { CH_2_DISPLAY_NAME,        DataType.String,    (NullTerminatedStringASCII)"Channel 2",  "Channel 2 Display Name" },
            { CH_3_DISPLAY_NAME,        DataType.String,    (NullTerminatedStringASCII)"Channel 3",  "Channel 3 Display Name" },
            { CH_4_DISPLAY_NAME,        DataType.String,    (NullTerminatedStringASCII)"Channel 4",  "Channel 4 Display Name" },
            { KEY_CHNL_1_OFFSET,        DataType.Float,     0.0f,   "Channel 1 Offset" },
            { KEY_CHNL_2_OFFSET,        DataType.Float,     0.0f,   "Channel 2 Offset" },
            { KEY_CHNL_3_OFFSET,        DataType.Float,     0.0f,   "Channel 3 Offset" },
            { KEY_CHNL_4_OFFSET,        DataType.Float,     0.0f,   "Channel 4 Offset" },
            { KEY_CHANEL_1_GAIN,        DataType.Float,     0.0f,   "Channel 1 Gain" },
            { KEY_CHANEL_2_GAIN,        DataType.Float,     0.0f,   "Channel 2 Gain" },
            { KEY_CHANEL_3_GAIN,        DataType.Float,     0.0f,   "Channel 3 Gain" },
            { KEY_CHANEL_4_GAIN,        DataType.Float,     0.0f,   "Channel 4 Gain" },
        };      
      #endregion
      #region PROFILE SETTINGS
      /// <summary>
      /// Adds the four unit keys, each of type DataType.String, with string.Empty converted to
      /// NullTerminatedStringASCII as the default.
      /// </summary>
      public static DynamicSettingSet ProfileChangesV25
      {
         get
         {
            DefinedSet settings = new DefinedSet()
            {
               { KEY_CHANL_1_UNITS,   DataType.String, (NullTerminatedStringASCII)string.Empty, "Channel 1 Units" },
               { KEY_CHANL_2_UNITS,   DataType.String, (NullTerminatedStringASCII)string.Empty, "Channel 2 Units" },
               { KEY_CHANL_3_UNITS,   DataType.String, (NullTerminatedStringASCII)string.Empty, "Channel 3 Units" },
               { KEY_CHANL_4_UNITS,   DataType.String, (NullTerminatedStringASCII)string.Empty, "Channel 4 Units" }
            };
            return settings;
         }
      }

      /// <summary>
      /// Profile definition: ProfileBase followed by the V25 change set.
      /// </summary>
      public static DynamicSettingSet ProfileSet
      {
         get
         {
            return DefinedSet.PatchBaseSet(ProfileBase, new DynamicSettingSet[] { ProfileChangesV25 });
         }
      }

      #endregion
      #region BASE GENERAL SETTINGS
      /// <summary>
      /// Same 21 entries as ProfileBase, kept as a separate literal. This general copy is the one
      /// that gets registered, so edits must be made to both.
      /// </summary>
      public static DynamicSettingSet GeneralBase => new DefinedSet()
      {
         { CHANNEL_1_ENABLED,        DataType.Bool,      true,   "Channel 1 En" },
         { CHANNEL_2_ENABLED,        DataType.Bool,      true,   "Channel 2 En" },
         { CHANNEL_3_ENABLED,        DataType.Bool,      true,   "Channel 3 En" },
         { CHANNEL_4_ENABLED,        DataType.Bool,      true,   "Channel 4 En" },
         { CH_1_REFR_VOLTAGE,        DataType.Enum,      UEnum8.Three,   "Channel 1 Reference Voltage"},
         { CH_2_REFR_VOLTAGE,        DataType.Enum,      UEnum8.Three,   "Channel 2 Reference Voltage"},
         { CH_3_REFR_VOLTAGE,        DataType.Enum,      UEnum8.Three,   "Channel 3 Reference Voltage"},
         { CH_4_REFR_VOLTAGE,        DataType.Enum,      UEnum8.Three,   "Channel 4 Reference Voltage"},
         { DT_ACQUISITN_FREQ,        DataType.Enum,      UEnum8.Two,   "Data Acquisition Frequency" },   
         { CH_1_DISPLAY_NAME,        DataType.String,    (NullTerminatedStringASCII)"Channel 1",  "Channel 1 Display Name" },
         { CH_2_DISPLAY_NAME,        DataType.String,    (NullTerminatedStringASCII)"Channel 2",  "Channel 2 Display Name" },
         { CH_3_DISPLAY_NAME,        DataType.String,    (NullTerminatedStringASCII)"Channel 3",  "Channel 3 Display Name" },
         { CH_4_DISPLAY_NAME,        DataType.String,    (NullTerminatedStringASCII)"Channel 4",  "Channel 4 Display Name" },
         { KEY_CHNL_1_OFFSET,        DataType.Float,     0.0f,   "Channel 1 Offset" },
         { KEY_CHNL_2_OFFSET,        DataType.Float,     0.0f,   "Channel 2 Offset" },
         { KEY_CHNL_3_OFFSET,        DataType.Float,     0.0f,   "Channel 3 Offset" },
         { KEY_CHNL_4_OFFSET,        DataType.Float,     0.0f,   "Channel 4 Offset" },
         { KEY_CHANEL_1_GAIN,        DataType.Float,     0.0f,   "Channel 1 Gain" },
         { KEY_CHANEL_2_GAIN,        DataType.Float,     0.0f,   "Channel 2 Gain" },
         { KEY_CHANEL_3_GAIN,        DataType.Float,     0.0f,   "Channel 3 Gain" },
         { KEY_CHANEL_4_GAIN,        DataType.Float,     0.0f,   "Channel 4 Gain" },
      };
      #endregion
      #region GENERAL SETTINGS
      /// <summary>
      /// Identical to ProfileChangesV25. This copy is registered at 25.
      /// </summary>
      public static DynamicSettingSet GeneralChangesV25
      {
         get
         {
            DefinedSet settings = new DefinedSet()
            {
               { KEY_CHANL_1_UNITS,   DataType.String, (NullTerminatedStringASCII)string.Empty, "Channel 1 Units" },
               { KEY_CHANL_2_UNITS,   DataType.String, (NullTerminatedStringASCII)string.Empty, "Channel 2 Units" },
               { KEY_CHANL_3_UNITS,   DataType.String, (NullTerminatedStringASCII)string.Empty, "Channel 3 Units" },
               { KEY_CHANL_4_UNITS,   DataType.String, (NullTerminatedStringASCII)string.Empty, "Channel 4 Units" }
            };
            return settings;
         }
      }

      /// <summary>
      /// General definition: GeneralBase followed by the V25 change set.
      /// </summary>
      public static DynamicSettingSet GeneralSet
      {
         get
         {
            return DefinedSet.PatchBaseSet(GeneralBase, new DynamicSettingSet[] { GeneralChangesV25 });
         }
      }

      #endregion

      /// <summary>
      /// Only the general group is registered here. Neither ProfileBase nor ProfileChangesV25 is
      /// passed to Register, and the class defines no factory set.
      /// </summary>
      internal class SetDefiner : IDefineSettingSets
      {
         public void RegisterDefinedSets()
         {
            // The base set is registered at 19U and the V25 change set at 25U.
            DefinedDynamicSettings.Register((DefinedSet)GeneralBase, DynamicSettingGroup.GeneralSettings, DeviceType.SensorPod, 19U);
            // The number is written as a decimal unsigned literal; 25U has the same value as 0x19.
            DefinedDynamicSettings.Register((DefinedSet)GeneralChangesV25, DynamicSettingGroup.GeneralSettings, DeviceType.SensorPod, 25U);
         }
      }
    }
}
