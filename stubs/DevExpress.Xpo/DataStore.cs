// Stand-in for DevExpress.Xpo's data-store layer (outside code, not served): providers that wrap an
// ADO.NET connection, created by key through a provider factory (MSSqlServer; MySql through the
// MySqlConnector package), and the schema types part 008 uses.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;

namespace DevExpress.Xpo.DB {
    public enum AutoCreateOption { DatabaseAndSchema, SchemaOnly, None, SchemaAlreadyExists }

    public interface IDataStore {
        AutoCreateOption AutoCreateOption { get; }
    }

    /// <summary>A data store over one ADO.NET connection.</summary>
    public class ConnectionProviderSql : IDataStore {
        /// <summary>
        /// Unlike XPO's ConnectionProviderSql, which runs queries and schema updates over its
        /// connection, this stub only keeps the connection and the create option it is given.
        /// </summary>
        public ConnectionProviderSql(IDbConnection connection, AutoCreateOption autoCreateOption) {
            Connection = connection;
            AutoCreateOption = autoCreateOption;
        }
        public IDbConnection Connection { get; }
        public AutoCreateOption AutoCreateOption { get; }
    }

    public class BaseOracleConnectionProvider : ConnectionProviderSql {
        public BaseOracleConnectionProvider(IDbConnection connection, AutoCreateOption autoCreateOption) : base(connection, autoCreateOption) { }
        /// <summary>The schema owner: the connection's user id.</summary>
        public string ObjectsOwner => new DbConnectionStringBuilder { ConnectionString = Connection.ConnectionString }.TryGetValue("User Id", out var user) ? user as string : null;
        public bool SysUsersAvailable { get; set; }
    }

    /// <summary>Creates providers for one provider key.</summary>
    public abstract class ProviderFactory {
        public abstract string ProviderKey { get; }
        protected abstract IDbConnection CreateConnection(string connectionString);
        /// <summary>
        /// Every factory here falls back to this plain ConnectionProviderSql. XPO's own factories
        /// instead return their database's provider, such as MSSqlConnectionProvider for
        /// MSSqlServer.
        /// </summary>
        protected virtual IDataStore CreateProvider(IDbConnection connection, AutoCreateOption autoCreateOption) => new ConnectionProviderSql(connection, autoCreateOption);

        public IDataStore CreateProviderFromString(string connectionString, AutoCreateOption autoCreateOption, out IDisposable[] objectsToDisposeOnDisconnect) {
            var connection = CreateConnection(connectionString);
            objectsToDisposeOnDisconnect = new IDisposable[] { connection };
            return CreateProvider(connection, autoCreateOption);
        }
        public IDataStore CreateProvider(Dictionary<string, string> parameters, AutoCreateOption autoCreateOption, out IDisposable[] objectsToDisposeOnDisconnect) {
            var builder = new DbConnectionStringBuilder();
            foreach(var pair in parameters)
                builder[pair.Key] = pair.Value;
            return CreateProviderFromString(builder.ConnectionString, autoCreateOption, out objectsToDisposeOnDisconnect);
        }
    }

    public class MSSqlProviderFactory : ProviderFactory {
        public override string ProviderKey => "MSSqlServer";
        protected override IDbConnection CreateConnection(string connectionString) => new SqlConnection(connectionString);
    }

    /// <summary>MySQL and MariaDB servers, through MySqlConnector.</summary>
    public class MySqlProviderFactory : ProviderFactory {
        public override string ProviderKey => "MySql";
        protected override IDbConnection CreateConnection(string connectionString) => new MySqlConnector.MySqlConnection(connectionString);
    }

    /// <summary>The provider factories known to this process, by key.</summary>
    public static class DataStoreBase {
        /// <summary>
        /// Only these two factories are listed, so GetFactory finds just the MSSqlServer and MySql
        /// keys. XPO itself also has factories for the other databases it supports.
        /// </summary>
        public static readonly List<ProviderFactory> Factories = new List<ProviderFactory> { new MSSqlProviderFactory(), new MySqlProviderFactory() };
        public static ProviderFactory GetFactory(string providerKey) => Factories.FirstOrDefault(f => f.ProviderKey == providerKey);
    }

    public class DBColumn {
        public string Name { get; set; }
        public string ColumnType { get; set; }
    }
    public class DBTable {
        public DBTable() { }
        public DBTable(string name) { Name = name; }
        public string Name { get; set; }
        public List<DBColumn> Columns { get; set; } = new List<DBColumn>();
        public bool IsView { get; set; }
    }
    public class DBStoredProcedureArgument {
        public string Name { get; set; }
        public string Type { get; set; }
    }
    public class DBStoredProcedure {
        public string Name { get; set; }
        public List<DBStoredProcedureArgument> Arguments { get; set; } = new List<DBStoredProcedureArgument>();
    }
    public class DBStoredProcedureResultSet {
        public List<DBColumn> Columns { get; set; } = new List<DBColumn>();
    }
}

namespace DevExpress.Xpo.DB.Helpers {
    /// <summary>An SQL text with its parameter names and values.</summary>
    public class Query {
        public Query() { }
        public Query(string sql) { Sql = sql; }
        public string Sql { get; set; }
        public List<string> ParametersNames { get; set; } = new List<string>();
        public List<object> Parameters { get; set; } = new List<object>();
    }
}
