/*
 * Defines the GetProfileChecksums exchange: the command sends a sequence of unique-ID payloads and
 * the response returns a sequence of profile checksum payloads through the multi-checksum base,
 * with command and type fixed by each constructor.
 */
using CalvoMex.EZAnything.Data.Payloads;
using static CalvoMex.EZAnything.Data.SettingProfiles.Messaging.SettingProfileMessage;

namespace CalvoMex.EZAnything.Data.SettingProfiles.Messaging
{
	public class GetProfileChecksumsCommandMessage : MultiIdentificationMessage
	{
		public GetProfileChecksumsCommandMessage(SequencePayload<UIntPayload> uniqueIDs) : base(MessageCommand.GetProfileChecksums, MessageType.Command, uniqueIDs)
		{
		}
	}

	public class GetProfileChecksumsResponseMessage : MultiChecksumMessage
	{
		public GetProfileChecksumsResponseMessage(SequencePayload<ProfileChecksumPayload> checksums) : base(MessageCommand.GetProfileChecksums, MessageType.Response, checksums)
		{
		}
	}
}
