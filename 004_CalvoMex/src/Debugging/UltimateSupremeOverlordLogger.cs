/*
 * Buffers log lines in memory by file key, and a background timer flushes them to daily files in
 * the app's Logging folder. Log only enqueues a line while holding the lock. The timer callback
 * drains the queue one key at a time under the same lock and stamps each line with the time of the
 * flush.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CalvoMex.Data;
using MoreLinq;

namespace CalvoMex.Debugging
{
    public static class UltimateSupremeOverlordLogger
    {
        public static List<KeyValuePair<string, string>> Queue = new List<KeyValuePair<string, string>>();
        private static readonly object QueueLock = new object();

        private static void WriteQueueToFile(object state)
        {
            try
            {
                lock (QueueLock)
                {
                    while (Queue.Any())
                    {
                        var logFileKey = Queue.First().Key;
                        // The name is the key plus a two-digit year, month and day, such as
                        // General_YY_MM_DD.log.
                        var fileName = logFileKey + "_" + DateTime.Now.Year.ToString().Substring(2) + "_" + DateTime.Now.Month.ToString().PadLeft(2, '0') + "_" + DateTime.Now.Day.ToString().PadLeft(2, '0') + ".log";

                        var WritesToDoToThis = Queue.Where(k => k.Key == logFileKey).Select(k => k.Value);
                        var ActuallyWritten = new List<string>();
                        WritesToDoToThis.ForEach(s =>
                        {
                            // The time appended is when the flush runs, not when Log was called,
                            // so it can trail the real event by a few seconds.
                            s = s + " - " + DateTime.Now.Hour.ToString().PadLeft(2, '0') + ":" + DateTime.Now.Minute.ToString().PadLeft(2, '0') + ":" + DateTime.Now.Second.ToString().PadLeft(2, '0');
                            ActuallyWritten.Add(s);
                        });

                        // The queue is locked during this pass, so no lines for this key are added
                        // between the Where and the RemoveAll.
                        Queue.RemoveAll(k => k.Key == logFileKey);

                        // These lines are already gone from the queue, so if the append fails, for
                        // example because the Logging folder does not exist, they are lost.
                        try
                        {
                            var fileFullPath = Path.Combine(Settings.AppFullPath, "Logging", fileName);
                            File.AppendAllLines(fileFullPath, ActuallyWritten);
                        }
                        catch (Exception ex) { }
                    }
                }
            }
            catch { } //Never again, we write it all.
        }

        public static void Log(string stringToLog, string logFile = "General")
        {
            var kvp = new KeyValuePair<string, string>(logFile, stringToLog);
            // The List is shared with the timer thread, so access is locked.
            lock (QueueLock)
            {
                Queue.Add(kvp);
            }
        }
        /// <summary>
        /// Created during static initialization; the first flush runs after five seconds and later
        /// flushes every two seconds on a thread-pool thread.
        /// </summary>
        private static System.Threading.Timer FileWriteTimer = new System.Threading.Timer(WriteQueueToFile, null, TimeSpan.FromSeconds(5), TimeSpan.FromSeconds(2));
    }
}
