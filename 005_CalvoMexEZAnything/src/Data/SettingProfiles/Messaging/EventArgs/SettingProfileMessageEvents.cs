/*
 * Carries the results of received setting-profile messages as event arguments, one class per kind
 * of data (checksums, ID lists, a description, names, a full profile, setting values, a single
 * ID), plus one for a message that couldn't be parsed. Each class records the MessageCommand it
 * came from, and every constructor rejects a command not defined by that enum with an
 * ArgumentException. Collection inputs are copied to arrays on construction, and a null collection
 * throws ArgumentNullException; single-object inputs are stored as given. The ToString overrides
 * format the counts and items through the shared print helpers.
 */
using CalvoMex.EZAnything.Data.DynamicSettings;
using CalvoMex.EZAnything.Data.SettingProfiles.Messaging.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using static CalvoMex.EZAnything.Data.SettingProfiles.Messaging.SettingProfileMessage;

namespace CalvoMex.EZAnything.Data.SettingProfiles.Messaging.EventArgs
{
	internal class ReceivedChecksumsEventArgs : System.EventArgs, ISettingProfileEventArgs
	{
		public MessageCommand Command { get; }

		public IEnumerable<SettingProfileChecksum> Checksums { get; }

		public ReceivedChecksumsEventArgs(MessageCommand command, IEnumerable<SettingProfileChecksum> checksums)
		{
			// Enum.IsDefined accepts only a named member, so a command cast from an integer that
			// no member has throws here instead of reaching event handlers.
			if (!Enum.IsDefined(typeof(MessageCommand), command))
				throw new ArgumentException($"Not a valid {nameof(MessageCommand)}!", nameof(command));

			Command = command;
			// ToArray copies the sequence once, so a lazy query isn't re-run on each enumeration
			// and later changes to the caller's collection don't show up; the null-coalescing
			// throw reports a null input.
			Checksums = checksums?.ToArray() ?? throw new ArgumentNullException(nameof(checksums));
		}

		public override string ToString()
			=> $"{nameof(ReceivedChecksumsEventArgs)} => {Checksums.Count()} profile checksum(s):{SettingProfileChecksum.PrintMany(Checksums)}";
	}

	internal class ReceivedManyIDsEventArgs : System.EventArgs, ISettingProfileEventArgs
	{
		public MessageCommand Command { get; }

		public IEnumerable<SettingProfile.ID> UniqueIDs { get; }

		/// <summary>
		/// The parameter named checksums holds the profile IDs; it is copied and null-checked the
		/// same way as in ReceivedChecksumsEventArgs.
		/// </summary>
		public ReceivedManyIDsEventArgs(MessageCommand command, IEnumerable<SettingProfile.ID> checksums)
		{
			if (!Enum.IsDefined(typeof(MessageCommand), command))
				throw new ArgumentException($"Not a valid {nameof(MessageCommand)}!", nameof(command));

			Command = command;
			UniqueIDs = checksums?.ToArray() ?? throw new ArgumentNullException(nameof(checksums));
		}

		public override string ToString()
			=> $"{nameof(ReceivedManyIDsEventArgs)} => {UniqueIDs.Count()} profile ID(s):{PrintUniqueIDs(UniqueIDs)}";
	}

	internal class ReceivedDescriptionEventArgs : System.EventArgs, ISettingProfileEventArgs
	{
		public MessageCommand Command { get; }

		public SettingProfileDescription Description { get; }

		public ReceivedDescriptionEventArgs(MessageCommand command, SettingProfileDescription description)
		{
			if (!Enum.IsDefined(typeof(MessageCommand), command))
				throw new ArgumentException($"Not a valid {nameof(MessageCommand)}!", nameof(command));

			Command = command;
			// Stored without a null check or copy, unlike the collection-based arguments.
			Description = description;
		}

		public override string ToString()
			=> $"{nameof(ReceivedDescriptionEventArgs)} => {Description}";
	}

	internal class ReceivedNamesEventArgs : System.EventArgs, ISettingProfileEventArgs
	{
		public MessageCommand Command { get; }

		public IEnumerable<SettingProfileName> Names { get; }

		public ReceivedNamesEventArgs(MessageCommand command, IEnumerable<SettingProfileName> names)
		{
			if (!Enum.IsDefined(typeof(MessageCommand), command))
				throw new ArgumentException($"Not a valid {nameof(MessageCommand)}!", nameof(command));

			Command = command;
			Names = names?.ToArray() ?? throw new ArgumentNullException(nameof(names));
		}

		public override string ToString()
			=> $"{nameof(ReceivedNamesEventArgs)} => {Names.Count()} profile name(s):{SettingProfileName.PrintMany(Names)}";
	}

	/// <summary>
	/// The only public class in this group; it carries nothing but the command, marking that a
	/// message for that command arrived but couldn't be parsed.
	/// </summary>
	public class ReceivedUnparsableEventArgs : System.EventArgs, ISettingProfileEventArgs
	{
		public MessageCommand Command { get; }

		public ReceivedUnparsableEventArgs(MessageCommand command)
		{
			if (!Enum.IsDefined(typeof(MessageCommand), command))
				throw new ArgumentException($"Not a valid {nameof(MessageCommand)}!", nameof(command));

			Command = command;
		}

		public override string ToString()
			=> $"{nameof(ReceivedUnparsableEventArgs)}";
	}

	internal class ReceivedProfileEventArgs : System.EventArgs, ISettingProfileEventArgs
	{
		public MessageCommand Command { get; }

		public SettingProfileDefinition Profile { get; }

		public ReceivedProfileEventArgs(MessageCommand command, SettingProfileDefinition profile)
		{
			if (!Enum.IsDefined(typeof(MessageCommand), command))
				throw new ArgumentException($"Not a valid {nameof(MessageCommand)}!", nameof(command));

			Command = command;
			Profile = profile;
		}

		/// <summary>
		/// Prints the profile followed by its settings through DynamicSettingValue.PrintMany, so it
		/// reads Profile.Settings.
		/// </summary>
		public override string ToString()
			=> $"{nameof(ReceivedProfileEventArgs)} => {Profile}:{DynamicSettingValue.PrintMany(Profile.Settings)}";
	}

	internal class ReceivedSettingsEventArgs : System.EventArgs, ISettingProfileEventArgs
	{
		public MessageCommand Command { get; }

		public IEnumerable<DynamicSettingValue> Settings { get; }

		public ReceivedSettingsEventArgs(MessageCommand command, IEnumerable<DynamicSettingValue> settings)
		{
			if (!Enum.IsDefined(typeof(MessageCommand), command))
				throw new ArgumentException($"Not a valid {nameof(MessageCommand)}!", nameof(command));

			Command = command;
			Settings = settings?.ToArray() ?? throw new ArgumentNullException(nameof(settings));
		}

		public override string ToString()
			=> $"{nameof(ReceivedSettingsEventArgs)} => {Settings.Count()} profile setting(s):{DynamicSettingValue.PrintMany(Settings)}";
	}

	internal class ReceivedUniqueIdEventArgs : System.EventArgs, ISettingProfileEventArgs
	{
		public MessageCommand Command { get; }

		public SettingProfile.ID UniqueID { get; }

		public ReceivedUniqueIdEventArgs(MessageCommand command, SettingProfile.ID uniqueID)
		{
			if (!Enum.IsDefined(typeof(MessageCommand), command))
				throw new ArgumentException($"Not a valid {nameof(MessageCommand)}!", nameof(command));

			Command = command;
			UniqueID = uniqueID;
		}

		public override string ToString()
			=> $"{nameof(ReceivedUniqueIdEventArgs)} => {UniqueID}";
	}
}
