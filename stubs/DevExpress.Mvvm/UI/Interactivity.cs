// Stand-in for DevExpress.Mvvm.UI.Interactivity (outside assembly, not served): behaviors attached to an element.
using System;
using System.Collections.ObjectModel;
using System.Windows;

namespace DevExpress.Mvvm.UI.Interactivity {
    public abstract class Behavior : DependencyObject {
        public DependencyObject AssociatedObject { get; private set; }
        public void Attach(DependencyObject element) {
            AssociatedObject = element;
            OnAttached();
        }
        public void Detach() {
            OnDetaching();
            AssociatedObject = null;
        }
        protected virtual void OnAttached() { }
        protected virtual void OnDetaching() { }
    }
    public abstract class Behavior<T> : Behavior where T : DependencyObject {
        public new T AssociatedObject => (T)base.AssociatedObject;
    }
    /// <summary>
    /// Attaches each behavior added to an element's collection, and detaches each removed one.
    /// </summary>
    public sealed class BehaviorCollection : ObservableCollection<Behavior> {
        readonly DependencyObject owner;
        internal BehaviorCollection(DependencyObject owner) { this.owner = owner; }
        protected override void InsertItem(int index, Behavior item) {
            base.InsertItem(index, item);
            item.Attach(owner);
        }
        /// <summary>
        /// Clear and replacing an item by index skip attach and detach in this stub; the library's
        /// collection handles every change.
        /// </summary>
        protected override void RemoveItem(int index) {
            this[index].Detach();
            base.RemoveItem(index);
        }
    }
    public static class Interaction {
        static readonly DependencyProperty BehaviorsProperty = DependencyProperty.RegisterAttached("BehaviorsInternal", typeof(BehaviorCollection), typeof(Interaction), new PropertyMetadata(null));
        public static BehaviorCollection GetBehaviors(DependencyObject element) {
            var result = (BehaviorCollection)element.GetValue(BehaviorsProperty);
            if(result == null) element.SetValue(BehaviorsProperty, result = new BehaviorCollection(element));
            return result;
        }
    }
}
