// Stand-in for DevExpress.Garsator.Core (outside assembly, not served): the types the Gantt control (part 007) derives from or names;
// their members, in the partial halves beside this file, are plain: they keep state and do no grid work.
using System;
using System.Collections.Generic;

namespace DevExpress.Garsator.Core {
    public partial class DXBorder : System.Windows.Controls.Border { }
    public partial class DX_WPF_LicenseProvider : System.ComponentModel.LicenseProvider { public override System.ComponentModel.License GetLicense(System.ComponentModel.LicenseContext context, Type type, object instance, bool allowExceptions) { if(allowExceptions) throw new System.ComponentModel.LicenseException(type, instance, "No licence is available for this stand-in."); return null; } }
}
namespace DevExpress.Garsator.Core.Native {
    public partial class ObservablePropertySchemeNode { }
}
namespace DevExpress.Garsator.Editors {
    public partial class BaseEdit : System.Windows.Controls.Control { }
    public partial class PopupBaseEdit : BaseEdit { }
    public partial class OpenPopupEventArgs : System.Windows.RoutedEventArgs { }
    public partial class ClosePopupEventArgs : System.Windows.RoutedEventArgs { }
}
namespace DevExpress.Garsator.Editors.Localization {
    public partial class EditorsLocalizationDescriptor { }
}
namespace DevExpress.Data.Helpers {
    public partial class BindingListAdapterBase : System.ComponentModel.BindingList<object> { public object OriginalDataSource { get; set; } public DevExpress.Garsator.Core.Native.ObservablePropertySchemeNode[] ObservablePropertyScheme { get; set; } }
    public partial class BindingListAdapter : BindingListAdapterBase { }
}
