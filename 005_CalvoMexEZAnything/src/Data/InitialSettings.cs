/*
 * Defines the exchange that asks for and returns an initial settings summary: a command message
 * with no payload and a response message whose payload is a SettingsSummary. The summary is
 * serialized as fixed-size pieces followed by a variable tail. First come four checksums (factory
 * default, factory current, general default, general current), then the active profile ID, then
 * zero or more per-profile checksum records that run to the end of the payload. Each level writes
 * its fields in declaration order with GetBytes and reads them back in the same order with Parse,
 * advancing an offset by each field's ByteSize. The inherited GenerateMessageDataBytes and
 * ParseMessageDataBytes helpers handle the framing around the payload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CalvoMex.EZAnything.Data.DynamicSettings;
using CalvoMex.EZAnything.Data.DynamicSettings.Messaging;
using CalvoMex.EZAnything.Data.SettingProfiles;
using CalvoMex.EZAnything.Data.SettingProfiles.Messaging;

namespace CalvoMex.EZAnything.Data
{
	/// <summary>
	/// Base for both messages. Its static helpers turn checksums and profile IDs into bytes and
	/// back, and the nested summary types call them directly, so the sizes and encodings in these
	/// types come from the same ByteSize values.
	/// </summary>
	public abstract class InitialSettingsMessage : CommandResponseMessage
	{
		protected InitialSettingsMessage(MessageType type, Object payload) : base(type, payload) { }

		protected static byte[] ChecksumToBytePayload(DynamicSetting.Checksum checksum)
			=> DynamicSetting.Checksum.GetBytes(checksum);
		protected static DynamicSetting.Checksum BytePayloadToChecksum(byte[] payload, int startIndex)
			=> DynamicSetting.Checksum.Parse(payload, startIndex);
		protected static int ChecksumBytePayloadSize => DynamicSetting.Checksum.ByteSize;

		protected static byte[] IdToBytePayload(SettingProfile.ID id)
			=> SettingProfile.ID.GetBytes(id);
		protected static SettingProfile.ID BytePayloadToID(byte[] payload, int startIndex)
			=> SettingProfile.ID.Parse(payload, startIndex);
		protected static int IdBytePayloadSize => SettingProfile.ID.ByteSize;
	}

	/// <summary>
	/// Base for messages with no payload: Payload is null here, and the message data is built from
	/// a null byte array.
	/// </summary>
	public abstract class InitialSettingsEmptyMessage : InitialSettingsMessage
	{
		new public object Payload => null;

		public InitialSettingsEmptyMessage(MessageType type) : base(type, null) { }

		protected static byte[] GetMessageDataBytes()
			=> GenerateMessageDataBytes((byte[])null);

		/// <summary>
		/// The payload handed to the lambda is ignored, and a fresh TMessage is returned; the new()
		/// constraint is why TMessage needs a public parameterless constructor.
		/// </summary>
		protected static TMessage ParseMessageDataBytes<TMessage>(byte[] dataBytes)
			where TMessage : InitialSettingsEmptyMessage, new()
			=> ParseMessageDataBytes(dataBytes, (byte[] payload) => new TMessage());
	}

	/// <summary>
	/// Base for messages whose payload is a SettingsSummary filling the whole payload, decoded from
	/// offset 0.
	/// </summary>
	public abstract class InitialSettingsSummaryMessage : InitialSettingsMessage
	{
		new public SettingsSummary Payload => (SettingsSummary)base.Payload;

		public InitialSettingsSummaryMessage(MessageType type, SettingsSummary payload) : base(type, payload) { }

		protected static byte[] SummaryToPayload(SettingsSummary summary)
			=> SettingsSummary.GetBytes(summary);
		protected static bool TryParseSummaryPayload(byte[] payload, out SettingsSummary? summary)
			=> TryParsePayload(payload, out summary, ParseSummaryPayload);
		protected static SettingsSummary ParseSummaryPayload(byte[] payload)
			=> SettingsSummary.Parse(payload, 0);

		/// <summary>
		/// Value type whose equality covers the group checksums, the active profile and the ordered
		/// list of profile checksums.
		/// </summary>
		public struct SettingsSummary : IEquatable<SettingsSummary>
		{
			public readonly GroupChecksums Checksums;
			public readonly SettingProfile.ID ActiveProfile;
			public readonly IEnumerable<MultiChecksumMessage.ProfileChecksum> Profiles;

			public SettingsSummary(GroupChecksums checksums, SettingProfile.ID activeProfile, IEnumerable<MultiChecksumMessage.ProfileChecksum> profiles)
			{
				Checksums = checksums;
				ActiveProfile = activeProfile;
				// A null list becomes empty. Otherwise the input is copied into a read-only list,
				// so later changes to the caller's collection do not show here. A lazy sequence,
				// such as the one Parse passes in, is fully read at this point.
				Profiles = profiles?.ToList().AsReadOnly() ?? Enumerable.Empty<MultiChecksumMessage.ProfileChecksum>();
			}

			private static byte[] GroupChecksumsToBytePayload(GroupChecksums groupChecksums)
				=> GroupChecksums.GetBytes(groupChecksums);
			private static byte[] SettingProfileIdToBytePayload(SettingProfile.ID uniqueID)
				=> SettingProfile.ID.GetBytes(uniqueID);
			private static byte[] ProfileChecksumToBytePayload(MultiChecksumMessage.ProfileChecksum profileChecksum)
				=> MultiChecksumMessage.ProfileChecksum.GetBytes(profileChecksum);

			private static byte[] ChecksumsToBytePayload(GroupChecksums checksums)
				=> GroupChecksumsToBytePayload(checksums);
			private static byte[] ActiveProfileToBytePayload(SettingProfile.ID activeProfile)
				=> SettingProfileIdToBytePayload(activeProfile);
			/// <summary>
			/// Appends each profile record in order with no count prefix; the reader finds the end
			/// of the list from the array length.
			/// </summary>
			private static byte[] ProfilesToBytePayload(IEnumerable<MultiChecksumMessage.ProfileChecksum> profiles)
				=> profiles.SelectMany((p) => ProfileChecksumToBytePayload(p)).ToArray();
			private static GroupChecksums BytePayloadToGroupChecksums(byte[] payload, int startIndex)
				=> GroupChecksums.Parse(payload, startIndex);
			private static SettingProfile.ID BytePayloadToSettingProfileID(byte[] payload, int startIndex)
				=> SettingProfile.ID.Parse(payload, startIndex);
			private static MultiChecksumMessage.ProfileChecksum BytePayloadToProfileChecksum(byte[] payload, int startIndex)
				=> MultiChecksumMessage.ProfileChecksum.Parse(payload, startIndex);

			private static GroupChecksums BytePayloadToChecksums(byte[] payload, int startIndex)
				=> BytePayloadToGroupChecksums(payload, startIndex);
			private static SettingProfile.ID BytePayloadToActiveProfile(byte[] payload, int startIndex)
				=> BytePayloadToSettingProfileID(payload, startIndex);
			/// <summary>
			/// Lazy iterator that reads one fixed-size record per step until the offset reaches the
			/// array's end. The profile list must therefore be the last thing in the buffer, and it
			/// yields nothing when no bytes follow the active profile.
			/// </summary>
			private static IEnumerable<MultiChecksumMessage.ProfileChecksum> BytePayloadToProfiles(byte[] payload, int startIndex)
			{
				for (; startIndex < payload.Length; startIndex += ProfileChecksumBytePayloadSize)
					yield return BytePayloadToProfileChecksum(payload, startIndex);
			}

			private static int GroupChecksumsBytePayloadSize => GroupChecksums.ByteSize;
			private static int SettingProfileIdBytePayloadSize => SettingProfile.ID.ByteSize;
			private static int ProfileChecksumBytePayloadSize => MultiChecksumMessage.ProfileChecksum.ByteSize;

			private static int ChecksumsBytePayloadSize => GroupChecksumsBytePayloadSize;
			private static int ActiveProfileBytePayloadSize => SettingProfileIdBytePayloadSize;

			/// <summary>
			/// Writes the checksums, then the active profile, then the profiles; Parse reads them
			/// back in this same order.
			/// </summary>
			public static byte[] GetBytes(SettingsSummary summary)
				=> ChecksumsToBytePayload(summary.Checksums).Concat(ActiveProfileToBytePayload(summary.ActiveProfile)).Concat(ProfilesToBytePayload(summary.Profiles)).ToArray();

			/// <summary>
			/// Reads the fixed part first, advancing the offset. For a startIndex of s, the active
			/// profile begins at s + GroupChecksums.ByteSize (four checksum sizes), and the profile
			/// records begin SettingProfile.ID.ByteSize after that, running to the end of bytes.
			/// </summary>
			public static SettingsSummary Parse(byte[] bytes, int startIndex)
			{
				GroupChecksums checksums = BytePayloadToChecksums(bytes, startIndex);
				startIndex += ChecksumsBytePayloadSize;

				SettingProfile.ID activeProfile = BytePayloadToActiveProfile(bytes, startIndex);
				startIndex += ActiveProfileBytePayloadSize;

				// This only sets up the iterator; the records are parsed when the constructor
				// copies them with ToList.
				IEnumerable<MultiChecksumMessage.ProfileChecksum> profiles = BytePayloadToProfiles(bytes, startIndex);

				return new SettingsSummary(checksums, activeProfile, profiles);
			}

			public override string ToString()
				=> String.Format("{0} | Active: {1} | Profiles: {2}", Checksums, ActiveProfile, MultiChecksumMessage.PrintProfileChecksums(Profiles));

			public override bool Equals(object obj)
				=> obj is SettingsSummary other && Equals(other);
			/// <summary>
			/// Compares the fixed fields first and walks the profile lists only when those match.
			/// SequenceEqual makes profile order significant, so the same profiles in another order
			/// are not equal.
			/// </summary>
			public bool Equals(SettingsSummary other)
				=> (Checksums.Equals(other.Checksums) && ActiveProfile.Equals(other.ActiveProfile))
					? Profiles.SequenceEqual(other.Profiles)
					: default(bool);
			public override int GetHashCode()
			{
				// Folds each field into the hash in turn. The profile fold below is
				// order-sensitive, in step with the ordered comparison in Equals, and a null list,
				// as in a default-constructed struct, hashes like an empty one.
				int hashCode = -127033910;
				hashCode = hashCode * -1521134295 + Checksums.GetHashCode();
				hashCode = hashCode * -1521134295 + ActiveProfile.GetHashCode();
				// The profile list is hashed by content, so equal summaries with separately built
				// profile lists hash alike.
				hashCode = hashCode * -1521134295 + (Profiles ?? Enumerable.Empty<MultiChecksumMessage.ProfileChecksum>())
					.Aggregate(0, (h, p) => h * -1521134295 + EqualityComparer<MultiChecksumMessage.ProfileChecksum>.Default.GetHashCode(p));
				return hashCode;
			}

			public static bool operator ==(SettingsSummary left, SettingsSummary right)
				=> left.Equals(right);
			public static bool operator !=(SettingsSummary left, SettingsSummary right)
				=> !(left == right);

			/// <summary>
			/// Factory and General checksum pairs, serialized Factory first; ByteSize is two pair
			/// sizes, that is, four checksum sizes.
			/// </summary>
			public struct GroupChecksums : IEquatable<GroupChecksums>
			{
				public readonly GroupChecksumPair Factory;
				public readonly GroupChecksumPair General;

				public GroupChecksums(GroupChecksumPair factory, GroupChecksumPair general)
				{
					Factory = factory;
					General = general;
				}

				private static byte[] GroupChecksumPairToBytePayload(GroupChecksumPair groupChecksumPair)
					=> GroupChecksumPair.GetBytes(groupChecksumPair);

				private static byte[] FactoryToBytePayload(GroupChecksumPair factory)
					=> GroupChecksumPairToBytePayload(factory);
				private static byte[] GeneralToBytePayload(GroupChecksumPair general)
					=> GroupChecksumPairToBytePayload(general);
				private static GroupChecksumPair BytePayloadToGroupChecksumPair(byte[] payload, int startIndex)
					=> GroupChecksumPair.Parse(payload, startIndex);

				private static GroupChecksumPair BytePayloadToFactory(byte[] payload, int startIndex)
					=> BytePayloadToGroupChecksumPair(payload, startIndex);
				private static GroupChecksumPair BytePayloadToGeneral(byte[] payload, int startIndex)
					=> BytePayloadToGroupChecksumPair(payload, startIndex);

				private static int GroupChecksumPairBytePayloadSize => GroupChecksumPair.ByteSize;
				private static int FactoryBytePayloadSize => GroupChecksumPairBytePayloadSize;
				private static int GeneralBytePayloadSize => GroupChecksumPairBytePayloadSize;

				public static byte[] GetBytes(GroupChecksums groupChecksums)
					=> FactoryToBytePayload(groupChecksums.Factory).Concat(GeneralToBytePayload(groupChecksums.General)).ToArray();

				/// <summary>
				/// Reads Factory at startIndex and General right after it, at startIndex +
				/// GroupChecksumPair.ByteSize; callers move past both using ByteSize.
				/// </summary>
				public static GroupChecksums Parse(byte[] bytes, int startIndex)
				{
					GroupChecksumPair factory = BytePayloadToFactory(bytes, startIndex);
					startIndex += FactoryBytePayloadSize;

					GroupChecksumPair general = BytePayloadToGeneral(bytes, startIndex);

					return new GroupChecksums(factory, general);
				}

				public static int ByteSize => FactoryBytePayloadSize + GeneralBytePayloadSize;

				public override string ToString()
					=> String.Format("Factory: {{{0}}}, General: {{{1}}}", Factory, General);

				public override bool Equals(object obj)
					=> obj is GroupChecksums other && Equals(other);
				public bool Equals(GroupChecksums other)
					=> Factory.Equals(other.Factory) && General.Equals(other.General);
				public override int GetHashCode()
				{
					int hashCode = -22228800;
					hashCode = hashCode * -1521134295 + Factory.GetHashCode();
					hashCode = hashCode * -1521134295 + General.GetHashCode();
					return hashCode;
				}

				public static bool operator ==(GroupChecksums left, GroupChecksums right)
					=> left.Equals(right);
				public static bool operator !=(GroupChecksums left, GroupChecksums right)
					=> !(left == right);

				/// <summary>
				/// A default and a current checksum for one group, stored Default first. Both go
				/// through the InitialSettingsMessage checksum helpers, so their size and encoding
				/// match the rest of the message.
				/// </summary>
				public struct GroupChecksumPair : IEquatable<GroupChecksumPair>
				{
					public readonly DynamicSetting.Checksum Default;
					public readonly DynamicSetting.Checksum Current;

					public GroupChecksumPair(DynamicSetting.Checksum @default, DynamicSetting.Checksum current)
					{
						Default = @default;
						Current = current;
					}

					private static byte[] DefaultToBytePayload(DynamicSetting.Checksum @default)
						=> InitialSettingsMessage.ChecksumToBytePayload(@default);
					private static byte[] CurrentToBytePayload(DynamicSetting.Checksum current)
						=> InitialSettingsMessage.ChecksumToBytePayload(current);
					private static DynamicSetting.Checksum BytePayloadToDefault(byte[] payload, int startIndex)
						=> InitialSettingsMessage.BytePayloadToChecksum(payload, startIndex);
					private static DynamicSetting.Checksum BytePayloadToCurrent(byte[] payload, int startIndex)
						=> InitialSettingsMessage.BytePayloadToChecksum(payload, startIndex);

					private static int DefaultBytePayloadSize => InitialSettingsMessage.ChecksumBytePayloadSize;
					private static int CurrentBytePayloadSize => InitialSettingsMessage.ChecksumBytePayloadSize;

					public static byte[] GetBytes(GroupChecksumPair groupChecksumPair)
						=> DefaultToBytePayload(groupChecksumPair.Default).Concat(CurrentToBytePayload(groupChecksumPair.Current)).ToArray();

					/// <summary>
					/// Reads Default at startIndex and Current one checksum size later; ByteSize,
					/// twice the checksum size, is how far a caller must advance.
					/// </summary>
					public static GroupChecksumPair Parse(byte[] bytes, int startIndex)
					{
						DynamicSetting.Checksum defaultChecksum = BytePayloadToDefault(bytes, startIndex);
						startIndex += DefaultBytePayloadSize;

						DynamicSetting.Checksum currentChecksum = BytePayloadToCurrent(bytes, startIndex);

						return new GroupChecksumPair(defaultChecksum, currentChecksum);
					}

					public static int ByteSize => DefaultBytePayloadSize + CurrentBytePayloadSize;

					public override string ToString()
						=> String.Format("#{0}, #{1}", Default, Current);

					public override bool Equals(object obj)
						=> obj is GroupChecksumPair other && Equals(other);
					public bool Equals(GroupChecksumPair other)
						=> Default.Equals(other.Default) && Current.Equals(other.Current);
					public override int GetHashCode()
					{
						int hashCode = 1141136808;
						hashCode = hashCode * -1521134295 + Default.GetHashCode();
						hashCode = hashCode * -1521134295 + Current.GetHashCode();
						return hashCode;
					}

					public static bool operator ==(GroupChecksumPair left, GroupChecksumPair right)
						=> left.Equals(right);
					public static bool operator !=(GroupChecksumPair left, GroupChecksumPair right)
						=> !(left == right);
				}
			}
		}
	}

	/// <summary>
	/// Command side of the exchange: it carries no payload, so every message the inherited parser
	/// yields is equivalent to every other.
	/// </summary>
	public class InitialSettingsCommandMessage : InitialSettingsEmptyMessage
	{

		public InitialSettingsCommandMessage() : base(MessageType.Command)
		{ }

		public override byte[] GenerateMessageDataBytes()
			=> GetMessageDataBytes();

		/// <summary>
		/// Hides the inherited static so callers can get the command bytes without creating a
		/// message.
		/// </summary>
		public static new byte[] GetMessageDataBytes()
			=> InitialSettingsEmptyMessage.GetMessageDataBytes();

		/// <summary>
		/// The method group passed here is this class's single-argument ParseMessageDataBytes,
		/// which defers to the generic inherited parser.
		/// </summary>
		public static bool TryParseMessageDataBytes(byte[] dataBytes, out InitialSettingsCommandMessage message)
			=> TryParseMessageDataBytes(dataBytes, out message, ParseMessageDataBytes);

		public static InitialSettingsCommandMessage ParseMessageDataBytes(byte[] dataBytes)
			=> InitialSettingsEmptyMessage.ParseMessageDataBytes<InitialSettingsCommandMessage>(dataBytes);
	}

	/// <summary>
	/// Response side: carries the SettingsSummary that answers the command.
	/// </summary>
	public class InitialSettingsResponseMessage : InitialSettingsSummaryMessage
	{
		public InitialSettingsResponseMessage(SettingsSummary payload) : base(MessageType.Response, payload)
		{ }

		/// <summary>
		/// Routes the instance's Payload through the static overload, so instance and static
		/// serialization produce the same bytes.
		/// </summary>
		public override byte[] GenerateMessageDataBytes()
			=> GenerateMessageDataBytes(Payload);

		/// <summary>
		/// The summary bytes become the payload, which the inherited
		/// GenerateMessageDataBytes(byte[]) turns into message data.
		/// </summary>
		public static byte[] GenerateMessageDataBytes(SettingsSummary summary)
			=> GenerateMessageDataBytes(SummaryToPayload(summary));

		public static bool TryParseMessageDataBytes(byte[] dataBytes, out InitialSettingsResponseMessage message)
			=> TryParseMessageDataBytes(dataBytes, out message, ParseMessageDataBytes);

		/// <summary>
		/// The inherited parser passes the extracted payload to this lambda, which decodes the
		/// summary from offset 0 of that payload.
		/// </summary>
		public static InitialSettingsResponseMessage ParseMessageDataBytes(byte[] dataBytes)
			=> ParseMessageDataBytes(dataBytes,
				(byte[] payload) => new InitialSettingsResponseMessage(ParseSummaryPayload(payload)));
	}
}
