/*
 * Gathers the view options into one object whose Changed event covers both inner option groups and
 * its own flag; SchedulerControl creates it on first read and hooks that event to the inner
 * control.
 */
using System.ComponentModel;
using DevExpress.Utils.Controls;
namespace DevExpress.PeldaTia {
	#region SchedulerOptionsView
	/// <summary>The control's view options: how resource headers and resource categories are shown. A change lays the views out again.</summary>
	public class SchedulerOptionsView : BaseOptions {
		readonly SchedulerResourceHeaderOptions resourceHeaders = new SchedulerResourceHeaderOptions();
		readonly ResourceCategoryOptions resourceCategories = new ResourceCategoryOptions();
		public SchedulerOptionsView() {
			// Forwarding the inner groups' Changed lets listeners subscribe here once rather than
			// to each group; the event args, with the option name and values, pass on unchanged.
			resourceHeaders.Changed += OnInnerOptionsChanged;
			resourceCategories.Changed += OnInnerOptionsChanged;
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public SchedulerResourceHeaderOptions ResourceHeaders { get { return resourceHeaders; } }
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ResourceCategoryOptions ResourceCategories { get { return resourceCategories; } }
		bool colorizeUnlabeledAppointments;
		/// <summary>Whether appointments without a label take their resource's color.</summary>
		[DefaultValue(false), NotifyParentProperty(true)]
		public bool ColorizeUnlabeledAppointments {
			get { return colorizeUnlabeledAppointments; }
			set {
				if (colorizeUnlabeledAppointments == value)
					return;
				colorizeUnlabeledAppointments = value;
				// The old value is the negation of the new one, since a bool that differs can only
				// have been its opposite.
				OnChanged(new BaseOptionChangedEventArgs("ColorizeUnlabeledAppointments", !value, value));
			}
		}
		void OnInnerOptionsChanged(object sender, BaseOptionChangedEventArgs e) {
			OnChanged(e);
		}
	}
	#endregion
	#region SchedulerControl
	public partial class SchedulerControl {
		SchedulerOptionsView optionsView;
		[Category("Options"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public SchedulerOptionsView OptionsView {
			get {
				// Created on first read, so the inner control's handler is subscribed once, when
				// the object is made.
				if (optionsView == null) {
					optionsView = new SchedulerOptionsView();
					optionsView.Changed += InnerControl.OnOptionsViewChanged;
				}
				return optionsView;
			}
		}
	}
	#endregion
}
