// Stands in for DevExpress.Utils (outside assembly): the flyout panel the scheduler shows an appointment's
// details in, its beak-panel options and popup controller, the binding and appearance helpers the flyout uses.
// The panel is shown in a borderless owned window beside the target rectangle (right of it when the beak is on
// the left, left of it otherwise); a controller that asks to close on mouse moves is polled on a timer.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils.Win;
namespace DevExpress.Utils.Win {
	public enum BeakPanelBeakLocation { Default, Left, Top, Right, Bottom }
	public enum PopupToolWindowAnimation { Slide, Fade }
}
namespace DevExpress.Utils {
	[AttributeUsage(AttributeTargets.All)]
	public class DXBrowsableAttribute : Attribute {
		public DXBrowsableAttribute(bool browsable) { Browsable = browsable; }
		public bool Browsable { get; private set; }
	}
	public class FlyoutPanelBeakPanelOptions {
		public BeakPanelBeakLocation BeakLocation { get; set; }
		public PopupToolWindowAnimation AnimationType { get; set; }
		public bool CloseOnOuterClick { get; set; } = true;
	}
	public class FlyoutPanelPopupControllerContext {
		public FlyoutPanelPopupControllerContext(FlyoutPanel panel) { Panel = panel; }
		public FlyoutPanel Panel { get; private set; }
	}
	public interface IFlyoutPanelPopupController {
		/// <summary>Whether the flyout, shown at bounds, closes now that the mouse is at pt (screen coordinates).</summary>
		bool AllowCloseOnMouseMove(Rectangle bounds, Point pt);
	}
	public interface IFlyoutPanelPopupControllerEx : IFlyoutPanelPopupController {
		void SetContext(FlyoutPanelPopupControllerContext context);
	}
	public class FlyoutPanel : Panel {
		Form beakForm;
		Timer mouseTimer;
		IFlyoutPanelPopupController controller;
		public FlyoutPanel() {
			Visible = false;
			LookAndFeel = new UserLookAndFeel(this);
		}
		public FlyoutPanelBeakPanelOptions OptionsBeakPanel { get; } = new FlyoutPanelBeakPanelOptions();
		public UserLookAndFeel LookAndFeel { get; private set; }
		public Control OwnerControl { get; set; }
		/// <summary>The window the panel is shown in while it shows; null otherwise.</summary>
		public Form BeakForm { get { return beakForm; } }
		/// <summary>Shows the panel beside targetBounds (screen coordinates), owned by owner's form.</summary>
		public void ShowBeakForm(Rectangle targetBounds, Point mousePosition, bool immediate, Control owner, Point offset, IFlyoutPanelPopupController controller) {
			HideBeakForm(true);
			this.controller = controller;
			beakForm = new Form { FormBorderStyle = FormBorderStyle.None, ShowInTaskbar = false, StartPosition = FormStartPosition.Manual, RightToLeft = RightToLeft };
			beakForm.ClientSize = Size;
			Location = Point.Empty;
			Visible = true;
			beakForm.Controls.Add(this);
			int x = OptionsBeakPanel.BeakLocation == BeakPanelBeakLocation.Right ? targetBounds.Left - Width : targetBounds.Right;
			beakForm.Location = new Point(x + offset.X, targetBounds.Top + offset.Y);
			Form ownerForm = owner != null ? owner.FindForm() : null;
			if (ownerForm != null)
				beakForm.Show(ownerForm);
			else
				beakForm.Show();
			IFlyoutPanelPopupControllerEx controllerEx = controller as IFlyoutPanelPopupControllerEx;
			if (controllerEx != null)
				controllerEx.SetContext(new FlyoutPanelPopupControllerContext(this));
			if (controller != null) {
				mouseTimer = new Timer { Interval = 100 };
				mouseTimer.Tick += OnMouseTimerTick;
				mouseTimer.Start();
			}
		}
		public void HideBeakForm(bool immediate) {
			if (mouseTimer != null) {
				mouseTimer.Dispose();
				mouseTimer = null;
			}
			controller = null;
			if (beakForm == null)
				return;
			Form form = beakForm;
			beakForm = null;
			form.Controls.Remove(this);
			Visible = false;
			form.Close();
			form.Dispose();
		}
		void OnMouseTimerTick(object sender, EventArgs e) {
			if (beakForm != null && controller != null && controller.AllowCloseOnMouseMove(beakForm.Bounds, Control.MousePosition))
				HideBeakForm(false);
		}
		protected override void OnSizeChanged(EventArgs e) {
			base.OnSizeChanged(e);
			if (beakForm != null)
				beakForm.ClientSize = Size;
		}
		protected override void Dispose(bool disposing) {
			if (disposing)
				HideBeakForm(true);
			base.Dispose(disposing);
		}
	}
}
namespace DevExpress.Utils.Extensions {
	public static class ControlBindingExtensions {
		/// <summary>
		/// Sets the control's property to the data member of the data source now, and again each time the
		/// source reports the member changed (PropertyChanged, or a MemberChanged event).
		/// </summary>
		public static void BindProperty(this Control control, string propertyName, string dataMember, object dataSource) {
			System.Reflection.PropertyInfo target = control.GetType().GetProperty(propertyName);
			System.Reflection.PropertyInfo source = dataSource.GetType().GetProperty(dataMember);
			Action push = () => target.SetValue(control, source.GetValue(dataSource, null), null);
			push();
			System.ComponentModel.INotifyPropertyChanged notify = dataSource as System.ComponentModel.INotifyPropertyChanged;
			if (notify != null)
				notify.PropertyChanged += (sender, e) => {
					if (String.IsNullOrEmpty(e.PropertyName) || e.PropertyName == dataMember)
						push();
				};
			System.Reflection.EventInfo changed = dataSource.GetType().GetEvent(dataMember + "Changed");
			if (changed != null && changed.EventHandlerType == typeof(EventHandler))
				changed.AddEventHandler(dataSource, (EventHandler)((sender, e) => push()));
		}
	}
}
namespace DevExpress.Utils.Drawing.Helpers {
	public static partial class AppearanceHelper {
		/// <summary>The target takes the first set value of each setting among the sources, then the default's.</summary>
		public static void Combine(AppearanceObject target, AppearanceObject[] sources, AppearanceDefault defaults) {
			target.Assign(AppearanceObject.Combine(sources, defaults));
		}
	}
}
namespace DevExpress.Skins {
	public static class SkinElementApplyExtensions {
		/// <summary>The element's colours (where it sets them) into the default appearance; a missing element leaves it.</summary>
		public static void Apply(this SkinElement element, DevExpress.Utils.AppearanceDefault appearance, ISkinProvider provider) {
			if (element == null || element.Color == null)
				return;
			if (!element.Color.ForeColor.IsEmpty) appearance.ForeColor = element.Color.ForeColor;
			if (!element.Color.BackColor.IsEmpty) appearance.BackColor = element.Color.BackColor;
		}
	}
}
namespace DevExpress.LookAndFeel {
	public static class LookAndFeelHelper {
		/// <summary>Fills the colours the appearance leaves empty with the control's own.</summary>
		public static void CheckColors(UserLookAndFeel lookAndFeel, DevExpress.Utils.AppearanceDefault appearance, Control control) {
			if (appearance.ForeColor.IsEmpty) appearance.ForeColor = control.ForeColor;
			if (appearance.BackColor.IsEmpty) appearance.BackColor = control.BackColor;
		}
	}
}
namespace DevExpress.Utils {
	public static class AppearanceTextSizeExtensions {
		/// <summary>The size of one line of text in the appearance's font.</summary>
		public static Size CalcDefaultTextSize(this AppearanceObject appearance, DevExpress.Utils.Drawing.GraphicsCache cache) {
			return appearance.CalcTextSize(cache, "Wg", 0).ToSize();
		}
	}
}
namespace DevExpress.Utils.Drawing {
	/// <summary>Fonts made once and shared: the font of a family and size in another style.</summary>
	public class ResourceCache {
		public static readonly ResourceCache DefaultCache = new ResourceCache();
		readonly System.Collections.Generic.Dictionary<Tuple<string, float, FontStyle>, Font> fonts = new System.Collections.Generic.Dictionary<Tuple<string, float, FontStyle>, Font>();
		public Font GetFont(Font font, FontStyle style) {
			Tuple<string, float, FontStyle> key = Tuple.Create(font.FontFamily.Name, font.Size, style);
			lock (fonts) {
				Font result;
				if (!fonts.TryGetValue(key, out result)) {
					result = new Font(font, style);
					fonts.Add(key, result);
				}
				return result;
			}
		}
	}
}
namespace DevExpress.Utils.Extensions {
	public static class RectangleInflateExtensions {
		public static Rectangle WithInflate(this Rectangle bounds, int width, int height) {
			bounds.Inflate(width, height);
			return bounds;
		}
	}
}
