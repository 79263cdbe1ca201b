/*
 * Turns an image read from a stream into a printable landscape report. The report has a detail
 * band holding that single picture. All setup happens in the constructor: it creates the three
 * bands, shrinks every margin to 1, and adds a picture box anchored top and bottom.
 */
using System.IO;
using DevExpress.DalratraPrinting;
using DevExpress.DalratraReports.UI;
using System.Drawing;

namespace Audit
{
    internal class GraphReport : DalratraReport
    {
        private readonly DetailBand Detail;
        private readonly PageHeaderBand PageHeader;
        private readonly PageFooterBand PageFooter;
        
        private readonly XRPictureBox Picture;

        public GraphReport(Stream s)
        {            
            Landscape = true;

            Detail = new DetailBand();
            PageHeader = new PageHeaderBand();
            PageFooter = new PageFooterBand();

            Margins.Left = 1;
            Margins.Right = 1;
            Margins.Top = 1;
            Margins.Bottom = 1;
            Bands.AddRange(new Band[] { Detail, PageHeader, PageFooter });

            Picture = new XRPictureBox();
            // The stream is read here, during construction, so it must be open and positioned at
            // the image data when the report is created.
            var image = new Bitmap(Image.FromStream(s, false, false));            
            Picture.Location = new Point(10, 10);
            Picture.Size = new Size(Detail.Width, Detail.Height);
            Picture.Sizing = ImageSizeMode.AutoSize;
            Picture.Image = image;
            Detail.Controls.Add(Picture);
            Picture.AnchorVertical = VerticalAnchorStyles.Both;
        }               
    }
}
