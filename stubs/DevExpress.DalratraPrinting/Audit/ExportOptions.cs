// Stand-in for DevExpress.DalratraPrinting's export options as Audit's MainWindow builds them: an image format, and
// the CSV separator and text mode the grid exports use.
namespace DevExpress.DalratraPrinting
{
    public enum TextExportMode { Value, Text }

    public partial class ImageExportOptions
    {
        public ImageExportOptions() { }
        public ImageExportOptions(System.Drawing.Imaging.ImageFormat format) { Format = format; }
        public System.Drawing.Imaging.ImageFormat Format { get; set; }
    }

    public partial class CsvExportOptions
    {
        public string Separator { get; set; } = ",";
        public TextExportMode TextExportMode { get; set; } = TextExportMode.Text;
    }

    public partial class XlsxExportOptions
    {
        public XlsxExportOptions() { }
        public XlsxExportOptions(TextExportMode textExportMode, bool showGridLines) { TextExportMode = textExportMode; ShowGridLines = showGridLines; }
        public TextExportMode TextExportMode { get; set; } = TextExportMode.Value;
        public bool ShowGridLines { get; set; }
    }
}
