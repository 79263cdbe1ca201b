/*
 * Times named code sections. Start adds a running stopwatch and its label at the same index in two
 * parallel lists. Stop finds the label, prints the elapsed time and removes both entries.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace CalvoMex.Debugging
{
    public class PerformanceGauge
    {

        static readonly List<Stopwatch> Timers = new List<Stopwatch>();
        static readonly List<string> TimerText = new List<string>();

        public static void Start(string text)
        {
            var s = new Stopwatch();
            Timers.Add(s);
            TimerText.Add(text);
            s.Start();
        }

        public static void Stop(string text)
        {
            // The first matching label is used, so when labels repeat, the earliest-started timer
            // is stopped first.
            var index = TimerText.IndexOf(text);
            Timers[index].Stop();
            Console.WriteLine("{0}: {1}", TimerText[index], Timers[index].Elapsed);

            Timers.RemoveAt(index);
            TimerText.RemoveAt(index);
        }
    }
}
