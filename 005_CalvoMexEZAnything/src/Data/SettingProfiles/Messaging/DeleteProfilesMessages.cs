/*
 * Defines the DeleteProfiles command and response messages. Both hand a sequence of unique-ID
 * payloads to the multi-ID base and differ only in the message type they pass.
 */
using CalvoMex.EZAnything.Data.Payloads;
using static CalvoMex.EZAnything.Data.SettingProfiles.Messaging.SettingProfileMessage;

namespace CalvoMex.EZAnything.Data.SettingProfiles.Messaging
{
	public class DeleteProfilesCommandMessage : MultiIdentificationMessage
	{
		public DeleteProfilesCommandMessage(SequencePayload<UIntPayload> uniqueIDs) : base(MessageCommand.DeleteProfiles, MessageType.Command, uniqueIDs)
		{
		}
	}

	public class DeleteProfilesResponseMessage : MultiIdentificationMessage
	{
		public DeleteProfilesResponseMessage(SequencePayload<UIntPayload> uniqueIDs) : base(MessageCommand.DeleteProfiles, MessageType.Response, uniqueIDs)
		{
		}
	}
}
