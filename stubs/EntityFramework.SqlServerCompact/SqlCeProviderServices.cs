// Stand-in for EntityFramework.SqlServerCompact's SqlCeProviderServices: EF6's provider for the invariant name
// "System.Data.SqlServerCe.4.0". The database is the file at the connection's Data Source; query and update SQL
// come from System.Data.SQLite.EF6, run through the System.Data.SqlServerCe stand-in's commands.
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Infrastructure.DependencyResolution;
using System.Data.Entity.Migrations.Sql;
using System.Data.SqlServerCe;
using System.Data.SQLite;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml;

namespace System.Data.Entity.SqlServerCompact
{
    public sealed class SqlCeProviderServices : DbProviderServices
    {
        public const string ProviderInvariantName = "System.Data.SqlServerCe.4.0";
        public static readonly SqlCeProviderServices Instance = new SqlCeProviderServices();

        private static readonly DbProviderServices sqlite =
            (DbProviderServices)((IServiceProvider)System.Data.SQLite.EF6.SQLiteProviderFactory.Instance).GetService(typeof(DbProviderServices));
        private static readonly Lazy<DbProviderManifest> manifest = new Lazy<DbProviderManifest>(CreateManifest);

        private SqlCeProviderServices()
        {
            AddDependencyResolver(new SingletonDependencyResolver<Func<MigrationSqlGenerator>>(() => new SqlCeMigrationSqlGenerator(), ProviderInvariantName));
        }

        /// <summary>
        /// SQLite's EF6 manifest with its defaults (ISO 8601 dates, Guids as text, as the connections store them).
        /// Its constructor reads the token through a System.Data.SQLite 1.0 method that 2.0 no longer has, so the
        /// manifest is set up here from its XML and its defaults.
        /// </summary>
        private static DbProviderManifest CreateManifest()
        {
            var type = typeof(System.Data.SQLite.EF6.SQLiteProviderFactory).Assembly.GetType("System.Data.SQLite.EF6.SQLiteProviderManifest", true);
            var result = FormatterServices.GetUninitializedObject(type);
            var xml = (XmlReader)type.GetMethod("GetProviderManifest", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            typeof(DbXmlEnabledProviderManifest).GetConstructor(BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(XmlReader) }, null)
                .Invoke(result, new object[] { xml });
            type.GetMethod("SetFromOptions", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(result, new object[] { null });
            return (DbProviderManifest)result;
        }

        protected override string GetDbProviderManifestToken(DbConnection connection) => "4.0";

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken) => manifest.Value;

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            var prototype = (SQLiteCommand)sqlite.CreateCommandDefinition(providerManifest, commandTree).CreateCommand();
            return CreateCommandDefinition(new SqlCeCommand(prototype));
        }

        private static string FileOf(DbConnection connection) => new SqlCeConnection(connection.ConnectionString).DataSource;

        protected override bool DbDatabaseExists(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection) =>
            File.Exists(FileOf(connection));

        /// <summary>
        /// The commandTimeout and storeItemCollection arguments are ignored, so this stub makes
        /// only an empty database file, while the library's provider also creates the model's
        /// tables from storeItemCollection.
        /// </summary>
        protected override void DbCreateDatabase(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection)
        {
            var file = FileOf(connection);
            if (File.Exists(file))
                throw new SqlCeException($"The database file already exists. [ {file} ]", new SqlCeErrorCollection(), null);
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
            using (var created = new SqlCeConnection(connection.ConnectionString))
                created.Open();
        }

        protected override void DbDeleteDatabase(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection)
        {
            if (connection.State != ConnectionState.Closed) connection.Close();
            File.Delete(FileOf(connection));
        }
    }
}
