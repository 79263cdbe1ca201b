/*
 * Holds the scheduler's appointment drag-and-drop settings: the drag mode and whether dragging
 * past the top or bottom edge scrolls the control. ResetCore puts both back to the values named in
 * their DefaultValue attributes.
 */
using System.Drawing.Design;
using System.ComponentModel;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using DevExpress.Utils;
using DevExpress.Utils.Design;
using DevExpress.Utils.Serializing;
using DevExpress.PeldaTia.Native;
namespace DevExpress.PeldaTia {
	#region AppointmentDragDropOptions
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class AppointmentDragDropOptions : DevExpress.PeldaTia.AppointmentDragDropOptionsBase {
		private DragDropMode dragDropMode;
		[DefaultValue(DragDropMode.Standard), DalratraSerializableProperty, Description("Gets or sets the drag-and-drop mode which is active in the SchedulerControl.")]
		public DragDropMode DragDropMode { get { return dragDropMode; } set { dragDropMode = value; } }
		[DefaultValue(true), DalratraSerializableProperty, Description("Gets or sets whether the control is automatically scrolled when a user drags an appointment beyond the control’s top or bottom bound.")]
		public bool AutoScrollEnabled { get; set; }
		/// <summary>
		/// The base reset runs first, so these two assignments are what this class leaves in place.
		/// </summary>
		protected internal override void ResetCore() {
			base.ResetCore();
			AutoScrollEnabled = true;
			DragDropMode = DragDropMode.Standard;
		}
	}
	#endregion
}
