using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;

namespace Audit.Data
{
    /// <summary>
    /// Helper class with methods to log exceptions, messages and tasks
    /// </summary>
    class Logger
    {

        /// <summary>
        /// Current Document root for audit. Generally used for base case, we should only be storing logging information in this directory.
        /// </summary>
        private const string basePath = @"C:\Users\Public\Documents\CalvoMex\Audit\";

        /// <summary>
        /// Logs an event wtih exception information and custom message.
        /// </summary>
        /// <param name="message">Custom user message</param>
        /// <param name="type">Category of the message. Error, Information, Warning or Message</param>
        /// <param name="ex">Exception information</param>
        public static void Log(string message, LogType type, Exception ex = null)
        {
            // Only this overload writes into the Logging subfolder and creates it when missing.
            string dir = Path.Combine(basePath, "Logging");
            // The file name is year, then day of month, then month number, so all entries from one
            // calendar day share a file.
            string path = Path.Combine(dir, DateTime.Now.ToString("yyyy-dd-M") + ".log");
            if (!Directory.Exists(dir))
            {
                // Directory creation sits outside the try below, so a failure here still throws to
                // the caller.
                Directory.CreateDirectory(dir);
            }

            // Placeholders appear in the order type, time, message, version, exception. The
            // arguments below are matched by index, not by position.
            string s = "{0} @ {3} - {1} v{4} - Exception Info: {2}" + Environment.NewLine;

            string text = String.Format(s, type, message, ex == null ? "None" : ex.ToString(), DateTime.Now, Assembly.GetExecutingAssembly().GetName().Version);

            try
            {
                // Write failures are swallowed so that logging a problem never raises a second one
                // in the caller.
                File.AppendAllText(path, text);
            }
            catch (Exception)
            {
                
            }
            
        }

        /// <summary>
        /// Logs a specific system thread with message and type. Use only if it's a Task
        /// </summary>
        /// <param name="message">custom message</param>
        /// <param name="type">Error, Information, Warning or Message</param>
        /// <param name="task">Task that was running with exception information</param>
        public static void ThreadLogger(String message, LogType type, Task<object> task)
        {
            // Path.Combine gets a single already-joined string, so this file lands directly in
            // basePath rather than the Logging folder. No directory is created here.
            string path = Path.Combine(basePath + DateTime.Now.ToString("yyyy-dd-M") + ".log");

            string s = "{0} @ {3} - {1} v{4} - Exception Info: {2}" + Environment.NewLine;

            // The task must not be null, because it is dereferenced outside the try. Exception is
            // null unless the task faulted, which gives "None".
            string text = String.Format(s, type, message, task.Exception?.ToString() ?? "None", DateTime.Now, Assembly.GetExecutingAssembly().GetName().Version);

            try
            {
                File.AppendAllText(path, text);
            }
            catch (Exception)
            {

            }


        }

        /// <summary>
        /// Logs a specific system thread with message and type. Use only if it's a Task
        /// </summary>
        /// <param name="message">custom message</param>
        /// <param name="type">Error, Information, Warning or Message</param>
        /// <param name="task">Task that was running with exception information</param>
        public static void ThreadLogger(String message, LogType type, Task task)
        {
            string path = Path.Combine(basePath + DateTime.Now.ToString("yyyy-dd-M") + ".log");

            string s = "{0} @ {3} - {1} v{4} - Exception Info: {2}" + Environment.NewLine;

            // The task must not be null, because it is dereferenced outside the try. Exception is
            // null unless the task faulted, which gives "None".
            string text = String.Format(s, type, message, task.Exception?.ToString() ?? "None", DateTime.Now, Assembly.GetExecutingAssembly().GetName().Version);

            try
            {
                File.AppendAllText(path, text);
            }
            catch (Exception)
            {

            }
        }
    }
}
