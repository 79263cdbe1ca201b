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
