/*
 * Groups the HTML templates each scheduler view uses for appointments. Every view holder has an
 * Appointment template and the day view adds AllDayAppointment. Each holder subscribes to its
 * templates' PropertyChanged in its constructor and turns any template change into an OnChanged
 * call carrying the template's name. ResetCore restores each template's styles and markup to the
 * built-in defaults, and GetHashCode passes the template hashes to HashCodeHelper.Calculate.
 */
using System.ComponentModel;
using DevExpress.Utils;
using DevExpress.Utils.Html;
using System.Drawing.Design;
using DevExpress.Utils.Serializing;

namespace DevExpress.PeldaTia {

	public class SchedulerHtmlTemplateItem : HtmlTemplate {
		const string DefaultStyles =
@"";
		const string DefaultTemplate =
@"";

		/// <summary>
		/// Writes through the Styles and Template properties, so any PropertyChanged they raise
		/// reaches the owning holder's handler.
		/// </summary>
		protected internal void ResetCore() {
			Styles = DefaultStyles;
			Template = DefaultTemplate;
		}
	}

	public abstract class ViewBaseHtmlTemplates : SchedulerNotificationOptions {
		[Category(SRCategoryNames.Appearance)]
		[SchedulerLocalizedDescription(ViewBaseTemplatesDescriptionStrings.Appointment)]
		[DalratraSerializableProperty(DalratraSerializationVisibility.Content, DalratraSerializationFlags.DefaultValue)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Editor("DevExpress.DalratraEditors.Design.HtmlContentEditor, DevExpress.DalratraEditors.v22.1.Design, Version=22.1.8.0, Culture=neutral, PublicKeyToken=b88d1754d700e49a", typeof(UITypeEditor))]
		public SchedulerHtmlTemplateItem Appointment { get; } = new SchedulerHtmlTemplateItem();

		public ViewBaseHtmlTemplates() {
			Appointment.PropertyChanged += OnAppointmentChanged;
		}

		#region Object

		public override int GetHashCode() {
			return HashCodeHelper.Calculate(Appointment.GetHashCode());
		}

		#endregion

		protected internal override void ResetCore() {
			Appointment.ResetCore();
		}

		void OnAppointmentChanged(object sender, PropertyChangedEventArgs e) {
			// Old and new values are null; listeners learn only which template changed.
			OnChanged(nameof(Appointment), null, null);
		}

	}

	/// <summary>
	/// This holder and the other view holders below add nothing and use only the inherited
	/// Appointment template.
	/// </summary>
	public class AgendaViewHtmlTemplates : ViewBaseHtmlTemplates {
	}

	public class DayViewHtmlTemplates : ViewBaseHtmlTemplates {
		[SchedulerLocalizedDescription(DayViewTemplatesDescriptionStrings.AllDayAppointment)]
		[Category(SRCategoryNames.Appearance)]
		[DalratraSerializableProperty(DalratraSerializationVisibility.Content, DalratraSerializationFlags.DefaultValue)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Editor("DevExpress.DalratraEditors.Design.HtmlContentEditor, DevExpress.DalratraEditors.v22.1.Design, Version=22.1.8.0, Culture=neutral, PublicKeyToken=b88d1754d700e49a", typeof(UITypeEditor))]
		public SchedulerHtmlTemplateItem AllDayAppointment { get; } = new SchedulerHtmlTemplateItem();

		public DayViewHtmlTemplates() {
			AllDayAppointment.PropertyChanged += OnAllDayAppointmentChanged;
		}

		#region Object

		public override int GetHashCode() {
			// Chains the base hash, which covers Appointment, with the AllDayAppointment hash.
			return HashCodeHelper.Calculate(base.GetHashCode(), AllDayAppointment.GetHashCode());
		}

		#endregion

		protected internal override void ResetCore() {
			// The base reset restores Appointment before AllDayAppointment is restored.
			base.ResetCore();
			AllDayAppointment.ResetCore();
		}

		void OnAllDayAppointmentChanged(object sender, PropertyChangedEventArgs e) {
			OnChanged(nameof(AllDayAppointment), null, null);
		}
	}

	public class GanttViewHtmlTemplates : ViewBaseHtmlTemplates {
	}

	public class MonthViewHtmlTemplates : ViewBaseHtmlTemplates {
	}

	public class TimelineViewHtmlTemplates : ViewBaseHtmlTemplates {
	}

	public class WeekViewHtmlTemplates : ViewBaseHtmlTemplates {
	}
	public class YearViewHtmlTemplates : ViewBaseHtmlTemplates {
	}

}
