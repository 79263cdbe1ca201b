/*
 * Resolves the skin color of every SchedulerColorId once, in the constructor, and creates one
 * solid brush for each color found. Colors the skin does not define come back Empty and get no
 * entry, so lookups for them return null or Empty. Because Init runs only from the constructor,
 * later look-and-feel changes are not reflected.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.PeldaTia.Native;
using WinFormsColor = System.Drawing.Color;

namespace DevExpress.PeldaTia.Internal {
    #region SchedulerColorIdCache
    /// <summary>
    /// Caches the skin colors and brushes used while painting appointments, based on the current LookAndFeel.
    /// </summary>
    class SchedulerColorIdCache : IDisposable
    {
        public SchedulerColorIdCache(DevExpress.LookAndFeel.UserLookAndFeel lookAndFeel)
        {
            LookAndFeel = lookAndFeel;
            BrushCache = new Dictionary<SchedulerColorId, Brush>();
            ColorCache = new Dictionary<SchedulerColorId, System.Drawing.Color>();
            Init();
        }

        public UserLookAndFeel LookAndFeel { get; }

        Dictionary<SchedulerColorId, Brush> BrushCache { get; }

        Dictionary<SchedulerColorId, System.Drawing.Color> ColorCache { get; }

        /// <summary>
        /// Returns null for ids without a skin color and for every id after Dispose.
        /// </summary>
        public Brush GetBrush(SchedulerColorId colorId)
        {
            Brush brush = null;
            return BrushCache.TryGetValue(colorId, out brush) ? brush : null;
        }

        public System.Drawing.Color GetColor(SchedulerColorId colorId)
        {
            System.Drawing.Color color = System.Drawing.Color.Empty;
            if (ColorCache.TryGetValue(colorId, out color))
                return color;
            return System.Drawing.Color.Empty;
        }

        /// <summary>
        /// Only the brushes are released; ColorCache stays filled, so GetColor keeps working after
        /// Dispose.
        /// </summary>
        public void Dispose()
        {
            foreach (var brush in BrushCache.Values)
                brush.Dispose();
            BrushCache.Clear();
        }

        void Init()
        {
            foreach (SchedulerColorId colorId in Enum.GetValues(typeof(SchedulerColorId)))
            {
                string skinElementName = AppointmentLabel.GetSkinElementName(colorId);
                var uiColor = SchedulerSkinManager.GetOrLoadSkinValue(LookAndFeel, skinElementName, (skin) => skin.Colors.GetPrimaryColor(skinElementName, System.Drawing.Color.Empty));
                // Empty means the skin has no color for this element; skipping it keeps both
                // dictionaries holding the same keys.
                if( uiColor != System.Drawing.Color.Empty)
                {
                    ColorCache.Add(colorId, uiColor);
                    BrushCache.Add(colorId, new SolidBrush(uiColor));
                }
            }
        }
    }
    #endregion
}
