using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
namespace DevExpress.PeldaTia.Internal {
	#region NativeMethods
	static class NativeMethods {
		public const int WM_MOUSEMOVE = 0x0200;
	}
	#endregion
	#region NativeUtils
	/// <summary>Packing of client points into message parameters, and delivery of a message to a control.</summary>
	static class NativeUtils {
		static readonly MethodInfo wndProc = typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic);
		public static int SignedLOWORD(IntPtr value) {
			return (short)((long)value & 0xFFFF);
		}
		public static int SignedHIWORD(IntPtr value) {
			return (short)(((long)value >> 16) & 0xFFFF);
		}
		public static IntPtr MakeLParam(Point point) {
			return (IntPtr)((point.Y << 16) | (point.X & 0xFFFF));
		}
		/// <summary>Has the control handle the message at once, as the window procedure would.</summary>
		public static void SendMessage(Control control, Message message) {
			Message m = Message.Create(control.Handle, message.Msg, message.WParam, message.LParam);
			wndProc.Invoke(control, new object[] { m });
		}
	}
	#endregion
}
