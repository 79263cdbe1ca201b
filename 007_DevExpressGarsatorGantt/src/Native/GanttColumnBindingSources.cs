/*
 * Lists the task column binding sources and maps each one to the GanttView.TaskMappingsChange
 * value of the same name.
 */
namespace DevExpress.Garsator.Gantt.Native {
	internal static class GanttColumnBindingSources {
		/// <summary>
		/// The nine bindable task columns. Keep this list in step with the switch in
		/// ToMappingsChange.
		/// </summary>
		public static readonly GanttColumnBindingSource[] All = new GanttColumnBindingSource[] {
			GanttColumnBindingSource.StartDate,
			GanttColumnBindingSource.FinishDate,
			GanttColumnBindingSource.Duration,
			GanttColumnBindingSource.Progress,
			GanttColumnBindingSource.Name,
			GanttColumnBindingSource.BaselineStartDate,
			GanttColumnBindingSource.BaselineFinishDate,
			GanttColumnBindingSource.BaselineDuration,
			GanttColumnBindingSource.ResourceLinks
		};
	}
	internal static class GanttColumnBindingSourceExtensions {
		/// <summary>
		/// One case per binding source. Any other value, such as an integer cast to the enum,
		/// throws InvalidOperationException.
		/// </summary>
		public static GanttView.TaskMappingsChange ToMappingsChange(this GanttColumnBindingSource mapping) {
			switch(mapping) {
				case GanttColumnBindingSource.StartDate: return GanttView.TaskMappingsChange.StartDate;
				case GanttColumnBindingSource.FinishDate: return GanttView.TaskMappingsChange.FinishDate;
				case GanttColumnBindingSource.Duration: return GanttView.TaskMappingsChange.Duration;
				case GanttColumnBindingSource.Progress: return GanttView.TaskMappingsChange.Progress;
				case GanttColumnBindingSource.Name: return GanttView.TaskMappingsChange.Name;
				case GanttColumnBindingSource.BaselineStartDate: return GanttView.TaskMappingsChange.BaselineStartDate;
				case GanttColumnBindingSource.BaselineFinishDate: return GanttView.TaskMappingsChange.BaselineFinishDate;
				case GanttColumnBindingSource.BaselineDuration: return GanttView.TaskMappingsChange.BaselineDuration;
				case GanttColumnBindingSource.ResourceLinks: return GanttView.TaskMappingsChange.ResourceLinks;
				default: throw new System.InvalidOperationException();
			}
		}
	}
}
