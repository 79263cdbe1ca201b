/*
 * A payload message that also exposes one IError.
 */
using CalvoMex.EZAnything.Data.Payloads.Interfaces;

namespace CalvoMex.EZAnything.Data.Errors.Interfaces
{
    public interface IErrorMessage: IPayloadMessage
    {
        IError Error { get; }
    }
}
