/*
 * Extends the time indicator options with a flag for drawing the indicator over appointments. It
 * re-declares Visibility so it can carry a DefaultValue of Always. Assign copies the base options
 * first; when the source is the same type, it also copies both properties inside an update block.
 * ResetCore sets ShowOverAppointment to true, the value its DefaultValue attribute declares, while
 * the field itself starts as false.
 */
using System.ComponentModel;
using DevExpress.Utils;
using DevExpress.Utils.Controls;
using DevExpress.Utils.Serializing;
namespace DevExpress.PeldaTia {
	public class TimeIndicatorDisplayOptions : TimeIndicatorDisplayOptionsBase {
		bool showOverAppointment;
		/// <summary>
		/// The override only forwards to the base, so that the designer attributes can be attached.
		/// </summary>
		[DefaultValue(TimeIndicatorVisibility.Always)]
		[Description("Specifies conditions under which the Time Indicator element is displayed. See this property for more information: TimeIndicatorDisplayOptionsBase.Visibility.")]
		public override TimeIndicatorVisibility Visibility {
			get {
				return base.Visibility;
			}
			set { base.Visibility = value; }
		}
		[DefaultValue(true)]
		[DalratraSerializableProperty]
		[Description("Gets or sets whether the Time Indicator is displayed over appointments in the view.")]
		public bool ShowOverAppointment {
			get { return showOverAppointment; }
			set {
				// An equal value returns before the old value is captured, so no event is raised.
				if (showOverAppointment == value)
					return;
				bool oldValue = showOverAppointment;
				this.showOverAppointment = value;
				OnChanged(new BaseOptionChangedEventArgs("ShowOverAppointment", oldValue, showOverAppointment));
			}
		}
		/// <summary>
		/// This returns Always, which matches the DefaultValue attribute on Visibility.
		/// </summary>
		internal override TimeIndicatorVisibility VisibilityDefaultValue { get { return TimeIndicatorVisibility.Always; } }
		public override void Assign(BaseOptions options) {
			base.Assign(options);
			// For any other options type, `as` yields null, and only the base part is copied.
			TimeIndicatorDisplayOptions t = options as TimeIndicatorDisplayOptions;
			if (t != null) {
				// The finally block makes EndUpdate run even if a setter throws, so the update
				// block opened here is always closed.
				BeginUpdate();
				try {
					this.ShowOverAppointment = t.ShowOverAppointment;
					this.Visibility = t.Visibility;
				}
				finally {
					EndUpdate();
				}
			}
		}
		protected internal override void ResetCore() {
			base.ResetCore();
			this.ShowOverAppointment = true;
		}
	}
}
