/*
 * Builder argument that turns a run-type value into the data bytes of a RunType command message.
 * The constructor accepts only the RunType command. GetMessageDataBytes wraps the value in a
 * one-element ushort sequence, builds a RunTypeCommandMessage from it and returns that message's
 * generated bytes as an array.
 */
using System;
using System.Linq;
using CalvoMex.EZAnything.Data.Payloads;
using CalvoMex.EZAnything.Data.Calibration.Messaging.Interfaces;

namespace CalvoMex.EZAnything.Data.Calibration.Messaging.MessageBuilderArguments
{
    public struct SetRunTypeArgument : ICalibrationMessageArgument
    {
        public CalibrationMessage.MessageCommand Command { get; }
        /// <summary>
        /// The explicit interface member converts between the two enums by numeric cast, so the
        /// byte value carries over unchanged.
        /// </summary>
        CalibratorCommand ICalibrationMessageArgument.Command => (CalibratorCommand)Command;

        public ushort RunType { get; }


        public SetRunTypeArgument(CalibrationMessage.MessageCommand command, ushort runType)
        {
            switch (command)
            {
                case CalibrationMessage.MessageCommand.RunType:
                    Command = command;
                    break;

                default:
                    throw new ArgumentException("Invalid MessageCommand.", nameof(command));
            }

            RunType = runType;
        }

        byte[] ICalibrationMessageArgument.GetMessageDataBytes()
        {
            var payload = new SequencePayload<UShortPayload>
            {
                new UShortPayload
                {
                    Value = RunType,
                }
            };

            CalibrationMessage message;
            // A constructed instance always holds RunType, but default(SetRunTypeArgument) has
            // Command None (0), and that case reaches the throwing branch.
            switch (Command)
            {
                case CalibrationMessage.MessageCommand.RunType:
                    message = new RunTypeCommandMessage(payload);
                    break;

                default:
                    throw new InvalidOperationException(
                        $"{nameof(Command)} is set to an invalid value: {Command}.");
            }

            return message.GenerateMessageDataBytes().ToArray();
        }
        public override string ToString()
        {
            return "SetRunTypeArgument => Run type : " + RunType.ToString();
        }
    }
}
