/*
 * Command/response base whose object-array payload the Payload property casts from the inherited
 * value.
 */
using System;

namespace CalvoMex.EZAnything.Data
{
	public abstract class VariableLengthPayloadMessage : CommandResponseMessage
	{
		public new Object[] Payload => (Object[])(base.Payload);

		public VariableLengthPayloadMessage(MessageType type, Object[] payload) : base(type, payload) { }
	}
}
