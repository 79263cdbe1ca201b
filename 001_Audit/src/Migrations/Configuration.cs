/*
 * Configures Entity Framework migrations for AuditDataContext so only explicit migration classes
 * change the schema, with no seeding.
 */
using System.Data.Entity.Migrations;
using Audit.Data;

namespace Audit.Migrations
{
    internal sealed class Configuration : DbMigrationsConfiguration<AuditDataContext>
    {
        public Configuration()
        {
            AutomaticMigrationsEnabled = false;
            ContextKey = typeof(AuditDataContext).FullName;
        }

        protected override void Seed(AuditDataContext context) {}
    }
}
