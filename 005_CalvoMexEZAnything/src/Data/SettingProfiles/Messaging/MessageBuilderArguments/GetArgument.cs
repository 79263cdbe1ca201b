/*
 * Builds the wire bytes for the two profile requests that take no payload, GetActiveProfile and
 * GetAllProfiles. The constructor accepts only those commands, and GetMessageDataBytes maps the
 * stored command to its message class and returns the generated bytes as an array.
 */
using CalvoMex.EZAnything.Data.SettingProfiles.Messaging.Interfaces;
using System;
using System.Linq;
using static CalvoMex.EZAnything.Data.SettingProfiles.Messaging.SettingProfileMessage;

namespace CalvoMex.EZAnything.Data.SettingProfiles.Messaging.MessageBuilderArguments
{
	public struct GetArgument : ISettingProfileArgument
	{
		public MessageCommand Command { get; }

		public GetArgument(MessageCommand command)
		{
			switch (command)
			{
				case MessageCommand.GetActiveProfile:
				case MessageCommand.GetAllProfiles:
					Command = command;
					break;

				default:
					throw new ArgumentException($"Invalid {nameof(MessageCommand)}.", nameof(command));
			}
		}

		byte[] ISettingProfileArgument.GetMessageDataBytes()
		{
			SettingProfileMessage getMessage;

			switch (Command)
			{
				case MessageCommand.GetActiveProfile:
					getMessage = new GetActiveProfileCommandMessage();
					break;

				case MessageCommand.GetAllProfiles:
					getMessage = new GetAllProfilesCommandMessage();
					break;

				default:
					// Reachable only when the constructor was bypassed, as with
					// default(GetArgument), and the enum's zero value is neither accepted command.
					throw new InvalidOperationException($"{nameof(Command)} is set to an invalid value: {Command}.");
			}

			return getMessage.GenerateMessageDataBytes().ToArray();
		}

		public override string ToString()
			=> $"{nameof(GetArgument)}";
	}
}
