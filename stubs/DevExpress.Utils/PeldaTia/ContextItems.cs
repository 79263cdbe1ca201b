// Stand-in for DevExpress.Utils (outside assembly): context items, the small buttons a control
// shows over one of its elements (the scheduler over an appointment). The items are laid out as a
// row of squares at the top right of the owner's display bounds and drawn with System.Drawing
// (glyph, else caption); no hover animation or tool tips here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
namespace DevExpress.Utils {
	public enum ItemHorizontalAlignment { Default, Left, Center, Right, Stretch }
	public enum ItemVerticalAlignment { Default, Top, Center, Bottom, Stretch }
	public enum ItemLocation { Default, Left, Top, Right, Bottom }
	/// <summary>One item shown over an element.</summary>
	public class ContextItem {
		public string Name { get; set; }
		public string Caption { get; set; }
		public Image Glyph { get; set; }
		public bool Visible { get; set; } = true;
		public object Tag { get; set; }
		public bool ShowToolTips { get; set; } = true;
		public string ToolTip { get; set; }
	}
	/// <summary>A context item clicked as a button.</summary>
	public class ContextButton : ContextItem {
	}
	/// <summary>A context item that is checked and unchecked by clicks.</summary>
	public class CheckContextButton : ContextItem {
		public bool Checked { get; set; }
	}
	public interface IContextItemCollectionOwner {
	}
	/// <summary>The items a control shows over its elements.</summary>
	public class ContextItemCollection : IEnumerable<ContextItem> {
		readonly List<ContextItem> items = new List<ContextItem>();
		public ContextItemCollection() : this(null) { }
		public ContextItemCollection(IContextItemCollectionOwner owner) {
			Owner = owner;
		}
		public IContextItemCollectionOwner Owner { get; private set; }
		public int Count { get { return items.Count; } }
		public ContextItem this[int index] { get { return items[index]; } }
		public int Add(ContextItem item) {
			items.Add(item);
			return items.Count - 1;
		}
		public void Remove(ContextItem item) {
			items.Remove(item);
		}
		public IEnumerator<ContextItem> GetEnumerator() { return items.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return items.GetEnumerator(); }
	}
	public interface IContextItemCollectionOptionsOwner {
		void OnOptionsChanged(string propertyName, object oldValue, object newValue);
	}
	/// <summary>How the items are shown; a change is reported to the owner.</summary>
	public class ContextItemCollectionOptions {
		public ContextItemCollectionOptions() { }
		public ContextItemCollectionOptions(IContextItemCollectionOptionsOwner owner) {
			Owner = owner;
		}
		public IContextItemCollectionOptionsOwner Owner { get; private set; }
		protected virtual ContextItemCollectionOptions CreateOptions() {
			return new ContextItemCollectionOptions();
		}
		public virtual void Assign(ContextItemCollectionOptions options) {
		}
		/// <summary>A copy of these options, of their own type.</summary>
		public ContextItemCollectionOptions Clone() {
			ContextItemCollectionOptions result = CreateOptions();
			result.Assign(this);
			return result;
		}
		protected void OnOptionsChanged(string propertyName, object oldValue, object newValue) {
			if (Owner != null)
				Owner.OnOptionsChanged(propertyName, oldValue, newValue);
		}
	}
	public class ContextItemClickEventArgs : EventArgs {
		public ContextItemClickEventArgs(ContextItem item, object dataItem) {
			Item = item;
			DataItem = dataItem;
		}
		public ContextItem Item { get; private set; }
		public object DataItem { get; set; }
	}
	public class ContextButtonToolTipEventArgs : EventArgs {
		public ContextButtonToolTipEventArgs(ContextItem item, object value) {
			Item = item;
			Value = value;
		}
		public ContextItem Item { get; private set; }
		public object Value { get; private set; }
		public string Text { get; set; }
	}
	/// <summary>An element that shows context items: where, which, and who hears of their clicks.</summary>
	public interface ISupportContextItems {
		bool CloneItems { get; }
		Control Control { get; }
		bool DesignMode { get; }
		UserLookAndFeel LookAndFeel { get; }
		ContextItemCollection ContextItems { get; }
		ContextItemCollectionOptions Options { get; }
		Rectangle ActivationBounds { get; }
		Rectangle DisplayBounds { get; }
		Rectangle DrawBounds { get; }
		bool ShowOutsideDisplayBounds { get; }
		ItemHorizontalAlignment GetCaptionHorizontalAlignment(ContextButton btn);
		ItemVerticalAlignment GetCaptionVerticalAlignment(ContextButton btn);
		ItemHorizontalAlignment GetGlyphHorizontalAlignment(ContextButton btn);
		ItemLocation GetGlyphLocation(ContextButton btn);
		int GetGlyphToCaptionIndent(ContextButton btn);
		ItemVerticalAlignment GetGlyphVerticalAlignment(ContextButton btn);
		void Redraw(Rectangle rect);
		void Redraw();
		void Update();
		void RaiseContextItemClick(ContextItemClickEventArgs e);
		void RaiseCustomContextButtonToolTip(ContextButtonToolTipEventArgs e);
		void RaiseCustomizeContextItem(ContextItem item);
	}
}
namespace DevExpress.Utils.Drawing {
	/// <summary>Where the visible items of an element are: a row of squares at the top right of its display bounds.</summary>
	public class ContextItemCollectionViewInfo {
		public const int ItemSize = 16;
		public const int ItemIndent = 2;
		readonly List<KeyValuePair<ContextItem, Rectangle>> items = new List<KeyValuePair<ContextItem, Rectangle>>();
		bool isReady;
		public ContextItemCollectionViewInfo(ContextItemCollection contextItems, ContextItemCollectionOptions options, ISupportContextItems owner) {
			ContextItems = contextItems;
			Options = options;
			Owner = owner;
		}
		public ContextItemCollection ContextItems { get; private set; }
		public ContextItemCollectionOptions Options { get; private set; }
		public ISupportContextItems Owner { get; private set; }
		/// <summary>Whom the sizes are scaled for (the control); the sizes are not scaled here.</summary>
		public object ScaleDpiProvider { get; set; }
		/// <summary>The visible items with their bounds, laid out when first asked for after a change.</summary>
		public IList<KeyValuePair<ContextItem, Rectangle>> Items {
			get {
				if (!isReady)
					Calculate();
				return items;
			}
		}
		public void InvalidateViewInfo() {
			isReady = false;
		}
		public void MakeOffset(int dx, int dy) {
			if (!isReady)
				return;
			for (int i = 0; i < items.Count; i++) {
				Rectangle bounds = items[i].Value;
				bounds.Offset(dx, dy);
				items[i] = new KeyValuePair<ContextItem, Rectangle>(items[i].Key, bounds);
			}
		}
		void Calculate() {
			items.Clear();
			isReady = true;
			if (ContextItems == null || Owner == null)
				return;
			Rectangle display = Owner.DisplayBounds;
			int right = display.Right - ItemIndent;
			foreach (ContextItem item in ContextItems) {
				if (!item.Visible)
					continue;
				Rectangle bounds = new Rectangle(right - ItemSize, display.Top + ItemIndent, ItemSize, ItemSize);
				if (bounds.Left < display.Left && !Owner.ShowOutsideDisplayBounds)
					break;
				items.Add(new KeyValuePair<ContextItem, Rectangle>(item, bounds));
				right = bounds.Left - ItemIndent;
			}
		}
	}
}
namespace DevExpress.Utils {
	using DevExpress.Utils.Drawing;
	/// <summary>Hands a click on an item's bounds on to the owner as its item's click.</summary>
	public class ContextItemCollectionHandler {
		public ContextItemCollectionHandler(ContextItemCollectionViewInfo viewInfo) {
			ViewInfo = viewInfo;
		}
		public ContextItemCollectionViewInfo ViewInfo { get; private set; }
		/// <summary>The mouse came over or left the element: its items are redrawn.</summary>
		public void OnMouseEnter(EventArgs e) {
			ViewInfo.Owner.Redraw();
		}
		public void OnMouseLeave(EventArgs e) {
			ViewInfo.Owner.Redraw();
		}
		/// <summary>Items are not hot-tracked here.</summary>
		public void OnMouseMove(System.Windows.Forms.MouseEventArgs e) {
		}
		/// <summary>Whether the press is on an item (and so is the handler's).</summary>
		public bool OnMouseDown(System.Windows.Forms.MouseEventArgs e) {
			foreach (KeyValuePair<ContextItem, Rectangle> item in ViewInfo.Items)
				if (item.Value.Contains(e.Location))
					return true;
			return false;
		}
		public bool OnMouseUp(System.Windows.Forms.MouseEventArgs e) {
			return OnMouseUp(e.Location);
		}
		public bool OnMouseUp(Point point) {
			foreach (KeyValuePair<ContextItem, Rectangle> item in ViewInfo.Items) {
				if (!item.Value.Contains(point))
					continue;
				ViewInfo.Owner.RaiseContextItemClick(new ContextItemClickEventArgs(item.Key, null));
				return true;
			}
			return false;
		}
	}
}
namespace DevExpress.Utils.ContextItems {
	using DevExpress.Utils.Drawing;
	/// <summary>The items of an element to draw, inside the given bounds.</summary>
	public class ContextItemCollectionInfoArgs : ObjectInfoArgs {
		public ContextItemCollectionInfoArgs(ContextItemCollectionViewInfo viewInfo, GraphicsCache cache, Rectangle bounds) : base(cache, bounds, ObjectState.Normal) {
			ViewInfo = viewInfo;
		}
		public ContextItemCollectionViewInfo ViewInfo { get; private set; }
	}
	/// <summary>Draws each visible item: its glyph, else its caption, on a light square.</summary>
	public class ContextItemCollectionPainter : ObjectPainter {
		public void Draw(ContextItemCollectionInfoArgs e) {
			DrawObject(e);
		}
		public override void DrawObject(ObjectInfoArgs e) {
			ContextItemCollectionInfoArgs args = (ContextItemCollectionInfoArgs)e;
			Graphics graphics = args.Graphics;
			if (graphics == null || args.ViewInfo == null)
				return;
			foreach (KeyValuePair<ContextItem, Rectangle> item in args.ViewInfo.Items) {
				Rectangle bounds = item.Value;
				if (!args.Bounds.IntersectsWith(bounds))
					continue;
				graphics.FillRectangle(Brushes.WhiteSmoke, bounds);
				graphics.DrawRectangle(Pens.Gray, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
				if (item.Key.Glyph != null)
					graphics.DrawImage(item.Key.Glyph, bounds);
				else if (!string.IsNullOrEmpty(item.Key.Caption))
					TextRenderer.DrawText(graphics, item.Key.Caption, SystemFonts.DefaultFont, bounds, Color.Black, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
			}
		}
	}
}
