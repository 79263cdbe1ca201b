/*
 * Builds the wire bytes for commands that act on a list of profiles: GetProfileChecksums,
 * GetProfileNames and DeleteProfiles. The constructor checks the command, requires at least one ID
 * and keeps a read-only, de-duplicated copy. GetMessageDataBytes turns each ID into a uint
 * payload, collects them in a sequence and wraps it in the message class chosen by Command.
 */
using CalvoMex.EZAnything.Data.Payloads;
using CalvoMex.EZAnything.Data.SettingProfiles.Messaging.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using static CalvoMex.EZAnything.Data.SettingProfiles.Messaging.SettingProfileMessage;

namespace CalvoMex.EZAnything.Data.SettingProfiles.Messaging.MessageBuilderArguments
{
	public struct SelectManyArgument : ISettingProfileArgument
	{
		public MessageCommand Command { get; }

		public IReadOnlyList<SettingProfile.ID> Profiles { get; }

		/// <summary>
		/// Wraps one ID in a one-element sequence so the list constructor's checks apply unchanged.
		/// </summary>
		public SelectManyArgument(MessageCommand command, SettingProfile.ID profile)
			: this(command, Enumerable.Repeat(profile, 1))
		{
		}

		public SelectManyArgument(MessageCommand command, IEnumerable<SettingProfile.ID> profiles)
		{
			switch (command)
			{
				case MessageCommand.GetProfileChecksums:
				case MessageCommand.GetProfileNames:
				case MessageCommand.DeleteProfiles:
					Command = command;
					break;

				default:
					throw new ArgumentException($"Invalid {nameof(MessageCommand)}.", nameof(command));
			}

			// Runs after the command check, so a bad command is reported first; a null sequence
			// makes Any throw ArgumentNullException. The check sees the input before
			// de-duplication.
			if (!profiles.Any())
				throw new ArgumentException("Must specify at least one unique ID.", nameof(profiles));

			// Distinct drops repeated IDs, so input 3, 3, 7 becomes 3 and 7 and the message holds
			// each ID once.
			Profiles = profiles
				.Distinct()
				.ToList()
				.AsReadOnly();
		}

		byte[] ISettingProfileArgument.GetMessageDataBytes()
		{
			SequencePayload<UIntPayload>
				idPayloads = new SequencePayload<UIntPayload>();

			foreach (var id in Profiles)
			{
				idPayloads.Add(new UIntPayload() { Value = (uint)id });
			}

			SettingProfileMessage
				selectManyMessage;

			switch (Command)
			{
				case MessageCommand.GetProfileChecksums:
					selectManyMessage = new GetProfileChecksumsCommandMessage(idPayloads);
					break;

				case MessageCommand.GetProfileNames:
					selectManyMessage = new GetProfileNamesCommandMessage(idPayloads);
					break;

				case MessageCommand.DeleteProfiles:
					selectManyMessage = new DeleteProfilesCommandMessage(idPayloads);
					break;

				default:
					throw new InvalidOperationException($"{nameof(Command)} is set to an invalid value: {Command}.");
			}

			return selectManyMessage.GenerateMessageDataBytes().ToArray();
		}

		public override string ToString()
			=> $"{nameof(SelectManyArgument)} => {Profiles.Count()} profile ID(s):{SettingProfileMessage.PrintUniqueIDs(Profiles)}";
	}
}
