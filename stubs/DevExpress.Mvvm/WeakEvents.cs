// Stand-in for DevExpress.Mvvm.Native (outside assembly, not served): a property-changed handler that holds its owner weakly.
using System;
using System.ComponentModel;

namespace DevExpress.Mvvm.Native {
    public partial class PropertyChangedWeakEventHandler<TOwner> where TOwner : class {
        readonly WeakReference ownerReference;
        readonly Action<TOwner, object, PropertyChangedEventArgs> onEvent;
        public PropertyChangedWeakEventHandler(TOwner owner, Action<TOwner, object, PropertyChangedEventArgs> onEvent) {
            ownerReference = new WeakReference(owner);
            this.onEvent = onEvent;
            Handler = OnEvent;
        }
        public PropertyChangedEventHandler Handler { get; }
        void OnEvent(object sender, PropertyChangedEventArgs e) {
            var owner = ownerReference.Target as TOwner;
            // Once the owner is collected, this stub stays subscribed and does nothing; the
            // library's handler unsubscribes itself.
            if(owner != null) onEvent(owner, sender, e);
        }
    }
}
