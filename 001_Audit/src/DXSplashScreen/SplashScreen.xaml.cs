/*
 * Builds the splash screen control: it fills the version and build labels from the running
 * assembly's version, and for any software type other than Audit it replaces the splash image with
 * an embedded resource image. That resource image is turned into a WPF bitmap by saving it as PNG
 * into memory and decoding the first frame.
 */
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace Audit.DXSplashScreen
{
    /// <summary>
    /// Interaction logic for SplashScreen.xaml
    /// </summary>
    public partial class SplashScreen : UserControl
    {
        public SplashScreen()
        {
            InitializeComponent();

            versionText.Text = $"Version: {Assembly.GetExecutingAssembly().GetName().Version}";
            // Substring(7) keeps the version text from its eighth character on, so a version
            // string shorter than seven characters throws.
            BuildText.Text = $"Build: {Assembly.GetExecutingAssembly().GetName().Version.ToString().Substring(7)}";

            if (App.SessionSettings.SoftwareType != CalvoMex.DRM.AuditFeature.Audit)
            {
                splashImage.Source = BitmapSourceFromImage(Properties.Resources.softsplash_Audit_02);
            }
        }

        public BitmapSource BitmapSourceFromImage(System.Drawing.Image img)
        {
            MemoryStream ms = new MemoryStream();
            img.Save(ms, ImageFormat.Png);
            PngBitmapDecoder decoder = new PngBitmapDecoder(ms, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);
            return decoder.Frames[0];
        }
    }
}
