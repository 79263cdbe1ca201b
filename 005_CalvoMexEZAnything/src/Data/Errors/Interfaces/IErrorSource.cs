/*
 * An error source: its specifier plus a lookup from error code to IErrorKind.
 */
using CalvoMex.EZAnything.Data.Errors.Abstract;

namespace CalvoMex.EZAnything.Data.Errors.Interfaces
{
    public interface IErrorSource
    {
        Error.Source.Specifier Specifier { get; }

        IErrorKind this[Error.Code code] { get; }
    }
}
