/*
 * A user control that exposes an image, a title and a text as WPF dependency properties, so they
 * can be set from XAML or through data binding and read by the control's markup. Each CLR property
 * wraps GetValue and SetValue on its registered property. Each registration also attaches a static
 * change callback that receives the control as sender.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CalvoMex.UI.Controls
{
    /// <summary>
    /// Interaction logic for DRADAVOCarouselImage.xaml
    /// </summary>
    public partial class DRADAVOCarouselImage : UserControl
    {
        #region Properties

        /// <summary>
        /// Wrappers should only call GetValue and SetValue, because XAML and bindings set the value
        /// through the DependencyProperty and skip any extra logic placed here.
        /// </summary>
        public ImageSource ImageSource
        {
            get { return (ImageSource)GetValue(ImageSourceProperty); }
            set { SetValue(ImageSourceProperty, value); }
        }
        public string ImageText
        {
            get { return (string)GetValue(ImageTextProperty); }
            set { SetValue(ImageTextProperty, value); }
        }
        public string ImageTitle
        {
            get { return (string)GetValue(ImageTitleProperty); }
            set { SetValue(ImageTitleProperty, value); }
        }
        #endregion
        #region DependencyProperties

        /// <summary>
        /// The registered name must match the wrapper property's name for XAML to resolve it. No
        /// default value is given, so the property reads null until it is set.
        /// </summary>
        public static readonly DependencyProperty ImageSourceProperty =
            DependencyProperty.Register("ImageSource", typeof(ImageSource), typeof(DRADAVOCarouselImage), new PropertyMetadata(ImageSourcePropertyChanged));

        public static readonly DependencyProperty ImageTextProperty =
            DependencyProperty.Register("ImageText", typeof(string), typeof(DRADAVOCarouselImage), new PropertyMetadata(ImageTextPropertyChanged));

        public static readonly DependencyProperty ImageTitleProperty =
            DependencyProperty.Register("ImageTitle", typeof(string), typeof(DRADAVOCarouselImage), new PropertyMetadata(ImageTitlePropertyChanged));

        #endregion

        public DRADAVOCarouselImage()
        {
            InitializeComponent();
        }

        #region DependencyProperty Changed Handlers

        /// <summary>
        /// Registered with DRADAVOCarouselImage as owner, so sender is expected to be this control.
        /// </summary>
        private static void ImageSourcePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DRADAVOCarouselImage c = (DRADAVOCarouselImage)sender;
        }
        private static void ImageTextPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DRADAVOCarouselImage c = (DRADAVOCarouselImage)sender;
        }
        private static void ImageTitlePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DRADAVOCarouselImage c = (DRADAVOCarouselImage)sender;
        }

        #endregion
    }
}
