// Stand-in for the DevExpress.DalratraEditors button panel (outside assembly): a row of buttons owned by a header, laid out from the far edge of the bounds it is given, hit-tested by point and painted through System.Drawing (a skin element or a plain button face, then the state's glyph and the caption).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.DalratraEditors.ButtonsPanelControl;

namespace DevExpress.DalratraEditors.ButtonsPanelControl {
	/// <summary>Appearances a panel owner may give its buttons.</summary>
	public class ButtonsPanelControlAppearance {
		public AppearanceObject Button { get; } = new AppearanceObject();
	}
}
namespace DevExpress.DalratraEditors.ButtonPanel {
	/// <summary>Marks a button the panel adds by itself rather than one the user added.</summary>
	public interface IDefaultButton {
	}
	/// <summary>What a button shows besides its caption: its glyphs (one image per state).</summary>
	public class ButtonProperties {
		public object Glyphs { get; set; }
		public string Caption { get; set; }
	}
	public interface IBaseButton {
		ButtonProperties Properties { get; }
		AppearanceObject Appearance { get; }
		bool Visible { get; set; }
		bool Enabled { get; set; }
		bool UseCaption { get; }
	}
	public class BaseButton : IBaseButton {
		public ButtonProperties Properties { get; } = new ButtonProperties();
		public AppearanceObject Appearance { get; } = new AppearanceObject();
		public bool Visible { get; set; } = true;
		public bool Enabled { get; set; } = true;
		public virtual bool UseCaption { get { return !string.IsNullOrEmpty(Properties.Caption); } }
		public string Caption { get { return Properties.Caption; } set { Properties.Caption = value; } }
	}
	/// <summary>The buttons of a panel; changes ask the panel to lay out again.</summary>
	public class BaseButtonCollection : Collection<IBaseButton> {
		public BaseButtonCollection(IButtonsPanel panel) {
			Panel = panel;
		}
		public IButtonsPanel Panel { get; }
		public void AddButtonInternal(IBaseButton button) {
			Add(button);
		}
		public IBaseButton FindFirst(Predicate<IBaseButton> match) {
			foreach(IBaseButton button in this)
				if(match(button))
					return button;
			return null;
		}
		public event System.ComponentModel.CollectionChangeEventHandler CollectionChanged;
		protected override void InsertItem(int index, IBaseButton item) {
			base.InsertItem(index, item);
			Panel?.ViewInfo?.SetDirty();
			CollectionChanged?.Invoke(this, new System.ComponentModel.CollectionChangeEventArgs(System.ComponentModel.CollectionChangeAction.Add, item));
		}
		protected override void RemoveItem(int index) {
			IBaseButton item = this[index];
			base.RemoveItem(index);
			Panel?.ViewInfo?.SetDirty();
			CollectionChanged?.Invoke(this, new System.ComponentModel.CollectionChangeEventArgs(System.ComponentModel.CollectionChangeAction.Remove, item));
		}
	}
	/// <summary>Who hosts a panel: gives it a painter, images and appearances, and repaints it.</summary>
	public interface IButtonsPanelOwner {
		object ButtonBackgroundImages { get; }
		ButtonsPanelControlAppearance AppearanceButton { get; }
		bool Enabled { get; }
		bool AllowHtmlDraw { get; }
		bool AllowGlyphSkinning { get; }
		object Images { get; }
		bool IsSelected { get; }
		ObjectPainter GetPainter();
		void Invalidate();
	}
	public interface IButtonsPanelViewInfo {
		Rectangle Bounds { get; }
		IList<BaseButtonInfo> Buttons { get; }
		BaseButtonInfo CalcHitInfo(Point pt);
		Size CalcMinSize(GraphicsCache cache);
		void Calc(GraphicsCache cache, Rectangle bounds);
		void SetDirty();
	}
	public interface IButtonsPanel {
		IButtonsPanelOwner Owner { get; }
		IButtonsPanelViewInfo ViewInfo { get; }
		BaseButtonCollection Buttons { get; }
		Rectangle Bounds { get; }
		bool RightToLeft { get; }
		/// <summary>The gap between neighbouring buttons.</summary>
		int ButtonInterval { get; set; }
		void BeginUpdate();
		void EndUpdate();
	}
	/// <summary>One button's place in the panel: its bounds and those of its glyph and caption.</summary>
	public class BaseButtonInfo : ObjectInfoArgs {
		public BaseButtonInfo(IBaseButton button, bool verticalRotated) : base(null) {
			Button = button;
			VerticalRotated = verticalRotated;
		}
		public IBaseButton Button { get; }
		public bool VerticalRotated { get; }
		public Rectangle ImageBounds { get; protected set; }
		public Rectangle TextBounds { get; protected set; }
		/// <summary>Places the glyph at offset and the caption interval pixels after it.</summary>
		protected virtual void CalcImageAndTextBounds(Point offset, Size textSize, Size imageSize, int interval, Rectangle content) {
			ImageBounds = new Rectangle(offset, imageSize);
			int textX = imageSize.IsEmpty ? offset.X : offset.X + imageSize.Width + interval;
			TextBounds = new Rectangle(new Point(textX, content.Y + (content.Height - textSize.Height) / 2), textSize);
		}
		internal void CalcContent(Size textSize, Size imageSize, int interval) {
			CalcImageAndTextBounds(new Point(Bounds.X, Bounds.Y + (Bounds.Height - imageSize.Height) / 2), textSize, imageSize, interval, Bounds);
		}
	}
	/// <summary>Lays the visible buttons out side by side from the far edge (the near edge when right to left).</summary>
	public class BaseButtonsPanelViewInfo : ObjectInfoArgs, IButtonsPanelViewInfo {
		const int ButtonPadding = 2;
		const int ImageTextInterval = 3;
		readonly List<BaseButtonInfo> buttons = new List<BaseButtonInfo>();
		public BaseButtonsPanelViewInfo(IButtonsPanel panel) : base(null) {
			Panel = panel;
		}
		public IButtonsPanel Panel { get; }
		public bool IsReady { get; private set; }
		public IList<BaseButtonInfo> Buttons { get { return buttons; } }
		protected virtual BaseButtonInfo CreateButtonInfo(IBaseButton button) {
			return new BaseButtonInfo(button, false);
		}
		public void SetDirty() {
			IsReady = false;
		}
		Size GetImageSize(IBaseButton button) {
			ImageCollection glyphs = button.Properties.Glyphs as ImageCollection;
			return glyphs != null && glyphs.Count > 0 ? glyphs.ImageSize : new Size(16, 16);
		}
		Size GetTextSize(IBaseButton button) {
			if(!button.UseCaption)
				return Size.Empty;
			return TextRenderer.MeasureText(button.Properties.Caption, button.Appearance.Font ?? Control.DefaultFont);
		}
		Size CalcButtonSize(IBaseButton button) {
			Size image = GetImageSize(button);
			Size text = GetTextSize(button);
			int width = image.Width + (text.IsEmpty ? 0 : ImageTextInterval + text.Width) + 2 * ButtonPadding;
			return new Size(width, Math.Max(image.Height, text.Height) + 2 * ButtonPadding);
		}
		public Size CalcMinSize(GraphicsCache cache) {
			int width = 0, height = 0;
			foreach(IBaseButton button in Panel.Buttons) {
				if(!button.Visible)
					continue;
				Size size = CalcButtonSize(button);
				width += (width > 0 ? Panel.ButtonInterval : 0) + size.Width;
				height = Math.Max(height, size.Height);
			}
			return new Size(width, height);
		}
		public void Calc(GraphicsCache cache, Rectangle bounds) {
			buttons.Clear();
			int x = Panel.RightToLeft ? bounds.Left : bounds.Right;
			int left = x, right = x;
			foreach(IBaseButton button in Panel.Buttons) {
				if(!button.Visible)
					continue;
				Size size = CalcButtonSize(button);
				BaseButtonInfo info = CreateButtonInfo(button);
				int buttonX = Panel.RightToLeft ? right : left - size.Width;
				info.Bounds = new Rectangle(buttonX, bounds.Y + (bounds.Height - size.Height) / 2, size.Width, size.Height);
				info.State = button.Enabled ? ObjectState.Normal : ObjectState.Disabled;
				info.CalcContent(GetTextSize(button), GetImageSize(button), ImageTextInterval);
				buttons.Add(info);
				if(Panel.RightToLeft)
					right += size.Width + Panel.ButtonInterval;
				else
					left -= size.Width + Panel.ButtonInterval;
			}
			if(buttons.Count > 0) {
				if(Panel.RightToLeft)
					right -= Panel.ButtonInterval;
				else
					left += Panel.ButtonInterval;
			}
			Bounds = new Rectangle(left, bounds.Y, right - left, bounds.Height);
			IsReady = true;
		}
		public BaseButtonInfo CalcHitInfo(Point pt) {
			foreach(BaseButtonInfo info in buttons)
				if(info.Bounds.Contains(pt))
					return info;
			return null;
		}
	}
	public class BaseButtonsPanel : IButtonsPanel {
		int lockUpdate;
		IButtonsPanelViewInfo viewInfo;
		public BaseButtonsPanel(IButtonsPanelOwner owner) {
			Owner = owner;
			Buttons = new BaseButtonCollection(this);
		}
		public IButtonsPanelOwner Owner { get; }
		public BaseButtonCollection Buttons { get; }
		public bool RightToLeft { get; set; }
		public int ButtonInterval { get; set; }
		public IButtonsPanelViewInfo ViewInfo { get { return viewInfo ?? (viewInfo = CreateViewInfo()); } }
		public Rectangle Bounds { get { return ViewInfo.Bounds; } }
		protected virtual IButtonsPanelViewInfo CreateViewInfo() {
			return new BaseButtonsPanelViewInfo(this);
		}
		public void BeginUpdate() {
			lockUpdate++;
		}
		/// <summary>The last EndUpdate marks the layout out of date and asks the owner to repaint.</summary>
		public void EndUpdate() {
			if(--lockUpdate > 0)
				return;
			ViewInfo.SetDirty();
			Owner?.Invalidate();
		}
	}
	/// <summary>A panel whose buttons keep a hot/pressed state (the state lives in each button info).</summary>
	public class BaseButtonsPanelWithState : BaseButtonsPanel {
		public BaseButtonsPanelWithState(IButtonsPanelOwner owner) : base(owner) { }
	}
	/// <summary>Paints a button: its face, then the glyph of its state, then its caption.</summary>
	public class BaseButtonPainter : ObjectPainter {
		public override void DrawObject(ObjectInfoArgs e) {
			BaseButtonInfo info = (BaseButtonInfo)e;
			DrawStandartBackground(e.Cache, info);
			ImageCollection glyphs = GetGlyphs(info.Button);
			if(glyphs != null && glyphs.Count > 0) {
				int index = Math.Min(GetStateIndex(info.State), glyphs.Count - 1);
				Rectangle image = info.ImageBounds.IsEmpty ? info.Bounds : info.ImageBounds;
				e.Cache.Graphics.DrawImage(glyphs[index], image);
			}
			if(info.Button.UseCaption)
				TextRenderer.DrawText(e.Cache.Graphics, info.Button.Properties.Caption, info.Button.Appearance.Font ?? Control.DefaultFont, info.TextBounds, info.Button.Appearance.ForeColor.IsEmpty ? SystemColors.ControlText : info.Button.Appearance.ForeColor);
		}
		/// <summary>Glyph frames run normal, hot, pressed, disabled.</summary>
		static int GetStateIndex(ObjectState state) {
			if((state & ObjectState.Disabled) != 0)
				return 3;
			if((state & ObjectState.Pressed) != 0)
				return 2;
			if((state & ObjectState.Hot) != 0)
				return 1;
			return 0;
		}
		protected virtual ImageCollection GetGlyphs(IBaseButton button) {
			return button.Properties.Glyphs as ImageCollection;
		}
		protected virtual void DrawStandartBackground(GraphicsCache cache, BaseButtonInfo info) {
			if(info.State != ObjectState.Normal)
				ControlPaint.DrawButton(cache.Graphics, info.Bounds, (info.State & ObjectState.Pressed) != 0 ? ButtonState.Pushed : ButtonState.Normal);
		}
	}
	/// <summary>A button painter that takes its face from the skin of a provider.</summary>
	public class BaseButtonSkinPainter : BaseButtonPainter {
		public BaseButtonSkinPainter(ISkinProvider provider) {
			SkinProvider = provider;
		}
		public ISkinProvider SkinProvider { get; }
		public float ForcedScaleFactor { get; set; } = 1f;
		protected virtual SkinElement GetBackground() {
			return null;
		}
		protected virtual SkinElement GetBackground(ObjectInfoArgs e) {
			return GetBackground();
		}
		protected virtual ObjectPainter GetBackgroundSkinElementPainter() {
			return SkinElementPainter.Default;
		}
		protected override void DrawStandartBackground(GraphicsCache cache, BaseButtonInfo info) {
			SkinElement element = GetBackground(info);
			if(element == null) {
				base.DrawStandartBackground(cache, info);
				return;
			}
			ObjectPainter.DrawObject(cache, GetBackgroundSkinElementPainter(), new SkinElementInfo(element, info.Bounds) { State = info.State });
		}
	}
	/// <summary>Paints a panel's visible buttons with the button painter it hands out.</summary>
	public class BaseButtonsPanelPainter : ObjectPainter {
		public virtual BaseButtonPainter GetButtonPainter() {
			return new BaseButtonPainter();
		}
		public override void DrawObject(ObjectInfoArgs e) {
			BaseButtonsPanelViewInfo panelInfo = e as BaseButtonsPanelViewInfo;
			if(panelInfo == null)
				return;
			BaseButtonPainter painter = GetButtonPainter();
			foreach(BaseButtonInfo info in panelInfo.Buttons)
				if(info.Button.Visible)
					ObjectPainter.DrawObject(e.Cache, painter, info);
		}
	}
	public class BaseButtonsPanelSkinPainter : BaseButtonsPanelPainter {
		public BaseButtonsPanelSkinPainter(ISkinProvider provider) {
			Provider = provider;
		}
		public ISkinProvider Provider { get; }
		public override BaseButtonPainter GetButtonPainter() {
			return new BaseButtonSkinPainter(Provider);
		}
	}
}
