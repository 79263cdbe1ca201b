// Stand-in for DevExpress.DalratraReports' report bands, margins, picture box and print tool as Audit's GraphReport
// uses them: a report holds bands, a band holds controls; the print tool builds the report's document. Nothing is
// drawn or shown by the stand-in.
using System.Collections.Generic;
using System.Drawing;

namespace DevExpress.DalratraReports.UI
{
    public class Margins
    {
        public int Left { get; set; } = 100;
        public int Right { get; set; } = 100;
        public int Top { get; set; } = 100;
        public int Bottom { get; set; } = 100;
    }

    public abstract class Band : XRControl
    {
        public List<XRControl> Controls { get; } = new List<XRControl>();
        public int Width { get; set; } = 650;
        public int Height { get; set; } = 100;
    }

    public class DetailBand : Band { }

    public class PageHeaderBand : Band { }

    public class PageFooterBand : Band { }

    public class BandCollection : List<Band> { }

    public enum ImageSizeMode { Normal, StretchImage, AutoSize, ZoomImage, Squeeze, CenterImage }

    public enum VerticalAnchorStyles { None, Top, Bottom, Both }

    public class XRPictureBox : XRControl
    {
        public Point Location { get; set; }
        public Size Size { get; set; }
        public ImageSizeMode Sizing { get; set; }
        public VerticalAnchorStyles AnchorVertical { get; set; }
        public Image Image { get; set; }
    }

    public partial class DalratraReport
    {
        public Margins Margins { get; } = new Margins();
        public BandCollection Bands { get; } = new BandCollection();

        public void CreateDocument(bool buildPagesInBackground) => CreateDocument();
    }

    /// <summary>Prints or previews a report: the stand-in builds the report's document and shows no window.</summary>
    public class ReportPrintTool
    {
        public ReportPrintTool(DalratraReport report, bool createDocumentOnShow = true) { Report = report; CreateDocumentOnShow = createDocumentOnShow; }
        public DalratraReport Report { get; }
        public bool CreateDocumentOnShow { get; }

        public void ShowPreviewDialog() { if (CreateDocumentOnShow) Report.CreateDocument(); }
    }
}
