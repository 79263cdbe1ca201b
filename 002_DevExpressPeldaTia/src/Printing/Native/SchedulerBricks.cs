/*
 * Printing bricks that keep the appointment view info they were made for. The brush and separable
 * bricks may be split across pages only when they have a view info, while the label brick is never
 * split.
 */
namespace DevExpress.PeldaTia.Printing.Native {
	using System.Drawing;
	using DevExpress.DalratraPrinting;
	using DevExpress.DalratraPrinting.NativeBricks;
	using DevExpress.PeldaTia.Drawing;

	public class SchedulerBrushBrick : BrushBrick, ISchedulerBrick {
		AppointmentViewInfo viewInfo;
		public SchedulerBrushBrick(AppointmentViewInfo viewInfo, Brush brush)
			: base(brush) {
			this.viewInfo = viewInfo;
		}
		/// <summary>
		/// A null view info (e.g. a brush not tied to an appointment) keeps the brick whole in both
		/// directions.
		/// </summary>
		public override bool SeparableHorz { get { return this.viewInfo != null; } }
		public override bool SeparableVert { get { return this.viewInfo != null; } }
		public AppointmentViewInfo ViewInfo { get { return this.viewInfo; } }
	}
	public class SchedulerLabelBrick : LabelBrick, ISchedulerBrick {
		AppointmentViewInfo viewInfo;
		public SchedulerLabelBrick(AppointmentViewInfo viewInfo)
			: base() {
			this.viewInfo = viewInfo;
		}
		/// <summary>
		/// A label is always kept whole, whatever its view info.
		/// </summary>
		public override bool SeparableVert { get { return false; } }
		public override bool SeparableHorz { get { return false; } }
		public AppointmentViewInfo ViewInfo { get { return this.viewInfo; } }
	}
	public class SchedulerSeparableBrick : SeparableBrick, ISchedulerBrick {
		AppointmentViewInfo viewInfo;
		public SchedulerSeparableBrick(AppointmentViewInfo viewInfo)
			: base() {
			this.viewInfo = viewInfo;
		}
		public override bool SeparableHorz { get { return this.viewInfo != null; } }
		public override bool SeparableVert { get { return this.viewInfo != null; } }
		public AppointmentViewInfo ViewInfo { get { return this.viewInfo; } }
	}
}
