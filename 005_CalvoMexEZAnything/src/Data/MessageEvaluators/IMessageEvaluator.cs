/*
 * Contract for turning byte fragments, passed to Accumulate, into EssentialMessage objects held in
 * Messages or returned by FindMessage. It also offers start and completion flags, buffer queries,
 * Reset and an Error event.
 */
using System;
using System.Collections.Generic;

namespace CalvoMex.EZAnything.Data.MessageEvaluators
{
    public interface IMessageEvaluator
    {
        bool ShouldLogAccumulatedBytesToFile { get; set; }
        Queue<EssentialMessage> Messages { get; }
        bool MessageCompleted { get; }
        bool MessageStarted { get; }

        void Accumulate(Byte[] fragment);
        void Reset();
        bool IsMessageBufferEmpty();
        int GetMessageBufferSize();
        EssentialMessage FindMessage();

        event EventHandler<ErrorEventArgs> Error;
    }
}
