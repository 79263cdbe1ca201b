// Stand-in for DevExpress.DataAccess' SQL schema and data loading (outside code, not served): plain
// ADO.NET work over the connection of an Xpo stand-in provider.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Threading;
using DevExpress.Data.Filtering;
using DevExpress.DataAccess.ConnectionParameters;
using DevExpress.DataAccess.Native.Sql.ConnectionProviders;
using DevExpress.DataAccess.Sql;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.DB.Helpers;

namespace DevExpress.DataAccess.Native.Sql {
    public interface IDBSchemaProviderEx {
        DBTable[] GetTables(SqlDataConnection connection, params string[] tableList);
        DBTable[] GetViews(SqlDataConnection connection, params string[] viewList);
        DBStoredProcedure[] GetProcedures(SqlDataConnection connection, params string[] procedureList);
        void LoadColumns(SqlDataConnection connection, params DBTable[] tables);
    }

    public static class DBSchemaProviderExFactory {
        /// <summary>
        /// This stub ignores both arguments and gives one ADO.NET schema reader for every store;
        /// DevExpress picks a schema provider by the kind of data store passed.
        /// </summary>
        public static IDBSchemaProviderEx GetIDBSchemaProviderEx(object dataStore, object customizationService) => new DbSchemaProvider();
    }

    /// <summary>Reads the schema collections that ADO.NET providers publish.</summary>
    class DbSchemaProvider : IDBSchemaProviderEx {
        static DbConnection Open(SqlDataConnection connection) {
            var dbConnection = (DbConnection)((ConnectionProviderSql)connection.DataStore).Connection;
            if(dbConnection.State != ConnectionState.Open)
                dbConnection.Open();
            return dbConnection;
        }
        static void Close(SqlDataConnection connection, DbConnection dbConnection) {
            if(connection.ConnectionOptions.CloseConnection)
                dbConnection.Close();
        }
        /// <summary>A schema collection's rows; MySql's span the whole server, so only its connection's database (the schema column) is kept.</summary>
        static IEnumerable<DataRow> Rows(SqlDataConnection connection, DbConnection dbConnection, string collection, string schemaColumn, string[] restrictions = null) {
            var rows = (restrictions == null ? dbConnection.GetSchema(collection) : dbConnection.GetSchema(collection, restrictions)).Rows.Cast<DataRow>();
            return connection.DataStore is DataAccessMySqlConnectionProvider ? rows.Where(r => Equals(r[schemaColumn], dbConnection.Database)) : rows;
        }
        DBTable[] GetTablesOfType(SqlDataConnection connection, string[] names, bool views) {
            var dbConnection = Open(connection);
            try {
                var rows = Rows(connection, dbConnection, views ? "Views" : "Tables", "TABLE_SCHEMA");
                var tables = rows.Select(r => new DBTable(Convert.ToString(r["TABLE_NAME"])) { IsView = views })
                    .Where(t => names == null || names.Length == 0 || names.Contains(t.Name));
                return tables.ToArray();
            } finally {
                Close(connection, dbConnection);
            }
        }
        public DBTable[] GetTables(SqlDataConnection connection, params string[] tableList) => GetTablesOfType(connection, tableList, false);
        public DBTable[] GetViews(SqlDataConnection connection, params string[] viewList) => GetTablesOfType(connection, viewList, true);
        public DBStoredProcedure[] GetProcedures(SqlDataConnection connection, params string[] procedureList) {
            var dbConnection = Open(connection);
            try {
                // Procedures come back with their names only; DevExpress' schema providers also
                // read each procedure's arguments.
                return Rows(connection, dbConnection, "Procedures", "ROUTINE_SCHEMA")
                    .Select(r => new DBStoredProcedure { Name = Convert.ToString(r["ROUTINE_NAME"]) })
                    .Where(p => procedureList == null || procedureList.Length == 0 || procedureList.Contains(p.Name)).ToArray();
            } finally {
                Close(connection, dbConnection);
            }
        }
        public void LoadColumns(SqlDataConnection connection, params DBTable[] tables) {
            var dbConnection = Open(connection);
            try {
                foreach(var table in tables) {
                    table.Columns = Rows(connection, dbConnection, "Columns", "TABLE_SCHEMA", new[] { null, null, table.Name })
                        .Select(r => new DBColumn { Name = Convert.ToString(r["COLUMN_NAME"]), ColumnType = Convert.ToString(r["DATA_TYPE"]) }).ToList();
                }
            } finally {
                Close(connection, dbConnection);
            }
        }
    }

    public interface ISupportStoredProc {
        DBStoredProcedureResultSet GetStoredProcedureTableSchema(string procedureName, QueryParameter[] parameters, ConnectionOptions connectionOptions);
    }

    public interface IColumnarDataLoader {
        ColumnarData SelectData(CancellationToken cancellationToken, Query query, ColumnDescription[] columns, ConnectionOptions connectionOptions);
        ColumnDescription[] SelectSchema(Query query, string[] columns, ConnectionOptions connectionOptions);
        ColumnarData ExecuteStoredProcedure(CancellationToken cancellationToken, string sprocName, ConnectionOptions connectionOptions, params OperandParameter[] parameters);
        void ProcessQuery(CancellationToken cancellationToken, Query query, Action<IDataReader, CancellationToken> process, ConnectionOptions connectionOptions);
    }

    public static class ColumnarDataLoaderFactory {
        public static IColumnarDataLoader GetColumnarDataLoader(IDataStore dataStore) => new CommandDataLoader((ConnectionProviderSql)dataStore);
    }

    /// <summary>Runs queries as ADO.NET commands on the provider's connection.</summary>
    class CommandDataLoader : IColumnarDataLoader {
        readonly ConnectionProviderSql provider;
        public CommandDataLoader(ConnectionProviderSql provider) { this.provider = provider; }

        IDbCommand CreateCommand(string text, CommandType type, IEnumerable<KeyValuePair<string, object>> parameters, ConnectionOptions options) {
            var command = provider.Connection.CreateCommand();
            command.CommandText = text;
            command.CommandType = type;
            if(options?.CommandTimeout != null)
                command.CommandTimeout = options.CommandTimeout.Value;
            foreach(var pair in parameters) {
                var parameter = command.CreateParameter();
                parameter.ParameterName = pair.Key;
                parameter.Value = pair.Value ?? DBNull.Value;
                command.Parameters.Add(parameter);
            }
            return command;
        }
        static IEnumerable<KeyValuePair<string, object>> Parameters(Query query) =>
            query.ParametersNames.Select((name, i) => new KeyValuePair<string, object>(name, query.Parameters[i]));

        void Run(IDbCommand command, CancellationToken cancellationToken, Action<IDataReader, CancellationToken> process, ConnectionOptions options) {
            bool opened = provider.Connection.State != ConnectionState.Open;
            if(opened)
                provider.Connection.Open();
            try {
                using(command)
                using(var reader = command.ExecuteReader())
                    process(reader, cancellationToken);
            } finally {
                if(opened && (options == null || options.CloseConnection))
                    provider.Connection.Close();
            }
        }
        static ColumnarData Read(IDataReader reader, CancellationToken cancellationToken) {
            var data = new ColumnarData {
                Columns = Enumerable.Range(0, reader.FieldCount).Select(i => new ColumnDescription { Name = reader.GetName(i), TypeName = reader.GetFieldType(i).FullName }).ToArray()
            };
            while(reader.Read()) {
                cancellationToken.ThrowIfCancellationRequested();
                var row = new object[reader.FieldCount];
                reader.GetValues(row);
                data.Values.Add(row);
            }
            return data;
        }
        public ColumnarData SelectData(CancellationToken cancellationToken, Query query, ColumnDescription[] columns, ConnectionOptions connectionOptions) {
            ColumnarData result = null;
            Run(CreateCommand(query.Sql, CommandType.Text, Parameters(query), connectionOptions), cancellationToken, (r, t) => result = Read(r, t), connectionOptions);
            return result;
        }
        public ColumnDescription[] SelectSchema(Query query, string[] columns, ConnectionOptions connectionOptions) {
            ColumnDescription[] result = null;
            Run(CreateCommand(query.Sql, CommandType.Text, Parameters(query), connectionOptions), CancellationToken.None,
                (r, t) => result = Enumerable.Range(0, r.FieldCount).Select(i => new ColumnDescription { Name = r.GetName(i), TypeName = r.GetFieldType(i).FullName }).ToArray(), connectionOptions);
            return result;
        }
        public ColumnarData ExecuteStoredProcedure(CancellationToken cancellationToken, string sprocName, ConnectionOptions connectionOptions, params OperandParameter[] parameters) {
            ColumnarData result = null;
            var values = (parameters ?? new OperandParameter[0]).Select(p => new KeyValuePair<string, object>(p.ParameterName, p.Value));
            Run(CreateCommand(sprocName, CommandType.StoredProcedure, values, connectionOptions), cancellationToken, (r, t) => result = Read(r, t), connectionOptions);
            return result;
        }
        public void ProcessQuery(CancellationToken cancellationToken, Query query, Action<IDataReader, CancellationToken> process, ConnectionOptions connectionOptions) {
            Run(CreateCommand(query.Sql, CommandType.Text, Parameters(query), connectionOptions), cancellationToken, process, connectionOptions);
        }
    }
}

namespace DevExpress.DataAccess.Native.Sql.ConnectionProviders {
    /// <summary>Xpo's MySql factory, making DataAccess' providers.</summary>
    public class DataAccessMySqlProviderFactory : MySqlProviderFactory {
        protected override IDataStore CreateProvider(IDbConnection connection, AutoCreateOption autoCreateOption) => new DataAccessMySqlConnectionProvider(connection, autoCreateOption);
    }

    public class DataAccessMySqlConnectionProvider : ConnectionProviderSql {
        public DataAccessMySqlConnectionProvider(IDbConnection connection, AutoCreateOption autoCreateOption) : base(connection, autoCreateOption) { }
        /// <summary>Asks the server whether table names are case sensitive.</summary>
        public bool IsCaseSensitive(ConnectionOptions connectionOptions) {
            object value = null;
            ColumnarDataLoaderFactory.GetColumnarDataLoader(this).ProcessQuery(CancellationToken.None, new Query("SELECT @@lower_case_table_names"),
                (r, t) => { if(r.Read()) value = r.GetValue(0); }, connectionOptions);
            return Convert.ToInt32(value) == 0;
        }
    }
}

namespace DevExpress.DataAccess.UI.Wizard {
    /// <summary>What a connection-parameters page holds.</summary>
    public interface IConnectionParametersControl {
        string ServerName { get; set; }
        string Port { get; set; }
        string UserName { get; set; }
        string Password { get; set; }
        string Database { get; set; }
        MySqlSslMode MySqlSslMode { get; set; }
    }
}

namespace DevExpress.DataAccess.Native.Sql.ConnectionStrategies {
    public interface IConnectionParametersStrategy {
        IEnumerable<string> GetDatabases(DevExpress.DataAccess.UI.Wizard.IConnectionParametersControl control);
    }

    public class ProviderLookupItem {
        public string ProviderKey { get; set; }
        public IConnectionParametersStrategy Strategy { get; set; }
    }

    public static class ProviderLookupItemHelper {
        /// <summary>One item for each provider factory this process knows.</summary>
        public static IEnumerable<ProviderLookupItem> GetPredefinedItems(object filter) =>
            DataStoreBase.Factories.Select(f => new ProviderLookupItem { ProviderKey = f.ProviderKey, Strategy = f is MySqlProviderFactory ? new MySqlServerStrategy(f) : new ServerStrategy(f) }).ToList();
    }

    /// <summary>Lists the databases of a server through the provider's own schema collection.</summary>
    class ServerStrategy : IConnectionParametersStrategy {
        readonly ProviderFactory factory;
        public ServerStrategy(ProviderFactory factory) { this.factory = factory; }
        protected virtual Dictionary<string, string> GetParameters(DevExpress.DataAccess.UI.Wizard.IConnectionParametersControl control) =>
            new Dictionary<string, string> { { "Data Source", string.IsNullOrEmpty(control.Port) || control.Port == "0" ? control.ServerName : control.ServerName + "," + control.Port } };
        protected virtual string GetDatabaseName(DataRow row) => Convert.ToString(row[0]);
        public IEnumerable<string> GetDatabases(DevExpress.DataAccess.UI.Wizard.IConnectionParametersControl control) {
            var parameters = GetParameters(control);
            if(!string.IsNullOrEmpty(control.UserName)) {
                parameters["User ID"] = control.UserName;
                parameters["Password"] = control.Password;
            }
            var provider = (ConnectionProviderSql)factory.CreateProvider(parameters, AutoCreateOption.SchemaAlreadyExists, out var disposables);
            using(var connection = (DbConnection)provider.Connection) {
                connection.Open();
                return connection.GetSchema("Databases").Rows.Cast<DataRow>().Select(GetDatabaseName).ToList();
            }
        }
    }

    /// <summary>MySql takes its port and SSL mode apart from the server; its databases are the schema names.</summary>
    class MySqlServerStrategy : ServerStrategy {
        public MySqlServerStrategy(ProviderFactory factory) : base(factory) { }
        protected override Dictionary<string, string> GetParameters(DevExpress.DataAccess.UI.Wizard.IConnectionParametersControl control) {
            var parameters = new Dictionary<string, string> { { "Server", control.ServerName }, { "SslMode", control.MySqlSslMode.ToString() } };
            if(!string.IsNullOrEmpty(control.Port) && control.Port != "0")
                parameters["Port"] = control.Port;
            return parameters;
        }
        protected override string GetDatabaseName(DataRow row) => Convert.ToString(row["SCHEMA_NAME"]);
    }
}
