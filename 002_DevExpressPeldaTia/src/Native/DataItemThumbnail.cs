/*
 * Pairs a display color with an appointment for one thumbnail. Both are fixed at construction, and
 * the appointment is also exposed through IDataItemThumbnail.
 */
using System.Drawing;
namespace DevExpress.PeldaTia.Native {
	public class DataItemThumbnail : IDataItemThumbnail {
		Color color;
		public DataItemThumbnail(Color color, Appointment data) {
			this.color = color;
			this.Appointment = data;
		}
		public Color Color { get { return color; } }
		public Appointment Appointment { get; private set; }
		Appointment IDataItemThumbnail.Appointment { get { return this.Appointment; } }
	}
}
