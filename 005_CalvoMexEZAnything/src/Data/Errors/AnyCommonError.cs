/*
 * Pairs a common error body with the error kind that classified it, so a shared error payload can
 * be reported as a full error. The version, payload, exception and text all come from the
 * underlying object, while the kind is stored here. The generic subclass only re-exposes both
 * parts under their concrete types by casting the stored values.
 */
using System;
using CalvoMex.EZAnything.Data.Errors.Abstract;
using CalvoMex.EZAnything.Data.Errors.Interfaces;
using CalvoMex.EZAnything.Data.Payloads.Interfaces;

namespace CalvoMex.EZAnything.Data.Errors
{
    public class AnyCommonError : Error, IError
    {
        public IErrorCommon Underlying { get; }

        public IErrorKind Kind { get; }

        public Version Version => Underlying.Version;

        public AnyCommonError(IErrorKind kind, IErrorCommon underlying)
        {
            Kind = kind ?? throw new ArgumentNullException(nameof(kind));
            Underlying = underlying ?? throw new ArgumentNullException(nameof(underlying));
        }

        public IPayload CreatePayload() => Underlying.CreatePayload();

        /// <summary>
        /// Passes this wrapper rather than the bare body, so the exception can be built from an
        /// error that carries its kind.
        /// </summary>
        public Exception CreateException() => Underlying.CreateException(this);

        public override string ToString() => Underlying.ToString();
    }

    public sealed class AnyCommonError<TErrorCommon, TErrorKind> : AnyCommonError
        where TErrorCommon : IErrorCommon
        where TErrorKind : IErrorKind
    {
        public new TErrorCommon Underlying => (TErrorCommon)(base.Underlying);

        public new TErrorKind Kind => (TErrorKind)(base.Kind);

        public AnyCommonError(TErrorKind kind, TErrorCommon underlying) : base(kind, underlying) { }
    }
}
