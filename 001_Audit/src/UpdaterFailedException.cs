using System;

namespace Audit
{
    /// <summary>
    /// Thrown when the update utility can't be started (for example when elevation is declined).
    /// </summary>
    public class UpdaterFailedException : Exception
    {
        public UpdaterFailedException() : base("The update utility could not be started.") { }
    }
}
