/*
 * Defines the GetProfileNames exchange: the command sends a sequence of unique-ID payloads, and
 * the response returns a sequence of name payloads, each pairing a unique ID with a name, through
 * the multi-name base.
 */
using CalvoMex.EZAnything.Data.Payloads;
using static CalvoMex.EZAnything.Data.SettingProfiles.Messaging.SettingProfileMessage;

namespace CalvoMex.EZAnything.Data.SettingProfiles.Messaging
{
	public class GetProfileNamesCommandMessage : MultiIdentificationMessage
	{
		public GetProfileNamesCommandMessage(SequencePayload<UIntPayload> uniqueIDs) : base(MessageCommand.GetProfileNames, MessageType.Command, uniqueIDs)
		{
		}
	}

	public class GetProfileNamesResponseMessage : MultiNameMessage
	{
		public GetProfileNamesResponseMessage(SequencePayload<ProfileNamePayload> names) : base(MessageCommand.GetProfileNames, MessageType.Response, names)
		{
		}
	}
}
