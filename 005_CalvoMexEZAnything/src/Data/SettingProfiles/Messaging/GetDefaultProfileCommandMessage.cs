/*
 * Defines the get-default-profile command message, which carries no payload; generating and
 * parsing its bytes both delegate to EmptyPayloadMessage helpers keyed on the GetDefaultProfile
 * command.
 */
using System;

namespace CalvoMex.EZAnything.Data.SettingProfiles.Messaging
{
    public class GetDefaultProfileCommandMessage : EmptyPayloadMessage
    {
        #region Construction
        /// <summary>
        /// The command id comes from SettingProfileMessage, while the Command message type comes
        /// from DynamicSettingMessage.
        /// </summary>
        public GetDefaultProfileCommandMessage() : base(SettingProfileMessage.MessageCommand.GetDefaultProfile, DynamicSettings.Messaging.DynamicSettingMessage.MessageType.Command) { }
        #endregion

        #region Byte Payload Generation
        public override byte[] GenerateMessageDataBytes()
        {
            return GetMessageDataBytes();
        }

        /// <summary>
        /// Because this is static, callers can get the bytes without building an instance; `new`
        /// hides the base version.
        /// </summary>
        public static new byte[] GetMessageDataBytes()
        {
            return EmptyPayloadMessage.GetMessageDataBytes(SettingProfileMessage.MessageCommand.GetDefaultProfile);
        }
        #endregion

        #region Byte Payload Parsing
        public static new bool TryParseMessageDataBytes(byte[] dataBytes, out GetDefaultProfileCommandMessage message)
        {
            // The Try variant passes ParseMessageDataBytes as a delegate to the three-argument
            // TryParseMessageDataBytes helper.
            return TryParseMessageDataBytes(dataBytes, out message, new Func<byte[], GetDefaultProfileCommandMessage>(ParseMessageDataBytes));
        }

        public static new GetDefaultProfileCommandMessage ParseMessageDataBytes(byte[] dataBytes)
        {
            return EmptyPayloadMessage.ParseMessageDataBytes<GetDefaultProfileCommandMessage>(SettingProfileMessage.MessageCommand.GetDefaultProfile, dataBytes);
        }
        #endregion
    }
}
