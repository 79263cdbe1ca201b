/*
 * Contract for a setting-profile event that reports which message command it concerns.
 */
namespace CalvoMex.EZAnything.Data.SettingProfiles.Messaging.Interfaces
{
    public interface ISettingProfileEventArgs
    {
        SettingProfileMessage.MessageCommand Command { get; }
    }
}
