using System;
using CalvoMex.EZAnything.Data.InitialSettings;

namespace CalvoMex.EZAnything.Data.Models
{
    /// <summary>
    /// Event data the device raises for replies and reports that have no other home: clock,
    /// encoder timeout, latch waves and the initial settings summary.
    /// </summary>
    public class SetRtcClockReceivedEventArgs : EventArgs
    {
        public EZSimpleDevice Device { get; }
        public bool IsReply { get; }

        public SetRtcClockReceivedEventArgs(EZSimpleDevice device, bool isReply)
        {
            Device = device;
            IsReply = isReply;
        }
    }

    public class EncoderTimeoutReceivedEventArgs : EventArgs
    {
        public EZSimpleDevice Device { get; }
        public bool IsReply { get; }
        public float SamplePercentage { get; }
        public ushort EncoderTimeout { get; }
        public bool MotionDetected { get; }

        public EncoderTimeoutReceivedEventArgs(EZSimpleDevice device, bool isReply)
        {
            Device = device;
            IsReply = isReply;
        }

        public EncoderTimeoutReceivedEventArgs(EZSimpleDevice device, float samplePercentage, ushort encoderTimeout, bool motionDetected)
        {
            Device = device;
            SamplePercentage = samplePercentage;
            EncoderTimeout = encoderTimeout;
            MotionDetected = motionDetected;
        }
    }

    public class LatchDetectReceivedEventArgs : EventArgs
    {
        public float ClosingSpeed { get; }
        public float G_Wave { get; }
        public float A_Wave { get; }
        public float V_Wave { get; }
        public EZSimpleDevice Device { get; }

        public LatchDetectReceivedEventArgs(float closingSpeed, float gWave, float aWave, float vWave, EZSimpleDevice device)
        {
            ClosingSpeed = closingSpeed;
            G_Wave = gWave;
            A_Wave = aWave;
            V_Wave = vWave;
            Device = device;
        }
    }

    public class ReceivedSettingsSummaryEventArgs : EventArgs
    {
        public InitialSettingsSummary Summary { get; }

        public ReceivedSettingsSummaryEventArgs(InitialSettingsSummary summary)
        {
            Summary = summary;
        }
    }

    /// <summary>
    /// Which parts of the device's settings a configuration brings in.
    /// </summary>
    [Flags]
    public enum DynamicSettingsOptions
    {
        Unspecified = 0,
        DynamicSettings = 1,
        SettingProfiles = 2,
        Everything = DynamicSettings | SettingProfiles,
    }

    /// <summary>
    /// Which side wins when the device's settings and this program's copy differ.
    /// </summary>
    public enum DynamicSettingSyncMode
    {
        MatchDevice,
        MatchEZAnything,
    }
}
