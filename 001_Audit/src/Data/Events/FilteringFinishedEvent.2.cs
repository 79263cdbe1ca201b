using System;

namespace Audit.Data.Events
{
    public class FilteringFinishedEvent : EventArgs
    {
        public string SenderString { get; set; }

        public FilteringFinishedEvent(string senderstring)
        {
            SenderString = senderstring;
        }
    }
}
