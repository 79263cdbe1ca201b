/*
 * Event data carrying one settable string, given at construction as SenderString.
 */
using System;

namespace Audit.Data.Events
{
    public class FilteringFinishedEvent : EventArgs
    {
        public string SenderString{ get; set; }

        public FilteringFinishedEvent(string senderstring)
        {
            SenderString = senderstring;
        }
    }
}
