// Stand-in for DevExpress.DataAccess' data connections (outside code, not served): SQL connections over
// the Xpo stand-in's providers, JSON and MongoDB connections, and the connection-provider services
// part 008 (ReportDesignExternalTool) implements or calls.
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Data;
using System.Data.Common;
using System.Linq;
using DevExpress.Data.Entity;
using DevExpress.DataAccess.ConnectionParameters;
using DevExpress.DataAccess.Native.Sql;
using DevExpress.DataAccess.Native.Sql.ConnectionProviders;
using DevExpress.Xpo.DB;

namespace DevExpress.DataAccess {
    /// <summary>A data source of a report: it carries its own services.</summary>
    public class DataComponentBase : ServiceContainer {
        public string Name { get; set; }
    }
}

namespace DevExpress.Xpo {
    public class XPObjectSource : DevExpress.DataAccess.DataComponentBase {
        public IConnectionStringsProvider ConnectionStringsProvider { get; set; }
    }
}

namespace DevExpress.DataAccess.ConnectionParameters {
    public abstract class DataConnectionParametersBase { }

    /// <summary>Parameters given as a provider key and a connection string.</summary>
    public class CustomStringConnectionParameters : DataConnectionParametersBase {
        public CustomStringConnectionParameters(string providerKey, string connectionString) {
            ProviderKey = providerKey;
            ConnectionString = connectionString;
        }
        public string ProviderKey { get; }
        public string ConnectionString { get; }
    }

    public enum MsSqlAuthorizationType { Windows, SqlServer }
    public enum BigQueryAuthorizationType { OAuth, PrivateKeyFile }
    public enum AdvantageServerType { Local, Remote }
    public enum MySqlSslMode { None, Preferred, Required, VerifyCA, VerifyFull }
    public enum OracleProviderType { Default, ODP, ODPManaged }
    public enum MongoDBAuthenticationType { None, SCRAMSHA1, SCRAMSHA256 }
}

namespace DevExpress.DataAccess.Sql {
    public class ConnectionOptions {
        public bool CloseConnection { get; set; } = true;
        public int? CommandTimeout { get; set; }
    }

    public class QueryParameter {
        public string Name { get; set; }
        public Type Type { get; set; }
        public object Value { get; set; }
    }

    public enum SchemaLoadingMode { Full, TablesAndViews, StoredProcedures }

    public class ColumnDescription {
        public string Name { get; set; }
        public string TypeName { get; set; }
    }

    /// <summary>Rows read column by column.</summary>
    public class ColumnarData {
        public ColumnDescription[] Columns { get; set; }
        public List<object[]> Values { get; set; } = new List<object[]>();
    }

    public class DBSchema {
        public DBSchema() { }
        public DBSchema(DBTable[] tables, DBTable[] views, DBStoredProcedure[] storedProcedures) {
            Tables = tables;
            Views = views;
            StoredProcedures = storedProcedures;
        }
        public DBTable[] Tables { get; set; }
        public DBTable[] Views { get; set; }
        public DBStoredProcedure[] StoredProcedures { get; set; }

        public void SaveToXml(System.IO.Stream stream) {
            new System.Xml.Serialization.XmlSerializer(typeof(DBSchema)).Serialize(stream, this);
        }
    }

    /// <summary>A connection to an SQL data store: built from parameters, or over a ready provider.</summary>
    public class SqlDataConnection {
        public SqlDataConnection(string name, DataConnectionParametersBase parameters) {
            Name = name;
            Parameters = parameters;
        }
        public SqlDataConnection(ConnectionProviderSql provider) {
            DataStore = provider;
        }
        public string Name { get; set; }
        public DataConnectionParametersBase Parameters { get; }
        public ConnectionOptions ConnectionOptions { get; } = new ConnectionOptions();
        public IDataStore DataStore { get; private set; }
    }
}

namespace DevExpress.DataAccess.Wizard.Services {
    public interface IConnectionProviderService {
        DevExpress.DataAccess.Sql.SqlDataConnection LoadConnection(string connectionName);
    }
}

namespace DevExpress.DataAccess.Json {
    public class JsonSource {
        public Uri Uri { get; set; }
        public string Json { get; set; }
    }
    public class JsonDataConnection {
        public JsonDataConnection(JsonSource source) { Source = source; }
        public JsonSource Source { get; }
    }
    public interface IJsonDataConnectionProviderService {
        JsonDataConnection GetJsonDataConnection(string connectionName);
    }
}

namespace DevExpress.DataAccess.Native.Json {
    public static class JsonSourceConfigurationHelper {
        /// <summary>Reads "Uri=..." or "Json=..." connection strings.</summary>
        public static DevExpress.DataAccess.Json.JsonSource ParseJsonConnectionString(string connectionString) {
            var builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
            var source = new DevExpress.DataAccess.Json.JsonSource();
            if(builder.TryGetValue("Uri", out var uri))
                source.Uri = new Uri((string)uri, UriKind.RelativeOrAbsolute);
            else if(builder.TryGetValue("Json", out var json))
                source.Json = (string)json;
            else
                throw new ArgumentException("The JSON connection string has neither 'Uri' nor 'Json'.", nameof(connectionString));
            return source;
        }
    }
}

namespace DevExpress.DataAccess.Native {
    public static class AppConfigHelper {
        /// <summary>Turns a named connection string into SQL parameters when a provider serves it.</summary>
        public static bool TryCreateSqlConnectionParameters(IConnectionStringInfo info, out DataConnectionParametersBase parameters) {
            parameters = null;
            string providerKey = info?.ProviderName == "System.Data.SqlClient" ? "MSSqlServer" : info?.ProviderName;
            if(string.IsNullOrWhiteSpace(info?.RunTimeConnectionString) || DataStoreBase.GetFactory(providerKey ?? "MSSqlServer") == null)
                return false;
            parameters = new CustomStringConnectionParameters(providerKey ?? "MSSqlServer", info.RunTimeConnectionString);
            return true;
        }
    }
}

namespace DevExpress.DataAccess.Native.Sql {
    public static class DataConnectionHelper {
        public static readonly HashSet<string> KeysToObscure = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "password", "pwd", "user id", "uid", "userid" };

        /// <summary>DataAccess serves the MySql key with its own providers in place of Xpo's plain ones.</summary>
        static DataConnectionHelper() {
            DataStoreBase.Factories[DataStoreBase.Factories.FindIndex(f => f is MySqlProviderFactory)] = new DataAccessMySqlProviderFactory();
        }

        public static ProviderFactory GetProviderFactory(string providerKey) {
            return DataStoreBase.GetFactory(providerKey) ?? throw new NotSupportedException("Unknown provider key '" + providerKey + "'.");
        }

        public static string ObscureConnectionString(string connectionString) {
            var builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
            foreach(var key in builder.Keys.Cast<string>().Where(KeysToObscure.Contains).ToList())
                builder[key] = "***********";
            return builder.ConnectionString;
        }

        /// <summary>Hides the user info of a mongodb:// url.</summary>
        public static string ObscureMongoDBConnectionString(string connectionString) {
            int scheme = connectionString.IndexOf("://", StringComparison.Ordinal);
            int at = connectionString.IndexOf('@');
            if(scheme < 0 || at < scheme)
                return connectionString;
            return connectionString.Substring(0, scheme + 3) + "***:***" + connectionString.Substring(at);
        }
    }
}
