/*
 * Keeps MongoDB clients and databases in lists and hands out their list indexes as integer
 * handles. A client handle comes from a connection string or from XML parameters. A database
 * handle comes from a client handle, and collection queries take a database handle. Closing a
 * client sets its slot and the slots of its databases to null instead of removing them, so the
 * remaining handles keep their indexes.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Linq;
using DevExpress.DataAccess.ConnectionParameters;
using DevExpress.DataAccess.MongoDB;
using DevExpress.DataAccess.Native.MongoDB;
using DevExpress.DalratraReports.Design.Tool.Services.LoggerProviders;
using DevExpress.DalratraReports.Design.VSCore.WizardServices.RemoteConnection;

namespace DevExpress.DalratraReports.Design.Tool.Services {
	public class RemoteMongoDBService : IRemoteMongoDBService, IDisposable {
		readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		/// <summary>
		/// The index in this list is the connection id returned by CreateMongoDBClient. A closed
		/// client leaves a null slot in place.
		/// </summary>
		List<IMongoDBClient> clients = new List<IMongoDBClient>();
		List<IMongoDBDatabase> databases = new List<IMongoDBDatabase>();
		/// <summary>
		/// Maps a connection id to the ids of the databases created through it. CloseMongoDBClient
		/// uses this map to null those database slots along with the client.
		/// </summary>
		Dictionary<int, List<int>> databasesForClient = new Dictionary<int, List<int>>();

		List<IDisposable> DisposableObjects = new List<IDisposable>();

		public RemoteMongoDBService() {}

		IMongoDBClient GetClient(int connectionId) {
			// The range check rejects negative and past-the-end ids and returns null for them. A
			// closed id passes the check but returns its null slot, so every caller has to test
			// for null in either case.
			if(connectionId < clients.Count && connectionId >= 0) {
				var client = clients[connectionId];
				log.Info($"GetClient: connectionId={connectionId}, return '{client?.GetType().FullName ?? "NULL"}'");
				return client;
			} else
				log.Error($"GetClient: ConnectionId({connectionId}) is out of range (connections.Count = {clients.Count})");
			return null;
		}

		IMongoDBDatabase GetDatabaseObject(int databaseId) {
			if(databaseId < databases.Count && databaseId >= 0) {
				var database = databases[databaseId];
				log.Info($"GetDatabaseObject: connectionId={databaseId}, return '{database?.GetType().FullName ?? "NULL"}'");
				return database;
			} else
				log.Error($"GetDatabaseObject: ConnectionId({databaseId}) is out of range (connectionProviders.Count = {databases.Count})");
			return null;
		}

		public bool CheckMongoDBDependency() {
			return MongoDBUrlBuilder.TryLoadDependency(true);
		}

		/// <summary>
		/// Throws for a null or blank input. Otherwise it builds the connection string from the XML
		/// form of the connection parameters.
		/// </summary>
		public string MongoDBGetConnectionString(string xmlParameters, bool blackoutCredentials) {
			if(string.IsNullOrWhiteSpace(xmlParameters))
				throw new ArgumentNullException(nameof(xmlParameters));
			MongoDBConnectionParametersBase connectionParameters;
			var xElem = XElement.Parse(xmlParameters);
			// An element carrying a ConnectionString attribute loads as custom parameters. Any
			// other element loads as host and port parameters.
			if(xElem.Attribute("ConnectionString") != null)
				connectionParameters = new MongoDBCustomConnectionParameters();
			else
				connectionParameters = new MongoDBConnectionParameters();
			connectionParameters.LoadFromXml(xElem);
			// When credentials are to be hidden, custom strings have their credentials cleared.
			// Other parameters are rebuilt from only the host, port and SRV flag, so no other URL
			// part appears in the result.
			if(blackoutCredentials) {
				if(connectionParameters is MongoDBCustomConnectionParameters connParameters) {
					connParameters.ClearCredentials(true);
					return connParameters.GetConnectionString();
				} else {
					var urlBuilder = connectionParameters.GetUrlBuilder();
					return new MongoDBUrlBuilder(urlBuilder.Host, urlBuilder.Port, urlBuilder.IsSvr).Url;
				}
			}
			return connectionParameters.GetConnectionString();
		}

		/// <summary>
		/// Returns null when the builder throws on the input. Otherwise it returns the URL as the
		/// builder re-renders it.
		/// </summary>
		public string ValidateMongoDBConnectionString(string connectionString) {
			string validatedConnectionString = null;
			try {
				validatedConnectionString = new MongoDBUrlBuilder(connectionString).Url;
			} catch {}
			return validatedConnectionString;
		}

		public int CreateMongoDBClient(string connectionString) {
			if(string.IsNullOrWhiteSpace(connectionString))
				throw new ArgumentNullException(nameof(connectionString));
			var schemeEnd = connectionString.IndexOf("://", StringComparison.Ordinal);
			var shortConnstring = (schemeEnd >= 0 ? connectionString.Substring(0, schemeEnd + 3) : string.Empty) + "...";
			log.Info($"CreateClient: connectionString='{shortConnstring}'");
			try {
				var connection = new MongoDBClient(connectionString);
				clients.Add(connection);
				log.Info($"CreateClient: connection type = '{connection?.GetType().FullName ?? "NULL"}'");
				// The new id is the client's index, so the third client created gets id 2.
				return clients.Count - 1;
			} catch(Exception ex) {
				log.Error($"CreateClient: connectionString='{shortConnstring}': ERROR: {ex}");
				// The failure is logged and then rethrown, so no id is returned and nothing is
				// added to the list.
				throw;
			}
		}

		public int CreateMongoDBClientByParameters(string xmlParameters) {
			var connectionString = this.MongoDBGetConnectionString(xmlParameters, false);
			return CreateMongoDBClient(connectionString);
		}

		/// <summary>
		/// Closing an out-of-range id only logs an error. Closing an id a second time finds null
		/// slots and changes nothing. The entry in databasesForClient stays in place.
		/// </summary>
		public void CloseMongoDBClient(int connectionId) {
			IMongoDBClient client = GetClient(connectionId);
			if(client != null)
				clients[connectionId] = null;
			if(databasesForClient.ContainsKey(connectionId)) {
				foreach(var databaseId in databasesForClient[connectionId]) {
					IMongoDBDatabase database = GetDatabaseObject(databaseId);
					if(database != null)
						databases[databaseId] = null;
				}
			}
		}

		public void CheckMongoDBConnection(int connectionId) {
			var connection = GetClient(connectionId);
			// Both unknown and already closed ids end up here.
			if(connection == null)
				throw new System.InvalidOperationException("Client does not found!");
			connection.CheckConnection(System.Threading.CancellationToken.None);
		}

		public List<string> MongoDBListDatabaseNames(int connectionId) {
			var connection = GetClient(connectionId);
			if(connection == null)
				throw new System.InvalidOperationException("Client does not found!");
			return connection.ListDatabaseNames(System.Threading.CancellationToken.None);
		}

		/// <summary>
		/// The name is checked before the client, so a blank name throws ArgumentNullException even
		/// for an invalid connection id.
		/// </summary>
		public int CreateMongoDBDatabase(int connectionId, string databaseName) {
			if(string.IsNullOrWhiteSpace(databaseName))
				throw new ArgumentNullException(nameof(databaseName));
			var client = GetClient(connectionId);
			if(client == null)
				throw new System.InvalidOperationException("Client does not found!");
			log.Info($"CreateDatabase: connectionId='{connectionId}', databaseName='{databaseName}'");
			try {
				var database = client.GetDatabase(databaseName);
				databases.Add(database);
				log.Info($"CreateDatabase: connection type = '{database?.GetType().FullName ?? "NULL"}'");
				// The new database id is recorded under its connection so that CloseMongoDBClient
				// can null it later.
				if(databasesForClient.ContainsKey(connectionId))
					databasesForClient[connectionId].Add(databases.Count - 1);
				else
					databasesForClient.Add(connectionId, new List<int> { databases.Count - 1 });
				return databases.Count - 1;
			} catch(Exception ex) {
				log.Error($"CreateDatabase: connectionId='{connectionId}', databaseName='{databaseName}': ERROR: {ex}");
				throw;
			}
		}

		/// <summary>
		/// A closed database handle, or one whose client was closed, has a null slot and leads to
		/// the exception below.
		/// </summary>
		public List<string> MongoDBListCollectionNames(int databaseId) {
			var database = GetDatabaseObject(databaseId);
			if(database == null)
				throw new System.InvalidOperationException("Client does not found!");
			return database.ListCollectionNames();
		}

		/// <summary>
		/// Gets the element type description of the named collection and returns its saved XML as a
		/// string.
		/// </summary>
		public string MongoDBDatabaseGetCollectionElementType(int databaseId, string collectionName) {
			var database = GetDatabaseObject(databaseId);
			if(database == null)
				throw new System.InvalidOperationException("Client does not found!");
			var element = database.GetCollectionElementType(collectionName, System.Threading.CancellationToken.None);
			string result = null;
			using(var stringWriter = new System.IO.StringWriter()) {
				element.SaveToXml().Save(stringWriter);
				result = stringWriter.ToString();
			}
			return result;
		}

		public void Dispose() {
			foreach(var disposable in DisposableObjects) {
				try {
					disposable.Dispose();
				}
				catch { }
			}
		}
	}
}
