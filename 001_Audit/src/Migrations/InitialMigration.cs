namespace Audit.Migrations
{
    using Audit.Data.ImportHolders;
    using Audit.Data.ImportHolders.Abstract;
    using Audit.Migrations.Interfaces;
    using System;
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Resources;

    [GeneratedCode("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed class InitialMigration : DbMigration, IMigrateImportHolders, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(InitialMigration));

        public override void Up()
        {
            if (MigrationFlags.AlreadyInitialized)
            {
                if (!MigrationFlags.NoRawLaserColumn) this.DropColumn("dbo.Measurements", "RawLaser");
                MigrationFlags.AlreadyInitialized = false;
                MigrationFlags.NoRawLaserColumn = false;
                return;
            }

            CreateTable(
                "dbo.CompleteMeasurements",
                c => new
                {
                    Id = c.Guid(nullable: false, identity: false),
                    HasCurveData = c.Boolean(nullable: false),
                    ShowCurve = c.Boolean(nullable: false),
                    Vin = c.String(maxLength: 4000),
                    Description = c.String(maxLength: 4000),
                    Location = c.String(maxLength: 4000),
                    Vehicle = c.String(maxLength: 4000),
                    Timestamp = c.String(maxLength: 4000),
                })
                .PrimaryKey(t => t.Id);

            CreateTable(
                "dbo.CurveDatas",
                c => new
                {
                    Id = c.Guid(nullable: false, identity: false),
                    CompleteMeasurementId = c.Guid(nullable: false),
                    RawValue = c.Double(nullable: false),
                    Time = c.Double(nullable: false),
                    DeviceName = c.String(maxLength: 4000),
                    Type = c.Int(nullable: false),
                })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.CompleteMeasurements", t => t.CompleteMeasurementId, cascadeDelete: true)
                .Index(t => t.CompleteMeasurementId);

            CreateTable(
                "dbo.Measurements",
                c => new
                {
                    Id = c.Guid(nullable: false, identity: false),
                    CompleteMeasurementId = c.Guid(nullable: false),
                    Timestamp = c.DateTime(nullable: false),
                    RawValue = c.Double(nullable: false),
                    RawAverageValue = c.Double(nullable: false),
                    Type = c.Int(nullable: false),
                    RawLaser = c.Int(nullable: false),
                    IsClosed = c.Boolean(nullable: false),
                    IsLowestClosed = c.Boolean(nullable: false),
                    IsAssumedClosed = c.Boolean(nullable: false),
                    EZDevice_Serial = c.String(maxLength: 4000),
                    EZDevice_Type = c.Int(nullable: false),
                    RawHighestUnclosedValue = c.Double(nullable: false),
                    RawLowestClosedValue = c.Double(nullable: false),
                    Location_Id = c.Guid(),
                })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Locations", t => t.Location_Id)
                .ForeignKey("dbo.CompleteMeasurements", t => t.CompleteMeasurementId, cascadeDelete: true)
                .Index(t => t.CompleteMeasurementId)
                .Index(t => t.Location_Id);

            CreateTable(
                "dbo.Locations",
                c => new
                {
                    Id = c.Guid(nullable: false, identity: false),
                    Name = c.String(maxLength: 4000),
                    IsViewed = c.Boolean(nullable: false),
                    IsActive = c.Boolean(nullable: false),
                    LowestClosedSpeed = c.Double(nullable: false),
                    LowestClosedEnergy = c.Double(nullable: false),
                    Door = c.Byte(nullable: false),
                    KineticGapEnergy = c.Double(nullable: false),
                    Vehicle_Id = c.Guid(),
                })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Vehicles", t => t.Vehicle_Id)
                .Index(t => t.Vehicle_Id);

            CreateTable(
                "dbo.Vehicles",
                c => new
                {
                    Id = c.Guid(nullable: false, identity: false),
                    Name = c.String(maxLength: 4000),
                    Vin = c.String(maxLength: 4000),
                    Description = c.String(maxLength: 4000),
                    IsActive = c.Boolean(nullable: false),
                    DateCreated = c.String(maxLength: 4000),
                    Age = c.Int(nullable: false),
                })
                .PrimaryKey(t => t.Id);
        }

        public override void Down()
        {
            this.DropForeignKey("dbo.Measurements", "CompleteMeasurementId", "dbo.CompleteMeasurements");
            this.DropForeignKey("dbo.Locations", "Vehicle_Id", "dbo.Vehicles");
            this.DropForeignKey("dbo.Measurements", "Location_Id", "dbo.Locations");
            this.DropForeignKey("dbo.CurveDatas", "CompleteMeasurementId", "dbo.CompleteMeasurements");
            this.DropIndex("dbo.Locations", new[] { "Vehicle_Id" });
            this.DropIndex("dbo.Measurements", new[] { "Location_Id" });
            this.DropIndex("dbo.Measurements", new[] { "CompleteMeasurementId" });
            this.DropIndex("dbo.CurveDatas", new[] { "CompleteMeasurementId" });
            this.DropTable("dbo.Vehicles");
            this.DropTable("dbo.Locations");
            this.DropTable("dbo.Measurements");
            this.DropTable("dbo.CurveDatas");
            this.DropTable("dbo.CompleteMeasurements");
        }

        void IMigrateImportHolders.Up(IEnumerable<ImportHolder> holders)
        {
            foreach (ImportHolder.IImportHolder item in holders)
                switch (item)
                {
                    case VehicleHolder vehicle:
                        item[0].Header = "ID";
                        item[1].Header = "Name";
                        item[2].Header = "Vin";
                        item[3].Header = "Description";
                        item[4].Header = "IsActive";
                        item[5].Header = "DateCreated";
                        item[6].Header = "Age";
                        break;
                    case LocationHolder location:
                        item[0].Header = "ID";
                        item[1].Header = "Name";
                        item[2].Header = "IsViewed";
                        item[3].Header = "IsActive";
                        item[4].Header = "LowestClosedSpeed";
                        item[5].Header = "LowestClosedEnergy";
                        item[6].Header = "Door";
                        item[7].Header = "KineticGapEnergy";
                        item[8].Header = "VehicleID";
                        break;
                    case MeasurementHolder measurement:
                        item[0].Header = "ID";
                        item[1].Header = "CompleteMeasurementID";
                        item[2].Header = "Timestamp";
                        item[3].Header = "RawValue";
                        item[4].Header = "RawAverageValue";
                        item[5].Header = "Eval";
                        item[6].Header = "Type";
                        item[7].Header = "IsClosed";
                        item[8].Header = "IsLowestClosed";
                        item[9].Header = "IsAssumedClosed";
                        item[10].Header = "EZDevice_Serial";
                        item[11].Header = "EZDevice_Type";
                        item[12].Header = "RawHighestUnclosedValue";
                        item[13].Header = "RawLowestClosedValue";
                        item[14].Header = "LocationId";
                        item[15].Header = "ModelID";
                        item[16].Header = "ToleranceGroupID";
                        if (item["Type"].Value == "EnergySpeed") item["Type"].Value = "AngularSpeed";
                        break;
                    case CurveDataHolder curveData:
                        item[0].Header = "ID";
                        item[1].Header = "CompleteMeasurementID";
                        item[2].Header = "RawValue";
                        item[3].Header = "Time";
                        item[4].Header = "DeviceName";
                        item[5].Header = "Type";
                        break;
                    case CompleteMeasurementHolder completeMeasurement:
                        item[0].Header = "ID";
                        item[1].Header = "HasCurveData";
                        item[2].Header = "ShowCurve";
                        item[3].Header = "Vin";
                        item[4].Header = "Description";
                        item[5].Header = "Location";
                        item[6].Header = "Vehicle";
                        item[7].Header = "Timestamp";
                        break;
                }
        }

        void IMigrateImportHolders.Down(IEnumerable<ImportHolder> holders)
        {
        }

        string IMigrationMetadata.Id => "202103111416257_InitialMigration";

        string IMigrationMetadata.Source => null;

        string IMigrationMetadata.Target => Resources.GetString(@"Target");
    }
}
