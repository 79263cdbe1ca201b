/*
 * An error kind names its source and code, and can parse payloads into IError.
 */
using CalvoMex.EZAnything.Data.Errors.Abstract;

namespace CalvoMex.EZAnything.Data.Errors.Interfaces
{
    public interface IErrorKind: IErrorFactory
    {
        IErrorSource Source { get; }

        Error.Code Code { get; }
    }
}
