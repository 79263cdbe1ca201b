using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.Services;
using DevExpress.Services.Implementation;
using DevExpress.PeldaTia.Native;

namespace DevExpress.PeldaTia {
	#region SchedulerControl
	/// <summary>
	/// The control's keys: a key pressed in it goes to the keyboard handler service, whose
	/// NormalKeyboardHandler runs the command the inner control bound to that key in the active
	/// view (arrows move the selection in the year view, Tab steps through the appointments);
	/// a mouse handler state may take the keys over while it lasts.
	/// </summary>
	public partial class SchedulerControl {
		NormalKeyboardHandler keyboardHandler;
		/// <summary>The handler of the keys pressed in the control, with the inner control's bindings.</summary>
		internal NormalKeyboardHandler KeyboardHandler {
			get {
				if (keyboardHandler == null) {
					keyboardHandler = new NormalKeyboardHandler();
					keyboardHandler.InnerView = innerControl.ActiveView;
					innerControl.InitializeKeyboardHandlerDefaults(keyboardHandler);
				}
				return keyboardHandler;
			}
		}
		DevExpress.PeldaTia.Services.SchedulerServices services;
		/// <summary>The control's services (mouse and keyboard handlers, state, printing).</summary>
		[Browsable(false)]
		public DevExpress.PeldaTia.Services.SchedulerServices Services { get { return services ?? (services = new DevExpress.PeldaTia.Services.SchedulerServices(innerControl)); } }
		[Category("Options"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public SchedulerOptionsBehavior OptionsBehavior { get { return innerControl.OptionsBehavior; } }
		/// <summary>Whether the layouts are worked out on other threads; the control lays out on its own thread.</summary>
		internal bool GetActualUseAsyncMode() {
			return false;
		}
		readonly Internal.ActionQueue actionQueue = new Internal.ActionQueue();
		/// <summary>Actions the control runs later, one by one.</summary>
		internal Internal.ActionQueue ActionQueue { get { return actionQueue; } }
		/// <summary>The keys that have a command in the active view (or in the mouse handler's state) reach OnKeyDown (arrows and Tab are taken by the form otherwise).</summary>
		protected override bool IsInputKey(Keys keyData) {
			KeyboardHandler.InnerView = innerControl.ActiveView;
			DevExpress.Utils.KeyboardHandler.KeyboardHandler handler = MouseHandler.State.CreateKeyboardHandler() ?? KeyboardHandler;
			return handler.GetKeyHandler((DevExpress.Portable.Input.PortableKeys)keyData) != null || base.IsInputKey(keyData);
		}
		/// <summary>A key goes to the keyboard handler of the mouse handler's state while it has one (keys do nothing during a drag), else to the keyboard handler service.</summary>
		protected override void OnKeyDown(KeyEventArgs e) {
			base.OnKeyDown(e);
			if (e.Handled)
				return;
			KeyboardHandler.InnerView = innerControl.ActiveView;
			DevExpress.Utils.KeyboardHandler.KeyboardHandler stateHandler = MouseHandler.State.CreateKeyboardHandler();
			if (stateHandler != null) {
				if (stateHandler.HandleKey((DevExpress.Portable.Input.PortableKeys)e.KeyData))
					e.Handled = true;
				return;
			}
			GetService<IKeyboardHandlerService>().OnKeyDown(e);
		}
	}
	#endregion
	#region SchedulerViewBase
	public abstract partial class SchedulerViewBase {
		/// <summary>Set while the appointments of the view are not to be laid out anew (during a deferred resize or a scrolling animation).</summary>
		[Browsable(false)]
		public bool SuppressCalculateAppointments { get; set; }
	}
	#endregion
}
