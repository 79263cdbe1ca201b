using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;

namespace Audit.Data
{
    internal class Logger
    {
        private const string basePath = @"C:\Users\Public\Documents\CalvoMex\Audit\";

        /// <summary>
        /// Appends a message to a daily log file in basePath\\Logging\\ (named yyyy-dd-M.log) using the following format
        /// 
        /// TYPE @ TIME - MESSAGE vVERSION - Exception Info: EX
        /// </summary>
        /// <param name="message">A message to log, can be entered as the name of a method or a string</param>
        /// <param name="type">A type from LogType, written at the start of the entry</param>
        /// <param name="ex">An exception if any</param>
        public static void Log(string message, LogType type, Exception ex = null)
        {
            // Every entry goes under the fixed public documents folder, so all users of the
            // machine share one log location.
            // The date pattern puts day before month with no padding on the month, so 5 March
            // gives "2024-05-3.log"; files therefore do not sort by date, and one file is written
            // per calendar day.
            string filePath = Path.Combine(basePath + "Logging\\" + DateTime.Now.ToString("yyyy-dd-M") + ".log");

            // The Logging folder is created on first use so the append below does not fail on a
            // fresh machine.
            if (!Directory.Exists(basePath + "Logging\\"))
            {
                Directory.CreateDirectory(basePath + "Logging\\");
            }

            // Placeholders are out of order on purpose to match the argument list below: 0 is the
            // type, 3 the time, 1 the message, 4 the assembly version and 2 the exception text.
            string logFormat = "{0} @ {3} - {1} v{4} - Exception Info: {2}" + Environment.NewLine;
            // A null exception is written as "None", so every entry has the same shape and can be
            // split on " - ".
            string prettyMessage = string.Format(logFormat, type, message, ex?.ToString() ?? "None", DateTime.Now, Assembly.GetExecutingAssembly().GetName().Version);

            // Any failure to write the log is swallowed, so logging never throws back into the
            // caller; a locked or read-only file just loses the entry.
            try
            {
                File.AppendAllText(filePath, prettyMessage);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Used for logging task errors which are masked by C#'s async/await; This explicitly handles errors
        /// </summary>
        /// <param name="message">A message to log, can be entered as the name of a method or a string</param>
        /// <param name="type">A type from LogType, written at the start of the entry</param>
        /// <param name="task">A task with an exception to log</param>
        public static void ThreadLogger(string message, LogType type, Task<object> task)
        {
            // This path has no Logging subfolder, so task errors land in a separate file directly
            // under the base folder; the folder is not created here, and if it is missing the
            // write fails silently.
            string filePath = Path.Combine(basePath + DateTime.Now.ToString("yyyy-dd-M") + ".log");

            // task.Exception is null when the task did not fault, and the entry then reads "None";
            // the task itself must not be null.
            string prettyMessage = string.Format("{0} @ {3} - {1} v{4} - Exception Info: {2}" + Environment.NewLine, type, message, task.Exception?.ToString() ?? "None",
                                                    DateTime.Now, Assembly.GetExecutingAssembly().GetName().Version);

            try
            {
                File.AppendAllText(filePath, prettyMessage);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Used for logging task errors which are masked by C#'s async/await; This explicitly handles errors
        /// </summary>
        /// <param name="message">A message to log, can be entered as the name of a method or a string</param>
        /// <param name="type">A type from LogType, written at the start of the entry</param>
        /// <param name="task">A task with an exception to log</param>
        public static void ThreadLogger(string message, LogType type, Task task)
        {
            // Same file and format as the generic overload; this one takes a plain Task so that
            // tasks without a result can be logged too.
            string filePath = Path.Combine(basePath + DateTime.Now.ToString("yyyy-dd-M") + ".log");

            string prettyMessage = string.Format("{0} @ {3} - {1} v{4} - Exception Info: {2}" + Environment.NewLine, type, message, task.Exception?.ToString() ?? "None",
                                                    DateTime.Now, Assembly.GetExecutingAssembly().GetName().Version);

            try
            {
                File.AppendAllText(filePath, prettyMessage);
            }
            catch (Exception)
            {

            }
        }
    }
}
