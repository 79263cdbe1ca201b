/*
 * Defines the DownloadProfile exchange: the command carries one unique-ID payload, while the
 * response carries a full profile definition payload, and each constructor fixes its command and
 * message type for the base.
 */
using CalvoMex.EZAnything.Data.Payloads;
using static CalvoMex.EZAnything.Data.SettingProfiles.Messaging.SettingProfileMessage;

namespace CalvoMex.EZAnything.Data.SettingProfiles.Messaging
{
	public class DownloadProfileCommandMessage : IdentificationMessage
	{
		public DownloadProfileCommandMessage(UIntPayload uniqueID) : base(MessageCommand.DownloadProfile, MessageType.Command, uniqueID)
		{
		}
	}

	public class DownloadProfileResponseMessage : ProfileMessage
	{
		public DownloadProfileResponseMessage(ProfileDefinitionPayload profile) : base(MessageCommand.DownloadProfile, MessageType.Response, profile)
		{
		}
	}
}
