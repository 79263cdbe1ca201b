/*
 * Extends an Entity Framework migration with Up and Down steps that take a sequence of import
 * holders.
 */
using Audit.Data.ImportHolders.Abstract;
using System.Collections.Generic;
using System.Data.Entity.Migrations.Infrastructure;

namespace Audit.Migrations.Interfaces
{
    internal interface IMigrateImportHolders : IDbMigration
    {
        void Up(IEnumerable<ImportHolder> holders);

        void Down(IEnumerable<ImportHolder> holders);
    }
}
