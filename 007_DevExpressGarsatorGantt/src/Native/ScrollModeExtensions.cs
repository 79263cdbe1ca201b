/*
 * Maps a GanttScrollMode to one of two callbacks: Content picks the second, every other value
 * picks the first.
 */
using System;

namespace DevExpress.Garsator.Gantt.Native {
	internal static class ScrollModeExtensions {
		public static T Match<T>(this GanttScrollMode scrollMode, Func<T> getPageResult, Func<T> getContentResult) {
			switch(scrollMode) {
				default:
					return getPageResult();
				case GanttScrollMode.Content:
					return getContentResult();
			}
		}
	}
}
