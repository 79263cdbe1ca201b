using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Threading;

namespace CalvoMex.EZAnything.Data.MessageRouters
{
    /// <summary>
    /// What the legacy measurement parsers (CommandRouterV55.cs, .ClosingMeasurements,
    /// .JouleAngleWindowCurves) share.
    /// </summary>
    public partial class CommandRouterV55
    {
        /// <summary>The last energy reading; kept for a live view.</summary>
        private double qCurrentValue;

        /// <summary>
        /// Runs an update of what the program shows on its UI thread, and waits for it; where
        /// there is no WPF application (a service, Mono), here.
        /// </summary>
        private static void OnUiThread(Action action)
        {
            Dispatcher dispatcher;
            try
            {
                dispatcher = ApplicationDispatcher();
            }
            catch (FileNotFoundException)
            {
                dispatcher = null;
            }
            if (dispatcher == null || dispatcher.CheckAccess())
                action();
            else
                dispatcher.Invoke((Delegate)action);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dispatcher ApplicationDispatcher() => System.Windows.Application.Current?.Dispatcher;
    }
}
