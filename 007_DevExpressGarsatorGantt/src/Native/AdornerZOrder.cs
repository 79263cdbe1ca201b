/*
 * Puts three adorner layers at the top of the Int32 range, with Near highest and each following
 * layer one lower.
 */
using System;

namespace DevExpress.Garsator.Gantt.Native {
	enum AdornerZOrder {
		Near = Int32.MaxValue,
		Middle = Int32.MaxValue - 1,
		Far = Int32.MaxValue - 2,
	}
}
