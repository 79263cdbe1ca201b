/*
 * Writes timestamped log lines tagged with the assembly version to the console and to files under
 * the configured logging path. Log appends to a fixed Metrology.log while holding a shared lock.
 * Both ThreadLogger overloads append to a file named after the current UTC day and include the
 * task's exception, or "None". Any failure while writing is swallowed, so logging never throws to
 * the caller.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using CalvoMex.Data;
using System.Reflection;

namespace CalvoMex.Debugging
{
    public class Logger
    {
        /// <summary>
        /// Serializes Log's console and file output across threads; the ThreadLogger overloads do
        /// not take this lock.
        /// </summary>
        public static object LogLock = new object();

        public static void Log(string message, LogType type = LogType.Info, Exception ex = null)
        {
            string logFile = Path.Combine(Settings.CalvoMexLoggingPath, "Metrology.log");
                // Each entry starts on a new line and is stamped with local time, whereas
                // ThreadLogger stamps in UTC.
                string exceptionOutput = string.Format("{0}@{1}", System.Environment.NewLine, DateTime.Now) + string.Format($" - {type} v{Assembly.GetExecutingAssembly().GetName().Version} ") + message + System.Environment.NewLine;
                if (ex != null)
                {
                    exceptionOutput += string.Format(" - Exception Info: {0}", ex?.ToString()) + System.Environment.NewLine +
                                                string.Format("Inner Exception: {0}", ex?.InnerException?.ToString() ?? "NULL") + System.Environment.NewLine;
                }

                lock (LogLock)
                {
                    try
                    {
                        Console.WriteLine(exceptionOutput);
                        // The entry is appended only when the file already exists; Log never
                        // creates it, so otherwise the entry reaches only the console.
                        if (File.Exists(logFile))
                            File.AppendAllText(logFile, exceptionOutput);
                    }
                    catch (Exception) { } //Too paranoid? I don't know
                }
        }

        public static void ThreadLogger(string message, LogType type, Task<object> task)
        {
            // One file per UTC day, named yyyy-MM-dd.log; AppendAllText creates it if it is
            // missing.
            var logFile = Path.Combine(Settings.CalvoMexLoggingPath, (DateTime.UtcNow).ToString("yyyy-MM-dd") + ".log");
            var output = $"{type} @ {DateTime.UtcNow} - {message} v{Assembly.GetExecutingAssembly().GetName().Version} - Exception Info: {task.Exception?.ToString() ?? "None"}" + Environment.NewLine;
            Console.WriteLine(output);
            try
            {                
                File.AppendAllText(logFile, output);
            }
            catch (Exception) { } //Too paranoid? I don't know
        }

        public static void ThreadLogger(string message, string appName, LogType type, Task task)
        {
            var logFile = Path.Combine(Settings.CalvoMexLoggingPath, (DateTime.UtcNow).ToString("yyyy-MM-dd") + ".log");
            var output = $"{type} @ {DateTime.UtcNow} - {message} v{Assembly.GetExecutingAssembly().GetName().Version} - Exception Info: {task.Exception?.ToString() ?? "None"}" + Environment.NewLine;
            Console.WriteLine(output);
            try
            {
                File.AppendAllText(logFile, output);
            }
            catch (Exception) { } //Too paranoid? I don't know
        }
    }
}
