/*
 * Non-throwing access to IErrorSourceFactory.GetErrorSource. TryGetErrorSource calls the factory,
 * writes any ErrorSourceFactoryException, including InvalidErrorSourceSpecifierException, to the
 * console and returns false. The GetErrorSourceOrDefault overloads turn that result into a source
 * or a fallback chosen by the caller.
 */
namespace CalvoMex.EZAnything.Data.Errors.Interfaces.Extensions
{
    using Abstract;
    using System;

    public static class ErrorSourceFactoryExtensions
    {
        public static bool TryGetErrorSource(this IErrorSourceFactory factory, Error.Source.Specifier specifier,
                                             out IErrorSource source)
        {
            // A null factory is a caller error and throws rather than returning false.
            if (factory == null)
                throw new ArgumentNullException(nameof(factory));
            try
            {
                source = factory.GetErrorSource(specifier);
            }
            catch (Interfaces.ErrorSourceFactoryException exception)
            {
                // Logging goes to standard output; the exception is swallowed and not rethrown.
                Console.WriteLine(String.Format("Error: Couldn't get error source of {0} from {1}: {2}",
                                                specifier, factory, exception.Message));
                source = default;
            }
            // Success means a non-null source; a factory that returns null without throwing is
            // treated as a failure.
            return source != default;
        }

        public static IErrorSource GetErrorSourceOrDefault(this IErrorSourceFactory factory,
                                                           Error.Source.Specifier specifier,
                                                           IErrorSource @default = default)
        {
            // With no default given, a failed lookup returns null.
            return TryGetErrorSource(factory, specifier, out var source) ? source : @default;
        }

        public static IErrorSource GetErrorSourceOrDefault(this IErrorSourceFactory factory,
                                                           Error.Source.Specifier specifier,
                                                           Func<IErrorSource> lazyDefault)
        {
            // Checked up front, so a null delegate throws even if the lookup would have succeeded.
            if (lazyDefault == null)
                throw new ArgumentNullException(nameof(lazyDefault));
            return TryGetErrorSource(factory, specifier, out var source) ? source : lazyDefault();
        }

        public static IErrorSource GetErrorSourceOrDefault(this IErrorSourceFactory factory,
                                                           Error.Source.Specifier specifier,
                                                           Func<IErrorSourceFactory, Error.Source.Specifier,
                                                                IErrorSource> lazyDefault)
        {
            if (lazyDefault == null)
                throw new ArgumentNullException(nameof(lazyDefault));
            // The fallback receives the original factory and specifier and runs only after a
            // failed lookup.
            return TryGetErrorSource(factory, specifier, out var source) ? source :
                        lazyDefault(factory, specifier);
        }
    }
}
