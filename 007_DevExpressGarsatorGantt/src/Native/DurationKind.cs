/*
 * Mirrors TimeIntervalKind member by member with the same flag values, so a cast between the two
 * enums keeps its meaning.
 */
using System;

namespace DevExpress.Garsator.Gantt.Native {
	[Flags]
	enum DurationKind {
		WithoutHolidaysAndNonworkingTime = TimeIntervalKind.WithoutHolidaysAndNonworkingTime,
		WithNonWorkingTime = TimeIntervalKind.WithNonWorkingTime,
		WithHolidays = TimeIntervalKind.WithHolidays,
		WithHolidaysAndNonworkingTime = TimeIntervalKind.WithHolidaysAndNonworkingTime
	}
}
