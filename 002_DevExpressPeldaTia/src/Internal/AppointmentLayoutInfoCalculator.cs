/*
 * Turns appointments into layout records and then gives each one a column.
 * CreateAppointmentLayoutInfoCollection converts each appointment to client time, drops those that
 * start before a cutoff, and maps the rest onto cell indexes with fractional offsets.
 * CalculateLayout then runs a fresh position calculator over each group and stacks the groups by
 * adding each group's MaxPosition to the next group's first column. Column search uses
 * AppointmentPositionCollection, which cuts time into slices at every start and end and keeps the
 * occupied column ranges of each slice. Every loop stops early once the container's cancellation
 * token fires.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.PeldaTia;
using DevExpress.PeldaTia.Drawing;
using DevExpress.Utils.Html;

namespace DevExpress.PeldaTia.Internal {
    #region AppointmentLayoutInfoCalculator
    internal class AppointmentLayoutInfoCalculator {
        public AppointmentLayoutInfoCalculator(CellContainerLayoutInfo cellContainerLayoutInfo) {
            CellContainerLayoutInfo = cellContainerLayoutInfo;
        }
        /// <summary>
        /// Optional; when null, CreateAppointmentLayoutInfoCollection leaves HtmlElement unset.
        /// </summary>
        public Func<Appointment, DxHtmlRootElement> GetAppointmentHtmlElement { get; set; }
        /// <summary>
        /// Supplies the cancellation token, time zone conversion, cell geometry, snap mode and
        /// minimum sizes used by every calculation here.
        /// </summary>
        CellContainerLayoutInfo CellContainerLayoutInfo { get; set; }

        /// <summary>
        /// Builds one layout record for each appointment whose client-time start is not earlier
        /// than minAppointmentStart, in enumeration order. If cancellation is requested midway, a
        /// new empty collection is returned instead of the partial one.
        /// </summary>
        public AppointmentLayoutInfoCollection CreateAppointmentLayoutInfoCollection(AppointmentBaseCollection appointments, DateTime minAppointmentStart) {
            AppointmentLayoutInfoCollection list = new AppointmentLayoutInfoCollection();
            foreach (Appointment apt in appointments) {
                if(CellContainerLayoutInfo.Token.IsCancellationRequested)
                    return new AppointmentLayoutInfoCollection();
                TimeInterval interval = new TimeInterval(apt.Start, apt.End);
                interval.AllDay = apt.AllDay;
                // Cell indexes and offsets are computed from client-time values, so the conversion
                // must come before the cutoff check and before CreateAppointmentLayoutInfo.
                interval = CellContainerLayoutInfo.TimeZoneHelper.ToClientTime(interval, true);
                if (interval.Start < minAppointmentStart)
                    continue;
                AppointmentLayoutInfo aptlInfo = CreateAppointmentLayoutInfo(apt, interval);
                if (GetAppointmentHtmlElement != null)
                    aptlInfo.HtmlElement = GetAppointmentHtmlElement(apt);
                list.Add(aptlInfo);
            }
            return list;
        }

        /// <summary>
        /// Each group is positioned by its own new calculator, so busy columns in one group never
        /// block another. Example: if the first group ends with MaxPosition 3, the second group's
        /// columns start at 3. On cancellation, the remaining groups keep their previous Position
        /// and Span.
        /// </summary>
        public void CalculateLayout(IEnumerable<AppointmentLayoutInfoCollection> appointmentLayoutInfoGroups, bool stretchedAppointment) {
            int firstPosition = 0;
            foreach (var appointmentLayoutInfoCollection in appointmentLayoutInfoGroups) {
                if(CellContainerLayoutInfo.Token.IsCancellationRequested)
                    return;
                AppointmentPositionCalculator appointmentPositionCalculator = CreateAppointmentPositionCalculator(stretchedAppointment);
                appointmentPositionCalculator.CalculatePosition(appointmentLayoutInfoCollection, firstPosition);
                // MaxPosition is written by CalculatePosition; for an empty group it is left as
                // is, and that value is still added here.
                firstPosition += appointmentLayoutInfoCollection.MaxPosition;
            }
        }

        /// <summary>
        /// The constructor copies the appointment's own Start and End. They are overwritten here
        /// with the converted interval, which GetCellIndexes also expects in client time.
        /// </summary>
        AppointmentLayoutInfo CreateAppointmentLayoutInfo(Appointment appointment, TimeInterval timeInterval) {
            AppointmentLayoutInfo appointmentLayoutInfo = new AppointmentLayoutInfo(appointment, CellContainerLayoutInfo.GetActualResource(appointment));

            appointmentLayoutInfo.Start = timeInterval.Start;
            appointmentLayoutInfo.End = timeInterval.End;

            DevExpress.PeldaTia.Drawing.AppointmentCellIndexes cellIndexes = CellContainerLayoutInfo.GetCellIndexes(timeInterval);
            appointmentLayoutInfo.StartCellIndex = cellIndexes.FirstCellIndex;
            appointmentLayoutInfo.EndCellIndex = cellIndexes.LastCellIndex;
            // Must run after the cell indexes are set, because it reads them to look up the first
            // and last cell intervals.
            CalculateAppointmentLayoutInfoInterval(appointmentLayoutInfo);
            return appointmentLayoutInfo;
        }

        /// <summary>
        /// Fits the record to its cells. Snapping moves Start and End to whole cell boundaries;
        /// otherwise the times are clipped to the covered cells and each end gets the fraction of
        /// its cell. Example: for the cell 10:00-10:30, a start of 10:15 gives StartCellOffset 0.5.
        /// </summary>
        void CalculateAppointmentLayoutInfoInterval(AppointmentLayoutInfo appointmentLayoutInfo) {
            int startCellIndex = appointmentLayoutInfo.StartCellIndex;
            int endCellIndex = appointmentLayoutInfo.EndCellIndex;

            TimeInterval firstCellInterval = CellContainerLayoutInfo.GetCellIntervalByIndex(startCellIndex);
            TimeInterval lastCellInterval = CellContainerLayoutInfo.GetCellIntervalByIndex(endCellIndex);
            TimeInterval fullCellsInterval = new TimeInterval(firstCellInterval.Start, lastCellInterval.End);

            // When snapping, StartCellOffset is not written and keeps its current value (0 for a
            // new record); EndCellOffset 1.0 marks the whole last cell.
            if (ShouldSnapToCells(appointmentLayoutInfo, CellContainerLayoutInfo.AppointmentSnapToCells)) {
                appointmentLayoutInfo.Start = fullCellsInterval.Start;
                appointmentLayoutInfo.End = fullCellsInterval.End;
                appointmentLayoutInfo.EndCellOffset = 1.0;
                return;
            }

            // Clipping keeps Start and End inside the first and last cell, even when the
            // appointment reaches beyond them.
            TimeInterval interval = new TimeInterval(appointmentLayoutInfo.Start, appointmentLayoutInfo.End).Intersect(fullCellsInterval);
            appointmentLayoutInfo.Start = interval.Start;
            appointmentLayoutInfo.End = interval.End;

            appointmentLayoutInfo.StartCellOffset = CalculateOffset(interval.Start, firstCellInterval);
            appointmentLayoutInfo.EndCellOffset = CalculateOffset(interval.End, lastCellInterval);

            // The minimum-size stretch below applies only in Never mode; Auto gets here only for
            // appointments whose end cell index is at least two past the start index.
            if (CellContainerLayoutInfo.AppointmentSnapToCells != AppointmentSnapToCellsMode.Never)
                return;

            // Minimum appointment height in cells, for example 40 / 20 = 2 cells. A non-positive
            // value turns the stretch off.
            double desiredViewHeightInCells = (double)CellContainerLayoutInfo.AppointmentMinSize / CellContainerLayoutInfo.CellMinSize;
            if (desiredViewHeightInCells <= 0)
                return;
            double aptStart = appointmentLayoutInfo.StartCellIndex + appointmentLayoutInfo.StartCellOffset;
            double aptHeightInCells = appointmentLayoutInfo.EndCellIndex + appointmentLayoutInfo.EndCellOffset - aptStart;
            // Appointments that are already at least that tall are left unchanged.
            if (desiredViewHeightInCells - aptHeightInCells <= 0)
                return;

            // Extends the end from the fractional start, capped at the end of the last cell.
            // Example: start index 3 with offset 0.5 and a desired height of 2 gives aptEnd 5.5,
            // so EndCellIndex is 5 with offset 0.5. If LastCellIndex is 4, the cap gives 5.0,
            // index 4 and offset 1.0.
            double aptEnd = Math.Min(aptStart + desiredViewHeightInCells, CellContainerLayoutInfo.LastCellIndex + 1);
            appointmentLayoutInfo.EndCellIndex = Math.Min((int)aptEnd, CellContainerLayoutInfo.LastCellIndex);
            appointmentLayoutInfo.EndCellOffset = aptEnd - appointmentLayoutInfo.EndCellIndex;
            lastCellInterval = CellContainerLayoutInfo.GetCellIntervalByIndex(appointmentLayoutInfo.EndCellIndex);
            // End is recomputed from the new offset inside the new last cell, so the times agree
            // with the stretched cell position.
            appointmentLayoutInfo.End = CalculateDateTimeFromOffset(appointmentLayoutInfo.EndCellOffset, lastCellInterval);
        }

        /// <summary>
        /// True for Always, or for Auto when the start and end cell indexes differ by less than 2,
        /// that is, when the appointment touches one or two cells.
        /// </summary>
        bool ShouldSnapToCells(AppointmentLayoutInfo appointmentLayoutInfo,
            AppointmentSnapToCellsMode appointmentSnapToCells) {
            return appointmentSnapToCells == AppointmentSnapToCellsMode.Always ||
                   appointmentSnapToCells == AppointmentSnapToCellsMode.Auto &&
                   appointmentLayoutInfo.EndCellIndex - appointmentLayoutInfo.StartCellIndex < 2;
        }

        /// <summary>
        /// The inverse of CalculateOffset: maps a fraction of a cell back to a time, truncated to
        /// whole ticks. Example: 10:00-10:30 with offset 0.5 gives 10:15.
        /// </summary>
        DateTime CalculateDateTimeFromOffset(double offset, TimeInterval interval) {
            DateTime cellStart = interval.Start;
            if (offset == 0)
                return cellStart;
            long duration = interval.Duration.Ticks;
            return cellStart.AddTicks((long)(duration * offset));
        }

        /// <summary>
        /// The fraction of the cell that has elapsed at the given time. A zero-length cell gives 0,
        /// and times before the cell start are clamped to 0; values above 1 are not clamped.
        /// </summary>
        double CalculateOffset(DateTime start, TimeInterval interval) {
            long duration = interval.Duration.Ticks;
            if (duration == 0)
                return 0;
            double result = (double)(start.Ticks - interval.Start.Ticks) / duration;
            return Math.Max(0, result);
        }

        AppointmentPositionCalculator CreateAppointmentPositionCalculator(bool stretchedAppointment) {
            if (stretchedAppointment)
                return new StretchedAppointmentPositionCalculator(CellContainerLayoutInfo.Token);
            return new AppointmentPositionCalculator(CellContainerLayoutInfo.Token);
        }
    }

    #endregion

    #region AppointmentPositionCalculator
    /// <summary>
    /// Greedy column assignment: each appointment gets span 1 and the lowest column that is free
    /// over its whole time range, handled in collection order.
    /// </summary>
    internal class AppointmentPositionCalculator {
        System.Threading.CancellationToken token;
        public AppointmentPositionCalculator(System.Threading.CancellationToken token) {
            this.token = token;
        }

        protected internal System.Threading.CancellationToken Token { get { return token; } }

        /// <summary>
        /// An empty collection returns without touching MaxPosition. Positions are shifted by
        /// firstPosition, while MaxPosition stores the group's own column count. A cancelled run
        /// leaves MaxPosition unchanged.
        /// </summary>
        public virtual void CalculatePosition(AppointmentLayoutInfoCollection appointmentLayoutInfoCollection, int firstPosition) {
            if (appointmentLayoutInfoCollection.Count == 0)
                return;
            DevExpress.PeldaTia.Drawing.DateTimeCollection dateTimeCollection = CreateViewInfosDateTimeCollection(appointmentLayoutInfoCollection);
            // Start position 0 reserves no columns; canStretched false lets adjacent column ranges
            // within a slice merge.
            AppointmentPositionCollection appointmentPositionCollection = new AppointmentPositionCollection(dateTimeCollection, 0, false);
            int span = 1;
            foreach (AppointmentLayoutInfo appointmentLayoutInfo in appointmentLayoutInfoCollection) {
                if(Token.IsCancellationRequested)
                    return;
                int position = appointmentPositionCollection.FindFreePosition(appointmentLayoutInfo.Start, appointmentLayoutInfo.End, span);
                // Because the range is recorded before the next appointment is handled, later
                // overlapping appointments move to higher columns.
                appointmentPositionCollection.AddPosition(appointmentLayoutInfo.Start, appointmentLayoutInfo.End, new BusyPosition(position, position + span));
                appointmentLayoutInfo.Position = firstPosition + position;
                appointmentLayoutInfo.Span = span;
            }
            appointmentLayoutInfoCollection.MaxPosition = appointmentPositionCollection.MaxPosition;
        }

        /// <summary>
        /// Collects two time points for each appointment, its start and end; the position
        /// collection sorts them and uses them as slice boundaries. Returns an empty collection on
        /// cancellation.
        /// </summary>
        protected DevExpress.PeldaTia.Drawing.DateTimeCollection CreateViewInfosDateTimeCollection(AppointmentLayoutInfoCollection appointmentLayoutInfoCollection) {
            int count = appointmentLayoutInfoCollection.Count;
            DevExpress.PeldaTia.Drawing.DateTimeCollection result = new DevExpress.PeldaTia.Drawing.DateTimeCollection();
            for (int i = 0; i < count; i++) {
                if(Token.IsCancellationRequested)
                    return new DevExpress.PeldaTia.Drawing.DateTimeCollection();
                IAppointmentLayoutInfo viewInfo = appointmentLayoutInfoCollection[i];
                result.Add(viewInfo.Start);
                result.Add(viewInfo.End);
            }
            return result;
        }
    }
    #endregion

    #region AppointmentPositionCollection
    /// <summary>
    /// Column use split into time slices. PositionCollection[i] holds the busy column ranges of the
    /// slice that begins at DateTimeCollection[i], kept in Start order. maxPosition is the highest
    /// occupied column end across all slices.
    /// </summary>
    internal class AppointmentPositionCollection {
        int maxPosition;
        public AppointmentPositionCollection(DevExpress.PeldaTia.Drawing.DateTimeCollection dateTimeCollection, int startPosition, bool canStretched) {
            this.DateTimeCollection = dateTimeCollection;
            // Sorting has to come before CreatePositionCollection and before every BinarySearch
            // call.
            this.DateTimeCollection.Sort(Comparer<DateTime>.Default);
            this.PositionCollection = CreatePositionCollection(startPosition);
            this.CanStretched = canStretched;
        }

        bool CanStretched { get; set; }

        public int MaxPosition { get { return maxPosition; } }
        DevExpress.PeldaTia.Drawing.DateTimeCollection DateTimeCollection { get; set; }
        DevExpress.PeldaTia.Drawing.BusyPositionsCollection[] PositionCollection { get; set; }

        /// <summary>
        /// Marks the columns busy in the start slice and in every slice strictly between start and
        /// end; the end slice is left out because the appointment finishes there. Each middle slice
        /// gets its own BusyPosition object, so extending an entry in one slice leaves the others
        /// alone.
        /// </summary>
        public void AddPosition(DateTime start, DateTime end, DevExpress.PeldaTia.Drawing.BusyPosition position) {
            int startIndex = DateTimeCollection.BinarySearch(start);
            int endIndex = DateTimeCollection.BinarySearch(end);

            AddPosition(PositionCollection[startIndex], position);
            if (endIndex <= startIndex)
                return;

            for (int i = startIndex + 1; i < endIndex; i++) {
                DevExpress.PeldaTia.Drawing.BusyPositionsCollection item = PositionCollection[i];
                DevExpress.PeldaTia.Drawing.BusyPosition fakePosition = new DevExpress.PeldaTia.Drawing.BusyPosition(position.Start, position.End);
                AddPosition(item, fakePosition);
                // A slice covered by the middle of an appointment cannot start a new time group in
                // CalculateTimeGroup.
                item.IsGroupBoundary = false;
            }
        }

        /// <summary>
        /// Splits the slices into time groups. A new group begins at each slice that is still a
        /// group boundary and has MaxPosition above 0, and every slice's MaxPosition is then
        /// replaced by its group's widest value. Example: slice maxima 2, 2, 1, where the third
        /// slice is a boundary, give group widths 2 and 1.
        /// </summary>
        public void CalculateTimeGroup() {
            int sliceCount = PositionCollection.Count();
            int groupIndex = -1;
            int maxPosition = 0;

            IList<int> maxGrPosCoolection = new List<int>();
            for (int i = 0; i < sliceCount; i++) {
                DevExpress.PeldaTia.Drawing.BusyPositionsCollection bpColl = PositionCollection[i];

                if (bpColl.IsGroupBoundary && bpColl.MaxPosition > 0) {
                    if (groupIndex >= 0) {
                        maxGrPosCoolection.Add(maxPosition);
                    }
                    maxPosition = 0;
                    groupIndex++;
                }
                if (bpColl.MaxPosition > maxPosition) {
                    maxPosition = bpColl.MaxPosition;
                }
                bpColl.GroupIndex = groupIndex;
            }
            // Stores the last group, which the loop never closes.
            maxGrPosCoolection.Add(maxPosition);

            foreach (DevExpress.PeldaTia.Drawing.BusyPositionsCollection bpColl in PositionCollection) {
                bpColl.MaxPosition = maxGrPosCoolection[bpColl.GroupIndex];
            }
        }

        /// <summary>
        /// Finds the lowest column where span columns are free in every slice from the start slice
        /// up to, but not including, the end slice. When a later slice pushes the candidate higher,
        /// the scan restarts at the start slice so earlier slices are checked again. Example: slice
        /// A busy 0-1 and slice B busy 1-2 give 1 from A, 2 from B, then 2 from A, so the result is
        /// 2.
        /// </summary>
        public int FindFreePosition(DateTime start, DateTime end, int span) {
            int position = 0;
            int startIndex = DateTimeCollection.BinarySearch(start);
            int endIndex = DateTimeCollection.BinarySearch(end);
            // When start and end map to the same index, only that one slice is checked.
            if (endIndex > startIndex)
                endIndex--;

            int i = startIndex;
            while (i <= endIndex) {
                int free = FindFreePosition(PositionCollection[i], position, span);
                if (i > startIndex && position < free) {
                    i = startIndex;
                    position = free;
                } else {
                    position = free;
                    i++;
                }
            }
            return position;
        }

        /// <summary>
        /// The overall column count divided by the width of the time group that contains dateTime;
        /// valid only after CalculateTimeGroup. Example: 4 columns overall and a group 2 wide give
        /// 2.0.
        /// </summary>
        public double GetScaleFactor(DateTime dateTime) {
            int index = DateTimeCollection.BinarySearch(dateTime);
            return (double)MaxPosition / PositionCollection[index].MaxPosition;
        }

        /// <summary>
        /// Walks the ranges in Start order and returns the first candidate that leaves span free
        /// columns before the next range; otherwise it jumps past each overlapping range. Example:
        /// busy ranges 0-1 and 2-3, start 0 and span 1 return 1.
        /// </summary>
        int FindFreePosition(DevExpress.PeldaTia.Drawing.BusyPositionsCollection busyPositionCollection, int position, int span) {
            int resultPosition = position;
            for (int i = 0; i < busyPositionCollection.Count; i++) {
                DevExpress.PeldaTia.Drawing.BusyPosition bp = busyPositionCollection[i];
                if (bp.End > resultPosition) {
                    if (bp.Start >= resultPosition + span)
                        return resultPosition;
                    else
                        resultPosition = bp.End;
                }
            }
            return resultPosition;
        }

        /// <summary>
        /// Counts the free columns to the right of position across the appointment's slices. It
        /// starts from the group width minus position and, in each slice, shrinks to the gap before
        /// the nearest range that starts above position. It stops once the span reaches 1. Example:
        /// group width 3, position 0 and a range starting at 2 give span 2.
        /// </summary>
        public int CalculateAvailableSpan(DateTime start, DateTime end, int position) {
            int startIndex = DateTimeCollection.BinarySearch(start);
            int endIndex = DateTimeCollection.BinarySearch(end);
            if (endIndex > startIndex)
                endIndex--;

            int span = PositionCollection[startIndex].MaxPosition - position;
            while ((startIndex <= endIndex) && (span > 1)) {
                DevExpress.PeldaTia.Drawing.BusyPositionsCollection busyPositionCollection = PositionCollection[startIndex];
                for (int i = 0; i < busyPositionCollection.Count; i++) {
                    DevExpress.PeldaTia.Drawing.BusyPosition bp = busyPositionCollection[i];
                    if (bp.Start > position) {
                        span = Math.Min(span, bp.Start - position);
                        break;
                    }
                }
                startIndex++;
            }

            return span;
        }

        /// <summary>
        /// One busy list for each time point; a non-zero startPosition reserves columns 0 to
        /// startPosition in every slice.
        /// </summary>
        DevExpress.PeldaTia.Drawing.BusyPositionsCollection[] CreatePositionCollection(int startPosition) {
            int dateTimeCount = DateTimeCollection.Count;
            DevExpress.PeldaTia.Drawing.BusyPositionsCollection[] positionCollection = new DevExpress.PeldaTia.Drawing.BusyPositionsCollection[dateTimeCount];
            for (int i = 0; i < dateTimeCount; i++) {
                positionCollection[i] = new DevExpress.PeldaTia.Drawing.BusyPositionsCollection();
                if (startPosition != 0)
                    AddPosition(positionCollection[i], new DevExpress.PeldaTia.Drawing.BusyPosition(0, startPosition));
            }
            return positionCollection;
        }

        /// <summary>
        /// Inserts after every range with an equal or smaller Start, which keeps Start order.
        /// Without CanStretched, a range that begins where the previous one ends extends that range
        /// instead. With CanStretched, each appointment keeps its own entry, whose Start
        /// CalculateAvailableSpan looks for.
        /// </summary>
        void AddPosition(DevExpress.PeldaTia.Drawing.BusyPositionsCollection busyPositionCollection, DevExpress.PeldaTia.Drawing.BusyPosition busyPosition) {
            int count = busyPositionCollection.Count;
            int index = 0;
            for (; index < count; index++) {
                if (busyPositionCollection[index].Start > busyPosition.Start)
                    break;
            }
            if (index > 0 && !CanStretched && busyPositionCollection[index - 1].End == busyPosition.Start)
                busyPositionCollection[index - 1].End = busyPosition.End;
            else
                busyPositionCollection.Insert(index, busyPosition);

            busyPositionCollection.MaxPosition = busyPosition.End;
            if (busyPosition.End > MaxPosition)
                this.maxPosition = busyPosition.End;
        }
    }
    #endregion

    /// <summary>
    /// Works in two passes. The first places appointments in unscaled columns. After the slices are
    /// grouped by time, the second widens each appointment to its available span and scales
    /// position and span so that every group fills the full column count.
    /// </summary>
    internal class StretchedAppointmentPositionCalculator : AppointmentPositionCalculator {
        public StretchedAppointmentPositionCalculator(System.Threading.CancellationToken token) : base(token) { }

        public override void CalculatePosition(AppointmentLayoutInfoCollection appointmentLayoutInfoCollection, int firstPosition) {
            if (appointmentLayoutInfoCollection.Count == 0)
                return;
            DevExpress.PeldaTia.Drawing.DateTimeCollection dateTimeCollection = CreateViewInfosDateTimeCollection(appointmentLayoutInfoCollection);
            AppointmentPositionCollection appointmentPositionCollection = new AppointmentPositionCollection(dateTimeCollection, 0, true);
            int span = 1;
            foreach (AppointmentLayoutInfo appointmentLayoutInfo in appointmentLayoutInfoCollection) {
                if(Token.IsCancellationRequested)
                    return;
                int position = appointmentPositionCollection.FindFreePosition(appointmentLayoutInfo.Start, appointmentLayoutInfo.End, span);
                appointmentPositionCollection.AddPosition(appointmentLayoutInfo.Start, appointmentLayoutInfo.End, new BusyPosition(position, position + span));
                // Stored without firstPosition; the second pass reads it back as a whole column
                // index before scaling.
                appointmentLayoutInfo.Position = position;
            }
            appointmentPositionCollection.CalculateTimeGroup();
            foreach (AppointmentLayoutInfo appointmentLayoutInfo in appointmentLayoutInfoCollection) {
                if (Token.IsCancellationRequested)
                    return;
                // Example: 4 columns overall, a group width of 2, position 1 and an available span
                // of 1 give Position firstPosition + 2 and Span 2.
                double scaleFactor = appointmentPositionCollection.GetScaleFactor(appointmentLayoutInfo.Start);
                span = appointmentPositionCollection.CalculateAvailableSpan(appointmentLayoutInfo.Start, appointmentLayoutInfo.End, (int)appointmentLayoutInfo.Position);
                appointmentLayoutInfo.Span = span * scaleFactor;
                appointmentLayoutInfo.Position = firstPosition + appointmentLayoutInfo.Position * scaleFactor;
            }
            appointmentLayoutInfoCollection.MaxPosition = appointmentPositionCollection.MaxPosition;
        }
    }

    #region AppointmentLayoutInfo
    /// <summary>
    /// Layout record for one appointment: client-time Start and End, cell indexes with fractional
    /// offsets, and the column Position and Span, which can be fractional after stretching.
    /// </summary>
    internal class AppointmentLayoutInfo : IAppointmentLayoutInfo, DevExpress.PeldaTia.Drawing.IAppointmentView {
        readonly Appointment appointment;
        public AppointmentLayoutInfo(Appointment appointment, Resource resource) {
            this.appointment = appointment;
            this.Start = appointment.Start;
            this.End = appointment.End;
            this.Resource = resource;
        }
        public Appointment Appointment { get { return appointment; } }

        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public Resource Resource { get; set; }
        internal double Position { get; set; }
        internal double Span { get; set; }
        internal DxHtmlRootElement HtmlElement { get; set; }
        internal int StartCellIndex { get; set; }
        internal double StartCellOffset { get; set; }
        internal int EndCellIndex { get; set; }
        internal double EndCellOffset { get; set; }
        internal int GroupByTimeIndex { get; set; }

        /// <summary>
        /// Each get builds a new TimeInterval; a set copies both ends into Start and End.
        /// </summary>
        TimeInterval DevExpress.PeldaTia.Drawing.IAppointmentView.Interval {
            get { return new TimeInterval(Start, End); }
            set {
                Start = value.Start;
                End = value.End;
            }
        }

        /// <summary>
        /// Copies every layout value except HtmlElement, which stays unset on the clone; the
        /// Appointment and Resource references are shared.
        /// </summary>
        internal AppointmentLayoutInfo Clone() {
            AppointmentLayoutInfo result = new AppointmentLayoutInfo(Appointment, Resource);
            result.Start = Start;
            result.End = End;
            result.Position = Position;
            result.Span = Span;
            result.StartCellIndex = StartCellIndex;
            result.StartCellOffset = StartCellOffset;
            result.EndCellIndex = EndCellIndex;
            result.EndCellOffset = EndCellOffset;
            result.GroupByTimeIndex = GroupByTimeIndex;
            return result;
        }
    }
    #endregion
}
