/*
 * Defines the built-in ("common") error kinds that any error source can report, and turns a raw
 * error code plus a versioned payload into a typed common error. A `Code` is resolved to a `Kind`
 * through `TryFrom` or `GetKind`. The `Kind` then acts as a factory whose `ParseError` builds the
 * concrete error object for that kind. Concrete errors derive from `Base`, which adapts their
 * typed `CreateException` and `CreatePayload` results to the untyped `IErrorCommon` members.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;

using CalvoMex.EZAnything.Data.Errors.Abstract;
using CalvoMex.EZAnything.Data.Payloads;
using CalvoMex.EZAnything.Data.Payloads.Interfaces;
using Interfaces = CalvoMex.EZAnything.Data.Errors.Interfaces;

namespace CalvoMex.EZAnything.Data.Errors
{
    public abstract class Common : Abstract.Error.Common
    {
        /// <summary>
        /// Only types nested here can call this private constructor, so `Error`, and through it
        /// `Base`, is the only way to derive from `Common`.
        /// </summary>
        private Common() { }

        public abstract class Error : Common
        {
            private Error() { }

            /// <summary>
            /// Throws `KeyNotFoundException` instead of returning null; the `Source` indexers of
            /// the other error sources catch this exception to report an unrecognised code.
            /// </summary>
            public static Interfaces.IErrorKindCommon GetKind(Code code)
                => Kind.TryFrom(code) ?? throw new KeyNotFoundException($"No {nameof(Error)} with code: {code}");

            public readonly struct Kind : Interfaces.IErrorKindCommon, Interfaces.IErrorCommonFactory, IEquatable<Kind>
            {
                /// <summary>
                /// Backing values fit in one byte; `Code` and `TryFrom(Code)` convert between these
                /// numbers and `Code` instances.
                /// </summary>
                public enum Enum : byte
                {
                    None                    = 0x00,
                    Opaque                  = 0x01,
                    NotSupported            = 0x02,
                    NotEnoughMemory         = 0x03,
                    FailedAllocation        = 0x04,
                }

                /// <summary>
                /// Each accessor builds a new value, which is harmless because equality compares
                /// only `Value`. Because `None` is zero, `default(Kind)` equals `Kind.None`.
                /// </summary>
                public static Kind None => new(Enum.None);

                public static Kind Opaque => new(Enum.Opaque);

                public static Kind NotSupported => new(Enum.NotSupported);

                public static Kind NotEnoughMemory => new(Enum.NotEnoughMemory);

                public static Kind FailedAllocation => new(Enum.FailedAllocation);

                public Kind.Enum Value { get; }

                /// <summary>
                /// `None` and `Opaque` map to dedicated codes, and every other kind becomes a
                /// common code built from its byte. For example, `NotSupported` becomes
                /// `Code.CreateCommon(2)`.
                /// </summary>
                public Code Code
                {
                    get
                    {
                        switch (Value)
                        {
                            case Kind.Enum.None   : return Code.Ok;
                            case Kind.Enum.Opaque : return Code.Opaque;

                            default               : return Code.CreateCommon((byte) Value);
                        }
                    }
                }

                private Kind(Kind.Enum value)
                {
                    Value = value;
                }

                /// <summary>
                /// Does not check `IsCommon`; `code.Original` is cast straight to the enum. For
                /// example, an original of 0x03 yields `NotEnoughMemory`, while 0x09 is not
                /// defined, so the result is null.
                /// </summary>
                public static Kind? TryFrom(Code code) => TryFrom((Kind.Enum) code.Original);

                public static Kind? TryFrom(Kind.Enum value)
                {
                    // `IsDefined` keeps values with no named member, which the cast above can
                    // produce, from becoming a `Kind`.
                    if (System.Enum.IsDefined(typeof(Kind.Enum), value))
                    {
                        return new Kind(value);
                    }
                    else
                    {
                        return null;
                    }
                }

                /// <summary>
                /// `None` and `Opaque` accept only the initial version and reject any other with
                /// `UnsupportedCommonVersionException`. The remaining kinds hand the version to
                /// their error's constructor. Payload parse failures are rewrapped with the
                /// version, payload and this kind, so callers see one error type per kind.
                /// </summary>
                Interfaces.IErrorCommon Interfaces.IErrorCommonFactory.ParseError(Version version, byte[] payload)
                {
                    try
                    {
                        switch (Value)
                        {
                            case Kind.Enum.None:
                                if (!version.IsInitial) throw new Interfaces.UnsupportedCommonVersionException(version, payload, this);

                                return new CommonErrors.Absurd.Error(payload);

                            case Kind.Enum.Opaque:
                                if (!version.IsInitial) throw new Interfaces.UnsupportedCommonVersionException(version, payload, this);

                                return new CommonErrors.Opaque.Error(payload);

                            case Kind.Enum.NotSupported: return new CommonErrors.NotSupported.Error(version, payload);

                            case Kind.Enum.NotEnoughMemory: return new CommonErrors.NotEnoughMemory.Error(version, payload);

                            case Kind.Enum.FailedAllocation: return new CommonErrors.FailedAllocation.Error(version, payload);

                            // No defined enum member reaches this branch today. It fires only for
                            // a member added to the enum without a matching case.
                            default: throw new NotImplementedException($"{Value} not handled yet.");
                        }
                    }
                    catch (Payloads.Interfaces.ParsePayloadException e)
                    {
                        throw new Interfaces.InvalidErrorCommonPayloadException(version, payload, this, e);
                    }
                }

                public override string ToString() => Value.ToString();
                public override bool Equals(object obj) => obj is Kind other && Equals(other);
                /// <summary>
                /// Equality and the hash both depend only on `Value`, which keeps them consistent
                /// for dictionary and set use.
                /// </summary>
                public bool Equals(Kind other) => Value == other.Value;
                public override int GetHashCode() => -1937169414 + Value.GetHashCode();
                public static bool operator ==(Kind left, Kind right) => left.Equals(right);
                public static bool operator !=(Kind left, Kind right) => !(left == right);
            }

            /// <summary>
            /// Concrete common errors extend this base. They supply a typed `Kind`, `Version`,
            /// exception and payload, and the explicit interface members forward to them.
            /// `CreateException` receives the `IError` that carried this common error.
            /// </summary>
            public abstract class Base<TException, TPayload> : Error, Interfaces.IErrorCommon
                where TException : Abstract.Error.Common.Exception
                where TPayload : Payloads.Interfaces.IPayload
            {
                public abstract Kind Kind { get; }

                Interfaces.IErrorKindCommon Interfaces.IErrorCommon.Kind => Kind;

                public abstract Abstract.Error.Version Version { get; }

                Abstract.Error.Version Interfaces.IErrorCommon.Version => Version;

                public abstract TException CreateException(Interfaces.IError error);

                Abstract.Error.Exception Interfaces.IErrorCommon.CreateException(Interfaces.IError error)
                    => CreateException(error);

                public abstract TPayload CreatePayload();

                Payloads.Interfaces.IPayload Interfaces.IErrorCommon.CreatePayload() => CreatePayload();
            }
        }
    }
}
