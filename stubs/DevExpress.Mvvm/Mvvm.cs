// Stand-in for DevExpress.Mvvm (outside assembly, not served): DaysOfWeek, BindableBase and the Gantt data
// classes of DevExpress.Mvvm.Gantt that the Gantt control names.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace DevExpress.Mvvm {
    /// <summary>
    /// One bit per DayOfWeek value, Sunday as bit 0.
    /// </summary>
    [Flags]
    public enum DaysOfWeek {
        None = 0,
        Sunday = 1,
        Monday = 2,
        Tuesday = 4,
        Wednesday = 8,
        Thursday = 16,
        Friday = 32,
        Saturday = 64,
        WorkDays = Monday | Tuesday | Wednesday | Thursday | Friday,
        WeekendDays = Saturday | Sunday,
        EveryDay = WorkDays | WeekendDays
    }
    public abstract class BindableBase : INotifyPropertyChanged {
        public event PropertyChangedEventHandler PropertyChanged;
        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null) {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        readonly Dictionary<string, object> propertyBag = new Dictionary<string, object>();
        protected T GetValue<T>([CallerMemberName] string propertyName = null) {
            object value;
            return propertyBag.TryGetValue(propertyName, out value) ? (T)value : default(T);
        }
        protected bool SetValue<T>(T value, Action changedCallback = null, [CallerMemberName] string propertyName = null) {
            if(EqualityComparer<T>.Default.Equals(GetValue<T>(propertyName), value)) return false;
            propertyBag[propertyName] = value;
            RaisePropertyChanged(propertyName);
            changedCallback?.Invoke();
            return true;
        }
        protected bool SetValue<T>(T value, Action<T> changedCallback, [CallerMemberName] string propertyName = null) {
            var oldValue = GetValue<T>(propertyName);
            if(!SetValue(value, (Action)null, propertyName)) return false;
            changedCallback?.Invoke(oldValue);
            return true;
        }
        protected bool SetValue<T>(ref T storage, T value, [CallerMemberName] string propertyName = null) => SetProperty(ref storage, value, propertyName);
        protected bool SetValue<T>(ref T storage, T value, Action changedCallback, [CallerMemberName] string propertyName = null) {
            if(!SetProperty(ref storage, value, propertyName)) return false;
            changedCallback?.Invoke();
            return true;
        }
        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null) {
            if(EqualityComparer<T>.Default.Equals(storage, value)) return false;
            storage = value;
            RaisePropertyChanged(propertyName);
            return true;
        }
    }
}
namespace DevExpress.Mvvm.Gantt {
    public enum PredecessorLinkType {
        FinishToStart,
        StartToStart,
        FinishToFinish,
        StartToFinish
    }
    public class GanttPredecessorLink : BindableBase {
        object predecessorTask;
        PredecessorLinkType linkType;
        TimeSpan? lag;
        public object PredecessorTask { get => predecessorTask; set => SetProperty(ref predecessorTask, value); }
        public PredecessorLinkType LinkType { get => linkType; set => SetProperty(ref linkType, value); }
        public TimeSpan? Lag { get => lag; set => SetProperty(ref lag, value); }
    }
    public class GanttResource : BindableBase {
        object id;
        string name;
        object color;
        public object Id { get => id; set => SetProperty(ref id, value); }
        public string Name { get => name; set => SetProperty(ref name, value); }
        public object Color { get => color; set => SetProperty(ref color, value); }
    }
    public class GanttResourceLink : BindableBase {
        object resource;
        double allocationPercentage = 1;
        public object Resource { get => resource; set => SetProperty(ref resource, value); }
        public double AllocationPercentage { get => allocationPercentage; set => SetProperty(ref allocationPercentage, value); }
    }
}
namespace DevExpress.Mvvm {
    /// <summary>
    /// A read-only list; Create builds the derived collection type from new values.
    /// </summary>
    public abstract class ImmutableCollectionCore<T, TCollection> : System.Collections.ObjectModel.ReadOnlyCollection<T> where TCollection : ImmutableCollectionCore<T, TCollection> {
        protected ImmutableCollectionCore() : this(new T[0]) { }
        protected ImmutableCollectionCore(IEnumerable<T> values) : base(new List<T>(values)) { }
        protected abstract TCollection Create(IEnumerable<T> values);
    }
}
namespace DevExpress.Mvvm {
    public class TimeSpanRangeCollection : System.Collections.ObjectModel.ObservableCollection<TimeSpanRange> {
        public TimeSpanRangeCollection() { }
        public TimeSpanRangeCollection(IEnumerable<TimeSpanRange> ranges) : base(ranges) { }
    }
}
namespace DevExpress.Mvvm.Gantt {
    /// <summary>
    /// A task of the plain Gantt data model: the data source items the Gantt control maps by default.
    /// </summary>
    public class GanttTask : BindableBase {
        object id;
        object parentId;
        string name;
        DateTime startDate;
        DateTime finishDate;
        double progress;
        public object Id { get => id; set => SetProperty(ref id, value); }
        public object ParentId { get => parentId; set => SetProperty(ref parentId, value); }
        public string Name { get => name; set => SetProperty(ref name, value); }
        public DateTime StartDate { get => startDate; set => SetProperty(ref startDate, value); }
        public DateTime FinishDate { get => finishDate; set => SetProperty(ref finishDate, value); }
        public double Progress { get => progress; set => SetProperty(ref progress, value); }
        public DateTime? BaselineStartDate { get; set; }
        public DateTime? BaselineFinishDate { get; set; }
        public System.Collections.ObjectModel.ObservableCollection<GanttPredecessorLink> PredecessorLinks { get; } = new System.Collections.ObjectModel.ObservableCollection<GanttPredecessorLink>();
        public System.Collections.ObjectModel.ObservableCollection<GanttResourceLink> ResourceLinks { get; } = new System.Collections.ObjectModel.ObservableCollection<GanttResourceLink>();
    }
}
