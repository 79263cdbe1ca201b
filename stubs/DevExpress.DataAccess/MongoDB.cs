// Stand-in for DevExpress.DataAccess' MongoDB support (outside code, not served): connection
// parameters and url building, with clients and databases handed on to the MongoDB.Driver package.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using MongoDB.Bson;
using MongoDB.Driver;
using MongoDB.Driver.Core.Configuration;

namespace DevExpress.DataAccess.MongoDB {
    public class MongoDBDataConnection {
        public MongoDBDataConnection(string connectionString) { ConnectionString = connectionString; }
        public string ConnectionString { get; }
    }
    public interface IMongoDBConnectionProviderService {
        MongoDBDataConnection LoadConnection(string connectionName);
    }
}

namespace DevExpress.DataAccess.ConnectionParameters {
    public abstract class MongoDBConnectionParametersBase {
        public abstract void LoadFromXml(XElement element);
        public abstract string GetConnectionString();
        public DevExpress.DataAccess.Native.MongoDB.MongoDBUrlBuilder GetUrlBuilder() => new DevExpress.DataAccess.Native.MongoDB.MongoDBUrlBuilder(GetConnectionString());
    }

    /// <summary>Parameters given as a whole mongodb:// connection string.</summary>
    public class MongoDBCustomConnectionParameters : MongoDBConnectionParametersBase {
        public string ConnectionString { get; set; }
        public override void LoadFromXml(XElement element) { ConnectionString = (string)element.Attribute("ConnectionString"); }
        public override string GetConnectionString() => ConnectionString;
        public void ClearCredentials(bool clear) {
            if(!clear)
                return;
            var url = new MongoUrlBuilder(ConnectionString) { Username = null, Password = null };
            ConnectionString = url.ToString();
        }
    }

    /// <summary>Parameters given as host, port and SRV flag, with optional credentials.</summary>
    public class MongoDBConnectionParameters : MongoDBConnectionParametersBase {
        public string HostName { get; set; }
        public int Port { get; set; }
        public bool IsSRV { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public override void LoadFromXml(XElement element) {
            HostName = (string)element.Attribute("HostName");
            Port = (int?)element.Attribute("Port") ?? 27017;
            IsSRV = (bool?)element.Attribute("IsSRV") ?? false;
            UserName = (string)element.Attribute("UserName");
            Password = (string)element.Attribute("Password");
        }
        public override string GetConnectionString() {
            var url = new DevExpress.DataAccess.Native.MongoDB.MongoDBUrlBuilder(HostName, Port, IsSRV);
            if(string.IsNullOrEmpty(UserName))
                return url.Url;
            return new MongoUrlBuilder(url.Url) { Username = UserName, Password = Password }.ToString();
        }
    }
}

namespace DevExpress.DataAccess.Native.MongoDB {
    public class MongoDBUrlBuilder {
        public MongoDBUrlBuilder(string url) {
            var builder = new MongoUrlBuilder(url);
            Host = builder.Server.Host;
            Port = builder.Server.Port;
            IsSvr = builder.Scheme == ConnectionStringScheme.MongoDBPlusSrv;
            Url = builder.ToString();
        }
        public MongoDBUrlBuilder(string host, int port, bool isSrv) {
            Host = host;
            Port = port;
            IsSvr = isSrv;
            Url = isSrv ? "mongodb+srv://" + host : "mongodb://" + host + ":" + port;
        }
        public string Host { get; }
        public int Port { get; }
        public bool IsSvr { get; }
        public string Url { get; }

        /// <summary>True when the MongoDB driver can be loaded.</summary>
        public static bool TryLoadDependency(bool throwOnError) {
            try {
                return typeof(MongoClient).Assembly != null;
            } catch {
                if(throwOnError)
                    throw;
                return false;
            }
        }
    }

    public interface IMongoDBClient {
        void CheckConnection(CancellationToken cancellationToken);
        List<string> ListDatabaseNames(CancellationToken cancellationToken);
        IMongoDBDatabase GetDatabase(string databaseName);
    }

    public class MongoDBClient : IMongoDBClient {
        readonly MongoClient client;
        public MongoDBClient(string connectionString) { client = new MongoClient(connectionString); }
        public void CheckConnection(CancellationToken cancellationToken) {
            client.GetDatabase("admin").RunCommand<BsonDocument>(new BsonDocument("ping", 1), cancellationToken: cancellationToken);
        }
        public List<string> ListDatabaseNames(CancellationToken cancellationToken) => client.ListDatabaseNames(cancellationToken).ToList();
        public IMongoDBDatabase GetDatabase(string databaseName) => new MongoDBDatabase(client.GetDatabase(databaseName));
    }

    public interface IMongoDBDatabase {
        List<string> ListCollectionNames();
        MongoDBElementType GetCollectionElementType(string collectionName, CancellationToken cancellationToken);
    }

    class MongoDBDatabase : IMongoDBDatabase {
        readonly IMongoDatabase database;
        public MongoDBDatabase(IMongoDatabase database) { this.database = database; }
        public List<string> ListCollectionNames() => database.ListCollectionNames().ToList();
        /// <summary>The fields of the collection's first document and their BSON types.</summary>
        public MongoDBElementType GetCollectionElementType(string collectionName, CancellationToken cancellationToken) {
            var document = database.GetCollection<BsonDocument>(collectionName).Find(new BsonDocument()).FirstOrDefault(cancellationToken);
            var type = new MongoDBElementType { Name = collectionName };
            if(document != null)
                type.Fields.AddRange(document.Elements.Select(e => Tuple.Create(e.Name, e.Value.BsonType.ToString())));
            return type;
        }
    }

    public class MongoDBElementType {
        public string Name { get; set; }
        public List<Tuple<string, string>> Fields { get; } = new List<Tuple<string, string>>();
        public XElement SaveToXml() => new XElement("ElementType", new XAttribute("Name", Name ?? ""),
            Fields.Select(f => new XElement("Field", new XAttribute("Name", f.Item1), new XAttribute("Type", f.Item2))));
    }
}
