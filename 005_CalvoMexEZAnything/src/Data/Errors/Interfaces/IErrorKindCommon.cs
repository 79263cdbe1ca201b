/*
 * An error kind with a code and no source, which parses payloads into IErrorCommon.
 */
using CalvoMex.EZAnything.Data.Errors.Abstract;
using CalvoMex.EZAnything.Data.Payloads.Interfaces;

namespace CalvoMex.EZAnything.Data.Errors.Interfaces
{
    public interface IErrorKindCommon: IErrorCommonFactory
    {
        Error.Code Code { get; }
    }
}
