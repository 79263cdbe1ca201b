/*
 * Keeps recoloured copies of skin elements for appointments, headers and cells, and SVG palettes
 * for appointment images, so each colour and element name is painted once and then reused. A
 * request goes through a two-level lookup, colour (or brush) first and element name second, and a
 * miss loads the skin element, paints a copy and stores it. The window system colour skips the
 * caches and returns the skin's element as loaded. Colour copies are painted inside a
 * SafeForcedSkinElementDpiChange scope given ScaleDPI's horizontal factor, so setting a new
 * ScaleDPI object empties the colour caches through Reset.
 */
namespace DevExpress.PeldaTia.Native
{
    internal class ColoredSkinElementCache
    {
        /// <summary>
        /// Null until set; painting then uses the default DPI scale's horizontal factor.
        /// </summary>
        private DevExpress.Utils.DPI.ScaleHelper scaleDPI;
        public ColoredSkinElementCache()
        {
        }
        public bool ColorizeNoneLabel { get; set; }
        public DevExpress.Utils.DPI.ScaleHelper ScaleDPI
        {
            get { return scaleDPI; }
            set
            {
                // Compared by reference: assigning the same object keeps the caches, while a
                // different object clears them even if its factors are equal.
                if (ReferenceEquals(scaleDPI, value))
                    return;
                scaleDPI = value;
                Reset();
            }
        }
        /// <summary>
        /// Keys use Color equality, which also compares names, so Color.Red and Color.FromArgb(255,
        /// 0, 0) each get their own palette.
        /// </summary>
        private System.Collections.Generic.Dictionary<System.Drawing.Color, DevExpress.Utils.Svg.SvgPalette> AppointmentImagePaletteColorCache { get; } = new System.Collections.Generic.Dictionary<System.Drawing.Color, DevExpress.Utils.Svg.SvgPalette>();
        /// <summary>
        /// Colour, then element name, to an element painted through PaintSkinElementCore; kept
        /// apart from the next table because headers and cells are loaded and painted another way,
        /// so one colour and name can map to two different elements.
        /// </summary>
        private ColorHashTable AppointmentSkinElementNameCache { get; set; } = new ColorHashTable();
        private ColorHashTable HeadersAndCellsSkinElementNameCache { get; set; } = new ColorHashTable();
        private BrushHashTable SkinElementBrushCache { get; set; } = new BrushHashTable();
        public DevExpress.Utils.Svg.SvgPalette GetAppointmentImagePalette(System.Drawing.Color color)
        {
            DevExpress.Utils.Svg.SvgPalette palette;
            if (!AppointmentImagePaletteColorCache.TryGetValue(color, out palette))
            {
                palette = DevExpress.PeldaTia.Internal.Drawing.AppointmentContentImageContainer.CreateAppointmentImageSvgPalette(color);
                AppointmentImagePaletteColorCache.Add(color, palette);
            }
            return palette;
        }
        public DevExpress.Skins.SkinElementInfo GetColoredSkinElementInfo(string skinElementName, System.Drawing.Color color, DevExpress.LookAndFeel.UserLookAndFeel lookAndFeel, System.Drawing.Rectangle bounds)
        {
            return new DevExpress.Skins.SkinElementInfo(GetAppointmentSkinElement(skinElementName, color, lookAndFeel), bounds);
        }
        public DevExpress.Skins.SkinElement GetAppointmentSkinElement(string skinElementName, System.Drawing.Color color, DevExpress.LookAndFeel.UserLookAndFeel lookAndFeel)
        {
            // The default back colour needs no colouring, so the element comes straight from the
            // skin and nothing is cached.
            if (IsDefaultBackColor(color))
                return SchedulerSkinManager.GetOrLoadSkinValue<DevExpress.Skins.SkinElement>(lookAndFeel, skinElementName, skin => skin[skinElementName]);
            SkinElementNameHashTable elements;
            // The inner table for a colour is made on its first request and then holds one element
            // per skin element name.
            if (!AppointmentSkinElementNameCache.TryGetValue(color, out elements))
            {
                elements = new SkinElementNameHashTable();
                AppointmentSkinElementNameCache.Add(color, elements);
            }
            DevExpress.Skins.SkinElement element;
            if (!elements.TryGetValue(skinElementName, out element))
            {
                element = SchedulerSkinManager.GetOrLoadSkinValue<DevExpress.Skins.SkinElement>(lookAndFeel, skinElementName, skin => skin[skinElementName]);
                // The forced DPI change lasts only while the copy is painted and stored, so the
                // stored copy is painted at the current scale.
                using (DevExpress.Skins.SafeForcedSkinElementDpiChange.Create(element, ScaleDPI?.ScaleFactorHorz ?? DevExpress.Utils.DPI.ScaleHelper.DefaultDpiScale.ScaleFactorHorz, false))
                {
                    element = PaintSkinElementCore(element, color);
                    elements.Add(skinElementName, element);
                }
            }
            return element;
        }
        public DevExpress.Skins.SkinElement GetSkinElement(string skinElementName, System.Drawing.Color color, DevExpress.LookAndFeel.UserLookAndFeel lookAndFeel)
        {
            // As in GetAppointmentSkinElement, except the element comes from SkinPainterHelper and
            // is painted with the plain colourer, never with reversed colorization.
            if (IsDefaultBackColor(color))
                return DevExpress.PeldaTia.Drawing.SkinPainterHelper.GetSkinElement(lookAndFeel, skinElementName);
            SkinElementNameHashTable elements;
            if (!HeadersAndCellsSkinElementNameCache.TryGetValue(color, out elements))
            {
                elements = new SkinElementNameHashTable();
                HeadersAndCellsSkinElementNameCache.Add(color, elements);
            }
            DevExpress.Skins.SkinElement element;
            if (!elements.TryGetValue(skinElementName, out element))
            {
                element = DevExpress.PeldaTia.Drawing.SkinPainterHelper.GetSkinElement(lookAndFeel, skinElementName);
                using (DevExpress.Skins.SafeForcedSkinElementDpiChange.Create(element, ScaleDPI?.ScaleFactorHorz ?? DevExpress.Utils.DPI.ScaleHelper.DefaultDpiScale.ScaleFactorHorz, false))
                {
                    element = DevExpress.Skins.SkinElementColorer.PaintElementWithColor(element, color);
                    elements.Add(skinElementName, element);
                }
            }
            return element;
        }
        public DevExpress.Skins.SkinElementInfo GetBrushedSkinElementInfo(string skinElementName, System.Drawing.Brush brush, System.Drawing.Color baseColor, DevExpress.LookAndFeel.UserLookAndFeel lookAndFeel, System.Drawing.Rectangle bounds)
        {
            SkinElementNameHashTable elements;
            // The base colour is not part of the key: the first call for a brush and name decides
            // the image, and later calls with another base colour get that same element, a blank
            // bitmap keeping the first call's size.
            if (!SkinElementBrushCache.TryGetValue(brush, out elements))
            {
                elements = new SkinElementNameHashTable();
                SkinElementBrushCache.Add(brush, elements);
            }
            DevExpress.Skins.SkinElement element;
            if (!elements.TryGetValue(skinElementName, out element))
            {
                element = SchedulerSkinManager.GetOrLoadSkinValue<DevExpress.Skins.SkinElement>(lookAndFeel, skinElementName, skin => skin[skinElementName]);
                // The brushed image goes on a copy (the element in its own colour), so the shared
                // skin element and the other brushes' entries keep their images.
                element = DevExpress.Skins.SkinElementColorer.PaintElementWithColor(element, element.Color.BackColor);
                System.Drawing.Image sourceImage = element.Info.GetActualImage();
                // A clone keeps the copy's source image untouched; with no image, a blank bitmap
                // the size of bounds is made, and empty bounds make the Bitmap constructor throw.
                System.Drawing.Image image = sourceImage == null ? new System.Drawing.Bitmap(bounds.Width, bounds.Height) : (System.Drawing.Image)sourceImage.Clone();
                using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(image))
                {
                    // The fill covers the whole image, not the bounds, so with a source image the
                    // brush is laid over it at the image's own size.
                    System.Drawing.Rectangle rect = new System.Drawing.Rectangle(System.Drawing.Point.Empty, image.Size);
                    // Only the blank bitmap gets the base colour underneath, so a translucent
                    // brush shows it; over a source image the brush blends with the image instead.
                    if (sourceImage == null)
                    {
                        using (System.Drawing.Brush baseBrush = new System.Drawing.SolidBrush(baseColor))
                            graphics.FillRectangle(baseBrush, rect);
                    }
                    graphics.FillRectangle(brush, rect);
                }
                element.Info.SetActualImage(image, true, true);
                elements.Add(skinElementName, element);
            }
            return new DevExpress.Skins.SkinElementInfo(element, bounds);
        }
        /// <summary>
        /// Empties the palette cache and both colour caches, so the next requests paint afresh at
        /// the new scale.
        /// </summary>
        public void Reset()
        {
            AppointmentImagePaletteColorCache.Clear();
            AppointmentSkinElementNameCache.Clear();
            HeadersAndCellsSkinElementNameCache.Clear();
        }
        protected internal bool IsDefaultBackColor(System.Drawing.Color color)
        {
            // Exact Color equality: SystemColors.Window is a known colour, so a colour built from
            // the same ARGB value is not treated as default and gets painted.
            return color == System.Drawing.SystemColors.Window;
        }
        protected DevExpress.Skins.SkinElement PaintSkinElementCore(DevExpress.Skins.SkinElement coloredElement, System.Drawing.Color color)
        {
            // A skin without the element leaves it missing, as the skin colourers do.
            if (coloredElement == null)
                return null;
            System.Drawing.Color baseColor = coloredElement.Properties.GetColor(DevExpress.Skins.SchedulerSkins.PropBaseColor);
            // Color.Empty asks for the element's own base colour from its properties.
            if (color == System.Drawing.Color.Empty)
                color = baseColor;
            // With UseReversedColorization set in the skin, the images are remapped by a colour
            // matrix built from the base colour and the requested one instead of being painted
            // with the colour; the default is false.
            bool useReversedColorization = coloredElement.Properties.GetBoolean("UseReversedColorization", false);
            if (useReversedColorization)
            {
                System.Drawing.Imaging.ColorMatrix matrix = DevExpress.Utils.Drawing.ImageColorizer.GetReplaceColorMatrix(baseColor, color);
                return DevExpress.Skins.SkinElementColorer.PaintElementWithColorMatrix(coloredElement, matrix);
            }
            return DevExpress.Skins.SkinElementColorer.PaintElementWithColor(coloredElement, color);
        }
        private class BrushHashTable : System.Collections.Generic.Dictionary<System.Drawing.Brush, SkinElementNameHashTable>
        {
        }
        private class ColorHashTable : System.Collections.Generic.Dictionary<System.Drawing.Color, SkinElementNameHashTable>
        {
        }
        private class SkinElementNameHashTable : System.Collections.Generic.Dictionary<string, DevExpress.Skins.SkinElement>
        {
        }
    }
}
