/*
 * Defines an initial-settings message that carries no payload and is tagged with
 * MessageType.Command.
 */
namespace CalvoMex.EZAnything.Data.InitialSettings.Messaging
{
    public class InitialSettingsCommandMessage : EmptyMessage
    {
       #region Constructors

        public InitialSettingsCommandMessage() : base(MessageType.Command)
        {
        }

        #endregion
    }
}
