// Stand-ins for DevExpress.Utils (outside assembly): small types of the suite's namespaces that part 002 imports.
using System;
using System.Drawing;
namespace DevExpress.Utils.Serializing.Helpers {
	/// <summary>An object that can give the brush it is painted with.</summary>
	public interface IBrushProvider {
		Brush GetBrush();
	}
}
namespace DevExpress.LookAndFeel {
	/// <summary>The look and feel settings a control paints with (skins are not drawn here).</summary>
	public class UserLookAndFeel : DevExpress.Skins.ISkinProvider {
		public UserLookAndFeel() { }
		public UserLookAndFeel(object ownerControl) { OwnerControl = ownerControl; }
		/// <summary>The look and feel of controls that are given none of their own.</summary>
		public static UserLookAndFeel Default { get; } = new UserLookAndFeel();
		public string SkinName { get; set; }
		public UserLookAndFeel ParentLookAndFeel { get; set; }
		public object OwnerControl { get; set; }
		/// <summary>The look and feel whose settings apply: the parent's when there is one, else this.</summary>
		public UserLookAndFeel ActiveLookAndFeel { get { return ParentLookAndFeel != null ? ParentLookAndFeel.ActiveLookAndFeel : this; } }
		/// <summary>The skin in use, and the style: a skin where one is named, else flat.</summary>
		public string ActiveSkinName { get { return ActiveLookAndFeel.SkinName; } }
		public ActiveLookAndFeelStyle ActiveStyle { get { return String.IsNullOrEmpty(ActiveSkinName) ? ActiveLookAndFeelStyle.Flat : ActiveLookAndFeelStyle.Skin; } }
		public void SetSkinStyle(string skinName) { SkinName = skinName; }
	}
	public enum ActiveLookAndFeelStyle { Flat, UltraFlat, Style3D, Office2003, WindowsXP, Skin }
}
namespace DevExpress.Utils.Controls {
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
	public class AutoFormatEnableAttribute : Attribute {
	}
}
namespace DevExpress.Utils.Drawing {
	public enum ObjectState { Normal = 0, Hot = 1, Pressed = 2, Disabled = 4, Selected = 8 }
}
namespace DevExpress.Utils.Controls {
	/// <summary>A group of options that reports its changes.</summary>
	public class BaseOptions {
		int lockUpdate;
		bool changedWhileLocked;
		public event BaseOptionChangedEventHandler Changed;
		/// <summary>Holds the Changed event back until the matching EndUpdate, which raises it once if anything changed.</summary>
		public virtual void BeginUpdate() {
			lockUpdate++;
		}
		public virtual void EndUpdate() {
			if (--lockUpdate > 0 || !changedWhileLocked)
				return;
			changedWhileLocked = false;
			OnChanged(new BaseOptionChangedEventArgs());
		}
		protected virtual void OnChanged(BaseOptionChangedEventArgs e) {
			if (lockUpdate > 0) {
				changedWhileLocked = true;
				return;
			}
			if (Changed != null)
				Changed(this, e);
		}
		protected void OnChanged(string name, object oldValue, object newValue) {
			OnChanged(new BaseOptionChangedEventArgs(name, oldValue, newValue));
		}
		public virtual void Assign(BaseOptions options) { }
	}
	public class BaseOptionChangedEventArgs : EventArgs {
		public BaseOptionChangedEventArgs() { }
		public BaseOptionChangedEventArgs(string name, object oldValue, object newValue) {
			Name = name;
			OldValue = oldValue;
			NewValue = newValue;
		}
		public string Name { get; private set; }
		public object OldValue { get; private set; }
		public object NewValue { get; private set; }
	}
	public delegate void BaseOptionChangedEventHandler(object sender, BaseOptionChangedEventArgs e);
}
namespace DevExpress.Utils.Drawing {
	/// <summary>Paint arguments carrying a graphics cache.</summary>
	public class BasePaintEventArgs : EventArgs {
		public BasePaintEventArgs(GraphicsCache cache) {
			Cache = cache;
		}
		public BasePaintEventArgs(GraphicsCache cache, System.Windows.Forms.PaintEventArgs e) : this(cache) {
			ClipRectangle = e == null ? Rectangle.Empty : e.ClipRectangle;
		}
		public Rectangle ClipRectangle { get; private set; }
		public GraphicsCache Cache { get; private set; }
		public Graphics Graphics { get { return Cache.Graphics; } }
	}
	/// <summary>A graphics cache made for measuring or painting outside a paint event.</summary>
	public class GraphicsInfoArgs : ObjectInfoArgs {
		public GraphicsInfoArgs(GraphicsCache cache, Rectangle bounds) : base(cache, bounds, ObjectState.Normal) { }
	}
}
