/*
 * CustomDayViewColumnWidthEventArgs hands a handler the list of day view column entries. Each
 * entry's RelativeWidth starts at 1 and is publicly settable, while interval, resource and
 * category are assigned only inside the assembly.
 */
using System;
using System.Collections.Generic;

namespace DevExpress.PeldaTia {
    public class CustomDayViewColumnWidthEventArgs : EventArgs {
        public CustomDayViewColumnWidthEventArgs(IList<DayViewColumnLayoutInfo> dayViewColumnLayoutInfos) {
            DayViewColumnLayoutInfos = dayViewColumnLayoutInfos;
        }

        public IList<DayViewColumnLayoutInfo> DayViewColumnLayoutInfos { get; }
    }

    public class DayViewColumnLayoutInfo {
        public int RelativeWidth { get; set; } = 1;

        public DayViewColumnLayoutInfo() { }
        public TimeInterval Interval { get; internal set; }
        public Resource Resource { get; internal set; }
        public ResourceCategory ResourceCategory { get; internal set; }
    }
}
