/*
 * Setting-profile message base storing an object-array payload, which the typed Payload casts
 * back.
 */
using System;

namespace CalvoMex.EZAnything.Data.SettingProfiles.Messaging
{
	public abstract class VariableLengthPayloadMessage : SettingProfileMessage
	{
		new public Object[] Payload => (Object[])base.Payload;

		public VariableLengthPayloadMessage(MessageCommand command, MessageType type, Object[] payload)
			: base(command, type, payload)
		{ }
	}
}
