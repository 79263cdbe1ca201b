/*
 * Gives the agenda view a layout context that takes a copy of the whole view interval as its
 * single layout step.
 */
namespace DevExpress.PeldaTia.Internal {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using DevExpress.Utils;
	using DevExpress.PeldaTia.Drawing;
	using DevExpress.PeldaTia.Native;


	public class AgendaViewLayoutContext : IntervalLayoutContextBase {
		public AgendaViewLayoutContext(AgendaView view) : base(view) { }

		protected override TimeInterval CalculateStepInterval(TimeInterval viewInterval) {
			return viewInterval.Clone(false);
		}
	}
}
