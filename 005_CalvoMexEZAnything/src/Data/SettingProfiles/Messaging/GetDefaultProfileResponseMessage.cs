/*
 * Represents the reply to a get-default-profile command as a list of setting values. Generation
 * turns each value into bytes with DynamicSettingMessage.SettingValueToBytePayload and
 * concatenates them under the GetDefaultProfile command. Parsing reverses this by reading values
 * one after another until the payload is used up. The base stores the values as an object array,
 * and they are cast back to SettingValue on each Payload read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using CalvoMex.EZAnything.Data.DynamicSettings.Messaging;

namespace CalvoMex.EZAnything.Data.SettingProfiles.Messaging
{
    public class GetDefaultProfileResponseMessage : VariableLengthPayloadMessage
    {
        /// <summary>
        /// This hides the base object payload, and each read casts into a new array, so replacing
        /// entries in the returned array does not change the message.
        /// </summary>
        public new DynamicSettingMessage.SettingValue[] Payload { get { return base.Payload.Cast<DynamicSettingMessage.SettingValue>().ToArray(); } }
        
        #region Construction
        public GetDefaultProfileResponseMessage(DynamicSettingMessage.SettingValue[] settings)
            : base(SettingProfileMessage.MessageCommand.GetDefaultProfile, DynamicSettingMessage.MessageType.Response, settings.Cast<Object>().ToArray()) { }

        protected static byte[] SettingValuesToPayload(IEnumerable<DynamicSettingMessage.SettingValue> settings)
        {
            return settings.SelectMany(s => (DynamicSettingMessage.SettingValueToBytePayload(s))).ToArray();
        }
        #endregion

        #region Byte Payload Parsing
        #region Setting Key-Value
        public static bool TryParseSettingValuesPayload(byte[] payload, out IEnumerable<DynamicSettingMessage.SettingValue> settings)
        {
            return TryParsePayload(payload, out settings, new Func<byte[], IEnumerable<DynamicSettingMessage.SettingValue>>(ParseSettingValuesPayload));
        }

        /// <summary>
        /// This is a lazy iterator, and nothing runs until it is enumerated.
        /// BytePayloadToSettingValue moves byteIndex by ref past each value it reads, and the loop
        /// stops once the index reaches the payload length. An empty payload yields no values.
        /// </summary>
        public static IEnumerable<DynamicSettingMessage.SettingValue> ParseSettingValuesPayload(byte[] payload)
        {
            for (int byteIndex = 0; byteIndex < payload.Length;)
            {
                yield return DynamicSettingMessage.BytePayloadToSettingValue(payload, ref byteIndex);
            }
        }
        #endregion
        #endregion

        #region Byte Payload Generation
        public override byte[] GenerateMessageDataBytes()
        {
            return SettingProfileMessage.GenerateMessageDataBytes(SettingProfileMessage.MessageCommand.GetDefaultProfile, SettingValuesToPayload(Payload));
        }
        #endregion

        #region Byte Payload Parsing
        public static new bool TryParseMessageDataBytes(byte[] dataBytes, out GetDefaultProfileResponseMessage message)
        {
            return TryParseMessageDataBytes(dataBytes, out message, new Func<byte[], GetDefaultProfileResponseMessage>(ParseMessageDataBytes));
        }

        public static new GetDefaultProfileResponseMessage ParseMessageDataBytes(byte[] dataBytes)
        {
            // The lambda completes the lazy parse with ToArray, so any exception from reading
            // values surfaces during this call rather than on later enumeration.
            return SettingProfileMessage.ParseMessageDataBytes(SettingProfileMessage.MessageCommand.GetDefaultProfile, dataBytes, new Func<byte[], GetDefaultProfileResponseMessage>(payload =>
            new GetDefaultProfileResponseMessage(ParseSettingValuesPayload(payload).ToArray())));
        }
        #endregion
    }
}
