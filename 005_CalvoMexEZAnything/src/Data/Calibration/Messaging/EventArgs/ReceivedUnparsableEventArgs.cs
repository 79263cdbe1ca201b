/*
 * Event data for a received calibration message that could not be parsed, recording its message
 * type and command.
 */
using System;
using CalvoMex.EZAnything.Data.Calibration.Messaging.Interfaces;

namespace CalvoMex.EZAnything.Data.Calibration.Messaging.EventArgs
{
    internal class ReceivedUnparsableEventArgs :
    System.EventArgs, ICalibrationMessageEventArgs
    {
        public MessageType MessageType { get; }

        public CalibrationMessage.MessageCommand Command { get; }

        public ReceivedUnparsableEventArgs(
            MessageType messageType, CalibrationMessage.MessageCommand command)
        {
            // Enum.IsDefined rejects numeric values cast into either enum, so an instance never
            // holds an undefined type or command; the type is checked and stored before the
            // command is checked.
            if (!Enum.IsDefined(typeof(MessageType), messageType))
                throw new ArgumentException("Not a valid MessageType!", nameof(messageType));

            MessageType = messageType;

            if (!Enum.IsDefined(typeof(CalibrationMessage.MessageCommand), command))
                throw new ArgumentException(
                    "Not a valid MessageCommand!", nameof(command));

            Command = command;
        }

        /// <summary>
        /// Returns a fixed label, not the stored values.
        /// </summary>
        public override String ToString()
        {
            return "ReceivedUnparsableEventArgs";
        }
    }
}
