// Stand-in for DevExpress.Mvvm's ViewModelBase as Audit's MainViewModel uses it: a BindableBase that knows
// whether it runs in a designer (never, here).
namespace DevExpress.Mvvm
{
    public abstract class ViewModelBase : BindableBase
    {
        public static bool IsInDesignMode => false;
        protected bool IsInDesignModeInstance => IsInDesignMode;
    }
}
