/*
 * Defines the error source for the "SF" command, a request to save settings to flash, and the
 * error kinds that source can report. Source's indexer turns an error code into a kind. Common
 * codes resolve through the common error table and are rebound to this source, while the rest go
 * through GetKind and Kind.TryFrom. An unknown code writes a console line and then throws
 * InvalidErrorCodeException. A Kind's ParseError then builds the matching concrete error from its
 * payload bytes, and Base is the typed base class those concrete errors derive from.
 */
using System;
using System.Collections.Generic;

using CalvoMex.EZAnything.Data.Errors.Abstract;
using CalvoMex.EZAnything.Data.Errors.Interfaces;
using CalvoMex.EZAnything.Data.Errors.Interfaces.Extensions;
using static CalvoMex.EZAnything.Data.Errors.Abstract.Error.Source;

namespace CalvoMex.EZAnything.Data.Errors
{
  /// <summary>
  /// "SF".
  /// </summary>
  public abstract class SaveToFlash : Error
  {
    /// <summary>
    /// The private constructors here and in Error limit derivation to nested types, so concrete
    /// errors come in through Base.
    /// </summary>
    private SaveToFlash() { ; }

    public abstract class Error : SaveToFlash
    {
      private Error() { ; }

      /// <summary>
      /// Throws KeyNotFoundException when the code is not special or names no defined kind. The
      /// Source indexer catches that exact exception type to report an unrecognized code.
      /// </summary>
      public static IErrorKind GetKind(Abstract.Error.Code code)
      {
        Kind? kind = Kind.TryFrom(code);
        if (!kind.HasValue)
        {
          throw new KeyNotFoundException(string.Format("No {0} with code: {1}", nameof(Error), code));
        }

        return kind.Value;
      }

      /// <summary>
      /// Wraps one Enum value, and named kinds come from the static properties, TryFrom or GetKind.
      /// A default Kind holds 0, which is not a defined value.
      /// </summary>
      public readonly struct Kind : IErrorKind, IErrorFactory, IEquatable<Kind>
      {
        /// <summary>
        /// Indicates that a TEDS chip could not be detected for saving settings persistently.
        /// </summary>
        /// <remarks>
        /// Part of the SaveToFlash source.
        /// </remarks>
        public static Kind TEDSChipNotDetected
        {
          get { return new Kind(Enum.TEDSChipNotDetected); }
        }

        /// <summary>
        /// Indicates that a TEDS chip is read-only.
        /// </summary>
        /// <remarks>
        /// Part of the SaveToFlash source.
        /// </remarks>
        public static Kind TEDSChipIsReadOnly
        {
          get { return new Kind(Enum.TEDSChipIsReadOnly); }
        }

        /// <summary>
        /// Indicates that EZ format is not selected as the desired format.
        /// </summary>
        /// <remarks>
        /// Part of the SaveToFlash source.
        /// </remarks>
        public static Kind EZFormatNotSelected
        {
          get { return new Kind(Enum.EZFormatNotSelected); }
        }

        /// <summary>
        /// Indicates that the serial number on the TEDS chip does not match the serial number setting.
        /// </summary>
        /// <remarks>
        /// Part of the SaveToFlash source.
        /// </remarks>
        public static Kind TEDSSerialNotMatched
        {
          get { return new Kind(Enum.TEDSSerialNotMatched); }
        }

        /// <summary>
        /// Indicates that an error occurred while writing to the TEDS chip.
        /// </summary>
        /// <remarks>
        /// Part of the SaveToFlash source.
        /// </remarks>
        public static Kind ErrorWritingToTEDS
        {
          get { return new Kind(Enum.ErrorWritingToTEDS); }
        }

        /// <summary>
        /// These byte values become special codes through Code and are matched back by TryFrom, so
        /// renumbering one changes which kind a code decodes to.
        /// </summary>
        public enum Enum : byte
        {
          /// <inheritdoc cref="TEDSChipNotDetected"/>
          TEDSChipNotDetected = 1,

          /// <inheritdoc cref="TEDSChipIsReadOnly"/>
          TEDSChipIsReadOnly = 2,

          /// <inheritdoc cref="EZFormatNotSelected"/>
          EZFormatNotSelected = 3,

          /// <inheritdoc cref="TEDSSerialNotMatched"/>
          TEDSSerialNotMatched = 4,

          /// <inheritdoc cref="ErrorWritingToTEDS"/>
          ErrorWritingToTEDS = 5,
        }

        private readonly Enum m_value;
        public Enum Value
        {
          get { return m_value; }
        }

        public Abstract.Error.Code Code
        {
          // For example, TEDSSerialNotMatched has value 4 and becomes the special code built from
          // byte 4; TryFrom(Code) reverses this.
          get { return Abstract.Error.Code.CreateSpecial((byte)Value); }
        }

        /// <summary>
        /// Every kind reports the shared Singleton source.
        /// </summary>
        IErrorSource IErrorKind.Source
        {
          get { return Error.Source.Singleton; }
        }

        private Kind(Enum value)
        {
          m_value = value;
        }

        public static Kind? TryFrom(Enum value)
        {
          // Rejects numbers outside the enum, so for example (Enum)9 yields null rather than a
          // Kind holding an undefined value.
          if (System.Enum.IsDefined(typeof(Enum), value))
          {
            return new Kind(value);
          }

          return null;
        }

        public static Kind? TryFrom(Abstract.Error.Code code)
        {
          // Only special codes can name these kinds. Any other code returns null, which GetKind
          // turns into a KeyNotFoundException.
          if (code.IsSpecial)
          {
            return TryFrom((Enum)code.Original);
          }

          return null;
        }

        IError IErrorFactory.ParseError(Version version, byte[] payload)
        {
          // Only the initial version is parsed here; any other version is rejected before the
          // payload is read.
          if (!version.IsInitial)
          {
            throw new UnsupportedVersionException(version, payload, this);
          }
          else try
            {
              // Each kind maps to its own error class, whose constructor checks the payload. The
              // default branch is reached only by a value outside these five, such as that of a
              // default Kind.
              switch (Value)
              {
                case Enum.TEDSChipNotDetected:
                  return new TEDSChipNotDetected.Error(payload);

                case Enum.TEDSChipIsReadOnly:
                  return new TEDSChipIsReadOnly.Error(payload);

                case Enum.EZFormatNotSelected:
                  return new EZFormatNotSelected.Error(payload);

                case Enum.TEDSSerialNotMatched:
                  return new TEDSSerialNotMatched.Error(payload);

                case Enum.ErrorWritingToTEDS:
                  return new ErrorWritingToTEDS.Error(payload);

                default:
                  throw new NotImplementedException(string.Format("{0} not handled yet.", Value));
              }
            }
            catch (Data.Payloads.Interfaces.ParsePayloadException e)
            {
              // Parse failures from the error constructors are rethrown as
              // InvalidErrorPayloadException, carrying the version, raw payload and kind. Other
              // exceptions, such as ArgumentNullException for a null payload, pass through.
              throw new InvalidErrorPayloadException(version, payload, this, e);
            }
        }

        public override string ToString()
        {
          return Value.ToString();
        }
        public override bool Equals(object obj)
        {
          if (obj is Kind other)
          {
            return Equals(other);
          }

          return false;
        }

        public bool Equals(Kind other)
        {
          return Value == other.Value;
        }

        public override int GetHashCode()
        {
          // The hash depends only on Value, matching Equals.
          return -1937169414 + Value.GetHashCode();
        }

        public static bool operator == (Kind left, Kind right)
        {
          return left.Equals(right);
        }
        public static bool operator != (Kind left, Kind right)
        {
          return !(left == right);
        }
      }

      /// <summary>
      /// Transitional <see cref="Source"/> for accessing errors specific to the SaveToFlash source.
      /// </summary>
      public class Source : Abstract.Error.Source, IErrorSource
      {
        /// <inheritdoc/>
        public IErrorKind this[Abstract.Error.Code code]
        {
          get
          {
            try
            {
              // Common codes are looked up in the common error table and rebound to this source by
              // WithSource; other codes go through this class's GetKind.
              if (code.IsCommon)
              {
                return Errors.Common.Error.GetKind(code).WithSource(this);
              }
              return GetKind(code);
            }
            catch (KeyNotFoundException)
            {
              // A KeyNotFoundException from either lookup is reported here and then falls through
              // to the InvalidErrorCodeException below. Any other exception propagates unchanged.
              Console.WriteLine(string.Format("Unrecognize error code {0} from {1}.", code, this) +
                                "This EZAnything is probably out-of-date.");
            }

            throw new InvalidErrorCodeException(code, this);
          }
        }
        /// <summary>
        /// The source is identified by the two ASCII bytes 'S' and 'F' passed to CreateCommand.
        /// </summary>
        public Specifier Specifier { get { return Specifier.CreateCommand((byte)'S', (byte)'F'); } }
        public static Source Singleton { get; } = new Source();
        public override string ToString()
        {
          return "a request to save settings to flash memory";
        }
      }
      
      /// <inheritdoc cref="Error"/>
      public abstract class Base<TException, TPayload> : Error, IError
        where TException : Abstract.Error.Exception
        where TPayload : Data.Payloads.Interfaces.IPayload
      {
        /// <summary>
        /// Subclasses implement only these typed members. The explicit IError members forward to
        /// them, so callers using the untyped interface get the same kind, version, payload and
        /// exception.
        /// </summary>
        public abstract Kind Kind { get; }
        IErrorKind IError.Kind { get { return Kind; } }
        public abstract Abstract.Error.Version Version { get; }
        Abstract.Error.Version IError.Version { get { return Version; } }

        public abstract TPayload CreatePayload();
        Data.Payloads.Interfaces.IPayload IError.CreatePayload() { return CreatePayload(); }

        public abstract TException CreateException();
        Abstract.Error.Exception IError.CreateException() { return CreateException(); }
      }
    }
  }
}
