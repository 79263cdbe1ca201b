/*
 * Represents a time cell tied to an appointment and carrying its own display text.
 */
namespace DevExpress.PeldaTia.Drawing {
	#region
	using System;
	using System.ComponentModel;
	#endregion
	public class ExtendedCell : TimeCell {
		string text;
		public ExtendedCell()
			: this(null, String.Empty, TimeInterval.Empty) {
		}
		public ExtendedCell(Appointment apt, string text, TimeInterval interval) {
			this.Appointment = apt;
			this.text = text;
			Interval = interval;
		}
		[Description("Gets the text displayed in the extended cell.")]
		public string Text { get { return text; } set { text = value; } }
		/// <summary>
		/// Settable only inside the class and assigned only by the constructor; the parameterless
		/// constructor leaves it null.
		/// </summary>
		public Appointment Appointment { get; private set; }
	}
}
