/*
 * Defines, through Entity Framework 6 migration operations, the first database schema: six tables
 * for vehicles, locations, devices, grouped measurements and curve data, keyed by GUIDs. Up
 * creates the tables with their primary keys, foreign keys and indexes on the foreign-key columns.
 * Down reverses this by removing the relationships first, then the indexes, then the tables, so no
 * table is dropped while another table still holds a constraint pointing at it.
 */
namespace Audit.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    /// <summary>
    /// Applying this migration runs Up, and rolling it back runs Down, so any column, key or index
    /// added to Up needs a matching removal in Down.
    /// </summary>
    public class InitialCreate : DbMigration
    {
        /// <summary>
        /// Every table uses a non-nullable Guid Id as primary key, and every string column is
        /// capped at 4000 characters, so longer text cannot be stored as is.
        /// </summary>
        public override void Up()
        {
            // Parent row for one measurement run: both CurveDatas and Measurements point here
            // through a required CompleteMeasurementId.
            CreateTable(
                "dbo.CompleteMeasurements",
                c => new
                    {
                        Id = c.Guid(nullable: false),
                        Won = c.Boolean(nullable: false),
                        Pass = c.Boolean(nullable: false),
                        JumpWidth = c.String(maxLength: 4000),
                        SlopDistance = c.String(maxLength: 4000),
                        EdgeDistace = c.String(maxLength: 4000),
                        CenterDistance = c.String(maxLength: 4000),
                        DateTime = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
            // Deleting a CompleteMeasurements row cascades to its curve rows. Deleting a device
            // does not cascade, so a device that still has curve rows cannot be removed until
            // those rows are deleted or their EZDevice_Id is cleared. EZDevice_Id is a nullable
            // Guid, so curve rows may exist with no device.
            CreateTable(
                "dbo.CurveDatas",
                c => new
                    {
                        Id = c.Guid(nullable: false),
                        CompleteMeasurementId = c.Guid(nullable: false),
                        Slope = c.Double(nullable: false),
                        Intercept = c.Double(nullable: false),
                        Curve = c.String(maxLength: 4000),
                        Version = c.Int(nullable: false),
                        EZDevice_Id = c.Guid(),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.CompleteMeasurements", t => t.CompleteMeasurementId, cascadeDelete: true)
                .ForeignKey("dbo.EZDevices", t => t.EZDevice_Id, cascadeDelete: false)
                .Index(t => t.CompleteMeasurementId)
                .Index(t => t.EZDevice_Id);
            
            // Each row needs a CompleteMeasurementId, and it is removed together with its parent
            // through the cascade. Device_Id and Location_Id are nullable Guids, so a measurement
            // can stand without a device or a location. Deleting a device is blocked while
            // measurements still point at it, because cascadeDelete is false for that key.
            CreateTable(
                "dbo.Measurements",
                c => new
                    {
                        Id = c.Guid(nullable: false),
                        CompleteMeasurementId = c.Guid(nullable: false),
                        DateTime = c.DateTime(nullable: false),
                        Value = c.Double(nullable: false),
                        ChildId = c.Int(nullable: false),
                        IsInTolerance = c.Boolean(nullable: false),
                        IsDisabled = c.Boolean(nullable: false),
                        IsWarning = c.Boolean(nullable: false),
                        Device_Id = c.Guid(),
                        Location_Id = c.Guid(),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Locations", t => t.Location_Id)
                .ForeignKey("dbo.EZDevices", t => t.Device_Id, cascadeDelete: false)
                .ForeignKey("dbo.CompleteMeasurements", t => t.CompleteMeasurementId, cascadeDelete: true)
                .Index(t => t.CompleteMeasurementId)
                .Index(t => t.Location_Id)
                .Index(t => t.Device_Id);
            
            // A device optionally belongs to one location through the nullable Location_Id, and
            // the index on that column supports lookups of a location's devices.
            CreateTable(
                "dbo.EZDevices",
                c => new
                    {
                        Id = c.Guid(nullable: false),
                        Name = c.String(maxLength: 4000),
                        SerialNumber = c.Long(nullable: false),
                        ChildType = c.String(maxLength: 4000),
                        DeviceTypeId = c.Int(nullable: false),
                        ChildId = c.Int(nullable: false),
                        MinRange = c.Double(nullable: false),
                        MaxRange = c.Double(nullable: false),
                        MinTolerance = c.Double(nullable: false),
                        MaxTolerance = c.Double(nullable: false),
                        IsDisabled = c.Boolean(nullable: false),
                        IsWarning = c.Boolean(nullable: false),
                        Position = c.Int(nullable: false),
                        Calibration_Data = c.String(maxLength: 4000),
                        DevCode = c.String(maxLength: 4000),
                        Driver = c.String(maxLength: 4000),
                        Location_Id = c.Guid(),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Locations", t => t.Location_Id)
                .Index(t => t.Location_Id);
            
            // A location optionally belongs to one vehicle through Vehicle_Id, which gives the
            // chain vehicle, then location, then device or measurement.
            CreateTable(
                "dbo.Locations",
                c => new
                    {
                        Id = c.Guid(nullable: false),
                        Name = c.String(maxLength: 4000),
                        IsDisabled = c.Boolean(nullable: false),
                        IsVariable = c.Boolean(nullable: false),
                        MinTolerance = c.Double(nullable: false),
                        MaxTolerance = c.Double(nullable: false),
                        TargetValue = c.Double(nullable: false),
                        Vehicle_Id = c.Guid(),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Vehicles", t => t.Vehicle_Id)
                .Index(t => t.Vehicle_Id);
            
            // Vehicles is the top of the hierarchy and has no foreign keys of its own.
            CreateTable(
                "dbo.Vehicles",
                c => new
                    {
                        Id = c.Guid(nullable: false),
                        Name = c.String(maxLength: 4000),
                        Image = c.String(maxLength: 4000),
                        PosFile = c.String(maxLength: 4000),
                        IsWarningActive = c.Boolean(nullable: false),
                        DateTime = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
        }
        
        /// <summary>
        /// The arguments must name the same tables and columns that Up used, or the drops will not
        /// match the constraints and indexes that were created.
        /// </summary>
        public override void Down()
        {
            // Dropping every foreign key first removes all dependencies between tables, so none of
            // the later DropTable calls is refused because of a constraint.
            DropForeignKey("dbo.Measurements", "CompleteMeasurementId", "dbo.CompleteMeasurements");
            DropForeignKey("dbo.Measurements", "Device_Id", "dbo.EZDevices");
            DropForeignKey("dbo.EZDevices", "Location_Id", "dbo.Locations");
            DropForeignKey("dbo.Locations", "Vehicle_Id", "dbo.Vehicles");
            DropForeignKey("dbo.Measurements", "Location_Id", "dbo.Locations");
            DropForeignKey("dbo.CurveDatas", "EZDevice_Id", "dbo.EZDevices");
            DropForeignKey("dbo.CurveDatas", "CompleteMeasurementId", "dbo.CompleteMeasurements");
            // Each index is named by the column array it was built on in Up, for example
            // Vehicle_Id on Locations.
            DropIndex("dbo.Locations", new[] { "Vehicle_Id" });
            DropIndex("dbo.EZDevices", new[] { "Location_Id" });
            DropIndex("dbo.Measurements", new[] { "Device_Id" });
            DropIndex("dbo.Measurements", new[] { "Location_Id" });
            DropIndex("dbo.Measurements", new[] { "CompleteMeasurementId" });
            DropIndex("dbo.CurveDatas", new[] { "EZDevice_Id" });
            DropIndex("dbo.CurveDatas", new[] { "CompleteMeasurementId" });
            // By this point every constraint is gone, so these tables can be dropped in any order.
            // This sequence removes parents before their former children.
            DropTable("dbo.Vehicles");
            DropTable("dbo.Locations");
            DropTable("dbo.EZDevices");
            DropTable("dbo.Measurements");
            DropTable("dbo.CurveDatas");
            DropTable("dbo.CompleteMeasurements");
        }
    }
}
