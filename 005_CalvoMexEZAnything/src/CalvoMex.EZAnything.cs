/*
 * Wraps Connect's event-driven commands as awaitable extension methods for finding, connecting,
 * configuring and commanding devices. Most waits turn the Ready and Error events into Rx streams
 * filtered to the target device. A matching error ends the wait with an exception, 30 seconds
 * bound it, and ToTask subscribes before the command is sent so the answer cannot be missed. The
 * flag-based ConnectToDeviceAsync tries types in turn, the per-type methods find an address, and
 * the address-level overload enables the type, switches to it and waits. Command helpers run
 * ConfigureDeviceAsync first, then await the tasks their command returns.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Text;
using System.Threading.Tasks;
using CalvoMex.Extensions;
using CalvoMex.EZAnything.Data;

namespace CalvoMex.EZAnything
{
    /// <summary>
    /// Asynchronous helpers for connecting to, configuring and commanding devices.
    /// </summary>
    public static class AsyncHelpers
    {
        /// <summary>
        /// Connect to an address of specified connection type.
        /// </summary>
        /// <param name="connect"></param>
        /// <param name="address"></param>
        /// <param name="connectionType"></param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException"></exception>
        /// <exception cref="NotImplementedException"></exception>
        public static async System.Threading.Tasks.Task<EZSimpleDevice> ConnectToAddressAsync(this Connect connect, string address, Data.ConnectionType connectionType)
        {
            if (connect == null)
                throw new ArgumentNullException(nameof(connect));

            IObservable<EventPattern<ErrorEventArgs>> errorOccurredObservable;
            switch (connectionType)
            {
                // Wifi and ComPort share one path; the only difference is which address property
                // of the device is compared with the requested address.
                case Data.ConnectionType.Wifi:
                case Data.ConnectionType.ComPort:
                    {
                        // FromEventPattern attaches its handler only while something is
                        // subscribed, so nothing listens to Ready or Error until ToTask below
                        // subscribes.
                        var readyObservable = Observable.FromEventPattern<ReadyEventArgs>(
                            add => connect.Ready += add,
                            rem => connect.Ready -= rem)
                            .Select(pattern => pattern.EventArgs);
                        errorOccurredObservable = Observable.FromEventPattern<ErrorEventArgs>(
                            add => connect.Error += add,
                            rem => connect.Error -= rem);
                        // A Ready event counts as the connection only if it is an Initialize event
                        // for a device that meets all of these: it has the requested type, it is
                        // connected and initialized, and its address for that type equals the
                        // requested one. Ready events for other devices or other stages are
                        // ignored.
                        var connectObservable = readyObservable.Where(eventArgs => eventArgs.Type == ReadyType.Initialize)
                                                               .Where(eventArgs => eventArgs.Device != null)
                                                               .Where(eventArgs => eventArgs.Device.ConnectionType == connectionType)
                                                               .Where(eventArgs => eventArgs.Device.ConnectionStatus == Data.ConnectionStatuses.Connected)
                                                               .Where(eventArgs => eventArgs.Device.Status == Data.InitializationStatus.Initialized)
                                                               .Where(eventArgs =>
                                                               {
                                                                   // String equality here is ordinal and
                                                                   // case-sensitive, so "com3" does not match a device
                                                                   // recorded as "COM3".
                                                                   switch (connectionType)
                                                                   {
                                                                       case Data.ConnectionType.Wifi: return eventArgs.Device.IpAddress == address;
                                                                       case Data.ConnectionType.ComPort: return eventArgs.Device.COMPortAddress == address;
                                                                       default: return false;
                                                                   }
                                                               });
                        // Errors count only for a device of this type at this address. Each match
                        // becomes a failing sequence carrying the event's exception, or a generic
                        // "Device Error" when none is attached.
                        var errorObservable = errorOccurredObservable.Select(pattern => pattern.EventArgs)
                                                                     .Where(eventArgs => eventArgs.Device != null)
                                                                     .Where(eventArgs => eventArgs.Device.ConnectionType == connectionType)
                                                                     .Where(eventArgs =>
                                                                     {
                                                                         switch (connectionType)
                                                                         {
                                                                             case Data.ConnectionType.Wifi: return eventArgs.Device.IpAddress == address;
                                                                             case Data.ConnectionType.ComPort: return eventArgs.Device.COMPortAddress == address;
                                                                             default: return false;
                                                                         }
                                                                     })
                                                                     .SelectMany(e => Observable.Throw<ErrorEventArgs>(e.Exception ?? new Exception("Device Error")));
                        // TakeUntil passes the error sequence's exception on, so a device error
                        // faults the task at once. Timeout raises TimeoutException if no matching
                        // Ready arrives within 30 seconds. FirstAsync completes on the first
                        // match, and ToTask subscribes immediately, which is why all of this is
                        // built before the connect call.
                        var connectTask = connectObservable.TakeUntil(errorObservable)
                                                           .Timeout(TimeSpan.FromSeconds(30.0)) //await for maximum of 30 seconds
                                                           .FirstAsync()
                                                           .ToTask();

                        EZSimpleDevice device = null;
                        // Registers the device record for this address and starts connecting
                        // (connect: false only leaves out configuring on Initialize); ToTask has
                        // already attached the Ready/Error subscriptions, so they listen from here.
                        connect.CreateAndConnectToUnknownDevice(address, connectionType, connect: false);
                        // The device record is looked up by address. Single throws if no device or
                        // more than one device carries it; since this runs before the try block,
                        // no disconnect follows in that case.
                        switch (connectionType)
                        {
                            case Data.ConnectionType.Wifi:
                                device = connect.Devices.Single(candidate => candidate.IpAddress == address);
                                break;
                            case Data.ConnectionType.ComPort:
                                device = connect.Devices.Single(candidate => candidate.COMPortAddress == address);
                                break;
                        }

                        try
                        {
                            // Awaiting rethrows the device error or the timeout. The status is
                            // checked again because it may change between the Ready event and this
                            // continuation.
                            await connectTask;
                            if (device.Status != Data.InitializationStatus.Initialized)
                                throw new Exception("Unable to connect to address " + address + "!");
                            else
                                return device;
                        }
                        catch
                        {
                            // Any failure, including the timeout, disconnects the half-connected
                            // device before the exception is rethrown unchanged.
                            await DisconnectAsync(connect, device);
                            throw;
                        }
                    }
                // Every connection type other than Wifi and ComPort ends here.
                default: throw new NotImplementedException($"Not implemented for {connectionType}.");
            }
        }


        /// <summary>
        /// Enables the specified connection type for the specified device if it is not already.
        /// In order to do this, the device is connected (if necessary), auxiliary connetion types
        /// are found to enable connections, then disconnected; then the device is configured after
        /// the connection type is enabled. The device must already be connectable over an auxiliary
        /// connection type, or the connection type cannot be enabled.
        /// </summary>
        /// <param name="connect"></param>
        /// <param name="device"></param>
        /// <param name="connectionType"></param>
        /// <param name="auxiliaryTypes"></param>
        /// <returns></returns>
        public static async System.Threading.Tasks.Task EnableConnectionTypeAsync(this Connect connect, EZSimpleDevice device, Data.ConnectionType connectionType, Data.ConnectionTypes auxiliaryTypes = Data.ConnectionTypes.Real)
        {
            // Nothing to do when the type is already on. This check also ends the recursion, since
            // the address-level ConnectToDeviceAsync calls back here for its target type.
            if (device.IsConnectionTypeEnabled(connectionType))
                return;
            Console.WriteLine($"Connecting via other connection type to enable {connectionType} drivers.");
            // The helper connections are limited to real types and exclude the type being enabled,
            // so reaching the device cannot depend on the link that is still off.
            auxiliaryTypes.RemoveExcept(Data.ConnectionTypes.Real);
            auxiliaryTypes.Remove(connectionType);
            // Connects over any remaining helper type, with all real types allowed as their
            // auxiliaries. ConfigureDeviceAsync then waits for the device to report Ready before
            // the enabling command is sent.
            await connect.ConnectToDeviceAsync(device, auxiliaryTypes, Data.ConnectionTypes.Real);
            await connect.ConfigureDeviceAsync(device);
            switch (connectionType)
            {
                case Data.ConnectionType.ComPort:
                    // Only ComPort has an explicit enable command here: ConfigureUART(true) is
                    // sent and its out tasks are awaited before the method returns.
                    connect.Select(device).ConfigureUART(true, out var off);
                    await Task.WhenAll(off);
                    break;
                // For other types, configuring the device must itself have turned the type on;
                // otherwise enabling is reported as unsupported.
                default:
                    if (!device.IsConnectionTypeEnabled(connectionType))
                        throw new NotImplementedException($"Enabling {connectionType} for {device.Name} is not yet supported!");
                    break;
            }
        }
        /// <summary>
        /// Connects to device over specified connection type by commanding connect (see Connect.Device)
        /// </summary>
        /// <param name="connect"></param>
        /// <param name="device"></param>
        /// <param name="connectionType"></param>
        /// <param name="address"></param>
        /// <param name="auxiliaryTypes"></param>
        /// <returns></returns>
        public static async System.Threading.Tasks.Task ConnectToDeviceAsync(this Connect connect, EZSimpleDevice device, Data.ConnectionType connectionType, object address, Data.ConnectionTypes auxiliaryTypes = Data.ConnectionTypes.Real)
        {
            // The saved address is the device's address for the target type, not for its current
            // type; the catch block puts exactly this value back.
            var originalAddress = device.GetAddress(connectionType);
            var originalConnectionType = device.ConnectionType;
            // Returns early only when the device is already connected and initialized over this
            // type at this address. address must not be null, since Equals is called on it.
            if (originalConnectionType == connectionType && address.Equals(originalAddress)
                                                         && device.ConnectionStatus == Data.ConnectionStatuses.Connected
                                                         && device.Status == Data.InitializationStatus.Initialized)
                return;
            try
            {
                // Ensures the target type is enabled, using any helper type except this one.
                await connect.EnableConnectionTypeAsync(device, connectionType, auxiliaryTypes.Without(connectionType));

                // The old link is closed before the connection type is changed, and only then is
                // the new address assigned.
                if (device.ConnectionStatus != Data.ConnectionStatuses.Disconnected)
                    await connect.DisconnectAsync(device);
                connect.Select(device).ChangeConnectionType(connectionType);
                // The change is verified by reading the type back; a refused change aborts here,
                // and the catch restores the previous state.
                if (device.ConnectionType != connectionType)
                    throw new Exception($"Unable to change {device.Name} connection type to {connectionType}.");
                device.SetAddress(connectionType, address);


                var readyObservable = Observable.FromEventPattern<ReadyEventArgs>(
                    add => connect.Ready += add,
                    rem => connect.Ready -= rem)
                    .Select(pattern => pattern.EventArgs);
                var errorOccurredObservable = Observable.FromEventPattern<ErrorEventArgs>(
                    add => connect.Error += add,
                    rem => connect.Error -= rem);
                // Matches the device by reference rather than by address, since the address was
                // just assigned. Only an Initialize event with the device connected and
                // initialized completes the wait.
                var connectObservable = readyObservable.Where(eventArgs => eventArgs.Type == ReadyType.Initialize)
                                      .Where(eventArgs => eventArgs.Device == device)
                                      .Where(eventArgs => eventArgs.Device.ConnectionStatus == Data.ConnectionStatuses.Connected)
                                      .Where(eventArgs => eventArgs.Device.Status == Data.InitializationStatus.Initialized);
                // Errors are matched by the same reference and become a thrown exception that ends
                // the wait.
                var errorObservable = errorOccurredObservable.Select(pattern => pattern.EventArgs)
                                     .Where(eventArgs => eventArgs.Device == device)
                                     .SelectMany(e => Observable.Throw<Unit>(e.Exception ?? new Exception("Device Error")));
                var connectTask = connectObservable.TakeUntil(errorObservable)
                                                   .Timeout(TimeSpan.FromSeconds(30.0)) //await for maximum of 30 seconds
                                                   .FirstAsync()
                                                   .ToTask();

                // The connect command is sent only after the task is subscribed, and only if the
                // device is still Disconnected. Otherwise the wait depends on a Ready event from a
                // connection already under way.
                if (device.ConnectionStatus == Data.ConnectionStatuses.Disconnected)
                    connect.Select(device).PrepareDeviceToConnect();
                await connectTask;
            }
            catch
            {
                // On any failure, the device is disconnected and its connection type and the
                // target type's address are set back to their earlier values. The exception is
                // then rethrown. If DisconnectAsync itself throws, the restoring steps are
                // skipped.
                await connect.DisconnectAsync(device);
                connect.Select(device).ChangeConnectionType(originalConnectionType);
                device.SetAddress(connectionType, originalAddress);
                throw;
            }
        }
        /// <summary>
        /// Connects to device over specified connection type by commanding connect (see Connect.Device)
        /// </summary>
        /// <param name="connect"></param>
        /// <param name="device"></param>
        /// <param name="connectionType"></param>
        /// <param name="auxiliaryTypes"></param>
        /// <returns></returns>
        public static System.Threading.Tasks.Task ConnectToDeviceAsync(this Connect connect, EZSimpleDevice device, Data.ConnectionType connectionType, Data.ConnectionTypes auxiliaryTypes = Data.ConnectionTypes.Real)
        {
            // Each per-type method first works out the address it needs, by searching Bluetooth,
            // asking for the IP or probing COM ports. It then calls the address-level overload.
            switch (connectionType)
            {
                case Data.ConnectionType.Bluetooth:
                    return connect.ConnectToDeviceOverBluetoothAsync(device, auxiliaryTypes);
                case Data.ConnectionType.Wifi:
                    return connect.ConnectToDeviceOverWifiAsync(device, auxiliaryTypes);
                case Data.ConnectionType.ComPort:
                    return connect.ConnectToDeviceOverComPortAsync(device, auxiliaryTypes);
                default:
                    throw new NotImplementedException();
            }
        }
        /// <summary>
        /// Each named option holds its own bit, so options can be combined. All = ~0 sets every bit
        /// (value -1), and Unspecified is zero.
        /// </summary>
        [Flags]
        public enum ConnectOptions
        {
            Unspecified = 0,
            Connect = 1 << 0,
            Enable = 1 << 1,
            Search = 1 << 2,
            All = ~0,
        }
        public static async System.Threading.Tasks.Task ConnectToDeviceAsync(this Connect connect, EZSimpleDevice device,
                                                                             Data.ConnectionTypes connectionTypes = Data.ConnectionTypes.Real, 
                                                                             Data.ConnectionTypes auxiliaryTypes = Data.ConnectionTypes.Real)
        {
            // connectionTypes is a set of flags. The early return applies when the current type is
            // one of them and the device is connected and initialized.
            if (connectionTypes.Has(device.ConnectionType)
                && device.ConnectionStatus == Data.ConnectionStatuses.Connected
                && device.Status == Data.InitializationStatus.Initialized)
                return;

            List<Exception> exceptions = new List<Exception>();
            // ConnectionAttempts is lazy: each attempt's task is created only when the loop asks
            // for the next one, which happens only after the previous attempt failed. The first
            // attempt that completes returns; failures are collected and reported together.
            foreach (var task in ConnectionAttempts())
            {
                try
                {
                    await task;
                    return;
                }
                catch(Exception exception)
                {
                    exceptions.Add(exception);
                }
            }
            // Reached when every yielded attempt failed, or when none was yielded. The
            // AggregateException lists the failures in attempt order.
            throw new AggregateException("Unable to connect to device " + device.Name + " via specified types.", exceptions);

            // Makes three passes with less known each time. First come enabled types with a stored
            // address, in Wifi, Bluetooth, ComPort order. Then come enabled types through the
            // per-type methods, in Bluetooth, Wifi, ComPort order. Last comes the same order
            // whether enabled or not.
            IEnumerable<Task> ConnectionAttempts()
            {
                IEnumerable<Data.ConnectionType> candidates;
                candidates = new Data.ConnectionType[] { Data.ConnectionType.Wifi, Data.ConnectionType.Bluetooth, Data.ConnectionType.ComPort }
                                                        .Where(device.IsConnectionTypeEnabled)
                                                        .Where(device.HasAddress);
                foreach (var connectionType in candidates)
                {
                    if (connectionTypes.Has(connectionType))
                    {
                        // Removing the type before yielding is what keeps the later passes, which
                        // test Has again, from retrying it.
                        connectionTypes.Remove(connectionType);
                        yield return connect.ConnectToDeviceAsync(device, 
                                                                  connectionType, 
                                                                  device.GetAddress(connectionType), 
                                                                  auxiliaryTypes);
                        // This line runs on the next MoveNext, after the attempt failed, so a type
                        // that could not connect is not offered as an auxiliary later. Example: if
                        // Wifi fails, the Bluetooth and ComPort attempts no longer try to enable
                        // themselves through Wifi.
                        auxiliaryTypes.Remove(connectionType);
                    }
                }

                candidates = new Data.ConnectionType[] { Data.ConnectionType.Bluetooth, Data.ConnectionType.Wifi, Data.ConnectionType.ComPort }
                                                        .Where(device.IsConnectionTypeEnabled);
                foreach (var connectionType in candidates)
                {
                    if (connectionTypes.Has(connectionType))
                    {
                        connectionTypes.Remove(connectionType);
                        yield return connect.ConnectToDeviceAsync(device, connectionType, auxiliaryTypes);
                        auxiliaryTypes.Remove(connectionType);
                    }
                }

                candidates = new Data.ConnectionType[] { Data.ConnectionType.Bluetooth, Data.ConnectionType.Wifi, Data.ConnectionType.ComPort };
                foreach (var connectionType in candidates)
                {
                    if (connectionTypes.Has(connectionType))
                    {
                        connectionTypes.Remove(connectionType);
                        yield return connect.ConnectToDeviceAsync(device, connectionType, auxiliaryTypes);
                        auxiliaryTypes.Remove(connectionType);
                    }
                }

                // Simulated is checked only after all real candidates were tried. This exception
                // is thrown from MoveNext in the outer foreach header, outside its try block. It
                // therefore escapes without being aggregated and replaces the AggregateException.
                if (connectionTypes.Has(Data.ConnectionType.Simulated))
                    throw new NotImplementedException($"{Data.ConnectionType.Simulated} asynchronous connections have not yet been implemented.");
            }
        }
        /// <summary>
        /// Connects to device over Bluetooth
        /// </summary>
        /// <param name="connect"></param>
        /// <param name="device"></param>
        /// <param name="auxiliaryTypes"></param>
        /// <returns></returns>
        public static async System.Threading.Tasks.Task ConnectToDeviceOverBluetoothAsync(this Connect connect, EZSimpleDevice device, Data.ConnectionTypes auxiliaryTypes = Data.ConnectionTypes.Real)
        {
            if (device.ConnectionType == Data.ConnectionType.Bluetooth
                && device.ConnectionStatus == Data.ConnectionStatuses.Connected
                && device.Status == Data.InitializationStatus.Initialized)
                return;

            // A Bluetooth address of zero is taken to mean none is known. A search runs once, and
            // if it does not fill in the address, the device is reported as not found.
            if (device.BluetoothAddress == 0)
            {
                await connect.SearchForBluetoothDevices();
                if (device.BluetoothAddress == 0)
                    throw new Exception("Could not find " + device.Name + " on Bluetooth network.");
            }

            // The address is passed as a number boxed into object, which is what the address-level
            // overload compares with Equals.
            await connect.ConnectToDeviceAsync(device, Data.ConnectionType.Bluetooth, device.BluetoothAddress, auxiliaryTypes);
        }
        /// <summary>
        /// Connects to device over Wifi
        /// </summary>
        /// <param name="connect"></param>
        /// <param name="device"></param>
        /// <param name="auxiliaryTypes"></param>
        /// <returns></returns>
        public static async System.Threading.Tasks.Task ConnectToDeviceOverWifiAsync(this Connect connect, EZSimpleDevice device, Data.ConnectionTypes auxiliaryTypes = Data.ConnectionTypes.Real)
        {
            if (device.ConnectionType == Data.ConnectionType.Wifi
                    && device.ConnectionStatus == Data.ConnectionStatuses.Connected
                    && device.Status == Data.InitializationStatus.Initialized)
                return;
            // Wifi cannot help reach the device for its own IP lookup, so it is dropped from the
            // helper types.
            auxiliaryTypes.Remove(Data.ConnectionType.Wifi);

            // Without a stored IP, the device is first reached over the helper types and then
            // asked for its address. The inquiry tasks are awaited before IpAddress is read below,
            // and any failure is wrapped with the device name.
            if (string.IsNullOrWhiteSpace(device.IpAddress))
            {
                try
                {
                    // The helper set serves both as the types to try and as their auxiliaries.
                    await connect.ConnectToDeviceAsync(device, auxiliaryTypes, auxiliaryTypes);
                    connect.Select(device).InquireIPAddress(out var getIPTasks);
                    await Task.WhenAll(getIPTasks);
                }
                catch (Exception exception)
                {
                    throw new Exception(device.Name + " IP Address could not be retrieved.", exception);
                }
            }

            await connect.ConnectToDeviceAsync(device, Data.ConnectionType.Wifi, device.IpAddress, auxiliaryTypes);
        }
        /// <summary>
        /// Connects to device over COMPort
        /// </summary>
        /// <param name="connect"></param>
        /// <param name="device"></param>
        /// <param name="auxiliaryTypes"></param>
        /// <returns></returns>
        public static async System.Threading.Tasks.Task ConnectToDeviceOverComPortAsync(this Connect connect, EZSimpleDevice device, Data.ConnectionTypes auxiliaryTypes = Data.ConnectionTypes.Real)
        {
            // Unlike the other per-type methods, an existing ComPort connection is kept only when
            // the device's type also passes IsContemporary. Otherwise the port search below runs
            // again.
            if (device.ConnectionType == Data.ConnectionType.ComPort
                    && device.ConnectionStatus == Data.ConnectionStatuses.Connected
                    && device.Status == Data.InitializationStatus.Initialized
                    && device.Type.IsContemporary())
                return;
            Console.WriteLine("Searching for " + device.Name + " on COM Ports...");
            // ComPort is dropped from the helper types. With neither a known port nor any helper
            // type left, UART cannot be enabled, so the method fails early.
            auxiliaryTypes.Remove(Data.ConnectionType.ComPort);
            var serialNumber = device.SerialNumber;
            string address = device.COMPortAddress;
            if (string.IsNullOrWhiteSpace(address) && auxiliaryTypes == Data.ConnectionTypes.None)
                throw new Exception("Could not initialize UART drivers for " + device.Name + "; no auxiliary connection types remaining.");
            //Determine the potential COM Ports to connect over.
            var conflictingPorts = Utils.SerialPortService.GetConflictingBluetoothPortNames();
            // Bluetooth serial ports that conflict stop the search, with a message listing them.
            // Example: COM3 and COM5 give "Conflicting ports: COM3, COM5.", while COM3 alone gives
            // "Conflicting port: COM3."
            if (conflictingPorts.Any())
            {
                var builder = new StringBuilder();
                builder.Append("Could not connect to ");
                builder.Append(device.Name);
                builder.Append(" over ComPort because there exists conflicting serial Bluetooth connections. ");
                builder.Append("COM addresses may have to reassigned manually. ");
                builder.Append("Conflicting port");
                builder.Append(conflictingPorts.Skip(1).Any()
                               ? "s"
                               : "");
                builder.Append(": ");
                builder.Append(conflictingPorts.First());
                foreach (var conflictingPort in conflictingPorts.Skip(1))
                {
                    builder.Append(", ");
                    builder.Append(conflictingPort);
                }
                builder.Append('.');
                throw new Exception(builder.ToString());
            }
            // Only non-Bluetooth serial ports are candidates; with none, there is nothing to
            // probe.
            var candidatePorts = Utils.SerialPortService.GetNonBluetoothPorts()
                                                        .ToList();
            if (candidatePorts.Count <= 0)
            {
                Console.WriteLine("No candidate COM ports!");
                throw new Exception(device.Name + " cannot connect: there are no ports to connect through!");
            }
            // Logs the heading followed by each candidate port on its own line.
            Console.WriteLine(candidatePorts.Aggregate(new StringBuilder("Candidate COM Ports:\n"), (builder, port) => builder.AppendLine(port)).ToString());

            //Ensure ports support disable/enable cycle
            Stopwatch rebootStopwatch = null;
            // Each candidate is opened and immediately closed by the using block, which the log
            // message describes as triggering the device's automatic reboot. Ports that cannot be
            // opened are dropped. RemoveAt(i--) steps the index back so the port shifted into slot
            // i is not skipped. If the known port opens, rebootStopwatch times the reboot from
            // that moment.
            for (int i = 0; i < candidatePorts.Count; ++i)
            {
                var port = candidatePorts[i];
                try
                {
                    using (var candidate = new SerialPort(port))
                    {
                        candidate.Open();
                    }
                }
                catch (Exception exception) when (exception is UnauthorizedAccessException
                                               || exception is IOException)
                {
                    Console.WriteLine("Could not open/close " + port + " to trigger automatic device reboot. Will not consider as candidate. Error: " + exception.Message);
                    candidatePorts.RemoveAt(i--);
                    continue;
                }
                if (address == port)
                    rebootStopwatch = Stopwatch.StartNew();
            }

            // Without a known port, the method waits one full reboot time, marks UART as disabled
            // and goes straight to probing the candidates below.
            if (string.IsNullOrWhiteSpace(address))
            {
                Console.WriteLine($"Waiting for device to reboot... ({device.RebootTime.TotalSeconds}s)");
                await Task.Delay(device.RebootTime);
                device.AssumeUartIsDisabled();
            }
            else //try connection over known address
            {
                Console.WriteLine("Attempting connection over " + device.Name + "'s known port: " + address);
                try
                {
                    try
                    {
                        // If the known port was not among those opened, a stopped stopwatch is
                        // created here. Start has no effect on a stopwatch already running, so
                        // elapsed time counts from the port opening or, failing that, from the end
                        // of enabling.
                        rebootStopwatch ??= new Stopwatch();
                        await connect.EnableConnectionTypeAsync(device, Data.ConnectionType.ComPort, auxiliaryTypes);
                        rebootStopwatch.Start();
                        await connect.ConnectToDeviceAsync(device, Data.ConnectionType.ComPort, address, auxiliaryTypes);
                    }
                    catch
                    {
                        // A first failure is treated as the device still rebooting, and the rest
                        // of the reboot time is waited out. Example: RebootTime 10 s with 4 s
                        // elapsed waits 6 s. If enabling threw before Start on a newly created
                        // stopwatch, elapsed is zero and the full 10 s is waited.
                        Console.WriteLine("Connection attempt failed BUT is probably still rebooting.");

                        var lastingTime = device.RebootTime - rebootStopwatch.Elapsed;
                        if (lastingTime > TimeSpan.Zero)
                        {
                            Console.WriteLine($"Waiting for {lastingTime.TotalSeconds}s before trying again...");
                            await Task.Delay(lastingTime);
                            Console.WriteLine("...Done!");
                        }

                        //Try connecting again. This time, throw exceptions if something goes wrong.
                        Console.WriteLine("Retrying connection.");
                        // The retry assumes UART is off again after the reboot. A failure here is
                        // not retried and falls to the outer catch.
                        device.AssumeUartIsDisabled();
                        await connect.ConnectToDeviceAsync(device, Data.ConnectionType.ComPort, address, auxiliaryTypes);
                    }

                    Console.WriteLine("Connection attempt SUCCEEDED!");
                    // Success alone is not enough: the serial number must still match the one read
                    // before probing. Otherwise a different device answered on this port and the
                    // search goes on.
                    if (device.SerialNumber == serialNumber)
                        return;
                }
                catch
                {
                    Console.WriteLine("Connection attempt failed...");
                    // The known port is dropped so the loop below does not try it again after it
                    // failed.
                    candidatePorts.Remove(address);
                }
            }

            // Remaining candidates are tried in order. As above, only a matching serial number
            // ends the search, and failures are logged and skipped.
            foreach (var port in candidatePorts)
            {
                Console.WriteLine("Attempting connection over " + port);
                try
                {
                    await connect.ConnectToDeviceAsync(device, Data.ConnectionType.ComPort, port, auxiliaryTypes);
                    Console.WriteLine("Connection attempt SUCCEEDED!");
                    if (device.SerialNumber == serialNumber)
                        return;
                }
                catch
                {
                    Console.WriteLine("Connection attempt failed...");
                }
            }

            // When no port yields the expected device, the device is disconnected and the serial
            // number saved at the start is restored before failing. A different device that
            // answered may have changed it.
            await connect.DisconnectAsync(device);
            device.SerialNumber = serialNumber;
            throw new Exception("Could not connect to " + device.Name + " over COMPort!");
        }

        /// <summary>
        /// Connects to device and initialized bound device objects and data.
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        public static async System.Threading.Tasks.Task ConfigureDeviceAsync(this Connect connect, EZSimpleDevice device)
        {
            // Returns at once when the device already reports Ready; otherwise the device is first
            // connected over any real type.
            if (device.DeviceReady == Data.DeviceReadyStatus.Ready)
                return;

            await connect.ConnectToDeviceAsync(device);

            var readyObservable = Observable.FromEventPattern<ReadyEventArgs>(
                add => connect.Ready += add,
                rem => connect.Ready -= rem)
                .Select(pattern => pattern.EventArgs);
            var errorOccurredObservable = Observable.FromEventPattern<ErrorEventArgs>(
                add => connect.Error += add,
                rem => connect.Error -= rem);
            // Completion needs a Ready event of type Ready (not Initialize) for this device whose
            // DeviceReady is Ready. Errors for the device end the wait early, and no answer within
            // 30 seconds raises TimeoutException.
            var readyOccurredObservable = readyObservable
                .Where(eventArgs => eventArgs.Type == ReadyType.Ready)
                .Where(eventArgs => eventArgs.Device == device)
                .Where(eventArgs => eventArgs.Device.DeviceReady == Data.DeviceReadyStatus.Ready);
            var errorObservable = errorOccurredObservable.Select(pattern => pattern.EventArgs)
                                 .Where(eventArgs => eventArgs.Device == device)
                                 .SelectMany(e => Observable.Throw<Unit>(e.Exception ?? new Exception("Device Error")));
            var configureTask = readyOccurredObservable.TakeUntil(errorObservable)
                                                       .Timeout(TimeSpan.FromSeconds(30.0)) //await for maximum of 30 seconds
                                                       .FirstAsync()
                                                       .ToTask();

            // The configuration command is sent only after the wait is subscribed.
            connect.Select(device).InitialConfigureDevice();

            await configureTask;
            // With Wifi enabled, an IP inquiry is started, but its tasks are discarded, so the
            // method returns without waiting for the address.
            if (device.IsWifiEnabled)
                connect.Select(device).InquireIPAddress(out var _);
        }
        /// <summary>
        /// Attempts to connect to device so that it can have its firmware updated.
        /// </summary>
        /// <param name="connect"></param>
        /// <param name="device"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        public static async System.Threading.Tasks.Task UpdateFirmwareAsync(this Connect connect, EZSimpleDevice device, byte[] firmwareImage, Progress<Data.Models.ProgressEventArgs> progress)
        {
            if (connect == null)
                throw new ArgumentNullException(nameof(connect));
            if (device == null)
                throw new ArgumentNullException(nameof(device));
            if (firmwareImage == null)
                throw new ArgumentNullException(nameof(firmwareImage));
            if (progress == null)
                throw new ArgumentNullException(nameof(progress));

            // Firmware is sent only after the device is connected and configured.
            await connect.ConfigureDeviceAsync(device);

            // Progress<T> is taken rather than IProgress<T> because only the concrete class
            // exposes the ProgressChanged event watched here. The upload counts as finished on the
            // first report whose State is Done.
            var progressChanged = Observable.FromEventPattern<Data.Models.ProgressEventArgs>(
                add => progress.ProgressChanged += add,
                rem => progress.ProgressChanged -= rem).Select(pattern => pattern.EventArgs);
            var errorOccurredObservable = Observable.FromEventPattern<ErrorEventArgs>(
                add => connect.Error += add,
                rem => connect.Error -= rem);
            var doneObservable = progressChanged.Where(eventArgs => eventArgs.State == Data.Models.ProgressEventArgs.ProgressState.Done);
            var errorObservable = errorOccurredObservable.Select(pattern => pattern.EventArgs)
                                 .Where(eventArgs => eventArgs.Device == device)
                                 .SelectMany(e => Observable.Throw<Unit>(e.Exception ?? new Exception("Device Error")));
            // This wait has no timeout: it ends on a Done report or on a device error, however
            // long the upload takes.
            var submitFirmwareImageTask = doneObservable.TakeUntil(errorObservable)
                                 .FirstAsync()
                                 .ToTask();

            // The same progress object is passed to the command as a one-element array, so its
            // reports are the ones observed above.
            connect.Select(device).UpdateFirmware(firmwareImage, new[] { progress });

            await submitFirmwareImageTask;
        }
        /// <summary>
        /// Attempts to connect to device so that it can be rebooted.
        /// </summary>
        /// <param name="connect"></param>
        /// <param name="device"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        public static async System.Threading.Tasks.Task RebootDeviceAsync(this Connect connect, EZSimpleDevice device, IProgress<Data.Models.ProgressEventArgs> progress = null)
        {
            if (connect == null)
                throw new ArgumentNullException(nameof(connect));
            if (device == null)
                throw new ArgumentNullException(nameof(device));
            // Configures first, then sends the reboot and waits for its tasks. A null progress is
            // passed on as null through the conditional access.
            await connect.ConfigureDeviceAsync(device);
            connect.Select(device)
                   .RebootDevice(out var tasks,
                                 progress?.Yield());
            await Task.WhenAll(tasks);
        }
        /// <summary>
        /// Attempts to connect to device so that its base status can be retrieved.
        /// </summary>
        /// <param name="connect"></param>
        /// <param name="device"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        public static async System.Threading.Tasks.Task GetBaseStatusAsync(this Connect connect, EZSimpleDevice device, IProgress<Data.Models.ProgressEventArgs> progress = null)
        {
            if (connect == null)
                throw new ArgumentNullException(nameof(connect));
            if (device == null)
                throw new ArgumentNullException(nameof(device));
            // Same shape as the reboot: configure, send the base-status request, then await its
            // tasks.
            await connect.ConfigureDeviceAsync(device);
            connect.Select(device)
                   .GetBaseStatus(out var tasks);
            await Task.WhenAll(tasks);
        }
        /// <summary>
        /// Attempts to connect to the specified device, then turns the
        /// laser emitter on or off.
        /// </summary>
        /// <param name="device"></param>
        /// <param name="isEnabled"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        public static async System.Threading.Tasks.Task ConfigureLaserAsync(this Connect connect, EZSimpleDevice device, bool isEnabled, IProgress<Data.Models.ProgressEventArgs> progress = null)
        {
            if (connect == null)
                throw new ArgumentNullException(nameof(connect));
            if (device == null)
                throw new ArgumentNullException(nameof(device));

            // Once the device is configured, isEnabled is passed straight through: true turns the
            // emitter on, false turns it off.
            await connect.ConfigureDeviceAsync(device);
            connect.Select(device)
                   .ConfigureLaser(isEnabled, out var configureLaserTasks);
            await Task.WhenAll(configureLaserTasks);
        }

        /// <summary>
        /// Save device flash memory to previously set specification.
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        public static async Task SaveToFlashAsync(this Connect connect, EZSimpleDevice device, Data.SaveToFlashOption option = Data.SaveToFlashOption.Everything)
        {
            // Everything is the default save option. As with the other commands, the device is
            // configured before the save is sent.
            await connect.ConfigureDeviceAsync(device);
            connect.Select(device)
                   .SaveToFlash(option, out var tasks);
            await Task.WhenAll(tasks);
        }

        /// <summary>
        /// Disconnects the device if it is connected.
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        public static async Task DisconnectAsync(this Connect connect, EZSimpleDevice device, bool userInitiatedDisconnect = false)
        {
            if (connect == null)
                throw new ArgumentNullException(nameof(connect));
            if (device == null)
                throw new ArgumentNullException(nameof(device));
            // userInitiatedDisconnect is passed through unchanged. The connect methods above call
            // this with the default false when cleaning up after a failed attempt.
            connect.Select(device)
                   .DisconnectFromDevice(out var tasks,
                                         userInitiatedDisconnect);
            await Task.WhenAll(tasks);
        }

        /// <summary>
        /// Binds full measurement stream to the specified device.
        /// </summary>
        /// <param name="connect"></param>
        /// <param name="device"></param>
        /// <returns></returns>
        public static async Task<(Data.MeasurementStreams.Stream.Full stream, Task impliedTask)> StreamMeasurementsAsync(this Connect connect, EZSimpleDevice device)
        {
            // Unlike the command helpers, this does not configure the device first. Single
            // requires exactly one bind task and one implied task, and throws otherwise. Only the
            // bind task is awaited; the implied task is returned unawaited for the caller to
            // handle.
            connect.Select(device).StreamMeasurements(out var bindTasks, out var impliedTasks);
            var binderTask = bindTasks.Single();
            var impliedTask = impliedTasks.Single();
            return (await binderTask, impliedTask);
        }
        /// <summary>
        /// Configures measurement stream for the specified device.
        /// </summary>
        /// <param name="connect"></param>
        /// <param name="device"></param>
        /// <returns></returns>
        public static async Task<(Data.MeasurementStreams.Stream.Configured stream, Task impliedTask)> StreamMeasurementsAsync(this Connect connect, EZSimpleDevice device, Data.MeasurementStreams.Stream.Configuration configuration)
        {
            // Same as the full-stream overload, except that the configuration is passed to
            // StreamMeasurements to produce a configured stream.
            connect.Select(device).StreamMeasurements(out var bindTasks, out var impliedTasks, configuration);
            var binderTask = bindTasks.Single();
            var impliedTask = impliedTasks.Single();
            return (await binderTask, impliedTask);
        }
    }
}
