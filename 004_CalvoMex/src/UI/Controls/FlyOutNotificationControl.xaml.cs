/*
 * Shows a license warning flyout when the bound ProductChecker reports a key change. Assigning
 * ProductChecker subscribes the control to that checker's OnKeyChanged event. The handler runs on
 * the UI dispatcher, maps the checker's current status to a message and a yellow or red lock icon,
 * and opens the flyout over the host window. Clicking the flyout blurs that window, shows
 * SoftwareAdminWindow modally, then removes the blur and closes the flyout.
 */
using CalvoMex.DRM;
using static CalvoMex.DRM.EzKey;
using CalvoMex.MVVM;
using CalvoMex.UI.Windows;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;

namespace CalvoMex.UI.Controls {
	/// <summary>
	/// Interaction logic for FlyOutNotificationControl.xaml
	/// </summary>
	public partial class FlyOutNotificationControl : UserControl {

		public ProductChecker ProductChecker {
			get { return (ProductChecker)GetValue(ProductCheckerProperty); }
			set { SetValue(ProductCheckerProperty, value); }
		}
		public static readonly DependencyProperty ProductCheckerProperty =
			DependencyProperty.Register("ProductChecker", typeof(ProductChecker), typeof(FlyOutNotificationControl),
				new FrameworkPropertyMetadata { PropertyChangedCallback = OnProductCheckerChanged, BindsTwoWayByDefault = false, AffectsRender = true });

		private string YellowLockImageSource = "pack://application:,,,/CalvoMex;component/UI/Resources/License Yellow.ico";
		private string RedLockImageSource = "pack://application:,,,/CalvoMex;component/UI/Resources/License Red.ico";
		public FlyOutNotificationControl() {
			InitializeComponent();
		}

		/// <summary>
		/// WPF calls this each time the property gets a different value, and the new checker's key
		/// changes are then routed to ProductCheckerKeyChanged.
		/// </summary>
		private static void OnProductCheckerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			FlyOutNotificationControl me = (FlyOutNotificationControl)d;
			((ProductChecker)e.NewValue).OnKeyChanged += me.ProductCheckerKeyChanged;
		}

		private void ProductCheckerKeyChanged(object sender, LicenseChangedEventArgs e) {
			// The key-change event may arrive on another thread, so the UI work is marshalled
			// synchronously to the dispatcher; exceptions raised inside are swallowed.
			Application.Current.Dispatcher.Invoke(() => {
				try
				{
					// Determine which message/imagesource to display
					EzKeyStatus status = this.ProductChecker.ProductStatus;
					switch (status) {
						case EzKeyStatus.TimeNearExpire:
						case EzKeyStatus.UseNearExpired:
							ShowFlyoutWithText("License is soon to expire, please contact CalvoMex", YellowLockImageSource);
							break;
						case EzKeyStatus.TimeExpired:
						case EzKeyStatus.UseExpired:
							ShowFlyoutWithText("License is expired, please contact CalvoMex", RedLockImageSource);
							break;
						case EzKeyStatus.EmptyKey:
						case EzKeyStatus.KeyMissing:
							ShowFlyoutWithText("Key missing, please insert/update key or contact CalvoMex", RedLockImageSource);
							break;
						// Any other status shows nothing and leaves the flyout as it was.
						default:
							break;
					}
				}
				catch(Exception)
				{}
			});
        }

		private void ShowFlyoutWithText(string text, string imageSource) {
			txtContent.Text = text;
			LockImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(imageSource));
			// Window.GetWindow finds the hosting window; the cast requires it to be a DXWindow.
			var win = (DevExpress.Garsator.Core.DXWindow)Window.GetWindow(this);
			this.flyOut.PlacementTarget = win;
			this.flyOut.IsOpen = true;
		}

		private void flyOut_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e) {
			// Launch the license update dialog.
			var win = (DevExpress.Garsator.Core.DXWindow)Window.GetWindow(this);
			win.Effect = new System.Windows.Media.Effects.BlurEffect();
			SoftwareAdminWindow uw = new SoftwareAdminWindow(null, this.ProductChecker, null);
			// ShowDialog blocks until the dialog closes, so the blur is cleared only afterwards.
			uw.ShowDialog();
			win.Effect = null;
			this.flyOut.IsOpen = false;
		}
	}
}
