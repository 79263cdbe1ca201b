using CalvoMex.EZAnything.Data.Calibration.Messaging.Interfaces;

using System;
using CalvoMex.EZAnything.Data.Calibration.Messaging;
using CalvoMex.EZAnything.Data.Models;

namespace CalvoMex.EZAnything.Data.Calibration.Messaging.EventArgs {
    public class ReceivedDoorActionEventArgs : System.EventArgs, ICalibratorMessageEventArgs {
        /// <summary>
        /// Door actions are reported under the DoorStatus command through the interface only; the public
        /// surface exposes the door status instead.
        /// </summary>
        CalibratorCommand ICalibratorMessageEventArgs.Command => CalibratorCommand.DoorStatus;

        public EZSimpleDevice Device { get; }
        public CalibratorDoorStatus DoorStatus { get; }
        public ReceivedDoorActionEventArgs(EZSimpleDevice device, CalibratorDoorStatus doorStatus) => (Device, DoorStatus) = (device, doorStatus);

        public override string ToString() => nameof(ReceivedDoorActionEventArgs);
    }
}
