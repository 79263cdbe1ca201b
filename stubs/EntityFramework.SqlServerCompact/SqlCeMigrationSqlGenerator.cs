// Stand-in for EntityFramework.SqlServerCompact's SqlCeMigrationSqlGenerator: turns EF6 migration operations into
// SQL for the SQLite file behind the System.Data.SqlServerCe stand-in. SQLite takes foreign keys only in CREATE TABLE,
// so those of a table created in the same migration go there; "dbo." is dropped from names, as SQL Server Compact does.
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Migrations.Model;
using System.Data.Entity.Migrations.Sql;
using System.Globalization;
using System.Linq;
using System.Text;

namespace System.Data.Entity.SqlServerCompact
{
    public class SqlCeMigrationSqlGenerator : MigrationSqlGenerator
    {
        public override IEnumerable<MigrationStatement> Generate(IEnumerable<MigrationOperation> migrationOperations, string providerManifestToken)
        {
            var operations = migrationOperations.ToList();
            var created = new HashSet<string>(operations.OfType<CreateTableOperation>().Select(t => Name(t.Name)));
            var statements = new List<MigrationStatement>();
            foreach (var operation in operations)
            {
                switch (operation)
                {
                    case CreateTableOperation table:
                        statements.Add(Statement(CreateTable(table, operations.OfType<AddForeignKeyOperation>().Where(f => Name(f.DependentTable) == Name(table.Name)))));
                        break;
                    case AddForeignKeyOperation foreignKey when created.Contains(Name(foreignKey.DependentTable)):
                    // A dropped foreign key produces no SQL here, while the library's generator
                    // writes an ALTER TABLE ... DROP CONSTRAINT statement.
                    case DropForeignKeyOperation _:
                        break;
                    case CreateIndexOperation index:
                        // The index name is prefixed with its table, so IX_A on dbo.Measurements
                        // becomes [Measurements_IX_A], because SQLite index names are shared by
                        // all tables in the file. The library's generator uses the index name
                        // alone.
                        statements.Add(Statement($"CREATE {(index.IsUnique ? "UNIQUE " : "")}INDEX {Quote(Name(index.Table) + "_" + index.Name)} ON {Quote(Name(index.Table))} ({string.Join(", ", index.Columns.Select(Quote))})"));
                        break;
                    case DropIndexOperation index:
                        // With IF EXISTS, the drop passes even when the index is absent, while the
                        // library's generator drops the index without that check.
                        statements.Add(Statement($"DROP INDEX IF EXISTS {Quote(Name(index.Table) + "_" + index.Name)}"));
                        break;
                    case AddColumnOperation column:
                        statements.Add(Statement($"ALTER TABLE {Quote(Name(column.Table))} ADD COLUMN {Column(column.Column)}"));
                        break;
                    case DropColumnOperation column:
                        statements.Add(Statement($"ALTER TABLE {Quote(Name(column.Table))} DROP COLUMN {Quote(column.Name)}"));
                        break;
                    case DropTableOperation table:
                        statements.Add(Statement($"DROP TABLE {Quote(Name(table.Name))}"));
                        break;
                    case SqlOperation sql:
                        statements.Add(new MigrationStatement { Sql = sql.Sql, SuppressTransaction = sql.SuppressTransaction });
                        break;
                    case HistoryOperation history:
                        foreach (var tree in history.CommandTrees)
                            statements.Add(Statement(Inline(tree, providerManifestToken)));
                        break;
                    default:
                        // Any operation without a case here throws NotSupportedException, for
                        // example AlterColumnOperation or an AddForeignKeyOperation on a table
                        // this migration does not create. The library's generator writes SQL for
                        // these, using ALTER TABLE ... ADD CONSTRAINT for such a key.
                        throw new NotSupportedException($"{operation.GetType().Name} is not supported by the SQL Server Compact stand-in.");
                }
            }
            return statements;
        }

        private static MigrationStatement Statement(string sql) => new MigrationStatement { Sql = sql };

        private static string Name(string name) => name.Substring(name.LastIndexOf('.') + 1);

        private static string Quote(string name) => "[" + name + "]";

        private static string CreateTable(CreateTableOperation table, IEnumerable<AddForeignKeyOperation> foreignKeys)
        {
            var parts = table.Columns.Select(c => Column(c)).ToList();
            if (table.PrimaryKey != null)
                parts.Add($"PRIMARY KEY ({string.Join(", ", table.PrimaryKey.Columns.Select(Quote))})");
            foreach (var key in foreignKeys)
                parts.Add($"FOREIGN KEY ({string.Join(", ", key.DependentColumns.Select(Quote))}) REFERENCES {Quote(Name(key.PrincipalTable))} ({string.Join(", ", key.PrincipalColumns.Select(Quote))})"
                          + (key.CascadeDelete ? " ON DELETE CASCADE" : ""));
            return $"CREATE TABLE {Quote(Name(table.Name))} ({string.Join(", ", parts)})";
        }

        private static string Column(ColumnModel column)
        {
            var sql = new StringBuilder(Quote(column.Name)).Append(' ').Append(StoreType(column));
            if (column.IsNullable == false) sql.Append(" NOT NULL");
            // A NOT NULL column that the model leaves out (as Measurements.RawLaser) or that is added to filled
            // tables takes its type's default, as SQLite adds a NOT NULL column only with a default.
            var value = column.DefaultValue ?? (column.IsNullable == false && column.DefaultValueSql == null ? column.ClrDefaultValue : null);
            if (value != null) sql.Append(" DEFAULT ").Append(Literal(value));
            else if (column.DefaultValueSql != null) sql.Append(" DEFAULT (").Append(column.DefaultValueSql).Append(')');
            return sql.ToString();
        }

        private static string StoreType(ColumnModel column)
        {
            if (!string.IsNullOrEmpty(column.StoreType)) return column.StoreType;
            switch (column.Type)
            {
                case PrimitiveTypeKind.Binary: return "image";
                case PrimitiveTypeKind.Boolean: return "bit";
                case PrimitiveTypeKind.Byte: return "tinyint";
                case PrimitiveTypeKind.DateTime: return "datetime";
                case PrimitiveTypeKind.Decimal: return "numeric";
                case PrimitiveTypeKind.Double: return "float";
                case PrimitiveTypeKind.Guid: return "uniqueidentifier";
                case PrimitiveTypeKind.Single: return "real";
                case PrimitiveTypeKind.Int16: return "smallint";
                case PrimitiveTypeKind.Int32: return "int";
                case PrimitiveTypeKind.Int64: return "bigint";
                case PrimitiveTypeKind.String: return column.MaxLength.HasValue ? $"nvarchar({column.MaxLength})" : "ntext";
                default: throw new NotSupportedException($"Column type {column.Type} is not supported by the SQL Server Compact stand-in.");
            }
        }

        private static string Literal(object value)
        {
            switch (value)
            {
                case null: return "NULL";
                case DBNull _: return "NULL";
                case bool b: return b ? "1" : "0";
                case string s: return "'" + s.Replace("'", "''") + "'";
                case Guid g: return "'" + g.ToString() + "'";
                case DateTime d: return "'" + d.ToString("yyyy-MM-dd HH:mm:ss.FFFFFFF", CultureInfo.InvariantCulture) + "'";
                case byte[] bytes: return "X'" + string.Concat(bytes.Select(x => x.ToString("X2"))) + "'";
                case IFormattable f: return f.ToString(null, CultureInfo.InvariantCulture);
                default: return "'" + value.ToString().Replace("'", "''") + "'";
            }
        }

        /// <summary>
        /// A migration-history insert or delete as one statement: the provider's SQL with its parameter values
        /// written in, as migration scripts take no parameters.
        /// </summary>
        private static string Inline(System.Data.Entity.Core.Common.CommandTrees.DbModificationCommandTree tree, string providerManifestToken)
        {
            var services = SqlCeProviderServices.Instance;
            using (var command = services.CreateCommandDefinition(services.GetProviderManifest(providerManifestToken), tree).CreateCommand())
            {
                var sql = command.CommandText;
                foreach (var parameter in command.Parameters.Cast<DbParameter>().OrderByDescending(p => p.ParameterName.Length))
                {
                    var name = parameter.ParameterName.StartsWith("@") ? parameter.ParameterName : "@" + parameter.ParameterName;
                    sql = sql.Replace(name, Literal(parameter.Value));
                }
                return sql;
            }
        }
    }
}
