/*
 * Keeps a registry of SQL connections identified by integer ids. Each id is an index shared by
 * three parallel lists: the live IDbConnection, its ConnectionProviderSql and the details it was
 * built from. CreateConnection and CreateConnectionByParameters build a provider through
 * DataConnectionHelper and return the new index. Connection-level calls such as open, close and
 * connection string act on the stored IDbConnection. Schema and data calls go through
 * GetSqlDataConnection instead, which on first use builds a second connection from the stored
 * details and remembers it in schemaConnectionIds. Dispose releases the extra objects the provider
 * factories handed back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Reflection;
using DevExpress.DataAccess;
using DevExpress.DataAccess.ConnectionParameters;
using DevExpress.DataAccess.Native;
using DevExpress.DataAccess.Native.Sql;
using DevExpress.DataAccess.Native.Sql.ConnectionProviders;
using DevExpress.DataAccess.Native.Sql.ConnectionStrategies;
using DevExpress.DataAccess.Sql;
using DevExpress.DataAccess.UI.Wizard;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.DB.Helpers;
using DevExpress.DalratraReports.Design.VSCore.WizardServices;
using DevExpress.DalratraReports.Design.VSCore.WizardServices.RemoteConnection;

namespace DevExpress.DalratraReports.Design.Tool.Services
{
    public class RemoteDbConnectionsService : IRemoteDbConnectionsService, IRemoteDBSchemaProvider, IRemoteColumnarDataLoader, IDisposable
    {
        readonly private ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Entries are only ever added, so an id stays valid for the process lifetime; the first schema
        /// or data call for an id adds one more entry.
        /// </summary>
        List<IDbConnection> connections = new List<IDbConnection>();
        /// <summary>
        /// Parallel to connections and connectionDetails: CreateConnectionCore adds to all three
        /// together, so one index refers to a provider, its connection and its creation details.
        /// </summary>
        List<ConnectionProviderSql> connectionProviders = new List<ConnectionProviderSql>();
        /// <summary>
        /// Holds the creation inputs so GetSqlDataConnection can later build an equivalent
        /// provider.
        /// </summary>
        List<ConnectonDetailsInfo> connectionDetails = new List<ConnectonDetailsInfo>();
        /// <summary>
        /// Maps an id given to a caller to the id of the separate connection used for its schema
        /// and data calls. For example, caller id 0 might map to id 2.
        /// </summary>
        Dictionary<int, int> schemaConnectionIds = new Dictionary<int, int>();
        /// <summary>
        /// Filled from the out array of each provider factory call, and released only in Dispose.
        /// </summary>
        List<IDisposable> DisposableObjects = new List<IDisposable>();

        /// <summary>
        /// Ids at or past the count are logged and give null. The public connection methods then
        /// treat null as "no connection": nothing happens, null is returned, or the state is
        /// Closed. The error message shows connectionProviders.Count, which equals
        /// connections.Count because both lists grow together.
        /// </summary>
        IDbConnection GetDBConnection(int connectionId)
        {
            if (connectionId >= connections.Count || connectionId < -1)
            {
                log.Error(String.Format("GetDBConnection: ConnectionId({0}) is out of range (connections.Count = {1})", connectionId,
                        connectionProviders.Count));
                return null;
            }
            IDbConnection connection = connections[connectionId];
            log.Info(String.Format("GetDBConnection: connectionId={0}, return '{1}'", connectionId, connection?.GetType().FullName ?? "NULL"));
            return connection;
        }

        /// <summary>
        /// Returns null for ids at or past the count, which makes the Oracle and MySql checks below
        /// throw their "Expected ..." exception.
        /// </summary>
        ConnectionProviderSql GetConnectionProviderSql(int connectionId)
        {
            if (connectionId >= connectionProviders.Count || connectionId < -1)
            {
                log.Error(String.Format("GetConnectionProviderSql: ConnectionId({0}) is out of range (connectionProviders.Count = {1})", connectionId,
                        connectionProviders.Count));
                return null;
            }
            ConnectionProviderSql connectionProviderSql = connectionProviders[connectionId];
            log.Info(String.Format("GetConnectionProviderSql: connectionId={0}, return '{1}'", connectionId, connectionProviderSql?.GetType().FullName ?? "NULL"));
            return connectionProviderSql;
        }

        /// <summary>
        /// The bound uses connectionProviders.Count, which always equals connectionDetails.Count
        /// because both lists are appended in the same step.
        /// </summary>
        ConnectonDetailsInfo GetConnectonDetailsInfo(int connectionId)
        {
            if (connectionId >= connectionProviders.Count || connectionId < -1)
            {
                log.Error(String.Format("GetConnectonDetailsInfo: ConnectionId({0}) is out of range (connectionDetails.Count = {1})", connectionId,
                        connectionDetails.Count));
                return null;
            }
            ConnectonDetailsInfo connectionDetailsInfo = connectionDetails[connectionId];
            log.Info(String.Format("GetConnectonDetailsInfo: connectionId={0}, return '{1}'", connectionId, connectionDetailsInfo?.ToString() ?? "NULL!!!"));
            return connectionDetailsInfo;
        }

        /// <summary>
        /// Creates a connection from a connection string and returns its id.
        /// </summary>
        public int CreateConnection(string providerKey, string connectionString, AutoCreateOption autoCreateOption)
        {
            return CreateConnectionCore(providerKey, connectionString, null, autoCreateOption);
        }

        /// <summary>
        /// Creates a connection from key/value parameters and returns its id.
        /// </summary>
        public int CreateConnectionByParameters(string providerKey, Dictionary<string, string> parameters, AutoCreateOption autoCreateOption)
        {
            return CreateConnectionCore(providerKey, null, parameters, autoCreateOption);
        }

        /// <summary>
        /// Validates the input, logs a short masked summary, asks the provider factory for a data
        /// store, and registers it only if it is a ConnectionProviderSql. Any other store type ends
        /// in NotSupportedException.
        /// </summary>
        int CreateConnectionCore(string providerKey, string connectionString = null, Dictionary<string, string> parameters = null,
                AutoCreateOption autoCreateOption = AutoCreateOption.SchemaAlreadyExists)
        {
            // A blank provider key is rejected before anything is logged or created.
            if (String.IsNullOrWhiteSpace(providerKey))
                throw new ArgumentNullException("providerKey");
            // A non-blank connection string takes precedence; parameters are needed, and used,
            // only when the string is blank.
            if (String.IsNullOrWhiteSpace(connectionString))
            {
                if (parameters == null || parameters.Count == 0)
                    throw new ArgumentNullException("connectionString or parameters");
            }

            String conStrForMessage = "";
            ConnectonDetailsInfo cii = new ConnectonDetailsInfo() { ProviderKey = providerKey, AutoCreateOption = autoCreateOption };
            if (!String.IsNullOrWhiteSpace(connectionString))
            {
                cii.ConnectionString = connectionString;
                conStrForMessage = "connectionString='" +
                                   DevExpress.DataAccess.Native.Sql.DataConnectionHelper.ObscureConnectionString(connectionString) + "'";
            }
            else if (parameters != null)
            {
                cii.Parameters = parameters;
                String conStrPart = "";
                // Values whose keys appear in KeysToObscure are replaced by asterisks, so secrets
                // in the parameters do not reach the log.
                foreach (string key in parameters.Keys)
                {
                    if (DevExpress.DataAccess.Native.Sql.DataConnectionHelper.KeysToObscure.Contains(key))
                        conStrPart += key + "=***********,";
                    else
                        conStrPart += key + "=" + parameters[key] + ",";
                }
                conStrForMessage = "parameters='" + conStrPart;
            }
            // The summary is cut to 20 characters plus "...". For example, parameters {server=db1,
            // ...} become "parameters='server=d...". Because "connectionString='" alone is 18
            // characters, only 2 characters of the obscured string survive.
            conStrForMessage = conStrForMessage.Substring(0, conStrForMessage.Length < 20 ? conStrForMessage.Length : 20) + "...";
            log.Info("CreateConnectionCore: providerKey='" + providerKey + "', " + conStrForMessage);
            try
            {
                IDisposable[] disposableObjects;
                IDataStore creatingProvider;
                // Uses the same string-versus-parameters choice as the checks above.
                if (!String.IsNullOrWhiteSpace(connectionString))
                    creatingProvider = DataConnectionHelper.GetProviderFactory(providerKey).CreateProviderFromString(connectionString, autoCreateOption,
                        out disposableObjects);
                else
                    creatingProvider = DataConnectionHelper.GetProviderFactory(providerKey).CreateProvider(parameters, autoCreateOption, out disposableObjects);
                // Kept until Dispose, because the provider may depend on these objects while the
                // service lives.
                if (disposableObjects != null && disposableObjects.Length > 0)
                    DisposableObjects.AddRange(disposableObjects);
                log.Info("CreateConnectionCore: provider type = '" + (creatingProvider?.GetType().FullName ?? "NULL") + "'");
                // If the store is not a ConnectionProviderSql, nothing is registered and control
                // falls through to the NotSupportedException below.
                if (creatingProvider is ConnectionProviderSql)
                {
                    ConnectionProviderSql connectionProviderSql = creatingProvider as ConnectionProviderSql;
                    IDbConnection connection = connectionProviderSql?.Connection;
                    // A null connection is still stored, so the id stays valid and the index
                    // positions stay aligned.
                    connections.Add(connection);
                    connectionProviders.Add(connectionProviderSql);
                    connectionDetails.Add(cii);
                    log.Info("CreateConnection: connection type = '" + (connection?.GetType().FullName ?? "NULL") + "'");
                    // The id is the index just added. For example, the first connection gets 0 and
                    // the second gets 1.
                    return connections.Count - 1;
                }
            }
            catch(Exception ex)
            {
                log.Error(string.Format("CreateConnectionCore: providerKey='{0}', {1}: ERROR: {2}", providerKey, conStrForMessage, ex));
                // Logs and rethrows with the original stack trace. Nothing was added to the lists,
                // so no id is consumed.
                throw;
            }
            
            string message = "Unsupported connection provider";
            log.Error(message);
            // This is thrown outside the try block, so it is logged once, here, rather than again
            // by the catch above.
            throw new NotSupportedException(message);
        }

        public string GetConnectionString(int connectionId)
        {
            return GetDBConnection(connectionId)?.ConnectionString;
        }

        /// <summary>
        /// The new string is set on the caller's connection only; the schema connection, if it
        /// already exists, keeps the details it was created from.
        /// </summary>
        public void SetConnectionString(int connectionId, string connectionString)
        {
            IDbConnection dbConnection = GetDBConnection(connectionId);
            if (dbConnection != null) dbConnection.ConnectionString = connectionString;
        }

        /// <summary>
        /// Opens only when not already open. For an unknown id, the state is null, which is not
        /// Open, so the Open call on null does nothing.
        /// </summary>
        public void OpenConnection(int connectionId)
        {
            if (GetDBConnection(connectionId)?.State != ConnectionState.Open)
                GetDBConnection(connectionId)?.Open();
        }

        public void CloseConnection(int connectionId)
        {
            GetDBConnection(connectionId)?.Close();
        }

        /// <summary>
        /// An unknown id reports Closed rather than throwing.
        /// </summary>
        public ConnectionState GetConnectionState(int connectionId)
        {
            return GetDBConnection(connectionId)?.State ?? ConnectionState.Closed;
        }

        public string DbConnectionGetDatabase(int connectionId)
        {
            return GetDBConnection(connectionId)?.Database;
        }

        /// <summary>
        /// Lists the databases on a server without a registered connection. It fills a stub
        /// parameters control, finds the predefined provider strategy whose key matches, and asks
        /// that strategy for the names. It returns null when no strategy matches or the strategy
        /// returns null.
        /// </summary>
        public string[] GetDatabases(string providerKey, string server, int port, string userId, string password, string[] additionalArgs)
        {
            StubConnectionParametersControl control = new StubConnectionParametersControl()
            {
                ServerName = server,
                Port = port.ToString(),
                UserName = userId,
                Password = password,
            };
            IConnectionParametersStrategy strategy = ProviderLookupItemHelper.GetPredefinedItems(null).FirstOrDefault(x => x.ProviderKey == providerKey)
                ?.Strategy;
            // For MySql, the first extra argument is parsed as a MySqlSslMode name. An unknown
            // name makes Enum.Parse throw, and a missing or null argument keeps the default mode.
            if (providerKey == "MySql")
            {
                MySqlSslMode sslMode = default(MySqlSslMode);
                if (additionalArgs != null && additionalArgs.Length > 0 && additionalArgs[0] != null)
                    sslMode = (MySqlSslMode)Enum.Parse(typeof(MySqlSslMode), additionalArgs[0]);
                control.MySqlSslMode = sslMode;
            }

            IEnumerable<string> res = strategy?.GetDatabases(control);
            if (res == null)
                return null;
            return res.ToArray();
        }
        /// <summary>
        /// Builds a new provider from the stored details on the first call for an id and reuses it
        /// afterwards, so the caller's own connection is never used or changed.
        /// </summary>
        SqlDataConnection GetSqlDataConnection(int connectionId)
        {
            // Null here means the id was out of range, which is reported as
            // InvalidOperationException.
            ConnectonDetailsInfo connectionDetails = GetConnectonDetailsInfo(connectionId);
            if (connectionDetails == null)
                throw new InvalidOperationException("ConnectonDetails does not found!");
            int connectionId2;
            // The first call for an id creates a new connection from the stored details; that
            // appends to the lists, so the mapped id is always larger. For example, with ids 0 and
            // 1 in use, the first schema call for 0 creates id 2 and records 0 → 2.
            if (!schemaConnectionIds.TryGetValue(connectionId, out connectionId2))
            {
                connectionId2 = CreateConnectionCore(connectionDetails.ProviderKey, connectionDetails.ConnectionString, connectionDetails.Parameters, connectionDetails.AutoCreateOption);
                schemaConnectionIds[connectionId] = connectionId2;
            }
            ConnectionProviderSql provider = GetConnectionProviderSql(connectionId2);
            // A new SqlDataConnection wrapper is made on every call, but all wrappers for an id
            // share the one cached provider.
            SqlDataConnection patchedDataConnection = new SqlDataConnection(provider);
            // Asks the data connection to leave the shared provider's connection open after each
            // operation, so later calls can keep reusing it.
            patchedDataConnection.ConnectionOptions.CloseConnection = false;
            return patchedDataConnection;
        }

        /// <summary>
        /// Each schema method builds a fresh schema provider and a fresh wrapper, then delegates.
        /// GetSchema and LoadColumns pass an empty name list here.
        /// </summary>
        public DBTable[] GetTables(int connectionId, string[] tableList)
        {
            IDBSchemaProviderEx patchedDBProvider = DBSchemaProviderExFactory.GetIDBSchemaProviderEx(null, null);
            SqlDataConnection patchedDataConnection = GetSqlDataConnection(connectionId);
            return patchedDBProvider.GetTables(patchedDataConnection, tableList);
        }

        public DBTable[] GetViews(int connectionId, string[] viewList)
        {
            IDBSchemaProviderEx patchedDBProvider = DBSchemaProviderExFactory.GetIDBSchemaProviderEx(null, null);
            SqlDataConnection patchedDataConnection = GetSqlDataConnection(connectionId);
            return patchedDBProvider.GetViews(patchedDataConnection, viewList);
        }

        public DBStoredProcedure[] GetProcedures(int connectionId, string[] procedureList)
        {
            IDBSchemaProviderEx patchedDBProvider = DBSchemaProviderExFactory.GetIDBSchemaProviderEx(null, null);
            SqlDataConnection patchedDataConnection = GetSqlDataConnection(connectionId);
            return patchedDBProvider.GetProcedures(patchedDataConnection, procedureList);
        }
        public DBTable[] LoadColumns(int connectionId, DBTable[] tables)
        {
            IDBSchemaProviderEx patchedDBProvider = DBSchemaProviderExFactory.GetIDBSchemaProviderEx(null, null);
            SqlDataConnection patchedDataConnection = GetSqlDataConnection(connectionId);
            // When no tables are given, the table list is fetched first; the columns are then
            // loaded into those same DBTable objects, which are returned.
            DBTable[] tablesR = (tables != null ? tables : GetTables(connectionId, new string[] { }));
            patchedDBProvider.LoadColumns(patchedDataConnection, tablesR);
            return tablesR;
        }

        /// <summary>
        /// schemaLoadingMode is not consulted; tables, views and procedures are always all loaded.
        /// </summary>
        public DBSchema GetSchema(int connectionId, SchemaLoadingMode schemaLoadingMode)
        {
            // These are three separate round trips, all on the same mapped connection, so the
            // first of them may be the one that creates it.
            return new DBSchema(
                GetTables(connectionId, new string[] { }),
                GetViews(connectionId, new string[] { }),
                GetProcedures(connectionId, new string[] { }));
        }

        public DBStoredProcedureResultSet GetStoredProcedureTableSchema(int connectionId, string procedureName, QueryParameter[] parameters, ConnectionOptions connectionOptions)
        {
            SqlDataConnection patchedDataConnection = GetSqlDataConnection(connectionId);
            // A data store that does not implement ISupportStoredProc makes this cast throw
            // InvalidCastException.
            ISupportStoredProc spIntf = (ISupportStoredProc)patchedDataConnection.DataStore;
            return spIntf.GetStoredProcedureTableSchema(procedureName, parameters, connectionOptions);
        }
        public ColumnarData ExecuteStoredProcedure(int connectionId, System.Threading.CancellationToken cancellationToken, string sprocName, ConnectionOptions connectionOptions, params DevExpress.Data.Filtering.OperandParameter[] parameters)
        {
            SqlDataConnection patchedDataConnection = GetSqlDataConnection(connectionId);
            // Data calls get a columnar loader for the mapped connection's data store and delegate
            // to it.
            IColumnarDataLoader columnarDataLoader = ColumnarDataLoaderFactory.GetColumnarDataLoader(patchedDataConnection.DataStore);
            return columnarDataLoader.ExecuteStoredProcedure(cancellationToken, sprocName, connectionOptions, parameters);
        }
        public ColumnarData SelectData(int connectionId, System.Threading.CancellationToken cancellationToken,
                DevExpress.Xpo.DB.Helpers.Query query, ColumnDescription[] columns, ConnectionOptions connectionOptions)
        {
            cancellationToken = new System.Threading.CancellationToken();
            SqlDataConnection patchedDataConnection = GetSqlDataConnection(connectionId);
            // Null options become default ConnectionOptions before they reach the loader.
            connectionOptions = connectionOptions ?? new ConnectionOptions();
            IColumnarDataLoader columnarDataLoader = ColumnarDataLoaderFactory.GetColumnarDataLoader(patchedDataConnection.DataStore);
            return columnarDataLoader.SelectData(cancellationToken, query, columns, connectionOptions);
        }
        public ColumnDescription[] SelectSchema(int connectionId, DevExpress.Xpo.DB.Helpers.Query query, string[] columns,
                ConnectionOptions connectionOptions)
        {
            SqlDataConnection patchedDataConnection = GetSqlDataConnection(connectionId);
            IColumnarDataLoader columnarDataLoader = ColumnarDataLoaderFactory.GetColumnarDataLoader(patchedDataConnection.DataStore);
            return columnarDataLoader.SelectSchema(query, columns, connectionOptions);
        }
        /// <summary>
        /// Reads every row of the query as strings. Each row normally holds columnCount values. If
        /// converting any column throws, the row keeps the values read so far plus one trailing
        /// null, and reading continues with the next row. For example, with columnCount 3 and a
        /// failure at column 1, the row is [v0, null].
        /// </summary>
        public List<List<string>> ColumnarDataLoaderReadColumn(int connectionId, Query query, ConnectionOptions connectionOptions, int columnCount)
        {
            SqlDataConnection patchedDataConnection = GetSqlDataConnection(connectionId);
            List<List<string>> result = new List<List<string>>();
            IColumnarDataLoader columnarDataLoader = ColumnarDataLoaderFactory.GetColumnarDataLoader(patchedDataConnection.DataStore);
            columnarDataLoader.ProcessQuery(System.Threading.CancellationToken.None, query,
                (reader, cancellationToken) =>
                {
                    while (reader.Read())
                    {
                        List<string> row = new List<string>();
                        try
                        {
                            for (int i = 0; i < columnCount; ++i)
                            {
                                row.Add(GetString(reader, i));
                            }
                        }
                        catch
                        {
                            row.Add(null);
                        }
                        result.Add(row);
                    }
                }, connectionOptions);
            return result;
        }
        /// <summary>
        /// Turns one field into text. String arrays and uint arrays are joined with newlines, for
        /// example uint[]{1,2} → "1\n2". Char arrays become a single string, and any other value
        /// goes through Convert.ChangeType to String.
        /// </summary>
        static string GetString(IDataReader reader, int i)
        {
            object val = reader.GetValue(i);
            if (val == null)
                return null;
            string[] strArray = val as string[];
            if (strArray != null)
                return string.Join("\n", strArray);
            char[] chArray = val as char[];
            if (chArray != null)
                return new string(chArray);
            uint[] numArray = val as uint[];
            if (numArray != null)
                return string.Join("\n", numArray.Select(x => x.ToString()));
            return Convert.ChangeType(val, TypeCode.String) as string;
        }
        /// <summary>
        /// Throws InvalidOperationException unless the id maps to an Oracle provider; an unknown id
        /// also throws, because its null provider fails the type check.
        /// </summary>
        public string OracleConnectionProviderGetCurrentUser(int connectionId)
        {
            ConnectionProviderSql connectionProvider = GetConnectionProviderSql(connectionId);
            if (!(connectionProvider is BaseOracleConnectionProvider))
                throw new InvalidOperationException("Expected Oracle Connection Provider");
            return (connectionProvider as BaseOracleConnectionProvider)?.ObjectsOwner;
        }

        /// <summary>
        /// Follows the same Oracle check as above, then reports whether sys users are available.
        /// </summary>
        public bool OracleConnectionProviderCheckSysUsers(int connectionId)
        {
            ConnectionProviderSql connectionProvider = GetConnectionProviderSql(connectionId);
            if (!(connectionProvider is BaseOracleConnectionProvider))
                throw new InvalidOperationException("Expected Oracle Connection Provider");
            return (connectionProvider as BaseOracleConnectionProvider)?.SysUsersAvailable ?? false;
        }

        /// <summary>
        /// Follows the same rule for MySql providers; case sensitivity is decided by the provider
        /// using the given options.
        /// </summary>
        public bool MySqlConnectionIsCaseSensitive(int connectionId, ConnectionOptions connectionOptions)
        {
            ConnectionProviderSql connectionProvider = GetConnectionProviderSql(connectionId);
            if (!(connectionProvider is DataAccessMySqlConnectionProvider))
                throw new InvalidOperationException("Expected DataAccess MySql Connection Provider");
            return (connectionProvider as DataAccessMySqlConnectionProvider)?.IsCaseSensitive(connectionOptions) ?? false;
        }

        /// <summary>
        /// Disposes only the factory-provided objects. Exceptions from each object are swallowed,
        /// so one failure does not stop the rest from being disposed.
        /// </summary>
        public void Dispose()
        {
            foreach (IDisposable obj in DisposableObjects)
            {
                try
                {
                    obj.Dispose();
                }
                catch { }
            }
        }
    }
    /// <summary>
    /// Holds the inputs of one CreateConnectionCore call, in a form that can be replayed to rebuild
    /// the connection.
    /// </summary>
    class ConnectonDetailsInfo
    {
        public string ConnectionString { get; set; }
        public Dictionary<string, string> Parameters { get; set; }
        public string ProviderKey { get; set; }

        public AutoCreateOption AutoCreateOption { get; set; }

        /// <summary>
        /// Shows only the provider key, so logging this object never writes the connection string
        /// or parameters.
        /// </summary>
        public override string ToString()
        {
            return "ProviderKey=" + (ProviderKey != null ? ProviderKey : "NULL") + ", ...";
        }
    }
    /// <summary>
    /// Plain property bag standing in for a connection-parameters UI, so a provider strategy can
    /// read settings from it. GetDatabases sets only server, port, user, password and the MySQL SSL
    /// mode; every other property keeps its default.
    /// </summary>
    class StubConnectionParametersControl : IConnectionParametersControl
    {
        public bool ServerBased { get; set; }
        public string FileName { get; set; }
        public string ServerName { get; set; }
        public string ServerNameLookup { get; set; }
        public string Port { get; set; }
        public MsSqlAuthorizationType AuthTypeMsSql { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string Database { get; set; }
        public string CustomString { get; set; }
        public string ProjectID { get; set; }
        public string DataSetID { get; set; }
        public BigQueryAuthorizationType AuthTypeBigQuery { get; set; }
        public string KeyFileName { get; set; }
        public string ServiceEmail { get; set; }
        public string OAuthClientID { get; set; }
        public string OAuthClientSecret { get; set; }
        public string OAuthRefreshToken { get; set; }
        public string Hostname { get; set; }
        public AdvantageServerType ServerTypeAdvantage { get; set; }
        public MySqlSslMode MySqlSslMode { get; set; }
        public string ClientLibrary { get; set; }
        public OracleProviderType ProviderTypeOracle { get; set; }
        public bool IsMongoSRVRecord { get; set; }
        public MongoDBAuthenticationType AuthTypeMongo { get; set; }
        public string AuthDataBaseNameMongo { get; set; }
        public string Principal { get; set; }
        public string ServiceName { get; set; }
        public string Dsn { get; set; }
        public bool CanonicalizeHostName { get; set; }
    }
}
