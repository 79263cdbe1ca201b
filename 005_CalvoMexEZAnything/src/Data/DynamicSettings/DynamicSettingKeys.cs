/*
 * Assigns a fixed 16-bit number to each named setting key, groups the per-channel CAN keys into
 * two ordered tables, and answers whether a key belongs to the set that is defaulted on profile
 * activation. The constants are shared by everything else in the class. The two channel tables are
 * built from the constants once, when the class is first used. The profile set is a separate list
 * of raw numbers, and IsDefaultedOnProfileActivation only looks a key up in it. Because the set
 * holds numbers rather than references to the constants, adding or renumbering a constant does not
 * change its membership; the set has to be edited by hand to match.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalvoMex.EZAnything.Data.DynamicSettings
{
    /// <summary>
    /// All members are static, so the class is never instantiated. The keys are const UInt16, so
    /// the compiler copies each value into every place that uses it. A renumbered key therefore
    /// takes effect in another assembly only after that assembly is rebuilt. Declaration order is
    /// not numeric order: the camera keys at 5505 to 5508 are declared before the 3501 block. Code
    /// must not assume the constants are sorted or that neighbours in the source are neighbours in
    /// value.
    /// </summary>
    public static class DynamicSettingKeys
    {
        /// <summary>
        /// Keys 1 through 10 and 12 are all in the profile set, so IsDefaultedOnProfileActivation
        /// returns true for each of them. No constant in this class uses 11.
        /// </summary>
        public const UInt16 WINDOW_RADIUS = 1;
        public const UInt16 DOOR_RADIUS = 2;
        /// <summary>
        /// The closing-speed limits come as value/flag pairs. Lower tolerance 3 goes with flag 5,
        /// upper tolerance 4 with flag 6, upper warning 7 with flag 9, and lower warning 8 with
        /// flag 10. Nothing in this class links a value key to its flag key except the names, so a
        /// caller reading one must look up the other by its own constant.
        /// </summary>
        public const UInt16 CLOSING_SPEED_LOWER_TOLERANCE = 3;
        public const UInt16 CLOSING_SPEED_UPPER_TOLERANCE = 4;
        public const UInt16 CLOSING_SPEED_LOWER_TOLERANCE_ENABLED = 5;
        public const UInt16 CLOSING_SPEED_UPPER_TOLERANCE_ENABLED = 6;
        public const UInt16 CLOSING_SPEED_UPPER_WARNING = 7;
        public const UInt16 CLOSING_SPEED_LOWER_WARNING = 8;
        public const UInt16 CLOSING_SPEED_UPPER_WARNING_ENABLED = 9;
        public const UInt16 CLOSING_SPEED_LOWER_WARNING_ENABLED = 10;
        public const UInt16 CLOSING_SPEED_GAP_TOLERANCE = 12;
        /// <summary>
        /// SPEED_UNIT (15) and POSITION_UNIT (16) are not in the profile set, so
        /// IsDefaultedOnProfileActivation returns false for them. The tolerance keys on either side
        /// of them return true.
        /// </summary>
        public const UInt16 SPEED_UNIT = 15;
        public const UInt16 POSITION_UNIT = 16;
        public const UInt16 GAP_MODE_ENABLED = 17;
        /// <summary>
        /// Both names resolve to 19, so any dictionary or set keyed on these values sees a single
        /// key. A switch that lists both names as separate case labels does not compile, because
        /// the labels duplicate. 19 is in the profile set, so both names report true.
        /// </summary>
        public const UInt16 CLOSING_SPEED_ANGLE = 19; // Not an error, same as MINIMUM_TRAVEL
        public const UInt16 MINIMUM_TRAVEL = 19; // Not an error, same as CLOSING_SPEED_ANGLE
        /// <summary>
        /// The wave keys do not follow one lower/upper order. G lower is 31 and G upper is 32, but
        /// A upper is 33 and A lower is 34. LATCH_SCORE_TOLERANCE takes 35, and V upper and V lower
        /// are 36 and 37. Derive a wave key from its name, not from an offset. Every key from 31 to
        /// 37 is in the profile set.
        /// </summary>
        public const UInt16 G_WAVE_LOWER_TOLERANCE = 31;
        public const UInt16 G_WAVE_UPPER_TOLERANCE = 32;
        public const UInt16 A_WAVE_UPPER_TOLERANCE = 33;
        public const UInt16 A_WAVE_LOWER_TOLERANCE = 34;
        public const UInt16 LATCH_SCORE_TOLERANCE = 35;
        public const UInt16 V_WAVE_UPPER_TOLERANCE = 36;
        public const UInt16 V_WAVE_LOWER_TOLERANCE = 37;
        /// <summary>
        /// The three-key groups run G, A, V in a fixed order: inverted flags 40 to 42, weights 43
        /// to 45, and enable flags 46 to 48. Within these groups a wave's key is the group base
        /// plus 0, 1 or 2; for example, the A weight is 43 + 1 = 44. All nine are in the profile
        /// set.
        /// </summary>
        public const UInt16 G_WAVE_INVERTED = 40;
        public const UInt16 A_WAVE_INVERTED = 41;
        public const UInt16 V_WAVE_INVERTED = 42;
        public const UInt16 G_WAVE_WEIGHT = 43;
        public const UInt16 A_WAVE_WEIGHT = 44;
        public const UInt16 V_WAVE_WEIGHT = 45;
        public const UInt16 G_WAVE_ENABLED = 46;
        public const UInt16 A_WAVE_ENABLED = 47;
        public const UInt16 V_WAVE_ENABLED = 48;
        /// <summary>
        /// The two mode flags 50 and 51 are in the profile set. The network keys 52 and 53 are not,
        /// so IsDefaultedOnProfileActivation returns false for WIFI_SSID and WIFI_PASSWORD.
        /// </summary>
        public const UInt16 CLOSING_SPEED_MODE_ENABLED = 50;
        public const UInt16 WINDOW_SHAKE_MODE_ENABLED = 51;
        public const UInt16 WIFI_SSID = 52;
        public const UInt16 WIFI_PASSWORD = 53;
        public const UInt16 WINDOW_SHAKE_NOMINALS = 56;
        /// <summary>
        /// The time, sleep, door-activation and recording keys 58, 59, 62 and 63 are outside the
        /// profile set and report false. WINDOW_SHAKE_NOMINALS (56) and LATCH_TABLE (64) around
        /// them report true.
        /// </summary>
        public const UInt16 CURRENT_TIME = 58;
        public const UInt16 DEEP_SLEEP_MODE = 59;
        public const UInt16 ACTIVATE_DOOR = 62;
        public const UInt16 MANUAL_RECORD_MODE = 63;
        public const UInt16 LATCH_TABLE = 64;
        /// <summary>
        /// Keys 64, 65, 66 and 68 are in the profile set, while 67, 69 and 70 between them are not.
        /// Membership in this numeric area has to be checked key by key, not assumed for a range.
        /// </summary>
        public const UInt16 WINDOW_SHAKE_MAX_SAMPLES = 65;
        public const UInt16 WINDOW_SHAKE_UNCERTAINTY = 66;
        public const UInt16 DEVICE_SLEEP_TIMER = 67;
        public const UInt16 CLOSING_SPEED_MAX_SAMPLES = 68;
        public const UInt16 MESSAGE_MODE = 69;
        public const UInt16 WIFI_MODE = 70;
        /// <summary>
        /// VERTICAL_HINGE_GEOMETRY (71), PROFILE_ALIAS (75) and FRAMELESS_WINDOW (76) are in the
        /// profile set. The two CSV keys, 77 and 78, are not.
        /// </summary>
        public const UInt16 VERTICAL_HINGE_GEOMETRY = 71;
        public const UInt16 PROFILE_ALIAS = 75;
        public const UInt16 FRAMELESS_WINDOW = 76;
        public const UInt16 CSV_SAVE_ALGORITHM_BUFFER = 77;
        public const UInt16 CSV_SAVE_MEASUREMENT = 78;
        /// <summary>
        /// In the door-angle and hinge-tip tolerances, each enable flag comes one below its value.
        /// 79 enables 80, 81 enables 82, 84 enables 85 and 86 enables 87. Every key from 79 through
        /// 89 is in the profile set.
        /// </summary>
        public const UInt16 DOOR_ANGLE_UPPER_TOLERANCE_ENABLED = 79;
        public const UInt16 DOOR_ANGLE_UPPER_TOLERANCE = 80;
        public const UInt16 DOOR_ANGLE_LOWER_TOLERANCE_ENABLED = 81;
        public const UInt16 DOOR_ANGLE_LOWER_TOLERANCE = 82;
        public const UInt16 DOOR_ANGLE_UNCERTAINTY = 83;
        /// <summary>
        /// Upper and lower hinge-tip limits use different ranges. The upper X/Y pairs are at 84 to
        /// 87, and the lower X/Y pairs are at 105 to 108. Both ranges keep the flag-then-value
        /// order.
        /// </summary>
        public const UInt16 HINGETIP_UPPER_TOLERANCE_X_ENABLE = 84;
        public const UInt16 HINGETIP_UPPER_TOLERANCE_X = 85;
        public const UInt16 HINGETIP_UPPER_TOLERANCE_Y_ENABLE = 86;
        public const UInt16 HINGETIP_UPPER_TOLERANCE_Y = 87;
        public const UInt16 HINGETIP_UNCERTAINTY = 88;
        public const UInt16 FRICTION_NORMALIZATION_ENABLED = 89;
        /// <summary>
        /// The uncertainty flags do not sit next to their values. Closing speed's flag is 91 and
        /// its value is 100. Friction's flag is 95 and its value is 92. Door angle pairs flag 93
        /// with value 83, and hinge tip pairs flag 94 with value 88. Look each one up by name.
        /// </summary>
        public const UInt16 CLOSING_SPEED_UNCERTAINTY_ENABLED = 91;
        public const UInt16 FRICTION_UNCERTAINTY = 92;
        public const UInt16 DOOR_ANGLE_UNCERTAINTY_ENABLED = 93;
        public const UInt16 HINGETIP_UNCERTAINTY_ENABLED = 94;
        public const UInt16 FRICTION_UNCERTAINTY_ENABLED = 95;
        /// <summary>
        /// Every key from 96 through 109 is in the profile set, including the two sample-number
        /// limits. Note that MAX_SAMPLE_NUMBER (97) is numbered below MIN_SAMPLE_NUMBER (98).
        /// </summary>
        public const UInt16 OPERATION_MODE = 96;
        public const UInt16 MAX_SAMPLE_NUMBER = 97;
        public const UInt16 MIN_SAMPLE_NUMBER = 98;
        public const UInt16 CLOSING_SPEED_SELF_CLOSING_LIMIT = 99;
        public const UInt16 CLOSING_SPEED_UNCERTAINTY = 100;
        public const UInt16 WINDOW_SHAKE_TOLERANCE_ENABLED = 101;
        /// <summary>
        /// The mode flags 102 to 104 are in the profile set. The module flags with similar names,
        /// DOOR_ANGLE_MODULE_ENABLED through FRICTION_MODULE_ENABLED at 1035 to 1037, are not. So
        /// only the mode flags report true from IsDefaultedOnProfileActivation.
        /// </summary>
        public const UInt16 DOOR_ANGLE_MODE_ENABLED = 102;
        public const UInt16 HINGETIP_MODE_ENABLED = 103;
        public const UInt16 FRICTION_MODE_ENABLED = 104;
        public const UInt16 HINGETIP_LOWER_TOLERANCE_X_ENABLED = 105;
        public const UInt16 HINGETIP_LOWER_TOLERANCE_X = 106;
        public const UInt16 HINGETIP_LOWER_TOLERANCE_Y_ENABLE = 107;
        public const UInt16 HINGETIP_LOWER_TOLERANCE_Y = 108;
        public const UInt16 WINDOW_SHAKE_SIGMA_ENABLED = 109;
        /// <summary>
        /// MANUAL_RECORD_BUFFER_SIZE (111), INERTIAL_FREQUENCY (112) and MANUAL_RECORDING_SAVE_MODE
        /// (114) report false. MULTIGAP_GAP_COUNT (113) and INERTIAL_GYROSCOPE_RANGE (115) between
        /// and after them report true.
        /// </summary>
        public const UInt16 MANUAL_RECORD_BUFFER_SIZE = 111;
        public const UInt16 INERTIAL_FREQUENCY = 112;
        public const UInt16 MULTIGAP_GAP_COUNT = 113;
        public const UInt16 MANUAL_RECORDING_SAVE_MODE = 114;
        public const UInt16 INERTIAL_GYROSCOPE_RANGE = 115;
        /// <summary>
        /// The spring-speed keys 116 to 122 and 124 are all in the profile set. The upper and lower
        /// tolerance pairs each put the enable flag one below the value (117 before 118, 119 before
        /// 120). The uncertainty pair is reversed: value 121 comes before flag 122.
        /// </summary>
        public const UInt16 SPRING_SPEED_MODE_ENABLED = 116;
        public const UInt16 SPRING_SPEED_UPPER_TOLERANCE_ENABLED = 117;
        public const UInt16 SPRING_SPEED_UPPER_TOLERANCE = 118;
        public const UInt16 SPRING_SPEED_LOWER_TOLERANCE_ENABLED = 119;
        public const UInt16 SPRING_SPEED_LOWER_TOLERANCE = 120;
        public const UInt16 SPRING_SPEED_UNCERTAINTY = 121;
        public const UInt16 SPRING_SPEED_UNCERTAINTY_ENABLED = 122;
        public const UInt16 SPRING_SPEED_UNIDIRECTIONAL_ENABLED = 124;
        /// <summary>
        /// For friction tolerances each flag is its value plus two. Upper tolerance 125 is enabled
        /// by 127, and lower tolerance 126 is enabled by 128. These keys and FRICTION_SLOPE (129)
        /// are in the profile set.
        /// </summary>
        public const UInt16 FRICTION_UPPER_TOLERANCE = 125;
        public const UInt16 FRICTION_LOWER_TOLERANCE = 126;
        public const UInt16 FRICTION_UPPER_TOLERANCE_ENABLED = 127;
        public const UInt16 FRICTION_LOWER_TOLERANCE_ENABLED = 128;
        public const UInt16 FRICTION_SLOPE = 129;
        /// <summary>
        /// The verification date, the TEST_ keys and VERIFICATION_INTERVAL (130 to 138) are outside
        /// the profile set. AUTO_LATCH_DETECTION (139) and PROFILE_LOCK (140) are in it.
        /// </summary>
        public const UInt16 VERIFICATION_DATE_GENERAL = 130;
        /// <summary>
        /// The six TEST_ keys are consecutive from 131 to 137. Any code that walks them in order
        /// can step by one from TEST_STATIC.
        /// </summary>
        public const UInt16 TEST_STATIC = 131;
        public const UInt16 TEST_6DPS = 132;
        public const UInt16 TEST_25DPS = 133;
        public const UInt16 TEST_50DPS = 134;
        public const UInt16 TEST_100DPS = 135;
        public const UInt16 TEST_190DPS = 136;
        public const UInt16 TEST_390DPS = 137;
        public const UInt16 VERIFICATION_INTERVAL = 138;
        public const UInt16 AUTO_LATCH_DETECTION = 139;
        public const UInt16 PROFILE_LOCK = 140;
        /// <summary>
        /// The pack axis flags are accelerometer X, Y, Z at 153 to 155, then gyroscope X, Y, Z at
        /// 156 to 158. An axis index 0 to 2 is added to 153 or 156. None of the six is in the
        /// profile set.
        /// </summary>
        public const UInt16 PACK_ACCELEROMETER_X_ENABLED = 153;
        public const UInt16 PACK_ACCELEROMETER_Y_ENABLED = 154;
        public const UInt16 PACK_ACCELEROMETER_Z_ENABLED = 155;
        public const UInt16 PACK_GYROSCOPE_X_ENABLED = 156;
        public const UInt16 PACK_GYROSCOPE_Y_ENABLED = 157;
        public const UInt16 PACK_GYROSCOPE_Z_ENABLED = 158;
        /// <summary>
        /// Every force constant from 200 to 226 is in the profile set. Each limit's enable flag is
        /// its value plus four. For example, upper tolerance 203 is enabled by 207 and lower
        /// warning 206 by 210.
        /// </summary>
        public const UInt16 FORCE_MODE = 200;
        public const UInt16 FORCE_METRIC = 201;
        public const UInt16 FORCE_UPPER_TOLERANCE = 203;
        public const UInt16 FORCE_LOWER_TOLERANCE = 204;
        public const UInt16 FORCE_UPPER_WARNING = 205;
        public const UInt16 FORCE_LOWER_WARNING = 206;
        public const UInt16 FORCE_UPPER_TOLERANCE_ENABLED = 207;
        public const UInt16 FORCE_LOWER_TOLERANCE_ENABLED = 208;
        public const UInt16 FORCE_UPPER_WARNING_ENABLED = 209;
        public const UInt16 FORCE_LOWER_WARNING_ENABLED = 210;
        public const UInt16 FORCE_UNIT = 214;
        public const UInt16 FORCE_FREQUENCY = 215;
        public const UInt16 FORCE_INPUT_CHANNEL = 216;
        public const UInt16 FORCE_TRIGGER_THRESHOLD = 217;
        /// <summary>
        /// Offsets and scales run X, Y, Z, so axis i (0 to 2) maps to 218 + i for the offset and
        /// 221 + i for the scale. In the range check, the maximum (225) is numbered before the
        /// minimum (226).
        /// </summary>
        public const UInt16 FORCE_OFFSET_X = 218;
        public const UInt16 FORCE_OFFSET_Y = 219;
        public const UInt16 FORCE_OFFSET_Z = 220;
        public const UInt16 FORCE_SCALE_X = 221;
        public const UInt16 FORCE_SCALE_Y = 222;
        public const UInt16 FORCE_SCALE_Z = 223;
        public const UInt16 FORCE_RANGE_CHECK_ENABLED = 224;
        public const UInt16 FORCE_RANGE_CHECK_MAX = 225;
        public const UInt16 FORCE_RANGE_CHECK_MIN = 226;
        /// <summary>
        /// The analog channel keys are laid out field by field, four per field. Channel n's key is
        /// the field base plus n − 1, with bases 301 enabled, 305 reference voltage, 310 display
        /// name, 314 offset, 318 gain and 322 units. For channel 3 gain that gives 318 + 2 = 320.
        /// CHANNEL_FREQUENCY (309) is one shared key between the groups. All of 301 to 325 are in
        /// the profile set.
        /// </summary>
        public const UInt16 CHANNEL_1_ENABLED = 301;
        public const UInt16 CHANNEL_2_ENABLED = 302;
        public const UInt16 CHANNEL_3_ENABLED = 303;
        public const UInt16 CHANNEL_4_ENABLED = 304;
        public const UInt16 CHANNEL_1_REFERENCE_VOLTAGE = 305;
        public const UInt16 CHANNEL_2_REFERENCE_VOLTAGE = 306;
        public const UInt16 CHANNEL_3_REFERENCE_VOLTAGE = 307;
        public const UInt16 CHANNEL_4_REFERENCE_VOLTAGE = 308;
        public const UInt16 CHANNEL_FREQUENCY = 309;
        public const UInt16 CHANNEL_1_DISPLAY_NAME = 310;
        public const UInt16 CHANNEL_2_DISPLAY_NAME = 311;
        public const UInt16 CHANNEL_3_DISPLAY_NAME = 312;
        public const UInt16 CHANNEL_4_DISPLAY_NAME = 313;
        public const UInt16 CHANNEL_1_OFFSET = 314;
        public const UInt16 CHANNEL_2_OFFSET = 315;
        public const UInt16 CHANNEL_3_OFFSET = 316;
        public const UInt16 CHANNEL_4_OFFSET = 317;
        public const UInt16 CHANNEL_1_GAIN = 318;
        public const UInt16 CHANNEL_2_GAIN = 319;
        public const UInt16 CHANNEL_3_GAIN = 320;
        public const UInt16 CHANNEL_4_GAIN = 321;
        public const UInt16 CHANNEL_1_UNITS = 322;
        public const UInt16 CHANNEL_2_UNITS = 323;
        public const UInt16 CHANNEL_3_UNITS = 324;
        public const UInt16 CHANNEL_4_UNITS = 325;
        /// <summary>
        /// Of the pressure keys, only PRESSURE_MODE (402) and PRESSURE_TRIGGER_THRESHOLD (407) are
        /// outside the profile set. The upper-tolerance flags are 404 to 406 (max, min, area) and
        /// the lower-tolerance flags are 417 to 419. The values alternate upper and lower for each
        /// quantity from 408 to 413. So max lower tolerance is 409, and its flag is 417.
        /// </summary>
        public const UInt16 PRESSURE_SAMPLE_COUNT = 401;
        public const UInt16 PRESSURE_MODE = 402;
        public const UInt16 PRESSURE_UNIT = 403;
        public const UInt16 PRESSURE_MAX_UPPER_TOLERANCE_ENABLED = 404;
        public const UInt16 PRESSURE_MIN_UPPER_TOLERANCE_ENABLED = 405;
        public const UInt16 PRESSURE_AREA_UPPER_TOLERANCE_ENABLED = 406;
        public const UInt16 PRESSURE_TRIGGER_THRESHOLD = 407;
        public const UInt16 PRESSURE_MAX_UPPER_TOLERANCE = 408;
        public const UInt16 PRESSURE_MAX_LOWER_TOLERANCE = 409;
        public const UInt16 PRESSURE_MIN_UPPER_TOLERANCE = 410;
        public const UInt16 PRESSURE_MIN_LOWER_TOLERANCE = 411;
        public const UInt16 PRESSURE_AREA_UPPER_TOLERANCE = 412;
        public const UInt16 PRESSURE_AREA_LOWER_TOLERANCE = 413;
        public const UInt16 PRESSURE_MAX_LOWER_TOLERANCE_ENABLED = 417;
        public const UInt16 PRESSURE_MIN_LOWER_TOLERANCE_ENABLED = 418;
        public const UInt16 PRESSURE_AREA_LOWER_TOLERANCE_ENABLED = 419;
        public const UInt16 PRESSURE_FREQUENCY = 422;
        public const UInt16 PRESSURE_TRIGGER_MOMENT = 423;
        public const UInt16 PRESSURE_VALVE_STATE = 424;
        public const UInt16 PRESSURE_NORMALIZED_PRESSURE = 425;
        /// <summary>
        /// The four SEALSCAN_ measurement keys here (502, 504, 505, 506) are in the profile set.
        /// The SEALSCAN_ calibration and encoder keys from 1506 upward are not.
        /// </summary>
        public const UInt16 SEALSCAN_MEASUREMENT_OBJECT_TYPE = 502;
        public const UInt16 SEALSCAN_LASER_AVERAGING = 504;
        public const UInt16 SEALSCAN_FREQUENCY = 505;
        public const UInt16 SEALSCAN_MAX_SPEED = 506;
        /// <summary>
        /// Every closing-energy, push, angle and jerk key from 600 to 641 is in the profile set.
        /// The closing-energy pairs put the flag one below the value (601/602, 603/604, 605/606).
        /// The flags for MAX_RELEASE_ANGLE, START_MMT_ANGLE and MINIMUM_JERK are far away, at 640,
        /// 637 and 641.
        /// </summary>
        public const UInt16 CLOSING_ENERGY_MODE_ENABLED = 600;
        public const UInt16 CLOSING_ENERGY_UNCERTAINTY_ENABLED = 601;
        public const UInt16 CLOSING_ENERGY_UNCERTAINTY = 602;
        public const UInt16 CLOSING_ENERGY_UPPER_TOLERANCE_ENABLED = 603;
        public const UInt16 CLOSING_ENERGY_UPPER_TOLERANCE = 604;
        public const UInt16 CLOSING_ENERGY_LOWER_TOLERANCE_ENABLED = 605;
        public const UInt16 CLOSING_ENERGY_LOWER_TOLERANCE = 606;
        public const UInt16 CLOSING_ENERGY_SELF_CLOSING_LIMIT = 607;
        public const UInt16 CLOSING_ENERGY_GAP_TOLERANCE = 608;
        public const UInt16 PUSH_MODE_ENABLED = 609;
        public const UInt16 MAX_RELEASE_ANGLE = 610;
        public const UInt16 START_MMT_ANGLE = 612;
        public const UInt16 OPERATION_CHECKS_ENABLED = 613;
        public const UInt16 MINIMUM_JERK = 617;
        public const UInt16 START_MMT_ANGLE_ENABLED = 637;
        public const UInt16 MAX_RELEASE_ANGLE_ENABLED = 640;
        public const UInt16 MINIMUM_JERK_ENABLED = 641;
        /// <summary>
        /// The three temperature keys at 701 to 703 are outside the profile set and report false.
        /// </summary>
        public const UInt16 TEMPERATURE_UNIT = 701;
        public const UInt16 BRAKE_AMBIENT_ENABLED = 702;
        public const UInt16 BRAKE_OBJECT_ENABLED = 703;
        /// <summary>
        /// Each CAN pack channel owns a block of thirteen consecutive keys. The order within a
        /// block is always ENABLED, CANID, DATALENGTHCODE, SIGNALNAME, BITSTART, BITLENGTH,
        /// ISLITTLEENDIAN, VALUETYPE, SCALE, OFFSET, MINIMUM, MAXIMUM, UNITS. For channels 1 to 4
        /// the block starts at 800 + 13 × (n − 1). Channel 3 therefore starts at 826, and its UNITS
        /// key is 826 + 12 = 838. None of these keys is in the profile set.
        /// </summary>
        public const UInt16 CAN_CHANNEL1_ENABLED = 800;
        public const UInt16 CAN_CHANNEL1_CANID = 801;
        public const UInt16 CAN_CHANNEL1_DATALENGTHCODE = 802;
        public const UInt16 CAN_CHANNEL1_SIGNALNAME = 803;
        public const UInt16 CAN_CHANNEL1_BITSTART = 804;
        public const UInt16 CAN_CHANNEL1_BITLENGTH = 805;
        public const UInt16 CAN_CHANNEL1_ISLITTLEENDIAN = 806;
        public const UInt16 CAN_CHANNEL1_VALUETYPE = 807;
        public const UInt16 CAN_CHANNEL1_SCALE = 808;
        public const UInt16 CAN_CHANNEL1_OFFSET = 809;
        public const UInt16 CAN_CHANNEL1_MINIMUM = 810;
        public const UInt16 CAN_CHANNEL1_MAXIMUM = 811;
        public const UInt16 CAN_CHANNEL1_UNITS = 812;
        public const UInt16 CAN_CHANNEL2_ENABLED = 813;
        public const UInt16 CAN_CHANNEL2_CANID = 814;
        public const UInt16 CAN_CHANNEL2_DATALENGTHCODE = 815;
        public const UInt16 CAN_CHANNEL2_SIGNALNAME = 816;
        public const UInt16 CAN_CHANNEL2_BITSTART = 817;
        public const UInt16 CAN_CHANNEL2_BITLENGTH = 818;
        public const UInt16 CAN_CHANNEL2_ISLITTLEENDIAN = 819;
        public const UInt16 CAN_CHANNEL2_VALUETYPE = 820;
        public const UInt16 CAN_CHANNEL2_SCALE = 821;
        public const UInt16 CAN_CHANNEL2_OFFSET = 822;
        public const UInt16 CAN_CHANNEL2_MINIMUM = 823;
        public const UInt16 CAN_CHANNEL2_MAXIMUM = 824;
        public const UInt16 CAN_CHANNEL2_UNITS = 825;
        public const UInt16 CAN_CHANNEL3_ENABLED = 826;
        public const UInt16 CAN_CHANNEL3_CANID = 827;
        public const UInt16 CAN_CHANNEL3_DATALENGTHCODE = 828;
        public const UInt16 CAN_CHANNEL3_SIGNALNAME = 829;
        public const UInt16 CAN_CHANNEL3_BITSTART = 830;
        public const UInt16 CAN_CHANNEL3_BITLENGTH = 831;
        public const UInt16 CAN_CHANNEL3_ISLITTLEENDIAN = 832;
        public const UInt16 CAN_CHANNEL3_VALUETYPE = 833;
        public const UInt16 CAN_CHANNEL3_SCALE = 834;
        public const UInt16 CAN_CHANNEL3_OFFSET = 835;
        public const UInt16 CAN_CHANNEL3_MINIMUM = 836;
        public const UInt16 CAN_CHANNEL3_MAXIMUM = 837;
        public const UInt16 CAN_CHANNEL3_UNITS = 838;
        public const UInt16 CAN_CHANNEL4_ENABLED = 839;
        public const UInt16 CAN_CHANNEL4_CANID = 840;
        public const UInt16 CAN_CHANNEL4_DATALENGTHCODE = 841;
        public const UInt16 CAN_CHANNEL4_SIGNALNAME = 842;
        public const UInt16 CAN_CHANNEL4_BITSTART = 843;
        public const UInt16 CAN_CHANNEL4_BITLENGTH = 844;
        public const UInt16 CAN_CHANNEL4_ISLITTLEENDIAN = 845;
        public const UInt16 CAN_CHANNEL4_VALUETYPE = 846;
        public const UInt16 CAN_CHANNEL4_SCALE = 847;
        public const UInt16 CAN_CHANNEL4_OFFSET = 848;
        public const UInt16 CAN_CHANNEL4_MINIMUM = 849;
        public const UInt16 CAN_CHANNEL4_MAXIMUM = 850;
        public const UInt16 CAN_CHANNEL4_UNITS = 851;
        /// <summary>
        /// Of the four bus-wide CAN keys, only CAN_HIGH_LOW_SELECT (855) is in the profile set. The
        /// bitrate, termination and transmission-frequency keys (852 to 854) report false.
        /// </summary>
        public const UInt16 CAN_OPERATING_BITRATE = 852;
        public const UInt16 CAN_BUS_TERMINATION_SWITCH = 853;
        public const UInt16 CAN_TRANSMISSION_FREQUENCY = 854;
        public const UInt16 CAN_HIGH_LOW_SELECT = 855;
        /// <summary>
        /// Send channels 1 to 4 are laid out field by field, four per field. Channel n's key is the
        /// base plus n − 1, with bases 856 enabled, 860 ID, 864 bytes and 868 frequency. Channel 2
        /// bytes is 864 + 1 = 865. All sixteen are in the profile set.
        /// </summary>
        public const UInt16 CAN_SEND_CHANNEL1_ENABLED = 856;
        public const UInt16 CAN_SEND_CHANNEL2_ENABLED = 857;
        public const UInt16 CAN_SEND_CHANNEL3_ENABLED = 858;
        public const UInt16 CAN_SEND_CHANNEL4_ENABLED = 859;
        public const UInt16 CAN_SEND_CHANNEL1_ID = 860;
        public const UInt16 CAN_SEND_CHANNEL2_ID = 861;
        public const UInt16 CAN_SEND_CHANNEL3_ID = 862;
        public const UInt16 CAN_SEND_CHANNEL4_ID = 863;
        public const UInt16 CAN_SEND_CHANNEL1_BYTES = 864;
        public const UInt16 CAN_SEND_CHANNEL2_BYTES = 865;
        public const UInt16 CAN_SEND_CHANNEL3_BYTES = 866;
        public const UInt16 CAN_SEND_CHANNEL4_BYTES = 867;
        public const UInt16 CAN_SEND_CHANNEL1_FREQUENCY = 868;
        public const UInt16 CAN_SEND_CHANNEL2_FREQUENCY = 869;
        public const UInt16 CAN_SEND_CHANNEL3_FREQUENCY = 870;
        public const UInt16 CAN_SEND_CHANNEL4_FREQUENCY = 871;
        /// <summary>
        /// The service ID and data ID keys run contiguously for all ten channels. Channel n uses
        /// 871 + n for the service ID and 881 + n for the data ID. Neither range is in the profile
        /// set.
        /// </summary>
        public const UInt16 CAN_SERVICE_ID_CHANNEL1 = 872;
        public const UInt16 CAN_SERVICE_ID_CHANNEL2 = 873;
        public const UInt16 CAN_SERVICE_ID_CHANNEL3 = 874;
        public const UInt16 CAN_SERVICE_ID_CHANNEL4 = 875;
        public const UInt16 CAN_SERVICE_ID_CHANNEL5 = 876;
        public const UInt16 CAN_SERVICE_ID_CHANNEL6 = 877;
        public const UInt16 CAN_SERVICE_ID_CHANNEL7 = 878;
        public const UInt16 CAN_SERVICE_ID_CHANNEL8 = 879;
        public const UInt16 CAN_SERVICE_ID_CHANNEL9 = 880;
        public const UInt16 CAN_SERVICE_ID_CHANNEL10 = 881;
        public const UInt16 CAN_DATA_ID_CHANNEL1 = 882;
        public const UInt16 CAN_DATA_ID_CHANNEL2 = 883;
        public const UInt16 CAN_DATA_ID_CHANNEL3 = 884;
        public const UInt16 CAN_DATA_ID_CHANNEL4 = 885;
        public const UInt16 CAN_DATA_ID_CHANNEL5 = 886;
        public const UInt16 CAN_DATA_ID_CHANNEL6 = 887;
        public const UInt16 CAN_DATA_ID_CHANNEL7 = 888;
        public const UInt16 CAN_DATA_ID_CHANNEL8 = 889;
        public const UInt16 CAN_DATA_ID_CHANNEL9 = 890;
        public const UInt16 CAN_DATA_ID_CHANNEL10 = 891;
        /// <summary>
        /// Send channels 5 to 10 are laid out field by field, six per field, from a new base.
        /// Channel n's key is the base plus n − 5, with bases 892 enabled, 898 ID, 904 bytes and
        /// 910 frequency. Channel 7 ID is 898 + 2 = 900. All of 892 to 915 are in the profile set.
        /// </summary>
        public const UInt16 CAN_SEND_CHANNEL5_ENABLED = 892;
        public const UInt16 CAN_SEND_CHANNEL6_ENABLED = 893;
        public const UInt16 CAN_SEND_CHANNEL7_ENABLED = 894;
        public const UInt16 CAN_SEND_CHANNEL8_ENABLED = 895;
        public const UInt16 CAN_SEND_CHANNEL9_ENABLED = 896;
        public const UInt16 CAN_SEND_CHANNEL10_ENABLED = 897;
        public const UInt16 CAN_SEND_CHANNEL5_ID = 898;
        public const UInt16 CAN_SEND_CHANNEL6_ID = 899;
        public const UInt16 CAN_SEND_CHANNEL7_ID = 900;
        public const UInt16 CAN_SEND_CHANNEL8_ID = 901;
        public const UInt16 CAN_SEND_CHANNEL9_ID = 902;
        public const UInt16 CAN_SEND_CHANNEL10_ID = 903;
        public const UInt16 CAN_SEND_CHANNEL5_BYTES = 904;
        public const UInt16 CAN_SEND_CHANNEL6_BYTES = 905;
        public const UInt16 CAN_SEND_CHANNEL7_BYTES = 906;
        public const UInt16 CAN_SEND_CHANNEL8_BYTES = 907;
        public const UInt16 CAN_SEND_CHANNEL9_BYTES = 908;
        public const UInt16 CAN_SEND_CHANNEL10_BYTES = 909;
        public const UInt16 CAN_SEND_CHANNEL5_FREQUENCY = 910;
        public const UInt16 CAN_SEND_CHANNEL6_FREQUENCY = 911;
        public const UInt16 CAN_SEND_CHANNEL7_FREQUENCY = 912;
        public const UInt16 CAN_SEND_CHANNEL8_FREQUENCY = 913;
        public const UInt16 CAN_SEND_CHANNEL9_FREQUENCY = 914;
        public const UInt16 CAN_SEND_CHANNEL10_FREQUENCY = 915;
        /// <summary>
        /// The text-table keys give channel n the data type at 915 + n and the mode flag at 925 +
        /// n. Channel 10 therefore ends at 935. Neither range is in the profile set.
        /// </summary>
        public const UInt16 CAN_TEXT_TABLE_DATA_TYPE_CHANNEL1 = 916;
        public const UInt16 CAN_TEXT_TABLE_DATA_TYPE_CHANNEL2 = 917;
        public const UInt16 CAN_TEXT_TABLE_DATA_TYPE_CHANNEL3 = 918;
        public const UInt16 CAN_TEXT_TABLE_DATA_TYPE_CHANNEL4 = 919;
        public const UInt16 CAN_TEXT_TABLE_DATA_TYPE_CHANNEL5 = 920;
        public const UInt16 CAN_TEXT_TABLE_DATA_TYPE_CHANNEL6 = 921;
        public const UInt16 CAN_TEXT_TABLE_DATA_TYPE_CHANNEL7 = 922;
        public const UInt16 CAN_TEXT_TABLE_DATA_TYPE_CHANNEL8 = 923;
        public const UInt16 CAN_TEXT_TABLE_DATA_TYPE_CHANNEL9 = 924;
        public const UInt16 CAN_TEXT_TABLE_DATA_TYPE_CHANNEL10 = 925;
        public const UInt16 CAN_TEXT_TABLE_MODE_CHANNEL1_ENABLED = 926;
        public const UInt16 CAN_TEXT_TABLE_MODE_CHANNEL2_ENABLED = 927;
        public const UInt16 CAN_TEXT_TABLE_MODE_CHANNEL3_ENABLED = 928;
        public const UInt16 CAN_TEXT_TABLE_MODE_CHANNEL4_ENABLED = 929;
        public const UInt16 CAN_TEXT_TABLE_MODE_CHANNEL5_ENABLED = 930;
        public const UInt16 CAN_TEXT_TABLE_MODE_CHANNEL6_ENABLED = 931;
        public const UInt16 CAN_TEXT_TABLE_MODE_CHANNEL7_ENABLED = 932;
        public const UInt16 CAN_TEXT_TABLE_MODE_CHANNEL8_ENABLED = 933;
        public const UInt16 CAN_TEXT_TABLE_MODE_CHANNEL9_ENABLED = 934;
        public const UInt16 CAN_TEXT_TABLE_MODE_CHANNEL10_ENABLED = 935;
        public const UInt16 PACK_PRESSURE_UNIT = 901;
        public const UInt16 PRESSURE_ENABLED1 = 902;
        public const UInt16 PRESSURE_ENABLED2 = 903;
        public const UInt16 PRESSURE_ENABLED3 = 904;
        public const UInt16 PRESSURE_ENABLED4 = 905;
        public const UInt16 PRESSURE_ENABLED5 = 906;
        public const UInt16 PRESSURE_ENABLED6 = 907;
        /// <summary>
        /// The two pack transmit-frequency keys, 951 and 952, are outside the profile set.
        /// </summary>
        public const UInt16 PACK_LOW_TRANSMIT_FREQUENCY = 951;
        public const UInt16 PACK_HIGH_TRANSMIT_FREQUENCY = 952;
        /// <summary>
        /// The gyroscope offsets are X, Y, Z at 1001 to 1003, and the accelerometer offsets are X,
        /// Y, Z at 1021 to 1023. The scale keys below them do not follow one axis order: X
        /// gyroscope 1024 and X accelerometer 1025 come first, and then Y and Z gyroscope (1027,
        /// 1028) come before Y and Z accelerometer (1029, 1030). Derive scale keys by name only.
        /// None of the inertial calibration keys is in the profile set.
        /// </summary>
        public const UInt16 INERTIAL_X_OFFSET_GYROSCOPE = 1001;
        public const UInt16 INERTIAL_Y_OFFSET_GYROSCOPE = 1002;
        public const UInt16 INERTIAL_Z_OFFSET_GYROSCOPE = 1003;
        /// <summary>
        /// UNLOCK_CODE and CALIBRATION_DATE (1011, 1012) are outside the profile set and report
        /// false.
        /// </summary>
        public const UInt16 UNLOCK_CODE = 1011;
        public const UInt16 CALIBRATION_DATE = 1012;
        public const UInt16 INERTIAL_X_OFFSET_ACCELEROMETER = 1021;
        public const UInt16 INERTIAL_Y_OFFSET_ACCELEROMETER = 1022;
        public const UInt16 INERTIAL_Z_OFFSET_ACCELEROMETER = 1023;
        public const UInt16 INERTIAL_X_SCALE_GYROSCOPE = 1024;
        public const UInt16 INERTIAL_X_SCALE_ACCELEROMETER = 1025;
        public const UInt16 INERTIAL_Y_SCALE_GYROSCOPE = 1027;
        public const UInt16 INERTIAL_Z_SCALE_GYROSCOPE = 1028;
        public const UInt16 INERTIAL_Y_SCALE_ACCELEROMETER = 1029;
        public const UInt16 INERTIAL_Z_SCALE_ACCELEROMETER = 1030;
        /// <summary>
        /// The module flags 1033 to 1041 are all outside the profile set. This includes the ones
        /// whose names match the profile-set mode flags at 102 to 104.
        /// </summary>
        public const UInt16 CSV_MODULE_ENABLED = 1033;
        public const UInt16 WINDOW_SHAKE_MODULE_ENABLED = 1034;
        public const UInt16 DOOR_ANGLE_MODULE_ENABLED = 1035;
        public const UInt16 HINGETIP_MODULE_ENABLED = 1036;
        public const UInt16 FRICTION_MODULE_ENABLED = 1037;
        public const UInt16 TRAJECTORY_MODULE_ENABLED = 1038;
        public const UInt16 UNIVERSAL_HINGE_MODULE_ENABLED = 1039;
        public const UInt16 SLIDING_DOOR_MODULE_ENABLED = 1040;
        public const UInt16 LATCH_ANALYSIS_MODULE_ENABLED = 1041;
        public const UInt16 VERIFICATION_DATE_FACTORY = 1042;
        /// <summary>
        /// The energy-force offsets and scales run X, Y, Z, so axis i (0 to 2) maps to 1048 + i for
        /// the offset and 1051 + i for the scale. ENERGY_FORCE_SCALE_XYZ is a separate key at 1056.
        /// None of these is in the profile set.
        /// </summary>
        public const UInt16 ENERGY_FORCE_OFFSET_X = 1048;
        public const UInt16 ENERGY_FORCE_OFFSET_Y = 1049;
        public const UInt16 ENERGY_FORCE_OFFSET_Z = 1050;
        public const UInt16 ENERGY_FORCE_SCALE_X = 1051;
        public const UInt16 ENERGY_FORCE_SCALE_Y = 1052;
        public const UInt16 ENERGY_FORCE_SCALE_Z = 1053;
        public const UInt16 ENERGY_FORCE_SCALE_XYZ = 1056;
        /// <summary>
        /// The per-sensor TEDS_ fields come in three blocks of seven, in the same field order each
        /// time. A field of sensor n is the sensor-1 key plus 7 × (n − 1). For sensor 3
        /// MIN_FORCE_WEIGHT that is 1208 + 14 = 1222, which matches TEDS_MIN_FORCE_WEIGHT_3.
        /// TEDS_CALIBRATION_DAT_3 at 1227 holds the sixth slot of block 3.
        /// </summary>
        public const UInt16 TEDS_FORMAT = 1206;
        public const UInt16 TEDS_MIN_FORCE_WEIGHT_1 = 1208;
        public const UInt16 TEDS_MAX_FORCE_WEIGHT_1 = 1209;
        public const UInt16 TEDS_MIN_ELECTRICITY_1 = 1210;
        public const UInt16 TEDS_MAX_ELECTRICITY_1 = 1211;
        public const UInt16 TEDS_CALIBRATION_DATE_1 = 1212;
        public const UInt16 TEDS_CALIBRATION_DAY_1 = 1213;
        public const UInt16 TEDS_SCALE_FACTOR_1 = 1214;
        public const UInt16 TEDS_MIN_FORCE_WEIGHT_2 = 1215;
        public const UInt16 TEDS_MAX_FORCE_WEIGHT_2 = 1216;
        public const UInt16 TEDS_MIN_ELECTRICITY_2 = 1217;
        public const UInt16 TEDS_MAX_ELECTRICITY_2 = 1218;
        public const UInt16 TEDS_CALIBRATION_DATE_2 = 1219;
        public const UInt16 TEDS_CALIBRATION_DAY_2 = 1220;
        public const UInt16 TEDS_SCALE_FACTOR_2 = 1221;
        public const UInt16 TEDS_MIN_FORCE_WEIGHT_3 = 1222;
        public const UInt16 TEDS_MAX_FORCE_WEIGHT_3 = 1223;
        public const UInt16 TEDS_MIN_ELECTRICITY_3 = 1224;
        public const UInt16 TEDS_MAX_ELECTRICITY_3 = 1225;
        public const UInt16 TEDS_CALIBRATION_DATE_3 = 1226;
        public const UInt16 TEDS_CALIBRATION_DAT_3 = 1227;
        public const UInt16 TEDS_SCALE_FACTOR_3 = 1228;
        /// <summary>
        /// The nine TEDS_3D_MATRIX_ keys are consecutive from 1229 to 1237. Element k (1 to 9) is
        /// 1228 + k. After them come three MICROSTRAIN offsets (1238 to 1240) and three
        /// MILLI_PER_VOLT offsets (1241 to 1243), each numbered 1 to 3.
        /// </summary>
        public const UInt16 TEDS_3D_MATRIX_1 = 1229;
        public const UInt16 TEDS_3D_MATRIX_2 = 1230;
        public const UInt16 TEDS_3D_MATRIX_3 = 1231;
        public const UInt16 TEDS_3D_MATRIX_4 = 1232;
        public const UInt16 TEDS_3D_MATRIX_5 = 1233;
        public const UInt16 TEDS_3D_MATRIX_6 = 1234;
        public const UInt16 TEDS_3D_MATRIX_7 = 1235;
        public const UInt16 TEDS_3D_MATRIX_8 = 1236;
        public const UInt16 TEDS_3D_MATRIX_9 = 1237;
        public const UInt16 TEDS_MICROSTRAIN_OFFSET_1 = 1238;
        public const UInt16 TEDS_MICROSTRAIN_OFFSET_2 = 1239;
        public const UInt16 TEDS_MICROSTRAIN_OFFSET_3 = 1240;
        public const UInt16 TEDS_MILLI_PER_VOLT_OFFSET_1 = 1241;
        public const UInt16 TEDS_MILLI_PER_VOLT_OFFSET_2 = 1242;
        public const UInt16 TEDS_MILLI_PER_VOLT_OFFSET_3 = 1243;
        public const UInt16 TEDS_SENSOR_SERIAL_NUMBER = 1244;
        public const UInt16 TEDS_SENSOR_CALIBRATION_DATE = 1256;
        public const UInt16 TEDS_SENSOR_CALIBRATION_PERIOD = 1257;
        /// <summary>
        /// The ADC offsets and scales follow the same X, Y, Z pattern as the force keys. Axis i
        /// maps to 1258 + i for the offset and 1261 + i for the scale. None is in the profile set.
        /// </summary>
        public const UInt16 ADC_OFFSET_X = 1258;
        public const UInt16 ADC_OFFSET_Y = 1259;
        public const UInt16 ADC_OFFSET_Z = 1260;
        public const UInt16 ADC_SCALE_X = 1261;
        public const UInt16 ADC_SCALE_Y = 1262;
        public const UInt16 ADC_SCALE_Z = 1263;
        /// <summary>
        /// PRESSURE_SCALE (1402) sits far from the other pressure keys and is outside the profile
        /// set.
        /// </summary>
        public const UInt16 PRESSURE_SCALE = 1402;
        /// <summary>
        /// The SEALSCAN_ calibration and encoder keys 1506 to 1520 are consecutive. None is in the
        /// profile set.
        /// </summary>
        public const UInt16 SEALSCAN_CALIBRATION_DATE = 1506;
        public const UInt16 SEALSCAN_CALIBRATION_DATA_D0 = 1507;
        public const UInt16 SEALSCAN_CALIBRATION_DATA_D1 = 1508;
        public const UInt16 SEALSCAN_CALIBRATION_DATA_D2 = 1509;
        public const UInt16 SEALSCAN_CALIBRATION_DATA_DL1 = 1510;
        public const UInt16 SEALSCAN_CALIBRATION_DATA_DL2 = 1511;
        public const UInt16 SEALSCAN_CALIBRATION_DATA_DT1 = 1512;
        public const UInt16 SEALSCAN_CALIBRATION_DATA_DT2 = 1513;
        public const UInt16 SEALSCAN_CALIBRATION_DATA_O1 = 1514;
        public const UInt16 SEALSCAN_CALIBRATION_DATA_O2 = 1515;
        public const UInt16 SEALSCAN_CALIBRATION_DATA_O3 = 1516;
        public const UInt16 SEALSCAN_CALIBRATION_DATA_O3T = 1517;
        public const UInt16 SEALSCAN_CALIBRATION_DATA_B0 = 1518;
        public const UInt16 SEALSCAN_ENCODER_TIMEOUT = 1519;
        public const UInt16 SEALSCAN_ENCODER_TIMEOUT_SAMPLE_PERCENTAGE = 1520;
        public const UInt16 STRIKERPOD_TRANSMISSION_FREQUENCY = 2000;
        public const UInt16 POWERMODE_STRIKERPOD = 2001;
        /// <summary>
        /// Object temperature flag n is 2100 + n, so TEMPERATURE_OBJECT7_ENABLED is 2107. The
        /// ambient flag takes 2100. None of the STRIKERPOD_, POWERMODE_ or temperature flags is in
        /// the profile set.
        /// </summary>
        public const UInt16 AMBIENT_TEMPERATURE_ENABLED = 2100;
        public const UInt16 TEMPERATURE_OBJECT1_ENABLED = 2101;
        public const UInt16 TEMPERATURE_OBJECT2_ENABLED = 2102;
        public const UInt16 TEMPERATURE_OBJECT3_ENABLED = 2103;
        public const UInt16 TEMPERATURE_OBJECT4_ENABLED = 2104;
        public const UInt16 TEMPERATURE_OBJECT5_ENABLED = 2105;
        public const UInt16 TEMPERATURE_OBJECT6_ENABLED = 2106;
        public const UInt16 TEMPERATURE_OBJECT7_ENABLED = 2107;
        public const UInt16 TEMPERATURE_OBJECT8_ENABLED = 2108;
        public const UInt16 TEMPERATURE_OBJECT9_ENABLED = 2109;
        public const UInt16 TEMPERATURE_OBJECT10_ENABLED = 2110;
        /// <summary>
        /// The magnetic-field flags are X, Y, Z at 2200 to 2202. Latitude and longitude are at 2204
        /// and 2205, and no constant here uses 2203. None of these is in the profile set.
        /// </summary>
        public const UInt16 GPS_MAGFIELD_X_ENABLED = 2200;
        public const UInt16 GPS_MAGFIELD_Y_ENABLED = 2201;
        public const UInt16 GPS_MAGFIELD_Z_ENABLED = 2202;
        public const UInt16 GPS_LATITUDE_ENABLED = 2204;
        public const UInt16 GPS_LONGITUDE_ENABLED = 2205;
        /// <summary>
        /// Each RIGHT_ key is its LEFT_ key plus five. For example, LEFT_DELTA_X_ENABLED 2300 pairs
        /// with RIGHT_DELTA_X_ENABLED 2305. STREAM_IMAGE_ENABLED takes 2304, the slot between the
        /// two groups.
        /// </summary>
        public const UInt16 LEFT_DELTA_X_ENABLED = 2300;
        public const UInt16 LEFT_DELTA_Y_ENABLED = 2301;
        public const UInt16 LEFT_SURFACE_QUALITY_1_ENABLED = 2302;
        public const UInt16 LEFT_SURFACE_QUALITY_2_ENABLED = 2303;
        public const UInt16 STREAM_IMAGE_ENABLED = 2304;
        public const UInt16 RIGHT_DELTA_X_ENABLED = 2305;
        public const UInt16 RIGHT_DELTA_Y_ENABLED = 2306;
        public const UInt16 RIGHT_SURFACE_QUALITY_1_ENABLED = 2307;
        public const UInt16 RIGHT_SURFACE_QUALITY_2_ENABLED = 2308;
        public const UInt16 PACK_NICKNAME = 2400;
        /// <summary>
        /// CAN pack channels 5 to 10 use the same thirteen-key blocks as channels 1 to 4, but they
        /// start again at 2500 instead of continuing after 851. Here the block for channel n starts
        /// at 2500 + 13 × (n − 5). Channel 7 starts at 2526, and its SCALE key is 2526 + 8 = 2534.
        /// None is in the profile set.
        /// </summary>
        public const UInt16 CAN_CHANNEL5_ENABLED = 2500;
        public const UInt16 CAN_CHANNEL5_CANID = 2501;
        public const UInt16 CAN_CHANNEL5_DATALENGTHCODE = 2502;
        public const UInt16 CAN_CHANNEL5_SIGNALNAME = 2503;
        public const UInt16 CAN_CHANNEL5_BITSTART = 2504;
        public const UInt16 CAN_CHANNEL5_BITLENGTH = 2505;
        public const UInt16 CAN_CHANNEL5_ISLITTLEENDIAN = 2506;
        public const UInt16 CAN_CHANNEL5_VALUETYPE = 2507;
        public const UInt16 CAN_CHANNEL5_SCALE = 2508;
        public const UInt16 CAN_CHANNEL5_OFFSET = 2509;
        public const UInt16 CAN_CHANNEL5_MINIMUM = 2510;
        public const UInt16 CAN_CHANNEL5_MAXIMUM = 2511;
        public const UInt16 CAN_CHANNEL5_UNITS = 2512;
        public const UInt16 CAN_CHANNEL6_ENABLED = 2513;
        public const UInt16 CAN_CHANNEL6_CANID = 2514;
        public const UInt16 CAN_CHANNEL6_DATALENGTHCODE = 2515;
        public const UInt16 CAN_CHANNEL6_SIGNALNAME = 2516;
        public const UInt16 CAN_CHANNEL6_BITSTART = 2517;
        public const UInt16 CAN_CHANNEL6_BITLENGTH = 2518;
        public const UInt16 CAN_CHANNEL6_ISLITTLEENDIAN = 2519;
        public const UInt16 CAN_CHANNEL6_VALUETYPE = 2520;
        public const UInt16 CAN_CHANNEL6_SCALE = 2521;
        public const UInt16 CAN_CHANNEL6_OFFSET = 2522;
        public const UInt16 CAN_CHANNEL6_MINIMUM = 2523;
        public const UInt16 CAN_CHANNEL6_MAXIMUM = 2524;
        public const UInt16 CAN_CHANNEL6_UNITS = 2525;
        public const UInt16 CAN_CHANNEL7_ENABLED = 2526;
        public const UInt16 CAN_CHANNEL7_CANID = 2527;
        public const UInt16 CAN_CHANNEL7_DATALENGTHCODE = 2528;
        public const UInt16 CAN_CHANNEL7_SIGNALNAME = 2529;
        public const UInt16 CAN_CHANNEL7_BITSTART = 2530;
        public const UInt16 CAN_CHANNEL7_BITLENGTH = 2531;
        public const UInt16 CAN_CHANNEL7_ISLITTLEENDIAN = 2532;
        public const UInt16 CAN_CHANNEL7_VALUETYPE = 2533;
        public const UInt16 CAN_CHANNEL7_SCALE = 2534;
        public const UInt16 CAN_CHANNEL7_OFFSET = 2535;
        public const UInt16 CAN_CHANNEL7_MINIMUM = 2536;
        public const UInt16 CAN_CHANNEL7_MAXIMUM = 2537;
        public const UInt16 CAN_CHANNEL7_UNITS = 2538;
        public const UInt16 CAN_CHANNEL8_ENABLED = 2539;
        public const UInt16 CAN_CHANNEL8_CANID = 2540;
        public const UInt16 CAN_CHANNEL8_DATALENGTHCODE = 2541;
        public const UInt16 CAN_CHANNEL8_SIGNALNAME = 2542;
        public const UInt16 CAN_CHANNEL8_BITSTART = 2543;
        public const UInt16 CAN_CHANNEL8_BITLENGTH = 2544;
        public const UInt16 CAN_CHANNEL8_ISLITTLEENDIAN = 2545;
        public const UInt16 CAN_CHANNEL8_VALUETYPE = 2546;
        public const UInt16 CAN_CHANNEL8_SCALE = 2547;
        public const UInt16 CAN_CHANNEL8_OFFSET = 2548;
        public const UInt16 CAN_CHANNEL8_MINIMUM = 2549;
        public const UInt16 CAN_CHANNEL8_MAXIMUM = 2550;
        public const UInt16 CAN_CHANNEL8_UNITS = 2551;
        public const UInt16 CAN_CHANNEL9_ENABLED = 2552;
        public const UInt16 CAN_CHANNEL9_CANID = 2553;
        public const UInt16 CAN_CHANNEL9_DATALENGTHCODE = 2554;
        public const UInt16 CAN_CHANNEL9_SIGNALNAME = 2555;
        public const UInt16 CAN_CHANNEL9_BITSTART = 2556;
        public const UInt16 CAN_CHANNEL9_BITLENGTH = 2557;
        public const UInt16 CAN_CHANNEL9_ISLITTLEENDIAN = 2558;
        public const UInt16 CAN_CHANNEL9_VALUETYPE = 2559;
        public const UInt16 CAN_CHANNEL9_SCALE = 2560;
        public const UInt16 CAN_CHANNEL9_OFFSET = 2561;
        public const UInt16 CAN_CHANNEL9_MINIMUM = 2562;
        public const UInt16 CAN_CHANNEL9_MAXIMUM = 2563;
        public const UInt16 CAN_CHANNEL9_UNITS = 2564;
        public const UInt16 CAN_CHANNEL10_ENABLED = 2565;
        public const UInt16 CAN_CHANNEL10_CANID = 2566;
        public const UInt16 CAN_CHANNEL10_DATALENGTHCODE = 2567;
        public const UInt16 CAN_CHANNEL10_SIGNALNAME = 2568;
        public const UInt16 CAN_CHANNEL10_BITSTART = 2569;
        public const UInt16 CAN_CHANNEL10_BITLENGTH = 2570;
        public const UInt16 CAN_CHANNEL10_ISLITTLEENDIAN = 2571;
        public const UInt16 CAN_CHANNEL10_VALUETYPE = 2572;
        public const UInt16 CAN_CHANNEL10_SCALE = 2573;
        public const UInt16 CAN_CHANNEL10_OFFSET = 2574;
        public const UInt16 CAN_CHANNEL10_MINIMUM = 2575;
        public const UInt16 CAN_CHANNEL10_MAXIMUM = 2576;
        public const UInt16 CAN_CHANNEL10_UNITS = 2577;
        /// <summary>
        /// The camera name keys 5505 to 5508 are declared here even though they are numerically the
        /// largest. None is in the profile set.
        /// </summary>
        public const UInt16 CAMERA_1_NAME = 5505;
        public const UInt16 CAMERA_2_NAME = 5506;
        public const UInt16 CAMERA_3_NAME = 5507;
        public const UInt16 CAMERA_4_NAME = 5508;
        /// <summary>
        /// The overslam keys 3501 and 3503 to 3510 are all in the profile set. Each flag comes one
        /// below its value: 3504/3505, 3506/3507 and 3508/3509.
        /// </summary>
        public const UInt16 OVERSLAM_ENABLED = 3501;
        public const UInt16 OVERSLAM_NORMALIZATION_ENABLED = 3503;
        public const UInt16 OVERSLAM_UNCERTAINTY_ENABLED = 3504;
        public const UInt16 OVERSLAM_UNCERTAINTY = 3505;
        public const UInt16 OVERSLAM_UPPER_TOLERANCE_ENABLED = 3506;
        public const UInt16 OVERSLAM_UPPER_TOLERANCE = 3507;
        public const UInt16 OVERSLAM_LOWER_TOLERANCE_ENABLED = 3508;
        public const UInt16 OVERSLAM_LOWER_TOLERANCE = 3509;
        public const UInt16 OVERSLAM_SLOPE = 3510;
        /// <summary>
        /// The spring-position keys 3511 to 3517 are all in the profile set. The upper and lower
        /// tolerances put the flag one below the value (3513/3514, 3516/3517). The uncertainty flag
        /// is 3512, and its value is 3515.
        /// </summary>
        public const UInt16 SPRING_POSITION_MODE_ENABLED = 3511;
        public const UInt16 SPRING_POSITION_UNCERTAINTY_ENABLED = 3512;
        public const UInt16 SPRING_POSITION_UPPER_TOLERANCE_ENABLED = 3513;
        public const UInt16 SPRING_POSITION_UPPER_TOLERANCE = 3514;
        public const UInt16 SPRING_POSITION_UNCERTAINTY = 3515;
        public const UInt16 SPRING_POSITION_LOWER_TOLERANCE_ENABLED = 3516;
        public const UInt16 SPRING_POSITION_LOWER_TOLERANCE = 3517;
        /// <summary>
        /// The alignment keys 3520 to 3526 are all in the profile set. Each flag comes one below
        /// its value: 3521/3522, 3523/3524 and 3525/3526.
        /// </summary>
        public const UInt16 ALIGNMENT_MODE_ENABLED = 3520;
        public const UInt16 ALIGNMENT_UNCERTAINTY_ENABLED = 3521;
        public const UInt16 ALIGNMENT_UNCERTAINTY = 3522;
        public const UInt16 ALIGNMENT_UPPER_TOLERANCE_ENABLED = 3523;
        public const UInt16 ALIGNMENT_UPPER_TOLERANCE = 3524;
        public const UInt16 ALIGNMENT_LOWER_TOLERANCE_ENABLED = 3525;
        public const UInt16 ALIGNMENT_LOWER_TOLERANCE = 3526;
        /// <summary>
        /// SCALE_MM_PER_PIXELS (3529) is outside the profile set and reports false.
        /// </summary>
        public const UInt16 SCALE_MM_PER_PIXELS = 3529;



        /// <summary>
        /// Built once by the static initializer, with one entry per send channel. Index i holds
        /// channel i + 1, so CanSendChannels[6] carries ID key 900 and service ID key 878. Each
        /// entry gathers the eight keys for its channel. When a channel's keys are renumbered, only
        /// the constants need to change, because this table refers to them by name. Of the eight,
        /// the enabled, ID, bytes and frequency keys are in the profile set. The service ID, data
        /// ID and both text-table keys are not.
        /// </summary>
        public static IReadOnlyList<CanChannelKeys> CanSendChannels { get; } = new List<CanChannelKeys> {
            new CanChannelKeys (
                enabled: CAN_SEND_CHANNEL1_ENABLED,
                id: CAN_SEND_CHANNEL1_ID,
                bytes: CAN_SEND_CHANNEL1_BYTES,
                frequency: CAN_SEND_CHANNEL1_FREQUENCY,
                responseServiceId: CAN_SERVICE_ID_CHANNEL1,
                dataId: CAN_DATA_ID_CHANNEL1,
                textTableDataType: CAN_TEXT_TABLE_DATA_TYPE_CHANNEL1,
                textTableModeEnabled: CAN_TEXT_TABLE_MODE_CHANNEL1_ENABLED),

            new CanChannelKeys(
                enabled: CAN_SEND_CHANNEL2_ENABLED,
                id: CAN_SEND_CHANNEL2_ID,
                bytes: CAN_SEND_CHANNEL2_BYTES,
                frequency: CAN_SEND_CHANNEL2_FREQUENCY,
                responseServiceId: CAN_SERVICE_ID_CHANNEL2,
                dataId: CAN_DATA_ID_CHANNEL2,
                textTableDataType: CAN_TEXT_TABLE_DATA_TYPE_CHANNEL2,
                textTableModeEnabled: CAN_TEXT_TABLE_MODE_CHANNEL2_ENABLED),

           new CanChannelKeys(
                enabled: CAN_SEND_CHANNEL3_ENABLED,
                id: CAN_SEND_CHANNEL3_ID,
                bytes: CAN_SEND_CHANNEL3_BYTES,
                frequency: CAN_SEND_CHANNEL3_FREQUENCY,
                responseServiceId: CAN_SERVICE_ID_CHANNEL3,
                dataId: CAN_DATA_ID_CHANNEL3,
                textTableDataType: CAN_TEXT_TABLE_DATA_TYPE_CHANNEL3,
                textTableModeEnabled: CAN_TEXT_TABLE_MODE_CHANNEL3_ENABLED),

           new CanChannelKeys(
                enabled: CAN_SEND_CHANNEL4_ENABLED,
                id: CAN_SEND_CHANNEL4_ID,
                bytes: CAN_SEND_CHANNEL4_BYTES,
                frequency: CAN_SEND_CHANNEL4_FREQUENCY,
                responseServiceId: CAN_SERVICE_ID_CHANNEL4,
                dataId: CAN_DATA_ID_CHANNEL4,
                textTableDataType: CAN_TEXT_TABLE_DATA_TYPE_CHANNEL4,
                textTableModeEnabled: CAN_TEXT_TABLE_MODE_CHANNEL4_ENABLED),

           new CanChannelKeys(
                enabled: CAN_SEND_CHANNEL5_ENABLED,
                id: CAN_SEND_CHANNEL5_ID,
                bytes: CAN_SEND_CHANNEL5_BYTES,
                frequency: CAN_SEND_CHANNEL5_FREQUENCY,
                responseServiceId: CAN_SERVICE_ID_CHANNEL5,
                dataId: CAN_DATA_ID_CHANNEL5,
                textTableDataType: CAN_TEXT_TABLE_DATA_TYPE_CHANNEL5,
                textTableModeEnabled: CAN_TEXT_TABLE_MODE_CHANNEL5_ENABLED),

           new CanChannelKeys(
                enabled: CAN_SEND_CHANNEL6_ENABLED,
                id: CAN_SEND_CHANNEL6_ID,
                bytes: CAN_SEND_CHANNEL6_BYTES,
                frequency: CAN_SEND_CHANNEL6_FREQUENCY,
                responseServiceId: CAN_SERVICE_ID_CHANNEL6,
                dataId: CAN_DATA_ID_CHANNEL6,
                textTableDataType: CAN_TEXT_TABLE_DATA_TYPE_CHANNEL6,
                textTableModeEnabled: CAN_TEXT_TABLE_MODE_CHANNEL6_ENABLED),

           new CanChannelKeys(
                enabled: CAN_SEND_CHANNEL7_ENABLED,
                id: CAN_SEND_CHANNEL7_ID,
                bytes: CAN_SEND_CHANNEL7_BYTES,
                frequency: CAN_SEND_CHANNEL7_FREQUENCY,
                responseServiceId: CAN_SERVICE_ID_CHANNEL7,
                dataId: CAN_DATA_ID_CHANNEL7,
                textTableDataType: CAN_TEXT_TABLE_DATA_TYPE_CHANNEL7,
                textTableModeEnabled: CAN_TEXT_TABLE_MODE_CHANNEL7_ENABLED),

           new CanChannelKeys(
                enabled: CAN_SEND_CHANNEL8_ENABLED,
                id: CAN_SEND_CHANNEL8_ID,
                bytes: CAN_SEND_CHANNEL8_BYTES,
                frequency: CAN_SEND_CHANNEL8_FREQUENCY,
                responseServiceId: CAN_SERVICE_ID_CHANNEL8,
                dataId: CAN_DATA_ID_CHANNEL8,
                textTableDataType: CAN_TEXT_TABLE_DATA_TYPE_CHANNEL8,
                textTableModeEnabled: CAN_TEXT_TABLE_MODE_CHANNEL8_ENABLED),

           new CanChannelKeys(
                enabled: CAN_SEND_CHANNEL9_ENABLED,
                id: CAN_SEND_CHANNEL9_ID,
                bytes: CAN_SEND_CHANNEL9_BYTES,
                frequency: CAN_SEND_CHANNEL9_FREQUENCY,
                responseServiceId: CAN_SERVICE_ID_CHANNEL9,
                dataId: CAN_DATA_ID_CHANNEL9,
                textTableDataType: CAN_TEXT_TABLE_DATA_TYPE_CHANNEL9,
                textTableModeEnabled: CAN_TEXT_TABLE_MODE_CHANNEL9_ENABLED),

           new CanChannelKeys(
                enabled: CAN_SEND_CHANNEL10_ENABLED,
                id: CAN_SEND_CHANNEL10_ID,
                bytes: CAN_SEND_CHANNEL10_BYTES,
                frequency: CAN_SEND_CHANNEL10_FREQUENCY,
                responseServiceId: CAN_SERVICE_ID_CHANNEL10,
                dataId: CAN_DATA_ID_CHANNEL10,
                textTableDataType: CAN_TEXT_TABLE_DATA_TYPE_CHANNEL10,
                textTableModeEnabled: CAN_TEXT_TABLE_MODE_CHANNEL10_ENABLED),
        };

        /// <summary>
        /// Built once by the static initializer, with one entry per CAN pack channel. Index i holds
        /// channel i + 1. Entries 0 to 3 draw on the 800 block and entries 4 to 9 on the 2500
        /// block, so a caller walking the list sees the ten channels in order and never deals with
        /// the gap in numbering. CanPackChannels[6] carries scale key 2534. None of these keys is
        /// in the profile set.
        /// </summary>
        public static IReadOnlyList<CanPackChannelKeys> CanPackChannels { get; } = new List<CanPackChannelKeys> {
            new CanPackChannelKeys (
                enabled: CAN_CHANNEL1_ENABLED,
                canId:  CAN_CHANNEL1_CANID,
                dataLengthCode: CAN_CHANNEL1_DATALENGTHCODE,
                signalName: CAN_CHANNEL1_SIGNALNAME,
                bitStart:  CAN_CHANNEL1_BITSTART,
                bitLength: CAN_CHANNEL1_BITLENGTH,
                isLittleEndian: CAN_CHANNEL1_ISLITTLEENDIAN,
                valueType: CAN_CHANNEL1_VALUETYPE,
                scale: CAN_CHANNEL1_SCALE,
                offset: CAN_CHANNEL1_OFFSET,
                minimum: CAN_CHANNEL1_MINIMUM,
                maximum: CAN_CHANNEL1_MAXIMUM,
                units: CAN_CHANNEL1_UNITS),

            new CanPackChannelKeys (
                enabled: CAN_CHANNEL2_ENABLED,
                canId:  CAN_CHANNEL2_CANID,
                dataLengthCode: CAN_CHANNEL2_DATALENGTHCODE,
                signalName: CAN_CHANNEL2_SIGNALNAME,
                bitStart:  CAN_CHANNEL2_BITSTART,
                bitLength: CAN_CHANNEL2_BITLENGTH,
                isLittleEndian: CAN_CHANNEL2_ISLITTLEENDIAN,
                valueType: CAN_CHANNEL2_VALUETYPE,
                scale: CAN_CHANNEL2_SCALE,
                offset: CAN_CHANNEL2_OFFSET,
                minimum: CAN_CHANNEL2_MINIMUM,
                maximum: CAN_CHANNEL2_MAXIMUM,
                units: CAN_CHANNEL2_UNITS),


            new CanPackChannelKeys (
                enabled: CAN_CHANNEL3_ENABLED,
                canId:  CAN_CHANNEL3_CANID,
                dataLengthCode: CAN_CHANNEL3_DATALENGTHCODE,
                signalName: CAN_CHANNEL3_SIGNALNAME,
                bitStart:  CAN_CHANNEL3_BITSTART,
                bitLength: CAN_CHANNEL3_BITLENGTH,
                isLittleEndian: CAN_CHANNEL3_ISLITTLEENDIAN,
                valueType: CAN_CHANNEL3_VALUETYPE,
                scale: CAN_CHANNEL3_SCALE,
                offset: CAN_CHANNEL3_OFFSET,
                minimum: CAN_CHANNEL3_MINIMUM,
                maximum: CAN_CHANNEL3_MAXIMUM,
                units: CAN_CHANNEL3_UNITS),

            new CanPackChannelKeys (
                enabled: CAN_CHANNEL4_ENABLED,
                canId:  CAN_CHANNEL4_CANID,
                dataLengthCode: CAN_CHANNEL4_DATALENGTHCODE,
                signalName: CAN_CHANNEL4_SIGNALNAME,
                bitStart:  CAN_CHANNEL4_BITSTART,
                bitLength: CAN_CHANNEL4_BITLENGTH,
                isLittleEndian: CAN_CHANNEL4_ISLITTLEENDIAN,
                valueType: CAN_CHANNEL4_VALUETYPE,
                scale: CAN_CHANNEL4_SCALE,
                offset: CAN_CHANNEL4_OFFSET,
                minimum: CAN_CHANNEL4_MINIMUM,
                maximum: CAN_CHANNEL4_MAXIMUM,
                units: CAN_CHANNEL4_UNITS),


            new CanPackChannelKeys (
                enabled: CAN_CHANNEL5_ENABLED,
                canId:  CAN_CHANNEL5_CANID,
                dataLengthCode: CAN_CHANNEL5_DATALENGTHCODE,
                signalName: CAN_CHANNEL5_SIGNALNAME,
                bitStart:  CAN_CHANNEL5_BITSTART,
                bitLength: CAN_CHANNEL5_BITLENGTH,
                isLittleEndian: CAN_CHANNEL5_ISLITTLEENDIAN,
                valueType: CAN_CHANNEL5_VALUETYPE,
                scale: CAN_CHANNEL5_SCALE,
                offset: CAN_CHANNEL5_OFFSET,
                minimum: CAN_CHANNEL5_MINIMUM,
                maximum: CAN_CHANNEL5_MAXIMUM,
                units: CAN_CHANNEL5_UNITS),


            new CanPackChannelKeys (
                enabled: CAN_CHANNEL6_ENABLED,
                canId:  CAN_CHANNEL6_CANID,
                dataLengthCode: CAN_CHANNEL6_DATALENGTHCODE,
                signalName: CAN_CHANNEL6_SIGNALNAME,
                bitStart:  CAN_CHANNEL6_BITSTART,
                bitLength: CAN_CHANNEL6_BITLENGTH,
                isLittleEndian: CAN_CHANNEL6_ISLITTLEENDIAN,
                valueType: CAN_CHANNEL6_VALUETYPE,
                scale: CAN_CHANNEL6_SCALE,
                offset: CAN_CHANNEL6_OFFSET,
                minimum: CAN_CHANNEL6_MINIMUM,
                maximum: CAN_CHANNEL6_MAXIMUM,
                units: CAN_CHANNEL6_UNITS),


            new CanPackChannelKeys (
                enabled: CAN_CHANNEL7_ENABLED,
                canId:  CAN_CHANNEL7_CANID,
                dataLengthCode: CAN_CHANNEL7_DATALENGTHCODE,
                signalName: CAN_CHANNEL7_SIGNALNAME,
                bitStart:  CAN_CHANNEL7_BITSTART,
                bitLength: CAN_CHANNEL7_BITLENGTH,
                isLittleEndian: CAN_CHANNEL7_ISLITTLEENDIAN,
                valueType: CAN_CHANNEL7_VALUETYPE,
                scale: CAN_CHANNEL7_SCALE,
                offset: CAN_CHANNEL7_OFFSET,
                minimum: CAN_CHANNEL7_MINIMUM,
                maximum: CAN_CHANNEL7_MAXIMUM,
                units: CAN_CHANNEL7_UNITS),

            new CanPackChannelKeys (
                enabled: CAN_CHANNEL8_ENABLED,
                canId:  CAN_CHANNEL8_CANID,
                dataLengthCode: CAN_CHANNEL8_DATALENGTHCODE,
                signalName: CAN_CHANNEL8_SIGNALNAME,
                bitStart:  CAN_CHANNEL8_BITSTART,
                bitLength: CAN_CHANNEL8_BITLENGTH,
                isLittleEndian: CAN_CHANNEL8_ISLITTLEENDIAN,
                valueType: CAN_CHANNEL8_VALUETYPE,
                scale: CAN_CHANNEL8_SCALE,
                offset: CAN_CHANNEL8_OFFSET,
                minimum: CAN_CHANNEL8_MINIMUM,
                maximum: CAN_CHANNEL8_MAXIMUM,
                units: CAN_CHANNEL8_UNITS),


            new CanPackChannelKeys (
                enabled: CAN_CHANNEL9_ENABLED,
                canId:  CAN_CHANNEL9_CANID,
                dataLengthCode: CAN_CHANNEL9_DATALENGTHCODE,
                signalName: CAN_CHANNEL9_SIGNALNAME,
                bitStart:  CAN_CHANNEL9_BITSTART,
                bitLength: CAN_CHANNEL9_BITLENGTH,
                isLittleEndian: CAN_CHANNEL9_ISLITTLEENDIAN,
                valueType: CAN_CHANNEL9_VALUETYPE,
                scale: CAN_CHANNEL9_SCALE,
                offset: CAN_CHANNEL9_OFFSET,
                minimum: CAN_CHANNEL9_MINIMUM,
                maximum: CAN_CHANNEL9_MAXIMUM,
                units: CAN_CHANNEL9_UNITS),


            new CanPackChannelKeys (
                enabled: CAN_CHANNEL10_ENABLED,
                canId:  CAN_CHANNEL10_CANID,
                dataLengthCode: CAN_CHANNEL10_DATALENGTHCODE,
                signalName: CAN_CHANNEL10_SIGNALNAME,
                bitStart:  CAN_CHANNEL10_BITSTART,
                bitLength: CAN_CHANNEL10_BITLENGTH,
                isLittleEndian: CAN_CHANNEL10_ISLITTLEENDIAN,
                valueType: CAN_CHANNEL10_VALUETYPE,
                scale: CAN_CHANNEL10_SCALE,
                offset: CAN_CHANNEL10_OFFSET,
                minimum: CAN_CHANNEL10_MINIMUM,
                maximum: CAN_CHANNEL10_MAXIMUM,
                units: CAN_CHANNEL10_UNITS),
        };


        /// <summary>
        /// The keys that IsDefaultedOnProfileActivation reports as true are listed here as raw
        /// numbers, not as constants. Membership depends on the number alone, so both names that
        /// share 19 are included. A number can be listed whether or not a constant names it. A new
        /// constant stays outside the set until its number is added here. The field is private and
        /// only read after initialization, and the shown code never modifies it.
        /// </summary>
        private static readonly HashSet<ushort> profile = new HashSet<ushort> {
            1,
            2,
            3,
            4,
            5,
            6,
            7,
            8,
            9,
            10,
            12,
            13,
            14,
            17,
            19,
            31,
            32,
            33,
            34,
            35,
            36,
            37,
            38,
            40,
            41,
            42,
            43,
            44,
            45,
            46,
            47,
            48,
            50,
            51,
            56,
            64,
            65,
            66,
            68,
            71,
            74,
            75,
            76,
            79,
            80,
            81,
            82,
            83,
            84,
            85,
            86,
            87,
            88,
            89,
            91,
            92,
            93,
            94,
            95,
            96,
            97,
            98,
            99,
            100,
            101,
            102,
            103,
            104,
            105,
            106,
            107,
            108,
            109,
            110,
            113,
            115,
            116,
            117,
            118,
            119,
            120,
            121,
            122,
            123,
            124,
            125,
            126,
            127,
            128,
            129,
            139,
            140,
            200,
            201,
            203,
            204,
            205,
            206,
            207,
            208,
            209,
            210,
            214,
            215,
            216,
            217,
            218,
            219,
            220,
            221,
            222,
            223,
            224,
            225,
            226,
            301,
            302,
            303,
            304,
            305,
            306,
            307,
            308,
            309,
            310,
            311,
            312,
            313,
            314,
            315,
            316,
            317,
            318,
            319,
            320,
            321,
            322,
            323,
            324,
            325,
            401,
            403,
            404,
            405,
            406,
            408,
            409,
            410,
            411,
            412,
            413,
            417,
            418,
            419,
            422,
            423,
            424,
            425,
            502,
            504,
            505,
            506,
            600,
            601,
            602,
            603,
            604,
            605,
            606,
            607,
            608,
            609,
            610,
            612,
            613,
            617,
            637,
            640,
            641,
            855,
            856,
            857,
            858,
            859,
            860,
            861,
            862,
            863,
            864,
            865,
            866,
            867,
            868,
            869,
            870,
            871,
            892,
            893,
            894,
            895,
            896,
            897,
            898,
            899,
            900,
            901,
            902,
            903,
            904,
            905,
            906,
            907,
            908,
            909,
            910,
            911,
            912,
            913,
            914,
            915,
            2300,
            2301,
            2302,
            2303,
            2304,
            3501,
            3503,
            3504,
            3505,
            3506,
            3507,
            3508,
            3509,
            3510,
            3511,
            3512,
            3513,
            3514,
            3515,
            3516,
            3517,
            3518,
            3519,
            3520,
            3521,
            3522,
            3523,
            3524,
            3525,
            3526
        };


        /// <summary>
        /// Returns true exactly when the key's number is in the profile set, and false for every
        /// other UInt16 without throwing. For example, WINDOW_RADIUS (1) gives true, SPEED_UNIT
        /// (15) gives false, CAN_SEND_CHANNEL1_ENABLED (856) gives true, and CAN_CHANNEL1_ENABLED
        /// (800) gives false. Numbers that no constant names, such as 0 or 65535, also give false.
        /// The result depends only on the set, not on which constant the caller passed.
        /// </summary>
        public static bool IsDefaultedOnProfileActivation(UInt16 key)
        {
            // The static set is initialized before the first call can reach it. HashSet lookup
            // hashes the number, so the check takes about the same time for any key regardless of
            // the set's size.
            return profile.Contains(key);
        }


    }
}
