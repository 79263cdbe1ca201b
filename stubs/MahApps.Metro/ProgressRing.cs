// Stand-in for MahApps.Metro's ProgressRing: a plain control whose IsActive says whether work is going on.
using System.Windows.Controls;

namespace MahApps.Metro.Controls
{
    public class ProgressRing : Control
    {
        public bool IsActive { get; set; }
    }
}
