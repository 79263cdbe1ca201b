/*
 * Non-throwing lookup of an error kind by code on an IErrorSource. TryGetKind reads the source's
 * indexer, logs an ErrorSourceException to the console instead of throwing, and reports success
 * when a non-null kind came back. The GetKindOrDefault overloads build on it with a fixed or
 * delegate-supplied fallback.
 */
namespace CalvoMex.EZAnything.Data.Errors.Interfaces.Extensions
{
    using Abstract;
    using System;

    public static class ErrorSourceExtensions
    {
        public static bool TryGetKind(this IErrorSource errorSource, Error.Code code, out IErrorKind kind)
        {
            // Only a null source throws; a failed lookup does not.
            if (errorSource == default)
                throw new ArgumentNullException(nameof(errorSource));
            try
            {
                kind = errorSource[code];
            }
            catch (Interfaces.ErrorSourceException exception)
            {
                Console.WriteLine(String.Format("Error: Couldn't find error kind of {0} from source {1}: {2}",
                                                code, errorSource, exception.Message));
                kind = default;
            }
            // A kind that is a struct, once boxed as IErrorKind, is never null, so such a result
            // always counts as found.
            return kind != default;
        }

        public static IErrorKind GetKindOrDefault(this IErrorSource errorSource, Error.Code code,
                                                  IErrorKind @default = default)
        {
            return TryGetKind(errorSource, code, out var kind) ? kind : @default;
        }

        public static IErrorKind GetKindOrDefault(this IErrorSource errorSource, Error.Code code,
                                                  Func<IErrorKind> lazyDefault)
        {
            if (lazyDefault == null)
                throw new ArgumentNullException(nameof(lazyDefault));
            return TryGetKind(errorSource, code, out var kind) ? kind : lazyDefault();
        }

        public static IErrorKind GetKindOrDefault(this IErrorSource errorSource, Error.Code code,
                                                  Func<IErrorSource, Error.Code, IErrorKind> lazyDefault)
        {
            if (lazyDefault == null)
                throw new ArgumentNullException(nameof(lazyDefault));
            // The fallback is given the source and code, and is invoked only when the lookup
            // fails.
            return TryGetKind(errorSource, code, out var kind) ? kind : lazyDefault(errorSource, code);
        }
    }
}
