/*
 * Builds the wire bytes for a SaveProfile command from a profile description. The constructor
 * accepts only SaveProfile; GetMessageDataBytes copies the description's unique ID, date, checksum
 * and name into a description payload and wraps it in the command message.
 */
using CalvoMex.EZAnything.Data.SettingProfiles.Messaging.Interfaces;
using System;
using System.Linq;
using static CalvoMex.EZAnything.Data.SettingProfiles.Messaging.SettingProfileMessage;

namespace CalvoMex.EZAnything.Data.SettingProfiles.Messaging.MessageBuilderArguments
{
	public struct SaveArgument : ISettingProfileArgument
	{
		public MessageCommand Command { get; }

		public SettingProfileDescription Description { get; }

		public SaveArgument(MessageCommand command, SettingProfileDescription description)
		{
			switch (command)
			{
				case MessageCommand.SaveProfile:
					Command = command;
					break;

				default:
					throw new ArgumentException($"Invalid {nameof(MessageCommand)}.", nameof(command));
			}

			// Stored without validation; its fields are read only when bytes are generated or the
			// argument is printed.
			Description = description;
		}

		byte[] ISettingProfileArgument.GetMessageDataBytes()
		{
			// The unique ID and checksum are converted to uint and the date to a 32-bit Unix time
			// to match the payload's field types.
			var payload = new DescriptionMessage.ProfileDescriptionPayload()
			{
				UniqueID = (uint)Description.UniqueID,
				Date = (CalvoMex.DataTypes.DateTime.UnixTime32)Description.Date,
				Checksum = (uint)Description.Checksum,
				Name = Description.Name,
			};

			SettingProfileMessage saveMessage;

			switch (Command)
			{
				case MessageCommand.SaveProfile:
					saveMessage = new SaveProfileCommandMessage(payload);
					break;

				default:
					throw new InvalidOperationException($"{nameof(Command)} is set to an invalid value: {Command}.");
			}

			return saveMessage.GenerateMessageDataBytes().ToArray();
		}

		public override string ToString()
			=> $"{nameof(SaveArgument)} => {Description}";
	}
}
