// Stand-in for DevExpress.Mvvm (outside assembly, not served): the types the Gantt control (part 007) derives from or names;
// their members, in the partial halves beside this file, are plain: they keep state and do no grid work.
using System;
using System.Collections.Generic;

namespace DevExpress.Mvvm.Native {
    public partial class PropertyChangedWeakEventHandler<TOwner> { }
}
