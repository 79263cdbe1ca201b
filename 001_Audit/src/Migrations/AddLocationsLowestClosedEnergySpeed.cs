using System.CodeDom.Compiler;
using System.Data.Entity.Migrations;
using System.Data.Entity.Migrations.Infrastructure;
using System.Resources;
using System.Windows;
using Audit.Data.ImportHolders.Abstract;
using Audit.Migrations.Interfaces;
using System.Collections.Generic;
using Audit.Data.ImportHolders;

namespace Audit.Migrations
{
    [GeneratedCode("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed class AddLocationsLowestClosedEnergySpeed : DbMigration, IMigrateImportHolders, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(AddLocationsLowestClosedEnergySpeed));

        public override void Up()
        {
            AddColumn("dbo.Locations", "LowestClosedEnergySpeed", c => c.Double(nullable: false));
        }
        
        public override void Down()
        {
            DropColumn("dbo.Locations", "LowestClosedEnergySpeed");
        }

        void IMigrateImportHolders.Up(IEnumerable<ImportHolder> holders)
        {
            foreach (ImportHolder.IImportHolder holder in holders)
            {
                if (!(holder is LocationHolder))
                    continue;
                holder.Add((int)ImportHolder.LocationFieldIndex.LowestClosedEnergySpeed,
                                 ImportHolder.GetFieldById((int)ImportHolder.LocationFieldIndex.LowestClosedEnergySpeed).Name, "0");
            }
        }

        void IMigrateImportHolders.Down(IEnumerable<ImportHolder> holders)
        {
            //In down migrations, lose everything!
            foreach (ImportHolder.IImportHolder holder in holders)
            {
                if (!(holder is LocationHolder))
                    continue;

                holder.Remove((int)ImportHolder.LocationFieldIndex.LowestClosedEnergySpeed);
            }
        }

        string IMigrationMetadata.Id
        {
            get { return "202108121805162_AddLocationsLowestClosedEnergySpeed"; }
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
