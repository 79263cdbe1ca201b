/*
 * Defines the initial-settings response message, tagged MessageType.Response, which carries a
 * SettingsSummaryPayload built by the caller.
 */
namespace CalvoMex.EZAnything.Data.InitialSettings.Messaging
{
    public class InitialSettingsResponseMessage : SummaryMessage
    {
       #region Constructors

        public InitialSettingsResponseMessage(SettingsSummaryPayload summary) : base(MessageType.Response, summary)
        {
        }

        #endregion
    }
}
