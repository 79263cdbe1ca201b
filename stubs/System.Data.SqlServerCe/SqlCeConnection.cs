// Stand-in for SQL Server Compact 4.0's ADO.NET provider (System.Data.SqlServerCe): SqlCeConnection, SqlCeCommand,
// SqlCeTransaction and SqlCeProviderFactory keep the database in one SQLite file at the connection's Data Source.
using System.Data.Common;
using System.Data.SQLite;
using System.IO;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("EntityFramework.SqlServerCompact")]

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeConnection : DbConnection, ICloneable
    {
        internal readonly SQLiteConnection Inner = new SQLiteConnection();
        private string connectionString = "";

        static SqlCeConnection() { SQLiteFunction.RegisterFunction(typeof(CharIndexFunction)); }

        public SqlCeConnection() { Inner.StateChange += (s, e) => OnStateChange(e); }

        public SqlCeConnection(string connectionString) : this() { ConnectionString = connectionString; }

        /// <summary>
        /// A SQL Server Compact connection string: Data Source (|DataDirectory| expanded), Mode=Read Only;
        /// the sizes, temp path and password of SQL Server Compact have no meaning for the SQLite file.
        /// </summary>
        public override string ConnectionString
        {
            get => connectionString;
            set
            {
                connectionString = value ?? "";
                var ce = new DbConnectionStringBuilder { ConnectionString = connectionString };
                var lite = new SQLiteConnectionStringBuilder { BinaryGUID = false };
                if (ce.TryGetValue("Data Source", out var source) || ce.TryGetValue("DataSource", out source))
                    lite.DataSource = FilePath((string)source);
                // Only the Read Only mode is honoured. SQL Server Compact also accepts Read Write,
                // Exclusive and Shared Read, and all of these open the file for reading and
                // writing here.
                if (ce.TryGetValue("Mode", out var mode) && string.Equals((string)mode, "Read Only", StringComparison.OrdinalIgnoreCase))
                    lite.ReadOnly = true;
                Inner.ConnectionString = lite.ConnectionString;
            }
        }

        internal static string FilePath(string source)
        {
            const string dataDirectory = "|DataDirectory|";
            if (source.StartsWith(dataDirectory, StringComparison.OrdinalIgnoreCase))
                source = Path.Combine(AppDomain.CurrentDomain.GetData("DataDirectory") as string ?? AppDomain.CurrentDomain.BaseDirectory,
                                      source.Substring(dataDirectory.Length).TrimStart('\\', '/'));
            return Path.DirectorySeparatorChar == '/' ? source.Replace('\\', '/') : source;
        }

        public override string Database => "";
        public override string DataSource => Inner.DataSource is string s && s.Length > 0 ? s : new SQLiteConnectionStringBuilder(Inner.ConnectionString).DataSource;
        public override string ServerVersion => "4.0.8876.1";
        public override ConnectionState State => Inner.State;
        public override void ChangeDatabase(string databaseName) => throw new NotSupportedException();
        /// <summary>Opens the file; foreign keys are enforced, as SQL Server Compact does.</summary>
        public override void Open() => SqlCeCommand.Translate(null, () =>
        {
            Inner.Open();
            using (var pragma = Inner.CreateCommand())
            {
                pragma.CommandText = "PRAGMA foreign_keys = ON";
                return pragma.ExecuteNonQuery();
            }
        });
        public override void Close() => Inner.Close();
        protected override DbProviderFactory DbProviderFactory => SqlCeProviderFactory.Instance;
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) =>
            new SqlCeTransaction(this, Inner.BeginTransaction(isolationLevel == IsolationLevel.Unspecified ? IsolationLevel.Serializable : isolationLevel));
        protected override DbCommand CreateDbCommand() => new SqlCeCommand { Connection = this };
        public object Clone() => new SqlCeConnection(connectionString);

        protected override void Dispose(bool disposing)
        {
            if (disposing) Inner.Dispose();
            base.Dispose(disposing);
        }
    }

    public sealed class SqlCeTransaction : DbTransaction
    {
        private readonly SqlCeConnection connection;
        internal readonly SQLiteTransaction Inner;

        internal SqlCeTransaction(SqlCeConnection connection, SQLiteTransaction inner) { this.connection = connection; Inner = inner; }

        protected override DbConnection DbConnection => connection;
        public override IsolationLevel IsolationLevel => Inner.IsolationLevel;
        public override void Commit() => Inner.Commit();
        public override void Rollback() => Inner.Rollback();

        protected override void Dispose(bool disposing)
        {
            if (disposing) Inner.Dispose();
            base.Dispose(disposing);
        }
    }

    public sealed class SqlCeCommand : DbCommand, ICloneable
    {
        internal readonly SQLiteCommand Inner;
        private SqlCeConnection connection;
        private SqlCeTransaction transaction;

        public SqlCeCommand() : this(new SQLiteCommand()) { }

        public SqlCeCommand(string commandText, SqlCeConnection connection) : this() { CommandText = commandText; Connection = connection; }

        internal SqlCeCommand(SQLiteCommand inner) { Inner = inner; }

        public override string CommandText { get => Inner.CommandText; set => Inner.CommandText = value; }
        public override int CommandTimeout { get => Inner.CommandTimeout; set => Inner.CommandTimeout = value; }
        public override CommandType CommandType { get => Inner.CommandType; set => Inner.CommandType = value; }
        public override bool DesignTimeVisible { get => Inner.DesignTimeVisible; set => Inner.DesignTimeVisible = value; }
        public override UpdateRowSource UpdatedRowSource { get => Inner.UpdatedRowSource; set => Inner.UpdatedRowSource = value; }
        /// <summary>
        /// Parameters here are System.Data.SQLite's own collection and SQLiteParameter objects,
        /// which CreateDbParameter and the factory also give. SQL Server Compact uses
        /// SqlCeParameterCollection and SqlCeParameter.
        /// </summary>
        protected override DbParameterCollection DbParameterCollection => Inner.Parameters;

        protected override DbConnection DbConnection
        {
            get => connection;
            set { connection = (SqlCeConnection)value; Inner.Connection = connection?.Inner; }
        }

        protected override DbTransaction DbTransaction
        {
            get => transaction;
            set { transaction = (SqlCeTransaction)value; Inner.Transaction = transaction?.Inner; }
        }

        public override void Cancel() => Inner.Cancel();
        public override void Prepare() => Inner.Prepare();
        protected override DbParameter CreateDbParameter() => Inner.CreateParameter();
        public override int ExecuteNonQuery() => Translate(CommandText, Inner.ExecuteNonQuery);
        public override object ExecuteScalar() => Translate(CommandText, Inner.ExecuteScalar);
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) => Translate(CommandText, () => Inner.ExecuteReader(behavior));

        public object Clone() => new SqlCeCommand((SQLiteCommand)Inner.Clone()) { connection = connection, transaction = transaction };

        internal static T Translate<T>(string commandText, Func<T> run)
        {
            try { return run(); }
            catch (SQLiteException e) { throw SqlCeException.From(e, commandText); }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) Inner.Dispose();
            base.Dispose(disposing);
        }
    }

    public sealed class SqlCeProviderFactory : DbProviderFactory
    {
        public static readonly SqlCeProviderFactory Instance = new SqlCeProviderFactory();

        public override DbConnection CreateConnection() => new SqlCeConnection();
        public override DbCommand CreateCommand() => new SqlCeCommand();
        public override DbParameter CreateParameter() => new SQLiteParameter();
        /// <summary>
        /// A plain DbConnectionStringBuilder is returned, not SQL Server Compact's
        /// SqlCeConnectionStringBuilder, so its keys get no typed properties or checks.
        /// </summary>
        public override DbConnectionStringBuilder CreateConnectionStringBuilder() => new DbConnectionStringBuilder();
    }
}
