/*
 * Non-throwing wrappers around IErrorFactory.ParseError. TryParseError does the parsing and turns
 * an ErrorFactoryException into a console message and a false result. Every ParseErrorOrDefault
 * overload calls it and falls back to a fixed value or a delegate when it fails.
 */
namespace CalvoMex.EZAnything.Data.Errors.Interfaces.Extensions
{
    using Abstract;
    using System;

    public static class ErrorFactoryExtensions
    {
        public static bool TryParseError(this IErrorFactory factory, Error.Version version, Byte[] payload, out IError error)
        {
            if (factory == null)
                throw new ArgumentNullException(nameof(factory));
            // Only ErrorFactoryException is caught; any other exception from ParseError reaches
            // the caller.
            try
            {
                error = factory.ParseError(version, payload);
            }
            catch (Interfaces.ErrorFactoryException exception)
            {
                Console.WriteLine(String.Format("Error: Couldn't parse error payload of {0}: {1}",
                                                factory, exception.Message));
                error = default;
            }
            // A parse that returns null without throwing also yields false.
            return error != default;
        }

        public static IError ParseErrorOrDefault(this IErrorFactory errorFactory, Error.Version version, Byte[] payload,
                                                 IError @default = default)
        {
            return TryParseError(errorFactory, version, payload, out var error) ? error : @default;
        }

        public static IError ParseErrorOrDefault(this IErrorFactory errorFactory, Error.Version version, Byte[] payload,
                                                 Func<IError> lazyDefault)
        {
            // The delegate is checked before parsing, so a null one throws even when parsing would
            // have succeeded.
            if (lazyDefault == null)
                throw new ArgumentNullException(nameof(lazyDefault));
            return TryParseError(errorFactory, version, payload, out var error) ? error : lazyDefault();
        }

        public static IError ParseErrorOrDefault(this IErrorFactory errorFactory, Error.Version version, Byte[] payload,
                                                 Func<IErrorFactory, Error.Version, Byte[], IError> lazyDefault)
        {
            if (lazyDefault == null)
                throw new ArgumentNullException(nameof(lazyDefault));
            // The delegate runs only on failure and receives the same factory, version and
            // payload, so the fallback can retry or inspect them.
            return TryParseError(errorFactory, version, payload, out var error) ? error :
                        lazyDefault(errorFactory, version, payload);
        }
    }
}
