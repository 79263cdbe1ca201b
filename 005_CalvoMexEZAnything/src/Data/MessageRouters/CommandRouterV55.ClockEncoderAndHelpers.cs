/*
 * Turns device messages into EZDevice state updates and events, decodes three fixed-layout test
 * result payloads, and supplies stateless helpers for array sizes, settings lookups and
 * calibration arithmetic. The two Parse methods take an EssentialMessage together with the
 * EZDevice it came from. A reply becomes an acknowledgement event, while a non-reply
 * encoder-timeout message is unpacked into device properties before its event fires. Each decoder
 * struct reads fixed byte offsets in its constructor and uses GetVerdictEval(3) when the trailing
 * verdict byte is absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalvoMex.DataTypes.Enum;
using CalvoMex.EZAnything.Data;
using CalvoMex.EZAnything.Data.Models;
using static CalvoMex.EZAnything.Data.Models.EZDevice;
using static CalvoMex.EZAnything.Data.DynamicSettings.DynamicSettingInfo;
using CalvoMex.EZAnything.Data.DynamicSettings;

namespace CalvoMex.EZAnything.Data.MessageRouters
{
	public partial class CommandRouterV55 : CommandRouterBase
	{
        /// <summary>
        /// Handles parsing the InquireSetRtcClock command into an object that can raise events about this reply.
        /// </summary>
		public void ParseSetRtcClock(EssentialMessage message, EZDevice device)
        {
            Console.WriteLine($"Action Started ParseSetRtcClock");
            // Only replies go on; any other message type is logged and dropped without raising an
            // event.
            if (message.MesType != MessageType.Reply)
            {
                Console.WriteLine($"ParseSetRtcClock ERROR! Received FT message from device. Only EZA is allowed to send.");
                return;
            }


            // No payload bytes are read; the event carries only the device snapshot and a true
            // flag.
            var args = new SetRtcClockReceivedEventArgs(new EZSimpleDevice(device), true);

            device.FireSetRtcClockReceived(args);
        }


        /// <summary>
        /// Handles parsing the InquireEncoderTimeout command into an object that can raise events about this reply.
        /// </summary>
        public void ParseInquireEncoderTimeout(EssentialMessage message, EZDevice device)
        {

            Console.WriteLine($"Action Started: InquireEncoderTimeout");
            // A reply is handled as an acknowledgement and returns early, so DataBytes is never
            // read for replies.
            if (message.MesType == MessageType.Reply)
            {
                var replyArgs = new EncoderTimeoutReceivedEventArgs(new EZSimpleDevice(device), true);
                //Handle the response being true here
                device.FireEncoderTimeoutReceived(replyArgs);

                return;
            }

            // Payload layout: a float sample percentage in bytes 0-3, an unsigned 16-bit timeout
            // in bytes 4-5, and a motion flag in byte 6. DataBytes needs at least 7 bytes, or
            // BitConverter or the indexer throws. BitConverter uses the machine's byte order.
            var percentage = BitConverter.ToSingle(message.DataBytes, 0);
            var timeout = BitConverter.ToUInt16(message.DataBytes, 4);
            var motionDetected = message.DataBytes[6] != 0;


            // These are set before the event args are built, so the EZSimpleDevice snapshot and
            // any handler reading the device see the new values.
            device.EncoderTimeout = timeout;
            device.EncoderTimeoutSamplePercentage = percentage;
            device.MotionDetected = motionDetected;

            Console.WriteLine(
                $"Received Encoder Timeout Info{Environment.NewLine}" +
                $"Sample Percentage: {percentage}{Environment.NewLine}" +
                $"Encoder Timeout (us): {timeout}{Environment.NewLine}" +
                $"Motion Detected: {motionDetected}{Environment.NewLine}" +
                $"END ENCODER TIMEOUT INFO" +
                $"{Environment.NewLine}");

            var args =
                new EncoderTimeoutReceivedEventArgs(new EZSimpleDevice(device), percentage, timeout, motionDetected);

            device.FireEncoderTimeoutReceived(args);

            Console.WriteLine("Action Completed");
        }

        #region Grab Data

        /// <summary>
        /// Layout: byte 0 is an orientation character, byte 1 is a pass flag, bytes 2-3 are
        /// skipped, and floats sit at offsets 4 and 8. At least 12 bytes are required.
        /// </summary>
        public readonly struct DecodedAlignment
        {
            public readonly (bool passed, char orientation, float duration, float angleoff) Measurements;
            public readonly (Verdict verdict, Evaluation evaluation, LedState ledState) VerdictEval;

            public DecodedAlignment(byte[] dataBytes)
            {
                Measurements.orientation = (char)dataBytes[0];
                // Passed is true only when the byte equals exactly 0x46; every other value reads
                // as false.
                Measurements.passed = dataBytes[1] == 0x46;
                Measurements.duration = BitConverter.ToSingle(dataBytes, 4);
                Measurements.angleoff = BitConverter.ToSingle(dataBytes, 8);

                // A 12-byte payload gets GetVerdictEval(3), while a 13-byte payload uses byte 12.
                VerdictEval = dataBytes.Length >= 13
                    ? GetVerdictEval(dataBytes[12])
                    : GetVerdictEval(3);
            }
        }

        /// <summary>
        /// Same layout and length rules as DecodedAlignment, with amplitude in place of the angle
        /// offset.
        /// </summary>
        public readonly struct DecodedSpringPosition
        {
            public readonly (bool passed, char orientation, float duration, float amplitude) Measurements;
            public readonly (Verdict verdict, Evaluation evaluation, LedState ledState) VerdictEval;

            public DecodedSpringPosition(byte[] dataBytes)
            {
                Measurements.orientation = (char)dataBytes[0];
                Measurements.passed = dataBytes[1] == 0x46;
                Measurements.duration = BitConverter.ToSingle(dataBytes, 4);
                Measurements.amplitude = BitConverter.ToSingle(dataBytes, 8);

                VerdictEval = dataBytes.Length >= 13
                    ? GetVerdictEval(dataBytes[12])
                    : GetVerdictEval(3);
            }
        }

        /// <summary>
        /// Seven floats sit at offsets 4 through 28, followed by an Int32 spike count at offset 32.
        /// At least 36 bytes are required, and a verdict byte is read at index 36 only when the
        /// length is 37 or more.
        /// </summary>
        public readonly struct DecodedOverslam
        {
            public readonly (bool passed, char orientation, float duration, float maxAccel, float angleStart, float angleMax, float overslam, float maxPitchRate, float maxForce, int numSpikes) Measurements;
            public readonly (Verdict verdict, Evaluation evaluation, LedState ledState) VerdictEval;

            public DecodedOverslam(byte[] dataBytes)
            {
                Measurements.orientation = (char)dataBytes[0];
                Measurements.passed = dataBytes[1] == 0x46;
                Measurements.duration = BitConverter.ToSingle(dataBytes, 4);
                Measurements.maxAccel = BitConverter.ToSingle(dataBytes, 8);
                Measurements.angleStart = BitConverter.ToSingle(dataBytes, 12);
                Measurements.angleMax = BitConverter.ToSingle(dataBytes, 16);
                Measurements.overslam = BitConverter.ToSingle(dataBytes, 20);
                Measurements.maxPitchRate = BitConverter.ToSingle(dataBytes, 24);
                Measurements.maxForce = BitConverter.ToSingle(dataBytes, 28);
                Measurements.numSpikes = BitConverter.ToInt32(dataBytes, 32);

                VerdictEval = dataBytes.Length >= 37
                    ? GetVerdictEval(dataBytes[36])
                    : GetVerdictEval(3);
            }
        }
        #endregion

        #region Parse Command Response

        /// <summary>
        /// Enumeration to define the number and order of EnergyPod axes
        /// </summary>
        private enum EnergyPodAxes : int
        {
            /// <summary>
            /// Members act as indices 0-8. Length equals the number of members above it (9), so a
            /// new axis must go before Length for the count to grow.
            /// </summary>
            GyroX,
            GyroY,
            GyroZ,
            AccelX,
            AccelY,
            AccelZ,
            ForceX,
            ForceY,
            ForceZ,
            Length
        }

        private enum ForcePodAxes : int
        {
            /// <summary>
            /// Indices 0-2, with Length giving a count of 3.
            /// </summary>
            ForceX,
            ForceY,
            ForceZ,
            Length
        }

        private enum SensorAxes : int
        {
            /// <summary>
            /// Indices 0-3, with Length giving a count of 4.
            /// </summary>
            SensorPodChannel1,
            SensorPodChannel2,
            SensorPodChannel3,
            SensorPodChannel4,
            Length
        }

        /// <summary>
        /// Enumeration to define the number and order of the SpeedPod axes
        /// </summary>
        private enum SpeedPodAxes : int
        {
            /// <summary>
            /// Indices 0-5, with Length giving a count of 6.
            /// </summary>
            GyroX,
            GyroY,
            GyroZ,
            AccelX,
            AccelY,
            AccelZ,
            Length
        }

        /// <summary>
        /// Signature for a parser that returns an array of value pairs per curve type and appends
        /// its log text through the ref string.
        /// </summary>
        private delegate Dictionary<CurveType, (double, double)[]> CurveDataParser(
            int length,
            byte[] dataBytes,
            EZDevice device,
            ref string consoleOutput);

        #endregion

        public float FromHexString(string s)
        {
            // Parses the hex text as a 32-bit integer and reinterprets its bits as a float, so
            // "3F800000" yields 1.0f. Digits above 7FFFFFFF parse as negative integers, but the
            // bits are kept. GetBytes and ToSingle share byte order, so the reinterpretation holds
            // on any platform.
            return BitConverter.ToSingle(BitConverter.GetBytes(Convert.ToInt32(s, 16)), 0);
        }

        public override void ProcessCommand(string command)
        {
        }

        internal static int CharToDigit(char asChar)
        {
            // '7' gives 7. Non-digit characters return values outside 0-9 without raising an
            // error.
            return asChar - '0';
        }

        internal static int GetSpeedPodArraySize(int arrayLength)
        {
            // Two bytes per sample plus 4, so a length of 10 gives 24.
            return arrayLength * 2 + 4;
        }

        internal static T FactoryLookup<T>(DynamicSettingLookup lookup, ushort key, T defaultValue)
        {
            // A null result or a value of a different type falls through to the default. The
            // pattern match needs the exact boxed type, so a boxed int does not match T = ushort.
            var value = lookup[(DynamicSettingInfo.Key)key]?.Value;
            if (value is T cast)
                return cast;

            return defaultValue;
        }

        internal static GyroRanges FactoryLookupGyroRanges(object value, GyroRanges defaultValue)
        {
            // Any other type, including null, returns defaultValue.
            if (value is UEnum8 cast)
                return (GyroRanges)cast;

            return defaultValue;
        }

        private static double CalibrateSpeedPodValue(double value, double offset, double scale)
        {
            // The offset is applied before scaling: value 100, offset -2 and scale 0.5 give 49.
            return (value + offset) * scale;
        }

        internal static double ConvertLMA45SElectrodeData(int value)
        {
            // 16384 maps to ((1 - 0.1) * 15 - 6) * -1 = -7.5, and 0 maps to 7.5, so the output
            // falls as the input rises.
            return ((value / 16384.0 - 0.1) * 15.0 - 6.0) * -1.0;
        }

        internal static int GetSensorPodArraySize(int arrayLength)
        {
            // Four bytes per value plus 4, so a length of 10 gives 44.
            return arrayLength * 4 + 4;
        }

        private static double CalibrateSensorPodValue(float value, double offset, double gain)
        {
            // The float input is widened to double before the offset and gain are applied.
            return (value + offset) * gain;
        }

        internal static int GetForcePodArraySize(int arrayLength)
        {
            // Uses the same formula as GetSensorPodArraySize: 10 gives 44.
            return arrayLength * 4 + 4;
        }

        private static float ScaleForcePodValue(float value, float offset, float scale)
        {
            // Unlike the other calibrations, scale is applied before the offset: 10 * 2 + 1 = 21.
            return value * scale + offset;
        }

        internal static int GetEnergyPodArraySize(int dataValueSize, int arrayLength)
        {
            // The per-value size is passed in, so a size of 2 with a length of 10 gives 24.
            return arrayLength * dataValueSize + 4;
        }

        internal static T EnergyPodFactoryLookup<T>(DynamicSettingLookup lookup, ushort key, T defaultValue)
        {
            // Same lookup and type-match rule as FactoryLookup.
            var value = lookup[(DynamicSettingInfo.Key)key]?.Value;
            if (value is T cast)
                return cast;

            return defaultValue;
        }

        internal static GyroRanges EnergyPodGyroRangeLookup(object value, GyroRanges defaultValue)
        {
            // Any value that is not a UEnum8, including null, returns defaultValue.
            if (value is UEnum8 cast)
                return (GyroRanges)cast;

            return defaultValue;
        }

        private static double CalibrateEnergyPodValue(double value, double offset, double scale)
        {
            // Adds the offset and then scales, the same as CalibrateSpeedPodValue.
            return (value + offset) * scale;
        }
    }
}
