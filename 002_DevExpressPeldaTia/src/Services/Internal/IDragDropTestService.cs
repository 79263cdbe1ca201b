/*
 * Scripts an appointment drag: start with an appointment, move to points, then commit.
 */
namespace DevExpress.PeldaTia.Services.Internal {
	using System.Drawing;
	public interface IDragDropTestService {
		void StartDrag(Appointment appointment);
		void DoDrag(Point location);
		void CommitDrag();
	}
}
