/*
 * Event data that bundles an error's message, title, function name and exception.
 */
using System;

namespace CalvoMex.Debugging
{
    public class ErrorEventArgs : EventArgs
    {
        public string ErrorMessage;
        public string FunctionName;
        public string ErrorTitle;
        public Exception Exception;
    }
}
