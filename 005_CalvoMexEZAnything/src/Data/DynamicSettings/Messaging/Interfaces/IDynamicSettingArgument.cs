/*
 * Contract for an outgoing dynamic-setting command together with its encoded message data bytes.
 */
namespace CalvoMex.EZAnything.Data.DynamicSettings.Messaging.Interfaces
{
    public interface IDynamicSettingArgument
    {
        DynamicSettingMessage.MessageCommand Command { get; }

        byte[] GetMessageDataBytes();
    }
}
