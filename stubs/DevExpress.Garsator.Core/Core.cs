// Stand-in for DevExpress.Garsator.Core (outside assembly, not served): small base types the Gantt control uses.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Markup;

namespace DevExpress.Garsator.Core {
    /// <summary>
    /// A counting lock: nested Lock calls need as many Unlock calls; Unlocked fires when the count returns to zero.
    /// </summary>
    public class Locker {
        /// <summary>
        /// Locker ignores an Unlock at count zero and raises Unlocked when the count returns to
        /// zero. ObservableCollectionCore holds back notifications while an update is open, then
        /// sends one Reset at the outermost EndUpdate if anything changed. FreezableBase.SetValue
        /// skips equal values. ThemeKeyExtensionBase returns itself and compares by type, key and
        /// theme name, so it can serve as a dictionary key.
        /// </summary>
        int lockCount;
        public event EventHandler Unlocked;
        public bool IsLocked => lockCount > 0;
        public Locker Lock() { lockCount++; return this; }
        public void Unlock() {
            if(lockCount == 0) return;
            lockCount--;
            if(lockCount == 0) Unlocked?.Invoke(this, EventArgs.Empty);
        }
        public void DoLockedAction(Action action) {
            Lock();
            try { action(); } finally { Unlock(); }
        }
        public void DoIfNotLocked(Action action) {
            if(!IsLocked) action();
        }
        public T DoIfNotLocked<T>(Func<T> lockedResult, Func<T> action) => IsLocked ? lockedResult() : action();
    }
    /// <summary>
    /// An observable collection with batch updates: change notifications wait until EndUpdate.
    /// </summary>
    public class ObservableCollectionCore<T> : ObservableCollection<T> {
        int updateCount;
        bool changed;
        public void BeginUpdate() { updateCount++; }
        public void EndUpdate() {
            if(--updateCount > 0 || !changed) return;
            changed = false;
            OnCollectionChanged(new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Reset));
        }
        protected override void OnCollectionChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {
            if(updateCount > 0) { changed = true; return; }
            base.OnCollectionChanged(e);
        }
    }
    [AttributeUsage(AttributeTargets.All)]
    public sealed class IgnoreDependencyPropertiesConsistencyCheckerAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DXToolboxBrowsableAttribute : Attribute {
        public DXToolboxBrowsableAttribute() { }
        public DXToolboxBrowsableAttribute(bool browsable) { Browsable = browsable; }
        public bool Browsable { get; } = true;
    }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ToolboxTabNameAttribute : Attribute {
        public ToolboxTabNameAttribute(string tabName) { TabName = tabName; }
        public string TabName { get; }
    }
}
namespace DevExpress.Garsator.DXBinding {
    public abstract class FreezableBase : Freezable {
        protected override Freezable CreateInstanceCore() => (Freezable)Activator.CreateInstance(GetType());
        protected sealed override bool FreezeCore(bool isChecking) {
            if(!isChecking) FreezeCore();
            return base.FreezeCore(isChecking);
        }
        protected virtual void FreezeCore() { }
        protected void SetValue<T>(ref T storage, T value, string propertyName) {
            WritePreamble();
            if(System.Collections.Generic.EqualityComparer<T>.Default.Equals(storage, value)) return;
            storage = value;
            WritePostscript();
        }
    }

    public abstract class DXMarkupExtensionBase : MarkupExtension {
        public sealed override object ProvideValue(IServiceProvider serviceProvider) => ProvideValueCore();
        protected abstract object ProvideValueCore();
    }
}
namespace DevExpress.Garsator.Bars {
    public interface ILogicalChildrenContainer {
        void AddLogicalChild(object child);
        void RemoveLogicalChild(object child);
    }
}
namespace DevExpress.Garsator.Utils.Themes {
    /// <summary>
    /// A theme resource key: the key enum value plus the theme name.
    /// </summary>
    public abstract class ThemeKeyExtensionBase<T> : MarkupExtension {
        public T ResourceKey { get; set; }
        public string ThemeName { get; set; }
        public override object ProvideValue(IServiceProvider serviceProvider) => this;
        public override bool Equals(object obj) => obj is ThemeKeyExtensionBase<T> other && other.GetType() == GetType() && Equals(other.ResourceKey, ResourceKey) && other.ThemeName == ThemeName;
        public override int GetHashCode() => (ResourceKey?.GetHashCode() ?? 0) ^ (ThemeName?.GetHashCode() ?? 0);
    }
}
