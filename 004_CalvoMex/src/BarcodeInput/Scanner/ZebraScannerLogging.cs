/*
 * Appends a line with a timestamp, log type and assembly version, plus exception details when
 * given, to ZebraScanner.log under Settings.CalvoMexLoggingPath, and echoes it to the console. A
 * static lock serializes writers within the process.
 */
using CalvoMex.Data;
using System;
using System.IO;
using System.Reflection;

namespace CalvoMex.BarcodeInput.Scanner
{
    public class ZebraScannerLogging
    {

        public static object LogLock = new object();

        public static void Log(string message, ScannerLogType type = ScannerLogType.Debug, Exception ex = null)
        {
            string loggingPath = Path.Combine(Settings.CalvoMexLoggingPath, "ZebraScanner.log");
            string logLine = $"{Environment.NewLine}@{DateTime.Now}" + 
                $" - {type} v{Assembly.GetExecutingAssembly().GetName().Version} " + message + Environment.NewLine;

            // Both the exception and its inner exception are written, and "NULL" marks a missing
            // inner exception.
            if (ex != null)
            {
                logLine += $" - Exception Info: {ex?.ToString()}" + Environment.NewLine;
                logLine += $"Inner Exception: {ex?.InnerException?.ToString() ?? "NULL"}" + Environment.NewLine;
            }

            // Any failure inside the lock, whether console or file, is swallowed, so the caller's
            // flow continues even if the file cannot be written.
            lock (LogLock)
            {
                try
                {
                    Console.WriteLine(logLine);
                    if (!File.Exists(loggingPath))
                    {
                        FileStream fs = File.Create(loggingPath);
                        fs.Close();
                    }
                    if (File.Exists(loggingPath))
                    {
                        File.AppendAllText(loggingPath, logLine);
                    }
                }catch(Exception exp)
                {
                }

            }
        }
    }
}
