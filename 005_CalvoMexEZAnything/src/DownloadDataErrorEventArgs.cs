/*
 * Event data for a failed download: an action string, a message-type string and an optional
 * device. The constructor takes the action first and the message type second.
 */
using CalvoMex.EZAnything.Data.Models;
using System;

namespace CalvoMex.EZAnything
{
    public class DownloadDataErrorEventArgs : EventArgs
    {
        public string MessageType { get; set; }
        public string Action { get; set; }
        public EZSimpleDevice Device;
        public DownloadDataErrorEventArgs(string action, string _MessageType, EZSimpleDevice _Device = null)
        {
            Action = action;
            Device = _Device;
            MessageType = _MessageType;
        }
    }
}
