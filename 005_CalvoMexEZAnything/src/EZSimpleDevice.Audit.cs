namespace CalvoMex.EZAnything
{
    public partial class EZSimpleDevice
    {
        /// <summary>Drops the partly received frames, so a download that failed can be asked for again (Audit).</summary>
        public void ClearMessageBuffer() => EZDevice.messagingService?.ClearBuffer();
    }
}
