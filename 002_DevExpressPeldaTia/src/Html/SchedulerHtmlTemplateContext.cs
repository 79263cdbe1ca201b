/*
 * Gives scheduler HTML templates access to the control's scaling, look and feel, skin colors,
 * appointment field values and images.
 */
using System.Drawing;
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.Utils.Colors;
using DevExpress.Utils.DPI;
using DevExpress.Utils.Text;

namespace DevExpress.PeldaTia.Html {
	public class SchedulerHtmlTemplateContext : ILookAndFeelProvider {
		#region Fields

		private object imageLockObject = new object();

		#endregion


		public SchedulerHtmlTemplateContext(SchedulerControl schedulerControl) {
			this.SchedulerControl = schedulerControl;
		}


		public ScaleHelper ScaleHelper {
			get { return SchedulerControl.ScaleHelper; }
		}

		public SchedulerControl SchedulerControl { get; }

		UserLookAndFeel ILookAndFeelProvider.LookAndFeel => SchedulerControl.LookAndFeel;

		/// <summary>
		/// When field is true, a non-null field value wins; otherwise the id is looked up in
		/// HtmlImages under a lock, and null comes back when there is no collection.
		/// </summary>
		public object GetImage(string imageId, Appointment appointment, bool field) {
			if (field) {
				object value = SchedulerControl.GetHtmlFieldValue(imageId, appointment);
				if (value != null) {
					return value;
				}
			}

			if (SchedulerControl.HtmlImages == null) {
				return null;
			}
			lock (imageLockObject) {
				return HtmlImageCollectionHelper.GetImageObject(SchedulerControl.HtmlImages, imageId);
			}
		}

		public Color GetSkinColor(string colorName) {
			// The name gets an @ prefix, e.g. Primary becomes @Primary, and is resolved against
			// the control's look and feel.
			return DXSkinColorHelper.GetDXSkinColor(ColorCreator.Create(string.Format("@{0}", colorName)), SchedulerControl.LookAndFeel);
		}

		public string GetDisplayValue(string fieldName, Appointment appointment) {
			// Non-string field values yield null.
			return SchedulerControl.GetHtmlFieldValue(fieldName, appointment) as string;
		}
    }
}
