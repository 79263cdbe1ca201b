/*
 * Lists the COM ports Windows currently exposes and tells subscribers when devices are added or
 * removed, using WMI. The PortsChanged event starts two WMI watchers when its first handler is
 * added, and stops and discards them when its last handler is removed. One lock orders every add
 * and remove. Port listing queries Plug and Play entities and yields display strings of the form
 * "COMn - description". The other query methods filter or regroup those strings, and use
 * ExtractPort to pull the bare "COMn" back out.
 */
using System.Collections.Generic;
using System.Linq;
using System.Management;

namespace CalvoMex.EZAnything.Utils
{
    using System;
    using System.Text.RegularExpressions;

    public static class SerialPortService
    {
        public class PortsChangedArgs: EventArgs {}

        public enum EventType
        {
            Insertion,
            Removal
        }

        /// <summary>
        /// Guards portsChanged, arrival and removal, so concurrent add and remove calls cannot
        /// build two watcher pairs or stop watchers that another subscriber still needs.
        /// </summary>
        private static readonly object locker = new object();

        private static EventHandler<PortsChangedArgs> portsChanged;

        /// <summary>
        /// One shared empty args instance is passed on every notification because it carries no
        /// data; handlers learn only that something changed and must query the ports again.
        /// </summary>
        private static readonly PortsChangedArgs portsChangedArgs = new PortsChangedArgs();

        private static ManagementEventWatcher arrival;

        private static ManagementEventWatcher removal;

        public static event EventHandler<PortsChangedArgs> PortsChanged
        {
            add
            {
                lock (locker)
                {
                    // Watchers are created only for the first subscriber; later subscribers just
                    // join the delegate list.
                    if (portsChanged == null)
                    {
                        try
                        {
                            // In Win32_DeviceChangeEvent, type 2 is a device arrival and type 3 a
                            // removal. Both fire for any device, not only serial ports, so a
                            // notification need not mean the port list changed.
                            var arrivalQuery = new WqlEventQuery("Select * FROM Win32_DeviceChangeEvent WHERE EventType = 2");
                            var removalQuery = new WqlEventQuery("Select * From Win32_DeviceChangeEvent WHERE EventType = 3");

                            arrival = new ManagementEventWatcher(arrivalQuery);
                            removal = new ManagementEventWatcher(removalQuery);

                            arrival.EventArrived += (s, e) => OnPortsChanged();
                            removal.EventArrived += (s, e) => OnPortsChanged();
                            arrival.Start();
                            removal.Start();
                        }
                        catch (Exception e)
                        {
                            // On failure the message goes to the console and any watcher already
                            // created is stopped. The handler is still added below, so no
                            // exception reaches the subscriber.
                            Console.WriteLine($"Failed to watch serial port events: {e.Message}");
                            arrival?.Stop();
                            removal?.Stop();
                        }
                    }
                    portsChanged += value;
                }
            }

            remove
            {
                lock (locker)
                {
                    portsChanged -= value;
                    // A null delegate means the last handler is gone; only then are the watchers
                    // stopped.
                    if (portsChanged == null)
                    {
                        try
                        {
                            arrival?.Stop();
                            removal?.Stop();
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine($"Failed to stop watching serial port events: {e.Message}");
                        }
                        finally
                        {
                            // Clearing the fields in finally, even when Stop throws, lets the next
                            // first subscriber build fresh watchers.
                            arrival = null;
                            removal = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs on whatever thread the watcher raises EventArrived on, with a null sender.
        /// </summary>
        private static void OnPortsChanged()
            => portsChanged?.Invoke(null, portsChangedArgs);

        /// <summary>
        /// As an iterator, this runs the WMI query only when the result is enumerated, and again on
        /// each enumeration.
        /// </summary>
        public static IEnumerable<string> GetPortNames()
        {
            // Selects entities whose Caption contains "(COM". The regex then reads the port from
            // Name, and entities whose Name lacks "(COMn)" are skipped.
            var portEntity = new ManagementObjectSearcher("Select * From Win32_PnPEntity WHERE Caption like '%(COM%'");
            var objects = portEntity.Get();

            var regexPort = new Regex(@"\((?<Port>COM\d+)\)");

            foreach (var o in objects.OfType<ManagementObject>())
            {
                var match = regexPort.Match($"{o["Name"]}");
                if (match.Success)
                {
                    // For a Name of "USB Serial Device (COM3)", this yields "COM3 - " followed by
                    // the entity's Description.
                    yield return $"{match.Groups["Port"].Value} - {o["Description"]}";
                }
            }
        }

        /// <summary>
        /// Case-insensitive substring test over the whole display string, so a description that
        /// mentions Bluetooth counts.
        /// </summary>
        public static bool IsBluetooth(string name)
            => name.IndexOf("bluetooth", StringComparison.OrdinalIgnoreCase) >= 0;

        public static IEnumerable<string> GetNonBluetoothPortNames()
            => GetPortNames().Where(name => !IsBluetooth(name));

        public static IEnumerable<string> GetPorts()
            => GetPortNames().Select(ExtractPort).Where(a => !string.IsNullOrWhiteSpace(a));

        public static IEnumerable<string> GetNonBluetoothPorts()
            => GetNonBluetoothPortNames().Select(ExtractPort).Where(a => !string.IsNullOrWhiteSpace(a));

        /// <summary>
        /// Groups the display strings by extracted port, keeps ports listed more than once, and
        /// returns only the Bluetooth entries of those groups. For "COM3 - USB Serial" and "COM3 -
        /// Serial over Bluetooth link", only the second is returned; a Bluetooth port listed once
        /// is not. Entries without a COM number fall into a null-keyed group, which is dropped.
        /// </summary>
        public static IEnumerable<string> GetConflictingBluetoothPortNames()
        {
            // return the port names of bluetooth ports where there is a conflict
            return
                GetPortNames()
                .ToLookup(ExtractPort)
                .Where(group => !string.IsNullOrWhiteSpace(group.Key))
                .Where(group => group.Skip(1).Any())
                    .SelectMany(group => group.Where(IsBluetooth));
        }

        public static string ExtractPort(string name)
        {
            // Returns the first "COMn" anywhere in the string, or null if there is none; unlike
            // GetPortNames, no parentheses are needed.
            var match = Regex.Match(name, @"(?<Address>COM\d+)");
            if (match.Success)
            {
                return match.Groups["Address"].Value;
            }

            return null;
        }

        /// <summary>
        /// The out value is assigned before the null test, so port is null exactly when false is
        /// returned.
        /// </summary>
        public static bool TryExtractPort(string name, out string port)
            => (port = ExtractPort(name)) != null;
    }
}
