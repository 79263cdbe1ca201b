using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Data.Entity.Migrations;
using System.Data.Entity.Migrations.Infrastructure;
using System.Linq;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using Audit.Data;
using CalvoMex.EZAnything.Data;
using Audit.Data.ImportHolders.Abstract;
using Audit.Data.Constants;
using Audit.Data.ImportHolders;
using Audit.Migrations.Interfaces;
using Audit.Migrations.CustomDialogs;

namespace Audit.Migrations
{
    [GeneratedCode("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed class HomogenizeEZEnergySpeedMeasurements : DbMigration, IMigrateImportHolders, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(HomogenizeEZEnergySpeedMeasurements));

        public override void Up()
        {
            if (MigrationFlags.EmptyDatabase)
                return;

            bool backupSuccessful = AuditDataContext.BackupDatabaseFile(MigrationFlags.DatabaseFilepath);

            HomogenizeEZEnergySpeedMeasurementsDialog mustShowDialog = new HomogenizeEZEnergySpeedMeasurementsDialog(FixMultimodeSpeedConversions.LastStrategy,
                                                                                                                      backupSuccessful, MigrationFlags.GotUpdateConsent,
                                                                                                                      HomogenizeEZEnergySpeedMeasurementsDialog.DialogType.AuditDataContext);
            if (mustShowDialog.ShowDialog() == true)
            {
                MigrationFlags.GotUpdateConsent = true;
            }

            Sql("UPDATE [Measurements] SET Radius = 1.0 WHERE EZDevice_Type = 3 AND (Type = 0 OR Type = 2 OR Type = 6 OR Type = 8) AND Radius IS NULL");

            #region Measurements Update ANGULAR SpeedMeasurements from Energy
            #region Measurements
            //Update RawValue depending on the current unit and the radius, so we can later UPDATE
            Sql(String.Format("UPDATE [Measurements] SET RawValue = RawValue * {0} WHERE EZDevice_Type = 3 AND Type = 0",
                        "180 / (Radius * 1000 * 3.1416)"));

            //Adjust avg too, highest unclosed and lowest closed
            Sql(String.Format("UPDATE [Measurements] SET RawAverageValue = RawAverageValue * {0} WHERE EZDevice_Type = 3 AND Type = 0",
                        "180 / (Radius * 1000 * 3.1416)"));

            Sql(String.Format("UPDATE [Measurements] SET RawHighestUnclosedValue = RawHighestUnclosedValue * {0} WHERE EZDevice_Type = 3 AND Type = 0 AND RawHighestUnclosedValue != -9999",
                        "180 / (Radius * 1000 * 3.1416)"));

            Sql(String.Format("UPDATE [Measurements] SET RawLowestClosedValue = RawLowestClosedValue * {0} WHERE EZDevice_Type = 3 AND Type = 0 AND RawLowestClosedValue != 9999",
                        "180 / (Radius * 1000 * 3.1416)"));

            //And finally, update the type
            Sql("UPDATE [Measurements] SET Type = 6 WHERE EZDevice_Type = 3 AND Type = 0");
            #endregion
            #endregion

        }

        public override void Down()
        {

        }

        void IMigrateImportHolders.Up(IEnumerable<ImportHolder> holders)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                //Prompt the user for the values to use for the update (we use no backupstrategy on the import file as it will only be done later upon inserting it in the database )
                HomogenizeEZEnergySpeedMeasurementsDialog mustShowDialog = new HomogenizeEZEnergySpeedMeasurementsDialog(FixMultimodeSpeedConversions.LastStrategy,
                                                                                                                          true, MigrationFlags.GotUpdateConsent,
                                                                                                                          HomogenizeEZEnergySpeedMeasurementsDialog.DialogType.ImportHolder);
                if (mustShowDialog.ShowDialog() == true)
                {
                    MigrationFlags.GotUpdateConsent = true;
                }
                else
                    throw new Exception("Import update was canceled so import cannot continue.");

            });

            #region Adjust for Older Databases that used unit translation
            foreach (ImportHolder.IImportHolder holder in holders)
            {
                if (!(holder is MeasurementHolder))
                    continue;
                if (holder["Type"].Value == nameof(MeasurementType.Speed))
                    holder["Type"].Value = nameof(MeasurementType.LinearSpeed);
            }
            #endregion
            #region Homogenize
            #region Scale Raw Values
            foreach (ImportHolder.IImportHolder holder in holders)
            {
                if (!(holder is MeasurementHolder))
                    continue;
                if (holder["EZDevice_Type"].Value != nameof(DeviceType.EZEnergy))
                    continue;

                //Neither older databases nor INSPECTION log imports have the radius, manually set to 1.  The radius field may be present and set to null.
                switch (holder["Type"].Value)
                {
                    case nameof(MeasurementType.LinearSpeed):
                    case nameof(MeasurementType.Energy):
                    case nameof(MeasurementType.AngularSpeed):
                    case nameof(MeasurementType.Angle):
                        if (string.IsNullOrEmpty(holder["Radius"].Value))
                            holder["Radius"].Value = $"{1.0}";
                        break;
                }

                if (holder["Type"].Value != nameof(MeasurementType.LinearSpeed))
                    continue;

                //Scale Speeds
                double radiusMm = double.Parse(holder["Radius"].Value);
                double coeff = 180.0 / (radiusMm * 1000.0 * 3.1416);
                ImportHolder.ImportValue rawValue = holder["RawValue"];
                ImportHolder.ImportValue rawAverageValue = holder["RawAverageValue"];
                ImportHolder.ImportValue rawHighestUnclosedValue = holder["RawHighestUnclosedValue"];
                ImportHolder.ImportValue rawLowestClosedValue = holder["RawLowestClosedValue"];

                rawValue.Value = $"{Math.Round(double.Parse(rawValue.Value) * coeff, 1)}";
                rawAverageValue.Value = $"{Math.Round(double.Parse(rawAverageValue.Value) * coeff, 1)}";
                if (rawHighestUnclosedValue.Value != $"{MeasurementConstants.DefaultSpeedHighestUnclosedValue}")
                    rawHighestUnclosedValue.Value = $"{Math.Round(double.Parse(rawHighestUnclosedValue.Value) * coeff, 1)}";
                if (rawLowestClosedValue.Value != $"{MeasurementConstants.DefaultSpeedLowestClosedValue}")
                    rawLowestClosedValue.Value = $"{Math.Round(double.Parse(rawLowestClosedValue.Value) * coeff, 1)}";

                holder["Type"].Value = nameof(MeasurementType.AngularSpeed);
            }
            #endregion
            #endregion
        }

        void IMigrateImportHolders.Down(IEnumerable<ImportHolder> holders)
        {
            #region Fix Migrations conflict with previous Database Updates
            foreach (ImportHolder.IImportHolder holder in holders)
            {
                if (!(holder is MeasurementHolder))
                    continue;
                if (holder["Type"].Value == nameof(MeasurementType.LinearSpeed))
                    holder["Type"].Value = nameof(MeasurementType.Speed);
            }
            #endregion
        }

        string IMigrationMetadata.Id
        {
            get { return "202108091825501_HomogenizeEZEnergySpeedMeasurements"; }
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
