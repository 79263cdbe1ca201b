/*
 * Writes timestamped log lines to the process console, colored by keywords in the text, and
 * appends the same lines to log files in the application's Logging folder. Each WriteLine overload
 * adds an "EZA: " prefix with the short date and time of day, prints the line at once, then queues
 * the file write on the exclusive half of a shared scheduler pair so the caller does not wait on
 * disk. LogToFile sends lines containing "Messaging Service" to CommunicationLog.txt and all other
 * lines to EZAnythingConsole.txt. The static constructor deletes both files before first use, so
 * each run starts with empty logs. Errors while formatting or writing are swallowed.
 */
using CalvoMex.Data;
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;


namespace CalvoMex.EZAnything
{
    class Console
    {
        public static bool AdvancedLogging = true;
        /// <summary>
        /// The ExclusiveScheduler runs at most one queued task at a time, so file appends queued by
        /// WriteToFile never overlap.
        /// </summary>
        public static ConcurrentExclusiveSchedulerPair concurrentExclusiveScheduler = new ConcurrentExclusiveSchedulerPair();
        /// <summary>
        /// LogToFile is public and can be called directly, bypassing the scheduler, so this lock
        /// also keeps those calls from interleaving with queued appends.
        /// </summary>
        private static object FileLock = new object();

        /// <summary>
        /// Runs once before any member of the class is first used. File.Delete does not throw for a
        /// missing file, but it does throw when the Logging folder is absent, which is why each
        /// delete is wrapped separately.
        /// </summary>
        static Console()
        {
            try
            {
                File.Delete(Settings.AppFullPath + @"\Logging\" + "EZAnythingConsole.txt");
            }
            catch { }

            try
            {
                File.Delete(Settings.AppFullPath + @"\Logging\" + "CommunicationLog.txt");
            }
            catch { }
        }

        public static void WriteLine(string message)
        {
            try
            {
                // "hh" is a 12-hour clock with no AM/PM marker, and "FFF" drops trailing zeros:
                // 14:05:07.120 prints as "02:05:07.12". The date part follows the current culture.
                // The timestamp is computed again for the file line, so the two copies can differ
                // by a few milliseconds.
                WriteToSystemConsole(@"EZA: " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToString("hh:mm:ss.FFF", CultureInfo.InvariantCulture) + " " + message);
                WriteToFile(@"EZA: " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToString("hh:mm:ss.FFF", CultureInfo.InvariantCulture) + " " + message + Environment.NewLine);
            }
            catch (Exception ex)
            {
            }
        }

        public static void WriteLine(string message, object obj1, object obj2, object obj3)
        {
            try
            {
                // Only the console text goes through string.Format. The file receives the raw
                // template, so placeholders such as {0} appear literally in the log. If the
                // template has a placeholder with no matching argument, Format throws, the catch
                // swallows it, and WriteToFile is never reached.
                WriteToSystemConsole(string.Format(@"EZA: " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToString("hh:mm:ss.FFF", CultureInfo.InvariantCulture) + " " + message, obj1, obj2, obj3));
                WriteToFile(@"EZA: " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToString("hh:mm:ss.FFF", CultureInfo.InvariantCulture) + " " + message + Environment.NewLine);
            }
            catch (Exception ex)
            {
            }
        }
        public static void WriteLine(string message, object obj1, object obj2)
        {
            try
            {
                WriteToSystemConsole(string.Format(@"EZA: " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToString("hh:mm:ss.FFF", CultureInfo.InvariantCulture) + " " + message, obj1, obj2));
                WriteToFile(@"EZA: " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToString("hh:mm:ss.FFF", CultureInfo.InvariantCulture) + " " + message + Environment.NewLine);
            }
            catch (Exception ex)
            {
            }
        }

        public static void WriteLine(string message, object obj1)
        {
            try
            {
                WriteToSystemConsole(string.Format(@"EZA: " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToString("hh:mm:ss.FFF", CultureInfo.InvariantCulture) + " " + message, obj1));
                WriteToFile(@"EZA: " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToString("hh:mm:ss.FFF", CultureInfo.InvariantCulture) + " " + message + Environment.NewLine);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Sets console colors from the first matching test in this chain, so order decides the
        /// result. For example, "Sending error" hits the "Sending" branch and prints dark green,
        /// not red. Most tests are case-sensitive. "Disconnected" does not contain "Connected"
        /// because of the lowercase c, so it falls through to the red failure branch.
        /// </summary>
        private static void WriteToSystemConsole(string Message)
        {
            // The misspelled "recieved" is matched literally, alongside the two other spellings.
            if (Message.Contains("Messaged recieved") || Message.Contains("Message Received") || Message.Contains("RECEIVED MESSAGE"))
                System.Console.ForegroundColor = ConsoleColor.Blue;
            else if (Message.ToLower().Contains("unpaired message"))
                System.Console.ForegroundColor = ConsoleColor.Red;
            else if (Message.Contains("SENDING") || Message.Contains("Sending"))
                System.Console.ForegroundColor = ConsoleColor.DarkGreen;
            else if (Message.Contains("SENT") || Message.Contains("Sent"))
                System.Console.ForegroundColor = ConsoleColor.Green;
            else if (Message.Contains("Connected"))
            {
                // Branches like this one also change the background. The reset after the write
                // keeps that background from carrying over to the next line.
                System.Console.ForegroundColor = ConsoleColor.White;
                System.Console.BackgroundColor = ConsoleColor.DarkGreen;
            }
            else if (Message.Contains("Serial Number"))
            {
                System.Console.ForegroundColor = ConsoleColor.Magenta;
                System.Console.BackgroundColor = ConsoleColor.Cyan;
            }
            else if (Message.Contains("X,Y") || Message.Contains("Laser value :"))
            {
                System.Console.ForegroundColor = ConsoleColor.Black;
                System.Console.BackgroundColor = ConsoleColor.Cyan;
            }
            else if (Message.Contains("After DoRunD"))
                System.Console.ForegroundColor = ConsoleColor.Cyan;
            else if (Message.Contains("Before Calibration"))
                System.Console.ForegroundColor = ConsoleColor.Yellow;
            else if (Message.Contains("After Calibration"))
                System.Console.ForegroundColor = ConsoleColor.Magenta;
            else if (Message.Contains("failed") || Message.Contains("error") || Message.Contains("Error") || Message.Contains("Disconnected") || Message.Contains("not responding"))
                System.Console.ForegroundColor = ConsoleColor.Red;
            else if (Message.Contains("Set COM Port"))
                System.Console.ForegroundColor = ConsoleColor.Yellow;
            else if (Message.Contains("Click"))
            {
                System.Console.ForegroundColor = ConsoleColor.DarkMagenta;
                System.Console.BackgroundColor = ConsoleColor.DarkCyan;
            }
            else if (Message.Contains("Found Start"))
                System.Console.ForegroundColor = ConsoleColor.Yellow;
            else if (Message.Contains("LOST"))
                System.Console.ForegroundColor = ConsoleColor.Red;
            else if (Message.Contains("SendAndRecieveMessage Initializing NOT FULLY REPL"))
                System.Console.ForegroundColor = ConsoleColor.Red;
            else if (Message.Contains("UNPAIRED MESSAGE"))
                System.Console.ForegroundColor = ConsoleColor.Red;
            else if (Message.Contains("Unpaired message:"))
                System.Console.ForegroundColor = ConsoleColor.Red;
            else if (Message.ToLower().Contains("unpaired message"))
                System.Console.ForegroundColor = ConsoleColor.Red;
            else if (Message.Contains("SUPPRESSED"))
                System.Console.ForegroundColor = ConsoleColor.Red;
            else if (Message.ToLower().Contains("error"))
                System.Console.ForegroundColor = ConsoleColor.Red;
            else if (Message.Contains("ReconnectIfDisconnected"))
                System.Console.ForegroundColor = ConsoleColor.Red;
            else if (Message.Contains("Measurement"))
                System.Console.ForegroundColor = ConsoleColor.Magenta;
            else if (Message.Contains("CurveMeasurementMessage"))
                System.Console.ForegroundColor = ConsoleColor.Magenta;
            else if (Message.Contains("Latch Detect"))
                System.Console.ForegroundColor = ConsoleColor.Magenta;
            else if (Message.Contains("Loading Device"))
                System.Console.ForegroundColor = ConsoleColor.Cyan;
            else if (Message.Contains("BT Devices"))
                System.Console.ForegroundColor = ConsoleColor.Cyan;
            else if (Message.Contains("DownloadData Total Length"))
                System.Console.ForegroundColor = ConsoleColor.Magenta;
            else if (Message.Contains("Message Found at Start"))
                System.Console.ForegroundColor = ConsoleColor.Magenta;
            else if (Message.Contains(" NetworkChannel Test Level"))
                System.Console.ForegroundColor = ConsoleColor.Yellow;
            else if (Message.Contains("Lock"))
            {
                System.Console.ForegroundColor = ConsoleColor.White;
                System.Console.BackgroundColor = ConsoleColor.DarkGray;
            }
            else if (Message.Contains("DS:") || Message.Contains("MS:"))
                System.Console.ForegroundColor = ConsoleColor.DarkCyan;
            else if (Message.IndexOf("silencing", StringComparison.InvariantCultureIgnoreCase) >= 0)
            {
                System.Console.BackgroundColor = ConsoleColor.Red;
                System.Console.ForegroundColor = ConsoleColor.Black;
            }
            else
                System.Console.ForegroundColor = ConsoleColor.White;

            System.Console.WriteLine(Message);

            // Colors return to white on black after every line, whichever branch ran.
            System.Console.ForegroundColor = ConsoleColor.White;
            System.Console.BackgroundColor = ConsoleColor.Black;
        }

        private static void WriteToFile(string Message)
        {
            // Returns as soon as the task is queued and the task is never awaited. LogToFile
            // catches its own I/O errors, so failed appends do not surface to the caller.
            // DenyChildAttach keeps any tasks started inside from attaching to this one.
            Task.Factory.StartNew(() =>
            {
                LogToFile(Message);
            }, CancellationToken.None, TaskCreationOptions.DenyChildAttach, concurrentExclusiveScheduler.ExclusiveScheduler);
        }
        public static void LogToFile(string message)
        {
            lock (FileLock)
            {
                // Checked on every call under the lock, so logging still works if the folder is
                // removed while running.
                if (!Directory.Exists(Settings.AppFullPath + @"\Logging\"))
                {
                    Directory.CreateDirectory(Settings.AppFullPath + @"\Logging\");
                }

                try
                {
                    // Routing is a case-sensitive substring test on the whole line, including the
                    // timestamp prefix.
                    if (message.Contains("Messaging Service"))
                    {
                        var path = Settings.AppFullPath + @"\Logging\" + "CommunicationLog.txt";

                        // Disposing at once releases the handle that File.Create opens. Otherwise
                        // the following AppendAllText could fail on a file that is still open.
                        if (!File.Exists(path))
                            File.Create(path).Dispose();

                        // No newline is added here. WriteLine supplies one, but direct callers of
                        // LogToFile must include their own.
                        File.AppendAllText(path, message);
                    }
                    else
                    {
                        var path = Settings.AppFullPath + @"\Logging\" + "EZAnythingConsole.txt";

                        if (!File.Exists(path))
                            File.Create(path).Dispose();

                        File.AppendAllText(path, message);
                    }
                }
                catch (Exception ex)
                {
                    // Writes straight to System.Console rather than through WriteLine, so an I/O
                    // failure cannot queue another file write and loop.
                    System.Console.WriteLine("FileLock Error " + ex.Message);
                }
            }
        }
    }
}
