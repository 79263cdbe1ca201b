using System.ComponentModel;
using DevExpress.Utils.Controls;
namespace DevExpress.PeldaTia {
	#region SelectionBarOptions
	/// <summary>The timeline's selection bar: a row of cells under the time scale headers that shows the selected interval.</summary>
	public class SelectionBarOptions : SchedulerNotificationOptions {
		bool visible = true;
		[DefaultValue(true)]
		public bool Visible {
			get { return visible; }
			set {
				if (visible == value)
					return;
				visible = value;
				OnChanged(new BaseOptionChangedEventArgs("Visible", !value, value));
			}
		}
		protected internal override void ResetCore() {
			Visible = true;
		}
	}
	#endregion
}
