// Stand-in for DevExpress.Utils.Html (outside assembly): the HTML/CSS template engine is not rebuilt. Templates keep their text;
// a parsed template keeps its markup and styles, measures as empty and draws nothing.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils.Drawing;
namespace DevExpress.Utils.Html.Base {
	public enum RectScaleMode { Fixed, Stretch }
}
namespace DevExpress.Utils.Html.Dom {
	/// <summary>A parsed template: its markup and style sheet.</summary>
	public class DxHtmlDocumentRootNode {
		public DxHtmlDocumentRootNode(string markup, CssStyleSheet styles) { Markup = markup; Styles = styles; }
		public string Markup { get; private set; }
		public CssStyleSheet Styles { get; private set; }
	}
	public class CssStyleSheet {
		public CssStyleSheet(string text) { Text = text; }
		public string Text { get; private set; }
	}
	public class CssParser {
		public static readonly CssParser Default = new CssParser();
		/// <summary>
		/// This stub only keeps the CSS text, unparsed. The library's parser builds a style sheet
		/// of rules from it.
		/// </summary>
		public CssStyleSheet Parse(string styles) { return new CssStyleSheet(styles ?? string.Empty); }
	}
	public class DxHtmlParser {
		public static readonly DxHtmlParser Default = new DxHtmlParser();
		/// <summary>
		/// The markup is wrapped as text and not parsed. The library's parser builds an element
		/// tree from it that can be laid out and hit-tested.
		/// </summary>
		public DxHtmlDocumentRootNode Parse(string markup, CssStyleSheet styles) { return new DxHtmlDocumentRootNode(markup ?? string.Empty, styles); }
	}
}
namespace DevExpress.Utils.Html {
	/// <summary>An HTML template: markup and CSS text.</summary>
	public class HtmlTemplate : System.ComponentModel.INotifyPropertyChanged {
		string template = string.Empty, styles = string.Empty;
		public HtmlTemplate() { }
		public HtmlTemplate(string template, string styles) { this.template = template ?? string.Empty; this.styles = styles ?? string.Empty; }
		public string Template { get { return template; } set { template = value ?? string.Empty; OnPropertyChanged(nameof(Template)); } }
		public string Styles { get { return styles; } set { styles = value ?? string.Empty; OnPropertyChanged(nameof(Styles)); } }
		public bool IsEmpty { get { return string.IsNullOrWhiteSpace(template); } }
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		protected void OnPropertyChanged(string name) { PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(name)); }
		public override int GetHashCode() { return (template + "\u0001" + styles).GetHashCode(); }
		public override bool Equals(object obj) { HtmlTemplate other = obj as HtmlTemplate; return other != null && other.template == template && other.styles == styles; }
	}
	/// <summary>What a template's bound fields and images are read from.</summary>
	public interface IDxHtmlClient {
		string GetDisplayValue(string fieldName, DxHtmlElementBase element);
		object GetValue(string fieldName, DxHtmlElementBase element);
		object GetImage(string imageId, bool field, DxHtmlElementBase element);
		DxHtmlRootElement Element { get; }
	}
	public class DxHtmlElementBase {
	}
	/// <summary>A template instance to lay out and draw (no renderer here: it takes no room and draws nothing).</summary>
	public class DxHtmlRootElement : DxHtmlElementBase {
		public DxHtmlRootElement(Dom.DxHtmlDocumentRootNode node, object context) { Node = node; }
		public Dom.DxHtmlDocumentRootNode Node { get; private set; }
		public IDxHtmlClient Client { get; set; }
		public Padding ContentMargins { get; set; }
		public Rectangle Bounds { get; set; }
		/// <summary>The element's laid-out state: here the element itself holds its bounds.</summary>
		public DxHtmlRootElement ViewInfo { get { return this; } }
		/// <summary>
		/// This stub lays nothing out: it keeps only the location of bounds, with an empty size,
		/// and returns Size.Empty. The library measures the template's elements against the bounds,
		/// font and colour given.
		/// </summary>
		public Size Calc(GraphicsCache cache, Rectangle bounds, Font font, Color foreColor) {
			Bounds = new Rectangle(bounds.Location, Size.Empty);
			return Size.Empty;
		}
		public Size Calc(GraphicsCacheDxHtmlWrapper cache, Rectangle bounds, Font font, Color foreColor) { return Calc(cache.Cache, bounds, font, foreColor); }
		public void Draw(GraphicsCacheDxHtmlWrapper cache) { }
		public void Draw(GraphicsCache cache) { }
	}
	public class DxHtmlHitInfo {
		public DxHtmlHitInfo(DxHtmlRootElement root, Internal.DxHtmlElement element) { Root = root; Element = element; }
		public DxHtmlRootElement Root { get; private set; }
		public Internal.DxHtmlElement Element { get; private set; }
	}
	public class DxHtmlElementMouseEventArgs : EventArgs {
		public DxHtmlElementMouseEventArgs(DxHtmlHitInfo hitInfo, MouseEventArgs mouseArgs) { HitInfo = hitInfo; MouseArgs = mouseArgs; }
		public DxHtmlHitInfo HitInfo { get; private set; }
		public MouseEventArgs MouseArgs { get; private set; }
		public Internal.DxHtmlElement Element { get { return HitInfo == null ? null : HitInfo.Element; } }
	}
}
namespace DevExpress.Utils.Html.Internal {
	public class DxHtmlElement : DxHtmlElementBase {
	}
	public class DxHtmlElementEventArgs : EventArgs {
		public DxHtmlElementEventArgs(DxHtmlElement element) { Element = element; }
		public DxHtmlElement Element { get; private set; }
	}
	public static class DxHtmlBinderHelper {
		/// <summary>The form or top control that holds the control.</summary>
		public static object FindContainer(Control control) { return control == null ? null : (object)control.FindForm() ?? control.TopLevelControl; }
	}
	/// <summary>Routes a template's element events to its owner.</summary>
	public abstract class DxHtmlContext {
		protected abstract object SenderCore { get; }
		protected abstract object GetContainerCore();
		protected abstract void RaiseMouseOutCore(DxHtmlElementMouseEventArgs e);
		protected abstract void RaiseMouseDownCore(DxHtmlElementMouseEventArgs e);
		protected abstract void RaiseMouseOverCore(DxHtmlElementMouseEventArgs e);
		protected abstract void RaiseMouseMoveCore(DxHtmlElementMouseEventArgs e);
		protected abstract void RaiseMouseUpCore(DxHtmlElementMouseEventArgs e);
		protected abstract void RaiseMouseClickCore(DxHtmlElementMouseEventArgs e);
		protected abstract void RaiseMouseDoubleClickCore(DxHtmlElementMouseEventArgs e);
		protected abstract void RaiseBlurCore(DxHtmlElementEventArgs e);
		protected abstract void RaiseFocusCore(DxHtmlElementEventArgs e);
		protected abstract void RaiseLoadCore(DxHtmlElementEventArgs e);
		protected abstract void SetCursor(DxHtmlElementBase element);
		protected abstract DxHtmlElementMouseEventArgs CreateMouseEventArgs(DxHtmlHitInfo hitInfo, MouseEventArgs e);
	}
}
namespace DevExpress.Utils.Drawing {
	/// <summary>A graphics cache handed to a template with its context.</summary>
	public class GraphicsCacheDxHtmlWrapper : IDisposable {
		public GraphicsCacheDxHtmlWrapper(GraphicsCache cache, object context) { Cache = cache; Context = context; }
		public GraphicsCache Cache { get; private set; }
		public object Context { get; private set; }
		public void Dispose() { }
	}
}
