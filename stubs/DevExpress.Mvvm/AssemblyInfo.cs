// Lets the Gantt control (part 007) override and call the internal members it uses, as the real assembly lets its own controls do.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("DevExpress.Garsator.Gantt")]
[assembly: InternalsVisibleTo("DevExpress.Garsator.Grid")]
