using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Data.Entity.Migrations;
using System.Data.Entity.Migrations.Infrastructure;
using System.Globalization;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using Audit.Data.ImportHolders;
using Audit.Data.ImportHolders.Abstract;
using Audit.Data;
using CalvoMex.EZAnything.Data;
using Audit.Migrations.CustomDialogs;
using Audit.Migrations.Interfaces;

namespace Audit.Migrations
{
    [GeneratedCode("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed class FixMultimodeSpeedConversions : DbMigration, IMigrateImportHolders, IMigrationMetadata
    {
        private const double MAX_ANGULAR_RAWVALUE = 360;

        private readonly ResourceManager Resources = new ResourceManager(typeof(FixMultimodeSpeedConversions));

        public static FixMultimodeSpeedConversionDialog.SelectionResult? LastStrategy { get; private set; }
        public override void Up()
        {
            #region Add Radius Column
            AddColumn("dbo.Measurements", "Radius", c => c.Double(nullable: true));
            #endregion

            if (MigrationFlags.EmptyDatabase)
                return;

            bool backupSuccessful = AuditDataContext.BackupDatabaseFile(MigrationFlags.DatabaseFilepath);

            FixMultimodeSpeedConversionDialog mustShowDialog = new FixMultimodeSpeedConversionDialog(backupSuccessful,
                                                                                                     FixMultimodeSpeedConversionDialog.DialogType.AuditDataContext);
            if (mustShowDialog.ShowDialog() == true)
            {
                MigrationFlags.GotUpdateConsent = true;
                LastStrategy = mustShowDialog.Selection;
                switch (LastStrategy)
                {
                    case FixMultimodeSpeedConversionDialog.SelectionResult.AssumeLinear:
                        break;
                    case FixMultimodeSpeedConversionDialog.SelectionResult.AssumeAngular:
                        Sql("UPDATE [Measurements] SET Type = 6 WHERE EZDevice_Type = 3 AND Type = 0");
                        break;
                    case FixMultimodeSpeedConversionDialog.SelectionResult.UseThreshold:
                        //Only in this use case we try to get an angle threshold value from the user, only valid during THIS MIGRATION PROCESS
                        double angleThreshold = mustShowDialog.AngleThreshold;
                        string sqlUpdate = String.Format(CultureInfo.InvariantCulture, "UPDATE [Measurements] SET Type = 6 WHERE EZDevice_Type = 3 AND Type = 0 AND RawValue <= {0}",
                                                         angleThreshold);
                        Sql(sqlUpdate);
                        break;
                };
                return;
            }

            LastStrategy = FixMultimodeSpeedConversionDialog.SelectionResult.UseThreshold;
            Sql(String.Format(CultureInfo.InvariantCulture, "UPDATE [Measurements] SET Type = 6 WHERE EZDevice_Type = 3 AND Type = 0 AND RawValue <= {0}",
                              MAX_ANGULAR_RAWVALUE));
        }

        public override void Down()
        {
            DropColumn("dbo.Measurements", "Radius");
        }

        void IMigrateImportHolders.Up(IEnumerable<ImportHolder> holders)
        {
            FixMultimodeSpeedConversionDialog.SelectionResult updateStrategy = FixMultimodeSpeedConversionDialog.SelectionResult.UseThreshold;
            double maxAngle = MAX_ANGULAR_RAWVALUE;

            Application.Current.Dispatcher.Invoke(() =>
            {
                //Prompt the user for the values to use for the update (we use no backupstrategy on the import file as it will only be done later upon inserting it in the database )
                FixMultimodeSpeedConversionDialog mustShowDialog = new FixMultimodeSpeedConversionDialog(true,
                                                                                                         FixMultimodeSpeedConversionDialog.DialogType.ImportHolder);
                if (mustShowDialog.ShowDialog() == true)
                {
                    MigrationFlags.GotUpdateConsent = true;
                    updateStrategy = mustShowDialog.Selection;
                    maxAngle = mustShowDialog.AngleThreshold;
                }
                else
                    throw new Exception("Import update was canceled so import cannot continue.");

            });

            LastStrategy = updateStrategy;

            foreach (ImportHolder.IImportHolder holder in holders)
            {
                if (!(holder is MeasurementHolder))
                    continue;
                //Add new Radius column without a value
                holder.Add((int)ImportHolder.GenericFieldIndex.Radius,
                                 ImportHolder.GetFieldById((int)ImportHolder.GenericFieldIndex.Radius).Name, null);

                if (updateStrategy == FixMultimodeSpeedConversionDialog.SelectionResult.AssumeLinear)
                    continue;

                string type = holder["EZDevice_Type"].Value;
                string typeStr = holder["Type"].Value;

                if (type == nameof(DeviceType.EZEnergy) && typeStr == nameof(MeasurementType.Speed))
                {
                    if (updateStrategy == FixMultimodeSpeedConversionDialog.SelectionResult.UseThreshold)
                    {
                        string rawValue = holder["RawValue"].Value;
                        if (Convert.ToDouble(rawValue) > maxAngle)
                            continue;   //Skip this change, since it's probably a true linear speed
                    }
                    holder["Type"].Value = nameof(MeasurementType.AngularSpeed); //We apply the update
                }
            }
        }
        void IMigrateImportHolders.Down(IEnumerable<ImportHolder> holders)
        {
            //In down migrations, lose everything!
            foreach (ImportHolder.IImportHolder holder in holders)
            {
                if (!(holder is MeasurementHolder))
                    continue;

                holder.Remove((int)ImportHolder.GenericFieldIndex.Radius);
            }
        }

        string IMigrationMetadata.Id
        {
            get { return "202103112109452_FixMultimodeSpeedConversions"; }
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
