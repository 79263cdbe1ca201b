/*
 * Describes errors reported by the setting-profiles command. It follows the same pattern as the
 * other sources: `Kind` maps special codes to profile error kinds and parses payloads into
 * concrete errors. `Source.Singleton` resolves both common codes and these special codes. A code
 * neither recognises raises `InvalidErrorCodeException`. Concrete errors derive from `Base`, whose
 * explicit interface members forward to typed abstract ones.
 */
using System;
using System.Collections.Generic;

using CalvoMex.EZAnything.Data.Errors.Interfaces;
using CalvoMex.EZAnything.Data.Errors.Interfaces.Extensions;

namespace CalvoMex.EZAnything.Data.Errors
{
    public class SettingProfiles : Abstract.Error
    {
        /// <summary>
        /// The private constructor leaves `Error` and its nested `Base` as the only derivation
        /// path, even though this class is not abstract.
        /// </summary>
        private SettingProfiles() { }

        public abstract class Error : SettingProfiles
        {
            private Error() { }

            public static IErrorKind GetKind(Code code)
                => Kind.TryFrom(code) ?? throw new KeyNotFoundException($"No {nameof(Error)} with code: {code}");

            public readonly struct Kind : IErrorKind, IErrorFactory, IEquatable<Kind>
            {
                /// <summary>
                /// The one kind is 0x00, so special code 0 is the only code this source recognises
                /// beyond the common ones.
                /// </summary>
                public enum Enum : byte {
                    ProfileExcludedSetting = 0x00,
                }

                public static Kind ProfileExcludedSetting => new(Enum.ProfileExcludedSetting);

                public Kind.Enum Value { get; }

                /// <summary>
                /// `ProfileExcludedSetting` becomes `Code.CreateSpecial(0)`.
                /// </summary>
                public Code Code => Code.CreateSpecial((byte) Value);

                /// <summary>
                /// Every profile kind reports the same shared source.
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
                /// Common codes return null here even when their original is 0x00. This keeps the
                /// common `None` or `Ok` code from being mistaken for `ProfileExcludedSetting`.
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
                /// Builds the concrete error from version and payload. Payload parse failures are
                /// rewrapped as `InvalidErrorPayloadException` tagged with this kind; any other
                /// exception escapes unchanged.
                /// </summary>
                IError IErrorFactory.ParseError(Version version, byte[] payload)
                {
                    try
                    {
                        switch (Value)
                        {
                        
                            case Kind.Enum.ProfileExcludedSetting: return new ProfileExcludedSetting.Error(version, payload);
                    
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

            /// <summary>
            /// Inside this class, `Exception` resolves to the nested type inherited from
            /// `Abstract.Error`, which is required for the explicit `CreateException` to return
            /// `Abstract.Error.Exception`.
            /// </summary>
            public abstract class Base<TException, TPayload> : Error, IError
                where TException : Exception
                where TPayload : Payloads.Interfaces.IPayload
            {
                public abstract Kind Kind { get; }

                IErrorKind IError.Kind => Kind;

                public abstract Version Version { get; }

                Version IError.Version => Version;

                public abstract TPayload CreatePayload();

                Payloads.Interfaces.IPayload IError.CreatePayload() => CreatePayload();

                public abstract TException CreateException();

                Abstract.Error.Exception IError.CreateException() => CreateException();
            }

            public class Source : Abstract.Error.Source, IErrorSource
            {
                /// <summary>
                /// Tries the common kinds first for common codes, and otherwise
                /// `SettingProfiles.Error.GetKind`. A `KeyNotFoundException` from either produces a
                /// console notice followed by `InvalidErrorCodeException`.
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
                /// The two constructor arguments identify the command this source belongs to.
                /// </summary>
                public Abstract.Error.Source.Specifier Specifier =>
                    Abstract.Error.Source.Specifier.CreateCommand(83, 80);

                public override string ToString() => "an operation on setting profiles";

                /// <summary>
                /// Shared by every profile `Kind` through its `Source` property.
                /// </summary>
                public static Source Singleton { get; } = new();
            }
        }
    }
}
