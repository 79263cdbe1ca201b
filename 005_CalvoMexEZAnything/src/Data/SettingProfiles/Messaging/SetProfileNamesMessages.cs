/*
 * Defines the SetProfileNames exchange; the command and its response both carry a sequence of name
 * payloads, each pairing a unique ID with a name, and differ only in message type.
 */
using CalvoMex.EZAnything.Data.Payloads;
using static CalvoMex.EZAnything.Data.SettingProfiles.Messaging.SettingProfileMessage;

namespace CalvoMex.EZAnything.Data.SettingProfiles.Messaging
{
	public class SetProfileNamesCommandMessage : MultiNameMessage
	{
		public SetProfileNamesCommandMessage(SequencePayload<ProfileNamePayload> names) : base(MessageCommand.SetProfileNames, MessageType.Command, names)
		{
		}
	}

	public class SetProfileNamesResponseMessage : MultiNameMessage
	{
		public SetProfileNamesResponseMessage(SequencePayload<ProfileNamePayload> names) : base(MessageCommand.SetProfileNames, MessageType.Response, names)
		{
		}
	}
}
