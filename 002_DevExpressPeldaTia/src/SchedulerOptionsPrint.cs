/*
 * Holds the scheduler's print settings: the print style kind and the kind of print preview form.
 * Both are plain fields whose initial values match their DefaultValue attributes.
 */
using System.ComponentModel;
using DevExpress.Utils;
using DevExpress.Utils.Controls;
using DevExpress.Utils.Serializing;
using DevExpress.PeldaTia.Printing;
namespace DevExpress.PeldaTia {
	public class SchedulerOptionsPrint : BaseOptions {
		/// <summary>
		/// These initializers equal the DefaultValue attributes below, so an untouched instance
		/// counts as default and is not serialized.
		/// </summary>
		SchedulerPrintStyleKind printStyleKind = SchedulerPrintStyleKind.Default;
		PrintPreviewFormKind printPreviewFormKind = PrintPreviewFormKind.Bars;
		public SchedulerOptionsPrint() {
		}
		#region Properties
		[DefaultValue(SchedulerPrintStyleKind.Default)]
		[Description("Gets or sets the type of the printing style.")]
		public SchedulerPrintStyleKind PrintStyle {
			get {
				return printStyleKind;
			}
			// The value is stored directly, and no change notification is raised.
			set {
				printStyleKind = value;
			}
		}
		[DefaultValue(PrintPreviewFormKind.Bars)]
		[Description("Specifies the user interface of the Print Preview form.")]
		public PrintPreviewFormKind PrintPreviewFormKind {
			get { return printPreviewFormKind; }
			set { printPreviewFormKind = value; }
		}
		#endregion
		#region ToString
		/// <summary>
		/// Returning an empty string means anything that shows this object as text shows nothing.
		/// </summary>
		public override string ToString() {
			return string.Empty;
		}
		#endregion
	}
}
