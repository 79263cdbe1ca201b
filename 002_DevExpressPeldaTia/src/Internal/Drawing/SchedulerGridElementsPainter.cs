/*
 * Scheduler versions of the grid's elements painters for the default, Windows XP, 3D, ultra-flat,
 * Office 2003, mixed XP and web paint styles. Each one overrides only CreateGroupRowPainter, so
 * only the group rows of the scheduler's grid differ from the base painting.
 */
#region Using Directives

using DevExpress.DalratraGrid.Views.Grid.Drawing;
using DevExpress.DalratraGrid.Views.Base;
using DevExpress.DalratraGrid.Drawing;

#endregion

namespace DevExpress.PeldaTia.Internal.Drawing {
	#region SchedulerGridElementsPainter
	public class SchedulerGridElementsPainter : GridElementsPainter {
		public SchedulerGridElementsPainter(BaseView view) : base(view) {
		}
		/// <summary>
		/// Six of these painters return SchedulerGridGroupRowPainter, which draws
		/// SchedulerGridGroupRowInfo rows with the active view's horizontal header painter.
		/// </summary>
		protected override GridGroupRowPainter CreateGroupRowPainter() {
			return new SchedulerGridGroupRowPainter(this);
		}
	}
	#endregion
	#region SchedulerGridWindowsXPElementsPainter
	public class SchedulerGridWindowsXPElementsPainter : GridWindowsXPElementsPainter {
		public SchedulerGridWindowsXPElementsPainter(BaseView view) : base(view) {
		}
		protected override GridGroupRowPainter CreateGroupRowPainter() {
			return new SchedulerGridGroupRowPainter(this);
		}
	}
	#endregion
	#region SchedulerGridStyle3DElementsPainter
	public class SchedulerGridStyle3DElementsPainter : GridStyle3DElementsPainter {
		public SchedulerGridStyle3DElementsPainter(BaseView view) : base(view) {
		}
		protected override GridGroupRowPainter CreateGroupRowPainter() {
			return new SchedulerGridGroupRowPainter(this);
		}
	}
	#endregion
	#region SchedulerGridUltraFlatElementsPainter
	public class SchedulerGridUltraFlatElementsPainter : GridUltraFlatElementsPainter {
		public SchedulerGridUltraFlatElementsPainter(BaseView view) : base(view) {
		}
		protected override GridGroupRowPainter CreateGroupRowPainter() {
			return new SchedulerGridGroupRowPainter(this);
		}
	}
	#endregion
	#region SchedulerGridOffice2003ElementsPainter
	public class SchedulerGridOffice2003ElementsPainter : GridOffice2003ElementsPainter {
		public SchedulerGridOffice2003ElementsPainter(BaseView view) : base(view) {
		}
		/// <summary>
		/// The Office 2003 style gets SchedulerOffice2003GridGroupRowPainter instead; it adds no
		/// drawing of its own, so its group rows keep the Office 2003 grid look.
		/// </summary>
		protected override GridGroupRowPainter CreateGroupRowPainter() {
			return new SchedulerOffice2003GridGroupRowPainter(this);
		}
	}
	#endregion
	#region SchedulerGridMixedXPElementsPainter
	public class SchedulerGridMixedXPElementsPainter : GridMixedXPElementsPainter {
		public SchedulerGridMixedXPElementsPainter(BaseView view) : base(view) {
		}
		protected override GridGroupRowPainter CreateGroupRowPainter() {
			return new SchedulerGridGroupRowPainter(this);
		}
	}
	#endregion
	#region SchedulerGridWebElementsPainter
	public class SchedulerGridWebElementsPainter : GridWebElementsPainter {
		public SchedulerGridWebElementsPainter(BaseView view) : base(view) {
		}
		protected override GridGroupRowPainter CreateGroupRowPainter() {
			return new SchedulerGridGroupRowPainter(this);
		}
	}
	#endregion
}
