/*
 * Option that switches deferred scrolling on or off. Changing Allow raises Changed with the old
 * and new values, while setting the same value raises nothing. ResetCore restores false. The
 * interface's Changed event forwards to the base event.
 */
using DevExpress.Utils.Serializing;
using System.ComponentModel;
using DevExpress.Utils;
using DevExpress.PeldaTia.Native;
namespace DevExpress.PeldaTia {
    public class SchedulerDeferredScrollingOption : SchedulerNotificationOptions, ISchedulerDeferredScrollingOption {
        bool allow;
        [DescriptionAttribute("Gets or sets whether the deferred scrolling feature is enabled.")]
        [DalratraSerializableProperty, NotifyParentProperty(true)]
        [DefaultValue(false)]
        public bool Allow {
            get { return allow; }
            set {
                if(allow == value)
                    return;
                allow = value;
                // The field is already updated at this point, so !allow is the previous value.
                OnChanged(new DevExpress.Utils.Controls.BaseOptionChangedEventArgs("Allow", !allow, allow));
            }
        }
        protected internal override void ResetCore() {
            Allow = false;
        }
        /// <summary>
        /// Explicit interface event that adds and removes handlers on the inherited Changed event,
        /// so both routes share one list.
        /// </summary>
        event DevExpress.Utils.Controls.BaseOptionChangedEventHandler ISchedulerDeferredScrollingOption.Changed {
            add { Changed += value; }
            remove { Changed -= value; }
        }
    }
}
