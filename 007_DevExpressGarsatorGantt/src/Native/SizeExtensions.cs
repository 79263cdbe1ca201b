/*
 * Treats a size as empty when either dimension is zero or negative.
 */
using System.Windows;
namespace DevExpress.Garsator.Gantt.Native {
    static class SizeExtensions {
        internal static bool IsZero(this Size size) => size.Width <= 0 || size.Height <= 0;
    }
}
