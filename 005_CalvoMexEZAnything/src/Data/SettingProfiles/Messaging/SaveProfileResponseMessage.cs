/*
 * Defines the response to a SaveProfile command, which returns a profile description payload
 * through the description-message base.
 */
using static CalvoMex.EZAnything.Data.SettingProfiles.Messaging.SettingProfileMessage;

namespace CalvoMex.EZAnything.Data.SettingProfiles.Messaging
{
	public class SaveProfileResponseMessage : DescriptionMessage
	{
		public SaveProfileResponseMessage(ProfileDescriptionPayload description) : base(MessageCommand.SaveProfile, MessageType.Response, description)
		{
		}
	}
}
