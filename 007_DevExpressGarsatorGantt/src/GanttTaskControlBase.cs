/*
 * Defines the abstract base for task bars and the summary task control built on it. The base
 * registers ProgressBackground and CornerRadius as dependency properties and installs a
 * GanttTaskHitTestAcceptor. The summary control adds brush, thickness, height and indent
 * properties for its bracket and overrides its default style key. Values are held by the WPF
 * dependency property system, so the CLR wrappers only forward to GetValue and SetValue, and
 * styles or bindings can set the same values.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DevExpress.Mvvm.UI.Native;
using DevExpress.Garsator.Gantt.Native;
using DevExpress.Garsator.Utils;
using DevExpress.Garsator.Grid;

namespace DevExpress.Garsator.Gantt {
    public abstract class GanttTaskControlBase : GanttItemControlBase {
        /// <summary>
        /// Assigned through the out parameter of Register in the static constructor, which runs
        /// before any instance exists, so the wrappers below always see a registered property.
        /// </summary>
        public static readonly DependencyProperty ProgressBackgroundProperty;
        public static readonly DependencyProperty CornerRadiusProperty;

        public Brush ProgressBackground {
            get { return (Brush)GetValue(ProgressBackgroundProperty); }
            set { SetValue(ProgressBackgroundProperty, value); }
        }
        public CornerRadius CornerRadius {
            // The getter unboxes the stored value, so the registered property must always hold a
            // CornerRadius.
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }
        static GanttTaskControlBase() {
            // ProgressBackground is registered with an explicit null default. CornerRadius is
            // registered without a default argument.
            DependencyPropertyRegistrator<GanttTaskControlBase>.New()
                .Register(x => x.ProgressBackground, out ProgressBackgroundProperty, (Brush)null)
                .Register(x => x.CornerRadius, out CornerRadiusProperty)
                .OverrideMetadata(GridViewHitInfoBase.HitTestAcceptorProperty, new GanttTaskHitTestAcceptor())
                ;
        }
    }
    public class GanttSummaryTaskControl : GanttTaskControlBase {
        /// <summary>
        /// Like the base's fields, these four are set only through Register's out parameters in the
        /// static constructor below.
        /// </summary>
        public static readonly DependencyProperty BracketBrushProperty;
        public static readonly DependencyProperty BracketThicknessProperty;
        public static readonly DependencyProperty BracketHeightProperty;
        public static readonly DependencyProperty BracketIndentProperty;

        public Brush BracketBrush {
            get { return (Brush)GetValue(BracketBrushProperty); }
            set { SetValue(BracketBrushProperty, value); }
        }
        public Thickness BracketThickness {
            get { return (Thickness)GetValue(BracketThicknessProperty); }
            set { SetValue(BracketThicknessProperty, value); }
        }
        public double BracketHeight {
            get { return (double)GetValue(BracketHeightProperty); }
            set { SetValue(BracketHeightProperty, value); }
        }
        public Thickness BracketIndent {
            get { return (Thickness)GetValue(BracketIndentProperty); }
            set { SetValue(BracketIndentProperty, value); }
        }

        static GanttSummaryTaskControl() {
            // Only BracketBrush gets an explicit null default. BracketThickness, BracketHeight and
            // BracketIndent are registered without a default argument.
            DependencyPropertyRegistrator<GanttSummaryTaskControl>.New()
                .Register(x => x.BracketBrush, out BracketBrushProperty, (Brush)null)
                .Register(x => x.BracketThickness, out BracketThicknessProperty)
                .Register(x => x.BracketHeight, out BracketHeightProperty)
                .Register(x => x.BracketIndent, out BracketIndentProperty)
                .OverrideDefaultStyleKey()
                ;
        }
        public GanttSummaryTaskControl() {
        }
    }
}
