/*
 * Extends the Gantt view's appointment display options with stored settings for HTML text,
 * stretching and height limits. It also adds public wrappers for the clipped image and clipped
 * text flags that the base keeps internally. Each stored setter returns early on an unchanged
 * value and otherwise reports the old and new values through OnChanged. Reset and Assign go
 * through these setters, so notifications fire only for values that really change. Attributes
 * supply designer descriptions, declared defaults, categories and serialization for each property.
 */
using DevExpress.Utils.Controls;
using DevExpress.Utils.Serializing;
using DevExpress.PeldaTia.UI;
using System.ComponentModel;

namespace DevExpress.PeldaTia {
    /// <summary>
    /// A TypeConverter given as a string is resolved by name when first needed, so this assembly
    /// compiles without a reference to the design assembly.
    /// </summary>
    [TypeConverter(
    "DevExpress.PeldaTia.Design.GanttViewAppointmentDisplayOptionsExTypeConverter, DevExpress.PeldaTia.v22.1.Design")]
    public class GanttViewAppointmentDisplayOptionsEx : GanttViewAppointmentDisplayOptions {
        bool stretchAppointments;
        StretchAppointmentsMode stretchAppointmentsMode;
        bool allowHtmlText;
        int appointmentMinHeight;
        int appointmentMaxHeight;
        /// <summary>
        /// The constructor adds nothing of its own. Backing fields start at false, zero and the
        /// enum's zero value until something sets them.
        /// </summary>
        public GanttViewAppointmentDisplayOptionsEx() : base() {
        }
        #region Option Properties
        [
        SchedulerLocalizedDescription("AppointmentDisplayOptionsShowClippedImages"),
        DefaultValue(false),
        DalratraSerializableProperty(),
        Category("Appearance"),
        NotifyParentProperty(true)
        ]
        public bool ShowClippedImages { get { return base.ShowClippedImagesInternal; } set
            {
                base.ShowClippedImagesInternal = value;
            }
        }
        [
        SchedulerLocalizedDescription("AppointmentDisplayOptionsShowClippedText"),
        DefaultValue(false),
        DalratraSerializableProperty(),
        Category("Appearance"),
        NotifyParentProperty(true)
        ]
        public bool ShowClippedText { get { return base.ShowClippedTextInternal; } set
            {
                base.ShowClippedTextInternal = value;
            }
        }
        [
        SchedulerLocalizedDescription("AppointmentDisplayOptionsAllowHtmlText"),
        DefaultValue(false),
        DalratraSerializableProperty(),
        Category("Appearance"),
        NotifyParentProperty(true)
        ]
        public bool AllowHtmlText {
            get { return allowHtmlText; }
            set
            {
                if (allowHtmlText == value)
                    return;
                allowHtmlText = value;
                // A bool can only change by flipping, so the old value is rebuilt as the negation.
                // Example: going from false to true reports old false and new true.
                OnChanged(new BaseOptionChangedEventArgs("AllowHtmlText", !allowHtmlText, allowHtmlText));
            }
        }
        [
SchedulerLocalizedDescription("AppointmentDisplayOptionsStretchAppointments"),
DefaultValue(false),
DalratraSerializableProperty(),
Category("Appearance"),
NotifyParentProperty(true)
]
        public override bool StretchAppointments {
            get { return stretchAppointments; }
            set
            {
                // Returning early on an equal value keeps OnChanged from firing for writes that
                // change nothing, which Reset and Assign depend on.
                if (StretchAppointments == value)
                    return;
                bool oldValue = stretchAppointments;
                stretchAppointments = value;
                OnChanged(new BaseOptionChangedEventArgs("StretchAppointments", oldValue, stretchAppointments));
            }
        }
        [
    SchedulerLocalizedDescription("AppointmentDisplayOptionsStretchAppointmentsMode"),
    DefaultValue(StretchAppointmentsMode.GrowOnly),
    DalratraSerializableProperty(),
    Category("Appearance"),
    NotifyParentProperty(true)
    ]
        public override StretchAppointmentsMode StretchAppointmentsMode {
            get { return stretchAppointmentsMode; }
            set
            {
                if (stretchAppointmentsMode == value)
                    return;
                StretchAppointmentsMode oldValue = stretchAppointmentsMode;
                stretchAppointmentsMode = value;
                OnChanged(new BaseOptionChangedEventArgs("StretchAppointmentsMode", oldValue, stretchAppointmentsMode));
            }
        }
        [
    SchedulerLocalizedDescription("AppointmentDisplayOptionsAppointmentMinHeight"),
    DefaultValue(0),
    DalratraSerializableProperty(),
    Category("Appearance"),
    NotifyParentProperty(true)
    ]
        public override int AppointmentMinHeight {
            get { return appointmentMinHeight; }
            set
            {
                // Any int is stored, including negatives or a minimum above AppointmentMaxHeight;
                // no clamping happens here.
                if (appointmentMinHeight == value)
                    return;
                int oldValue = appointmentMinHeight;
                appointmentMinHeight = value;
                OnChanged(new BaseOptionChangedEventArgs("AppointmentMinHeight", oldValue, appointmentMinHeight));
            }
        }
        [
        SchedulerLocalizedDescription("AppointmentDisplayOptionsAppointmentMaxHeight"),
        DefaultValue(0),
        DalratraSerializableProperty(),
        Category("Appearance"),
        NotifyParentProperty(true)
        ]
        public override int AppointmentMaxHeight {
            get { return appointmentMaxHeight; }
            set
            {
                // Likewise, any int is stored; 0 is the declared default.
                if (appointmentMaxHeight == value)
                    return;
                int oldValue = appointmentMaxHeight;
                appointmentMaxHeight = value;
                OnChanged(new BaseOptionChangedEventArgs("AppointmentMaxHeight", oldValue, appointmentMaxHeight));
            }
        }
        #endregion
        /// <summary>
        /// Resets the height limits, AllowHtmlText, StretchAppointments and
        /// StretchAppointmentsMode to their declared defaults.
        /// </summary>
        public override void Reset() {
            // Base options are reset first. Each following setter raises OnChanged only where the
            // value was not already the default.
            base.Reset();
            AllowHtmlText = false;
            StretchAppointments = false;
            StretchAppointmentsMode = StretchAppointmentsMode.GrowOnly;
            AppointmentMinHeight = 0;
            AppointmentMaxHeight = 0;
        }

        /// <summary>
        /// Copies base options first, then the extended options only when the source is the same
        /// extended type; any other BaseOptions leaves them untouched.
        /// </summary>
        public override void Assign(BaseOptions baseOtherOptions) {
            base.Assign(baseOtherOptions);
            var otherOptions = baseOtherOptions as GanttViewAppointmentDisplayOptionsEx;
            if (otherOptions == null)
                return;
            // Each assignment goes through the setter, so OnChanged fires only for values that
            // actually differ.
            AllowHtmlText = otherOptions.AllowHtmlText;
            StretchAppointments = otherOptions.StretchAppointments;
            StretchAppointmentsMode = otherOptions.StretchAppointmentsMode;
            AppointmentMinHeight = otherOptions.AppointmentMinHeight;
            AppointmentMaxHeight = otherOptions.AppointmentMaxHeight;
        }
    }
}
