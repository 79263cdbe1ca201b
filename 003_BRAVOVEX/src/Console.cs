/*
 * Writes trace lines to the system console, each prefixed with the tag, date and time, and colours
 * each line by the first keyword it contains before restoring white on black.
 */
using System;
using System.Linq;
using CalvoMex.EZAnything.Data;

namespace BRAVOVEX
{
    /// <summary>
    /// Traces the BRAVOVEX Project
    /// </summary>
    class Console
    {
        /// <summary>
        /// Writes a the trace in the console
        /// </summary>
        /// <param name="message">The message to write</param>
        public static void WriteLine(string message)
        {
            // The date uses the current culture's short form, while the time uses the invariant
            // culture with a 12-hour hh and no AM/PM marker, and FFF trims trailing zeros, so
            // 14:05:09.120 prints as 02:05:09.12.
            WriteToSystemConsole("BRAVOVEX: " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToString("hh:mm:ss.FFF", System.Globalization.CultureInfo.InvariantCulture) + " " + message);
        }

        /// <summary>
        /// Writes the trace in the console
        /// </summary>
        /// <param name="Message">The trace message</param>
        private static void WriteToSystemConsole(string Message)
        {
            // Checks are ordinal and case-sensitive and run top to bottom, so the first match
            // wins: a line with both Message Received and error is blue, and Disconnected skips
            // the Connected branch because of its lowercase c and lands on red.
            if (Message.Contains("Message Received"))
            {
                System.Console.ForegroundColor = ConsoleColor.Blue;
            }
            else if (Message.Contains("Message Sent"))
            {
                System.Console.ForegroundColor = ConsoleColor.Green;
            }
            else if (Message.Contains("Connected"))
            {
                // Only some branches set a background; the reset after the write keeps it from
                // carrying over to the next line.
                System.Console.ForegroundColor = ConsoleColor.White;
                System.Console.BackgroundColor = ConsoleColor.DarkGreen;
            }
            else if (Message.Contains("Lost"))
            {
                System.Console.ForegroundColor = ConsoleColor.Red;
            }
            else if(Message.Contains("Measurement"))
            {
                System.Console.ForegroundColor = ConsoleColor.Magenta;
            }
            else if (Message.Contains("Laser value :") || Message.Contains("Serial Number"))
            {
                System.Console.ForegroundColor = ConsoleColor.Magenta;
            }
            else if (Message.Contains("X,Y"))
            {
                System.Console.ForegroundColor = ConsoleColor.Black;
                System.Console.BackgroundColor = ConsoleColor.Cyan;
            }
            else if (Message.Contains("Found Start"))
            {
                System.Console.ForegroundColor = ConsoleColor.Yellow;
            }
            else if (Message.Contains("After DoRunD"))
            {
                System.Console.ForegroundColor = ConsoleColor.Cyan;
            }
            else if (Message.Contains("Before Calibration"))
            {
               System.Console.ForegroundColor = ConsoleColor.Yellow;
            }
            else if (Message.Contains("After Calibration"))
            {
                System.Console.ForegroundColor = ConsoleColor.Magenta;
            }
            else if ((Message.Contains("failed") || Message.Contains("error") || Message.Contains("Error") || Message.Contains("Disconnected")) || Message.Contains("not responding"))
            {
                System.Console.ForegroundColor = ConsoleColor.Red;
            }
            
            else if (Message.Contains("Set COM Port"))
            {
                System.Console.ForegroundColor = ConsoleColor.Yellow;
            }
            else if (Message.Contains("Click"))
            {
                System.Console.ForegroundColor = ConsoleColor.DarkMagenta;
                System.Console.BackgroundColor = ConsoleColor.DarkCyan;
            }
            else if (Message.Contains("Lock"))
            {
                System.Console.ForegroundColor = ConsoleColor.White;
                System.Console.BackgroundColor = ConsoleColor.DarkGray;
            }
            else
            {
                // Lines with no keyword get white text on whatever background is current, which is
                // black after any earlier write.
                System.Console.ForegroundColor = ConsoleColor.White;
            }
            System.Console.WriteLine(Message);
            // Restores white on black so a colour chosen for this line does not leak into other
            // console output.
            System.Console.ForegroundColor = ConsoleColor.White;
            System.Console.BackgroundColor = ConsoleColor.Black;
        }
    }
}
