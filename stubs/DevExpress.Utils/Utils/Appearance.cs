// Stand-in for DevExpress.Utils (outside assembly): appearance settings (colours, font, text
// options) and their named collections, painting through System.Drawing.
using System;
using System.Collections.Generic;
using System.Drawing;
using DevExpress.Utils.Drawing;
namespace DevExpress.Utils {
	/// <summary>
	/// Keeps the colours, font and text options used to paint one element. The back, fore and
	/// border colour setters mark a colour as set in Options when it is not empty, and the Font
	/// setter marks a font as set when it is not null. The Get... methods take an unset value from
	/// the chain of parent appearances. The font falls back to DefaultFont, with FontSizeDelta and
	/// FontStyleDelta applied, and TextOptions become a GDI+ StringFormat. Combine fills unset
	/// values from other appearances, and AssignDefault fills them from an AppearanceDefault. A
	/// named collection builds its appearances in its constructor through CreateAppearances and
	/// raises its own Changed whenever one of them changes.
	/// </summary>
	public enum HorzAlignment { Default, Near, Center, Far }
	public enum VertAlignment { Default, Top, Center, Bottom }
	public enum WordWrap { Default, Wrap, NoWrap }
	public enum Trimming { Default, None, Character, Word, EllipsisCharacter, EllipsisWord, EllipsisPath }
	/// <summary>How text is laid out in its box.</summary>
	public class TextOptions {
		public static readonly TextOptions DefaultOptionsCenteredWithEllipsis = new TextOptions { HAlignment = HorzAlignment.Center, VAlignment = VertAlignment.Center, Trimming = Trimming.EllipsisCharacter, WordWrap = WordWrap.NoWrap };
		public HorzAlignment HAlignment { get; set; }
		public VertAlignment VAlignment { get; set; }
		public WordWrap WordWrap { get; set; }
		public Trimming Trimming { get; set; }
		public bool RightToLeft { get; set; }
		public void Assign(TextOptions source) {
			HAlignment = source.HAlignment;
			VAlignment = source.VAlignment;
			WordWrap = source.WordWrap;
			Trimming = source.Trimming;
			RightToLeft = source.RightToLeft;
		}
		public StringFormat GetStringFormat() {
			StringFormat format = new StringFormat();
			format.Alignment = HAlignment == HorzAlignment.Center ? StringAlignment.Center : HAlignment == HorzAlignment.Far ? StringAlignment.Far : StringAlignment.Near;
			format.LineAlignment = VAlignment == VertAlignment.Center ? StringAlignment.Center : VAlignment == VertAlignment.Bottom ? StringAlignment.Far : StringAlignment.Near;
			if (WordWrap == WordWrap.NoWrap)
				format.FormatFlags |= StringFormatFlags.NoWrap;
			if (RightToLeft)
				format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
			format.Trimming = Trimming == Trimming.EllipsisCharacter ? StringTrimming.EllipsisCharacter : Trimming == Trimming.EllipsisWord ? StringTrimming.EllipsisWord
				: Trimming == Trimming.Word ? StringTrimming.Word : Trimming == Trimming.EllipsisPath ? StringTrimming.EllipsisPath : StringTrimming.Character;
			return format;
		}
	}
	/// <summary>Which settings of an appearance were set (and so win over the parent's).</summary>
	public class AppearanceOptions {
		public bool UseBackColor { get; set; }
		public bool UseForeColor { get; set; }
		public bool UseBorderColor { get; set; }
		public bool UseFont { get; set; }
		public bool UseTextOptions { get; set; }
	}
	/// <summary>Default colours (and font) an appearance falls back on.</summary>
	public class AppearanceDefault {
		public AppearanceDefault() { }
		public AppearanceDefault(Color foreColor, Color backColor) : this(foreColor, backColor, Color.Empty) { }
		public AppearanceDefault(Color foreColor, Color backColor, Color borderColor) {
			ForeColor = foreColor;
			BackColor = backColor;
			BorderColor = borderColor;
		}
		public AppearanceDefault(Color foreColor, Color backColor, Color borderColor, Color backColor2) : this(foreColor, backColor, borderColor) {
			BackColor2 = backColor2;
		}
		public AppearanceDefault(Color foreColor, Color backColor, Color borderColor, Color backColor2, System.Drawing.Drawing2D.LinearGradientMode gradientMode) : this(foreColor, backColor, borderColor, backColor2) {
			GradientMode = gradientMode;
		}
		public AppearanceDefault(Color foreColor, Color backColor, HorzAlignment hAlignment) : this(foreColor, backColor) {
			HAlignment = hAlignment;
		}
		public AppearanceDefault(Color foreColor, Color backColor, Color borderColor, Font font) : this(foreColor, backColor, borderColor) {
			Font = font;
		}
		public AppearanceDefault(Color foreColor, Color backColor, Color borderColor, Color backColor2, HorzAlignment hAlignment, VertAlignment vAlignment) : this(foreColor, backColor, borderColor, backColor2) {
			HAlignment = hAlignment;
			VAlignment = vAlignment;
		}
		public AppearanceDefault(Color foreColor, Color backColor, Color borderColor, Color backColor2, System.Drawing.Drawing2D.LinearGradientMode gradientMode, HorzAlignment hAlignment, VertAlignment vAlignment) : this(foreColor, backColor, borderColor, backColor2, hAlignment, vAlignment) {
			GradientMode = gradientMode;
		}
		public Color ForeColor { get; set; }
		public Color BackColor { get; set; }
		public Color BackColor2 { get; set; }
		public System.Drawing.Drawing2D.LinearGradientMode GradientMode { get; set; }
		public VertAlignment VAlignment { get; set; }
		public Color BorderColor { get; set; }
		public Font Font { get; set; }
		/// <summary>Points added to the font size.</summary>
		public int FontSizeDelta { get; set; }
		public HorzAlignment HAlignment { get; set; }
	}
	/// <summary>The default of the appearance with the given name.</summary>
	public class AppearanceDefaultInfo {
		public AppearanceDefaultInfo(string name, AppearanceDefault defaultAppearance) {
			Name = name;
			DefaultAppearance = defaultAppearance;
		}
		public string Name { get; private set; }
		public AppearanceDefault DefaultAppearance { get; private set; }
	}
	/// <summary>
	/// Colours, font and text options for painting one element. Unset values come from the parent
	/// appearance; the Get... methods resolve them.
	/// </summary>
	public class AppearanceObject : IDisposable, ICloneable {
		static Font defaultFont;
		Color backColor, backColor2, foreColor, borderColor;
		Font font;
		readonly TextOptions textOptions = new TextOptions();
		readonly AppearanceOptions options = new AppearanceOptions();
		public AppearanceObject() { }
		public AppearanceObject(AppearanceObject parent) {
			ParentAppearance = parent;
		}
		public AppearanceObject(AppearanceObject parent, string name) : this(parent) {
			Name = name;
		}
		public static Font DefaultFont {
			get { return defaultFont ?? (defaultFont = SystemFonts.DefaultFont); }
			set { defaultFont = value; }
		}
		public event EventHandler Changed;
		public string Name { get; set; }
		public AppearanceObject ParentAppearance { get; set; }
		public AppearanceOptions Options { get { return options; } }
		public TextOptions TextOptions { get { return textOptions; } }
		public Color BackColor { get { return backColor; } set { backColor = value; options.UseBackColor = !value.IsEmpty; OnChanged(); } }
		public Color BackColor2 { get { return backColor2; } set { backColor2 = value; OnChanged(); } }
		public Color ForeColor { get { return foreColor; } set { foreColor = value; options.UseForeColor = !value.IsEmpty; OnChanged(); } }
		public Color BorderColor { get { return borderColor; } set { borderColor = value; options.UseBorderColor = !value.IsEmpty; OnChanged(); } }
		public Font Font { get { return font ?? GetFont(); } set { font = value; options.UseFont = value != null; OnChanged(); } }
		public int FontSizeDelta { get; set; }
		public FontStyle FontStyleDelta { get; set; }
		public Color GetBackColor() { return options.UseBackColor || ParentAppearance == null ? backColor : ParentAppearance.GetBackColor(); }
		/// <summary>The back colour as the skin of the provider shows it: no skin colours here, so the appearance's own.</summary>
		public Color GetBackColor(DevExpress.Skins.ISkinProvider provider) { return GetBackColor(); }
		public Color GetBackColor2() { return backColor2; }
		public Color GetForeColor() { return options.UseForeColor || ParentAppearance == null ? foreColor : ParentAppearance.GetForeColor(); }
		public Color GetBorderColor() { return options.UseBorderColor || ParentAppearance == null ? borderColor : ParentAppearance.GetBorderColor(); }
		public Font GetFont() {
			Font baseFont = font ?? (ParentAppearance != null ? ParentAppearance.GetFont() : DefaultFont);
			if (FontSizeDelta == 0 && FontStyleDelta == FontStyle.Regular)
				return baseFont;
			return new Font(baseFont.FontFamily, Math.Max(1, baseFont.Size + FontSizeDelta), baseFont.Style | FontStyleDelta);
		}
		public Brush GetBackBrush(GraphicsCache cache) { return cache.GetSolidBrush(GetBackColor()); }
		public Brush GetForeBrush(GraphicsCache cache) { return cache.GetSolidBrush(GetForeColor()); }
		public Pen GetForePen(GraphicsCache cache) { return cache.GetPen(GetForeColor()); }
		public Brush GetBorderBrush(GraphicsCache cache) { return cache.GetSolidBrush(GetBorderColor()); }
		public StringFormat GetStringFormat() { return TextOptions.GetStringFormat(); }
		public StringFormat GetStringFormatInfo() { return GetStringFormat(); }
		/// <summary>The string format of the given options (used where this appearance sets none of its own).</summary>
		public StringFormat GetStringFormat(TextOptions defaultOptions) { return options.UseTextOptions || defaultOptions == null ? GetStringFormat() : defaultOptions.GetStringFormat(); }
		public void DrawBackground(GraphicsCache cache, Rectangle bounds) { FillRectangle(cache, bounds); }
		/// <summary>Draws the text turned by angle degrees (90 or 270) about the centre of bounds.</summary>
		public void DrawVString(GraphicsCache cache, string text, Font font, Brush brush, Rectangle bounds, StringFormat format, int angle) {
			cache.DrawVString(text, font, brush, bounds, format, angle);
		}
		public void FillRectangle(GraphicsCache cache, Rectangle bounds) {
			Color color = GetBackColor();
			if (!color.IsEmpty)
				cache.FillRectangle(color, bounds);
		}
		public void DrawString(GraphicsCache cache, string text, Rectangle bounds) {
			DrawString(cache, text, bounds, GetStringFormat());
		}
		public void DrawString(GraphicsCache cache, string text, Rectangle bounds, StringFormat format) {
			cache.DrawString(text, GetFont(), GetForeBrush(cache), bounds, format);
		}
		public void DrawString(GraphicsCache cache, string text, Rectangle bounds, Brush brush) {
			cache.DrawString(text, GetFont(), brush, bounds, GetStringFormat());
		}
		public SizeF CalcTextSize(Graphics graphics, string text, int width) {
			return graphics.MeasureString(text ?? String.Empty, GetFont(), width <= 0 ? int.MaxValue : width, GetStringFormat());
		}
		public SizeF CalcTextSize(GraphicsCache cache, string text, int width) {
			return CalcTextSize(cache.Graphics, text, width);
		}
		public Size CalcTextSizeInt(GraphicsCache cache, string text, int width) {
			return Size.Ceiling(CalcTextSize(cache, text, width));
		}
		public virtual void Assign(AppearanceObject source) {
			if (source == null)
				return;
			backColor = source.backColor;
			backColor2 = source.backColor2;
			foreColor = source.foreColor;
			borderColor = source.borderColor;
			font = source.font;
			FontSizeDelta = source.FontSizeDelta;
			FontStyleDelta = source.FontStyleDelta;
			textOptions.Assign(source.textOptions);
			options.UseBackColor = source.options.UseBackColor;
			options.UseForeColor = source.options.UseForeColor;
			options.UseBorderColor = source.options.UseBorderColor;
			options.UseFont = source.options.UseFont;
			options.UseTextOptions = source.options.UseTextOptions;
			OnChanged();
		}
		/// <summary>Takes the default's values for what is not set here.</summary>
		public void AssignDefault(AppearanceDefault appearanceDefault) {
			if (appearanceDefault == null)
				return;
			if (!options.UseForeColor) foreColor = appearanceDefault.ForeColor;
			if (!options.UseBackColor) backColor = appearanceDefault.BackColor;
			if (!options.UseBorderColor) borderColor = appearanceDefault.BorderColor;
			if (backColor2.IsEmpty) backColor2 = appearanceDefault.BackColor2;
			if (!options.UseFont && appearanceDefault.Font != null) font = appearanceDefault.Font;
			if (appearanceDefault.HAlignment != HorzAlignment.Default && textOptions.HAlignment == HorzAlignment.Default) textOptions.HAlignment = appearanceDefault.HAlignment;
		}
		/// <summary>An appearance made of the first set value of each setting among appearances, then the default.</summary>
		public static AppearanceObject Combine(AppearanceObject[] appearances, AppearanceDefault appearanceDefault) {
			AppearanceObject result = new AppearanceObject();
			for (int i = appearances.Length - 1; i >= 0; i--)
				if (appearances[i] != null)
					result.TakeSetValues(appearances[i]);
			result.AssignDefault(appearanceDefault);
			return result;
		}
		/// <summary>Takes from source each setting that this appearance does not set itself.</summary>
		public void Combine(AppearanceObject source) {
			if (source == null)
				return;
			if (!options.UseBackColor && source.GetBackColor() != Color.Empty) BackColor = source.GetBackColor();
			if (backColor2.IsEmpty) backColor2 = source.backColor2;
			if (!options.UseForeColor && source.GetForeColor() != Color.Empty) ForeColor = source.GetForeColor();
			if (!options.UseBorderColor && source.GetBorderColor() != Color.Empty) BorderColor = source.GetBorderColor();
			if (!options.UseFont && source.options.UseFont) Font = source.font;
			if (!options.UseTextOptions && source.options.UseTextOptions) { textOptions.Assign(source.textOptions); options.UseTextOptions = true; }
		}
		void TakeSetValues(AppearanceObject source) {
			if (source.options.UseBackColor) BackColor = source.backColor;
			if (source.options.UseForeColor) ForeColor = source.foreColor;
			if (source.options.UseBorderColor) BorderColor = source.borderColor;
			if (source.options.UseFont) Font = source.font;
			if (source.options.UseTextOptions) { textOptions.Assign(source.textOptions); options.UseTextOptions = true; }
		}
		public virtual bool ShouldSerialize() {
			return options.UseBackColor || options.UseForeColor || options.UseBorderColor || options.UseFont || options.UseTextOptions;
		}
		public virtual void Reset() {
			backColor = backColor2 = foreColor = borderColor = Color.Empty;
			font = null;
			FontSizeDelta = 0;
			FontStyleDelta = FontStyle.Regular;
			textOptions.Assign(new TextOptions());
			options.UseBackColor = options.UseForeColor = options.UseBorderColor = options.UseFont = options.UseTextOptions = false;
			OnChanged();
		}
		public virtual object Clone() {
			AppearanceObject result = new AppearanceObject(ParentAppearance, Name);
			result.Assign(this);
			return result;
		}
		protected virtual void OnChanged() {
			if (Changed != null)
				Changed(this, EventArgs.Empty);
		}
		public virtual void Dispose() {
			Changed = null;
		}
	}
	/// <summary>An appearance whose settings are given once and not raised as changes.</summary>
	public class FrozenAppearance : AppearanceObject {
		protected override void OnChanged() { }
	}
	/// <summary>A set of named appearances, made by CreateAppearances.</summary>
	public abstract class BaseAppearanceCollection : IDisposable {
		readonly Dictionary<string, AppearanceObject> names = new Dictionary<string, AppearanceObject>();
		protected BaseAppearanceCollection() {
			CreateAppearances();
		}
		public event EventHandler Changed;
		protected Dictionary<string, AppearanceObject> Names { get { return names; } }
		public AppearanceObject GetAppearance(string name) {
			AppearanceObject result;
			return names.TryGetValue(name, out result) ? result : null;
		}
		protected virtual void CreateAppearances() { }
		protected virtual AppearanceObject CreateAppearanceInstance(AppearanceObject parent, string name) {
			return new AppearanceObject(parent, name);
		}
		protected AppearanceObject CreateAppearance(string name) {
			return CreateAppearance(name, null);
		}
		protected AppearanceObject CreateAppearance(string name, AppearanceObject parent) {
			AppearanceObject appearance = CreateAppearanceInstance(parent, name);
			appearance.Changed += (s, e) => OnChanged();
			names[name] = appearance;
			return appearance;
		}
		protected virtual void OnChanged() {
			if (Changed != null)
				Changed(this, EventArgs.Empty);
		}
		public virtual void Assign(BaseAppearanceCollection source) {
			foreach (KeyValuePair<string, AppearanceObject> pair in source.names) {
				AppearanceObject target = GetAppearance(pair.Key);
				if (target != null)
					target.Assign(pair.Value);
			}
		}
		public virtual bool ShouldSerialize() {
			foreach (AppearanceObject appearance in names.Values)
				if (appearance != null && appearance.ShouldSerialize())
					return true;
			return false;
		}
		public virtual void Reset() {
			foreach (AppearanceObject appearance in names.Values)
				if (appearance != null)
					appearance.Reset();
		}
		public virtual void Dispose() {
			foreach (AppearanceObject appearance in names.Values)
				if (appearance != null)
					appearance.Dispose();
			names.Clear();
		}
	}
}
