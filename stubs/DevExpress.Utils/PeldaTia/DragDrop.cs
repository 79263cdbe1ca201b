// Stand-in for DevExpress.Utils (outside assembly): platform-neutral drag arguments (handed on to
// the WinForms ones), the drag-and-drop behavior: a behavior source
// attached to a control runs a drag inside that control with the mouse (no system drag loop):
// after DoDragDrop, the held button moved past the drag size begins the drag, each move is a drag
// over the control, and the release drops on it (or ends the drag when the mouse is outside);
// the preview image context, and a context item's view info.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils.Behaviors;
using DevExpress.Utils.DragDrop.Internal;
namespace DevExpress.Portable.Input {
	/// <summary>The effects of a drag, with the values of the WinForms ones.</summary>
	[Flags]
	public enum PortableDragDropEffects { None = 0, Copy = 1, Move = 2, Link = 4, Scroll = int.MinValue, All = Copy | Move | Scroll }
	public enum PortableDragAction { Continue, Drop, Cancel }
	/// <summary>The data of a drag, held as a WinForms data object.</summary>
	public class PortableDataObject {
		public PortableDataObject(object data) {
			Data = data as IDataObject ?? (data == null ? null : new DataObject(data));
		}
		public IDataObject Data { get; private set; }
	}
	public static class PortableDataObjectExtensions {
		public static IDataObject ToPlatform(this PortableDataObject data) {
			return data == null ? null : data.Data;
		}
	}
	/// <summary>A drag over a control: data, key state, screen position, allowed and chosen effect.</summary>
	public class PortableDragEventArgs : EventArgs {
		public PortableDragEventArgs(PortableDataObject data, int keyState, int x, int y, PortableDragDropEffects allowedEffect, PortableDragDropEffects effect) {
			Data = data;
			KeyState = keyState;
			X = x;
			Y = y;
			AllowedEffect = allowedEffect;
			Effect = effect;
		}
		public PortableDragEventArgs(DragEventArgs e)
			: this(new PortableDataObject(e.Data), e.KeyState, e.X, e.Y, (PortableDragDropEffects)e.AllowedEffect, (PortableDragDropEffects)e.Effect) {
		}
		public PortableDataObject Data { get; private set; }
		public int KeyState { get; private set; }
		public int X { get; private set; }
		public int Y { get; private set; }
		public PortableDragDropEffects AllowedEffect { get; private set; }
		public PortableDragDropEffects Effect { get; set; }
		public DragEventArgs ToPlatform() {
			return new DragEventArgs(Data.ToPlatform(), KeyState, X, Y, (DragDropEffects)AllowedEffect, (DragDropEffects)Effect);
		}
		/// <summary>Takes the effect chosen on the WinForms arguments.</summary>
		public void CopyFrom(DragEventArgs e) {
			Effect = (PortableDragDropEffects)e.Effect;
		}
	}
}
namespace DevExpress.Utils.KeyboardHandler {
	using DevExpress.Portable.Input;
	/// <summary>Asked during a drag whether it goes on: the key state, Escape, and the action chosen.</summary>
	public class PortableQueryContinueDragEventArgs : EventArgs {
		public PortableQueryContinueDragEventArgs(int keyState, bool escapePressed, PortableDragAction action) {
			KeyState = keyState;
			EscapePressed = escapePressed;
			Action = action;
		}
		public int KeyState { get; private set; }
		public bool EscapePressed { get; private set; }
		public PortableDragAction Action { get; set; }
	}
}
namespace DevExpress.Utils.Design {
	public enum DragDropMode { Standard, Manual }
}
namespace DevExpress.Utils.DragDrop {
	[Flags]
	public enum DragDropActions { None = 0, Copy = 1, Move = 2, Link = 4, Scroll = 8, All = Copy | Move | Link | Scroll }
	/// <summary>The behavior that runs drags in the controls it is attached to.</summary>
	public class DragDropBehavior {
	}
	/// <summary>A step of a drag: its source, data, key state, screen location and chosen action.</summary>
	public class DXDragEventArgs : EventArgs {
		public DXDragEventArgs(object source, object target, IDataObject data, Keys keyState, Point location, DragDropActions action) {
			Source = source;
			Target = target;
			Data = data;
			KeyState = keyState;
			Location = location;
			Action = action;
		}
		public object Source { get; private set; }
		public object Target { get; private set; }
		public IDataObject Data { get; private set; }
		public Keys KeyState { get; private set; }
		public Point Location { get; private set; }
		public DragDropActions Action { get; set; }
	}
	public class BeginDragDropEventArgs : EventArgs {
		public BeginDragDropEventArgs(object source, IDataObject data) {
			Source = source;
			Data = data;
		}
		public object Source { get; private set; }
		public IDataObject Data { get; private set; }
		public bool Cancel { get; set; }
	}
	public class DragEnterEventArgs : DXDragEventArgs {
		public DragEnterEventArgs(object source, object target, IDataObject data, Keys keyState, Point location, DragDropActions action) : base(source, target, data, keyState, location, action) { }
	}
	public class DragOverEventArgs : DXDragEventArgs {
		public DragOverEventArgs(object source, object target, IDataObject data, Keys keyState, Point location, DragDropActions action) : base(source, target, data, keyState, location, action) { }
	}
	public class DragDropEventArgs : DXDragEventArgs {
		public DragDropEventArgs(object source, object target, IDataObject data, Keys keyState, Point location, DragDropActions action) : base(source, target, data, keyState, location, action) { }
	}
	public class DragLeaveEventArgs : EventArgs {
	}
	public class EndDragDropEventArgs : EventArgs {
		public EndDragDropEventArgs(DragDropActions action) {
			Action = action;
		}
		public DragDropActions Action { get; private set; }
	}
	/// <summary>Asks the source for the image shown under the mouse over the target.</summary>
	public class QueryDragPreviewImageEventArgs : EventArgs {
		public QueryDragPreviewImageEventArgs(object target, Image previewImage) {
			Target = target;
			PreviewImage = previewImage;
		}
		public object Target { get; private set; }
		public Image PreviewImage { get; set; }
	}
	/// <summary>
	/// Runs drags that start in its control: DoDragDrop waits for the held button to move past the
	/// drag size, then the drag is begun, entered and dragged over with each mouse move (left when
	/// the mouse is outside the control), and dropped on the release over the control.
	/// </summary>
	public abstract class DragDropBehaviorSourceBase<T> : IDisposable where T : Control {
		DoDragDropEventArgs pending;
		Point mouseDownLocation;
		bool dragging, over;
		protected DragDropBehaviorSourceBase(T owner) {
			Owner = owner;
			owner.MouseDown += OnOwnerMouseDown;
			owner.MouseMove += OnOwnerMouseMove;
			owner.MouseUp += OnOwnerMouseUp;
		}
		public T Owner { get; private set; }
		protected abstract IntPtr Handle { get; }
		protected virtual bool AllowSystemDrop { get { return true; } }
		protected abstract bool IsHandleCreated { get; }
		/// <summary>The preview image of the drag as the source gives it for the target.</summary>
		public Image PreviewImage { get; private set; }
		/// <summary>Starts a drag from where the mouse was last pressed in the control.</summary>
		protected void DoDragDrop(DoDragDropEventArgs e) {
			e.Location = mouseDownLocation;
			pending = e;
			dragging = over = false;
		}
		public virtual void BeginDragDrop(BeginDragDropEventArgs e) { }
		public virtual void DragEnter(DragEnterEventArgs e) { }
		public virtual void DragOver(DragOverEventArgs e) { }
		public virtual void DragDrop(DragDropEventArgs e) { }
		public virtual void DragLeave(DragLeaveEventArgs e) { }
		public virtual void EndDragDrop(EndDragDropEventArgs e) { }
		public virtual void QueryDragPreviewImage(QueryDragPreviewImageEventArgs e) { }
		void OnOwnerMouseDown(object sender, MouseEventArgs e) {
			mouseDownLocation = e.Location;
			pending = null;
		}
		void OnOwnerMouseMove(object sender, MouseEventArgs e) {
			if (pending == null || (e.Button & MouseButtons.Left) == 0)
				return;
			if (!dragging) {
				Size dragSize = SystemInformation.DragSize;
				if (Math.Abs(e.X - pending.Location.X) <= dragSize.Width / 2 && Math.Abs(e.Y - pending.Location.Y) <= dragSize.Height / 2)
					return;
				BeginDragDropEventArgs begin = new BeginDragDropEventArgs(Owner, pending.Data);
				BeginDragDrop(begin);
				if (begin.Cancel) {
					pending = null;
					return;
				}
				dragging = true;
			}
			bool inside = Owner.ClientRectangle.Contains(e.Location);
			Point screen = Owner.PointToScreen(e.Location);
			if (inside && !over) {
				over = true;
				QueryDragPreviewImageEventArgs preview = new QueryDragPreviewImageEventArgs(Owner, pending.PreviewImageProvider == null ? null : pending.PreviewImageProvider());
				QueryDragPreviewImage(preview);
				PreviewImage = preview.PreviewImage;
				DragEnter(new DragEnterEventArgs(Owner, Owner, pending.Data, Control.ModifierKeys, screen, pending.Actions));
			}
			else if (!inside && over) {
				over = false;
				DragLeave(new DragLeaveEventArgs());
			}
			if (inside)
				DragOver(new DragOverEventArgs(Owner, Owner, pending.Data, Control.ModifierKeys, screen, pending.Actions));
		}
		void OnOwnerMouseUp(object sender, MouseEventArgs e) {
			DoDragDropEventArgs drag = pending;
			bool dropped = dragging && over;
			pending = null;
			dragging = over = false;
			if (drag == null)
				return;
			DragDropActions action = DragDropActions.None;
			if (dropped) {
				DragDropEventArgs drop = new DragDropEventArgs(Owner, Owner, drag.Data, Control.ModifierKeys, Owner.PointToScreen(e.Location), drag.Actions);
				DragDrop(drop);
				action = drop.Action;
			}
			EndDragDrop(new EndDragDropEventArgs(action));
		}
		protected virtual void OnDisposeCore() {
			Owner.MouseDown -= OnOwnerMouseDown;
			Owner.MouseMove -= OnOwnerMouseMove;
			Owner.MouseUp -= OnOwnerMouseUp;
		}
		public void Dispose() {
			OnDisposeCore();
		}
	}
}
namespace DevExpress.Utils.DragDrop {
	using DevExpress.Utils.Drawing;
	/// <summary>
	/// Draws a drag preview image: a bitmap of the allocated size to draw on, and a legend with the
	/// count of items dragged (a bordered box with the number).
	/// </summary>
	public class DragPreviewRenderContext : IDisposable {
		Bitmap bitmap;
		Graphics graphics;
		GraphicsCache cache;
		public DragPreviewRenderContext(bool hasLegend) {
			HasLegend = hasLegend;
		}
		public bool HasLegend { get; private set; }
		public GraphicsCache Allocate(Size size) {
			Dispose();
			bitmap = new Bitmap(Math.Max(1, size.Width), Math.Max(1, size.Height));
			graphics = Graphics.FromImage(bitmap);
			cache = new GraphicsCache(graphics);
			return cache;
		}
		public void Clear(Color color) {
			graphics.Clear(color);
		}
		public Size CalcLegendMinSize(GraphicsCache cache, int count) {
			Size text = TextRenderer.MeasureText(cache.Graphics, count.ToString(), Control.DefaultFont);
			return new Size(text.Width + 4, text.Height + 2);
		}
		public void DrawLegend(Rectangle bounds, Color backColor, int count) {
			using (Brush brush = new SolidBrush(backColor))
				graphics.FillRectangle(brush, bounds);
			graphics.DrawRectangle(SystemPens.ControlDark, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
			TextRenderer.DrawText(graphics, count.ToString(), Control.DefaultFont, bounds, SystemColors.ControlText);
		}
		/// <summary>A copy of what was drawn (the opacity argument is not applied here).</summary>
		public Image Render(int opacity) {
			return bitmap == null ? null : (Image)bitmap.Clone();
		}
		public void Dispose() {
			if (cache != null)
				cache.Dispose();
			if (graphics != null)
				graphics.Dispose();
			if (bitmap != null)
				bitmap.Dispose();
			cache = null;
			graphics = null;
			bitmap = null;
		}
	}
}
namespace DevExpress.Utils {
	/// <summary>One context item as it is shown over its owner.</summary>
	public class ContextItemViewInfo {
		public ContextItemViewInfo(ContextItem item) {
			Item = item;
		}
		public ContextItem Item { get; private set; }
		public Rectangle Bounds { get; set; }
	}
	public static class MouseButtonsExtensions {
		public static bool HasLeft(this MouseButtons buttons) {
			return (buttons & MouseButtons.Left) != 0;
		}
	}
}
namespace DevExpress.Utils.DragDrop.Internal {
	using DevExpress.Utils.DragDrop;
	/// <summary>A drag a source starts: where the mouse was pressed, the data, the actions allowed and the preview image's provider.</summary>
	public class DoDragDropEventArgs : EventArgs {
		DoDragDropEventArgs(Control source, object data, DragDropActions actions, Func<Image> previewImageProvider) {
			Data = data as IDataObject ?? new DataObject(data);
			Actions = actions;
			PreviewImageProvider = previewImageProvider;
		}
		public static DoDragDropEventArgs Create(Control source, object data, DragDropActions actions, Func<Image> previewImageProvider, bool useDefaultCursors) {
			return new DoDragDropEventArgs(source, data, actions, previewImageProvider);
		}
		public Point Location { get; internal set; }
		public IDataObject Data { get; private set; }
		public DragDropActions Actions { get; private set; }
		public Func<Image> PreviewImageProvider { get; private set; }
	}
}
namespace DevExpress.Utils.Behaviors {
	using DevExpress.Utils.DragDrop;
	/// <summary>
	/// The behavior sources registered for a control type and a behavior type; Attach makes the
	/// registered source for a control (suppressed ones are not made).
	/// </summary>
	public partial class BehaviorManager {
		static readonly Dictionary<Tuple<Type, Type>, Func<Control, IDisposable>> sources = new Dictionary<Tuple<Type, Type>, Func<Control, IDisposable>>();
		static readonly List<Tuple<Type, Type>> suppressed = new List<Tuple<Type, Type>>();
		readonly List<IDisposable> attached = new List<IDisposable>();
		public static void Register<TControl, TBehavior, TSource>(Func<TControl, TSource> createSource) where TControl : Control where TSource : IDisposable {
			sources[Tuple.Create(typeof(TControl), typeof(TBehavior))] = control => createSource((TControl)control);
		}
		public static void Suppress(Type componentType, Type sourceType) {
			suppressed.Add(Tuple.Create(componentType, sourceType));
		}
		/// <summary>Attaches the behavior to the control: its registered source (for the control's type or a base type) starts listening.</summary>
		public void Attach<TBehavior>(Control control) {
			for (Type type = control.GetType(); type != null; type = type.BaseType) {
				Func<Control, IDisposable> create;
				if (!sources.TryGetValue(Tuple.Create(type, typeof(TBehavior)), out create))
					continue;
				IDisposable source = create(control);
				if (suppressed.Contains(Tuple.Create(control.GetType(), source.GetType()))) {
					source.Dispose();
					return;
				}
				attached.Add(source);
				return;
			}
		}
		protected override void Dispose(bool disposing) {
			if (disposing) {
				foreach (IDisposable source in attached)
					source.Dispose();
				attached.Clear();
			}
			base.Dispose(disposing);
		}
	}
}
