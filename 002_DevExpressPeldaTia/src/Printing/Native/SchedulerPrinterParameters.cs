/*
 * Groups a printing system, a link and a scaled graphics info for scheduler printing. While alive,
 * it watches the printing system so that page setting or margin changes copy the margins to the
 * link and rebuild the document. Dispose stops watching and releases the graphics.
 */
namespace DevExpress.PeldaTia.Printing.Native {
	using System;
	using DevExpress.Utils;
	using DevExpress.DalratraPrinting;
	using DevExpress.Utils.Drawing;

	public class SchedulerPrinterParameters : IDisposable {
		IPrintingSystem ps;
		ILink link;
		GraphicsInfo gInfo;
		public SchedulerPrinterParameters(IPrintingSystem ps, ILink link) {
			this.ps = ps;
			this.link = link;
			this.gInfo = new GraphicsInfo();
			// Adds graphics with no Graphics object, only a scale helper built from the current
			// scale factor.
			this.gInfo.AddGraphics(null, DevExpress.Utils.DPI.ScaleHelper.CreateScaleHelper(ScaleUtils.GetScaleFactor(), null));
			ps.AfterChange += new ChangeEventHandler(OnPrintingSystem_AfterChange);
		}
		public IPrintingSystem PS { get { return ps; } }
		public ILink Link { get { return link; } }
		public GraphicsInfo GInfo { get { return gInfo; } }
		public void Dispose() {
			// A new delegate to the same method and target still removes the earlier subscription.
			ps.AfterChange -= new ChangeEventHandler(OnPrintingSystem_AfterChange);
			if (gInfo != null)
				gInfo.ReleaseGraphics();
			gInfo = null;
		}
		void OnPrintingSystem_AfterChange(object sender, ChangeEventArgs e) {
			if (ps == null || link == null)
				return;
			string eventName = e.EventName;
			// Only these two event names trigger a rebuild, and all other changes are ignored.
			if (eventName == "PageSettingsChanged" || eventName == "AfterMarginsChange") {
				((LinkBase)link).Margins = ((PrintingSystemBase)ps).PageMargins;
				link.CreateDocument();
			}
		}
	}
}
