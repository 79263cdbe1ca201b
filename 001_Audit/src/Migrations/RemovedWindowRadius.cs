using System.CodeDom.Compiler;
using System.Data.Entity.Migrations;
using System.Data.Entity.Migrations.Infrastructure;
using System.Resources;
using Audit.Data.Constants;
using Audit.Data.ImportHolders;
using Audit.Data.ImportHolders.Abstract;
using Audit.Migrations.Interfaces;

namespace Audit.Migrations
{
    [GeneratedCode("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed class RemovedWindowRadius : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(RemovedWindowRadius));

        public override void Up()
        {
            AddColumn("dbo.Measurements", "Tolerance", c => c.Double(nullable: false));
        }
        
        public override void Down()
        {
            DropColumn("dbo.Measurements", "Tolerance");
        }

        string IMigrationMetadata.Id
        {
            get { return "202208031556517_RemovedWindowRadius"; }
        }

        string IMigrationMetadata.Source
        {
            get { return null; }
        }

        string IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }
    }
}
