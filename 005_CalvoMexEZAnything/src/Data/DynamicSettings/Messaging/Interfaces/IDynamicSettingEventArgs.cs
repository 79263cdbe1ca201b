/*
 * Shared view of received dynamic-setting messages: their MessageType and DynamicSettingMessage
 * command.
 */
namespace CalvoMex.EZAnything.Data.DynamicSettings.Messaging.Interfaces
{
    public interface IDynamicSettingEventArgs
    {
        MessageType MessageType { get; }

        DynamicSettingMessage.MessageCommand Command { get; }
    }
}
