/*
 * Turns a property change on any appointment in a notification collection into a Changed
 * notification from the listener itself. It subscribes to each appointment as the item is attached
 * and unsubscribes as it is detached.
 */
using DevExpress.Utils;
using System.ComponentModel;
namespace DevExpress.PeldaTia.Internal {
    internal class AppointmentBaseCollectionListener : NotificationCollectionChangedListener<Appointment> {
        public AppointmentBaseCollectionListener(NotificationCollection<Appointment> collection)
            : base(collection) {
        }
        protected override void SubscribeObjectEvents(Appointment obj) {
            base.SubscribeObjectEvents(obj);
            INotifyPropertyChanged item = obj;
            if (item != null)
                item.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
        }
        protected override void UnsubscribeObjectEvents(Appointment obj) {
            base.UnsubscribeObjectEvents(obj);
            INotifyPropertyChanged item = obj;
            if (item != null)
                item.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
        }
        void OnPropertyChanged(object sender, PropertyChangedEventArgs ea) {
            this.RaiseChanged();
        }
    }
}
