/*
 * Finds the migration classes in the running assembly by reflection, creates instances of them and
 * maps between migration ids and instances; ids can also be AES-encrypted and decrypted with one
 * fixed key.
 */
using System.Collections.Generic;
using System.Data.Entity.Migrations;
using System.Data.Entity.Migrations.Infrastructure;
using System.Linq;
using System.Reflection;

namespace Audit.Migrations
{
    public static class MigrationUtilities
    {
        private const string MIGRATION_ID_SECRET = "<MIGRATION_ID_SECRET>";

        #region Migration utilities
        public static IEnumerable<TypeInfo> GetMigrationTypeInfos()
        {
            // Matches only types whose direct base class is DbMigration, so a class deriving from
            // DbMigration through another class is skipped.
            return Assembly.GetExecutingAssembly().DefinedTypes.Where(ti => ti.UnderlyingSystemType.BaseType == typeof(System.Data.Entity.Migrations.DbMigration));
        }

        public static System.Data.Entity.Migrations.DbMigration GetMigrationInstance(TypeInfo migrationInfo)
        {
            return (System.Data.Entity.Migrations.DbMigration)Assembly.GetExecutingAssembly().CreateInstance(migrationInfo.FullName);
        }

        public static List<string> GetMigrationIds()
        {
            // Creates a new instance of every migration just to read its id; each must implement
            // IMigrationMetadata or the cast throws.
            return GetMigrationTypeInfos().Select(m => ((IMigrationMetadata)GetMigrationInstance(m)).Id).ToList();
        }
        #endregion

        /// <summary>
        /// Migration ids are scrambled so they are not readable in the export
        /// </summary>
        public static string ScrambleMigrationId(string migrationId) => CalvoMex.Utils.Crypto.EncryptStringAES(migrationId, MIGRATION_ID_SECRET);

        public static string UnscrambleMigrationId(string scrambledId) => CalvoMex.Utils.Crypto.DecryptStringAES(scrambledId, MIGRATION_ID_SECRET);

        public static DbMigration GetMigrationFor(string migrationId)
        {
            // First throws InvalidOperationException when no migration has the given id.
            return GetMigrationTypeInfos().Select(m => GetMigrationInstance(m)).First(m => ((IMigrationMetadata)m).Id == migrationId);
        }
    }
}
