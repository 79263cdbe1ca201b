/*
 * Defines the GetActiveProfile and SetActiveProfile exchanges. The get command carries no payload,
 * while its response and both set messages carry one unique-ID payload; each class only fixes its
 * command and message type for the base constructor.
 */
using CalvoMex.EZAnything.Data.Payloads;
using static CalvoMex.EZAnything.Data.SettingProfiles.Messaging.SettingProfileMessage;

namespace CalvoMex.EZAnything.Data.SettingProfiles.Messaging
{
	public class GetActiveProfileCommandMessage : EmptyPayloadMessage
	{
		public GetActiveProfileCommandMessage() : base(MessageCommand.GetActiveProfile, MessageType.Command)
		{
		}
	}

	public class GetActiveProfileResponseMessage : IdentificationMessage
	{
		public GetActiveProfileResponseMessage(UIntPayload uniqueID) : base(MessageCommand.GetActiveProfile, MessageType.Response, uniqueID)
		{
		}
	}

	public class SetActiveProfileCommandMessage : IdentificationMessage
	{
		public SetActiveProfileCommandMessage(UIntPayload uniqueID) : base(MessageCommand.SetActiveProfile, MessageType.Command, uniqueID)
		{
		}
	}

	/// <summary>
	/// The response carries a unique-ID payload in the same shape as the command.
	/// </summary>
	public class SetActiveProfileResponseMessage : IdentificationMessage
	{
		public SetActiveProfileResponseMessage(UIntPayload uniqueID) : base(MessageCommand.SetActiveProfile, MessageType.Response, uniqueID)
		{
		}
	}
}
