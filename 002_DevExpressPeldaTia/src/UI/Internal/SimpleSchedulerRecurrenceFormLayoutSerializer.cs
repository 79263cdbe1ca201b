/*
 * Saves and restores a recurrence form's layout as an XML list of name, location and size entries.
 * Serialize records the form, its direct child controls and the children of the group named
 * grpAptControl, without scaling. Deserialize applies each entry by name and multiplies sizes and
 * positions by the scale factor given at construction. GetDefaultLayout returns the text of an
 * embedded XML resource that can be passed to Deserialize.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.PeldaTia.UI.Internal {
	internal class SimpleSchedulerRecurrenceFormLayoutSerializer {
		public static string GetDefaultLayout() {
			using (var stream = typeof(SimpleSchedulerRecurrenceFormLayoutSerializer).Assembly.GetManifestResourceStream("DevExpress.PeldaTia.Forms.Helpers.AppointmentRecurrenceFormDefaultLayout.xml"))
			using (var stringReader = new StreamReader(stream)) {
				return stringReader.ReadToEnd();
			}
		}
		
		/// <summary>
		/// Width scales X values and widths, and Height scales Y values and heights; a factor of
		/// 1,1 restores the saved layout unchanged.
		/// </summary>
		SizeF scaleFactor;

		public SimpleSchedulerRecurrenceFormLayoutSerializer(LegacyAppointmentRecurrenceForm form, SizeF scaleFactor) {
			Guard.ArgumentNotNull(form, "form");
			this.scaleFactor = scaleFactor;
			this.Form = form;
		}

		public LegacyAppointmentRecurrenceForm Form { get; private set; }

		public void Deserialize(string text) {
			using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(text))) {
				var collection = SafeXml.Deserialize<List<RecurrenceFormLayoutItem>>(stream);
				if (collection == null)
					return;
				foreach (var item in collection) {
					// The form's own entry only resizes it; its saved location is not applied.
					if (Form.Name == item.Name) {
						Form.Size = ScaleSize(item.Size);
					} else {
						// Searches all nested controls. Names with no match are skipped, and only
						// the first match is changed.
						var control = Form.Controls.Find(item.Name, true).FirstOrDefault();
						if (control != null) {
							control.Location = ScaleLocation(item.Location);
							control.Size = ScaleSize(item.Size);
						}
					}
				}
			}
		}
		Size ScaleSize(Size size) {
			// The cast truncates. A width of 105 at a factor of 1.5 gives 157.5, which is stored
			// as 157.
			return new Size((int)(size.Width * scaleFactor.Width), (int)(size.Height * scaleFactor.Height));
		}
		Point ScaleLocation(Point location) {
			return new Point((int)(location.X * scaleFactor.Width), (int)(location.Y * scaleFactor.Height));
		}
		public string Serialize() {
			var items = new List<Control>();
			items.Add(Form);
			foreach (Control item in Form.Controls)
				items.Add(item);
			var groupControl = Form.Controls.Find("grpAptControl", false).FirstOrDefault();
			if (groupControl != null) {
				foreach (Control item in groupControl.Controls)
					items.Add(item);
			}
			var collection = items.Select(item => new RecurrenceFormLayoutItem(item.Name, item.Location, item.Size)).ToList();
			using (var stream = new MemoryStream()) {
				SafeXml.Serialize<List<RecurrenceFormLayoutItem>>(stream, collection);
				stream.Flush();
				// Rewinds the stream so the reader starts at the beginning of the XML just
				// written.
				stream.Seek(0, SeekOrigin.Begin);
				using (var stringReader = new StreamReader(stream))
					return stringReader.ReadToEnd();
			}
		}
	}
}
