using System;
using CalvoMex.EZAnything.Data;
using CalvoMex.EZAnything.Data.MessageEvaluators;
using CalvoMex.EZAnything.Log;

namespace CalvoMex.EZAnything.IO
{
    /// <summary>
    /// Joins a device's network channel to the frame evaluator: frames go out as they are given,
    /// and received fragments come back as whole messages.
    /// </summary>
    public class MessagingService : IDisposable
    {
        private readonly IMessageEvaluator _evaluator;

        public NetworkChannel NetworkChannel { get; }

        public bool ShouldLogAccumulatedBytesToFile
        {
            get => _evaluator.ShouldLogAccumulatedBytesToFile;
            set => _evaluator.ShouldLogAccumulatedBytesToFile = value;
        }

        public event EventHandler<EssentialMessage> MessageReceived;

        public MessagingService(NetworkChannel networkChannel, IMessageEvaluator evaluator)
        {
            NetworkChannel = networkChannel ?? throw new ArgumentNullException(nameof(networkChannel));
            _evaluator = evaluator ?? throw new ArgumentNullException(nameof(evaluator));
            NetworkChannel.BytesReceived += NetworkChannel_BytesReceived;
            NetworkChannel.StatusChanged += (sender, e) => { if (NetworkChannel.Status == NetworkChannelStatus.Opening) _evaluator.Reset(); };
        }

        /// <summary>
        /// Messages are handed on one at a time in the order they arrived; the channel's reader
        /// waits while a handler runs.
        /// </summary>
        private void NetworkChannel_BytesReceived(object sender, MessageRecievedEventArgs e)
        {
            lock (_evaluator)
            {
                _evaluator.Accumulate(e.Message);
                while (_evaluator.Messages.Count > 0)
                {
                    var message = _evaluator.Messages.Dequeue();
                    try
                    {
                        MessageReceived?.Invoke(this, message);
                    }
                    catch (Exception exception)
                    {
                        Console.WriteLine($"Messaging Service: handling \"{message.Command}\" failed: {exception}");
                    }
                }
            }
        }

        /// <summary>Drops the bytes received so far that make no whole frame yet.</summary>
        public void ClearBuffer() { lock (_evaluator) _evaluator.Reset(); }

        public void Send(byte[] frame)
        {
            if (ShouldLogAccumulatedBytesToFile)
                EZLogger.LogIt(EZLogger.EZLoggerTypes.Sent, "TX", frame);
            NetworkChannel.Send(frame);
        }

        public void Dispose() => NetworkChannel.Close();
    }
}
