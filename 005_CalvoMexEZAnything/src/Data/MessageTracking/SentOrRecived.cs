    /*
     * Labels a tracked message as sent (0) or received (1).
     */
    namespace CalvoMex.EZAnything.Data.MessageTracking
    {
        public enum SentOrRecived
        {
            Sent = 0,
            Recived = 1
        }
    }
