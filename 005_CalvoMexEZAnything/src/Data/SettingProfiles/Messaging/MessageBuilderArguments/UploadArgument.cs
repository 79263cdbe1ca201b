/*
 * Builds the wire bytes for an UploadProfile command from a full profile definition. The
 * constructor accepts only UploadProfile; GetMessageDataBytes copies the profile's ID, date and
 * name into a definition payload, appends one key/value payload per setting and wraps the result
 * in the command message.
 */
using CalvoMex.EZAnything.Data.SettingProfiles.Messaging.Interfaces;
using System;
using System.Linq;
using static CalvoMex.EZAnything.Data.SettingProfiles.Messaging.SettingProfileMessage;

namespace CalvoMex.EZAnything.Data.SettingProfiles.Messaging.MessageBuilderArguments
{
	public struct UploadArgument : ISettingProfileArgument
	{
		public MessageCommand Command { get; }

		public SettingProfileDefinition Profile { get; }

		public UploadArgument(MessageCommand command, SettingProfileDefinition profile)
		{
			switch (command)
			{
				case MessageCommand.UploadProfile:
					Command = command;
					break;

				default:
					throw new ArgumentException($"Invalid {nameof(MessageCommand)}.", nameof(command));
			}

			// Stored as given; it is read only when bytes are generated or the argument is
			// printed.
			Profile = profile;
		}

		byte[] ISettingProfileArgument.GetMessageDataBytes()
		{
			var profilePayload = new ProfileMessage.ProfileDefinitionPayload()
			{
				UniqueID = (uint)Profile.UniqueID,
				Date = (CalvoMex.DataTypes.DateTime.UnixTime32)Profile.Date,
				Name = Profile.Name,
			};

			// Each setting's key is cast to ushort and its value converted with AsDataTypeValue,
			// added in the order Profile.Settings yields them.
			foreach (var settingValue in Profile.Settings)
			{
				profilePayload.Settings.Add(new DynamicSettings.Messaging.DynamicSettingMessage.SettingValuePayload()
				{
					Key = (ushort)settingValue.Key,
					TypedValue = settingValue.AsDataTypeValue(),
				});
			}

			SettingProfileMessage uploadMessage;

			switch (Command)
			{
				case MessageCommand.UploadProfile:
					uploadMessage = new UploadProfileCommandMessage(profilePayload);
					break;

				default:
					throw new InvalidOperationException($"{nameof(Command)} is set to an invalid value: {Command}.");
			}

			return uploadMessage.GenerateMessageDataBytes().ToArray();
		}

		public override string ToString()
			=> $"{nameof(UploadArgument)} => {Profile}:{DynamicSettings.DynamicSettingValue.PrintMany(Profile.Settings)}";
	}
}
