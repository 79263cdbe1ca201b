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
