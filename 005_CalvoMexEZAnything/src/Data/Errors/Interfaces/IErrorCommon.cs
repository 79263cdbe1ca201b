/*
 * Counterpart of IError whose kind is an IErrorKindCommon, which has no source. Building its
 * exception takes an IError.
 */
using System;
using CalvoMex.EZAnything.Data.Errors.Abstract;
using CalvoMex.EZAnything.Data.Payloads.Interfaces;

namespace CalvoMex.EZAnything.Data.Errors.Interfaces
{
    public interface IErrorCommon
    {
        new IErrorKindCommon Kind { get; }

        Error.Version Version { get; }

        IPayload CreatePayload();

        Error.Exception CreateException(IError error);
    }
}
