/*
 * Listens to a notifying collection of color schemas and passes the base listener's Changing and
 * Changed events on through the ICollectionChangedListener interface.
 */
namespace DevExpress.PeldaTia.Native
{
    public class ResourceColorSchemasChangedListener : DevExpress.Utils.NotificationCollectionChangedListener<DevExpress.PeldaTia.SchedulerColorSchema>, DevExpress.Utils.ICollectionChangedListener, System.IDisposable
    {
        public ResourceColorSchemasChangedListener(DevExpress.Utils.NotificationCollection<DevExpress.PeldaTia.SchedulerColorSchema> collection)
            : base(collection)
        {
        }
        /// <summary>
        /// Subscribing through the interface adds the handler to the base class's own Changing
        /// event, so both routes get the same notifications.
        /// </summary>
        event System.ComponentModel.CancelEventHandler DevExpress.Utils.ICollectionChangedListener.Changing
        {
            add { base.Changing += value; }
            remove { base.Changing -= value; }
        }
        event System.EventHandler DevExpress.Utils.ICollectionChangedListener.Changed
        {
            add { base.Changed += value; }
            remove { base.Changed -= value; }
        }
    }
}
