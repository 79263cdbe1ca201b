/*
 * Lets a Style supplied through the UserStyle dependency property drive the control's own Style.
 * Each change to UserStyle copies the new value into Style, and setting UserStyle to null clears
 * the local Style value instead.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Mvvm.UI.Native;

namespace DevExpress.Garsator.Gantt {
	public abstract class GanttItemControlBase : Control {
		[DPAccessModifier(NonBrowsable = true)]
		public static readonly DependencyProperty UserStyleProperty;
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public Style UserStyle {
			get {
				return (Style)GetValue(UserStyleProperty);
			}
			set {
				SetValue(UserStyleProperty, value);
			}
		}
		static GanttItemControlBase() {
			DependencyPropertyRegistrator<GanttItemControlBase>.New()
				.Register(d => d.UserStyle, out UserStyleProperty, null, x => x.UpdateStyle());
		}
		void UpdateStyle() {
			if(UserStyle == null) {
				this.ClearValue(StyleProperty);
				return;
			}
			Style = UserStyle;
		}
	}
}
