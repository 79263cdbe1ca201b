/*
 * Defines the Pressure Pod's dynamic settings as numbered keys, each with a data type, a default
 * and a label, grouped into profile, general and factory sets. Each group has a base set plus
 * change sets tagged with a number. The ...Set properties pass the base set and its change sets,
 * in array order, to DefinedSet.PatchBaseSet. The nested SetDefiner registers the general and
 * factory base and change sets with DefinedDynamicSettings under DeviceType.PressurePod. Every
 * property getter builds a new DefinedSet on each read, so callers never share an instance.
 */
using System;
using CalvoMex.Enums;
using CalvoMex.DataTypes;
using CalvoMex.DataTypes.Enum;
using CalvoMex.DataTypes.String;
using CalvoMex.DataTypes.DateTime;
using System.Windows.Media.Media3D;
using System.Collections.Immutable;
using static CalvoMex.EZAnything.Data.Models.EZDevice;
using System.Runtime.CompilerServices;
namespace CalvoMex.EZAnything.Data.DynamicSettings.DefinedSettings
{
   public static class PressurePodSettings
   {
      #region KEY DEFINITIONS
      /// <summary>
      /// Keys for the profile and general sets lie in 401–425. Where a trailing comment is present,
      /// it gives the key's type and default, and the set definitions below use the same values.
      /// </summary>
      public const ushort KEY_NO_SAMPLES = 401;
      public const ushort PRESSURE_MODES = 402;
      public const ushort PRESSURE_UNITS = 403;
      public const ushort MAX_UPP_TOL_EN = 404; //Bool          False
      public const ushort MIN_UPP_TOL_EN = 405; //Bool          False
      public const ushort AREA_UP_TOL_EN = 406; //Bool          False
      public const ushort PR_TRGR_THRESH = 407;
      public const ushort PR_MAX_UPR_TOL = 408; //Float         1.0
      public const ushort PR_MAX_LWR_TOL = 409; //Float         1.0
      public const ushort PR_MIN_UPR_TOL = 410; //Float         1.0
      public const ushort PR_MIN_LWR_TOL = 411; //Float         1.0
      public const ushort PR_AREA_UP_TOL = 412; //Float         1.0
      public const ushort PR_AREA_LW_TOL = 413; //Float         1.0
      public const ushort MAX_LOW_TOL_EN = 417; //Bool          False
      public const ushort MIN_LOW_TOL_EN = 418; //Bool          False
      public const ushort AREA_LOW_TL_EN = 419; //Bool          False
      public const ushort SAMPLS_PER_SEC = 422;
      public const ushort PR_TRIGR_MOMNT = 423; // Trigger Moment
      public const ushort PR_VALVE_STATE = 424;
      public const ushort NRMLIZD_PRESRE = 425;

      /// <summary>
      /// Factory-group keys use the 1400 range. TRIGGER_THRESH belongs to the factory base set, and
      /// F_PRESRE_SCALE enters only through the V20 factory change set.
      /// </summary>
      public const ushort TRIGGER_THRESH = 1401; //Float         Default 1.0
      public const ushort F_PRESRE_SCALE = 1402; //Float         1.0
      #endregion
      #region BASE PROFILE SETTINGS
      /// <summary>
      /// Each braced entry calls DefinedSet's four-argument Add with key, DataType, default value
      /// and display label. Defaults are written in the CLR type that matches the declared
      /// DataType, such as (byte)05 for UInt8 and Convert.ToUInt32(15) for UInt32, not as a plain
      /// int literal.
      /// </summary>
      public static DynamicSettingSet ProfileBase
      {
         get
         {
            DefinedSet settings = new DefinedSet()
            {
               { KEY_NO_SAMPLES,        DataType.UInt8,  (byte)05,  "Number of Measurements" },
               { PRESSURE_UNITS,        DataType.Enum,   UEnum8.Zero, "Pressure Unit" },

               { MAX_UPP_TOL_EN,        DataType.Bool,   false, "Max Upper Toerance Enabled" },
               { MIN_UPP_TOL_EN,        DataType.Bool,   false, "Min Upper Toerance Enabled" },
               { AREA_UP_TOL_EN,        DataType.Bool,   false, "Area Upper Toerance Enabled" },

               { PR_MAX_UPR_TOL,        DataType.Float,   1.0f, "Max Upper Tolerance" },
               { PR_MAX_LWR_TOL,        DataType.Float,   1.0f, "Max Lower Tolerance" },
               { PR_MIN_UPR_TOL,        DataType.Float,   1.0f, "Min Upper Tolerance" },
               { PR_MIN_LWR_TOL,        DataType.Float,   1.0f, "Min Lower Tolerance" },
               { PR_AREA_UP_TOL,        DataType.Float,   1.0f, "Area Upper Tolerance" },
               { PR_AREA_LW_TOL,        DataType.Float,   1.0f, "Area Lower Tolerance" },

               { MAX_LOW_TOL_EN,        DataType.Bool,   false,  "Max Lower Toerance Enabled" },
               { MIN_LOW_TOL_EN,        DataType.Bool,   false, "Min Lower Toerance Enabled" },
               { AREA_LOW_TL_EN,        DataType.Bool,   false, "Area Lower Toerance Enabled" },
               { SAMPLS_PER_SEC,        DataType.Enum,    UEnum8.One, "Pressure Samples taken Per Second" },
               { PR_TRIGR_MOMNT,        DataType.UInt32,  Convert.ToUInt32(15), "Sleep Timer"},
               { PR_VALVE_STATE,        DataType.Float,   1.0f, "Pressure Scale"}
            };
            return settings;
         }
      }

      #endregion
      #region PROFILE SETTINGS
      /// <summary>
      /// This profile change set is tagged 27. It redefines PR_TRIGR_MOMNT (UInt32, default 15 in
      /// the base) and PR_VALVE_STATE (Float 1.0 in the base) as Enum keys defaulting to
      /// UEnum8.Zero. It also adds NRMLIZD_PRESRE (425), which the base set does not contain.
      /// </summary>
      public static DynamicSettingSet ProfileChangesV27
      {
         get
         {
            DefinedSet settings = new DefinedSet()
            {
               { PR_TRIGR_MOMNT,        DataType.Enum,   UEnum8.Zero, "Trigger Moment"},
               { PR_VALVE_STATE,        DataType.Enum,   UEnum8.Zero, "Valve State"},
               { NRMLIZD_PRESRE,        DataType.Float,   1.0f, "Normalized Pressure"}
            };
            return settings;
         }
      }

      /// <summary>
      /// Combined profile definition: ProfileBase followed by the single V27 change set. Both
      /// properties are rebuilt on each read, so every call works from fresh objects.
      /// </summary>
      public static DynamicSettingSet ProfileSet
      {
         get 
         { 
            return DefinedSet.PatchBaseSet(ProfileBase, new DynamicSettingSet[] {ProfileChangesV27}); 
         }     
      }
      #endregion
      #region BASE GENERAL SETTINGS
      /// <summary>
      /// Holds the same 17 entries and defaults as ProfileBase but as a separate literal. An edit
      /// to one base set must be repeated in the other to keep the two groups alike.
      /// </summary>
      public static DynamicSettingSet GeneralBase
      {
         get
         {
            DefinedSet settings = new DefinedSet()
            {
               { KEY_NO_SAMPLES,        DataType.UInt8,  (byte)05,  "Number of Measurements" },
               { PRESSURE_UNITS,        DataType.Enum,    UEnum8.Zero, "Pressure Unit" },

               { MAX_UPP_TOL_EN,        DataType.Bool,   false, "Max Upper Toerance Enabled" },
               { MIN_UPP_TOL_EN,        DataType.Bool,   false, "Min Upper Toerance Enabled" },
               { AREA_UP_TOL_EN,        DataType.Bool,   false, "Area Upper Toerance Enabled" },

               { PR_MAX_UPR_TOL,        DataType.Float,   1.0f,"Max Upper Tolerance"},
               { PR_MAX_LWR_TOL,        DataType.Float,   1.0f,"Max Lower Tolerance"},
               { PR_MIN_UPR_TOL,        DataType.Float,   1.0f,"Min Upper Tolerance"},
               { PR_MIN_LWR_TOL,        DataType.Float,   1.0f,"Min Lower Tolerance"},
               { PR_AREA_UP_TOL,        DataType.Float,   1.0f,"Area Upper Tolerance"},
               { PR_AREA_LW_TOL,        DataType.Float,   1.0f,"Area Lower Tolerance"},

               { MAX_LOW_TOL_EN,        DataType.Bool,   false,  "Max Lower Toerance Enabled" },
               { MIN_LOW_TOL_EN,        DataType.Bool,   false, "Min Lower Toerance Enabled" },
               { AREA_LOW_TL_EN,        DataType.Bool,    false, "Area Lower Toerance Enabled" },

               { SAMPLS_PER_SEC,        DataType.Enum,   UEnum8.One, "Pressure Samples taken Per Second" },
               { PR_TRIGR_MOMNT,        DataType.UInt32,  Convert.ToUInt32(15), "Sleep Timer" },
               { PR_VALVE_STATE,        DataType.Float,   1.0f,"Pressure Scale" }
            };
            return settings;
         }
      }

      #endregion
      #region GENERAL SETTINGS

      /// <summary>
      /// Same three entries as ProfileChangesV27. This is the copy that RegisterDefinedSets
      /// registers, under 0x1B (27 decimal).
      /// </summary>
      public static DynamicSettingSet GeneralChangesV27
      {
         get
         {
            DefinedSet settings = new DefinedSet()
            {
               { PR_TRIGR_MOMNT,        DataType.Enum,   UEnum8.Zero, "Trigger Moment"},
               { PR_VALVE_STATE,        DataType.Enum,   UEnum8.Zero, "Valve State"},
               { NRMLIZD_PRESRE,        DataType.Float,   1.0f, "Normalized Pressure"}
            };
            return settings;
         }
      }

      /// <summary>
      /// Combined general definition from GeneralBase and then GeneralChangesV27.
      /// </summary>
      public static DynamicSettingSet GeneralSet
      {
         get
         {
            return DefinedSet.PatchBaseSet(GeneralBase, new DynamicSettingSet[] { GeneralChangesV27 });
         }
      }

      #endregion

      #region BASE FACTORY SETTINGS

      /// <summary>
      /// The factory base holds only TRIGGER_THRESH. The later factory keys arrive through the V20
      /// and V31 change sets.
      /// </summary>
      public static DynamicSettingSet FactoryBase
      {
         get
         {
            DefinedSet settings = new DefinedSet()
            {
              { TRIGGER_THRESH,         DataType.Float,   1.0f, "Trigger Threshold"}
            };
            return settings;
         }
      }

      #endregion
      #region FACTORY SETTINGS

      public static DynamicSettingSet FactoryChangesV20
      {
         get
         {
            DefinedSet settings = new DefinedSet()
            {
               { F_PRESRE_SCALE,       DataType.Float,   1.0f, "Pressure Scale" }
            };
            return settings;
         }
      }

      /// <summary>
      /// Key 1403 appears only as this literal. It is an Enum defaulting to UEnum8.Zero.
      /// </summary>
      public static DynamicSettingSet FactoryChangesV31
      {
         get
         {
            DefinedSet settings = new DefinedSet()
            {
               { 1403,       DataType.Enum,   UEnum8.Zero, "Valve Type" }
            };
            return settings;
         }
      }



      /// <summary>
      /// Factory definition: FactoryBase with V20 and then V31. The array order follows the
      /// ascending registration numbers 0x14 and 0x1F used below.
      /// </summary>
      public static DynamicSettingSet FactorySet
      {
         get
         {
            return DefinedSet.PatchBaseSet(FactoryBase, new DynamicSettingSet[] { FactoryChangesV20, FactoryChangesV31 });
         }
      }

      #endregion
      /// <summary>
      /// Only the general and factory sets are registered here. None of the profile properties is
      /// passed to Register.
      /// </summary>
      internal class SetDefiner : IDefineSettingSets
      {
         public void RegisterDefinedSets()
         {
            // Both base sets share the number 0x11 (17). Each later change set is registered with
            // the number its name carries: 0x14 is 20, 0x1B is 27 and 0x1F is 31.
            DefinedDynamicSettings.Register((DefinedSet)GeneralBase, DynamicSettingGroup.GeneralSettings, DeviceType.PressurePod, 0x00000011);
            DefinedDynamicSettings.Register((DefinedSet)FactoryBase, DynamicSettingGroup.FactorySettings, DeviceType.PressurePod, 0x00000011);

            DefinedDynamicSettings.Register((DefinedSet)FactoryChangesV20, DynamicSettingGroup.FactorySettings, DeviceType.PressurePod, 0x00000014);
            DefinedDynamicSettings.Register((DefinedSet)GeneralChangesV27, DynamicSettingGroup.GeneralSettings, DeviceType.PressurePod, 0x0000001B);
            DefinedDynamicSettings.Register((DefinedSet)FactoryChangesV31, DynamicSettingGroup.FactorySettings, DeviceType.PressurePod, 0x0000001F);
         }
      }
   }
}
