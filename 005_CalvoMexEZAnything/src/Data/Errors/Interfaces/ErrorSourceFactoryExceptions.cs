/*
 * Exception types raised by error source factories. Each one carries the factory that failed, and
 * the specifier variant builds its message from the rejected specifier and that factory.
 */
namespace CalvoMex.EZAnything.Data.Errors.Interfaces
{
    using Abstract;
    using System;

    public class ErrorSourceFactoryException : Exception
    {
        public IErrorSourceFactory Factory { get; }
        public ErrorSourceFactoryException(IErrorSourceFactory factory)
        {
            // A null factory throws ArgumentNullException, so Factory is never null once the
            // exception is constructed.
            Factory = factory ?? throw new ArgumentNullException(nameof(factory));
        }
        public ErrorSourceFactoryException(string message, IErrorSourceFactory factory) : base(message)
        {
            Factory = factory ?? throw new ArgumentNullException(nameof(factory));
        }
    }

    public class InvalidErrorSourceSpecifierException : ErrorSourceFactoryException
    {
        public Error.Source.Specifier Specifier { get; }
        /// <summary>
        /// Computed on each read from the string forms of Specifier and Factory, because the base
        /// constructor used here passes no message.
        /// </summary>
        public override string Message => String.Format("Error source specifier {0} is not valid for {1}.",
                                                        Specifier, Factory);
        public InvalidErrorSourceSpecifierException(Error.Source.Specifier specifier, IErrorSourceFactory factory)
            : base(factory)
        {
            Specifier = specifier;
        }
    }
}
