/*
 * Builds the wire bytes for a SetProfileNames command from one or more profile names. The names
 * are copied to a list when constructed, and GetMessageDataBytes turns each into a payload of its
 * unique ID and ASCII name before wrapping the sequence in the command message.
 */
using CalvoMex.EZAnything.Data.Payloads;
using CalvoMex.EZAnything.Data.SettingProfiles.Messaging.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using static CalvoMex.EZAnything.Data.SettingProfiles.Messaging.SettingProfileMessage;

namespace CalvoMex.EZAnything.Data.SettingProfiles.Messaging.MessageBuilderArguments
{
	public struct NameArgument : ISettingProfileArgument
	{
		public MessageCommand Command { get; }

		public IReadOnlyList<SettingProfileName> Names { get; }

		public NameArgument(MessageCommand command, SettingProfileName profileName)
			: this(command, Enumerable.Repeat(profileName, 1))
		{
		}

		public NameArgument(MessageCommand command, IEnumerable<SettingProfileName> profileNames)
		{
			// Unlike the other arguments, the command isn't checked here; any command other than
			// SetProfileNames passes construction and fails with InvalidOperationException only
			// when bytes are requested.
			Command = command;
			// An empty sequence is accepted and yields a message with no names.
			Names = profileNames?.ToList() ?? throw new ArgumentNullException(nameof(profileNames));
		}

		byte[] ISettingProfileArgument.GetMessageDataBytes()
		{
			SequencePayload<MultiNameMessage.ProfileNamePayload> namePayloads = new SequencePayload<MultiNameMessage.ProfileNamePayload>();

			foreach (var name in Names)
			{
				namePayloads.Add(new MultiNameMessage.ProfileNamePayload()
				{
					UniqueID = (UIntPayload)(uint)name.UniqueID,
					Name = (StringASCIIPayload)name.Name,
				});
			}

			SettingProfileMessage getMessage;

			switch (Command)
			{
				case MessageCommand.SetProfileNames:
					getMessage = new SetProfileNamesCommandMessage(namePayloads);
					break;

				default:
					throw new InvalidOperationException($"{nameof(Command)} is set to an invalid value: {Command}.");
			}

			return getMessage.GenerateMessageDataBytes().ToArray();
		}

		public override string ToString()
			=> $"{nameof(NameArgument)} => {Names.Count} profile name(s):{SettingProfileName.PrintMany(Names)}";
	}
}
