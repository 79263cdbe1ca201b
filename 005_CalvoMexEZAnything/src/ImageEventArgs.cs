/*
 * Holds a WPF BitmapSource and a device; the empty constructor leaves both null for assignment
 * through the fields.
 */
using System;
using System.Windows.Media.Imaging;

namespace CalvoMex.EZAnything
{
    public class ImageEventArgs:EventArgs
    {
        public BitmapSource Bitmap;
        public EZSimpleDevice Device;
        public ImageEventArgs()
        {
            
        }
    }
}
