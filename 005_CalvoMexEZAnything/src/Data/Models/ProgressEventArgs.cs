using System;

namespace CalvoMex.EZAnything.Data.Models
{
    /// <summary>
    /// One report of a device command's progress: its state, how far it is and out of how much,
    /// with how sure each number is.
    /// </summary>
    public class ProgressEventArgs : EventArgs
    {
        public enum ProgressState { NotStarted, Waiting, Working, Done, Error }

        public enum ValueCertainty { NotSet, Unknown, Estimate, Known }

        public EZSimpleDevice Device { get; set; }
        public ProgressState State { get; set; }
        public ulong Progress { get; set; }
        public ValueCertainty ProgressCertainty { get; set; }
        public ulong Total { get; set; }
        public ValueCertainty TotalCertainty { get; set; }

        public ProgressEventArgs Clone() => (ProgressEventArgs)MemberwiseClone();

        public override string ToString() => $"{Device?.Name}: {State} {Progress}/{Total}";
    }

    /// <summary>
    /// Holds the latest progress of one command and reports a copy of it, with the given values
    /// changed, to the handler.
    /// </summary>
    public class ProgressReporter
    {
        private readonly IProgress<ProgressEventArgs> _handler;
        private readonly ProgressEventArgs _current;

        public ProgressReporter(IProgress<ProgressEventArgs> handler, ProgressEventArgs initial)
        {
            _handler = handler ?? throw new ArgumentNullException(nameof(handler));
            _current = initial ?? throw new ArgumentNullException(nameof(initial));
        }

        /// <summary>
        /// Changes only the values given; the rest keep their last value. Nothing is reported.
        /// </summary>
        public ProgressEventArgs UpdateProgress(ProgressEventArgs.ProgressState? progressState = null,
                                                ulong? progress = null,
                                                ProgressEventArgs.ValueCertainty? progressCertainty = null,
                                                ulong? total = null,
                                                ProgressEventArgs.ValueCertainty? totalCertainty = null)
        {
            lock (_current)
            {
                if (progressState.HasValue) _current.State = progressState.Value;
                if (progress.HasValue) _current.Progress = progress.Value;
                if (progressCertainty.HasValue) _current.ProgressCertainty = progressCertainty.Value;
                if (total.HasValue) _current.Total = total.Value;
                if (totalCertainty.HasValue) _current.TotalCertainty = totalCertainty.Value;
                return _current.Clone();
            }
        }

        /// <summary>
        /// Changes the values given, then reports the whole state.
        /// </summary>
        public ProgressEventArgs ReportProgress(ProgressEventArgs.ProgressState? progressState = null,
                                                ulong? progress = null,
                                                ProgressEventArgs.ValueCertainty? progressCertainty = null,
                                                ulong? total = null,
                                                ProgressEventArgs.ValueCertainty? totalCertainty = null)
        {
            var report = UpdateProgress(progressState, progress, progressCertainty, total, totalCertainty);
            _handler.Report(report);
            return report;
        }
    }

    public static class ProgressReporterExtensions
    {
        public static ProgressReporter GetProgressReporter(this IProgress<ProgressEventArgs> handler, ProgressEventArgs initial)
            => new ProgressReporter(handler, initial);

        public static ProgressReporter GetProgressReporter(this IProgress<ProgressEventArgs> handler, EZDevice device)
            => new ProgressReporter(handler, new ProgressEventArgs { Device = new EZSimpleDevice(device) });
    }
}
