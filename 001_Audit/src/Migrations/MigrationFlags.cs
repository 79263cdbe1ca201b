namespace Audit.Migrations
{
    public static class MigrationFlags
    {
        /// <summary>
        /// This will be used to find out when the database has been already initialized (snapshot was already created) and regenerate snapshots
        /// accordingly.
        /// </summary>
        public static bool AlreadyInitialized { get; set; }

        /// <summary>
        /// When true, migrations skip backup, dialogs and data rewrites.
        /// </summary>
        public static bool EmptyDatabase { get; set; }

        public static bool NoRawLaserColumn { get; set; }

        /// <summary>
        /// Set when any update dialog is accepted.
        /// </summary>
        public static bool GotUpdateConsent { get; internal set; }

        public static string DatabaseFilepath { get; set; }
    }
}
