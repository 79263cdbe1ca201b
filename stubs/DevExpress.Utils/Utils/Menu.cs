// Stand-in for DevExpress.Utils.Menu (outside assembly): menu items and popup menus, and the adapters that make menu items of commands.
using System;
using System.Collections.Generic;
using System.Drawing;
using DevExpress.Utils.Commands;
namespace DevExpress.Utils.Menu {
	public enum DXMenuItemPriority { Low, Normal, High }
	public class DXMenuItemImageOptions {
		public Image Image { get; set; }
		public DevExpress.Utils.Svg.SvgImage SvgImage { get; set; }
	}
	/// <summary>A menu item: caption, images, a click handler and an update handler run before it shows.</summary>
	public class DXMenuItem {
		public DXMenuItem() : this(string.Empty) { }
		public DXMenuItem(string caption) : this(caption, null, null, null) { }
		public DXMenuItem(string caption, EventHandler click, Image image, EventHandler update) {
			Caption = caption;
			ImageOptions.Image = image;
			if (click != null) Click += click;
			if (update != null) Update += update;
		}
		public string Caption { get; set; }
		public object Tag { get; set; }
		public bool Enabled { get; set; } = true;
		public bool Visible { get; set; } = true;
		public bool BeginGroup { get; set; }
		public DXMenuItemPriority Priority { get; set; } = DXMenuItemPriority.Normal;
		public Image LargeImage { get; set; }
		public DXMenuItemImageOptions ImageOptions { get; } = new DXMenuItemImageOptions();
		public DXPopupMenu Collection { get; internal set; }
		public event EventHandler Click;
		public event EventHandler Update;
		public virtual void GenerateUpdateEvent() { Update?.Invoke(this, EventArgs.Empty); }
		public virtual void GenerateClickEvent() { Click?.Invoke(this, EventArgs.Empty); }
	}
	public class DXMenuCheckItem : DXMenuItem {
		bool isChecked;
		public DXMenuCheckItem() : this(string.Empty, false, null, null, null) { }
		public DXMenuCheckItem(string caption, bool check, Image image, EventHandler checkedChanged, EventHandler update) : base(caption, null, image, update) {
			isChecked = check;
			if (checkedChanged != null) CheckedChanged += checkedChanged;
		}
		public bool Checked { get { return isChecked; } set { if (isChecked == value) return; isChecked = value; CheckedChanged?.Invoke(this, EventArgs.Empty); } }
		public event EventHandler CheckedChanged;
		public override void GenerateClickEvent() { Checked = !Checked; base.GenerateClickEvent(); }
	}
	public class DXMenuItemEventArgs : EventArgs {
		public DXMenuItemEventArgs(DXMenuItem item) { Item = item; }
		public DXMenuItem Item { get; private set; }
	}
	/// <summary>A menu of items (and sub-menus); BeforePopup runs before it shows, ItemClick for a clicked item.</summary>
	public class DXPopupMenu : DXMenuItem, IDisposable {
		public DXPopupMenu() { }
		public DXPopupMenu(DevExpress.Utils.DPI.ScaleHelper scaleHelper) { }
		public DXPopupMenu(EventHandler beforePopup) { if (beforePopup != null) BeforePopup += beforePopup; }
		public List<DXMenuItem> Items { get; } = new List<DXMenuItem>();
		public event EventHandler BeforePopup;
		public event EventHandler CloseUp;
		public event EventHandler<DXMenuItemEventArgs> ItemClick;
		public void OnBeforePopup() { BeforePopup?.Invoke(this, EventArgs.Empty); }
		public void OnCloseUp() { CloseUp?.Invoke(this, EventArgs.Empty); }
		public void OnItemClick(DXMenuItem item) { item.GenerateClickEvent(); ItemClick?.Invoke(this, new DXMenuItemEventArgs(item)); }
		public void Dispose() { Items.Clear(); }
		/// <summary>Shows the visible items at the point of the control as a WinForms context menu; a click on one comes back as its click.</summary>
		public void ShowPopup(System.Windows.Forms.Control control, Point location) {
			OnBeforePopup();
			System.Windows.Forms.ContextMenuStrip strip = new System.Windows.Forms.ContextMenuStrip();
			// Each visible item becomes one flat strip item. A sub-menu does not open its own
			// items, and BeginGroup adds no separator. The library's popup shows both.
			foreach (DXMenuItem item in Items) {
				if (!item.Visible)
					continue;
				DXMenuItem menuItem = item;
				System.Windows.Forms.ToolStripMenuItem stripItem = new System.Windows.Forms.ToolStripMenuItem(item.Caption, item.ImageOptions.Image) { Enabled = item.Enabled };
				stripItem.Click += (sender, e) => OnItemClick(menuItem);
				strip.Items.Add(stripItem);
			}
			strip.Closed += (sender, e) => OnCloseUp();
			strip.Show(control, location);
		}
	}
	public interface IDXMenuItem<T> {
		T Id { get; set; }
		string Caption { get; set; }
	}
	public interface IDXMenuCheckItem<T> : IDXMenuItem<T> {
		bool Checked { get; set; }
	}
	public class CommandMenuItem<T> : DXMenuItem, IDXMenuItem<T> {
		public CommandMenuItem(string caption, EventHandler click, Image image, EventHandler update) : base(caption, click, image, update) { }
		public T Id { get; set; }
	}
	public class CommandMenuCheckItem<T> : DXMenuCheckItem, IDXMenuCheckItem<T> {
		public CommandMenuCheckItem(string caption, bool check, Image image, EventHandler checkedChanged, EventHandler update) : base(caption, check, image, checkedChanged, update) { }
		public CommandMenuCheckItem(string caption, bool check, EventHandler update) : base(caption, check, null, null, update) { }
		public T Id { get; set; }
	}
	public class CommandPopupMenu<T> : DXPopupMenu, IDXMenuItem<T> {
		public CommandPopupMenu() { }
		public CommandPopupMenu(EventHandler beforePopup) : base(beforePopup) { }
		public T Id { get; set; }
		/// <summary>The item of the menu with the id, searching sub-menus too when recursive.</summary>
		protected static DXMenuItem GetDXMenuItemById(DXPopupMenu menu, T id, bool recursive) {
			foreach (DXMenuItem item in menu.Items) {
				IDXMenuItem<T> idItem = item as IDXMenuItem<T>;
				if (idItem != null && EqualityComparer<T>.Default.Equals(idItem.Id, id))
					return item;
				DXPopupMenu subMenu = item as DXPopupMenu;
				if (recursive && subMenu != null) {
					DXMenuItem found = GetDXMenuItemById(subMenu, id, true);
					if (found != null)
						return found;
				}
			}
			return null;
		}
	}
	/// <summary>Makes a menu item of a command: a click executes it, an update shows its state.</summary>
	public abstract class DXMenuItemCommandAdapter<T> {
		protected DXMenuItemCommandAdapter(Command command) { Command = command; }
		public Command Command { get; private set; }
		public abstract IDXMenuItem<T> CreateMenuItem(DXMenuItemPriority priority);
		protected virtual void OnClick(object sender, EventArgs e) { Command.Execute(); }
		protected virtual void OnUpdate(object sender, EventArgs e) { UpdateItem((DXMenuItem)sender); }
		internal void UpdateItem(DXMenuItem item) {
			ICommandUIState state = Command.CreateDefaultCommandUIState();
			Command.UpdateUIState(state);
			item.Enabled = state.Enabled;
			item.Visible = state.Visible;
		}
	}
	public abstract class DXMenuCheckItemCommandAdapter<T> {
		protected DXMenuCheckItemCommandAdapter(Command command) { Command = command; }
		public Command Command { get; private set; }
		public abstract IDXMenuCheckItem<T> CreateMenuItem(string groupId);
		bool updating;
		protected virtual void OnCheckedChanged(object sender, EventArgs e) {
			if (updating)
				return;
			ICommandUIState state = Command.CreateDefaultCommandUIState();
			state.Checked = ((DXMenuCheckItem)sender).Checked;
			Command.ForceExecute(state);
		}
		protected virtual void OnUpdate(object sender, EventArgs e) {
			DXMenuCheckItem item = (DXMenuCheckItem)sender;
			ICommandUIState state = Command.CreateDefaultCommandUIState();
			Command.UpdateUIState(state);
			item.Enabled = state.Enabled;
			item.Visible = state.Visible;
			updating = true;
			try { item.Checked = state.Checked; } finally { updating = false; }
		}
	}
}
