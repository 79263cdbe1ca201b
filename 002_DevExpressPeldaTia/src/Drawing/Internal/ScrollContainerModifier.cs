/*
 * Sets a graphics cache up to draw a scrolled container. While an instance lives, drawing is
 * clipped to the viewport bounds and shifted by the scroll matrix, and Dispose puts the former
 * transform back and ends the clip. Empty is a do-nothing disposable.
 */
using System;
using System.Drawing;
using DevExpress.Utils.Drawing;

namespace DevExpress.PeldaTia.Drawing.Internal {
    internal class ScrollContainerModifier : IDisposable {
        public static readonly IDisposable Empty = new EmptyDisposable();
        public ScrollContainerModifier(GraphicsCache cache, IDxMatrix scrollMatrix, Rectangle viewPortBounds) {
            Clipper = new IntersectClipper(cache, viewPortBounds);
            // Read before ResetMatrix below, so that Dispose restores the caller's transform
            // rather than the reset one.
            OldMatrix = cache.GetTransform();
            Cache = cache;
            
            cache.ResetMatrix();
            cache.SetTransform(scrollMatrix);
            // The matrix offsets are truncated to whole pixels here, so an offset of 12.7 moves
            // the bounds by 12.
            IntersectClipper.OffsetMaximumBounds(cache, (int)scrollMatrix.OffsetX, (int)scrollMatrix.OffsetY);
        }

        #region Inner classes
        class EmptyDisposable : IDisposable {
            public void Dispose() {
            }
        }
        #endregion
        GraphicsCache Cache { get; }
        IDxMatrix OldMatrix { get; }
        IntersectClipper Clipper { get; }
        public void Dispose() {
            Cache.SetTransform(OldMatrix);
            Clipper?.Dispose();
        }
    }
}
