/*
 * A minimal error family whose kind, code, source and specifier all report default values. Its
 * kind, acting as an error factory, rejects every parse with UnsupportedVersionException. Base
 * maps the typed members of a concrete error onto the IError interface.
 */
namespace CalvoMex.EZAnything.Data.Errors.Legacy
{
    using Abstract;
    using Interfaces;
    using Payloads.Interfaces;
    using System;

    public abstract partial class ExampleLegacy : Abstract.Error
    {
        /// <summary>
        /// Private, so only types nested inside ExampleLegacy can derive from it.
        /// </summary>
        private ExampleLegacy() { }

        public abstract partial class Error : ExampleLegacy
        {
            protected Error()
            {
            }

            public abstract class Base<TException, TPayload> : Error, Interfaces.IError
                where TException : Abstract.Error.Exception where TPayload : IPayload
            {
                public abstract ExampleLegacy.Error.Kind Kind { get; }
                public abstract Version Version { get; }
                public abstract TException CreateException();
                public abstract TPayload CreatePayload();

                /// <summary>
                /// These explicit implementations forward the IError members to the strongly typed
                /// abstract ones, so subclasses implement only the typed versions.
                /// </summary>
                IErrorKind IError.Kind => Kind;
                Abstract.Error.Exception IError.CreateException() => CreateException();
                IPayload IError.CreatePayload() => CreatePayload();
            }

            public readonly partial struct Kind : IErrorKind, IErrorFactory
            {
                public Enum Value => default(Enum);
                IErrorSource IErrorKind.Source => Source.Singleton;
                public Code Code => default(Code);

                public IError ParseError(Version version, Byte[] payload)
                {
                    // Every version and payload is rejected; the exception carries both, plus this
                    // kind.
                    throw new UnsupportedVersionException(version, payload, this);
                }
            }

            public sealed class Source : Abstract.Error.Source, IErrorSource
            {
                public static Source Singleton { get; } = new Source();

                /// <summary>
                /// Every code maps to the same default Kind, whatever its value.
                /// </summary>
                public IErrorKind this[Code code] => default(ExampleLegacy.Error.Kind);
                public Specifier Specifier => default(Specifier);

                public Source() { }
            }
        }
    }
}
