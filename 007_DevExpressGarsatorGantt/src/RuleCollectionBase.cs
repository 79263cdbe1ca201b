/*
 * A FreezableCollection of rules that implements ISupportInitialize through a Locker: BeginInit
 * locks it, EndInit unlocks it, and the unlock raises a Freezable change notification through
 * WritePostscript.
 */
using DevExpress.Garsator.Core;
using System.ComponentModel;
using System.Windows;
namespace DevExpress.Garsator.Gantt {
	public abstract class RuleCollectionBase<TItem> : FreezableCollection<TItem>, ISupportInitialize where TItem : Freezable {
		internal bool IsInitializing => initializationLocker.IsLocked;
		readonly Locker initializationLocker = new Locker();
		internal RuleCollectionBase() {
			initializationLocker.Unlocked += (s, e) => WritePostscript();
		}
		void ISupportInitialize.BeginInit() {
			initializationLocker.Lock();
		}
		void ISupportInitialize.EndInit() {
			initializationLocker.Unlock();
		}
	}
}
