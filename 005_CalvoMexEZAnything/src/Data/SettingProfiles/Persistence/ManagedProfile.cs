namespace CalvoMex.EZAnything.Data.SettingProfiles.Persistence
{
    /// <summary>
    /// Persistent profile tied to its manager and to the device type whose configuration it shares.
    /// </summary>
    public abstract class ManagedProfile : PersistentProfile
    {
        /// <summary>
        /// Manager responsible for this persistent <see cref="SettingProfile"/>.
        /// </summary>
        public ProfileManager Manager { get; }

        /// <summary>
        /// The machine that this profile shares configurations with
        /// </summary>
        public DeviceType DeviceType { get; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="manager"><see cref="ProfileManager"/> corresponding to profiles.</param>
        /// <param name="deviceType"><see cref="DeviceType"/></param>
        /// <param name="template"><see cref="PersistentProfile"/> this profile is made from.</param>
        protected ManagedProfile(ProfileManager manager, DeviceType deviceType, PersistentProfile template)
            : base(template)
        {
            // Rejects a null manager, so Manager is never null after construction. DeviceType is
            // not validated.
            this.Manager = manager ?? throw new System.ArgumentNullException(nameof(manager));
            this.DeviceType = deviceType;
        }
    }
}
