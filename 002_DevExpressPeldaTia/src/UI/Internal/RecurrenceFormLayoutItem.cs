/*
 * Holds one control's saved name, position and size in a serializable form; the parameterless
 * constructor lets XML deserialization create instances.
 */
using System;
using System.Drawing;
using DevExpress.Utils;

namespace DevExpress.PeldaTia.UI.Internal {
	[Serializable]
	public class RecurrenceFormLayoutItem {
		public static bool DisableTimeZoneLayout { get; set; }
		public RecurrenceFormLayoutItem() { }
		public RecurrenceFormLayoutItem(string name, Point location, Size size) {
			this.Name = name;
			this.Location = location;
			this.Size = size;
		}
		public string Name { get; set; }
		public Point Location { get; set; }
		public Size Size { get; set; }
	}
}
