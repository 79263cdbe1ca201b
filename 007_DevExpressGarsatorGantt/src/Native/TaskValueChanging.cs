/*
 * Names a task's start or finish point and declares the task value-changing event handler.
 */
namespace DevExpress.Garsator.Gantt.Native {
	enum TaskPointType {
		Start,
		Finish
	}

	public delegate void TaskValueChangingEventHandler(object sender, TaskValueChangingEventArgs e);
}
