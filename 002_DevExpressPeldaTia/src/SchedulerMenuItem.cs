/*
 * Defines scheduler-specific menu item, check item and popup menu types on top of generic command
 * menu classes keyed by SchedulerMenuItemId. Every constructor ends with its Id set to
 * SchedulerMenuItemId.None, so a new item carries no command id until one is assigned. The popup
 * menu's lookup methods all end in the static overloads. Those overloads search through
 * GetDXMenuItemById and cast the result with `as`. The instance overloads pass `this` as the menu
 * and default to a recursive search.
 */
using System;
using DevExpress.Utils.Menu;
using System.Drawing;
using DevExpress.PeldaTia.Commands;
using DevExpress.PeldaTia.Internal;
namespace DevExpress.PeldaTia {
	public class SchedulerMenuItem : CommandMenuItem<SchedulerMenuItemId> {
		/// <summary>
		/// Each shorter constructor supplies one more argument as an empty caption or null, down to
		/// the four-argument base call.
		/// </summary>
		public SchedulerMenuItem()
			: this(string.Empty) {
		}
		public SchedulerMenuItem(string caption)
			: this(caption, null) {
		}
		public SchedulerMenuItem(string caption, EventHandler click)
			: this(caption, click, (Image)null) {
		}
		public SchedulerMenuItem(string caption, EventHandler click, Image image)
			: this(caption, click, image, null) {
		}
		public SchedulerMenuItem(string caption, EventHandler click, Image image, EventHandler update)
			: base(caption, click, image, update) {
			// Id is set after the base constructor runs, which leaves every item built through
			// this chain at None.
			base.Id = SchedulerMenuItemId.None;
		}
	}
	public class SchedulerMenuCheckItem : CommandMenuCheckItem<SchedulerMenuItemId>, ISchedulerMenuTagItem {
		public SchedulerMenuCheckItem()
			: this(string.Empty) {
		}
		public SchedulerMenuCheckItem(string caption)
			: this(caption, false) {
		}
		public SchedulerMenuCheckItem(string caption, bool check, Image image, EventHandler checkedChanged)
			: this(caption, check, image, checkedChanged, null) {
		}
		/// <summary>
		/// The cast on null selects the (caption, check, update) overload rather than the image
		/// one, so the parameterless and caption-only constructors end at the three-argument base
		/// call.
		/// </summary>
		public SchedulerMenuCheckItem(string caption, bool check)
			: this(caption, check, (EventHandler)null) {
		}
		public SchedulerMenuCheckItem(string caption, bool check, Image image, EventHandler checkedChanged, EventHandler update)
			: base(caption, check, image, checkedChanged, update) {
			base.Id = SchedulerMenuItemId.None;
		}
		public SchedulerMenuCheckItem(string caption, bool check, EventHandler update)
			: base(caption, check, update) {
			base.Id = SchedulerMenuItemId.None;
		}
		/// <summary>
		/// The explicit interface implementation forwards Tag to the base Tag, so code holding only
		/// ISchedulerMenuTagItem reads and writes the same value.
		/// </summary>
		object ISchedulerMenuTagItem.Tag { get { return base.Tag; } set { base.Tag = value; } }
	}
	public class SchedulerPopupMenu : CommandPopupMenu<SchedulerMenuItemId> {
		public SchedulerPopupMenu(EventHandler beforePopup)
			: base(beforePopup) {
			base.Id = SchedulerMenuItemId.None;
		}
		/// <summary>
		/// This constructor uses the base default constructor, so no beforePopup handler is
		/// attached.
		/// </summary>
		public SchedulerPopupMenu() {
			base.Id = SchedulerMenuItemId.None;
		}
		public SchedulerMenuItem GetMenuItemById(SchedulerMenuItemId id) {
			return GetMenuItemById(id, true);
		}
		public SchedulerMenuItem GetMenuItemById(SchedulerMenuItemId id, bool recursive) {
			return GetMenuItemById(this, id, recursive);
		}
		public SchedulerMenuCheckItem GetMenuCheckItemById(SchedulerMenuItemId id) {
			return GetMenuCheckItemById(id, true);
		}
		public SchedulerMenuCheckItem GetMenuCheckItemById(SchedulerMenuItemId id, bool recursive) {
			return GetMenuCheckItemById(this, id, recursive);
		}
		public SchedulerPopupMenu GetPopupMenuById(SchedulerMenuItemId id) {
			return GetPopupMenuById(id, true);
		}
		public SchedulerPopupMenu GetPopupMenuById(SchedulerMenuItemId id, bool recursive) {
			return GetPopupMenuById(this, id, recursive);
		}
		/// <summary>
		/// Any DXPopupMenu can be searched here, not only a SchedulerPopupMenu. `as` returns null
		/// when the match is of another type; for example, an id that belongs to a
		/// SchedulerMenuCheckItem yields null from this method.
		/// </summary>
		public static SchedulerMenuItem GetMenuItemById(DXPopupMenu menu, SchedulerMenuItemId id, bool recursive) {
			DXMenuItem result = GetDXMenuItemById(menu, id, recursive);
			return result as SchedulerMenuItem;
		}
		public static SchedulerMenuCheckItem GetMenuCheckItemById(DXPopupMenu menu, SchedulerMenuItemId id, bool recursive) {
			DXMenuItem result = GetDXMenuItemById(menu, id, recursive);
			return result as SchedulerMenuCheckItem;
		}
		public static SchedulerPopupMenu GetPopupMenuById(DXPopupMenu menu, SchedulerMenuItemId id, bool recursive) {
			DXMenuItem result = GetDXMenuItemById(menu, id, recursive);
			return result as SchedulerPopupMenu;
		}
	}
}
