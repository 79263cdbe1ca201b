// Stand-in for DevExpress.Utils' argument guard (outside code, not served): the member part 008
// (ReportDesignExternalTool) uses. Partial, so other parts can add the members they use.
using System;

namespace DevExpress.Utils {
    public static partial class Guard {
        public static T ArgumentMatchType<T>(object value, string name) where T : class {
            return value as T ?? throw new ArgumentException("The argument is expected to be of type '" + typeof(T).Name + "'.", name);
        }
    }
}
