/*
 * Lazily creates and caches one brush per time region scheme, keyed by scheme index. Hatch
 * patterns are drawn once into 8x8 bitmaps and wrapped in texture brushes. This lets
 * SetBrushOffset realign every cached pattern by translating its transform. The cache owns the
 * brushes it creates, and Dispose releases them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DevExpress.PeldaTia.Drawing.Internal {
    class TimeRegionBrushCache : IDisposable {
        const int TextureSideSize = 8;
        static readonly Size TextureSize = new Size(TextureSideSize, TextureSideSize);
        /// <summary>
        /// The translation applied to texture brushes, both to ones already cached and to ones
        /// created later.
        /// </summary>
        Point Offset { get; set; } = Point.Empty;
        Dictionary<int, Brush> Cache { get; } = new Dictionary<int, Brush>();
        IList<TimeRegionScheme> Schemes { get; set; }

        public TimeRegionBrushCache(IList<TimeRegionScheme> schemes) {
            Schemes = schemes;
        }
        public TimeRegionBrushCache() {
            Schemes = new List<TimeRegionScheme>();
            TimeRegionScheme.LoadDefault(Schemes);
        }
        /// <summary>
        /// Wraps the index modulo the scheme count, so with 5 schemes index 7 maps to scheme 2. The
        /// list must be non-empty because modulo by zero throws. A newly created texture brush gets
        /// the current offset before it is cached.
        /// </summary>
        public Brush GetBrush(int index) {
            Brush result = null;
            index = index % Schemes.Count;
            if (Cache.TryGetValue(index, out result))
                return result;
            result = CreateBrushByIndex(Schemes, index);
            if (result is TextureBrush textureBrush)
                textureBrush.TranslateTransform(Offset.X, Offset.Y);
            Cache.Add(index, result);
            return result;
        }
        /// <summary>
        /// Each cached texture brush has its transform reset before translating, so offsets replace
        /// each other instead of accumulating. Solid brushes need no alignment.
        /// </summary>
        public void SetBrushOffset(Point brushOffset) {
            Offset = brushOffset;
            foreach (Brush brush in Cache.Values) {
                if (brush is TextureBrush textureBrush) {
                    textureBrush.ResetTransform();
                    textureBrush.TranslateTransform(Offset.X, Offset.Y);
                }
            }
        }
        #region IDisposable
        /// <summary>
        /// After clearing, later GetBrush calls create new brushes.
        /// </summary>
        public void Dispose() {
            foreach (Brush brush in Cache.Values)
                brush.Dispose();
            Cache.Clear();
        }
        #endregion
        /// <summary>
        /// Unknown brush types get a solid magenta brush. The hatch brush is disposed once its
        /// pattern has been copied into a texture.
        /// </summary>
        Brush CreateBrushByIndex(IList<TimeRegionScheme> schemes, int index) {
            TimeRegionScheme scheme = schemes[index];
            Color baseColor = scheme.Color;
            TimeRegionBrushType brushType = scheme.BrushType;
            switch (brushType) {
                case TimeRegionBrushType.ForwardDiagonal:
                    using (HatchBrush brush = new HatchBrush(HatchStyle.ForwardDiagonal, baseColor, Color.Transparent))
                        return GetTextureBrushByHatchBrush(brush, scheme.Offset);
                case TimeRegionBrushType.BackwardDiagonal:
                    using (HatchBrush brush = new HatchBrush(HatchStyle.BackwardDiagonal, baseColor, Color.Transparent))
                        return GetTextureBrushByHatchBrush(brush, scheme.Offset);
                case TimeRegionBrushType.OutlinedDiamond:
                    using (HatchBrush brush = new HatchBrush(HatchStyle.OutlinedDiamond, baseColor, Color.Transparent))
                        return GetTextureBrushByHatchBrush(brush, scheme.Offset);
                case TimeRegionBrushType.Solid:
                    return new SolidBrush(baseColor);

                default:
                    return new SolidBrush(Color.Magenta);
            }
        }
        /// <summary>
        /// A positive scheme offset moves the rendering origin up by 8 / offset pixels using
        /// integer division. Offset 2 gives -4, offset 3 gives -2, and offsets above 8 give 0. Zero
        /// or negative offsets leave the origin unchanged.
        /// </summary>
        Brush GetTextureBrushByHatchBrush(HatchBrush brush, int offset) {
            using( Bitmap result = new Bitmap(TextureSize.Width, TextureSize.Height)) {
                using (Graphics graphics = Graphics.FromImage(result)) {
                    if (offset > 0)
                        graphics.RenderingOrigin = new Point(0, -TextureSideSize/ offset);
                    graphics.FillRectangle(brush, 0, 0, TextureSize.Width, TextureSize.Height);
                }
                return new TextureBrush(result);
            }
        }
    }
}
