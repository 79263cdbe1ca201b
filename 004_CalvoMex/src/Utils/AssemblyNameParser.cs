using System.Reflection;

namespace CalvoMex.Utils
{
    public static class AssemblyNameParser
    {
        /// <summary>
        /// Simple name of the program's assembly (e.g. "Audit"), which names its folder under
        /// CalvoMexFullPath; a host without an entry assembly gets this library's name.
        /// </summary>
        public static string GetAssemblyName()
        {
            return (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Name;
        }
    }
}
