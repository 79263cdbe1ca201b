/*
 * Adds the gauge settings and messages to the commands on selected devices. The Set methods write
 * a value on each device at once, on the calling thread; the other methods queue messages or
 * device send methods through each device's StartTask and return no tasks. SendMultiUnits and
 * ActivateDoor combine both, setting values before their messages go out.
 */
using CalvoMex.EZAnything.Data;

namespace CalvoMex.EZAnything
{
    public partial class Connect
    {
        /// <summary>
        /// The gauge commands (see EZDevice.GaugeCommands): the Set methods keep a value on each
        /// device, the others send.
        /// </summary>
        public partial class SelectedDevices
        {
            /// <summary>
            /// SetUnitsOfMeasurement goes through a device method; the others are plain property
            /// writes.
            /// </summary>
            public SelectedDevices SetUnitsOfMeasurement(UnitsOfMeasurement_Legacy units) => ForEach(device => device.SetUnitsOfMeasurement(units));
            public SelectedDevices SetUpperTolerance(double value) => ForEach(device => device.UpperTolerance = value);
            public SelectedDevices SetUpperWarning(double value) => ForEach(device => device.UpperWarning = value);
            public SelectedDevices SetLowerWarning(double value) => ForEach(device => device.LowerWarning = value);
            public SelectedDevices SetLowerTolerance(double value) => ForEach(device => device.LowerTolerance = value);
            public SelectedDevices SetGapTolerance(double value) => ForEach(device => device.GapTolerance = value);
            public SelectedDevices SetMaxAngle(double value) => ForEach(device => device.MaxAngle = value);
            public SelectedDevices SetAngleforSpeed(double value) => ForEach(device => device.AngleForSpeed = value);
            public SelectedDevices SetRadiusofCurvature(double value) => ForEach(device => device.RadiusofCurvature = value);

            /// <summary>
            /// These three send the message type alone, with no parameter.
            /// </summary>
            public SelectedDevices ChangeUnit() => Send(MessageType.ChangeUnit);
            public SelectedDevices SendUpperTolerance() => Send(MessageType.SetUpperTolerance);
            public SelectedDevices SendGapTolerance() => Send(MessageType.SetGapTolerance);

            /// <summary>
            /// withGapTolerance is passed on to each device's own SendTolerances.
            /// </summary>
            public SelectedDevices SendTolerances(bool withGapTolerance = false)
            {
                Run(device => device.SendTolerances(withGapTolerance));
                return this;
            }

            /// <summary>Sends an EZEnergy's force unit, then its speed unit.</summary>
            public SelectedDevices SendMultiUnits(UnitsOfMeasurement_Legacy speedUnits, UnitsOfMeasurement_Legacy forceUnits)
            {
                // Both unit pairs run in one queued task, so the force unit is set and sent before
                // the speed unit is set and sent.
                Run(device =>
                {
                    device.SetUnitsOfMeasurement(forceUnits);
                    device.SendMessage(MessageType.ChangeUnit);
                    device.SetUnitsOfMeasurement(speedUnits);
                    device.SendMessage(MessageType.ChangeUnit);
                });
                return this;
            }

            /// <summary>
            /// These queue each device's own send method; their tasks are not returned.
            /// </summary>
            public SelectedDevices SendAllSpeedSettings() => RunEach(device => device.SendAllSpeedSettings());
            public SelectedDevices SendAllEnergySettings() => RunEach(device => device.SendAllEnergySettings());
            public SelectedDevices SendAllPressureSettings() => RunEach(device => device.SendAllPressureSettings());
            public SelectedDevices ConfigureDevice() => RunEach(device => device.ConfigureDevice());
            /// <summary>
            /// The same call as ConfigureDevice under another name.
            /// </summary>
            public SelectedDevices ReConfigureDevice() => ConfigureDevice();

            /// <summary>Shows which doors the vehicle has on the device's display.</summary>
            public SelectedDevices DisplayDoors(DoorLocation doors) => Send(MessageType.SetDoorSetting, doors);

            /// <summary>Makes the door the one the next measurements are for.</summary>
            public SelectedDevices ActivateDoor(DoorLocation door)
            {
                // The door is stored on each device right away, before its message is queued.
                ForEach(device => device.CurrentDoorLocation = door);
                return Send(MessageType.DoorActivate, door);
            }

            /// <summary>
            /// Displays the door layout first, then activates the door, on the same selection.
            /// </summary>
            public SelectedDevices SendVehicle(DoorLocation doors, DoorLocation activeDoor) => DisplayDoors(doors).ActivateDoor(activeDoor);

            /// <summary>Starts (true) or stops (false) a manual recording.</summary>
            public SelectedDevices TriggerManualMode(bool start) => Send(start ? MessageType.TriggerManualStart : MessageType.TriggerManualStop);
            public SelectedDevices AllowDeviceTrigger() => Send(MessageType.TriggeringAllowed);
            public SelectedDevices StopDeviceTrigger() => Send(MessageType.NoTriggering);

            /// <summary>
            /// Each one only queues the read request message.
            /// </summary>
            public SelectedDevices DownloadForceData() => Send(MessageType.ReadForceData);
            public SelectedDevices DownloadGyroData() => Send(MessageType.ReadGyroData);
            public SelectedDevices DownloadPressureData() => Send(MessageType.ReadPressureData);
            public SelectedDevices DownloadManualData() => Send(MessageType.ReadManualData);
            public SelectedDevices Download3DForceData() => Send(MessageType.Read3DForceData);
            public SelectedDevices Download6DInertialData() => Send(MessageType.Read6DInertialData);

            /// <summary>
            /// parameter defaults to null, so messages without one carry none.
            /// </summary>
            private SelectedDevices Send(MessageType type, object parameter = null) => RunEach(device => device.SendMessage(type, parameter));

            /// <summary>
            /// Queues the command for each device and drops the tasks, returning this for chaining.
            /// </summary>
            private SelectedDevices RunEach(System.Action<Data.Models.EZDevice> command)
            {
                Run(command);
                return this;
            }
        }
    }
}
