/*
 * Wraps a common error kind with the source that reported it, so one shared kind definition can
 * act as a source-specific kind and as the factory that parses its payloads. Parsing is delegated
 * to the common kind, and the result is tagged with this wrapper as its kind. Common-level parse
 * exceptions are rethrown as their factory-level counterparts naming this kind. The generic
 * subclass re-exposes both parts under their concrete types by casting.
 */
using System;
using CalvoMex.EZAnything.Data.Errors.Interfaces.Extensions;
using CalvoMex.EZAnything.Data.Errors.Abstract;
using CalvoMex.EZAnything.Data.Errors.Interfaces;

namespace CalvoMex.EZAnything.Data.Errors.Kinds
{
    public class AnyCommonErrorKind : IErrorKind, IErrorFactory
    {
        public IErrorKindCommon Underlying { get; }

        public IErrorSource Source { get; }

        public Error.Code Code => Underlying.Code;

        public AnyCommonErrorKind(IErrorSource source, IErrorKindCommon underlying)
        {
            Source = source ?? throw new ArgumentNullException(nameof(source));
            Underlying = underlying ?? throw new ArgumentNullException(nameof(underlying));
        }

        public IError ParseError(Error.Version version, byte[] payload)
        {
            try
            {
                // Tagging with this wrapper rather than the common kind keeps the source attached
                // to the parsed error.
                return Underlying.ParseError(version, payload).WithKind(this);
            }
            catch (UnsupportedCommonVersionException ucvex)
            {
                // Both catches wrap the common exception so callers handle only factory-level
                // exceptions while version, payload and cause are preserved.
                throw new UnsupportedVersionException(this, ucvex);
            }
            catch (InvalidErrorCommonPayloadException iecpex)
            {
                throw new InvalidErrorPayloadException(this, iecpex);
            }
        }

        /// <summary>
        /// Renders as the common kind followed by " from " and the source.
        /// </summary>
        public override string ToString() => $"{Underlying} from {Source}";
    }

    public sealed class AnyCommonErrorKind<TErrorKindCommon, TErrorSource> : AnyCommonErrorKind
        where TErrorKindCommon : IErrorKindCommon
        where TErrorSource : IErrorSource
    {
        public new TErrorKindCommon Underlying => (TErrorKindCommon)(base.Underlying);

        public new TErrorSource Source => (TErrorSource)(base.Source);

        public AnyCommonErrorKind(TErrorSource source, TErrorKindCommon underlying) : base(source, underlying) { }
    }
}
