/*
 * Range control client options that add two flags: whether the scheduler's active view follows the
 * range selection, and whether the range control re-adjusts after the visible interval or view
 * changes. Each setter raises Changed only on a real change, passing the old value as the negation
 * of the new one. ResetCore resets the base options first and then sets both flags to true.
 */
using System.ComponentModel;
using DevExpress.Utils.Serializing;
namespace DevExpress.PeldaTia {
    public class SchedulerOptionsRangeControl : ScaleBasedRangeControlClientOptions, ISchedulerOptionsRangeControl {
        internal const bool DefaultAutoAdjustMode = true;
        bool allowChangeActiveView;
        bool autoAdjustMode;
        [DescriptionAttribute("Gets or sets whether to automatically change the SchedulerControl’s active view depending on which time range is selected in the RangeControl.")]
        [DefaultValue(true)]
        public bool AllowChangeActiveView {
            get { return allowChangeActiveView; }
            set {
                if(allowChangeActiveView == value)
                    return;
                allowChangeActiveView = value;
                // The field already holds the new value, so !allowChangeActiveView is the old one.
                OnChanged(new DevExpress.Utils.Controls.BaseOptionChangedEventArgs("AllowChangeActiveView", !allowChangeActiveView, allowChangeActiveView));
            }
        }
        [DescriptionAttribute("Gets or sets a value indicating if the RangeControl should be automatically adjusted after the scheduler visible interval or active view has been changed.")]
        [DefaultValue(true)]
        public bool AutoAdjustMode {
            get { return autoAdjustMode; }
            set {
                if(autoAdjustMode == value)
                    return;
                autoAdjustMode = value;
                OnChanged(new DevExpress.Utils.Controls.BaseOptionChangedEventArgs("AutoAdjustMode", !autoAdjustMode, autoAdjustMode));
            }
        }
        /// <summary>
        /// Goes through the property setters, so Changed fires only for flags that were false.
        /// </summary>
        protected internal override void ResetCore() {
            base.ResetCore();
            AllowChangeActiveView = true;
            AutoAdjustMode = true;
        }
    }
}
