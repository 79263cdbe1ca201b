/*
 * Helpers that turn path strings into Mapping objects and back, plus an array of the four
 * GanttPLColumnBindingSource values.
 */
namespace DevExpress.Garsator.Gantt.Native {
	using System;
	using System.Windows;
	using DevExpress.Garsator.Grid;
	static class MappingExtensions {
		public static string AsPath(this Mapping mapping) {
			// Returns a path only when no converter is set and the path is neither empty nor ".";
			// otherwise null.
			return mapping.Converter != null || mapping.Path.IsEmptyOrDot() ? null : mapping.Path;
		}
		public static Mapping ToMapping(this string path) {
			return string.IsNullOrEmpty(path) ? null : new Mapping() { Path = path };
		}
		public static Mapping ToFrozenMapping(this string path) {
			if(string.IsNullOrEmpty(path))
				return null;
			var result = new Mapping() { Path = path };
			// Freezing makes the returned mapping unchangeable.
			result.Freeze();
			return result;
		}

		public static bool IsEmptyOrDot(this string path) {
			return string.IsNullOrEmpty(path) || path == ".";
		}
		public static bool IsDot(this string path) {
			return path == ".";
		}
	}
	static class GanttPLColumnBindingSources {
		public static readonly GanttPLColumnBindingSource[] All = new GanttPLColumnBindingSource[] { GanttPLColumnBindingSource.Task, GanttPLColumnBindingSource.PredecessorTask, GanttPLColumnBindingSource.LinkType, GanttPLColumnBindingSource.Lag };
	}
}
