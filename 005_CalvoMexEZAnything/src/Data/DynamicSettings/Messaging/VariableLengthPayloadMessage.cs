/*
 * Base for dynamic-setting messages whose payload is an object array, which the typed Payload
 * casts back from the stored base value.
 */
using System;
using CalvoMex.EZAnything.Data.DynamicSettings;

namespace CalvoMex.EZAnything.Data.DynamicSettings.Messaging
{
	public abstract class VariableLengthPayloadMessage : DynamicSettingMessage
	{
		new public Object[] Payload => (Object[])base.Payload;

		public VariableLengthPayloadMessage(MessageCommand command, MessageType type, Object[] payload)
			: base(command, type, payload)
		{ }
	}
}
