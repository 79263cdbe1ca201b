// Stand-in for DevExpress.Utils (outside assembly): platform-neutral keys, the keyboard handler
// base that finds the command bound to a key and runs it, and the keyboard handler service that
// passes a control's key presses on to a handler.
using System;
using System.Windows.Forms;
using DevExpress.Portable.Input;
using DevExpress.Utils.Commands;
namespace DevExpress.Portable.Input {
	/// <summary>Keys and modifiers, with the values of the WinForms ones.</summary>
	[Flags]
	public enum PortableKeys {
		None = 0, Tab = 9, Enter = 13, Escape = 27, Space = 32, PageUp = 33, PageDown = 34, End = 35, Home = 36,
		Left = 37, Up = 38, Right = 39, Down = 40, Delete = 46,
		KeyCode = 0xFFFF, Shift = 0x10000, Control = 0x20000, Alt = 0x40000, Modifiers = unchecked((int)0xFFFF0000)
	}
}
namespace DevExpress.Utils.KeyboardHandler {
	/// <summary>Runs the command bound to a key; the base binds none.</summary>
	public class KeyboardHandler {
		/// <summary>The command bound to the key with its modifiers, or null.</summary>
		public virtual Command GetKeyHandler(PortableKeys keyData) {
			return null;
		}
		/// <summary>Runs the command bound to the key, if any; true when there is one.</summary>
		public virtual bool HandleKey(PortableKeys keyData) {
			Command command = GetKeyHandler(keyData);
			if (command == null)
				return false;
			command.CommandSourceType = CommandSourceType.Keyboard;
			command.Execute();
			return true;
		}
	}
	/// <summary>A handler that binds no key, for states in which keys are to do nothing.</summary>
	public class EmptyKeyboardHandler : KeyboardHandler {
	}
}
namespace DevExpress.Services {
	/// <summary>The service a control hands its key presses to.</summary>
	public interface IKeyboardHandlerService {
		void OnKeyDown(KeyEventArgs e);
	}
}
namespace DevExpress.Services.Implementation {
	using DevExpress.Utils.KeyboardHandler;
	/// <summary>Passes the key presses on to a keyboard handler; a key it runs a command for is handled.</summary>
	public class KeyboardHandlerService : IKeyboardHandlerService {
		public KeyboardHandlerService(KeyboardHandler handler) {
			Handler = handler;
		}
		protected KeyboardHandler Handler { get; private set; }
		public virtual void OnKeyDown(KeyEventArgs e) {
			if (Handler.HandleKey((PortableKeys)e.KeyData))
				e.Handled = true;
		}
	}
}
