// Stand-in for DevExpress.DalratraPrinting (outside assembly, not served): the types the Gantt control (part 007) derives from or names;
// their members, in the partial halves beside this file, are plain: they keep state and do no grid work.
using System;
using System.Collections.Generic;

namespace DevExpress.DalratraPrinting {
    public partial class ExportOptionsBase { }
    public enum ExportFormat { Pdf, Html, Mht, Rtf, Docx, Xls, Xlsx, Csv, Text, Image, Xps }
    public partial class PdfExportOptions : ExportOptionsBase { }
    public partial class ImageExportOptions : ExportOptionsBase { }
    public partial class CsvExportOptions : ExportOptionsBase { }
    public partial class XlsExportOptions : ExportOptionsBase { }
    public partial class XlsxExportOptions : ExportOptionsBase { }
    public partial class CsvExportOptionsEx : CsvExportOptions, DevExpress.Export.IDataAwareExportOptions { public DevExpress.Export.ExportType ExportType { get; set; } }
    public partial class XlsExportOptionsEx : XlsExportOptions, DevExpress.Export.IDataAwareExportOptions { public DevExpress.Export.ExportType ExportType { get; set; } }
    public partial class XlsxExportOptionsEx : XlsxExportOptions, DevExpress.Export.IDataAwareExportOptions { public DevExpress.Export.ExportType ExportType { get; set; } }
}
namespace DevExpress.DalratraPrinting.DataNodes {
    public partial interface IDataNode { }
    public partial interface IRootDataNode : IDataNode, IDisposable { }
    public partial interface IVisualDetailNode : IDataNode { }
    public partial interface IVisualGroupNodeFixedFooter : IDataNode { }
    public enum GroupUnion { None, WithFirstDetail }
}
namespace DevExpress.Export {
    public partial interface IDataAwareExportOptions { ExportType ExportType { get; set; } }
    public enum ExportType { Default, DataAware, WYSIWYG }
}
