/*
 * Hosts a print page with a print settings panel docked on the left and a report preview filling
 * the rest. SetPrintDocument stores a printing document and pushes it into the preview, and
 * becoming visible again pushes it once more. The print and print-options clicks from the settings
 * panel are raised again as this control's own PrintClick and PrintOptionsClick events. On first
 * load, the settings panel starts with the printer from the default page settings.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using DevExpress.DalratraEditors;
using DevExpress.DalratraPrinting;
using DevExpress.PeldaTia.UI;
namespace DevExpress.PeldaTia.Design {
	[ComVisible(false), DXToolboxItem(false)]
	public class AppointmentBackstageControl : DalratraUserControl {
		PrintingSystemBase document;
		AppointmentRibbonForm parent;
		private IContainer components;
		private ReportPrintControl printSettingsControl;
		private ReportPreviewControl reportPreviewControl1;
		public AppointmentBackstageControl() {
			InitializeComponent();
		}
		public PrintingSystemBase Document { get { return document; } }
		public string SelectedPrinterName { get { return this.printSettingsControl.SelectedPrinterName; } }
		#region Events
		public event System.EventHandler PrintClick;
		public event System.EventHandler PrintOptionsClick;
		/// <summary>
		/// Stores the document and refreshes the preview at once, so callers do not need to toggle
		/// visibility to see it.
		/// </summary>
		public void SetPrintDocument(PrintingSystemBase document) {
			this.document = document;
			UpdateReport();
		}
		public void SetParentControl(AppointmentRibbonForm parent) {
			this.parent = parent;
		}
		protected override void OnVisibleChanged(System.EventArgs e) {
			base.OnVisibleChanged(e);
			// Hiding the control also hides the preview; showing the control again shows the
			// preview of the current document.
			if (!Visible) {
				reportPreviewControl1.Visible = false;
				return;
			}
			UpdateReport();
		}
		protected override void OnFirstLoad() {
			// The default printer is set before base.OnFirstLoad runs, so it is in place during
			// the rest of the first-load handling.
			this.printSettingsControl.SelectedPrinterName = DevExpress.DalratraPrinting.PageSettingsHelper.DefaultPageSettings.PrinterSettings.PrinterName;
			base.OnFirstLoad();
		}
		void RaisePrintOptionsClick() {
			if (this.PrintOptionsClick != null)
				this.PrintOptionsClick(this, EventArgs.Empty);
		}
		void RaisePrintClick() {
			if (this.PrintClick != null)
				this.PrintClick(this, EventArgs.Empty);
		}
		/// <summary>
		/// With no document yet, nothing changes, so the preview stays as it was, for example still
		/// hidden after the control was hidden.
		/// </summary>
		void UpdateReport() {
			if (document == null)
				return;
			this.reportPreviewControl1.DocumentSource = document;
			// An empty document (PageCount 0) disables printing, while any page count of 1 or more
			// enables it.
			this.printSettingsControl.PrintEnabled = document.PageCount > 0;
			this.reportPreviewControl1.Visible = true;
		}
		void OnSettingsControlPrintClick(object sender, EventArgs e) {
			RaisePrintClick();
		}
		void OnSettingsControlPrintOptionsClick(object sender, EventArgs e) {
			RaisePrintOptionsClick();
		}
		#endregion
		#region Dispose
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion
		#region Component Designer generated code
		private void InitializeComponent() {
			this.printSettingsControl = new ReportPrintControl();
			this.reportPreviewControl1 = new ReportPreviewControl();
			this.SuspendLayout();
			// 
			// printSettingsControl
			// 
			this.printSettingsControl.Dock = System.Windows.Forms.DockStyle.Left;
			this.printSettingsControl.Location = new System.Drawing.Point(0, 0);
			this.printSettingsControl.Name = "printSettingsControl";
			this.printSettingsControl.SelectedPrinterName = "";
			this.printSettingsControl.Size = new System.Drawing.Size(310, 531);
			this.printSettingsControl.TabIndex = 0;
			this.printSettingsControl.PrintClick += new System.EventHandler(this.OnSettingsControlPrintClick);
			this.printSettingsControl.PrintOptionsClick += new System.EventHandler(this.OnSettingsControlPrintOptionsClick);
			// 
			// reportPreviewControl1
			// 
			this.reportPreviewControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.reportPreviewControl1.Location = new System.Drawing.Point(310, 0);
			this.reportPreviewControl1.Name = "reportPreviewControl1";
			this.reportPreviewControl1.Size = new System.Drawing.Size(420, 531);
			this.reportPreviewControl1.TabIndex = 1;
			// 
			// AppointmentBackstageControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.reportPreviewControl1);
			this.Controls.Add(this.printSettingsControl);
			this.Name = "SchedulerPrint";
			this.Size = new System.Drawing.Size(730, 531);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
