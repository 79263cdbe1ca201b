using CalvoMex.EZAnything.Data.Models;
using CalvoMex.EZAnything.Data.SettingProfiles;
using System;

namespace CalvoMex.EZAnything.Data
{
    /// <summary>
    /// Exception thrown when the latch table is dropped from the definition.
    /// </summary>
    public class LatchTableDroppedException : Exception
    {
        /// <summary>
        /// The device that does not have recording capability.
        /// </summary>
        public EZSimpleDevice Device { get; }

        /// <summary>
        /// The definition that encountered this issue.
        /// </summary>
        public SettingProfileDefinition Profile { get; }

        /// <summary>
        /// How many measurements the latch table has.
        /// </summary>
        public uint MeasurementCount { get; }

        /// <inheritdoc/>
        public override string Message => $"Latch Table was dropped from profile definition {Profile}.";

        /// <summary>
        /// The base message is null because Message is overridden to build the text from Profile.
        /// </summary>
        internal LatchTableDroppedException(EZSimpleDevice device, SettingProfileDefinition profile, uint measurementCount, Exception innerException)
            : base(null, innerException)
        {
            Device = device;
            Profile = profile;
            MeasurementCount = measurementCount;
        }
    }

    /// <summary>
    /// Exception thrown when a profile definition contains measurements but they can't be loaded.
    /// </summary>
    public class ManualModeBufferFailedAllocationException : Exception
    {
        /// <summary>
        /// The device that does not have recording capability.
        /// </summary>
        public EZSimpleDevice Device { get; }

        /// <summary>
        /// The buffer size that could not be allocated.
        /// </summary>
        public uint? BufferSize { get; }

        /// <inheritdoc/>
        public override string Message => $"Manual recording buffer of size {BufferSize} could not be allocated.";

        /// <summary>
        /// BufferSize may be null, in which case the formatted message shows an empty size.
        /// </summary>
        internal ManualModeBufferFailedAllocationException(EZSimpleDevice device, uint? bufferSize, Exception innerException)
            : base(null, innerException)
        {
            Device = device;
            BufferSize = bufferSize;
        }
    }
}
