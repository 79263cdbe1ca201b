// Stand-in for DevExpress.Utils (outside assembly): the scheduler overrides members this assembly
// declares protected internal (the auto-scroller's), which it may only do as a friend assembly.
using System.Runtime.CompilerServices;
[assembly: InternalsVisibleTo("DevExpress.PeldaTia")]
