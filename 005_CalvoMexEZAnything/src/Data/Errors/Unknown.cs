/*
 * Represents a common error whose code is not recognised, keeping its code, version and raw
 * payload so the error can still be reported. Any `Code` becomes an `Unknown.Error.Kind` without
 * validation. The kind's `ParseError`, like the public constructor, stores a private copy of the
 * payload. `Source` wraps a specifier for an unidentified origin, and its indexer maps every code
 * to an unknown kind, so it never fails on an unfamiliar code. `Exception` words its message
 * according to whether that source is internal.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CalvoMex.EZAnything.Data.Errors.Abstract;
using CalvoMex.EZAnything.Data.Errors.Interfaces;
using CalvoMex.EZAnything.Data.Errors.Interfaces.Extensions;
using CalvoMex.EZAnything.Data.Payloads;

namespace CalvoMex.EZAnything.Data.Errors
{
    public abstract class Unknown : Abstract.Error.Common
    {
        private Unknown() { }

        public sealed class Error : Unknown, IErrorCommon
        {
            /// <summary>
            /// Both constructors that reach this private one clone the payload first, so later
            /// changes to the caller's array do not affect the stored bytes.
            /// </summary>
            private readonly Kind _kind;
            private readonly Version _version;
            private readonly byte[] _payload;

            public Abstract.Error.Code Code => _kind.Code;

            public Abstract.Error.Version Version => _version;

            private Error(Kind kind, Version version, byte[] payload)
            {
                _kind    = kind;
                _version = version;
                _payload = payload;
            }

            public Error(Abstract.Error.Code code, Version version, byte[] payload)
                : this(new Kind(code), version, (byte[]) payload.Clone()) { }

            /// <summary>
            /// Accepts every code. Unlike the other `GetKind` methods, it never throws
            /// `KeyNotFoundException`.
            /// </summary>
            public static IErrorKindCommon GetKind(Abstract.Error.Code code) => new Kind(code);

            /// <summary>
            /// Turns each stored byte into its own element; for example, bytes `{0x01, 0x02}`
            /// produce a two-element sequence payload.
            /// </summary>
            public SequencePayload<BytePayload> CreatePayload()
                => _payload.Select(BytePayload.FromByte).ToSequencePayload();

            public Exception CreateException(IError error) => new(this, error);

            public override string ToString() => $"an unknown error ({_kind.Code})";

            IErrorKindCommon IErrorCommon.Kind => _kind;

            Payloads.Interfaces.IPayload IErrorCommon.CreatePayload() => CreatePayload();

            Abstract.Error.Exception IErrorCommon.CreateException(IError error) => CreateException(error);

            /// <summary>
            /// A class rather than a struct, so equality is defined explicitly: two kinds are equal
            /// when their `Code` values are equal, and `==` treats two nulls as equal.
            /// </summary>
            public class Kind : IErrorKindCommon, IErrorCommonFactory, IEquatable<Kind>
            {
                public Abstract.Error.Code Code { get; }

                public Kind(Abstract.Error.Code code)
                {
                    Code = code;
                }

                public Error ParseError(Version version, byte[] payload) => new Error(this, version, (byte[]) payload.Clone());

                public override string ToString() => $"Unknown: {Code}";

                IErrorCommon IErrorCommonFactory.ParseError(Version version, byte[] payload) => ParseError(version, payload);
                public override bool Equals(object obj) => Equals(obj as Kind);
                public bool Equals(Kind other) => other != null && Code.Equals(other.Code);
                public override int GetHashCode() => -434485196 + Code.GetHashCode();
                public static bool operator ==(Kind left, Kind right) => EqualityComparer<Kind>.Default.Equals(left, right);
                public static bool operator !=(Kind left, Kind right) => !(left == right);
            }

            public class Source : Abstract.Error.Source, IErrorSource
            {
                public Abstract.Error.Source.Specifier Specifier { get; }

                public Source(Abstract.Error.Source.Specifier specifier)
                {
                    Specifier = specifier;
                }

                /// <summary>
                /// Binds the unknown kind to this source instance, so the reported source keeps the
                /// specifier it was built with.
                /// </summary>
                public IErrorKind this[Abstract.Error.Code code] => GetKind(code).WithSource(this);

                public override string ToString() => $"an unknown error source ({Specifier})";
            }
        }

        public class Exception : Abstract.Error.Common.Exception<Unknown.Error>
        {
            public override string Message
            {
                get
                {
                    // Internal sources omit the source from the message; any other source is named
                    // by its `ToString` text.
                    if (Source.Specifier.IsInternal) return "Some unknown error occurred on the device.";

                    return $"Some unknown error occurred on the device regarding {Source}.";
                }
            }

            public Exception(Unknown.Error unknown, IError error) : base(unknown, error) { }
        }
    }
}
