// Stand-in for DevExpress.Utils' argument guard (outside code, not served): the member the Gantt control (part 007) uses.
using System;

namespace DevExpress.Utils {
    public static partial class Guard {
        public static void ArgumentNotNull(object value, string name) {
            if(value == null) throw new ArgumentNullException(name);
        }
    }
}
