/*
 * Describes errors raised by automatic device operations. Kinds live in the special code range,
 * and their single source also resolves common codes. `Kind` converts special codes to firmware
 * kinds and parses payloads into concrete firmware errors. `Source.Singleton` is the source every
 * firmware kind reports. Its indexer first tries the common kinds and then the firmware kinds, and
 * turns a miss into `InvalidErrorCodeException`. Concrete errors derive from `Base`.
 */
using System;
using System.Collections.Generic;

using CalvoMex.EZAnything.Data.Errors.Interfaces;
using CalvoMex.EZAnything.Data.Errors.Interfaces.Extensions;

namespace CalvoMex.EZAnything.Data.Errors
{
    public abstract class Firmware : Abstract.Error
    {
        private Firmware() { }

        public abstract class Error : Firmware
        {
            private Error() { }

            public static IErrorKind GetKind(Code code)
                => Kind.TryFrom(code) ?? throw new KeyNotFoundException($"No {nameof(Error)} with code: {code}");

            public readonly struct Kind : IErrorKind, IErrorFactory, IEquatable<Kind>
            {
                /// <summary>
                /// The only firmware kind is 0x08; any other special code resolves to null.
                /// </summary>
                public enum Enum : byte {
                    BatteryWarning = 0x08,
                }

                public static Kind BatteryWarning => new(Enum.BatteryWarning);

                public Kind.Enum Value { get; }

                /// <summary>
                /// Firmware kinds always produce special codes; for example, `BatteryWarning`
                /// becomes `Code.CreateSpecial(8)`.
                /// </summary>
                public Code Code => Code.CreateSpecial((byte) Value);

                /// <summary>
                /// All firmware kinds share one source instance.
                /// </summary>
                IErrorSource IErrorKind.Source => Source.Singleton;

                private Kind(Kind.Enum value)
                {
                    Value = value;
                }

                public static Kind? TryFrom(Kind.Enum value)
                {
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
                /// Non-special codes are rejected before the enum check, so a common code with
                /// original 0x08 is never read as `BatteryWarning`.
                /// </summary>
                public static Kind? TryFrom(Code code)
                {
                    if (code.IsSpecial)
                    {
                        return TryFrom((Kind.Enum) code.Original);
                    }
                    else
                    {
                        return null;
                    }
                }

                /// <summary>
                /// Dispatches on `Value` to the concrete error's constructor and rewraps any
                /// `ParsePayloadException` as `InvalidErrorPayloadException`, tagged with this
                /// kind.
                /// </summary>
                IError IErrorFactory.ParseError(Version version, byte[] payload)
                {
                    try
                    {
                        switch (Value)
                        {
                        
                            case Kind.Enum.BatteryWarning: return new BatteryWarning.Error(version, payload);
                    
                            default: throw new NotImplementedException($"{Value} not handled yet.");
                        }
                    }
                    catch (Payloads.Interfaces.ParsePayloadException e)
                    {
                        throw new InvalidErrorPayloadException(version, payload, this, e);
                    }
                }

                public override string ToString() => Value.ToString();
                public override bool Equals(object obj) => obj is Kind other && Equals(other);
                public bool Equals(Kind other) => Value == other.Value;
                public override int GetHashCode() => -1937169414 + Value.GetHashCode();
                public static bool operator ==(Kind left, Kind right) => left.Equals(right);
                public static bool operator !=(Kind left, Kind right) => !(left == right);
            }

            public class Source : Abstract.Error.Source, IErrorSource
            {
                /// <summary>
                /// Common codes resolve through `Common.Error.GetKind` and are then bound to this
                /// source by `WithSource`. Any other code goes to `Firmware.Error.GetKind`. Only
                /// `KeyNotFoundException` is caught; it prints a console notice and then raises
                /// `InvalidErrorCodeException`. Any other exception passes through unchanged.
                /// </summary>
                public IErrorKind this[Code code]
                {
                    get
                    {
                        try
                        {
                            if (code.IsCommon) return Errors.Common.Error.GetKind(code).WithSource(this);

                            return GetKind(code);
                        }
                        catch (KeyNotFoundException)
                        {
                            Console.WriteLine($"Unrecognize error code {code} from {this}." +
                                "This EZAnything is probably out-of-date.");
                        }
                        throw new InvalidErrorCodeException(code, this);
                    }
                }

                /// <summary>
                /// Marks this source as internal instead of tying it to a command.
                /// </summary>
                public Abstract.Error.Source.Specifier Specifier => Abstract.Error.Source.Specifier.Internal;

                public override string ToString() => "some automatic device operation";

                /// <summary>
                /// Created once per process and shared by every firmware `Kind`.
                /// </summary>
                public static Source Singleton { get; } = new();
            }

            public abstract class Base<TException, TPayload> : Error, IError
                where TException : Abstract.Error.Exception
                where TPayload : Payloads.Interfaces.IPayload
            {
                public abstract Kind Kind { get; }

                IErrorKind IError.Kind => Kind;

                public abstract Version Version { get; }

                Version IError.Version => Version;

                /// <summary>
                /// Unlike the common base, this `CreateException` takes no argument, because a
                /// firmware error is itself the top-level error.
                /// </summary>
                public abstract TException CreateException();

                Abstract.Error.Exception IError.CreateException() => CreateException();

                public abstract TPayload CreatePayload();

                Payloads.Interfaces.IPayload IError.CreatePayload() => CreatePayload();
            }
        }
    }
}
