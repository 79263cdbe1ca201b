/*
 * Control that exposes the timescale rulers, a start date, and a style or style selector for the
 * rulers as dependency properties. Timescales is the XAML content property, so rulers can be
 * written directly as the control's content. The TemplatePart attribute declares that the template
 * holds an ItemsControl named PART_ItemsControl. The static constructor installs a
 * GanttTimescaleHitTestAcceptor for hit testing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using DevExpress.Mvvm.UI.Native;
using DevExpress.Garsator.Gantt.Native;
using DevExpress.Garsator.Utils;
using DevExpress.Garsator.Grid;

namespace DevExpress.Garsator.Gantt {
    [ContentProperty(nameof(Timescales))]
    [TemplatePart(Name = ItemsControlName, Type = typeof(ItemsControl))]
    public class TimescaleControl : Control<TimescaleControl> {
        public static readonly DependencyProperty TimescalesProperty;
        public static readonly DependencyProperty StartDateProperty;
        public static readonly DependencyProperty TimescaleRulerStyleProperty;
        public static readonly DependencyProperty TimescaleRulerStyleSelectorProperty;

        /// <summary>
        /// Must match the name of the ItemsControl in the control template, and the TemplatePart
        /// attribute above reads this same constant.
        /// </summary>
        const string ItemsControlName = "PART_ItemsControl";

        public TimescaleRulerCollection Timescales {
            get { return (TimescaleRulerCollection)GetValue(TimescalesProperty); }
            set { SetValue(TimescalesProperty, value); }
        }
        public DateTime StartDate {
            get { return (DateTime)GetValue(StartDateProperty); }
            set { SetValue(StartDateProperty, value); }
        }
        public Style TimescaleRulerStyle {
            get { return (Style)GetValue(TimescaleRulerStyleProperty); }
            set { SetValue(TimescaleRulerStyleProperty, value); }
        }
        public StyleSelector TimescaleRulerStyleSelector {
            get { return (StyleSelector)GetValue(TimescaleRulerStyleSelectorProperty); }
            set { SetValue(TimescaleRulerStyleSelectorProperty, value); }
        }

        static TimescaleControl() {
            // Timescales is registered by name and the rest by lambda. Timescales,
            // TimescaleRulerStyle and TimescaleRulerStyleSelector get explicit null defaults,
            // while StartDate has none.
            DependencyPropertyRegistrator<TimescaleControl>.New()
                .Register(nameof(Timescales), out TimescalesProperty, (TimescaleRulerCollection)null)
                .Register(x => x.StartDate, out StartDateProperty)
                .Register(x => x.TimescaleRulerStyle, out TimescaleRulerStyleProperty, (Style)null)
                .Register(x => x.TimescaleRulerStyleSelector, out TimescaleRulerStyleSelectorProperty, (StyleSelector)null)
                .OverrideMetadata(GridViewHitInfoBase.HitTestAcceptorProperty, new GanttTimescaleHitTestAcceptor())
                ;
        }
    }
}
