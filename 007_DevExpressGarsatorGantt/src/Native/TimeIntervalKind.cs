/*
 * Flags whether an interval counts nonworking time (1), holidays (2), or both (3 = 1 | 2).
 */
using System;

namespace DevExpress.Garsator.Gantt.Native {
	[Flags]
	enum TimeIntervalKind {
		WithoutHolidaysAndNonworkingTime = 0,
		WithNonWorkingTime = 1,
		WithHolidays = 2,
		WithHolidaysAndNonworkingTime = 3
	}
}
