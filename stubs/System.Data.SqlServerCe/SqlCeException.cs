// Stand-in for SQL Server Compact 4.0's SqlCeException, SqlCeError and SqlCeErrorCollection (System.Data.SqlServerCe),
// raised from the SQLite errors that SQL Server Compact reports with its own codes.
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using System.Text.RegularExpressions;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeError
    {
        internal SqlCeError(int hresult, string message, int nativeError, params string[] errorParameters)
        {
            HResult = hresult;
            Message = message;
            NativeError = nativeError;
            ErrorParameters = errorParameters;
        }

        public int HResult { get; }
        public string Message { get; }
        public int NativeError { get; }
        public string[] ErrorParameters { get; }
        public string Source => "SQL Server Compact ADO.NET Data Provider";

        public override string ToString() => Message;
    }

    public sealed class SqlCeErrorCollection : ICollection
    {
        private readonly List<SqlCeError> errors = new List<SqlCeError>();

        internal SqlCeErrorCollection(params SqlCeError[] errors) { this.errors.AddRange(errors); }

        public SqlCeError this[int index] => errors[index];
        public int Count => errors.Count;
        object ICollection.SyncRoot => this;
        bool ICollection.IsSynchronized => false;
        public void CopyTo(Array array, int index) => ((ICollection)errors).CopyTo(array, index);
        public IEnumerator GetEnumerator() => errors.GetEnumerator();
    }

    public class SqlCeException : DbException
    {
        // The OLE DB codes SQL Server Compact gives these two errors.
        internal const int TableAlreadyExists = -2147217857;   // DB_E_DUPLICATETABLEID
        internal const int ColumnDoesNotExist = -2147217903;   // DB_E_BADCOLUMNID
        private const int GeneralError = -2147467259;          // E_FAIL

        public SqlCeException(string message, SqlCeErrorCollection errors, Exception innerException) : base(message, innerException)
        {
            Errors = errors;
            HResult = errors.Count > 0 ? errors[0].HResult : GeneralError;
        }

        public SqlCeErrorCollection Errors { get; }
        public int NativeError => Errors.Count > 0 ? Errors[0].NativeError : 0;

        /// <summary>
        /// SQLite's error for a statement, as SQL Server Compact would report it: a table created twice
        /// and a column dropped that is not there get SQL Server Compact's codes and parameters.
        /// </summary>
        internal static SqlCeException From(SQLiteException e, string commandText)
        {
            int native = (int)e.ResultCode;
            SqlCeError error;
            Match m;
            if ((m = Regex.Match(e.Message, "table \"?([^\" ]+)\"? already exists")).Success)
                error = new SqlCeError(TableAlreadyExists, $"The specified table already exists. [ {m.Groups[1].Value} ]", native, m.Groups[1].Value, "", "");
            else if ((m = Regex.Match(e.Message, "no such column: \"?([^\" ]+)\"?")).Success && commandText != null
                     && (commandText.IndexOf("DROP COLUMN", StringComparison.OrdinalIgnoreCase) >= 0))
            {
                var table = Regex.Match(commandText, @"ALTER TABLE \[?([^\] ]+)\]?", RegexOptions.IgnoreCase).Groups[1].Value;
                error = new SqlCeError(ColumnDoesNotExist, $"Cannot drop column '{m.Groups[1].Value}' because it does not exist.", native, table, m.Groups[1].Value, "");
            }
            else
                error = new SqlCeError(GeneralError, e.Message, native, "", "", "");
            return new SqlCeException(error.Message, new SqlCeErrorCollection(error), e);
        }
    }
}
