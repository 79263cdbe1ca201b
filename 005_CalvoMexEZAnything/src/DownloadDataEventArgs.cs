/*
 * Event data for downloaded curve data, with its time, an action string and an optional device.
 */
using CalvoMex.EZAnything.Data.Models;
using System;
using System.Collections.ObjectModel;

namespace CalvoMex.EZAnything
{
    public class DownloadDataEventArgs : EventArgs
    {
        public string Action { get; set; }
        public DateTime Time;
        public EZSimpleDevice Device;
        public ObservableCollection<CurveData> Data = new ObservableCollection<CurveData>();
        public DownloadDataEventArgs(ObservableCollection<CurveData> data, DateTime time, string action, EZSimpleDevice _Device = null)
        {
            // This replaces the collection created by the field initializer, so Data refers to the
            // caller's own collection, or is null if null was passed.
            Data = data;
            Time = time;
            Action = action;
            Device = _Device;
        }
    }
}
