// Stand-in support for SQL Server Compact's built-in CHARINDEX, which System.Data.SQLite.EF6 writes for
// string StartsWith/Contains/IndexOf and SQLite lacks: CHARINDEX(find, text[, start]) is the 1-based position or 0.
using System.Data.SQLite;

namespace System.Data.SqlServerCe
{
    [SQLiteFunction(Name = "CHARINDEX", Arguments = -1, FuncType = FunctionType.Scalar)]
    internal sealed class CharIndexFunction : SQLiteFunction
    {
        public override object Invoke(object[] args)
        {
            if (args.Length < 2 || args[0] is DBNull || args[1] is DBNull) return DBNull.Value;
            int start = args.Length > 2 && !(args[2] is DBNull) ? Math.Max(1, Convert.ToInt32(args[2])) : 1;
            string text = Convert.ToString(args[1]);
            return start > text.Length ? 0 : text.IndexOf(Convert.ToString(args[0]), start - 1, StringComparison.Ordinal) + 1;
        }
    }
}
