/*
 * Wraps a Home, Stop or Start calibrator command that carries no value. The constructor throws
 * ArgumentException for any other command.
 */
using CalvoMex.EZAnything.Data.Calibration.Messaging.Interfaces;

using System;

namespace CalvoMex.EZAnything.Data.Calibration.Messaging.MessageBuilderArguments {
    public readonly struct NoArgument : ICalibrationMessageArgument {
        public CalibratorCommand Command { get; }

        public NoArgument(CalibratorCommand command) {
            if (command is CalibratorCommand.Home or CalibratorCommand.Stop or CalibratorCommand.Start) {
                Command = command;
            }
            else {
                throw new ArgumentException("Invalid CalibratorCommand.", nameof(command));
            }
        }


        byte[] ICalibrationMessageArgument.GetMessageDataBytes() {
            // The message uses the same two-byte shape as SetVerificationTestArgument: the command
            // code, then a zero where a value byte would go.
            return new byte[] {(byte)Command, 0};
        }

        public override string ToString() => nameof(NoArgument);
    }
}
