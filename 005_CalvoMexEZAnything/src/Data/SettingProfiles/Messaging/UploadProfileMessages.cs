/*
 * Defines the UploadProfile exchange: the command sends a full profile definition payload, while
 * the response returns only a profile description payload, with command and type fixed by each
 * constructor.
 */
using static CalvoMex.EZAnything.Data.SettingProfiles.Messaging.SettingProfileMessage;

namespace CalvoMex.EZAnything.Data.SettingProfiles.Messaging
{
	public class UploadProfileCommandMessage : ProfileMessage
	{
		public UploadProfileCommandMessage(ProfileDefinitionPayload profile) : base(MessageCommand.UploadProfile, MessageType.Command, profile)
		{
		}
	}

	public class UploadProfileResponseMessage : DescriptionMessage
	{
		public UploadProfileResponseMessage(ProfileDescriptionPayload description) : base(MessageCommand.UploadProfile, MessageType.Response, description)
		{
		}
	}
}
