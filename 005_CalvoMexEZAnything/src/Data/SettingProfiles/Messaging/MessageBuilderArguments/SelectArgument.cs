/*
 * Builds the wire bytes for commands that name a single profile, SetActiveProfile and
 * DownloadProfile. The constructor accepts only those two, and GetMessageDataBytes puts the
 * profile ID, cast to uint, in one unique-ID payload and picks the message class by Command.
 */
using CalvoMex.EZAnything.Data.Payloads;
using CalvoMex.EZAnything.Data.SettingProfiles.Messaging.Interfaces;
using System;
using System.Linq;
using static CalvoMex.EZAnything.Data.SettingProfiles.Messaging.SettingProfileMessage;

namespace CalvoMex.EZAnything.Data.SettingProfiles.Messaging.MessageBuilderArguments
{
	public struct SelectArgument : ISettingProfileArgument
	{
		public MessageCommand Command { get; }

		public SettingProfile.ID Profile { get; }

		public SelectArgument(MessageCommand command, SettingProfile.ID profile)
		{
			switch (command)
			{
				case MessageCommand.SetActiveProfile:
				case MessageCommand.DownloadProfile:
					Command = command;
					break;

				default:
					throw new ArgumentException($"Invalid {nameof(MessageCommand)}.", nameof(command));
			}

			Profile = profile;
		}

		byte[] ISettingProfileArgument.GetMessageDataBytes()
		{
			// Both commands share this one payload; only the wrapping message class differs.
			UIntPayload
				setProfilePayload = new UIntPayload() { Value = (uint)Profile };

			SettingProfileMessage
				selectMessage;

			switch (Command)
			{
				case MessageCommand.SetActiveProfile:
					selectMessage = new SetActiveProfileCommandMessage(setProfilePayload);
					break;

				case MessageCommand.DownloadProfile:
					selectMessage = new DownloadProfileCommandMessage(setProfilePayload);
					break;

				// Reached only when the constructor was bypassed, as with a default-initialized
				// struct.
				default:
					throw new InvalidOperationException($"{nameof(Command)} is set to an invalid value: {Command}.");

			}

			return selectMessage.GenerateMessageDataBytes().ToArray();
		}

		public override string ToString()
			=> $"{nameof(SelectArgument)} => {Profile}";
	}
}
