using System;
using CalvoMex.EZAnything.Data.Errors.Interfaces;

namespace CalvoMex.EZAnything.Data.Errors
{
    /// <summary>
    /// A device error that also names its error source; the device is the source when it is one.
    /// </summary>
    public class ErrorEventArgs : CalvoMex.EZAnything.ErrorEventArgs
    {
        public IErrorSource Source { get; }

        public ErrorEventArgs(string errorMessage, string errorTitle, string functionName, Exception exception, IErrorSource source)
            : base(errorMessage, errorTitle, functionName, exception, source as EZSimpleDevice)
        {
            Source = source;
        }
    }
}
