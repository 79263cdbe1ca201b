using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using DevExpress.Utils.Drawing;
namespace DevExpress.PeldaTia {
	#region SchedulerControl
	/// <summary>
	/// Printing: the active view is laid out on the page's printable area and painted there, one
	/// page, with the page settings the print options form keeps.
	/// </summary>
	public partial class SchedulerControl {
		PageSettings pageSettings;
		[Browsable(false)]
		public PageSettings PageSettings { get { return pageSettings ?? (pageSettings = new PageSettings()); } }
		/// <summary>A document of the active view as it would print.</summary>
		public PrintDocument CreatePrintDocument() {
			PrintDocument document = new PrintDocument { DocumentName = ActiveView.MenuCaption, DefaultPageSettings = (PageSettings)PageSettings.Clone() };
			document.PrintPage += OnPrintPage;
			return document;
		}
		/// <summary>Prints the active view on the default printer.</summary>
		public void Print() {
			using (PrintDocument document = CreatePrintDocument())
				document.Print();
		}
		public void ShowPrintPreview() {
			using (PrintDocument document = CreatePrintDocument())
			using (PrintPreviewDialog dialog = new PrintPreviewDialog { Document = document })
				dialog.ShowDialog(FindForm());
		}
		/// <summary>Lets the user set paper, orientation and margins for the next prints.</summary>
		public void ShowPrintOptionsForm() {
			using (PageSetupDialog dialog = new PageSetupDialog { PageSettings = PageSettings })
				dialog.ShowDialog(FindForm());
		}
		void OnPrintPage(object sender, PrintPageEventArgs e) {
			Rectangle bounds = e.MarginBounds;
			try {
				ActiveView.ViewInfo.CalcLayout(new Rectangle(Point.Empty, bounds.Size));
				e.Graphics.SetClip(bounds);
				e.Graphics.TranslateTransform(bounds.X, bounds.Y);
				using (GraphicsCache cache = new GraphicsCache(e.Graphics))
					ActiveView.ViewInfo.Paint(cache);
			}
			finally {
				e.Graphics.ResetTransform();
				layoutValid = false;
				Invalidate();
			}
			e.HasMorePages = false;
		}
	}
	#endregion
}
