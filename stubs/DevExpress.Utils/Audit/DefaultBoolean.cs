// Stand-in for DevExpress.Utils.DefaultBoolean (Audit's grid columns): a three-state flag.
namespace DevExpress.Utils
{
    public enum DefaultBoolean { True, False, Default }
}
