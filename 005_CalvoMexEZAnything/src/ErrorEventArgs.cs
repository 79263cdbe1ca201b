using CalvoMex.EZAnything.Data.Models;
using System;

namespace CalvoMex.EZAnything
{
    /// <summary>
    /// The full constructor records where the error arose and its exception.
    /// </summary>
    public class ErrorEventArgs : EventArgs
    {
        public string ErrorMessage;
        public string FunctionName;
        public string ErrorTitle;
        /// <summary>
        /// Left null by the short constructor, which also leaves FunctionName null.
        /// </summary>
        public Exception? Exception;
        public EZSimpleDevice Device;
        public ErrorEventArgs(string _ErrorMessage, string _ErrorTitle, string _FunctionName, Exception _Exception, EZSimpleDevice _Device = null)
        {
            ErrorMessage = _ErrorMessage;
            ErrorTitle = _ErrorTitle;
            FunctionName = _FunctionName;
            Exception = _Exception;
            Device = _Device;
        }
        /// <summary>
        /// Use when no exception or function name is available.
        /// </summary>
        /// <summary>
        /// For an error whose source is any error source; the device is kept when it is one.
        /// </summary>
        public ErrorEventArgs(string msg, string header, string functionName, Exception exc, Data.Errors.Interfaces.IErrorSource sender)
            : this(msg, header, functionName, exc, sender as EZSimpleDevice)
        {
        }
        public ErrorEventArgs(string _ErrorMessage, string _ErrorTitle, EZSimpleDevice _Device = null)
        {
            ErrorTitle = _ErrorTitle;
            ErrorMessage = _ErrorMessage;
            Device = _Device;
        }

    }
}
