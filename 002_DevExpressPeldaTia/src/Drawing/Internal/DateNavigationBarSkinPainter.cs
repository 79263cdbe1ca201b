/*
 * Skin-aware navigation bar painter. It reads the bottom-line flags, status line width, vertical
 * offset and colors from the current skin of the given look and feel. When the skin element is
 * missing, lacks the property, gives an empty color or throws, it falls back to fixed defaults or
 * to the base painter. With group support enabled, both bottom-line flags are false before the
 * skin is consulted at all.
 */
using System.Drawing;
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Drawing;

namespace DevExpress.PeldaTia.Drawing.Internal {
    public class DateNavigationBarSkinPainter : DateNavigationBarPainter {
        UserLookAndFeel userLookAndFeel;
        /// <summary>
        /// When true, this shows the bottom line regardless of the skin's value, but only when the
        /// skin defines ShowBottomLine at all.
        /// </summary>
        bool forceBottomLine;

        public DateNavigationBarSkinPainter(UserLookAndFeel userLookAndFeel, bool enableGroupSupport, bool forceBottomLine)
            : base(enableGroupSupport) {
            this.userLookAndFeel = userLookAndFeel;
            this.forceBottomLine = forceBottomLine;
        }
        /// <summary>
        /// Without a ShowBottomLine property, with a null element, or when reading the property
        /// throws, the line is shown. Only a defined property can hide it, and only when
        /// forceBottomLine is off.
        /// </summary>
        public override bool ShowBottomLine {
            get {
                if (EnableGroupSupport)
                    return false;
                SkinElementInfo ei = GetSkinElementInfo(userLookAndFeel, SchedulerSkins.SkinDateNavigationBar);
                try {
                    if (ei.Element != null && ei.Element.Properties.ContainsProperty("ShowBottomLine")) {
                        if (forceBottomLine)
                            return true;
                        return ei.Element.Properties.GetBoolean("ShowBottomLine");
                    }
                }
                catch {
                    return true;
                }
                return true;
            }
        }
        /// <summary>
        /// Same lookup as ShowBottomLine, but for the time ruler's own skin property and with no
        /// forcing flag. It defaults to true in every fallback case.
        /// </summary>
        public override bool ShowBottomLineOnTimeRuler {
            get {
                if (EnableGroupSupport)
                    return false;
                SkinElementInfo ei = GetSkinElementInfo(userLookAndFeel, SchedulerSkins.SkinDateNavigationBar);
                try {
                    if (ei.Element != null && ei.Element.Properties.ContainsProperty("ShowBottomLineOnTimeRuler")) {
                        return ei.Element.Properties.GetBoolean("ShowBottomLineOnTimeRuler");
                    }
                }
                catch {
                    return true;
                }
                return true;
            }
        }
        /// <summary>
        /// This is the width of the minimum bounds of the default time line skin element, measured
        /// with a null graphics cache.
        /// </summary>
        public override int StatusLineWidth {
            get {
                return ObjectPainter.CalcObjectMinBounds(null, SkinElementPainter.Default,
                    GetSkinElementInfo(userLookAndFeel, SchedulerSkins.SkinDefaultTimeLine)).Width;
            }
        }
        /// <summary>
        /// One pixel when the skin's header horizontal-offset option is set, otherwise zero.
        /// </summary>
        public override int VerticalOffset {
            get {
                if (SkinPainterHelper.GetSkinBooleanProperty(userLookAndFeel, SchedulerSkins.OptHeaderRequireHorzOffset))
                    return 1;
                return 0;
            }
        }
        /// <summary>
        /// Color.Empty means "no skin color". A null element, an empty color or an exception all
        /// return the base painter's background color.
        /// </summary>
        protected override Color GetBackColor() {
            SkinElementInfo ei = SkinPainterHelper.UpdateObjectInfoArgs(userLookAndFeel, SchedulerSkins.SkinDateNavigationBar, Rectangle.Empty);
            try {
                Color result = ei.Element == null ? Color.Empty : ei.Element.Color.GetBackColor();
                if (result != Color.Empty)
                    return result;
            }
            catch {
                return base.GetBackColor();
            }
            return base.GetBackColor();
        }
        /// <summary>
        /// Mirrors GetBackColor for the text color, with the same fallbacks to the base painter.
        /// </summary>
        protected override Color GetForeColor() {
            SkinElementInfo ei = SkinPainterHelper.UpdateObjectInfoArgs(userLookAndFeel, SchedulerSkins.SkinDateNavigationBar, Rectangle.Empty);
            try {
                Color result = ei.Element == null ? Color.Empty : ei.Element.Color.GetForeColor();
                if (result != Color.Empty)
                    return result;
            }
            catch {
                return base.GetForeColor();
            }
            return base.GetForeColor();
        }
        /// <summary>
        /// Uses the bottom border color of the navigation bar skin element as the separator color.
        /// Otherwise it uses the base painter's color.
        /// </summary>
        protected override Color GetSeparatorLineColor() {
            SkinElementInfo ei = GetSkinElementInfo(userLookAndFeel, SchedulerSkins.SkinDateNavigationBar);
            try {
                Color result = ei.Element == null ? Color.Empty : ei.Element.Border.GetBottom();
                if (result != Color.Empty)
                    return result;
            }
            catch {
                base.GetSeparatorLineColor();
            }
            return base.GetSeparatorLineColor();
        }
    }
}
