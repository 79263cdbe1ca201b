/*
 * Answers the data-access connection lookups (SQL, JSON, MongoDB and connection-string lists) by
 * asking the designer client over its remote channel. Every lookup resolves IDesignerClient from
 * DefaultContainer.Current at call time, so it depends on ServerToolService.InitializeServices
 * having registered the client. Each call makes a fresh round trip, and nothing is cached. One
 * instance is registered under all four interfaces.
 */
using DevExpress.DataAccess.ConnectionParameters;
using DevExpress.DataAccess.Json;
using DevExpress.DataAccess.MongoDB;
using DevExpress.DataAccess.Native;
using DevExpress.DataAccess.Native.Json;
using DevExpress.DataAccess.Native.Sql;
using DevExpress.DataAccess.Sql;
using DevExpress.DataAccess.Wizard.Services;
using DevExpress.Data.Entity;
using DevExpress.DalratraReports.Design.Tool.Services;
using DevExpress.DalratraReports.Design.VSCore;
using DevExpress.DalratraReports.Design.VSCore.DataContracts;
using DevExpress.DalratraReports.Service.Native.ServiceContainer;
using System;
using System.Linq;
using System.Reflection;
using DevExpress.DalratraPrinting.Native.Extensions;

namespace ReportDesignExternalTool.Services {
    class RemoteConnectionProviderService : IConnectionProviderService, IJsonDataConnectionProviderService, IConnectionStringsProvider, IMongoDBConnectionProviderService {
        private readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Returns null when the client knows no connection of that name. Otherwise the whole
        /// connection string is parsed as a JSON source configuration.
        /// </summary>
        public JsonDataConnection GetJsonDataConnection(string connectionName) {
            log.Info("OnGetJsonDataConnection: connectionName=" + connectionName);
            var info = GetConnectionStringInfo(connectionName);
            if(info == null) {
                log.Warn("OnGetJsonDataConnection: connection not found.");
                return null;
            }
            log.Info("OnGetJsonDataConnection: connectionString resolved: '" + GetConnectionStringForLog(info.ConnectionString) + "'");

            string connectionString = info.ConnectionString;

            return new JsonDataConnection(JsonSourceConfigurationHelper.ParseJsonConnectionString(connectionString));
        }

        public SqlDataConnection LoadConnection(string connectionName) {
            log.Info("OnLoadSqlConnection: connectionName=" + connectionName);

            var info = GetConnectionStringInfo(connectionName);
            if(info == null) {
                log.Warn("OnLoadSqlConnection: connection not found.");
                return null;
            }

            log.Info("OnLoadSqlConnection: connectionString resolved: '" + GetConnectionStringForLog(info.ConnectionString) + "'");

            // The name, provider and run-time string are wrapped in a ConnectionStringInfo so
            // AppConfigHelper can build typed SQL connection parameters. When it cannot, null is
            // returned, the same as for an unknown name.
            DataConnectionParametersBase parameters;
            var csInfo = new ConnectionStringInfo {
                RunTimeConnectionString = info.ConnectionString,
                ProviderName = info.ProviderName,
                Name = connectionName,
            };

            if(!AppConfigHelper.TryCreateSqlConnectionParameters(csInfo, out parameters))
                return null;

            return new SqlDataConnection(connectionName, parameters);
        }

        /// <summary>
        /// An explicit implementation, reached only through IMongoDBConnectionProviderService,
        /// because the public LoadConnection returns SQL connections. The raw string is handed to
        /// MongoDBDataConnection unchanged.
        /// </summary>
        MongoDBDataConnection IMongoDBConnectionProviderService.LoadConnection(string connectionName) {
            log.Info("OnLoadMongoDBDataConnection: connectionName=" + connectionName);

            var info = GetConnectionStringInfo(connectionName);
            if(info == null) {
                log.Warn("OnLoadMongoDBDataConnection: connection not found.");
                return null;
            }
            log.Info("OnGetJsonDataConnection: connectionString resolved: '" + GetConnectionStringForLog(info.ConnectionString) + "'");

            string connectionString = info.ConnectionString;
            return new MongoDBDataConnection(connectionString);
        }

        /// <summary>
        /// Copies the name, provider and string of each config-file connection the designer client
        /// reports into a ConnectionStringInfo. GetConnections returns this same list.
        /// </summary>
        public IConnectionStringInfo[] GetConfigFileConnections() {
            var designerClient = DefaultContainer.Current.Resolve<IDesignerClient>();
            var connections = designerClient.GetConfigFileConnectionsAsync().Await();
            var configFileConnections = connections.Select(x => new ConnectionStringInfo() 
            {
                Name = x.Name,
                ProviderName = x.ProviderName,
                RunTimeConnectionString = x.ConnectionString,
            }).ToArray();
            return configFileConnections;
        }

        public IConnectionStringInfo[] GetConnections()
        {
            return GetConfigFileConnections();
        }

        /// <summary>
        /// Null when the connection is unknown.
        /// </summary>
        public string GetConnectionString(string connectionStringName)
        {
            return GetConnectionStringInfo(connectionStringName)?.ConnectionString;
        }

        /// <summary>
        /// The async client call is turned into a direct result with Await(), since the interface
        /// members implemented here return values rather than tasks.
        /// </summary>
        private ConnectionStringInformation GetConnectionStringInfo(string connectionName) {
            var designerClient = DefaultContainer.Current.Resolve<IDesignerClient>();
            var task = designerClient.GetConnectionStringInfoAsync(connectionName);
            return task.Await();
        }

        IConnectionStringInfo IConnectionStringsProvider.GetConnectionStringInfo(string connectionStringName) {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Masks the string with ObscureMongoDBConnectionString, then keeps at most 20 characters.
        /// A 35-character result is logged as its first 20 characters followed by "...". Null,
        /// empty or whitespace input is logged as "NULL".
        /// </summary>
        private string GetConnectionStringForLog(string connectionString) {
            if(string.IsNullOrWhiteSpace(connectionString)) {
                return "NULL";
            }

            connectionString = DataConnectionHelper.ObscureMongoDBConnectionString(connectionString);
            if(connectionString.Length > 20) {
                connectionString = connectionString.Substring(0, 20) + "...";
            }
            return connectionString;
        }
    }
}
