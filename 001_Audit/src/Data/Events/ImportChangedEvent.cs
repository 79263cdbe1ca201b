/*
 * Event data that carries one settable string, set through the constructor.
 */
using System;

namespace Audit.Data.Events
{
    public class ImportChangedEvent : EventArgs
    {
        public string EventString { get; set; }

        public ImportChangedEvent(string eventstring)
        {
            EventString = eventstring;
        }
    }
}
