/*
 * Plain data carrier for an alert: a caption, a title and an exception.
 */
using System;

namespace CalvoMex.EZAnything
{
    public class AlertInfo
    {
        public string Caption;
        public Exception Exception;
        public string Title;
    }
}
