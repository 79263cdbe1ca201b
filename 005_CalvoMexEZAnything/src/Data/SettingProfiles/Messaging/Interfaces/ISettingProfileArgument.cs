/*
 * Contract for a setting-profile message argument: its command and its data bytes.
 */
namespace CalvoMex.EZAnything.Data.SettingProfiles.Messaging.Interfaces
{
    public interface ISettingProfileArgument
    {
        SettingProfileMessage.MessageCommand Command { get; }

        byte[] GetMessageDataBytes();
    }
}
