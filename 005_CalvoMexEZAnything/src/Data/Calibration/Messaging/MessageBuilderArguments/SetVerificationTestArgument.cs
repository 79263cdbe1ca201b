/*
 * Carries a verification test choice as a RunType calibrator message. The command is exposed only
 * through the interface, and the message data is two bytes: the RunType code, then the test value
 * cast to a byte.
 */
using CalvoMex.EZAnything.Data.Calibration.Messaging.Interfaces;



namespace CalvoMex.EZAnything.Data.Calibration.Messaging.MessageBuilderArguments {
    public readonly struct SetVerificationTestArgument : ICalibrationMessageArgument {
        CalibratorCommand ICalibrationMessageArgument.Command => CalibratorCommand.RunType;
        public VerificationTest Test { get; }
        public SetVerificationTestArgument(VerificationTest test) { Test = test; }


        byte[] ICalibrationMessageArgument.GetMessageDataBytes() {
            return new byte[]
            {
                (byte)CalibratorCommand.RunType,
                (byte)Test
            };
        }

        public override string ToString() =>$"{nameof(SetVerificationTestArgument)} => Verification Test : {Test}";
    }
}
