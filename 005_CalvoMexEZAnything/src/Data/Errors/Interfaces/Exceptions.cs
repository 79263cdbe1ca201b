/*
 * Defines the exceptions raised while turning error payloads into errors and while resolving error
 * codes. There are two parallel families, one tied to an IErrorCommonFactory and one to an
 * IErrorFactory, and each family has an unsupported-version case and an invalid-payload case. The
 * factory-level ones have constructors that lift a common-level exception, copying its version and
 * payload and keeping it as the inner exception. Each derived type overrides Message to compose
 * its text from its own properties instead of using the base message.
 */
using System;
using CalvoMex.EZAnything.Data.Errors.Abstract;
using CalvoMex.EZAnything.Data.Payloads.Interfaces;

namespace CalvoMex.EZAnything.Data.Errors.Interfaces
{
    /// <summary>
    /// Base for failures of a common-error factory; every constructor rejects a null factory.
    /// </summary>
    public class ErrorCommonFactoryException : Exception
    {
        public IErrorCommonFactory Factory { get; }

        public ErrorCommonFactoryException(IErrorCommonFactory factory)
        {
            Factory = factory ?? throw new ArgumentNullException(nameof(factory));
        }

        public ErrorCommonFactoryException(string message, IErrorCommonFactory factory) : base(message)
        {
            Factory = factory ?? throw new ArgumentNullException(nameof(factory));
        }

        public ErrorCommonFactoryException(string message, IErrorCommonFactory factory, Exception innerException) :
            base(message, innerException)
        {
            Factory = factory ?? throw new ArgumentNullException(nameof(factory));
        }
    }

    /// <summary>
    /// Raised when a common factory receives a payload whose version it cannot parse; the raw
    /// payload is kept for inspection.
    /// </summary>
    public class UnsupportedCommonVersionException : ErrorCommonFactoryException
    {
        public Error.Version Version { get; }

        public byte[] Payload { get; }

        /// <summary>
        /// The base receives an empty message, so this override is the only text callers see.
        /// </summary>
        public override string Message =>
                $"Could not parse payload of {Factory}, version {Version} isn't supported.";

        public UnsupportedCommonVersionException(Error.Version version, byte[] payload, IErrorCommonFactory factory) :
            base(string.Empty, factory)
        {
            Version = version;
            Payload = payload ?? throw new ArgumentNullException(nameof(payload));
        }
    }

    /// <summary>
    /// Raised when a common factory cannot parse a payload; the parse failure is stored as the
    /// inner exception.
    /// </summary>
    public class InvalidErrorCommonPayloadException : ErrorCommonFactoryException
    {
        public Error.Version Version { get; }

        public byte[] Payload { get; }

        /// <summary>
        /// Reads the inner exception back through a cast, which relies on the constructor having
        /// received a ParsePayloadException.
        /// </summary>
        public ParsePayloadException ParsePayloadException => (ParsePayloadException)InnerException;

        public override string Message
        {
            get
            {
                var innerExMsg = ParsePayloadException.Message;
                return $"Could not parse payload of {Factory}: {innerExMsg}";
            }
        }

        public InvalidErrorCommonPayloadException(Error.Version version, byte[] payload, IErrorCommonFactory factory,
                ParsePayloadException innerException) :
            base(string.Empty, factory, innerException)
        {
            Version = version;
            Payload = payload ?? throw new ArgumentNullException(nameof(payload));
        }
    }

    /// <summary>
    /// Base for failures of a full error factory, mirroring ErrorCommonFactoryException.
    /// </summary>
    public class ErrorFactoryException : Exception
    {
        public IErrorFactory Factory { get; }

        public ErrorFactoryException(IErrorFactory factory)
        {
            Factory = factory ?? throw new ArgumentNullException(nameof(factory));
        }

        public ErrorFactoryException(string message, IErrorFactory factory) : base(message)
        {
            Factory = factory ?? throw new ArgumentNullException(nameof(factory));
        }

        public ErrorFactoryException(string message, IErrorFactory factory, Exception innerException) :
            base(message, innerException)
        {
            Factory = factory ?? throw new ArgumentNullException(nameof(factory));
        }
    }

    public class UnsupportedVersionException : ErrorFactoryException
    {
        public Error.Version Version { get; }

        public byte[] Payload { get; }

        public override string Message =>
            $"Could not parse payload of {Factory}, version {Version} isn't supported.";

        public UnsupportedVersionException(Error.Version version, byte[] payload, IErrorFactory factory) :
            base(string.Empty, factory)
        {
            Version = version;
            Payload = payload ?? throw new ArgumentNullException(nameof(payload));
        }

        /// <summary>
        /// Lifts a common-level version failure to this factory, copying its version and payload so
        /// callers see the same details with the outer factory named in the message.
        /// </summary>
        public UnsupportedVersionException(IErrorFactory factory, UnsupportedCommonVersionException innerException)
            : base(string.Empty, factory, innerException)
        {
            if (innerException == null) throw new ArgumentNullException(nameof(innerException));
            Version = innerException.Version;
            Payload = innerException.Payload;
        }
    }

    public class InvalidErrorPayloadException : ErrorFactoryException
    {
        public Error.Version Version { get; }

        public byte[] Payload { get; }

        public ParsePayloadException ParsePayloadException { get; }

        /// <summary>
        /// Uses the inner exception's message, which is either the parse failure or, with the
        /// lifting constructor, the common-level exception's composed message.
        /// </summary>
        public override string Message =>
            $"Could not parse payload of {Factory}: {InnerException.Message}";

        public InvalidErrorPayloadException(Error.Version version, byte[] payload, IErrorFactory factory,
                ParsePayloadException innerException) :
            base(string.Empty, factory, innerException)
        {
            Version = version;
            Payload = payload ?? throw new ArgumentNullException(nameof(payload));
            ParsePayloadException = innerException ?? throw new ArgumentNullException(nameof(innerException));
        }

        /// <summary>
        /// Takes the parse failure from the common-level exception, so the property holds the
        /// original ParsePayloadException while InnerException holds the common-level wrapper.
        /// </summary>
        public InvalidErrorPayloadException(IErrorFactory factory, InvalidErrorCommonPayloadException innerException)
            : base(string.Empty, factory, innerException)
        {
            if (innerException == null) throw new ArgumentNullException(nameof(innerException));
            Version = innerException.Version;
            Payload = innerException.Payload;
            ParsePayloadException = innerException.ParsePayloadException
                ?? throw new ArgumentNullException(nameof(innerException));
        }
    }

    /// <summary>
    /// Base for failures tied to an error source; both constructors reject a null source.
    /// </summary>
    public class ErrorSourceException : Exception
    {
        public IErrorSource Source { get; }

        public ErrorSourceException(IErrorSource source)
        {
            Source = source ?? throw new ArgumentNullException(nameof(source));
        }

        public ErrorSourceException(string message, IErrorSource source) : base(message)
        {
            Source = source ?? throw new ArgumentNullException(nameof(source));
        }
    }

    /// <summary>
    /// Raised when a source has no error kind for the given code.
    /// </summary>
    public class InvalidErrorCodeException : ErrorSourceException
    {
        public Error.Code Code { get; }

        public override string Message => $"Error code {Code} is not valid for {Source}.";

        public InvalidErrorCodeException(Error.Code code, IErrorSource source) : base(source)
        {
            Code = code;
        }
    }
}
