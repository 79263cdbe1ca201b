using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CalvoMex.EZAnything.Data.DynamicSettings;
using CalvoMex.EZAnything.Data.DynamicSettings.Messaging;
using CalvoMex.EZAnything.Data.Payloads;
using CalvoMex.EZAnything.Data.Payloads.Interfaces;
using PayloadSequenceUInts = CalvoMex.EZAnything.Data.Payloads.SequencePayload<
    CalvoMex.EZAnything.Data.Payloads.UIntPayload>;

namespace CalvoMex.EZAnything.Data.SettingProfiles.Messaging
{
	#region Setting Profiles base protocol
	/// <summary>
	/// Base for every setting-profile subcommand message; the subcommand byte is a MessageCommand,
	/// so it has to stay one byte wide.
	/// </summary>
	public abstract class SettingProfileMessage
		: SubcommandMessage
	{
		#region Subcommand codes
		/// <summary>
		/// Each value is the byte sent on the wire. Changing a value breaks compatibility with the
		/// device, and two members must never share a byte.
		/// </summary>
		public enum MessageCommand
			: byte
		{
			/// <summary>
			/// Zero is kept as "no command", so a payload that starts with 0x00 does not match a
			/// real subcommand.
			/// </summary>
			None = 0x00,

			//Responses omitted unless they indicate success
			GetAllProfiles = (byte)'A',		//		'A' -> Checksums[]
			SaveProfile = (byte)'S',		//Set 'S' -> 
			UploadProfile = (byte)'U',		//Set 'U' -> 
			DownloadProfile = (byte)'D',	//Get 'D' -> Profile
			/// <summary>
			/// DeleteProfiles uses the ASCII DEL byte (0x7F) and not a letter. It must not collide
			/// with any printable code used above.
			/// </summary>
			DeleteProfiles = 0x7F,			//Set DEL -> 
			GetProfileChecksums = (byte)'#',	//Get '#' -> Checksums[]
			GetActiveProfile = (byte)'?',		//Get '?' -> where active profile present: Profile.UniqueID
			/// <summary>
			/// The device accepts this only for a profile it already holds. Send SaveProfile or
			/// UploadProfile first.
			/// </summary>
			SetActiveProfile = (byte)'=',		//Set '=' -> (requires profile already saved)
			GetProfileNames = (byte)'N',		//Get 'N' -> ProfileNames[]
			SetProfileNames = (byte)'n',		//Set 'n' -> 
		}
		#endregion
		public MessageCommand Command { get; }

		public SettingProfileMessage(MessageCommand command,
									 MessageType type,
									 IPayload payload)
			: base(command, type, payload)
		{ Command = command; }

		#region Protocol message parsing
		/// <summary>
		/// Hides the base parser so that the leading byte is read as this MessageCommand enum and
		/// not the base subcommand type.
		/// </summary>
		new
		/// <summary>
		/// Parses the specified DATA portion of a properly framed <see cref="SettingProfileMessage"/>.
		/// </summary>
		/// <param name="dataBytes">The DATA portion of the framed message; 
		/// note that the frame bytes <see cref="START"/> and <see cref="STOP"/> are not to be included.</param>
		/// <returns>The <see cref="MessageCommand"/> for the subcommand and the PAYLOAD portion of the scalar message.</returns>
		/// <exception cref="ArgumentException">Throws if the specified <paramref name="dataBytes">dataBytes</paramref> doesn't start with a valid <see cref="MessageCommand"/> value.</exception>
		/// <exception cref="ArgumentNullException">Throws if the specified <paramref name="dataBytes">dataBytes</paramref> is null.</exception>
		public static (MessageCommand, byte[]) ParseMessageDataBytes(byte[] dataBytes)
		{
			// The command byte is read at offset 0 of the DATA portion, and the rest becomes the
			// payload.
			return ParseMessageDataBytes<MessageCommand>(dataBytes, 0);
		}

		/// <summary>
		/// This is the non-throwing form of ParseMessageDataBytes. It reads the same offset-0
		/// command byte.
		/// </summary>
		new
		public static bool TryParseMessageDataBytes(byte[] dataBytes,
												  out MessageCommand command,
												  out byte[] payload)
			=> TryParseMessageDataBytes<MessageCommand>(dataBytes, 0, out command, out payload);

		/// <summary>
		/// Builds a log string, for example "\n\t[0] a\t[1] b\t\n". A null input gives an empty
		/// string, not just the framing newlines.
		/// </summary>
		static
		public string PrintUniqueIDs(IEnumerable<SettingProfile.ID> uniqueIDs)
		{
			if (uniqueIDs == null) return string.Empty;
			var i = 0;
			var sb = new StringBuilder("\n\t");
			foreach (var id in uniqueIDs)
			{
				sb.Append($"[{i++}] {id}\t");
			}
			return sb.Append("\n").ToString();
		}

		/// <summary>
		/// Uses the same layout as PrintUniqueIDs. A null input gives an empty string, and an empty
		/// sequence gives "\n\t\n".
		/// </summary>
		static
		public string PrintChecksums(IEnumerable<DynamicSetting.Checksum> checksums)
		{
			if (checksums == null) return string.Empty;
			var i = 0;
			var sb = new StringBuilder("\n\t");
			foreach (var id in checksums)
			{
				sb.Append($"[{i++}] {id}\t");
			}
			return sb.Append("\n").ToString();
		}
		#endregion
	}
	#endregion
	#region Common message classes and structures

	/// <summary>
	/// Message with no payload (for example <seealso cref="GetAllProfilesCommandMessage"/>).
	/// </summary>
	public abstract class EmptyPayloadMessage
		: SettingProfileMessage
	{
		/// <summary>
		/// Always null, even though null is also what reaches the base constructor. It hides the
		/// base property so callers see that there is no payload.
		/// </summary>
		public new
		IPayload Payload => null;

		public EmptyPayloadMessage(MessageCommand command,
									  MessageType type)
			: base(command, type, payload: null)
		{ }
	}

	/// <summary>
	/// Base class for list message payloads.
	/// </summary>
	public abstract class SequencePayloadMessage<TPayload>
		: SettingProfileMessage
		where TPayload : struct, ISizedPayload
	{
		/// <summary>
		/// The cast throws InvalidCastException if the base payload is not a
		/// SequencePayload&lt;TPayload&gt;. The constructor only accepts that type, so it holds as
		/// long as base.Payload is not replaced.
		/// </summary>
		new
		public SequencePayload<TPayload> Payload => (SequencePayload<TPayload>)base.Payload;

		public SequencePayloadMessage(MessageCommand command,
										  MessageType type,
										  SequencePayload<TPayload> payload)
			: base(command, type, payload)
		{ }
	}

	/// <summary>
	/// Base class for single uint identification messages (and their communications standard).
	/// </summary>
	public abstract class IdentificationMessage
		: SettingProfileMessage
	{
		/// <summary>
		/// Unboxing cast from the base IPayload. It relies on the constructor having received a
		/// UIntPayload.
		/// </summary>
		new
		public UIntPayload Payload => (UIntPayload)base.Payload;

		public IdentificationMessage(MessageCommand command,
										  MessageType type,
										  UIntPayload uniqueID)
			: base(command, type, uniqueID)
		{ }

		#region Protocol payload parsing
		/// <summary>
		/// The whole PAYLOAD is one UIntPayload, read from the start.
		/// </summary>
		new
		/// <summary>
		/// Parses the specified PAYLOAD portion of a properly framed <see cref="IdentificationMessage"/>.
		/// </summary>
		/// <param name="payload">The PAYLOAD portion of the scalar message.</param>
		/// <returns>The identification bundle</returns>
		public static UIntPayload ParseIdPayload(byte[] payload)
		{
			return ParsePayload<UIntPayload>(payload);
		}

		new
		/// <summary>
		/// Attempts to parse the specified PAYLOAD portion of a properly framed <see cref="IdentificationMessage"/>.
		/// </summary>
		/// <param name="payload">The PAYLOAD portion of the scalar message.</param>
		/// <param name="uniqueID">The id payload at the front of the payload.</param>
		/// <returns>True if parsing succeeded.</returns>
		public static bool TryParseIdPayload(byte[] payload,
												 out UIntPayload uniqueID)
		{
			return TryParsePayload(payload, out uniqueID);
		}
		#endregion
	}

	/// <summary>
	/// Base class for multiple identifications message payloads.
	/// </summary>
	public abstract class MultiIdentificationMessage
		: SequencePayloadMessage<UIntPayload>
	{
		public MultiIdentificationMessage(MessageCommand command,
											 MessageType type,
											 PayloadSequenceUInts uniqueIDs)
			: base(command, type, uniqueIDs)
		{ }

		#region Protocol payload parsing
		/// <summary>
		/// The PAYLOAD is a sequence of UIntPayload values, for example a list of profile unique
		/// IDs.
		/// </summary>
		new
		/// <summary>
		/// Parses the specified PAYLOAD portion of a properly framed <see cref="MultiIdentificationMessage"/>.
		/// </summary>
		/// <param name="payload">The PAYLOAD portion of the scalar message.</param>
		/// <returns>The identification bundle</returns>
		public static PayloadSequenceUInts ParseIdPayloads(byte[] payload)
		{
			return ParsePayload<PayloadSequenceUInts>(payload);
		}

		new
		/// <summary>
		/// Attempts to parse the specified PAYLOAD portion of a properly framed <see cref="IdentificationMessage"/>.
		/// </summary>
		/// <param name="payload">The PAYLOAD portion of the scalar message.</param>
		/// <param name="uniqueIDs">The id payload at the front of the payload.</param>
		/// <returns>True if parsing succeeded.</returns>
		public static bool TryParseIdPayloads(byte[] payload,
													 out PayloadSequenceUInts uniqueIDs)
		{
			return TryParsePayload(payload, out uniqueIDs);
		}
		#endregion
	}

	/// <summary>
	/// Base class for profile definition (and their communications standard).
	/// </summary>
	public abstract 
	class ProfileMessage
		: SettingProfileMessage
	{
		#region Payload structure
		/// <summary>
		/// Full profile on the wire, in this order: UniqueID, Date, Name, Settings. Reordering the
		/// fields here or in the parser breaks the exchange with the device.
		/// </summary>
		public struct ProfileDefinitionPayload
            : IPayload, IEquatable<ProfileDefinitionPayload>
		{
			public UIntPayload		UniqueID;
			public UnixTime32Payload Date;
			public StringASCIIPayload Name;
			public
			SequencePayload<DynamicSettingMessage.SettingValuePayload>			Settings;

			#region IPayload implementation
			/// <summary>
			/// Gets the bytes which ought to be included in a payload
			/// </summary>
			/// <returns>enumeration of message bytes.</returns>
			public IEnumerable<byte> GetPayloadBytes()
			{
				// Settings goes last because it is the only part with no following field to bound
				// it. The sequence presumably runs to the end of the payload.
				var bytes = UniqueID.GetPayloadBytes().Concat(Date.GetPayloadBytes()).Concat(Name.GetPayloadBytes()).Concat(Settings.GetPayloadBytes());

				return bytes;
			}

			/// <summary>
			/// Parses the specified message payload
			/// </summary>
			/// <param name="payload">The PAYLOAD portion of the framed message.</param>
			/// <param name="index">The index at which to start reading the payload.</param>
			public void ParsePayloadBytes(byte[] payload,
										  int index)
			{
				// Each fixed field advances index by reference, so the next field starts where the
				// previous one ended.
				UniqueID.ParsePayloadBytes(payload, ref index);
				Date.ParsePayloadBytes(payload, ref index);
				Name.ParsePayloadBytes(payload, ref index);
				// Settings takes index by value because nothing is read after it. That is why this
				// struct implements only IPayload and not ISizedPayload.
				Settings.ParsePayloadBytes(payload, index);
			}

			/// <summary>
			/// Settings.Count() enumerates the sequence, so ToString costs time proportional to the
			/// number of settings.
			/// </summary>
			public override string ToString() => 
				$@"{UniqueID} ({Date}) ""{Name}"" Length = {Settings.Count()}";
	
			public override 
			bool Equals(object obj)
			{
				if (obj is ProfileDefinitionPayload rhs)
				{
					return Equals(rhs);
				}
				return false;
			}

			public 
			bool Equals(ProfileDefinitionPayload other)
			{
				return UniqueID.Equals(other.UniqueID)
					&& Date.Equals(other.Date)
					&& Name.Equals(other.Name)
					&& Settings.Equals(other.Settings);
			}

			/// <summary>
			/// Combines field hashes in a multiply-add chain. Wrapping overflow is expected in an
			/// unchecked context, so the result can be negative.
			/// </summary>
			public override 
			int GetHashCode()
			{
				var hashCode = -1042624214;
				hashCode = hashCode * -1521134295 + UniqueID.GetHashCode();
				hashCode = hashCode * -1521134295 + Date.GetHashCode();
				hashCode = hashCode * -1521134295 + Name.GetHashCode();
				hashCode = hashCode * -1521134295 + Settings.GetHashCode();
				return hashCode;
			}

			public static 
			bool operator ==(ProfileDefinitionPayload left, 
							 ProfileDefinitionPayload right)
			{
				return left.Equals(right);
			}

			public static 
			bool operator !=(ProfileDefinitionPayload left,
							 ProfileDefinitionPayload right)
			{
				return !(left == right);
			}
			#endregion
		}

		#endregion
		/// <summary>
		/// Unboxes a copy of the struct. Changes made to the returned value do not reach the stored
		/// payload.
		/// </summary>
		new
		public ProfileDefinitionPayload Payload => (ProfileDefinitionPayload)base.Payload;

		public 
		ProfileMessage(MessageCommand command,
                       MessageType type,
                       ProfileDefinitionPayload profile)
			: base (command, type, profile)
		{ }

		#region Protocol payload parsing
		new
		/// <summary>
		/// Parses the specified PAYLOAD portion of a properly framed <see cref="ProfileMessage"/>. Bundled payload objects set by this method.
		/// </summary>
		/// <param name="payload">The PAYLOAD portion of the scalar message.</param>
		/// <returns>The profile bundle</returns>
		/// <exception cref="ArgumentNullException">Throws if <paramref name="payload">payload</paramref> is null.</exception>
		/// <exception cref="ArgumentException">Throws if payload cannot be correctly parsed.</exception>
		public static ProfileDefinitionPayload ParseProfilePayload(byte[] payload)
			=> ParsePayload<ProfileDefinitionPayload>(payload);

		new
		/// <summary>
		/// Attempts to parse the specified PAYLOAD portion of a properly framed <see cref="ProfileMessage"/>. Bundled payload objects set by this method.
		/// </summary>
		/// <param name="payload">The PAYLOAD portion of the scalar message.</param>
		/// <param name="profile"></param>
		/// <returns>True if parsing succeeded.</returns>
		public static bool TryParseProfilePayload(byte[] payload,
													 out ProfileDefinitionPayload profile)
			=> TryParsePayload(payload, out profile);
		#endregion
	}

	/// <summary>
	/// Base class for profile definition (and their communications standard).
	/// </summary>
	public abstract
	class DescriptionMessage
		: SettingProfileMessage
	{
		#region Payload structure
		/// <summary>
		/// Profile header without settings: UniqueID, Date, Checksum, Name. It is sized, so it can
		/// be an element in a sequence or sit ahead of more data.
		/// </summary>
		public struct ProfileDescriptionPayload
            : ISizedPayload, IPayload, IEquatable<ProfileDescriptionPayload>
		{
			public UIntPayload UniqueID;
			public UnixTime32Payload Date;
			public UIntPayload Checksum;
			public StringASCIIPayload Name;

			#region ISizedPayload implementation
			/// <summary>
			/// Gets the bytes which ought to be included in a payload
			/// </summary>
			/// <returns>enumeration of message bytes.</returns>
			public IEnumerable<byte> GetPayloadBytes()
			{
				var bytes = UniqueID.GetPayloadBytes()
									.Concat(Date.GetPayloadBytes())
									.Concat(Checksum.GetPayloadBytes())
									.Concat(Name.GetPayloadBytes());

				return bytes;
			}

			/// <summary>
			/// Parses the specified message payload
			/// </summary>
			/// <param name="payload">The PAYLOAD portion of the framed message.</param>
			/// <param name="index">The index at which to start reading the payload.</param>
			public void ParsePayloadBytes(byte[] payload, ref int index)
			{
				UniqueID.ParsePayloadBytes(payload, ref index);
				Date.ParsePayloadBytes(payload, ref index);
				Checksum.ParsePayloadBytes(payload, ref index);
				Name.ParsePayloadBytes(payload, ref index);
			}
			#endregion
			#region IPayload implementation
			/// <summary>
			/// IPayload entry point. It reads from index and discards the advanced position.
			/// </summary>
			public void ParsePayloadBytes(byte[] payload,
										  int index) => 
				ParsePayloadBytes(payload, ref index);
	
			public override string ToString() =>
				$@"{UniqueID} ({Date}) #{Checksum} ""{Name}""";

			public override 
			bool Equals(object obj)
			{
				if (obj is ProfileDescriptionPayload rhs)
				{
					return Equals(rhs);
				}
				return false;
			}

			public 
			bool Equals(ProfileDescriptionPayload other)
			{
				return UniqueID.Equals(other.UniqueID)
					&& Date.Equals(other.Date)
					&& Checksum.Equals(other.Checksum)
					&& Name.Equals(other.Name);
			}

			public override 
			int GetHashCode()
			{
				var hashCode = 1797714206;
				hashCode = hashCode * -1521134295 + UniqueID.GetHashCode();
				hashCode = hashCode * -1521134295 + Date.GetHashCode();
				hashCode = hashCode * -1521134295 + Checksum.GetHashCode();
				hashCode = hashCode * -1521134295 + Name.GetHashCode();
				return hashCode;
			}

			public static 
			bool operator ==(ProfileDescriptionPayload left, 
							 ProfileDescriptionPayload right)
			{
				return left.Equals(right);
			}

			public static 
			bool operator !=(ProfileDescriptionPayload left,
							 ProfileDescriptionPayload right)
			{
				return !(left == right);
			}
			#endregion
		}

		#endregion
		/// <summary>
		/// Unboxes a copy, so the rule described for ProfileMessage.Payload applies here too.
		/// </summary>
		new
		public ProfileDescriptionPayload Payload => (ProfileDescriptionPayload)base.Payload;

		public DescriptionMessage(MessageCommand command,
                                  MessageType type,
                                  ProfileDescriptionPayload description)
			: base(command, type, description)
		{ }

		#region Protocol payload parsing
		new
		/// <summary>
		/// Parses the specified PAYLOAD portion of a properly framed <see cref="DescriptionMessage"/>. Bundled payload objects set by this method.
		/// </summary>
		/// <param name="payload">The PAYLOAD portion of the scalar message.</param>
		/// <returns>The profile description bundle</returns>
		/// <exception cref="ArgumentNullException">Throws if <paramref name="payload">payload</paramref> is null.</exception>
		/// <exception cref="ArgumentException">Throws if payload cannot be correctly parsed.</exception>
		public static ProfileDescriptionPayload ParseDescriptionPayload(byte[] payload)
			=> ParsePayload<ProfileDescriptionPayload>(payload);

		new
		/// <summary>
		/// Attempts to parse the specified PAYLOAD portion of a properly framed <see cref="DescriptionMessage"/>. Bundled payload objects set by this method.
		/// </summary>
		/// <param name="payload">The PAYLOAD portion of the scalar message.</param>
		/// <param name="description"></param>
		/// <returns>True if parsing succeeded.</returns>
		public static bool TryParseDescriptionPayload(byte[] payload,
													 out ProfileDescriptionPayload description)
			=> TryParsePayload(payload, out description);
		#endregion
	}

	/// <summary>
	/// List of (UniqueID, Checksum) pairs. GetAllProfiles responds with this so the PC can compare
	/// against its stored profiles.
	/// </summary>
	public abstract
	class MultiChecksumMessage 
		: SequencePayloadMessage<MultiChecksumMessage.ProfileChecksumPayload>
	{
		#region Payload structure
		/// <summary>
		/// Each element is two UIntPayloads in a row: ID first, then checksum.
		/// </summary>
		public struct ProfileChecksumPayload
			: ISizedPayload, IPayload, IEquatable<ProfileChecksumPayload>
		{
			public UIntPayload UniqueID;
			public UIntPayload Checksum;

			#region ISizedPayload implementation
			/// <summary>
			/// Gets the bytes which ought to be included in a payload
			/// </summary>
			/// <returns>enumeration of message bytes.</returns>
			public IEnumerable<byte> GetPayloadBytes()
			{
				var bytes = UniqueID.GetPayloadBytes().Concat(Checksum.GetPayloadBytes());

				return bytes;
			}

			/// <summary>
			/// Parses the specified message payload
			/// </summary>
			/// <param name="payload">The PAYLOAD portion of the framed message.</param>
			/// <param name="index">The index at which to start reading the payload.</param>
			public void ParsePayloadBytes(byte[] payload, ref int index)
			{
				UniqueID.ParsePayloadBytes(payload, ref index);
				Checksum.ParsePayloadBytes(payload, ref index);
			}
			#endregion
			#region IPayload implementation
			public void ParsePayloadBytes(byte[] payload,
										  int index) =>
				ParsePayloadBytes(payload, ref index);

			public override string ToString() =>
				$@"{UniqueID} #{Checksum}";

			public override
			bool Equals(object obj)
			{
				if (obj is ProfileChecksumPayload rhs)
				{
					return Equals(rhs);
				}
				return false;
			}

			public
			bool Equals(ProfileChecksumPayload other)
			{
				return UniqueID.Equals(other.UniqueID)
					&& Checksum.Equals(other.Checksum);
			}

			public override
			int GetHashCode()
			{
				var hashCode = 2002556293;
				hashCode = hashCode * -1521134295 + UniqueID.GetHashCode();
				hashCode = hashCode * -1521134295 + Checksum.GetHashCode();
				return hashCode;
			}
			public static
			bool operator ==(ProfileChecksumPayload left,
							 ProfileChecksumPayload right)
			{
				return left.Equals(right);
			}

			public static
			bool operator !=(ProfileChecksumPayload left,
							 ProfileChecksumPayload right)
			{
				return !(left == right);
			}
			#endregion
		}
		#endregion
		public MultiChecksumMessage(MessageCommand command,
									MessageType type,
									SequencePayload<ProfileChecksumPayload> checksums)
			: base(command, type, checksums)
		{ }

		#region Protocol payload parsing
		new
		/// <summary>
		/// Parses the specified PAYLOAD portion of a properly framed <see cref="MultiChecksumMessage"/>. Bundled payload objects set by this method.
		/// </summary>
		/// <param name="payload">The PAYLOAD portion of the scalar message.</param>
		/// <returns>The profile checksum bundles</returns>
		/// <exception cref="ArgumentNullException">Throws if <paramref name="payload">payload</paramref> is null.</exception>
		/// <exception cref="ArgumentException">Throws if payload cannot be correctly parsed.</exception>
		public static SequencePayload<ProfileChecksumPayload> ParseChecksumPayloads(byte[] payload)
			=> ParsePayload<SequencePayload<ProfileChecksumPayload>>(payload);

		new
		/// <summary>
		/// Attempts to parse the specified PAYLOAD portion of a properly framed <see cref="MultiChecksumMessage"/>. Bundled payload objects set by this method.
		/// </summary>
		/// <param name="payload">The PAYLOAD portion of the scalar message.</param>
		/// <param name="checksums"></param>
		/// <returns>True if parsing succeeded.</returns>
		public static bool TryParseChecksumPayloads(byte[] payload,
													   out SequencePayload<ProfileChecksumPayload> checksums)
			=> TryParsePayload(payload, out checksums);
		#endregion
		/// <summary>
		/// Uses "\n" separators rather than tabs because each entry is longer. Null gives an empty
		/// string.
		/// </summary>
		new
		public static string PrintProfileChecksums(IEnumerable<ProfileChecksumPayload> checksums)
		{
			if (checksums == null) return string.Empty;
			var i = 0;
			var sb = new StringBuilder("\n");
			foreach (var cs in checksums)
			{
				sb.Append($"[{i++}] {cs}\n");
			}
			return sb.Append("\n").ToString();
		}
	}

	/// <summary>
	/// List of (UniqueID, Name) pairs used by GetProfileNames and SetProfileNames.
	/// </summary>
	public abstract
	class MultiNameMessage
		: SequencePayloadMessage<MultiNameMessage.ProfileNamePayload>
	{
		#region Payload structure
		/// <summary>
		/// The name follows the ID. StringASCIIPayload must know its own length, or the next
		/// element would be misread.
		/// </summary>
		public struct ProfileNamePayload
			: ISizedPayload, IPayload, IEquatable<ProfileNamePayload>
		{
			public UIntPayload UniqueID;
			public StringASCIIPayload Name;
			#region ISizedPayload implementation
			/// <summary>
			/// Gets the bytes which ought to be included in a payload
			/// </summary>
			/// <returns>enumeration of message bytes.</returns>
			public IEnumerable<byte> GetPayloadBytes()
			{
				var bytes = UniqueID.GetPayloadBytes()
									.Concat(Name.GetPayloadBytes());

				return bytes;
			}

			/// <summary>
			/// Parses the specified message payload
			/// </summary>
			/// <param name="payload">The PAYLOAD portion of the framed message.</param>
			/// <param name="index">The index at which to start reading the payload.</param>
			public void ParsePayloadBytes(byte[] payload, ref int index)
			{
				UniqueID.ParsePayloadBytes(payload, ref index);
				Name.ParsePayloadBytes(payload, ref index);
			}
			#endregion
			#region IPayload implementation
			public void ParsePayloadBytes(byte[] payload,
										  int index) =>
				ParsePayloadBytes(payload, ref index);

			public override string ToString() =>
				$@"({UniqueID}) ""{Name}""";

			public override
			bool Equals(object obj)
			{
				if (obj is ProfileNamePayload rhs)
				{
					return Equals(rhs);
				}
				return false;
			}

			public
			bool Equals(ProfileNamePayload other)
			{
				return UniqueID.Equals(other.UniqueID)
					&& Name.Equals(other.Name);
			}

			public override
			int GetHashCode()
			{
				var hashCode = 760603865;
				hashCode = hashCode * -1521134295 + UniqueID.GetHashCode();
				hashCode = hashCode * -1521134295 + Name.GetHashCode();
				return hashCode;
			}
			public static
			bool operator ==(ProfileNamePayload left,
							 ProfileNamePayload right)
			{
				return left.Equals(right);
			}

			public static
			bool operator !=(ProfileNamePayload left,
							 ProfileNamePayload right)
			{
				return !(left == right);
			}
			#endregion
		}
		#endregion
		public MultiNameMessage(MessageCommand command,
									MessageType type,
									SequencePayload<ProfileNamePayload> names)
			: base(command, type, names)
		{ }

		#region Protocol payload parsing
		new
		/// <summary>
		/// Parses the specified PAYLOAD portion of a properly framed <see cref="MultiNameMessage"/>. Bundled payload objects set by this method.
		/// </summary>
		/// <param name="payload">The PAYLOAD portion of the scalar message.</param>
		/// <returns>The profile name bundles</returns>
		/// <exception cref="ArgumentNullException">Throws if <paramref name="payload">payload</paramref> is null.</exception>
		/// <exception cref="ArgumentException">Throws if payload cannot be correctly parsed.</exception>
		public static SequencePayload<ProfileNamePayload> ParseNamePayloads(byte[] payload)
			=> ParsePayload<SequencePayload<ProfileNamePayload>>(payload);

		new
		/// <summary>
		/// Attempts to parse the specified PAYLOAD portion of a properly framed <see cref="MultiNameMessage"/>. Bundled payload objects set by this method.
		/// </summary>
		/// <param name="payload">The PAYLOAD portion of the scalar message.</param>
		/// <param name="names"></param>
		/// <returns>True if parsing succeeded.</returns>
		public static bool TryParseNamePayloads(byte[] payload,
													   out SequencePayload<ProfileNamePayload> names)
			=> TryParsePayload(payload, out names);
		#endregion
		/// <summary>
		/// Same output layout as PrintProfileChecksums.
		/// </summary>
		new
		public static string PrintProfileNames(IEnumerable<ProfileNamePayload> names)
		{
			if (names == null) return string.Empty;
			var i = 0;
			var sb = new StringBuilder("\n");
			foreach (var cs in names)
			{
				sb.Append($"[{i++}] {cs}\n");
			}
			return sb.Append("\n").ToString();
		}
	}
	#endregion
	#region Concrete Message classes

	public class GetAllProfilesCommandMessage
		: EmptyPayloadMessage
	{
		public GetAllProfilesCommandMessage()
			: base(MessageCommand.GetAllProfiles, MessageType.Command)
		{ }
	}

	public
	class GetAllProfilesResponseMessage
		: MultiChecksumMessage
	{
		/// <summary>
		/// Response to GetAllProfilesCommandMessage. It carries one checksum entry per profile the
		/// device holds.
		/// </summary>
		public GetAllProfilesResponseMessage(SequencePayload<ProfileChecksumPayload> checksums)
            : base(MessageCommand.GetAllProfiles, MessageType.Response, checksums)
        { }
	}

	public
	class SaveProfileCommandMessage
		: DescriptionMessage
	{
		/// <summary>
		/// Sends only the description (no settings), using the SaveProfile code.
		/// </summary>
		public SaveProfileCommandMessage(ProfileDescriptionPayload description)
			: base(MessageCommand.SaveProfile, MessageType.Command, description)
		{ }
	}
	#endregion
}
